/*
 * Maps SiteFormatSize to its administrator request and result views. The result map fills the
 * nested format name and size through the two resolvers here, each fetched by its stored id with a
 * blocking service call. Unlike the site-format resolvers, these return null instead of throwing
 * when the id is empty or nothing is found.
 */
using System;
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SiteFormatSizeProfile : Profile
    {
        public SiteFormatSizeProfile() 
        {
            // The request view maps in both directions by member name, with no lookups.
            CreateMap<Models.SiteFormatSize, SiteFormatSizeDTO.Request.Administrator>().ReverseMap();

            // ReverseMap adds the DTO-to-entity direction by matching names only, so the two
            // resolvers run only when mapping from entity to DTO.
            CreateMap<Models.SiteFormatSize, SiteFormatSizeDTO.Result.Administrator>()
                .ForMember(dest => dest.GarraVoFormatName, opt => opt.MapFrom<SiteFormatSizeGarraVoFormatNameResolverAdministrator>())
                .ForMember(dest => dest.Size, opt => opt.MapFrom<SiteFormatSizeSizeResolverAdministrator>())
                .ReverseMap();
        
        }

    }

    /// <summary>
    /// Loads the administrator size view from IdSize. Size is null when the id is null or empty or
    /// the service finds nothing.
    /// </summary>
    public class SiteFormatSizeSizeResolverAdministrator : IValueResolver<SiteFormatSize, SiteFormatSizeDTO.Result.Administrator, SizeDTO.Result.Administrator>
    {
        private ISizeService SizeService;
        public SiteFormatSizeSizeResolverAdministrator(ISizeService sizeService)
        {
            SizeService = sizeService;
        }
        public SizeDTO.Result.Administrator Resolve(SiteFormatSize source, SiteFormatSizeDTO.Result.Administrator destination, SizeDTO.Result.Administrator destMember, ResolutionContext context)
        {
            SizeDTO.Result.Administrator res = null;
            if (source != null && !String.IsNullOrEmpty(source.IdSize))
            {
                res = SizeService.Get(source.IdSize).Result;
            }

            return res;
        }
    }

    /// <summary>
    /// Loads the format name view from IdGarraVoFormatName. It is null when the id is absent or
    /// no record is found.
    /// </summary>
    public class SiteFormatSizeGarraVoFormatNameResolverAdministrator : IValueResolver<SiteFormatSize, SiteFormatSizeDTO.Result.Administrator, GarraVoFormatNameDTO.Result.Administrator>
    {
        private IGarraVoFormatNameService GarraVoFormatNameService;
        public SiteFormatSizeGarraVoFormatNameResolverAdministrator(IGarraVoFormatNameService garraVoFormatNameService)
        {
            GarraVoFormatNameService = garraVoFormatNameService;
        }
        public GarraVoFormatNameDTO.Result.Administrator Resolve(SiteFormatSize source, SiteFormatSizeDTO.Result.Administrator destination, GarraVoFormatNameDTO.Result.Administrator destMember, ResolutionContext context)
        {
            GarraVoFormatNameDTO.Result.Administrator res = null;
            if (source != null && !String.IsNullOrEmpty(source.IdGarraVoFormatName))
            {
                // .Result blocks until the service answers. A faulted task propagates out of the
                // mapping as an AggregateException.
                res = GarraVoFormatNameService.Get(source.IdGarraVoFormatName).Result;
            }

            return res;
        }
    }

}
