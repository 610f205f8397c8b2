/*
 * Fills the Company member of the administrator bidder result with the whole company DTO that the
 * company service returns for IdCompany. BidderProfile wires this resolver in.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class BidderCompanyResolverAdministrator : IValueResolver<Bidder, BidderDTO.Result.Administrator, CompanyDTO.Result.Administrator>
    {
        private ICompanyService CompanyService;

        public BidderCompanyResolverAdministrator(ICompanyService companyService)
        {
            CompanyService = companyService;
        }

        public CompanyDTO.Result.Administrator Resolve(Bidder source, BidderDTO.Result.Administrator destination, CompanyDTO.Result.Administrator destMember, ResolutionContext context)
        {
            CompanyDTO.Result.Administrator member = null;
            // Without a source or an IdCompany, Company is left null and no lookup runs.
            if (source != null && !string.IsNullOrEmpty(source.IdCompany))
            {
                // The service result is returned as is, so a company the service does not find
                // shows up here as whatever Get yields.
                member = CompanyService.Get(source.IdCompany).Result;
            }
            return member;
        }
    }
}
