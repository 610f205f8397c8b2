using System.ComponentModel.DataAnnotations;

namespace Biding.Database.DTO
{
    /// <summary>
    /// Role views differ on purpose: only the administrator sees margin, JS format and the
    /// GarraVo name.
    /// </summary>
    public class FormatDTO : DTO
    {
        public FormatDTO() : base()
        {

        }

        /// <summary>
        /// Publisher and Commercial requests are identical. Neither carries a margin, so those
        /// roles cannot change it.
        /// </summary>
        public struct Request
        {
            public class Publisher : DTO
            {
                /// <summary>
                /// Nom du format
                /// </summary>
                public string Name { get; set; }

                /// <summary>
                /// Information sur le format
                /// </summary>
                public string Informations { get; set; }

                /// <summary>
                /// Identifiant du type de format
                /// </summary>
                public string IdFormatType { get; set; }

                /// <summary>
                /// Indique si le format est actif ou non
                /// </summary>
                public bool Active { get; set; }

                /// <summary>
                /// Identifiant de la diffusion du format
                /// </summary>
                public string IdFormatDiffusion { get; set; }

                /// <summary>
                /// Video context id, with no required rule, so banner formats can leave it null.
                /// </summary>
                public string IdVideoContext { get; set; }
            }

            public class Commercial : DTO
            {
                /// <summary>
                /// Nom du format
                /// </summary>
                public string Name { get; set; }

                /// <summary>
                /// Information sur le format
                /// </summary>
                public string Informations { get; set; }

                /// <summary>
                /// Identifiant du type de format
                /// </summary>
                public string IdFormatType { get; set; }

                /// <summary>
                /// Indique si le format est actif ou non
                /// </summary>
                public bool Active { get; set; }

                /// <summary>
                /// Identifiant de la diffusion du format
                /// </summary>
                public string IdFormatDiffusion { get; set; }

                public string IdVideoContext { get; set; }
            }

            /// <summary>
            /// Only this request enforces Required rules, so the name, type and diffusion checks
            /// apply to administrators alone.
            /// </summary>
            public class Administrator : DTO
            {
                /// <summary>
                /// Nom du format
                /// </summary>
                [Required(ErrorMessage = "Veuillez saisir le nom")]
                public string Name { get; set; }

                /// <summary>
                /// Information sur le format
                /// </summary>
                public string Informations { get; set; }

                /// <summary>
                /// Pourcentage de marge pour le format
                /// </summary>
                public decimal MargePercentage { get; set; }

                /// <summary>
                /// Identifiant du type de format (banniere ou video)
                /// </summary>
                [Required(ErrorMessage = "Veuillez sélectionner le type")]
                public string IdFormatType { get; set; }

                /// <summary>
                /// Indique si le format est actif ou non
                /// </summary>
                public bool Active { get; set; }


                /// <summary>
                /// Identifiant de la diffusion du format (web, mobile, tablette)
                /// </summary>
                [Required(ErrorMessage = "Veuillez sélectionner la diffusion")]
                public string IdFormatDiffusion { get; set; }

                /// <summary>
                /// Optional link to a FormatJs record, resolved into FormatJs in the administrator
                /// result.
                /// </summary>
                public string IdFormatJs { get; set; }

                /// <summary>
                /// Indique la largeur pour la démo
                /// </summary>
                public int DemoWidth { get; set; }
                /// <summary>
                /// Indique la hauteur pour la démo
                /// </summary>
                public int DemoHeight { get; set; }

                /// <summary>
                /// Optional link to a GarraVoFormatName record.
                /// </summary>
                public string IdGarraVoFormatName { get; set; }

                public string IdVideoContext { get; set; }
            }
        }

        /// <summary>
        /// Publisher and Commercial results return the nested FormatType and FormatDiffusion
        /// objects in place of their ids.
        /// </summary>
        public struct Result
        {
            public class Publisher : DTO
            {
                /// <summary>
                /// Nom du format
                /// </summary>
                public string Name { get; set; }

