/*
 * Maps Bidder to and from its administrator request and result DTOs. On the way out, resolvers
 * attach the company and advertiser name; on the way in, IdCompany is read from the nested
 * Company.
 */
using AutoMapper;
using Biding.Database.Models;
using BidderDTORequest = Biding.Database.DTO.BidderDTO.Request;
using BidderDTOResult = Biding.Database.DTO.BidderDTO.Result;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class BidderProfile : Profile
    {
        public BidderProfile()
        {
            CreateMap<Bidder, BidderDTORequest.Administrator>();
            // If Company is null, AutoMapper's expression mapping sets IdCompany to null rather
            // than throwing.
            CreateMap<BidderDTORequest.Administrator, Bidder>()
                .ForMember(dest => dest.IdCompany, opt => opt.MapFrom(src => src.Company.Id));

            // Company and AdvertiserName each cost one service lookup per mapped bidder.
            CreateMap<Bidder, BidderDTOResult.Administrator>()
                .ForMember(dest => dest.Company, opt => opt.MapFrom<BidderCompanyResolverAdministrator>())
                .ForMember(dest => dest.AdvertiserName, opt => opt.MapFrom<BidderAdvertiserResolverAdministrator>());
            // IdCompany is taken from the nested Company's Id, so a result DTO without a Company
            // gives a null IdCompany.
            CreateMap<BidderDTOResult.Administrator, Bidder>()
                .ForMember(dest => dest.IdCompany, opt => opt.MapFrom(src => src.Company.Id));
        }
    }
}
