/*
 * Supplies the company type name for the administrator view of a company. It reads the type
 * straight from ICompanyTypeRepository by IdCompanyType, not through a service, and returns the
 * type's Name.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Repository;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CompanyCompanyTypeNameResolverAdministrator : IValueResolver<Company, CompanyDTO.Result.Administrator, string>
    {
        private ICompanyTypeRepository CompanyTypeRepository;

        public CompanyCompanyTypeNameResolverAdministrator(ICompanyTypeRepository companyTypeRepository)
        {
            CompanyTypeRepository = companyTypeRepository;
        }

        public string Resolve(Company source, CompanyDTO.Result.Administrator destination, string destMember, ResolutionContext context)
        {
            string member = null;
            // A null source or a null or empty IdCompanyType skips the lookup and returns null.
            if (source != null && !string.IsNullOrEmpty(source.IdCompanyType))
            {
                // If GetById finds no type, ?. gives null instead of an exception.
                member = CompanyTypeRepository.GetById(source.IdCompanyType).Result?.Name;
            }
            return member;
        }
    }
}
