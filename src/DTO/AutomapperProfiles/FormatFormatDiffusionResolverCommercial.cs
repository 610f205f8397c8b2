/*
 * Handles the format diffusion lookup for the commercial view. FormatProfile's
 * Format-to-commercial-result map calls Resolve, which fetches the diffusion named by
 * IdFormatDiffusion from the injected IFormatDiffusionService.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class FormatFormatDiffusionResolverCommercial : IValueResolver<Format, FormatDTO.Result.Commercial, FormatDiffusionDTO.Result>
    {
        private IFormatDiffusionService _formatDiffusionService;

        public FormatFormatDiffusionResolverCommercial(IFormatDiffusionService formatDiffusionService)
        {
            _formatDiffusionService = formatDiffusionService;
        }

        public FormatDiffusionDTO.Result Resolve(
        Format source, FormatDTO.Result.Commercial destination,
        FormatDiffusionDTO.Result destMember, ResolutionContext context)
        {
            FormatDiffusionDTO.Result result = null;

            // Only a non-empty id reaches the service; otherwise the member stays null, so a
            // missing diffusion id never triggers a lookup.
            if (source != null && !string.IsNullOrEmpty(source.IdFormatDiffusion))
            {
                result = _formatDiffusionService.Get(source.IdFormatDiffusion).Result;
            }



            return result;
        }


    }
}
