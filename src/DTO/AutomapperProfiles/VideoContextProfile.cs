/*
 * Registers AutoMapper maps in both directions between VideoContext and its request and result
 * DTOs.
 */
using AutoMapper;
using Biding.Database.DTO;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class VideoContextProfile : Profile
    {
        public VideoContextProfile()
        {
            CreateMap<VideoContext, VideoContextDTO.Request>()
                .ReverseMap();
            CreateMap<VideoContext, VideoContextDTO.Result>()
                .ReverseMap();
        }
    }
}
