/*
 * Fills the administrator format view's FormatJs from the format's IdFormatJs through the injected
 * IFormatJsService. In FormatProfile, only the Format-to-administrator-result map uses it.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class FormatFormatJsResolverAdministrator : IValueResolver<Format, FormatDTO.Result.Administrator, FormatJsDTO.Result.Administrator>
    {
        private IFormatJsService _formatJsService;

        public FormatFormatJsResolverAdministrator(IFormatJsService formatJsService)
        {
            _formatJsService = formatJsService;
        }

        public FormatJsDTO.Result.Administrator Resolve(
        Format source, FormatDTO.Result.Administrator destination,
        FormatJsDTO.Result.Administrator destMember, ResolutionContext context)
        {
            FormatJsDTO.Result.Administrator result = null;

            // A null format, or an IdFormatJs that is null or empty, returns null and makes no
            // service call.
            if (source != null && !string.IsNullOrEmpty(source.IdFormatJs))
            {
                result = _formatJsService.Get(source.IdFormatJs).Result;
            }



            return result;
        }


    }
}
