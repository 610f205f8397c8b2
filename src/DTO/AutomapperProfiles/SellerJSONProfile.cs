/*
 * Maps SellerJSON to and from its administrator request and result views by member name. Each
 * direction is declared on its own line, and none has custom member rules.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SellerJSONProfile : Profile
    {
        public SellerJSONProfile()
        {
            CreateMap<Models.SellerJSON, SellerJSONDTO.Request.Administrator>();

            CreateMap<SellerJSONDTO.Request.Administrator, Models.SellerJSON>();

            CreateMap<Models.SellerJSON, SellerJSONDTO.Result.Administrator>();

            CreateMap<SellerJSONDTO.Result.Administrator, Models.SellerJSON>();
        }

    }
}
