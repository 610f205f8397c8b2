/*
 * Describes an ad format as an Entity: its name, free-text information, margin percentage, format
 * type, diffusion, optional video context and JavaScript format id, a demo width and height, an
 * active flag and a GarraVo format name id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class Format : Entity
    {
        /// <summary>
        /// A missing name fails validation with the French message given here, and the stored name
        /// holds at most 100 characters.
        /// </summary>
        [Required(ErrorMessage = "Veuillez saisir le nom")]
        [Column(TypeName = "varchar(100)")]
        public string Name { get; set; }
        [Column(TypeName = "text")]
        public string Informations { get; set; }
        public decimal MargePercentage { get; set; }
        /// <summary>
        /// Format type and diffusion ids are both required, while the video context id may stay
        /// null.
        /// </summary>
        [Required(ErrorMessage = "Veuillez sélectionner le type de format")]
        public string IdFormatType { get; set; }
        public string IdVideoContext { get; set; }
        /// <summary>
        /// VideoContextName has no column; it stays null unless code that reads formats fills it.
        /// </summary>
        [NotMapped]
        public string VideoContextName { get; set; }
        public bool Active { get; set; }
        [Required(ErrorMessage = "Veuillez sélectionner la diffusion")]
        public string IdFormatDiffusion { get; set; }
        [ForeignKey("FormatJs")]
        public string IdFormatJs { get; set; }
        public int DemoWidth { get; set; }
        public int DemoHeight { get; set; }
        public string IdGarraVoFormatName { get; set; }
    }
}
