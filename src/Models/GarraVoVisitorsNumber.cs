using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    /// <summary>
    /// Value and name pair for a visitor range, referenced by Site.IdGarraVoVisitorsNumber.
    /// </summary>
    public class GarraVoVisitorsNumber
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
