/*
 * Accepts a value when its upper-cased text equals the NormalizedName of one of the entries in
 * RoleConstants.Roles.
 */
using Biding.Database.Models.Constants;
using System.ComponentModel.DataAnnotations;

namespace Biding.Database.Attribute
{
    internal class RoleValidationAttributes : ValidationAttribute
    {
        public RoleValidationAttributes()
        {
            ErrorMessage = "Le rôle n'existe pas";
        }

        public override bool IsValid(object value)
        {
            bool result = false;
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                // The loop checks every role even after a match, and result can only turn true.
                // For example, "admin" becomes "ADMIN" and passes if a role is normalized as
                // "ADMIN".
                foreach (var role in RoleConstants.Roles)
                {
                    if (value.ToString().ToUpper() == role.NormalizedName)
                    {
                        result = true;
                    }

                }

                return result;
            }
            // Null or empty values go to the base implementation instead.
            return base.IsValid(value);
        }
    }
}
