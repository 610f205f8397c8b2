/*
 * Imports prebid bidder parameters from a remote API into local bidder-param and format-link
 * tables, and forwards remote tags to the site-format service. Each prebid sync fetches the full
 * list and resolves bidder, site and format names against local data, with spaces stripped from
 * bidder and site. It builds BidderParam rows under one fixed advertiser and links each saved
 * param to every format whose size shares its format name. SynchronizePrebidId adds only params
 * not already stored. SynchronizePrebidIdV2 calls DeleteTheGalnorelOldParams once and recreates
 * all params, while SynchronizePrebidIdV3 deletes and recreates per active site with one bulk
 * insert each. The constructor blocks until the fixed company and advertiser exist.
 */
using static Biding.Database.DTO.BidderDTO.Request;
using Biding.Database.Models;
using Biding.Database.Repository;
using Biding.Database.Service;
using Biding.Database.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Biding.Database.DTO.BidderParamDTO.Request;
using static Biding.Database.DTO.GarraVoTagsDTO.Request;
using Biding.Database.ApplicationException;


namespace Biding.Database.Service
{
    /// <summary>
    /// Holds repositories that Dispose releases, so an instance should not be used after it is
    /// disposed.
    /// </summary>
    public class GarraVoSynchronisationService : IGarraVoSynchronizationService, IDisposable
    {
        private readonly ISiteFormatService SiteFormatService;
        private readonly IAdvertiserRepository AdvertiserRepository;
        private readonly IGarraVoPrebidIdService GarraVoPrebidIdService;
        private readonly ISiteRepository SiteRepository;
        private readonly IBidderParamRepository BidderParamRepository;
        private readonly IBidderService BidderService;
        private readonly ISiteService SiteService;
        private readonly IGarraVoFormatNameRepository GarraVoFormatNameRepository;
        private readonly IFormatSizeRepository FormatSizeRepository;
        private readonly IFormatBidderParamRepository FormatBidderParamRepository;
        private readonly IGarraVoTagsService GarraVoTagService;
        private readonly ISiteFormatRepository SiteFormatRepository;
        private readonly IFormatRepository FormatRepository;
        private readonly IBidderRepository BidderRepository;
        /// <summary>
        /// Fixed advertiser and company under which every imported bidder is looked up and every
        /// bidder param is stored.
        /// </summary>
        private readonly Advertiser GarraVoAdvertiser;
        private readonly Company GarraVoCompany;


        public GarraVoSynchronisationService(IGarraVoPrebidIdService garraVoPrebidIdService,
            ISiteRepository siteRepository,
            IBidderParamRepository bidderParamRepository,
            IAdvertiserRepository advertiserRepository,
            IBidderRepository bidderRepository,
            IBidderService bidderService,
            ISiteService siteService,
            IGarraVoFormatNameRepository garraVoFormatNameRepository,
            IFormatSizeRepository formatSizeRepository,
            IFormatBidderParamRepository formatBidderParamRepository,
            IGarraVoTagsService garraVoTagService,
            ISiteFormatRepository siteFormatRepository,
            IFormatRepository formatRepository,
            ISiteFormatService siteFormatService
        ) {
            GarraVoPrebidIdService = garraVoPrebidIdService;
            SiteRepository = siteRepository;
            BidderParamRepository = bidderParamRepository;
            AdvertiserRepository = advertiserRepository;
            BidderService = bidderService;
            SiteService = siteService;
            GarraVoFormatNameRepository = garraVoFormatNameRepository;
            FormatSizeRepository = formatSizeRepository;
            FormatBidderParamRepository = formatBidderParamRepository;
            GarraVoTagService = garraVoTagService;
            SiteFormatRepository = siteFormatRepository;
            FormatRepository = formatRepository;
            SiteFormatService = siteFormatService;
            // The advertiser's IdCompany repeats the company Id literal, so the two must be
            // changed together for the advertiser to keep pointing at this company.
            GarraVoCompany = new Company()
            {
                Id = "b175e301-670a-43e2-a141-3ad491b8b2de",
                Name = "GarraVo"
            };
            GarraVoAdvertiser = new Advertiser()
            {
                Id = "fa83c294-382e-44ef-9107-eb6be6530bab",
                IdCompany = "b175e301-670a-43e2-a141-3ad491b8b2de"
            };
            BidderRepository = bidderRepository;

            // Waited for, so the company and advertiser rows exist before the shared pooled
            // context serves the caller's next query.
            AdvertiserRepository.CreateIfNotExist(GarraVoCompany, GarraVoAdvertiser).Wait();
        }



