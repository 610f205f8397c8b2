/*
 * Administrator-side operations on site-format records, each of which pairs a site with a format,
 * run without any per-user ownership check. Create and Update differ only in the check they make
 * on the request Id before both fall into the private Save. Save maps the request to a new entity,
 * persists it, and re-reads its site and format to build the result. Get and GetAll enrich each
 * record with separately fetched Site and Format objects, while the other reads map repository
 * rows directly. Two batch jobs walk many records: one copies incoming tags onto matching records
 * by domain and format name, the other moves bid floors up or down from the day's fillrate.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.Repository;
using Biding.Database.DTO;
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Security.Cryptography;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class SiteFormatServiceAdministrator : ISiteFormatService, IService<Biding.Database.DTO.SiteFormatDTO.Request.Administrator, Database.DTO.SiteFormatDTO.Result.Administrator>
    {
        /// <summary>
        /// Used only by AdjustAllBidFloors, to read each record's fillrate for the current day.
        /// </summary>
        private readonly IAggregatedAdDisplayRepository AggregatedAdDisplayRepository;
        private readonly ISiteRepository SiteRepository;
        /// <summary>
        /// Read only by SynchronizeGarraVoTags, to turn a format's IdGarraVoFormatName into the
        /// name the incoming tags carry.
        /// </summary>
        private readonly IGarraVoFormatNameRepository GarraVoFormatNameRepository;
        private readonly IMapper Mapper;

        public SiteFormatServiceAdministrator(IMapper mapper, ISiteFormatRepository siteFormatRepository, ISiteRepository siteRepository, IFormatRepository formatRepository,
            IGarraVoFormatNameRepository garraVoFormatNameRepository, IAggregatedAdDisplayRepository aggregatedAdDisplayRepository)
        {
            this.SiteFormatRepository = siteFormatRepository;
            this.SiteRepository = siteRepository;
            this.FormatRepository = formatRepository;
            this.Mapper = mapper;
            this.GarraVoFormatNameRepository = garraVoFormatNameRepository;
            this.AggregatedAdDisplayRepository = aggregatedAdDisplayRepository;
        }

        private IFormatRepository FormatRepository { get; }
        private ISiteFormatRepository SiteFormatRepository { get; }

        /// <summary>
        /// Shared by Create and Update; it does not check whether the Id exists, so the caller
        /// decides between insert and update before calling. The entity is built from the request
        /// alone, with no stored record read first, unlike the commercial service, which merges the
        /// request onto the existing row.
        /// </summary>
        private async Task<DTO.SiteFormatDTO.Result.Administrator> Save(DTO.SiteFormatDTO.Request.Administrator siteFormatDTORequest)
        {
            if (siteFormatDTORequest != null)
            {
                SiteFormat siteFormat = Mapper.Map<Models.SiteFormat>(siteFormatDTORequest);
                siteFormat = await SiteFormatRepository.Save(siteFormat);
                // The ids come from the entity returned by the repository Save, so the lookups use
                // whatever the repository stored, not the raw request.
                Site site = await SiteRepository.GetById(siteFormat.IdSite);
                Format format = await FormatRepository.GetById(siteFormat.IdFormat);
                DTO.SiteFormatDTO.Result.Administrator siteFormatDTOResult = Mapper.Map<DTO.SiteFormatDTO.Result.Administrator>(siteFormat);
                siteFormatDTOResult.Site = Mapper.Map<DTO.SiteDTO.Result.Administrator>(site);
                siteFormatDTOResult.Format = Mapper.Map<DTO.FormatDTO.Result.Administrator>(format);
                return siteFormatDTOResult;
            }
            else
            {
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        /// <summary>
        /// A request whose Id already exists is rejected with ALREADY_EXIST and status 400. The
        /// null check here must run before Id is read, even though Save repeats it.
        /// </summary>
        public async Task<DTO.SiteFormatDTO.Result.Administrator> Create(DTO.SiteFormatDTO.Request.Administrator siteFormatDTORequest)
        {
            if (siteFormatDTORequest != null)
            {
                if (SiteFormatRepository.Exist(siteFormatDTORequest.Id))
                {
                    throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }
                return await Save(siteFormatDTORequest);
            }
            else
            {
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        public async Task GenerateMissingBidderParamsAlerts()
        {
            await this.SiteFormatRepository.GenerateMissingBidderParamsAlerts();
        }

        /// <summary>
        /// Mirror of Create: the Id must already exist, otherwise NOT_FOUND is raised, with status
        /// 400 rather than 404.
        /// </summary>
        public async Task<DTO.SiteFormatDTO.Result.Administrator> Update(DTO.SiteFormatDTO.Request.Administrator siteFormatDTORequest)
        {
            if (siteFormatDTORequest == null)
            {
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            if (!SiteFormatRepository.Exist(siteFormatDTORequest.Id))
            {
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            return await Save(siteFormatDTORequest);
        }

        /// <summary>
        /// A null or empty id fails with ID_IS_EMPTY before any repository call, and an unknown id
        /// fails with NOT_FOUND, so a second delete of the same id throws.
        /// </summary>
        public async Task Delete(string id)
        {
            if (String.IsNullOrEmpty(id))
            {
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            if (!SiteFormatRepository.Exist(id))
            {
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            await SiteFormatRepository.Delete(id);
        }

        /// <summary>
        /// Returns null instead of throwing when no record has the id. It attaches whatever the
        /// site and format lookups return, and unlike GetAll it does not reject a missing site or
        /// format.
        /// </summary>
        public async Task<DTO.SiteFormatDTO.Result.Administrator> Get(string id)
        {
            if (String.IsNullOrEmpty(id))
            {
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            SiteFormat siteFormat = await SiteFormatRepository.GetById(id);
            if (siteFormat != null)
            {
                Site site = await SiteRepository.GetById(siteFormat.IdSite);
                Format format = await FormatRepository.GetById(siteFormat.IdFormat);
                DTO.SiteFormatDTO siteFormatDTO = new DTO.SiteFormatDTO();
                var siteFormatDTOResult = Mapper.Map<Database.DTO.SiteFormatDTO.Result.Administrator>(siteFormat);
                siteFormatDTOResult.Site = Mapper.Map<DTO.SiteDTO.Result.Administrator>(site);
                siteFormatDTOResult.Format = Mapper.Map<DTO.FormatDTO.Result.Administrator>(format);
                return siteFormatDTOResult;
            }
            return null;
        }

        /// <summary>
        /// Returns null, not an empty list, when the repository has no rows. Each record costs two
        /// lookups run one after another. A single record whose format or site is missing aborts
        /// the whole call with status 500, and the format is checked first.
        /// </summary>
        public async Task<List<DTO.SiteFormatDTO.Result.Administrator>> GetAll()
        {
            List<SiteFormat> siteFormatList = await SiteFormatRepository.GetAll();
            if (siteFormatList != null && siteFormatList.Any())
            {
                List<Database.DTO.SiteFormatDTO.Result.Administrator> result = new List<DTO.SiteFormatDTO.Result.Administrator>();
                Database.DTO.SiteFormatDTO siteFormatDTO = new DTO.SiteFormatDTO();
                foreach (SiteFormat siteFormat in siteFormatList)
                {
                    Site site = await SiteRepository.GetById(siteFormat.IdSite);
                    Format format = await FormatRepository.GetById(siteFormat.IdFormat);

                    if (format == null)
                    {
                        throw new ServiceException(ApplicationException.ErrorCodes.FORMAT_NOT_FOUND, StatusCodes.Status500InternalServerError);
                    }
                    if (site == null)
                    {
                        throw new ServiceException(ApplicationException.ErrorCodes.SITE_NOT_FOUND, StatusCodes.Status500InternalServerError);
                    }

                    var siteFormatDTOResult = Mapper.Map<Database.DTO.SiteFormatDTO.Result.Administrator>(siteFormat);
                    siteFormatDTOResult.Site = Mapper.Map<Database.DTO.SiteDTO.Result.Administrator>(site);
                    siteFormatDTOResult.Format = Mapper.Map<Database.DTO.FormatDTO.Result.Administrator>(format);

                    result.Add(siteFormatDTOResult);
                }

                return result;
            }
            return null;
        }

        /// <summary>
        /// Maps repository rows straight to results, without the per-record Site and Format lookups
        /// that Get and GetAll make. GetByFormatId below has the same shape, keyed on the format
        /// id.
        /// </summary>
        public async Task<List<DTO.SiteFormatDTO.Result.Administrator>> GetBySiteId(string idSite)
        {
            if (String.IsNullOrEmpty(idSite))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            List<SiteFormat> siteFormatList = await SiteFormatRepository.GetBySiteId(idSite);
            return Mapper.Map<List<DTO.SiteFormatDTO.Result.Administrator>>(siteFormatList);
        }

        public async Task<List<DTO.SiteFormatDTO.Result.Administrator>> GetByFormatId(string idFormat)
        {
            if (String.IsNullOrEmpty(idFormat))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            List<SiteFormat> siteFormatList = await SiteFormatRepository.GetByFormatId(idFormat);
            return Mapper.Map<List<DTO.SiteFormatDTO.Result.Administrator>>(siteFormatList);
        }

        /// <summary>
        /// Only the id is validated. The loaded record is handed to the repository even when
        /// GetById found nothing, and the string the repository builds is returned as is.
        /// </summary>
        public async Task<string> GenerateAdUnitStringBySiteFormatId(string id)
        {
            if (String.IsNullOrEmpty(id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            SiteFormat siteFormat = await SiteFormatRepository.GetById(id);

            return await SiteFormatRepository.GenerateAdUnitStringBySiteFormatId(siteFormat);
        }

        /// <summary>
        /// The repository updates and returns the record, which is mapped without Site and Format
        /// enrichment.
        /// </summary>
        public async Task<DTO.SiteFormatDTO.Result.Administrator> UpdateAdUnitBySiteFormatId(string id)
        {
            if (String.IsNullOrEmpty(id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            SiteFormat siteFormat = await SiteFormatRepository.UpdateAdUnitBySiteFormatId(id);
            return Mapper.Map<DTO.SiteFormatDTO.Result.Administrator>(siteFormat);
        }

        public async Task InitAdUnits()
        {
            await SiteFormatRepository.InitAdUnits();
        }

        /// <summary>
        /// Each record from GetGarraVoSiteFormats is matched to an incoming tag by two keys: the
        /// site's Domain, and the Name of the format-name record whose Id equals the format's
        /// IdGarraVoFormatName. A record with no site, format, name or matching tag is left
        /// untouched and not saved. When several tags share both keys, the first one wins.
        /// </summary>
        public async Task SynchronizeGarraVoTags(List<Biding.Database.DTO.GarraVoTagsDTO> garraVoTags)
        {
            var siteFormats = await SiteFormatRepository.GetGarraVoSiteFormats();
            var garraVoFormatNames = await this.GarraVoFormatNameRepository.GetAll();
            var formats = await this.FormatRepository.GetAll();

            if (siteFormats != null)
            {
                foreach (SiteFormat siteFormat in siteFormats)
                {
                    var site = await this.SiteRepository.GetById(siteFormat.IdSite);
                    var format = await this.FormatRepository.GetById(siteFormat.IdFormat);

                    if (site != null && format != null)
                    {
                        // Resolved in memory from the list loaded once above, so no query runs per
                        // record at this step.
                        var formatName = garraVoFormatNames.Where(fn => fn.Id == format.IdGarraVoFormatName).FirstOrDefault();

                        if (formatName != null)
                        {
                            // Both comparisons use exact, case-sensitive string equality. For a
                            // site with Domain d and a name record with Name n, only a tag whose
                            // Site is d and whose Format is n is taken.
                            var garraVoTag = garraVoTags.Where(t => t.Site == site.Domain).Where(t => t.Format == formatName.Name).FirstOrDefault();
                            if (garraVoTag != null)
                            {
                                siteFormat.GarraVoTag = garraVoTag.Tag;
                                await this.SiteFormatRepository.Save(siteFormat);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both arguments must be non-empty, otherwise PARAMETER_NULL with status 400 is raised
        /// before the repository is reached.
        /// </summary>
        public async Task<string> GetHardIntegrationTag(string idSiteFormat, string domainName)
        {
            if (string.IsNullOrEmpty(idSiteFormat) || string.IsNullOrEmpty(domainName))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            return await this.SiteFormatRepository.GetHardIntegrationTag(idSiteFormat, domainName);
        }

        /// <summary>
        /// Walks every active site and each of its records from
        /// GetAllWithoutExternalEntitiesByIdSite. On each run, an eligible record moves its
        /// BidFloor by one increment, up or down according to today's fillrate.
        /// </summary>
        public async Task AdjustAllBidFloors()
        {
            // Taken once, so every record in a run is measured against the same day, even if the
            // run crosses midnight.
            var today = DateTime.UtcNow;
            // Declared outside the loops but assigned before each use, so no value carries over
            // from one record to the next.
            decimal fillrate = 0;
            decimal referenceFillrate = 0;
            decimal referenceIncrementAmount = 0;

            List<Site> sites = await SiteRepository.GetAllActives();
            if (sites != null && sites.Count > 0)
            {
                foreach (Site site in sites)
                {
                    List<SiteFormat> siteFormats = await SiteFormatRepository.GetAllWithoutExternalEntitiesByIdSite(site.Id);
                    if (siteFormats != null && siteFormats.Count > 0)
                    {
                        foreach (SiteFormat siteFormat in siteFormats)
                        {
                            // Placement settings when its auto mode is on, else the site's when the
                            // site's is on; with both off the floor is left as it is.
                            if (siteFormat.Active == true && siteFormat.DemoMode == false && (siteFormat.BidFloorAutoActive == true || site.BidFloorAutoActive == true))
                            {
                                // The record's own reference fillrate and increment win whenever
                                // its auto flag is on, even when the site's flag is on as well.
                                if (siteFormat.BidFloorAutoActive == true)
                                {
                                    referenceFillrate = siteFormat.BidFloorAutoReferenceFillrate;
                                    referenceIncrementAmount = siteFormat.BidFloorAutoAmountIncrement;
                                }
                                else
                                {
                                    referenceFillrate = site.BidFloorAutoReferenceFillrate;
                                    referenceIncrementAmount = site.BidFloorAutoAmountIncrement;
                                }

                                fillrate = await AggregatedAdDisplayRepository.GetFillrateByDayAndSiteFormat(today, siteFormat);

                                // A fillrate of zero leaves the floor unchanged. Otherwise, take
                                // floor 0.30, increment 0.10 and reference 50: a fillrate of 60
                                // gives 0.40, while 40 or exactly 50 gives 0.20, because equality
                                // counts as a decrease.
                                if (fillrate != 0)
                                {
                                    if (fillrate > referenceFillrate)
                                    {
                                        siteFormat.BidFloor += referenceIncrementAmount;
                                    }
                                    else
                                    {
                                        siteFormat.BidFloor -= referenceIncrementAmount;
                                        // Clamps at zero: floor 0.05 with increment 0.10 would
                                        // become -0.05 and is set to 0 instead.
                                        if (siteFormat.BidFloor < 0)
                                        {
                                            siteFormat.BidFloor = 0;
                                        }
                                    }
                                }
                            }

                            // Runs for every record in the list, including inactive, demo and
                            // unchanged ones, so each is written on every run.
                            await SiteFormatRepository.Save(siteFormat);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The id is passed through without the empty check that the other id-based methods apply.
        /// </summary>
        public async Task GenerateMissingBidderParamsAlertsBySiteFormatId(string id)
        {
            await this.SiteFormatRepository.GenerateMissingBidderParamsAlertsBySiteFormatId(id);
        }
    }
}
