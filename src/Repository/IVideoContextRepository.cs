/*
 * Defines the two video contexts, instream and outstream, as fixed static records on the
 * repository interface, plus a list holding both.
 */
using System.Collections.Generic;
using Biding.Database.Models;

namespace Biding.Database.Repository
{
    public interface IVideoContextRepository : IRepository<VideoContext>
    {
        public static VideoContext VideoContextInstream = new() {Id="2c6b40c5-8825-41cc-9725-f3bb6523e91b", Name="Instream" };
        public static VideoContext VideoContextOutstream = new() {Id="407c964a-42b0-4271-bbcc-df11e30497d9", Name = "Outstream" };
        /// <summary>
        /// Static fields initialize in text order, so this list must stay below the two instances
        /// it holds, or it would contain nulls.
        /// </summary>
        public static List<VideoContext> VideoContextList = new()
        {
            VideoContextInstream,
            VideoContextOutstream
        };
    }
}
