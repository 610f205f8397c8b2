/*
 * Selects users by lists of company ids and mail addresses.
 */
using System.Collections.Generic;

namespace Biding.Database.Models
{
    public class UserFilter
    {
        public List<string> IdCompanies { get; set; }
        public List<string> Mails { get; set; }
    }
}
