/*
 * Fills the GarraVoFormatName member of the administrator bidder-param result with the DTO that
 * the GarraVoFormatName service returns for IdGarraVoFormatName. BidderParamProfile wires this
 * resolver in alongside the format-diffusion resolver.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class BidderParamGarraVoFormatNameResolverAdministrator : IValueResolver<BidderParam, BidderParamDTO.Result.Administrator, GarraVoFormatNameDTO.Result.Administrator>
    {
        private IGarraVoFormatNameService GarraVoFormatNameService;

        public BidderParamGarraVoFormatNameResolverAdministrator(IGarraVoFormatNameService garraVoFormatNameService)
        {
            GarraVoFormatNameService = garraVoFormatNameService;
        }

        public GarraVoFormatNameDTO.Result.Administrator Resolve(BidderParam source, BidderParamDTO.Result.Administrator destination, GarraVoFormatNameDTO.Result.Administrator destMember, ResolutionContext context)
        {
            GarraVoFormatNameDTO.Result.Administrator member = null;
            // Without a source or an IdGarraVoFormatName, no lookup runs and the member stays
            // null.
            if (source != null && !string.IsNullOrEmpty(source.IdGarraVoFormatName))
            {
                // The Result of the service call becomes the nested DTO unchanged.
                member = GarraVoFormatNameService.Get(source.IdGarraVoFormatName).Result;
            }
            return member;
        }
    }
}
