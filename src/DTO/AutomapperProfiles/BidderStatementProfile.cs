/*
 * Maps BidderStatement to and from its administrator request and result DTOs by name matching.
 */
using AutoMapper;
using Biding.Database.Models;
using BidderStatementDTORequest = Biding.Database.DTO.BidderStatementDTO.Request;
using BidderStatementDTOResult = Biding.Database.DTO.BidderStatementDTO.Result;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class BidderStatementProfile : Profile
    {
        public BidderStatementProfile()
        {
            // ReverseMap also creates the DTO-to-model map, so one line covers both directions.
            CreateMap<BidderStatement, BidderStatementDTORequest.Administrator>().ReverseMap();
            CreateMap<BidderStatement, BidderStatementDTOResult.Administrator>().ReverseMap();
        }
    }
}
