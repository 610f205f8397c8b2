/*
 * A named company type that Entity Framework does not map to a table.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    [NotMapped]
    public class CompanyType : Entity
    {
        public string Name { get; set; }
    }
}
