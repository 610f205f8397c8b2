/*
 * FormatProfile wires this value resolver into the Format-to-administrator-result map. AutoMapper
 * builds it with the IGarraVoFormatNameService that its constructor demands, and each Resolve call
 * turns one format's id into a looked-up DTO or null.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    /// <summary>
    /// Fills GarraVoFormatName on the administrator view from the format's
    /// IdGarraVoFormatName through the matching service.
    /// </summary>
    public class FormatGarraVoFormatNameAdministrator : IValueResolver<Format, FormatDTO.Result.Administrator, GarraVoFormatNameDTO.Result.Administrator>
    {
        private IGarraVoFormatNameService _garraVoFormatNameService;

        public FormatGarraVoFormatNameAdministrator(IGarraVoFormatNameService garraVoFormatNameService)
        {
            _garraVoFormatNameService = garraVoFormatNameService;
        }

        public GarraVoFormatNameDTO.Result.Administrator Resolve(
        Format source, FormatDTO.Result.Administrator destination,
        GarraVoFormatNameDTO.Result.Administrator destMember, ResolutionContext context)
        {
            GarraVoFormatNameDTO.Result.Administrator result = null;

            // A null source, or an IdGarraVoFormatName that is null or empty such as "", returns
            // null with no service call.
            if (source != null && !string.IsNullOrEmpty(source.IdGarraVoFormatName))
            {
                // The Result of Get is returned as it is, with no further mapping step.
                result = _garraVoFormatNameService.Get(source.IdGarraVoFormatName).Result;
            }



            return result;
        }


    }
}
