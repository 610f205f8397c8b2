/*
 * Fills the FormatDiffusion member of the administrator bidder-param result with the DTO that the
 * format-diffusion service returns for IdFormatDiffusion. BidderParamProfile wires this resolver
 * in.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class BidderParamFormatDiffusionResolverAdministrator : IValueResolver<BidderParam, BidderParamDTO.Result.Administrator, FormatDiffusionDTO.Result>
    {
        private IFormatDiffusionService FormatDiffusionService;

        public BidderParamFormatDiffusionResolverAdministrator(IFormatDiffusionService formatDiffusionService)
        {
            FormatDiffusionService = formatDiffusionService;
        }

        public FormatDiffusionDTO.Result Resolve(BidderParam source, BidderParamDTO.Result.Administrator destination, FormatDiffusionDTO.Result destMember, ResolutionContext context)
        {
            FormatDiffusionDTO.Result member = null;
            // A null source or a null or empty IdFormatDiffusion skips the lookup and leaves
            // FormatDiffusion null.
            if (source != null && !string.IsNullOrEmpty(source.IdFormatDiffusion))
            {
                // No ?. is used here; the Result of Get is passed straight through as the nested
                // DTO.
                member = FormatDiffusionService.Get(source.IdFormatDiffusion).Result;
            }
            return member;
        }
    }
}
