using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.DTO
{
    /// <summary>
    /// Describes a JavaScript format entry; the Column attributes set storage types but do not
    /// limit request length.
    /// </summary>
    public class FormatJsDTO : DTO
    {
        public FormatJsDTO() : base()
        {

        }

        /// <summary>
        /// Request and Result are identical, so the same field must be changed in both.
        /// </summary>
        public struct Request
        {
            public class Administrator : DTO
            {
                /// <summary>
                /// Nom du format
                /// </summary>
                [Column(TypeName = "varchar(100)")]
                public string Name { get; set; }

                /// <summary>
                /// Information sur le format
                /// </summary>
                [Column(TypeName = "text")]
                public string Informations { get; set; }

                /// <summary>
                /// Identifiant de la source d'affichage si multiple
                /// </summary>
                public string DemoLink { get; set; }
            }
        }

        public struct Result
        {
            public class Administrator : DTO
            {
                /// <summary>
                /// Nom du format
                /// </summary>
                [Column(TypeName = "varchar(100)")]
                public string Name { get; set; }

                /// <summary>
                /// Information sur le format
                /// </summary>
                [Column(TypeName = "text")]
                public string Informations { get; set; }

                /// <summary>
                /// Identifiant de la source d'affichage si multiple
                /// </summary>
                public string DemoLink { get; set; }
            }
        }
    }
}
