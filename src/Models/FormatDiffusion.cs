/*
 * A named diffusion kind marked NotMapped, so it has no table.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    [NotMapped]
    public class FormatDiffusion : Entity
    {
        public string Name { get; set; }
    }
}
