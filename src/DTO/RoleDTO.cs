/*
 * Carries a role name, which validation requires to be non-empty.
 */
using System.ComponentModel.DataAnnotations;

namespace Biding.Database.DTO
{
    public class RoleDTO : DTO
    {
        [Required]
        public string Name { get; set; }
    }
}