        /// <summary>
        /// Synchronize all Pre bid params from GarraVo
        /// </summary>
        public async Task SynchronizePrebidId() {
            // Called without a site id, so the list covers all sites. The tuple holds either the
            // parsed list or the API's error reply. If both are null, the body matched neither
            // shape and a CriticalException stops the sync. An error reply alone ends the method
            // with nothing changed.
            var resultServiceResult = await GarraVoPrebidIdService.Get();
            if (resultServiceResult.Item1 != null) {
                List<DTO.GarraVoPrebidIdDTO> resultGarraVoPrebidIdDTO = resultServiceResult.Item1;
                foreach (var garraVoPrebidId in resultGarraVoPrebidIdDTO) {
                    foreach (var bidDTO in garraVoPrebidId.BidDTOList) {
                        // A bid is skipped when its bidder name is empty or only spaces, or when a
                        // param is already stored for the same site, bidder and format. That check
                        // compares raw strings, spaces included, while the lookups below use
                        // space-stripped names, for example "ab c" becomes "abc".
                        if (bidDTO.Bidder.Replace(" ", "") != "" && !await BidderParamRepository.BidderParamExistBySiteAndPrebidNameAndGarraVoFormatName(garraVoPrebidId.Site,
                            bidDTO.Bidder, garraVoPrebidId.Format)) {
                            // The bidder must exist under the fixed advertiser; an unknown bidder,
                            // site domain or format name makes the bid be skipped silently, with
                            // nothing saved or reported.
                            var bidderDTO = await BidderService.GetByPrebidNameAndIdAdvertiser(bidDTO.Bidder.Replace(" ", ""),
                                GarraVoAdvertiser.Id);
                            if (bidderDTO != null) {
                                var siteDTO = await SiteService.GetByDomainName(garraVoPrebidId.Site.Replace(" ", ""));
                                if (siteDTO != null) {
                                    // All format names are loaded again for each bid that gets
                                    // this far; the first whose Name equals the entry's Format
                                    // exactly, case and spaces included, is used.
                                    var garraVoFormatNames = await GarraVoFormatNameRepository.GetAll();
                                    if (garraVoFormatNames != null) {
                                        var filtes = garraVoFormatNames.Where(fn => fn.Name == garraVoPrebidId.Format);
                                        if (filtes != null) {
                                            var firstResult = filtes.FirstOrDefault();
                                            if (firstResult != null) {
                                                BidderParam bidderParam = new BidderParam
                                                {
                                                    IdAdvertiser = GarraVoAdvertiser.Id,
                                                    IdBidder = bidderDTO.Id,
                                                    IdSite = siteDTO.Id,
                                                    Param = bidDTO.Params,
                                                    IdGarraVoFormatName = firstResult.Id,
                                                    Active = true,
                                                    IdGarraVoSite = garraVoPrebidId.SiteId,
                                                    // Read back by the existence check above.
                                                    DomainName = garraVoPrebidId.Site,
                                                    PrebidBidderName = bidDTO.Bidder,
                                                    GarraVoFormatName = garraVoPrebidId.Format
                                                };
                                                // The links below use bidderParam.Id as it stands
                                                // after this Save.
                                                await BidderParamRepository.Save(bidderParam);

                                                // Format sizes are reloaded for each saved param.
                                                // Each size whose format name matches this param
                                                // gets one FormatBidderParam linking its format to
                                                // the param, unless such a link exists. For example,
                                                // two sizes of that format name with formats F1 and
                                                // F2 yield two links.
                                                var formatSizes = await FormatSizeRepository.GetAll();
                                                var bidderParams = await BidderParamRepository.GetAll();

                                                if (formatSizes != null) {
                                                    foreach (var formatSize in formatSizes) {
                                                        if (formatSize.IdGarraVoFormatName == bidderParam.IdGarraVoFormatName) {
                                                            if (await FormatBidderParamRepository.GetByFormatIdAndBidderParamId(formatSize.IdFormat, bidderParam.Id) == null) {
                                                                FormatBidderParam formatBidderParam = new FormatBidderParam
                                                                {
                                                                    IdBidderParam = bidderParam.Id,
                                                                    IdFormat = formatSize.IdFormat
                                                                };
                                                                await FormatBidderParamRepository.Save(formatBidderParam);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } else if (resultServiceResult.Item2 == null) {
                // Reached only when the list is null and no error reply was parsed either.
                throw new CriticalException("Erreur fatal de Deserialisation lors de la synchronisation des prebid ids GarraVo, veuillez vérifier l'import des données GarraVo");
            }
        }



        /// <summary>
        /// Synchronize all Pre bid params from GarraVo
        /// </summary>
        public async Task SynchronizePrebidIdV2() {
            try {
                var resultServiceResult = await GarraVoPrebidIdService.Get();
                if (resultServiceResult.Item1 != null) {
                    List<DTO.GarraVoPrebidIdDTO> garraVoPrebidIds = resultServiceResult.Item1;
                    if (garraVoPrebidIds != null && garraVoPrebidIds.Any()) {
                        // Deletion runs only when the feed returned at least one entry, so an
                        // empty list or an error reply leaves stored params untouched. Once it has
                        // run, an exception later in the loop leaves only the params saved up to
                        // that point.
                        await BidderParamRepository.DeleteTheGalnorelOldParams();
                        // Loaded once and reused for every bid, unlike SynchronizePrebidId, which
                        // reloads them per bid.
                        List<GarraVoFormatName> allGarraVoFormatName = await GarraVoFormatNameRepository.GetAll();
                        foreach (var garraVoPrebidId in garraVoPrebidIds) {
                            foreach (var bidDTO in garraVoPrebidId.BidDTOList) {
                                // No existence check is made, so every resolvable bid in the feed
                                // is saved, two identical bids included.
                                if (bidDTO.Bidder.Replace(" ", "") != "") {
                                    var bidderDTO = await BidderService.GetByPrebidNameAndIdAdvertiser(bidDTO.Bidder.Replace(" ", ""),
                                        GarraVoAdvertiser.Id);
                                    if (bidderDTO != null) {
                                        var siteDTO = await SiteService.GetByDomainName(garraVoPrebidId.Site.Replace(" ", ""));
                                        if (siteDTO != null &&
                                            allGarraVoFormatName != null) {
                                            var filtes = allGarraVoFormatName.Where(fn => fn.Name == garraVoPrebidId.Format);
                                            if (filtes != null) {
                                                var firstResult = filtes.FirstOrDefault();
                                                if (firstResult != null) {
                                                    // DomainName, PrebidBidderName and GarraVoFormatName
                                                    // are not set here, so rows from this method are not
                                                    // found by the existence check that
                                                    // SynchronizePrebidId uses.
                                                    BidderParam bidderParam = new BidderParam
                                                    {
                                                        IdAdvertiser = GarraVoAdvertiser.Id,
                                                        IdBidder = bidderDTO.Id,
                                                        IdSite = siteDTO.Id,
                                                        Param = bidDTO.Params,
                                                        IdGarraVoFormatName = firstResult.Id,
                                                        Active = true,
                                                        IdGarraVoSite = garraVoPrebidId.SiteId
                                                    };
                                                    await BidderParamRepository.Save(bidderParam);
                                                    // Same linking step as in SynchronizePrebidId, with
                                                    // format sizes reloaded for each saved param.
                                                    var formatSizes = await FormatSizeRepository.GetAll();
                                                    if (formatSizes != null) {
                                                        foreach (var formatSize in formatSizes) {
                                                            if (formatSize.IdGarraVoFormatName == bidderParam.IdGarraVoFormatName) {
                                                                if (await FormatBidderParamRepository.GetByFormatIdAndBidderParamId(formatSize.IdFormat, bidderParam.Id) == null) {
                                                                    FormatBidderParam formatBidderParam = new FormatBidderParam
                                                                    {
                                                                        IdBidderParam = bidderParam.Id,
                                                                        IdFormat = formatSize.IdFormat
                                                                    };
                                                                    await FormatBidderParamRepository.Save(formatBidderParam);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                } else if (resultServiceResult.Item2 == null) {
                    // Same rule as SynchronizePrebidId: only a reply parsed as neither a list nor
                    // an error is fatal.
                    throw new CriticalException("Erreur fatal de Deserialisation lors de la synchronisation des prebid ids GarraVo, veuillez vérifier l'import des données GarraVo");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Synchronize all Pre bid params from GarraVo V3
        /// </summary>
        public async Task SynchronizePrebidIdV3() {
            try {
                var resultServiceResult = await GarraVoPrebidIdService.Get();
                if (resultServiceResult.Item1 != null) {
                    List<DTO.GarraVoPrebidIdDTO> garraVoPrebidIds = resultServiceResult.Item1;
                    List<BidderParam> bidderParams = new List<BidderParam>();
                    if (garraVoPrebidIds != null && garraVoPrebidIds.Any()) {
                        // Format sizes, format names and active sites are each loaded once, then
                        // the work proceeds site by site.
                        var formatSizes = await FormatSizeRepository.GetAll();
                        List<GarraVoFormatName> allGarraVoFormatName = await GarraVoFormatNameRepository.GetAll();
                        var sites = await SiteRepository.GetAllActives();
                        foreach (var site in sites) {
                            // A fresh list per site keeps the params of earlier sites from being
                            // inserted again by CreateRange.
                            bidderParams = new List<BidderParam>();
                            // Runs for every active site before matching, so an active site with
                            // no entries in the feed still has DeleteTheGalnorelOldParamsByIdSite
                            // called and gets no params back.
                            await BidderParamRepository.DeleteTheGalnorelOldParamsByIdSite(site.Id);
                            // An entry belongs to a site when its Site, with spaces removed,
                            // equals the site's Domain exactly; for example "a b" matches Domain
                            // "ab". Entries matching no active site are never used.
                            var resultGarraVoPrebidIds = garraVoPrebidIds.Where(tm => tm.Site.Replace(" ", "") == site.Domain).ToList();
                            if (resultGarraVoPrebidIds != null &&
                                resultGarraVoPrebidIds.Count > 0) {
                                foreach (var garraVoPrebidId in resultGarraVoPrebidIds) {
                                    foreach (var bidDTO in garraVoPrebidId.BidDTOList) {
                                        if (bidDTO.Bidder.Replace(" ", "") != "") {
                                            // The bidder is read through BidderRepository directly
                                            // rather than BidderService. A missing bidder or an
                                            // unmatched format name drops the bid.
                                            var bidder = await BidderRepository.GetByPrebidNameAndIdAdvertiser(bidDTO.Bidder.Replace(" ", ""), GarraVoAdvertiser.Id);
                                            if (bidder != null &&
                                                allGarraVoFormatName != null) {
                                                var filtes = allGarraVoFormatName.Where(fn => fn.Name == garraVoPrebidId.Format);
                                                if (filtes != null) {
                                                    var firstResult = filtes.FirstOrDefault();
                                                    if (firstResult != null) {
                                                        BidderParam bidderParam = new BidderParam
                                                        {
                                                            IdAdvertiser = GarraVoAdvertiser.Id,
                                                            IdBidder = bidder.Id,
                                                            IdSite = site.Id,
                                                            Param = bidDTO.Params,
                                                            IdGarraVoFormatName = firstResult.Id,
                                                            Active = true,
                                                            IdGarraVoSite = garraVoPrebidId.SiteId
                                                        };
                                                        // Params are only collected here and inserted
                                                        // together after all entries of the site are
                                                        // processed.
                                                        bidderParams.Add(bidderParam);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                if (bidderParams.Count > 0) {
                                    // One CreateRange call per site; the format links that follow
                                    // read each param's Id after it and are saved one at a time.
                                    await BidderParamRepository.CreateRange(bidderParams);
                                    foreach (var bidderParam in bidderParams) {
                                        if (formatSizes != null) {
                                            foreach (var formatSize in formatSizes) {
                                                if (formatSize.IdGarraVoFormatName == bidderParam.IdGarraVoFormatName) {
                                                    // Same duplicate guard as the other versions: a
                                                    // format and param pair is linked at most once.
                                                    if (await FormatBidderParamRepository.GetByFormatIdAndBidderParamId(formatSize.IdFormat, bidderParam.Id) == null) {
                                                        FormatBidderParam formatBidderParam = new FormatBidderParam
                                                        {
                                                            IdBidderParam = bidderParam.Id,
                                                            IdFormat = formatSize.IdFormat
                                                        };
                                                        await FormatBidderParamRepository.Save(formatBidderParam);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                } else if (resultServiceResult.Item2 == null) {
                    // Only a reply that parsed as neither a list nor an error reaches this.
                    throw new CriticalException("Erreur fatal de Deserialisation lors de la synchronisation des prebid ids GarraVo, veuillez vérifier l'import des données GarraVo");
                }
            }
            catch (Exception ex) {
                throw ex;
            }
        }


        /// <summary>
        /// Disposes the eight repositories listed; GarraVoFormatNameRepository and the injected
        /// services are not disposed here.
        /// </summary>
        public void Dispose() {
            AdvertiserRepository.Dispose();
            SiteRepository.Dispose();
            BidderParamRepository.Dispose();
            FormatSizeRepository.Dispose();
            FormatBidderParamRepository.Dispose();
            SiteFormatRepository.Dispose();
            FormatRepository.Dispose();
            BidderRepository.Dispose();
        }


        /// <summary>
        /// sync all tags to add it in siteformat and format
        /// </summary>
        public async Task synchronizeGarraVoTags() {
            try {
                // Only Item1 of the tag result is passed on. The error part is not examined, so
                // whatever Item1 holds goes to SiteFormatService as is.
                var resultServiceResult = await GarraVoTagService.Get();
                await SiteFormatService.SynchronizeGarraVoTags(resultServiceResult.Item1);

            } catch (Exception ex) {
                throw ex;
            }
        }


        /// <summary>
        /// Writes the same fixed string into Informations of every site returned by GetAll and
        /// saves each site separately.
        /// </summary>
        public async Task test() {

            var sites = await SiteRepository.GetAll();
            foreach (var site in sites) {
                site.Informations = "sdqqsdsq";
                await SiteRepository.Save(site);
            }
        }

        /// <summary>
        /// Same loop as test: each site gets the fixed Informations value and one Save call.
        /// </summary>
        public async Task test2() {

            var sites = await SiteRepository.GetAll();
            foreach (var site in sites) 
            {
                site.Informations = "sdqqsdsq";
                await SiteRepository.Save(site);
            }
        }
    }


}
