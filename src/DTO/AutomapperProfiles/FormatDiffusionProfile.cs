/*
 * Builds two-way name-based maps between FormatDiffusion and its request and result DTOs. The
 * result DTO is the type that the Format diffusion resolvers return.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class FormatDiffusionProfile : Profile
    {
        public FormatDiffusionProfile()
        {
            CreateMap<FormatDiffusion, FormatDiffusionDTO.Request> ().ReverseMap();
            CreateMap<FormatDiffusion, FormatDiffusionDTO.Result> ().ReverseMap();
        }
    }
}
