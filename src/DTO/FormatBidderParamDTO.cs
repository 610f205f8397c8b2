using AutoMapper;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.DTO
{
    /// <summary>
    /// The mapper is a public field, not a property, so JSON and AutoMapper member-based mapping
    /// normally skip it.
    /// </summary>
    public class FormatBidderParamDTO : DTO
    {
        /// <summary>
        /// It is never assigned here and stays null until a caller sets it.
        /// </summary>
        public Mapper Mapper;

        /// <summary>
        /// This constructor does not call base() like its siblings, but the abstract base declares
        /// no constructor, so the effect is the same.
        /// </summary>
        public FormatBidderParamDTO()
        {

        }

        public struct Request
        {
            /// <summary>
            /// Links one format to one bidder parameter structure by id only.
            /// </summary>
            public class Administrator : DTO
            {
                /// <summary>
                /// Identifiant du format
                /// </summary>
                public string IdFormat { get; set; }

                /// <summary>
                /// Identifiant de la structure de données du paramètre d'enchère
                /// </summary>
                public string IdBidderParam { get; set; }
            }
        }

        public struct Result
        {
            public class Publisher : DTO
            {
                /// <summary>
                /// Identifiant du format
                /// </summary>
                public string IdFormat { get; set; }

                /// <summary>
                /// Identifiant de la structure de données du paramètre d'enchère
                /// </summary>
                public string IdBidderParam { get; set; }
            }

            public class Commercial : DTO
            {
                /// <summary>
                /// Identifiant du format
                /// </summary>
                public string IdFormat { get; set; }

                /// <summary>
                /// Identifiant de la structure de données du paramètre d'enchère
                /// </summary>
                public string IdBidderParam { get; set; }
            }

            /// <summary>
            /// Only the administrator view includes the resolved BidderParam object. The other
            /// roles get ids alone.
            /// </summary>
            public class Administrator : DTO
            {
                /// <summary>
                /// Identifiant du format
                /// </summary>
                public string IdFormat { get; set; }

                /// <summary>
                /// Identifiant de la structure de données du paramètre d'enchère
                /// </summary>
                public string IdBidderParam { get; set; }
                /// <summary>
                /// Null when the link was loaded without its bidder parameter.
                /// </summary>
                public BidderParamDTO.Result.Administrator BidderParam { get; set; }
            }
        }
    }
}
