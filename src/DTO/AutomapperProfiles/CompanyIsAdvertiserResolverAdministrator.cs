/*
 * Computes a true or false advertiser flag for the administrator company result by asking the
 * company service IsAdvertiser with the company's own Id.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CompanyIsAdvertiserResolverAdministrator : IValueResolver<Company, CompanyDTO.Result.Administrator, bool>
    {
        private ICompanyService CompanyService;

        public CompanyIsAdvertiserResolverAdministrator(ICompanyService companyService)
        {
            CompanyService = companyService;
        }

        public bool Resolve(Company source, CompanyDTO.Result.Administrator destination, bool destMember, ResolutionContext context)
        {
            bool member = false;
            // A null company or a null or empty Id gives false without calling the service.
            if (source != null && !string.IsNullOrEmpty(source.Id))
            {
                member = CompanyService.IsAdvertiser(source.Id).Result;
            }
            return member;
        }
    }
}
