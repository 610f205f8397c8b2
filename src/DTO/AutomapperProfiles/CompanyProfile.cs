/*
 * Registers the Company mappings in AutoMapper. Request DTOs map both ways by matching member
 * names. The three role result views fill related members through per-role value resolvers that
 * call services. The result-to-Company maps are plain, so resolved members are not carried back to
 * the entity.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CompanyProfile : Profile
    {
        public CompanyProfile()
        {
            CreateMap<Company, CompanyDTO.Request.Publisher>();
            CreateMap<CompanyDTO.Request.Publisher, Company>();
            CreateMap<CompanyDTO.Request.Commercial, Company>();
            CreateMap<Company, CompanyDTO.Request.Commercial>();
            CreateMap<CompanyDTO.Request.Administrator, Company>();
            CreateMap<Company, CompanyDTO.Request.Administrator>();
            // In the publisher view, Country and PaymentMethod come from resolvers keyed on the
            // company's ids, and other members copy by name.
            CreateMap<Company, CompanyDTO.Result.Publisher>()
                
                .ForMember(dest => dest.Country, opt => opt.MapFrom<CompanyCountryResolverPublisher>())
                .ForMember(dest => dest.PaymentMethod, opt => opt.MapFrom<CompanyPaymentMethodResolverPublisher>());
                ;
            // Result-to-entity maps use name matching only, so none of the resolvers above runs in
            // this direction.
            CreateMap<CompanyDTO.Result.Publisher, Company>();
            CreateMap<CompanyDTO.Result.Commercial, Company>();
            CreateMap<Company,CompanyDTO.Result.Commercial>()

                .ForMember(dest => dest.Country, opt => opt.MapFrom<CompanyCountryResolverCommercial>())
                .ForMember(dest => dest.PaymentMethod, opt => opt.MapFrom<CompanyPaymentMethodResolverCommercial>());
                ; 
            CreateMap<CompanyDTO.Result.Administrator, Company>();
            // The administrator view resolves the most members: IsAdvertiser, IsBidder,
            // IsPublisher, Country, PaymentMethod and CompanyTypeName, each through its own
            // resolver class.
            CreateMap<Company, CompanyDTO.Result.Administrator>()
                .ForMember(dest => dest.IsAdvertiser, opt => opt.MapFrom<CompanyIsAdvertiserResolverAdministrator>())
                .ForMember(dest => dest.IsBidder, opt => opt.MapFrom<CompanyIsBidderResolverAdministrator>())
                .ForMember(dest => dest.IsPublisher, opt => opt.MapFrom<CompanyIsPublisherResolverAdministrator>())
                .ForMember(dest => dest.Country, opt => opt.MapFrom<CompanyCountryResolverAdministrator>())
                .ForMember(dest => dest.PaymentMethod, opt => opt.MapFrom<CompanyPaymentMethodResolverAdministrator>())
                .ForMember(dest => dest.CompanyTypeName, opt => opt.MapFrom<CompanyCompanyTypeNameResolverAdministrator>())
                ;
        }
    }
}
