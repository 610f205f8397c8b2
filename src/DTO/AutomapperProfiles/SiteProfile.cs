/*
 * Maps sites from publisher, commercial and administrator requests onto the Site entity, and maps
 * Site out to a result view for each audience. The commercial-view resolvers here each read one
 * foreign id from the site and return null when it is null or empty. Otherwise they block on the
 * matching service's async Get and nest its result. The outgoing maps attach one resolver per
 * linked member, so every mapped site triggers a separate lookup for each member.
 */
using System;
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    /// <summary>
    /// Nests the country for the commercial view, looked up by IdCountry. It is null when there is
    /// no id or no match.
    /// </summary>
    public class SiteCountryResolverCommercial : IValueResolver<Site, SiteDTO.Result.Commercial, CountryDTO.Result>
    {
        private ICountryService CountryService;
        public SiteCountryResolverCommercial(ICountryService countryService)
        {
            CountryService = countryService;
        }
        public CountryDTO.Result Resolve(Site source, SiteDTO.Result.Commercial destination, CountryDTO.Result destMember, ResolutionContext context)
        {
            CountryDTO.Result res = null;
            if (source != null && !String.IsNullOrEmpty(source.IdCountry))
            {
                res = CountryService.Get(source.IdCountry).Result;
            }

            return res;
        }
    }

    /// <summary>
    /// Nests the commercial publisher view fetched by IdPublisher. A site with no publisher id gets
    /// a null Publisher.
    /// </summary>
    public class SitePublisherResolverCommercial : IValueResolver<Site, SiteDTO.Result.Commercial, PublisherDTO.Result.Commercial>
    {
        private IPublisherServiceCommercial PublisherService;
        public SitePublisherResolverCommercial(IPublisherServiceCommercial publisherService)
        {
            PublisherService = publisherService;
        }
        public PublisherDTO.Result.Commercial Resolve(Site source, SiteDTO.Result.Commercial destination, PublisherDTO.Result.Commercial destMember, ResolutionContext context)
        {
            PublisherDTO.Result.Commercial res = null;
            if (source != null && !String.IsNullOrEmpty(source.IdPublisher))
            {
                res = PublisherService.Get(source.IdPublisher).Result;
            }

            return res;
        }
    }

    /// <summary>
    /// Nests the site category fetched by IdSiteCategory. It is null when the id is null or empty
    /// or the service returns nothing.
    /// </summary>
    public class SiteSiteCategoryResolverCommercial : IValueResolver<Site, SiteDTO.Result.Commercial, SiteCategoryDTO>
    {
        private ISiteCategoryService SiteCategoryService;
        public SiteSiteCategoryResolverCommercial(ISiteCategoryService siteCategoryService)
        {
            SiteCategoryService = siteCategoryService;
        }
        public SiteCategoryDTO Resolve(Site source, SiteDTO.Result.Commercial destination, SiteCategoryDTO destMember, ResolutionContext context)
        {
            SiteCategoryDTO res = null;
            if (source != null && !String.IsNullOrEmpty(source.IdSiteCategory))
            {
                res = SiteCategoryService.Get(source.IdSiteCategory).Result;
            }

            return res;
        }
    }

    /// <summary>
    /// Request maps copy matching members onto the site. Result maps to each audience fill the
    /// linked records through resolvers, one service lookup per resolved member.
    /// </summary>
    public class SiteProfile : Profile
    {
        public SiteProfile()
        {
            // Request maps have no member rules. Same-named members are copied onto the Site, and
            // members absent from the request keep the Site's defaults.
            CreateMap<SiteDTO.Request.Publisher, Site>();
            CreateMap<SiteDTO.Request.Commercial, Site>();
            CreateMap<SiteDTO.Request.Administrator, Site>();
            // AdScript has no stored source.
            CreateMap<Site, SiteDTO.Result.Publisher>()
                .ForMember(dest => dest.Country, opt => opt.MapFrom<SiteCountryResolverPublisher>())
                .ForMember(dest => dest.SiteCategory, opt => opt.MapFrom<SiteSiteCategoryResolverPublisher>())
                .ForMember(dest => dest.SiteStatus, opt => opt.MapFrom<SiteSiteStatusResolverPublisher>())
                .ForMember(dest => dest.Deletable, opt => opt.MapFrom<SiteProfileDeletableResolver>())
                .ForMember(dest => dest.AdScript, opt => opt.Ignore())
                ;
            // Four members are resolved, so mapping one site to this view costs four service
            // calls, and a list of 10 sites costs 40.
            CreateMap<Site, SiteDTO.Result.Commercial>()
                .ForMember(dest => dest.Publisher, opt => opt.MapFrom<SitePublisherResolverCommercial>())
                .ForMember(dest => dest.Country, opt => opt.MapFrom<SiteCountryResolverCommercial>())
                .ForMember(dest => dest.SiteCategory, opt => opt.MapFrom<SiteSiteCategoryResolverCommercial>())
                .ForMember(dest => dest.SiteStatus, opt => opt.MapFrom<SiteSiteStatusResolverCommercial>())
                ;
            // Deletable has no resolver for this view and stays false.
            CreateMap<Site, SiteDTO.Result.Administrator>()
                .ForMember(dest => dest.Publisher, opt => opt.MapFrom<SitePublisherResolverAdministrator>())
                .ForMember(dest => dest.Country, opt => opt.MapFrom<SiteCountryResolverAdministrator>())
                .ForMember(dest => dest.SiteCategory, opt => opt.MapFrom<SiteSiteCategoryResolverAdministrator>())
                .ForMember(dest => dest.SiteStatus, opt => opt.MapFrom<SiteSiteStatusResolverAdministrator>())
                .ForMember(dest => dest.garraVoVisitorsNumber, opt => opt.MapFrom<SiteGarraVoVisitorsNumberResolverAdministrator>())
                .ForMember(dest => dest.Deletable, opt => opt.Ignore())
                ;
        }
    }
}
