
/*
 * Name-only lookup for format diffusion. The outer class has no base class and serves as a
 * container; its nested Request and Result derive from DTO.
 */
namespace Biding.Database.DTO
{
    public class FormatDiffusionDTO
    {
        public FormatDiffusionDTO()
        {

        }

        /// <summary>
        /// FormatDiffusionDTO.Request has no validation, so a null Name passes.
        /// </summary>
        public class Request : DTO
        {
            public string Name { get; set; }
        }

        public class Result : DTO
        {
            public string Name { get; set; }
        }
    }
}
