using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    /// <summary>
    /// Fills the administrator result's company object by looking it up by the advertiser's
    /// company id.
    /// </summary>
    public class AdvertiserCompanyResolverAdministrator : IValueResolver<Advertiser, AdvertiserDTO.Result.Administrator, CompanyDTO.Result.Administrator>
    {
        private ICompanyService CompanyService;

        public AdvertiserCompanyResolverAdministrator(ICompanyService companyService)
        {
            CompanyService = companyService;
        }

        public CompanyDTO.Result.Administrator Resolve(Advertiser source, AdvertiserDTO.Result.Administrator destination, CompanyDTO.Result.Administrator destMember, ResolutionContext context)
        {
            CompanyDTO.Result.Administrator member = null;
            // A null advertiser or an empty company id leaves the company null without a lookup.
            if (source != null && !string.IsNullOrEmpty(source.IdCompany))
            {
                member = CompanyService.Get(source.IdCompany).Result;
            }
            return member;
        }
    }
}
