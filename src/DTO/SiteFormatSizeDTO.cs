/*
 * Links a site format to a size and a GarraVo format name by id. The administrator result also
 * embeds the size and format name views.
 */
namespace Biding.Database.DTO
{
    public class SiteFormatSizeDTO : DTO
    {
        public struct Request
        {
            public class Administrator : DTO
            {
                public string IdSiteFormat { get; set; }
                public string IdSize { get; set; }
                public string IdGarraVoFormatName { get; set; }
            }
        }

        public struct Result
        {
            public class Administrator : DTO
            {
                public string IdSiteFormat { get; set; }
                public string IdSize { get; set; }
                /// <summary>
                /// Nested view beside IdSize. Nothing here keeps the two consistent, so both must
                /// be set together.
                /// </summary>
                public SizeDTO.Result.Administrator Size { get; set; }
                public string IdGarraVoFormatName { get; set; }
                public GarraVoFormatNameDTO.Result.Administrator GarraVoFormatName { get; set; }
            }
        }
    }
}
