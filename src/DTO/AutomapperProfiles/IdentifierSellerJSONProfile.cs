/*
 * Maps IdentifierSellerJSON to and from its administrator request and result DTOs. The four
 * explicit CreateMap calls give both directions by plain name matching, with no custom rules.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class IdentifierSellerJSONProfile  : Profile
    {
        public IdentifierSellerJSONProfile ()
        {
            CreateMap<IdentifierSellerJSON, IdentifierSellerJSONDTO.Request.Administrator>();
            CreateMap<IdentifierSellerJSONDTO.Request.Administrator, IdentifierSellerJSON>();
            CreateMap<IdentifierSellerJSON, IdentifierSellerJSONDTO.Result.Administrator>();
            CreateMap<IdentifierSellerJSONDTO.Result.Administrator, IdentifierSellerJSON>();
        }
    }
}
