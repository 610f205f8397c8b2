/*
 * Maps BidderSite to and from its administrator request and result DTOs by matching member names.
 * Each direction is declared separately, and no member has a custom rule or resolver.
 */
using AutoMapper;
using Biding.Database.Models;
using BidderSiteDTORequest = Biding.Database.DTO.BidderSiteDTO.Request;
using BidderSiteDTOResult = Biding.Database.DTO.BidderSiteDTO.Result;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class BidderSiteProfile : Profile
    {
        public BidderSiteProfile()
        {
            CreateMap<BidderSite, BidderSiteDTORequest.Administrator>();
            CreateMap<BidderSiteDTORequest.Administrator, BidderSite>();

            CreateMap<BidderSite, BidderSiteDTOResult.Administrator>();
            CreateMap<BidderSiteDTOResult.Administrator, BidderSite>();
        }
    }
}
