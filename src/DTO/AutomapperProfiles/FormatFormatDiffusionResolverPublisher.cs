/*
 * Looks up FormatDiffusion for the publisher format view from IdFormatDiffusion through the
 * IFormatDiffusionService that the constructor receives and each Resolve call reuses.
 * FormatProfile wires it into the Format-to-publisher-result map.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class FormatFormatDiffusionResolverPublisher : IValueResolver<Format, FormatDTO.Result.Publisher, FormatDiffusionDTO.Result>
    {
        private IFormatDiffusionService _formatDiffusionService;

        public FormatFormatDiffusionResolverPublisher(IFormatDiffusionService formatDiffusionService)
        {
            _formatDiffusionService = formatDiffusionService;
        }

        public FormatDiffusionDTO.Result Resolve(
        Format source, FormatDTO.Result.Publisher destination,
        FormatDiffusionDTO.Result destMember, ResolutionContext context)
        {
            FormatDiffusionDTO.Result result = null;

            if (source != null && !string.IsNullOrEmpty(source.IdFormatDiffusion))
            {
                // The Result of Get is returned unchanged, while a null or empty id skips this
                // call and yields null.
                result = _formatDiffusionService.Get(source.IdFormatDiffusion).Result;
            }



            return result;
        }


    }
}
