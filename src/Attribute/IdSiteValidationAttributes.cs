/*
 * Validation attribute that accepts a non-empty value only if the site repository given to its
 * constructor reports a site with that id.
 */
using Biding.Database.Repository;
using System.ComponentModel.DataAnnotations;

namespace Biding.Database.Attribute
{
    internal class IdSiteValidationAttributes : ValidationAttribute
    {
        readonly ISiteRepository SiteRepository;


        public IdSiteValidationAttributes(ISiteRepository siteRepository)
        {
            ErrorMessage = "Le site n'existe pas";
            SiteRepository = siteRepository;
        }

        public override bool IsValid(object value)
        {
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                return SiteRepository.Exist(value.ToString());
            }
            // Null or empty values are handed to the base ValidationAttribute implementation.
            return base.IsValid(value);
        }
    }
}