                /// <summary>
                /// Information sur le format
                /// </summary>
                public string Informations { get; set; }

                /// <summary>
                /// Identifiant du type de format (banniere ou video)
                /// </summary>
                public FormatTypeDTO.Result FormatType { get; set; }

                /// <summary>
                /// Indique si le format est actif ou non
                /// </summary>
                public bool Active { get; set; }


                /// <summary>
                /// Identifiant de la diffusion du format (web, mobile, tablette)
                /// </summary>
                public FormatDiffusionDTO.Result FormatDiffusion { get; set; }

                /// <summary>
                /// Indique la largeur pour la démo
                /// </summary>
                public int DemoWidth { get; set; }
                /// <summary>
                /// Indique la hauteur pour la démo
                /// </summary>
                public int DemoHeight { get; set; }

                /// <summary>
                /// VideoContextName is flattened for display; it is null when the format has no
                /// video context.
                /// </summary>
                public string IdVideoContext { get; set; }
                public string VideoContextName { get; set; }
            }

            public class Commercial : DTO
            {
                /// <summary>
                /// Nom du format
                /// </summary>
                public string Name { get; set; }

                /// <summary>
                /// Information sur le format
                /// </summary>
                public string Informations { get; set; }

                /// <summary>
                /// Identifiant du type de format (banniere ou video)
                /// </summary>
                public FormatTypeDTO.Result FormatType { get; set; }

                /// <summary>
                /// Indique si le format est actif ou non
                /// </summary>
                public bool Active { get; set; }


                /// <summary>
                /// Identifiant de la diffusion du format (web, mobile, tablette)
                /// </summary>
                public FormatDiffusionDTO.Result FormatDiffusion { get; set; }

                /// <summary>
                /// Indique la largeur pour la démo
                /// </summary>
                public int DemoWidth { get; set; }
                /// <summary>
                /// Indique la hauteur pour la démo
                /// </summary>
                public int DemoHeight { get; set; }

                public string IdVideoContext { get; set; }
                public string VideoContextName { get; set; }
            }
            /// <summary>
            /// The administrator result carries both ids and nested objects, so edit forms can bind
            /// the ids directly.
            /// </summary>
            public class Administrator : DTO
            {
                /// <summary>
                /// Nom du format
                /// </summary>
                public string Name { get; set; }

                /// <summary>
                /// Information sur le format
                /// </summary>
                public string Informations { get; set; }

                /// <summary>
                /// Pourcentage de marge pour le format
                /// </summary>
                public decimal MargePercentage { get; set; }

                /// <summary>
                /// Identifiant du type de format (banniere ou video)
                /// </summary>
                public string IdFormatType { get; set; }
                public FormatTypeDTO.Result FormatType { get; set; }

                /// <summary>
                /// Indique si le format est actif ou non
                /// </summary>
                public bool Active { get; set; }


                /// <summary>
                /// Identifiant de la diffusion du format (web, mobile, tablette)
                /// </summary>
                public string IdFormatDiffusion { get; set; }
                public FormatDiffusionDTO.Result FormatDiffusion { get; set; }

                public string IdFormatJs { get; set; }
                /// <summary>
                /// Null when IdFormatJs is empty or the related record was not loaded.
                /// </summary>
                public FormatJsDTO.Result.Administrator FormatJs { get; set; }

                public string IdGarraVoFormatName { get; set; }
                public GarraVoFormatNameDTO.Result.Administrator GarraVoFormatName { get; set; }

                /// <summary>
                /// Indique la largeur pour la démo
                /// </summary>
                public int DemoWidth { get; set; }
                /// <summary>
                /// Indique la hauteur pour la démo
                /// </summary>
                public int DemoHeight { get; set; }
                public string IdVideoContext { get; set; }
                public string VideoContextName { get; set; }
            }
        }
    }
}
