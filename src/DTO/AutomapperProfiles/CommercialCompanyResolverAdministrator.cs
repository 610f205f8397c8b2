/*
 * Fills the Company member of the administrator commercial result with the company DTO that the
 * company service returns for IdCompany. CommercialProfile uses it for the administrator view
 * only.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CommercialCompanyResolverAdministrator : IValueResolver<Commercial, CommercialDTO.Result.Administrator, CompanyDTO.Result.Administrator>
    {
        private ICompanyService CompanyService;

        public CommercialCompanyResolverAdministrator(ICompanyService companyService)
        {
            CompanyService = companyService;
        }

        public CompanyDTO.Result.Administrator Resolve(Commercial source, CommercialDTO.Result.Administrator destination, CompanyDTO.Result.Administrator destMember, ResolutionContext context)
        {
            CompanyDTO.Result.Administrator member = null;
            // A null source or a null or empty IdCompany skips the lookup, and Company stays null.
            if (source != null && !string.IsNullOrEmpty(source.IdCompany))
            {
                // The Result of Get is used unchanged as the nested company.
                member = CompanyService.Get(source.IdCompany).Result;
            }
            return member;
        }
    }
}
