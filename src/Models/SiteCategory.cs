/*
 * A site category entity pairing a name of up to 100 characters with an IdGarraVo code whose
 * validation attribute comes from Biding.Database.Attribute.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Biding.Database.Attribute;

namespace Biding.Database.Models
{
    public class SiteCategory : Entity
    {
        [Column(TypeName = "varchar(100)")]
        public string Name { get; set; }
        /// <summary>
        /// Capped at 10 characters and checked by GarraVoSiteCategoryValidationAttributes.
        /// </summary>
        [Column(TypeName = "varchar(10)")]
        [GarraVoSiteCategoryValidationAttributes]
        public string IdGarraVo { get; set; }
    }
}
