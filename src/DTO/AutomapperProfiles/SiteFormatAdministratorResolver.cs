/*
 * Resolvers fill the administrator view of a site format with its format, its sizes and its
 * distinct format names. Each resolver blocks on an async service lookup. The format and size
 * resolvers throw CommonException with FORMAT_NOT_FOUND when the source, its id or the lookup
 * result is missing, and the throw aborts the whole mapping call. The format-name resolver never
 * throws for missing data. It returns an empty list and reads site-format-size links first,
 * falling back to format-size records.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;
using Biding.Database.ApplicationException;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SiteFormatFormatResolverAdministrator : IValueResolver<SiteFormat, SiteFormatDTO.Result.Administrator, FormatDTO.Result.Administrator>
    {
        private IFormatService FormatService;
        public SiteFormatFormatResolverAdministrator(IFormatService formatService)
        {
            FormatService = formatService;
        }
        public FormatDTO.Result.Administrator Resolve(SiteFormat source, SiteFormatDTO.Result.Administrator destination, FormatDTO.Result.Administrator destMember, ResolutionContext context)
        {
            FormatDTO.Result.Administrator res = null;
            // A null source or an empty IdFormat leaves res null. It then falls into the throw
            // below instead of returning null.
            if (source != null && !String.IsNullOrEmpty(source.IdFormat))
            {
                res = FormatService.Get(source.IdFormat).Result;
            }
            if (res == null)
            {
                throw new CommonException(ErrorCodes.FORMAT_NOT_FOUND);
            }


            return res;
        }
    }

    public class SiteFormatSizeResolverAdministrator : IValueResolver<SiteFormat, SiteFormatDTO.Result.Administrator, List<SizeDTO.Result.Administrator>>
    {
        private ISizeService SizeService;
        public SiteFormatSizeResolverAdministrator(ISizeService sizeService)
        {
            SizeService = sizeService;
        }
        public List<SizeDTO.Result.Administrator> Resolve(SiteFormat source, SiteFormatDTO.Result.Administrator destination, List<SizeDTO.Result.Administrator> destMember, ResolutionContext context)
        {
            List<SizeDTO.Result.Administrator> res = null;

            // Sizes are fetched by the site format's own Id, not by a size id.
            if (source != null && !String.IsNullOrEmpty(source.Id))
            {
                res = SizeService.GetBySiteFormatId(source.Id).Result;
            }
            // Only a null list throws here. An empty list from the service passes through as an
            // empty Size collection.
            if (res == null)
            {
                throw new CommonException(ErrorCodes.FORMAT_NOT_FOUND);
            }

            return res;
        }
    }

    public class SiteFormatGarraVoFormatNameResolverAdministrator : IValueResolver<SiteFormat, SiteFormatDTO.Result.Administrator, List<GarraVoFormatNameDTO.Result.Administrator>>
    {
        private ISiteFormatSizeService SiteFormatSizeService;
        private IFormatSizeService FormatSizeService;
        public SiteFormatGarraVoFormatNameResolverAdministrator(ISiteFormatSizeService siteFormatSizeService, IFormatSizeService formatSizeService)
        {
            SiteFormatSizeService = siteFormatSizeService;
            FormatSizeService = formatSizeService;
        }
        public List<GarraVoFormatNameDTO.Result.Administrator> Resolve(SiteFormat source, SiteFormatDTO.Result.Administrator destination, List<GarraVoFormatNameDTO.Result.Administrator> destMember, ResolutionContext context)
        {
            List<SiteFormatSizeDTO.Result.Administrator> siteFormatSizeSource = null;
            List<FormatSizeDTO.Result.Administrator> formatSizeSource = null;
            // The list starts empty, so a missing source or id, or no links at all, gives an empty
            // list rather than null.
            List<GarraVoFormatNameDTO.Result.Administrator> res = new List<GarraVoFormatNameDTO.Result.Administrator>();

            if (source != null && !String.IsNullOrEmpty(source.Id))
            {
                siteFormatSizeSource = SiteFormatSizeService.GetBySiteFormatId(source.Id).Result;
                // Site-format-size links take priority. The format-size lookup runs only when this
                // list is null or empty, so the two sources are never merged.
                if (siteFormatSizeSource != null && siteFormatSizeSource.Count>0)
                {
                    foreach(SiteFormatSizeDTO.Result.Administrator siteFormatSize in siteFormatSizeSource)
                    {
                        // Entries with no format name are skipped, and duplicates are dropped by
                        // Id through a linear Find, keeping the first occurrence. For example,
                        // names with Ids A, B, A produce [A, B]. The cost grows with the square of
                        // the link count.
                        if(siteFormatSize.GarraVoFormatName!=null && res.Find(fn=>(fn.Id == siteFormatSize.GarraVoFormatName.Id)) == null)
                        {
                            res.Add(siteFormatSize.GarraVoFormatName);
                        }
                    }
                }
                else
                {
                    // Fallback source, searched by site format Id. Null names and duplicate Ids
                    // are filtered here with the same rule as the loop above.
                    formatSizeSource = FormatSizeService.GetByIdSiteFormat(source.Id).Result;
                    if(formatSizeSource != null && formatSizeSource.Count>0)
                    {
                        foreach (FormatSizeDTO.Result.Administrator formatSize in formatSizeSource)
                        {
                            if (formatSize.GarraVoFormatName != null && res.Find(fn => (fn.Id == formatSize.GarraVoFormatName.Id)) == null)
                            {
                                res.Add(formatSize.GarraVoFormatName);
                            }
                        }
                    }
                }

            }

            return res;
        }
    }


}
