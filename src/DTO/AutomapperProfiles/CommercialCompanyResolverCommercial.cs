/*
 * Fills the Company member of the commercial view of a commercial. It reads the company through
 * ICompanyServiceCommercial, whose Get yields the commercial-view company DTO rather than the
 * administrator one.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CommercialCompanyResolverCommercial : IValueResolver<Commercial, CommercialDTO.Result.Commercial, CompanyDTO.Result.Commercial>
    {
        private ICompanyServiceCommercial CompanyService;

        public CommercialCompanyResolverCommercial(ICompanyServiceCommercial companyService)
        {
            CompanyService = companyService;
        }

        public CompanyDTO.Result.Commercial Resolve(Commercial source, CommercialDTO.Result.Commercial destination, CompanyDTO.Result.Commercial destMember, ResolutionContext context)
        {
            CompanyDTO.Result.Commercial member = null;
            // Without a source or an IdCompany, no lookup runs and Company is null.
            if (source != null && !string.IsNullOrEmpty(source.IdCompany))
            {
                // The service Result is passed through as the nested company with no further
                // checks.
                member = CompanyService.Get(source.IdCompany).Result;
            }
            return member;
        }
    }
}
