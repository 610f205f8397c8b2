/*
 * FormatSizeProfile registers this resolver on the FormatSize-to-administrator-result map.
 * AutoMapper must construct it with an IGarraVoFormatNameService, which is kept in a field and
 * reused for every Resolve call this instance handles.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    /// <summary>
    /// Fills GarraVoFormatName on the administrator view from the format size's
    /// IdGarraVoFormatName through the matching service.
    /// </summary>
    public class FormatSizeGarraVoFormatNameResolverAdministrator : IValueResolver<FormatSize,FormatSizeDTO.Result.Administrator, GarraVoFormatNameDTO.Result.Administrator>
    {
        private IGarraVoFormatNameService _garraVoFormatNameService;

        public FormatSizeGarraVoFormatNameResolverAdministrator(IGarraVoFormatNameService garraVoFormatNameService)
        {
            _garraVoFormatNameService = garraVoFormatNameService;
        }

        public GarraVoFormatNameDTO.Result.Administrator Resolve(
        FormatSize source, FormatSizeDTO.Result.Administrator destination,
        GarraVoFormatNameDTO.Result.Administrator destMember, ResolutionContext context)
        {
            GarraVoFormatNameDTO.Result.Administrator result = null;

            // With a null source, or an IdGarraVoFormatName that is null or empty, the service is
            // not called and GarraVoFormatName maps to null.
            if (source != null && !string.IsNullOrEmpty(source.IdGarraVoFormatName))
            {
                // This uses the same service-by-id lookup as the Format resolver, applied here to
                // a FormatSize.
                result = _garraVoFormatNameService.Get(source.IdGarraVoFormatName).Result;
            }



            return result;
        }


    }
}
