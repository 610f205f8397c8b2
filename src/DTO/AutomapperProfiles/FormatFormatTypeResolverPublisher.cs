/*
 * Gives the publisher format view its FormatType by fetching IdFormatType through the
 * IFormatTypeService passed to the constructor. FormatProfile attaches it to the
 * Format-to-publisher-result map.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class FormatFormatTypeResolverPublisher : IValueResolver<Format, FormatDTO.Result.Publisher, FormatTypeDTO.Result>
    {
        private IFormatTypeService _formatTypeService;

        public FormatFormatTypeResolverPublisher(IFormatTypeService formatTypeService)
        {
            _formatTypeService = formatTypeService;
        }

        public FormatTypeDTO.Result Resolve(
        Format source, FormatDTO.Result.Publisher destination,
        FormatTypeDTO.Result destMember, ResolutionContext context)
        {
            FormatTypeDTO.Result result = null;

            if (source != null && !string.IsNullOrEmpty(source.IdFormatType))
            {
                // This call runs once for each mapped format that has a non-empty id, and the
                // fetched value becomes FormatType as it is.
                result = _formatTypeService.Get(source.IdFormatType).Result;
            }



            return result;
        }


    }
}
