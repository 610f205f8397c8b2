using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.DTO
{
    /// <summary>
    /// An older flat format shape that uses int codes for Type and Diffusion instead of id strings.
    /// </summary>
    public class FormatDTOOld : DTO
    {
        /// <summary>
        /// Identifiant de l'élément pour le JS
        /// </summary>
        public string IdDiv { get; set; }

        /// <summary>
        /// Identifiant du nom de format pour le type de format
        /// </summary>
        public string IdGarraVoFormatName { get; set; }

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
        /// Pourcentage de marge pour le format
        /// </summary>
        public decimal MargePercentage { get; set; }

        /// <summary>
        /// Identifiant du type de format (banniere ou video)
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Indique si le format est actif ou non
        /// </summary>
        public bool Active { get; set; }


        /// <summary>
        /// Identifiant de la diffusion du format (web, mobile, tablette)
        /// </summary>
        public int Diffusion { get; set; }

        /// <summary>
        /// Indique la hauteur du Format
        /// </summary>
        public decimal Height { get; set; }

        /// <summary>
        /// Indique la largeur dy Format
        /// </summary>
        public decimal Width { get; set; }
    }
}
