/*
 * Fills Size on the administrator format-size view from IdSize through the injected ISizeService.
 * FormatSizeProfile attaches it alongside the GarraVoFormatName resolver, so one FormatSize can
 * cause two lookups.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class FormatSizeSizeResolverAdministrator : IValueResolver<FormatSize,FormatSizeDTO.Result.Administrator, SizeDTO.Result.Administrator>
    {
        private ISizeService _sizeService;

        public FormatSizeSizeResolverAdministrator(ISizeService sizeService)
        {
            _sizeService = sizeService;
        }

        public SizeDTO.Result.Administrator Resolve(
        FormatSize source, FormatSizeDTO.Result.Administrator destination,
        SizeDTO.Result.Administrator destMember, ResolutionContext context)
        {
            SizeDTO.Result.Administrator result = null;

            // A null source, or an IdSize that is null or empty, skips the lookup and leaves Size
            // null.
            if (source != null && !string.IsNullOrEmpty(source.IdSize))
            {
                result = _sizeService.Get(source.IdSize).Result;
            }

            return result;
        }
    }
}
