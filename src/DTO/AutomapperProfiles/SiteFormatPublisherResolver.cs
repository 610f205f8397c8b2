/*
 * Resolvers fill the publisher view of a site format with its site, its format and a deletable
 * flag. The three site resolvers have identical bodies. Each fetches the site by IdSite through
 * the publisher site service and throws CommonException with SITE_NOT_FOUND when nothing comes
 * back, so a map using all three fetches the same site three times. The format resolver throws
 * FORMAT_NOT_FOUND in the same way. Every lookup blocks on .Result, and a faulted task surfaces as
 * an AggregateException from the mapping call.
 */
using System;
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;
using Biding.Database.Repository;
using Biding.Database.ApplicationException;

namespace Biding.Database.DTO.AutomapperProfiles
{
    /// <summary>
    /// Fills a site-typed member from IdSite, with the same lookup and failure rule as the
    /// hard-integration and site resolvers below.
    /// </summary>
    public class SiteFormatAdServerResolverPublisher : IValueResolver<SiteFormat, SiteFormatDTO.Result.Publisher, SiteDTO.Result.Publisher>
    {
        private ISiteRepository SiteRepository;
        private ISiteServicePublisher SiteService;
        public SiteFormatAdServerResolverPublisher(ISiteRepository siteRepository, ISiteServicePublisher siteService)
        {
            SiteRepository = siteRepository;
            SiteService = siteService;

        }
        public SiteDTO.Result.Publisher Resolve(SiteFormat source, SiteFormatDTO.Result.Publisher destination, SiteDTO.Result.Publisher destMember, ResolutionContext context)
        {
            SiteDTO.Result.Publisher res = null;
            // A null source or an empty IdSite skips the lookup. It ends in the SITE_NOT_FOUND
            // throw, so this member is never mapped as null.
            if (source != null && !String.IsNullOrEmpty(source.IdSite))
            {
                res = SiteService.Get(source.IdSite).Result;
            }
            if (res == null)
            {
                throw new CommonException(ErrorCodes.SITE_NOT_FOUND);
            }

            return res;
        }
    }

    /// <summary>
    /// Decides whether the publisher view marks the site format as deletable, by asking the site
    /// format repository with the format's Id.
    /// </summary>
    public class SiteFormatDeletableResolverPublisher : IValueResolver<SiteFormat, SiteFormatDTO.Result.Publisher, bool>
    {
        private ISiteFormatRepository SiteFormatRepository;
        public SiteFormatDeletableResolverPublisher(ISiteFormatRepository siteFormatRepository)
        {
            SiteFormatRepository = siteFormatRepository;


        }
        public bool Resolve(SiteFormat source, SiteFormatDTO.Result.Publisher destination, bool destMember, ResolutionContext context)
        {
            // The flag defaults to true: a null source or an empty Id reports as deletable without
            // consulting the repository.
            bool res = true;
            if (source != null && !String.IsNullOrEmpty(source.Id))
            {
                res = SiteFormatRepository.CanBeDelete(source.Id).Result;
            }

            return res;
        }
    }

        /// <summary>
        /// Loads the publisher format view by IdFormat. A missing id or an empty result throws
        /// FORMAT_NOT_FOUND instead of leaving the member null.
        /// </summary>
        public class SiteFormatFormatResolverPublisher : IValueResolver<SiteFormat, SiteFormatDTO.Result.Publisher, FormatDTO.Result.Publisher>
    {
        private IFormatServicePublisher FormatService;
        public SiteFormatFormatResolverPublisher(IFormatServicePublisher formatService)
        {
            FormatService = formatService;
        }
        public FormatDTO.Result.Publisher Resolve(SiteFormat source, SiteFormatDTO.Result.Publisher destination, FormatDTO.Result.Publisher destMember, ResolutionContext context)
        {
            FormatDTO.Result.Publisher res = null;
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

    /// <summary>
    /// Its body is identical to the ad-server resolver: it returns the publisher site view for
    /// IdSite or throws SITE_NOT_FOUND.
    /// </summary>
    public class SiteFormatHardIntegrationResolverPublisher : IValueResolver<SiteFormat, SiteFormatDTO.Result.Publisher, SiteDTO.Result.Publisher>
    {
        private ISiteRepository SiteRepository;
        private ISiteServicePublisher SiteService;
        public SiteFormatHardIntegrationResolverPublisher(ISiteRepository siteRepository, ISiteServicePublisher siteService)
        {
            SiteRepository = siteRepository;
            SiteService = siteService;

        }
        public SiteDTO.Result.Publisher Resolve(SiteFormat source, SiteFormatDTO.Result.Publisher destination, SiteDTO.Result.Publisher destMember, ResolutionContext context)
        {
            SiteDTO.Result.Publisher res = null;
            if (source != null && !String.IsNullOrEmpty(source.IdSite))
            {
                res = SiteService.Get(source.IdSite).Result;
            }
            if (res == null)
            {
                throw new CommonException(ErrorCodes.SITE_NOT_FOUND);
            }

            return res;
        }
    }
    /// <summary>
    /// This is a third copy of the IdSite lookup, with the same SITE_NOT_FOUND failure when the
    /// site is absent.
    /// </summary>
    public class SiteFormatSiteResolverPublisher : IValueResolver<SiteFormat, SiteFormatDTO.Result.Publisher, SiteDTO.Result.Publisher>
    {
        private ISiteRepository SiteRepository;
        private ISiteServicePublisher SiteService;
        public SiteFormatSiteResolverPublisher(ISiteRepository siteRepository, ISiteServicePublisher siteService)
        {
            SiteRepository = siteRepository;
            SiteService = siteService;

        }
        public SiteDTO.Result.Publisher Resolve(SiteFormat source, SiteFormatDTO.Result.Publisher destination, SiteDTO.Result.Publisher destMember, ResolutionContext context)
        {
            SiteDTO.Result.Publisher res = null;
            if (source != null && !String.IsNullOrEmpty(source.IdSite))
            {
                res = SiteService.Get(source.IdSite).Result;
            }
            if (res == null)
            {
                throw new CommonException(ErrorCodes.SITE_NOT_FOUND);
            }

            return res;
        }
    }
}
