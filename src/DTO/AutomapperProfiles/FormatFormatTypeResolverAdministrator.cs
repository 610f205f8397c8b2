/*
 * Resolves FormatType for the administrator format view by passing the format's IdFormatType to
 * the injected IFormatTypeService. FormatProfile registers it on the
 * Format-to-administrator-result map.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class FormatFormatTypeResolverAdministrator : IValueResolver<Format, FormatDTO.Result.Administrator, FormatTypeDTO.Result>
    {
        private IFormatTypeService _formatTypeService;

        public FormatFormatTypeResolverAdministrator(IFormatTypeService formatTypeService)
        {
            _formatTypeService = formatTypeService;
        }

        public FormatTypeDTO.Result Resolve(
        Format source, FormatDTO.Result.Administrator destination,
        FormatTypeDTO.Result destMember, ResolutionContext context)
        {
            FormatTypeDTO.Result result = null;

            // A null source, or an IdFormatType that is null or empty, leaves FormatType null
            // without a lookup; otherwise each format gets one Get call.
            if (source != null && !string.IsNullOrEmpty(source.IdFormatType))
            {
                result = _formatTypeService.Get(source.IdFormatType).Result;
            }



            return result;
        }


    }
}
