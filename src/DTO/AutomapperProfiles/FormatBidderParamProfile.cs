/*
 * Maps FormatBidderParam against one administrator request DTO and result DTOs for the
 * administrator, commercial and publisher roles. Each ReverseMap adds the DTO-to-entity direction,
 * and all maps use name matching.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class FormatBidderParamProfile : Profile
    {
        public FormatBidderParamProfile()
        {
            CreateMap<FormatBidderParam, FormatBidderParamDTO.Request.Administrator>().ReverseMap();
            CreateMap<FormatBidderParam, FormatBidderParamDTO.Result.Administrator>().ReverseMap();
            CreateMap<FormatBidderParam, FormatBidderParamDTO.Result.Commercial>().ReverseMap();
            CreateMap<FormatBidderParam, FormatBidderParamDTO.Result.Publisher>().ReverseMap();
        }
    }
}
