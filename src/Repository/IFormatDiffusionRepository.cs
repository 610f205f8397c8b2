/*
 * Defines the repository for diffusion targets and four fixed FormatDiffusion entries: desktop,
 * mobile, tablet and all.
 */
using Biding.Database.Models;

namespace Biding.Database.Repository
{
    public interface IFormatDiffusionRepository : IRepository<FormatDiffusion>
    {
        public static FormatDiffusion FormatDiffusionDesktop = new FormatDiffusion() { Id = "849aa84a-eb32-497a-bead-67742d9dcd28", Name = "Desktop" };
        public static FormatDiffusion FormatDiffusionMobile = new FormatDiffusion() { Id = "d64281e0-dc91-43cd-ad75-f189886e40c7", Name = "Mobile" };
        public static FormatDiffusion FormatDiffusionTablet = new FormatDiffusion() { Id = "66c628ca-77ee-47bb-8834-861a95313551", Name = "Tablette" };
        /// <summary>
        /// Tout carries its own Id rather than combining the three above, so comparing its Id with
        /// the Desktop Id finds no match.
        /// </summary>
        public static FormatDiffusion FormatDiffusionAll = new FormatDiffusion() { Id = "ebb6b0ef-e03d-44c9-9238-04c6514ebdb3", Name = "Tout" };
    }
}
