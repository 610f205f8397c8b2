using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Repository for site formats. Each save rebuilds the stored AdUnit and GarraVoAdUnit from the
    /// site format's sizes and the active bidder params linked to its site and format.
    /// </summary>
    public class SiteFormatRepository : Repository<SiteFormat>, ISiteFormatRepository
    {
        /// <summary>
        /// The partner's advertiser, whose bidder params go to GarraVoAdUnit instead of AdUnit
        /// (the same fixed id as in BidderParamRepository).
        /// </summary>
        private const string GarraVoAdvertiserId = "fa83c294-382e-44ef-9107-eb6be6530bab";

        public SiteFormatRepository(BidingContext context, ISiteRepository siteRepository, IAlertRepository alertRepository, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
            SiteRepository = siteRepository;
            AlertRepository = alertRepository;
        }

        private ISiteRepository SiteRepository { get; }
        private IAlertRepository AlertRepository { get; }

        public async Task<List<SiteFormat>> Query(Func<IQueryable<SiteFormat>, IQueryable<SiteFormat>> query)
        {
            return await query(Context.SiteFormats).ToListAsync();
        }

        /// <summary>
        /// Saves the site format, then rebuilds and stores its ad units.
        /// </summary>
        public override async Task<SiteFormat> Save(SiteFormat entity)
        {
            SiteFormat siteFormat = await base.Save(entity);
            return await UpdateAdUnitBySiteFormatId(siteFormat.Id);
        }

        /// <summary>
        /// Saves the site format, then stores the hard integration tag built for the domain.
        /// </summary>
        public async Task<SiteFormat> Save(SiteFormat entity, string domainName)
        {
            SiteFormat siteFormat = await Save(entity);
            siteFormat.HardIntegration = await GetHardIntegrationTag(siteFormat.Id, domainName);
            return await base.Save(siteFormat);
        }

        public async Task<List<SiteFormat>> GetAllBySiteIdAndUserId(string siteId, string userId)
        {
            if (!await SiteRepository.UserHaveSite(userId, siteId))
            {
                return new List<SiteFormat>();
            }

            return await GetBySiteId(siteId);
        }

        /// <summary>
        /// The file name of the format's script (FormatJs name + ".js"), or null when the format
        /// has none.
        /// </summary>
        public async Task<string> GetJsFileByIdSiteFormat(string id)
        {
            string name = await (from sf in Context.SiteFormats
                                 join f in Context.Formats on sf.IdFormat equals f.Id
                                 join fj in Context.FormatJs on f.IdFormatJs equals fj.Id
                                 where sf.Id == id
                                 select fj.Name).FirstOrDefaultAsync();
            return string.IsNullOrEmpty(name) ? null : name + ".js";
        }

        /// <summary>
        /// Null when the site format does not exist or the user does not have its site.
        /// </summary>
        public async Task<SiteFormat> GetByIdAndUserId(string id, string userId)
        {
            SiteFormat siteFormat = await GetById(id);
            if (siteFormat != null && await SiteRepository.UserHaveSite(userId, siteFormat.IdSite))
            {
                return siteFormat;
            }

            return null;
        }

        /// <summary>
        /// A site format is deletable while no display, aggregated display or display stat
        /// refers to it.
        /// </summary>
        public async Task<bool> CanBeDelete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);
            }

            return !await Context.AdDisplays.Where(ad => ad.IdSiteFormat == id).AnyAsync()
                && !await Context.AggregatedAdDisplays.Where(aad => aad.IdSiteFormat == id).AnyAsync()
                && !await Context.DisplayStats.Where(ds => ds.IdSiteFormat == id).AnyAsync();
        }

        public async Task<List<SiteFormat>> GetBySiteId(string idSite)
        {
            return await Context.SiteFormats.Where(sf => sf.IdSite == idSite).ToListAsync();
        }

        public async Task<string> GenerateAdUnitStringBySiteFormatId(SiteFormat siteFormat)
        {
            return await GenerateAdUnitString(siteFormat, false);
        }

        public async Task<string> GenerateGarraVoAdUnitStringBySiteFormatId(SiteFormat siteFormat)
        {
            return await GenerateAdUnitString(siteFormat, true);
        }

        public async Task<SiteFormat> UpdateAdUnitBySiteFormatId(string id)
        {
            SiteFormat siteFormat = await GetById(id);
            if (siteFormat == null)
            {
                throw new CommonException(ErrorCodes.NOT_FOUND);
            }

            siteFormat.AdUnit = await GenerateAdUnitStringBySiteFormatId(siteFormat);
            siteFormat.GarraVoAdUnit = await GenerateGarraVoAdUnitStringBySiteFormatId(siteFormat);
            return await base.Save(siteFormat);
        }

        public async Task InitAdUnits()
        {
            foreach (SiteFormat siteFormat in await GetAllWithoutExternalEntities())
            {
                await UpdateAdUnitBySiteFormatId(siteFormat.Id);
            }
        }

        /// <summary>
        /// Null when the site format does not exist. The refresh delay is the site format's, or
        /// the site's when the site format has none.
        /// </summary>
        public async Task<SiteFormatDTO.Result.TagParam> GetTagParamBySiteFormatId(string id)
        {
            SiteFormat siteFormat = await GetById(id);
            if (siteFormat == null)
            {
                return null;
            }

            Site site = await Context.Sites.FirstOrDefaultAsync(s => s.Id == siteFormat.IdSite);
            Format format = await Context.Formats.FirstOrDefaultAsync(f => f.Id == siteFormat.IdFormat);
            string idFormatJs = format?.IdFormatJs;
            string idSiteCategory = site?.IdSiteCategory;
            FormatJs formatJs = await Context.FormatJs.FirstOrDefaultAsync(fj => fj.Id == idFormatJs);
            SiteCategory siteCategory = await Context.SiteCategories.FirstOrDefaultAsync(sc => sc.Id == idSiteCategory);

            return new SiteFormatDTO.Result.TagParam()
            {
                AdUnit = string.IsNullOrEmpty(siteFormat.AdUnit) ? null : JObject.Parse(siteFormat.AdUnit),
                GarraVoAdUnit = string.IsNullOrEmpty(siteFormat.GarraVoAdUnit) ? null : JObject.Parse(siteFormat.GarraVoAdUnit),
                IdFormatDiffusion = format?.IdFormatDiffusion,
                FormatJsName = formatJs?.Name,
                BidFloor = siteFormat.BidFloor,
                Passback = siteFormat.Passback,
                DemoMode = siteFormat.DemoMode,
                DemoWidth = format?.DemoWidth ?? 0,
                DemoHeight = format?.DemoHeight ?? 0,
                TagRefreshDelaySeconds = siteFormat.TagRefreshDelaySeconds != 0 ? siteFormat.TagRefreshDelaySeconds : site?.TagRefreshDelaySeconds ?? 0,
                IdGarraVoFormatName = format?.IdGarraVoFormatName,
                GarraVoTag = siteFormat.GarraVoTag,
                DirectTag = siteFormat.DirectTag,
                Cmp = site?.Cmp ?? false,
                IsMobile = format?.IdFormatDiffusion == IFormatDiffusionRepository.FormatDiffusionMobile.Id,
                Category = siteCategory?.Name,
                FormatType = IFormatTypeRepository.FormatTypeList.FirstOrDefault(ft => ft.Id == format?.IdFormatType)?.Name,
                VideoContext = IVideoContextRepository.VideoContextList.FirstOrDefault(vc => vc.Id == format?.IdVideoContext)?.Name
            };
        }

        /// <summary>
        /// A script tag that loads the site format's ad script from the given domain.
        /// </summary>
        public async Task<string> GetHardIntegrationTag(string idSiteFormat, string domainName)
        {
            return "<script type=\"text/javascript\" src=\"https://" + domainName + "/" + idSiteFormat + "\"></script>";
        }

        /// <summary>
        /// The site formats whose format has a partner format name.
        /// </summary>
        public async Task<List<SiteFormat>> GetGarraVoSiteFormats()
        {
            return await (from sf in Context.SiteFormats
                          join f in Context.Formats on sf.IdFormat equals f.Id
                          where f.IdGarraVoFormatName != null && f.IdGarraVoFormatName != ""
                          select sf).ToListAsync();
        }

        public async Task<List<SiteFormat>> GetAllWithoutExternalEntities()
        {
            return await Context.SiteFormats.ToListAsync();
        }

        public async Task<List<SiteFormat>> GetAllWithoutExternalEntitiesByIdSite(string idSite)
        {
            return await Context.SiteFormats.Where(sf => sf.IdSite == idSite).ToListAsync();
        }

        public async Task<List<SiteFormat>> GetByFormatId(string idFormat)
        {
            return await Context.SiteFormats.Where(sf => sf.IdFormat == idFormat).ToListAsync();
        }

        /// <summary>
        /// Site formats whose name contains the text; an empty idSite searches every site.
        /// </summary>
        public async Task<List<SiteFormat>> GetByPartialNameAndIdSite(string name, string idSite = "")
        {
            return await Context.SiteFormats
                .Where(sf => sf.Name.Contains(name))
                .Where(sf => string.IsNullOrEmpty(idSite) || sf.IdSite == idSite)
                .ToListAsync();
        }

        /// <summary>
        /// Site formats whose format has this partner format name; an empty idSite searches every
        /// site.
        /// </summary>
        public async Task<List<SiteFormat>> GetByIdGarraVoFormatNameAndIdSite(string idGarraVoFormatName, string idSite = "")
        {
            return await (from sf in Context.SiteFormats
                          join f in Context.Formats on sf.IdFormat equals f.Id
                          where f.IdGarraVoFormatName == idGarraVoFormatName
                          where string.IsNullOrEmpty(idSite) || sf.IdSite == idSite
                          select sf).ToListAsync();
        }

        public async Task<List<SiteFormat>> GetBySiteIdAndFormatId(string idSite, string idFormat)
        {
            return await Context.SiteFormats.Where(sf => sf.IdSite == idSite && sf.IdFormat == idFormat).ToListAsync();
        }

        public async Task GenerateMissingBidderParamsAlerts()
        {
            foreach (SiteFormat siteFormat in await GetAllWithoutExternalEntities())
            {
                await GenerateMissingBidderParamsAlertsBySiteFormatId(siteFormat.Id);
            }
        }

        /// <summary>
        /// Raises the BIDDERPARAM_MISSING_ON_SITEFORMAT alert of the site format when an active
        /// bidder linked to its site has no active bidder param for its site and format, and
        /// removes that alert otherwise.
        /// </summary>
        public async Task GenerateMissingBidderParamsAlertsBySiteFormatId(string id)
        {
            SiteFormat siteFormat = await GetById(id);
            if (siteFormat == null)
            {
                throw new CommonException(ErrorCodes.NOT_FOUND);
            }

            bool missing = await (from bs in Context.BidderSites
                                  join b in Context.Bidders on bs.IdBidder equals b.Id
                                  where bs.IdSite == siteFormat.IdSite && bs.Active && b.active
                                  where !(from bp in Context.BidderParams
                                          join fbp in Context.FormatBidderParams on bp.Id equals fbp.IdBidderParam
                                          where bp.IdBidder == b.Id && bp.IdSite == siteFormat.IdSite && bp.Active && fbp.IdFormat == siteFormat.IdFormat
                                          select bp).Any()
                                  select b).AnyAsync();

            Alert alert = IAlertRepository.BIDDERPARAM_MISSING_ON_SITEFORMAT;
            Alert existingAlert = await AlertRepository.GetByCodeAndIdEntityAndNameEntity(alert.Code, siteFormat.Id, alert.NameEntity);
            if (missing && existingAlert == null)
            {
                alert.IdEntity = siteFormat.Id;
                await AlertRepository.Save(alert);
            }
            else if (!missing && existingAlert != null)
            {
                await AlertRepository.Delete(existingAlert.Id);
            }
        }

        /// <summary>
        /// Builds {"code": id, "mediaTypes": {"banner": {"sizes": [[w, h], ...]}}, "bids": [{"bidder":
        /// prebid name, "params": {...}}, ...]} from the site format's sizes and the active bidder
        /// params of active bidders linked to its site and format: the partner's params only, or
        /// every other one. A param that is not valid JSON is left out and raises the
        /// ADUNIT_PARSE_ERROR alert.
        /// </summary>
        private async Task<string> GenerateAdUnitString(SiteFormat siteFormat, bool garraVo)
        {
            if (siteFormat == null)
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            List<Size> sizes = await (from sfs in Context.SiteFormatSizes
                                      join s in Context.Sizes on sfs.IdSize equals s.Id
                                      where sfs.IdSiteFormat == siteFormat.Id
                                      select s).ToListAsync();

            var bidderParams = await (from bp in Context.BidderParams
                                      join fbp in Context.FormatBidderParams on bp.Id equals fbp.IdBidderParam
                                      join b in Context.Bidders on bp.IdBidder equals b.Id
                                      where bp.IdSite == siteFormat.IdSite && fbp.IdFormat == siteFormat.IdFormat && bp.Active && b.active
                                      where Context.BidderSites.Any(bs => bs.IdSite == siteFormat.IdSite && bs.IdBidder == b.Id && bs.Active)
                                      where (bp.IdAdvertiser == GarraVoAdvertiserId) == garraVo
                                      select new { bp.Id, bp.Param, b.PrebidName }).ToListAsync();

            JArray bids = new JArray();
            foreach (var bidderParam in bidderParams)
            {
                JToken param;
                try
                {
                    param = string.IsNullOrWhiteSpace(bidderParam.Param) ? new JObject() : JToken.Parse(bidderParam.Param);
                }
                catch (JsonReaderException)
                {
                    Alert alert = IAlertRepository.ADUNIT_PARSE_ERROR;
                    if (!await AlertRepository.ExistByCodeAndIdEntityAndNameEntity(alert.Code, bidderParam.Id, alert.NameEntity))
                    {
                        alert.IdEntity = bidderParam.Id;
                        await AlertRepository.Save(alert);
                    }
                    continue;
                }
                bids.Add(new JObject { ["bidder"] = bidderParam.PrebidName, ["params"] = param });
            }

            JObject adUnit = new JObject
            {
                ["code"] = siteFormat.Id,
                ["mediaTypes"] = new JObject
                {
                    ["banner"] = new JObject { ["sizes"] = new JArray(sizes.Select(s => new JArray(s.Width, s.Height))) }
                },
                ["bids"] = bids
            };
            return adUnit.ToString(Formatting.None);
        }
    }
}
