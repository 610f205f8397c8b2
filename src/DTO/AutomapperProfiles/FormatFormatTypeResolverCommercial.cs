/*
 * Handles the FormatType lookup for the commercial view: Resolve sends IdFormatType to the
 * injected IFormatTypeService, and FormatProfile hooks it to the Format-to-commercial-result map.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class FormatFormatTypeResolverCommercial : IValueResolver<Format, FormatDTO.Result.Commercial, FormatTypeDTO.Result>
    {
        private IFormatTypeService _formatTypeService;

        public FormatFormatTypeResolverCommercial(IFormatTypeService formatTypeService)
        {
            _formatTypeService = formatTypeService;
        }

        public FormatTypeDTO.Result Resolve(
        Format source, FormatDTO.Result.Commercial destination,
        FormatTypeDTO.Result destMember, ResolutionContext context)
        {
            FormatTypeDTO.Result result = null;

            // When the source is null or IdFormatType is null or "", the service is skipped and
            // FormatType maps to null.
            if (source != null && !string.IsNullOrEmpty(source.IdFormatType))
            {
                result = _formatTypeService.Get(source.IdFormatType).Result;
            }



            return result;
        }


    }
}
