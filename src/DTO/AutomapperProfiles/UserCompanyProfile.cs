/*
 * Registers AutoMapper maps in both directions between UserCompany and its request and result
 * DTOs.
 */
using AutoMapper;
using Biding.Database.DTO;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class UserCompanyProfile : Profile
    {
        public UserCompanyProfile()
        {
            // The request maps are written as two one-way CreateMap calls, and this pair is
            // declared three times with identical types.
            CreateMap<UserCompany, UserCompanyDTO.Request>();
            CreateMap<UserCompanyDTO.Request, UserCompany>();

            CreateMap<UserCompany, UserCompanyDTO.Request>();
            CreateMap<UserCompanyDTO.Request, UserCompany>();

            CreateMap<UserCompany, UserCompanyDTO.Request>();
            CreateMap<UserCompanyDTO.Request, UserCompany>();

            // The result maps use ReverseMap instead, and this pair also appears three times with
            // the same types.
            CreateMap<UserCompany, UserCompanyDTO.Result>()
                .ReverseMap();

            CreateMap<UserCompany, UserCompanyDTO.Result>()
                .ReverseMap();

            CreateMap<UserCompany, UserCompanyDTO.Result>()
                .ReverseMap();
        }
    }
}
