/*
 * Maps publishers between the stored entity and the request and result views for administrators
 * and commercials. Incoming maps flatten the nested Company object into IdCompany. Outgoing result
 * maps fill related records through the resolvers declared here. Each resolver gets its service
 * through its constructor, reads a stored id, and blocks on the service's async Get. An absent
 * source or a null or empty id yields null instead of an error.
 */
using System;
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    /// <summary>
    /// Fills the administrator view's CommercialName with the company name of the commercial whose
    /// id is stored on the publisher.
    /// </summary>
    public class PublisherCommercialResolverAdministrator : IValueResolver<Publisher, PublisherDTO.Result.Administrator, string>
    {
        private ICommercialService CommercialService;
        public PublisherCommercialResolverAdministrator(ICommercialService commercialService)
        {
            CommercialService = commercialService;
        }
        public string Resolve(Publisher source, PublisherDTO.Result.Administrator destination, string destMember, ResolutionContext context)
        {
            String res = null;
            // A null source or an empty IdCommercial skips the lookup, so CommercialName stays
            // null.
            if (source != null && !String.IsNullOrEmpty(source.IdCommercial))
            {
                // Blocks on the async lookup because AutoMapper resolvers are synchronous. A
                // missing record, or a found commercial with no Company, yields null rather than an
                // error.
                res = CommercialService.Get(source.IdCommercial).Result?.Company?.Name;
            }

            return res;
        }
    }

    /// <summary>
    /// Loads the full administrator company view for a publisher, keyed by IdCompany. The result is
    /// null when the id is null or empty, or when the service returns nothing.
    /// </summary>
    public class PublisherCompanyResolverAdministrator : IValueResolver<Publisher, PublisherDTO.Result.Administrator, CompanyDTO.Result.Administrator>
    {
        private ICompanyService CompanyService;
        public PublisherCompanyResolverAdministrator(ICompanyService companyService)
        {
            CompanyService = companyService;
        }
        public CompanyDTO.Result.Administrator Resolve(Publisher source, PublisherDTO.Result.Administrator destination, CompanyDTO.Result.Administrator destMember, ResolutionContext context)
        {
            CompanyDTO.Result.Administrator res = null;

            if (source != null && !String.IsNullOrEmpty(source.IdCompany))
            {
                // .Result blocks the mapping thread until the lookup finishes, and a faulted task
                // surfaces as an AggregateException out of the mapping call.
                res = CompanyService.Get(source.IdCompany).Result;
            }

            return res;
        }
    }

    /// <summary>
    /// Same as the administrator company resolver, but it loads the company through the
    /// commercial-facing service and returns that service's view.
    /// </summary>
    public class PublisherCompanyResolverCommercial : IValueResolver<Publisher, PublisherDTO.Result.Commercial, CompanyDTO.Result.Commercial>
    {
        private ICompanyServiceCommercial CompanyService;
        public PublisherCompanyResolverCommercial(ICompanyServiceCommercial companyService)
        {
            CompanyService = companyService;
        }
        public CompanyDTO.Result.Commercial Resolve(Publisher source, PublisherDTO.Result.Commercial destination, CompanyDTO.Result.Commercial destMember, ResolutionContext context)
        {
            CompanyDTO.Result.Commercial res = null;
            if (source != null && !String.IsNullOrEmpty(source.IdCompany))
            {
                res = CompanyService.Get(source.IdCompany).Result;
            }

            return res;
        }
    }

    public class PublisherProfile : Profile
    {
        public PublisherProfile()
        {
            CreateMap<Models.Publisher, PublisherDTO.Request.Administrator>();

            // Requests carry the company as a nested object, and only its Id is stored on the
            // publisher. AutoMapper's expression MapFrom gives null rather than throwing when
            // Company is null.
            CreateMap<PublisherDTO.Request.Administrator, Models.Publisher>()
                    .ForMember(dest => dest.IdCompany, opt => opt.MapFrom(src => src.Company.Id))
                ;

            CreateMap<PublisherDTO.Request.Commercial, Models.Publisher>()
                    .ForMember(dest => dest.IdCompany, opt => opt.MapFrom(src => src.Company.Id))
                ;

            CreateMap<Models.Publisher, PublisherDTO.Request.Commercial>();

            CreateMap<PublisherDTO.Result.Administrator, Models.Publisher>()
                    .ForMember(dest => dest.IdCompany, opt => opt.MapFrom(src => src.Company.Id))
                ;

            // Each publisher mapped to this view costs up to two service calls, one for Company
            // and one for CommercialName. Mapping 20 publishers can therefore make 40 calls.
            CreateMap<Models.Publisher, PublisherDTO.Result.Administrator>()
                    .ForMember(dest => dest.Company, opt => opt.MapFrom<PublisherCompanyResolverAdministrator>())
                    .ForMember(dest => dest.CommercialName, opt => opt.MapFrom<PublisherCommercialResolverAdministrator>())
                ;

            CreateMap<PublisherDTO.Result.Commercial, Models.Publisher>()
                    .ForMember(dest => dest.IdCompany, opt => opt.MapFrom(src => src.Company.Id))
                ;

            // The commercial view resolves only Company. No commercial-name lookup runs for it.
            CreateMap<Models.Publisher, PublisherDTO.Result.Commercial>()
                    .ForMember(dest => dest.Company, opt => opt.MapFrom<PublisherCompanyResolverCommercial>())
                ;

        }

    }
}
