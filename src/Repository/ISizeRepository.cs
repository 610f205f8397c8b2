/*
 * Defines size queries and ten fixed ad sizes, each named WidthXHeight with those numbers in its
 * Width and Height.
 */
using System.Collections.Generic;

using System.Threading.Tasks;

using Biding.Database.Models;

namespace Biding.Database.Repository
{
    public interface ISizeRepository : IRepository<Size>
    {
        /// <summary>
        /// Names give width then height, so Size120X600 is 120 wide and 600 tall. Source order is
        /// not sorted: Size320X100 comes before Size320X50.
        /// </summary>
        public static Size Size120X600 = new Size() { Id = "18392713-a794-4a2b-9c26-637bf1735a28", Width = 120, Height = 600 };
        public static Size Size160X600 = new Size() { Id = "a90f80dd-3669-4238-ab28-d0a3d571e2ed", Width = 160, Height = 600 };
        public static Size Size300X50 = new Size() { Id = "aca80832-5ba8-427c-a7d2-b6d1682747b5", Width = 300, Height = 50 };
        public static Size Size300X100 = new Size() { Id = "0c3c043a-c242-4faa-8cfa-817d0fdd50f9", Width = 300, Height = 100 };
        public static Size Size300X250 = new Size() { Id = "def99f92-45e2-4052-91b5-2637d1d1a3ec", Width = 300, Height = 250 };
        public static Size Size300X600 = new Size() { Id = "302fcbfc-dacc-4d10-8cd0-df83a1973718", Width = 300, Height = 600 };
        public static Size Size320X100 = new Size() { Id = "e0c0c48d-77ad-4049-8974-218926d3927a", Width = 320, Height = 100 };
        public static Size Size320X50 = new Size() { Id = "4ba98245-50f2-4ab6-ab72-78d9315b2ce6", Width = 320, Height = 50 };
        public static Size Size728X90 = new Size() { Id = "ca21e237-5ec7-44c8-b977-9d3dec2f0766", Width = 728, Height = 90 };
        public static Size Size970X250 = new Size() { Id = "0c2b49ea-8fbe-41f2-88e0-a6b7e25f4c6e", Width = 970, Height = 250 };

        /// <summary>
        /// Takes width first, so the 300 by 250 entry is queried as ExistBySize(300, 250), while
        /// ExistBySize(250, 300) asks about a different size.
        /// </summary>
        Task<bool> ExistBySize(int width, int height);
        

        /// <summary>
        /// Returns a list, so one site format id can yield several sizes.
        /// </summary>
        Task<List<Size>> GetBySiteFormatId(string id);
    }
}
