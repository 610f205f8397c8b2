using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.DTO
{
    /// <summary>
    /// Join record between a format and a size, with an optional GarraVo format name per
    /// pairing.
    /// </summary>
    public class FormatSizeDTO : DTO
    {
        public FormatSizeDTO()
        {

        }

        /// <summary>
        /// Nothing here stops the same IdFormat and IdSize pair from being sent twice.
        /// </summary>
        public struct Request {
            public class Administrator : DTO
            {
                public string IdFormat { get; set; }
                public string IdSize { get; set; }
                public string IdGarraVoFormatName { get; set; }
            }
        }

        public struct Result
        {
            public class Administrator : DTO
            {
                public string IdFormat { get; set; }
                public string IdSize { get; set; }
                /// <summary>
                /// The nested Size and GarraVoFormatName objects are null unless they were
                /// loaded with the join.
                /// </summary>
                public SizeDTO.Result.Administrator Size { get; set; }
                public string IdGarraVoFormatName { get; set; }
                public GarraVoFormatNameDTO.Result.Administrator GarraVoFormatName { get; set; }
            }
        }
    }
}
