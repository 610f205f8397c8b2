/*
 * Holds a site category's name and an IdGarraVo limited to varchar(10), which also carries a
 * custom validation attribute.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Biding.Database.Attribute;

namespace Biding.Database.DTO
{
    public class SiteCategoryDTO : DTO
    {
        [Column(TypeName = "varchar(100)")]
        public string Name { get; set; }

        [Column(TypeName = "varchar(10)")]
        [GarraVoSiteCategoryValidationAttributes]
        public string IdGarraVo { get; set; }
    }
}
