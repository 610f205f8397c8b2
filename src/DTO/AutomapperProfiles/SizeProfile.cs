/*
 * Registers AutoMapper maps in both directions between Size and its administrator request view and
 * its publisher, commercial and administrator result views.
 */
using AutoMapper;
using Biding.Database.DTO;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SizeProfile : Profile
    {
        public SizeProfile()
        {
            // ReverseMap also lets an administrator request be mapped back onto a Size entity.
            CreateMap<Size, SizeDTO.Request.Administrator>()
                .ReverseMap();
            CreateMap<Size, SizeDTO.Result.Publisher>()
                .ReverseMap();
            CreateMap<Size, SizeDTO.Result.Commercial>()
                .ReverseMap();
            CreateMap<Size, SizeDTO.Result.Administrator>()
                .ReverseMap();
        }
    }
}
