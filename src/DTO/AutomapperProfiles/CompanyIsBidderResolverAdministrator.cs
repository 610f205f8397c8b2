/*
 * Computes a true or false bidder flag for the administrator company result by asking the company
 * service IsBidder with the company's own Id.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CompanyIsBidderResolverAdministrator : IValueResolver<Company, CompanyDTO.Result.Administrator, bool>
    {
        private ICompanyService CompanyService;

        public CompanyIsBidderResolverAdministrator(ICompanyService companyService)
        {
            CompanyService = companyService;
        }

        public bool Resolve(Company source, CompanyDTO.Result.Administrator destination, bool destMember, ResolutionContext context)
        {
            bool member = false;
            // With no source or no Id, the flag defaults to false and no call is made.
            if (source != null && !string.IsNullOrEmpty(source.Id))
            {
                member = CompanyService.IsBidder(source.Id).Result;
            }
            return member;
        }
    }
}
