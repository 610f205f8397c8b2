/*
 * Declares AutoMapper maps between Commercial and its request and result DTOs for the
 * administrator and commercial views, with one line per direction. Only the two result maps add a
 * nested company, each through a resolver matched to its view.
 */
using AutoMapper;
using Biding.Database.Models;
using CommercialDTORequest = Biding.Database.DTO.CommercialDTO.Request;
using CommercialDTOResult = Biding.Database.DTO.CommercialDTO.Result;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CommercialProfile : Profile
    {
        public CommercialProfile()
        {
            CreateMap<Commercial, CommercialDTORequest.Administrator>();
            CreateMap<CommercialDTORequest.Administrator, Commercial>();

            CreateMap<CommercialDTORequest.Commercial, Commercial>();
            CreateMap<Commercial, CommercialDTORequest.Commercial>();

            CreateMap<CommercialDTOResult.Administrator, Commercial>();
            // The administrator result gets its company through
            // CommercialCompanyResolverAdministrator, so that view gets the administrator company
            // DTO.
            CreateMap<Commercial, CommercialDTOResult.Administrator>()
                .ForMember(dest => dest.Company, opt => opt.MapFrom<CommercialCompanyResolverAdministrator>());

            CreateMap<CommercialDTOResult.Commercial, Commercial>();
            // The commercial result uses the commercial-view resolver, so each view sees its own
            // company DTO shape.
            CreateMap<Commercial, CommercialDTOResult.Commercial>()
                .ForMember(dest => dest.Company, opt => opt.MapFrom<CommercialCompanyResolverCommercial>())
                ;
        }
    }
}
