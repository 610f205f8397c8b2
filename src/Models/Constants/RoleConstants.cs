/*
 * Names the three application roles as string constants and builds matching Role objects, each
 * with its name upper-cased as NormalizedName.
 */
using System.Collections.Generic;

namespace Biding.Database.Models.Constants
{
    public static class RoleConstants
    {
        public const string Administrator = "Administrator";
        public const string Commercial = "Commercial";
        public const string Publisher = "Publisher";

        public static List<Role> Roles
        {
            get
            {
                // A new list of new Role objects is built on every read, so changes made to one
                // result never carry to the next; for example Administrator gets the
                // NormalizedName ADMINISTRATOR.
                return new List<Role>() {
                new Role(){ Name = Administrator, NormalizedName = Administrator.ToUpper() },
                new Role(){ Name = Commercial, NormalizedName = Commercial.ToUpper() },
                new Role(){ Name = Publisher, NormalizedName = Publisher.ToUpper() },
                };
            }
        }
    }
}
