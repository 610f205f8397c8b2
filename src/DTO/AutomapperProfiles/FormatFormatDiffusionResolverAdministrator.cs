/*
 * Supplies the administrator format view's FormatDiffusion by looking the format's
 * IdFormatDiffusion up through the injected IFormatDiffusionService. FormatProfile attaches it to
 * the Format-to-administrator-result map.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class FormatFormatDiffusionResolverAdministrator : IValueResolver<Format, FormatDTO.Result.Administrator, FormatDiffusionDTO.Result>
    {
        private IFormatDiffusionService _formatDiffusionService;

        public FormatFormatDiffusionResolverAdministrator(IFormatDiffusionService formatDiffusionService)
        {
            _formatDiffusionService = formatDiffusionService;
        }

        public FormatDiffusionDTO.Result Resolve(
        Format source, FormatDTO.Result.Administrator destination,
        FormatDiffusionDTO.Result destMember, ResolutionContext context)
        {
            FormatDiffusionDTO.Result result = null;

            // A null source, or an IdFormatDiffusion that is null or empty, returns null without
            // calling the service, so a format whose IdFormatDiffusion is "" maps with
            // FormatDiffusion null.
            if (source != null && !string.IsNullOrEmpty(source.IdFormatDiffusion))
            {
                result = _formatDiffusionService.Get(source.IdFormatDiffusion).Result;
            }



            return result;
        }


    }
}
