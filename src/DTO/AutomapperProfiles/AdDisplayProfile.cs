using AutoMapper;
using Biding.Database.Models;
using AdDisplayDTORequest = Biding.Database.DTO.AdDisplayDTO.Request;
using AdDisplayDTOResult = Biding.Database.DTO.AdDisplayDTO.Result;

namespace Biding.Database.DTO.AutomapperProfiles
{
    /// <summary>
    /// Maps the administrator request to an ad display record and the record to the administrator
    /// result, by matching member names.
    /// </summary>
    public class AdDisplayProfile : Profile
    {
        public AdDisplayProfile()
        {
            CreateMap<AdDisplayDTORequest.Administrator, AdDisplay>();
            CreateMap<AdDisplay, AdDisplayDTOResult.Administrator>();
        }
    }
}
