/*
 * Maps SellersSellerJSON to and from its administrator request and result views. Each direction is
 * declared separately and copies members by matching name, with no resolvers or overrides.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SellersSellerJSONProfile : Profile
    {
        public SellersSellerJSONProfile()
        {
            CreateMap<Models.SellersSellerJSON, SellersSellerJSONDTO.Request.Administrator>();

            CreateMap<SellersSellerJSONDTO.Request.Administrator, Models.SellersSellerJSON>();

            CreateMap<Models.SellersSellerJSON, SellersSellerJSONDTO.Result.Administrator>();

            CreateMap<SellersSellerJSONDTO.Result.Administrator, Models.SellersSellerJSON>();
        }

    }
}
