/*
 * Declares AutoMapper maps between BidderParam and its request and result DTOs for the publisher,
 * commercial and administrator views. Each direction is declared on its own line instead of with
 * ReverseMap. Only the administrator result pulls in related data, through two resolvers.
 */
using AutoMapper;
using Biding.Database.Models;
using BidderParamDTORequest = Biding.Database.DTO.BidderParamDTO.Request;
using BidderParamDTOResult = Biding.Database.DTO.BidderParamDTO.Result;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class BidderParamProfile : Profile
    {
        public BidderParamProfile()
        {
            CreateMap<BidderParam, BidderParamDTORequest.Publisher>();
            CreateMap<BidderParamDTORequest.Publisher, BidderParam>();
            CreateMap<BidderParam, BidderParamDTORequest.Commercial>();
            CreateMap<BidderParamDTORequest.Commercial, BidderParam>();
            CreateMap<BidderParam, BidderParamDTORequest.Administrator>();
            CreateMap<BidderParamDTORequest.Administrator, BidderParam>();

            // The publisher and commercial results are filled by name matching alone, so they get
            // no nested GarraVoFormatName or FormatDiffusion objects.
            CreateMap<BidderParam, BidderParamDTOResult.Publisher>();
            CreateMap<BidderParamDTOResult.Publisher, BidderParam>();
            CreateMap<BidderParam, BidderParamDTOResult.Commercial>();
            CreateMap<BidderParamDTOResult.Commercial, BidderParam>();
            // Each of these two members costs one service lookup per mapped BidderParam when its
            // id is set.
            CreateMap<BidderParam, BidderParamDTOResult.Administrator>()
                .ForMember(dest => dest.GarraVoFormatName, opt => opt.MapFrom<BidderParamGarraVoFormatNameResolverAdministrator>())
                .ForMember(dest => dest.FormatDiffusion, opt => opt.MapFrom<BidderParamFormatDiffusionResolverAdministrator>());
            // Mapping back from the administrator result uses name matching only; the nested
            // objects are not turned back into ids by any resolver.
            CreateMap<BidderParamDTOResult.Administrator, BidderParam>();
        }
    }
}
