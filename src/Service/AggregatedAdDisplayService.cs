/*
 * Provides administrator create, read, update, delete and filter operations over aggregated ad
 * displays, and turns groups of raw ad displays into aggregated records. The CRUD methods validate
 * their input, use the mapper to convert between request or result DTOs and the database model,
 * and delegate storage to the aggregated ad display repository. Rejected input surfaces as a
 * ServiceException carrying an error code and an HTTP status. The aggregation run reads display
 * groups from the ad display repository and the first stored parameter row. It builds one
 * aggregate per group, raises margin alerts along the way, then bulk-creates the aggregates and
 * marks every aggregated display archived and linked to its aggregate.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Repository;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Request = Biding.Database.DTO.AggregatedAdDisplayDTO.Request;
using Result = Biding.Database.DTO.AggregatedAdDisplayDTO.Result;

namespace Biding.Database.Service
{
    /// <summary>
    /// Serves both its own service interface and the generic administrator IService contract, using
    /// the Administrator request and result DTOs for every CRUD method.
    /// </summary>
    public class AggregatedAdDisplayService : IAggregatedAdDisplayService, IService<Request.Administrator, Result.Administrator>
    {
        /// <summary>
        /// Converts request DTOs into the database model and models back into result DTOs,
        /// including lists of them.
        /// </summary>
        private readonly IMapper Mapper;

        private readonly IAlertRepository AlertRepository;
        private readonly IAdDisplayRepository AdDisplayRepository;
        private readonly IParameterRepository ParameterRepository;
        private readonly IBidderRepository BidderRepository;
        private readonly IAdvertiserRepository AdvertiserRepository;
        private readonly ICommercialRepository CommercialRepository;
        private readonly ISiteFormatRepository SiteFormatRepository;
        private readonly IPublisherRepository PublisherRepository;
        private readonly ISiteRepository SiteRepository;
      
       

        public AggregatedAdDisplayService(
            IAggregatedAdDisplayRepository aggregatedAdDisplayRepository,
            IAdDisplayRepository adDisplayRepository,
            IParameterRepository parameterRepository,
            IBidderRepository bidderRepository,
            IAdvertiserRepository advertiserRepository,
            ICommercialRepository commercialRepository,
            ISiteFormatRepository siteFormatRepository,
            IPublisherRepository publisherRepository,
            ISiteRepository siteRepository,
            IAlertRepository alertRepository,
            IMapper mapper
            )
        {
            AggregatedAdDisplayRepository = aggregatedAdDisplayRepository;
            AdDisplayRepository = adDisplayRepository;
            ParameterRepository = parameterRepository;
            BidderRepository = bidderRepository;
            AdvertiserRepository = advertiserRepository;
            CommercialRepository = commercialRepository;
            SiteFormatRepository = siteFormatRepository;
            PublisherRepository = publisherRepository;
            SiteRepository = siteRepository;
            AlertRepository = alertRepository;

            Mapper = mapper;
        }

        /// <summary>
        /// Backing store for aggregated ad displays; every CRUD method and both ends of the
        /// aggregation run go through it.
        /// </summary>
        private IAggregatedAdDisplayRepository AggregatedAdDisplayRepository { get; }

        /// <summary>
        /// Shared by Create and Update. It maps the DTO to a model and stamps CreationDate when the
        /// model has no Id, or ModificationDate when it has one. It then saves the model and maps
        /// the saved model back to a result DTO.
        /// </summary>
        private async Task<Result.Administrator> Save(Request.Administrator aggregatedAdDisplayDTO)
        {
            if (aggregatedAdDisplayDTO != null)
            {
                var model = Mapper.Map<Database.Models.AggregatedAdDisplay>(aggregatedAdDisplayDTO);

                // An empty Id marks a new record. Create clears the Id before calling here, so a
                // create always gets CreationDate and an update always gets ModificationDate.
                if (String.IsNullOrEmpty(model.Id))
                {
                    model.CreationDate = DateTime.UtcNow;
                }
                else
                {
                    model.ModificationDate = DateTime.UtcNow;
                }

                // The stored model returned by the repository, not the incoming one, is what gets
                // mapped back, so the result reflects what the repository saved.
                model = await AggregatedAdDisplayRepository.Save(model);
                return Mapper.Map<Result.Administrator>(model);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Rejects a null DTO and an Id that already exists. It then blanks the Id so that Save
        /// treats the record as new.
        /// </summary>
        public async Task<Result.Administrator> Create(Request.Administrator aggregatedAdDisplayDTO)
        {
            if (aggregatedAdDisplayDTO != null)
            {
                // Check AggregatedAdDisplay existance
                if (AggregatedAdDisplayRepository.Exist(aggregatedAdDisplayDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }

                // Any caller-supplied Id that passed the existence check is discarded here, so a
                // create never keeps the Id it was sent.
                aggregatedAdDisplayDTO.Id = "";

                return await Save(aggregatedAdDisplayDTO);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Requires a non-null DTO whose Id already exists. A missing record is reported as
        /// NOT_FOUND with a 400 status rather than 404.
        /// </summary>
        public async Task<Result.Administrator> Update(Request.Administrator aggregatedAdDisplayDTO)
        {
            if (aggregatedAdDisplayDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            if (!AggregatedAdDisplayRepository.Exist(aggregatedAdDisplayDTO.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            // The Id is kept, so Save stamps ModificationDate instead of CreationDate.
            return await Save(aggregatedAdDisplayDTO);
        }

        /// <summary>
        /// Validates that the id is non-empty and exists before asking the repository to delete it.
        /// Both failures are reported with a 400 status.
        /// </summary>
        public async Task Delete(string id)
        {
            // Check Parameter
            if (String.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            // Check if AggregatedAdDisplay exist
            if (!AggregatedAdDisplayRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await AggregatedAdDisplayRepository.Delete(id);
        }

        /// <summary>
        /// Returns null instead of throwing when no record has the given id, so callers must handle
        /// a null result.
        /// </summary>
        public async Task<Result.Administrator> Get(string id)
        {
            // Check Parameter
            if (String.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            var model = await AggregatedAdDisplayRepository.GetById(id);

            return model != null ? Mapper.Map<Result.Administrator>(model) : null;
        }

        /// <summary>
        /// Returns null only when the repository itself returns null; an empty list maps to an
        /// empty list.
        /// </summary>
        public async Task<List<Result.Administrator>> GetAll()
        {
            var model = await AggregatedAdDisplayRepository.GetAll();
            return model != null ? Mapper.Map<List<Result.Administrator>>(model) : null;
        }

        /// <summary>
        /// The repository returns richer rows for a filter. Only their AggregatedAdDisplay part is
        /// mapped, so any joined data in those rows is dropped.
        /// </summary>
        public async Task<List<Result.Administrator>> GetByFilter(AggregatedAdDisplayFilter filter)
        {
            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            var completeListe = await AggregatedAdDisplayRepository.GetByFilter(filter);
            return Mapper.Map<List<Result.Administrator>>(completeListe.Select(r => r.AggregatedAdDisplay));
        }

        public async Task<List<Result.Administrator>> GetByCommercialFilter(AggregatedAdDisplayFilterCommercial filter)
        {
            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // Each element is a tuple whose first item is the aggregate; the other joined items
            // are ignored when building the result.
            var aggregatedAdDisplays_Sites_Formats_Bidders_Siteformats = await AggregatedAdDisplayRepository.GetByCommercialFilter(filter);
            var aggregatedAdDisplays = aggregatedAdDisplays_Sites_Formats_Bidders_Siteformats.Select(r => r.Item1).ToList();

            return Mapper.Map<List<Result.Administrator>>(aggregatedAdDisplays);
        }

        /// <summary>
        /// Returns true whenever it finishes; every failure surfaces as an exception. Each inner
        /// list from the ad display repository is one group that becomes at most one aggregate.
        /// </summary>
        public async Task<bool> AggregateAdDisplays(bool all = false)
        {
            // 1) Get the AdDisplays to aggregate (all of them when requested, otherwise those that are not archived)
            // 2) So that they can be aggregated by prefrenced fields, common between them
            // 3) That's why the should be grouped by fields
            // 4) Then their attributes value should be extracted in AggregatedAdDisplay (BidRequests from the number of dipslays, NetRevenue from any of the AdDisplays, ...)
            // 5) Compute the other fields like : CPM, EuroCPM, CPMNet...
            // 6) If the first AdDisplay of this group is Failed -> take the total of BidRequests in AggregatedAdDisplay.
            // 7) The other fields are left empty
            // 8) Save all aggregatedAdDisplays
            // 9) Then put all AdDisplays archived in true, in order not to be included in another future aggregation.
            List<List<AdDisplay>> adDisplaysList = new List<List<AdDisplay>>();
            // An "all" run asks the repository for every display, including archived ones. The
            // aggregates those displays already point to are deleted, as this run replaces them.
            if (all)
            {
                // Ids of aggregates built by earlier runs for the displays being reprocessed. Ids
                // are de-duplicated within each group, and displays with no aggregate yet are
                // skipped.
                List<string> aggregatedAdDisplayIdsToRemove = new List<string>();

                adDisplaysList = await AdDisplayRepository.AggregateAdDisplays(true);

                foreach (List<AdDisplay> adDisplays in adDisplaysList)
                {
                    foreach (var aggregatedAdDisplayId in adDisplays.Select(ad => ad.IdAggregatedAdDisplay).Distinct())
                    {
                        if (!String.IsNullOrEmpty(aggregatedAdDisplayId))
                        {
                            aggregatedAdDisplayIdsToRemove.Add(aggregatedAdDisplayId);
                        }
                    }
                }

                // Old aggregates are deleted before new ones are computed. If the run later
                // throws, they stay deleted while their replacements are never created.
                if (aggregatedAdDisplayIdsToRemove.Any())
                    await AggregatedAdDisplayRepository.DeleteRange(aggregatedAdDisplayIdsToRemove);
            }
            else
            {
                adDisplaysList = await AdDisplayRepository.AggregateAdDisplays();
            }

            // Only the first parameter row is used. If there is none, non-failed groups get no
            // site, price or revenue fields, but failed groups are unaffected.
            var parameters = await ParameterRepository.GetAll();
            var parameter = parameters.FirstOrDefault();

            List<AggregatedAdDisplay> aggregatedAdDisplays = new List<AggregatedAdDisplay>();
            List<AdDisplay> adDisplaysToArchive = new List<AdDisplay>();

            foreach (List<AdDisplay> adDisplays in adDisplaysList)
            {
                // Bid requests count every display in the group, while impressions and total CPM
                // count only displays that did not fail. For example, five displays with one
                // failed and CPMs 2, 3, 1 and 2 give 5 bid requests, 4 impressions, total 8 and
                // eCPM 2.
                var adDisplays_NotFailed = adDisplays.Where(ad => !ad.Failed).ToList();
                var bidRequests = adDisplays.Count;
                var totalCPM = adDisplays_NotFailed.Select(ad => ad.Cpm).Sum();
                var impressionsNumber = adDisplays_NotFailed.Count;
                decimal eCPM = new decimal(0);
                // eCPM stays 0 when there are no impressions or no CPM, so a nonzero eCPM always
                // implies a nonzero impression count.
                if (totalCPM != 0 && impressionsNumber != 0)
                    eCPM = Math.Round((totalCPM / impressionsNumber), 22, MidpointRounding.AwayFromZero);

                // First() needs every group to hold at least one display. This display's fields
                // and joined ids stand for the whole group.
                var adDisplayBase = adDisplays.First();
                AggregatedAdDisplay aggregatedAdDisplay = new AggregatedAdDisplay();

                // Joined ids are looked up for the first display only. When none come back, the
                // group yields no aggregate and its displays are not archived in this run.
                var externalIds = await AdDisplayRepository.GetJoinIdsByAdDisplayId(adDisplayBase.Id);
                if (externalIds != null)
                {
                    // When the first display failed, the aggregate keeps only the bid request
                    // count and four joined ids; every price and revenue field is left at its
                    // default.
                    if (adDisplayBase.Failed)
                    {
                        aggregatedAdDisplay.BidRequests = bidRequests;
                        aggregatedAdDisplay.IdSiteFormat = externalIds.IdSiteFormat;
                        aggregatedAdDisplay.IdPublisher = externalIds.IdPublisher;
                        aggregatedAdDisplay.IdCommercial = externalIds.IdCommercial;
                        aggregatedAdDisplay.IdSite = externalIds.IdSite;
                    }
                    else
                    {
                        // A bidder paid on gross revenue with a zero margin cannot have its net
                        // derived, so an alert is raised for that bidder.
                        if (!adDisplayBase.NetRevenue && externalIds.BidderMargePercentage == 0)
                        {
                            var alert = IAlertRepository.BIDDER_BRUT_WITHOUT_MARGE;
                            alert.Message = "Le bidder " + adDisplayBase.BidderCode + " avec l'id " + externalIds.IdBidder + " bide en brut mais n'a aucune marge de paramétré";
                            alert.IdEntity = externalIds.IdBidder;

                            // At most one alert is kept per bidder. An existing alert with the
                            // same code, bidder id and entity name suppresses a new one, so
                            // repeated runs do not duplicate it.
                            var existAlert = await AlertRepository.ExistByCodeAndIdEntityAndNameEntity(IAlertRepository.BIDDER_BRUT_WITHOUT_MARGE.Code, externalIds.IdBidder, nameof(Bidder));
                            if (!existAlert)
                            {
                                await AlertRepository.Save(alert);
                            }
                        }

                        // Advertiser and commercial ids are set even when the parameter row or the
                        // other joined ids are missing.
                        aggregatedAdDisplay.IdAdvertiser = externalIds.IdAdvertiser;
                        aggregatedAdDisplay.IdCommercial = externalIds.IdCommercial;

                        if (parameter != null)
                        {
                            // The full computation runs only when bidder, publisher, site format
                            // and site ids are all present. Otherwise the aggregate carries just
                            // the two ids above and the creation date.
                            if (!String.IsNullOrEmpty(externalIds.IdBidder)
                            && !String.IsNullOrEmpty(externalIds.IdPublisher)
                            && !String.IsNullOrEmpty(externalIds.IdSiteFormat)
                            && !String.IsNullOrEmpty(externalIds.IdSite))
                            {
                                aggregatedAdDisplay.IdSite = externalIds.IdSite;
                                aggregatedAdDisplay.IdPublisher = externalIds.IdPublisher;
                                aggregatedAdDisplay.BidderCode = adDisplayBase.BidderCode;
                                aggregatedAdDisplay.Currency = adDisplayBase.Currency;
                                aggregatedAdDisplay.Width = adDisplayBase.Width;
                                aggregatedAdDisplay.Height = adDisplayBase.Height;
                                // Unlike the failed branch, the site format id here comes from the
                                // display itself rather than from the joined ids.
                                aggregatedAdDisplay.IdSiteFormat = adDisplayBase.IdSiteFormat;
                                aggregatedAdDisplay.Mediatype = adDisplayBase.Mediatype;
                                aggregatedAdDisplay.NetRevenue = adDisplayBase.NetRevenue;
                                aggregatedAdDisplay.StatusMessage = adDisplayBase.StatusMessage;

                                aggregatedAdDisplay.BidRequests = bidRequests;
                                aggregatedAdDisplay.Impressions = impressionsNumber;
                                aggregatedAdDisplay.BidFloor = adDisplayBase.BidFloor;
                                aggregatedAdDisplay.IdBidder = externalIds.IdBidder;
                                aggregatedAdDisplay.ECpm = eCPM;
                                aggregatedAdDisplay.TotalCPM = totalCPM;

                                aggregatedAdDisplay.CommissionAdvertiser = 0;
                                aggregatedAdDisplay.CommissionEvlaVo = 0;
                                aggregatedAdDisplay.CommissionCommercial = 0;

                                // Commissions are percentages taken from the joined advertiser,
                                // publisher and commercial margins.
                                aggregatedAdDisplay.CommissionAdvertiser = externalIds.AdvertiserMargePercentage;
                                aggregatedAdDisplay.CommissionEvlaVo = externalIds.PublisherMargePercentage;
                                // A publisher margin of 0 falls back to 25 percent, so the
                                // publisher's share is cut by a quarter unless another margin is
                                // set.
                                if (aggregatedAdDisplay.CommissionEvlaVo == 0)
                                {
                                    aggregatedAdDisplay.CommissionEvlaVo = new decimal(25);
                                }
                                aggregatedAdDisplay.CommissionCommercial = externalIds.CommercialMargePercentage;

                                // The net and revenue fields are computed only when both total and
                                // eCPM are nonzero. Because a nonzero eCPM implies impressions,
                                // the divisions by impressionsNumber below never divide by zero.
                                if (totalCPM != 0 && eCPM != 0)
                                {
                                    // All of external Ids should be not null to be able to calculate fields like CA, CANet, Revenues...


                                    if (adDisplayBase.NetRevenue)
                                    {
                                        // Net bids need no margin removed, so the net values equal
                                        // the gross ones.
                                        aggregatedAdDisplay.ECpmNet = eCPM;
                                        aggregatedAdDisplay.TotalCPMNet = aggregatedAdDisplay.TotalCPM;
                                    }
                                    else if (externalIds.BidderMargePercentage != 0)
                                    {
                                        // Gross bids have the bidder margin removed. For example,
                                        // total 10, margin 20 and 4 impressions give TotalCPMNet 8
                                        // and ECpmNet 2.
                                        aggregatedAdDisplay.ECpmNet = Math.Round(((totalCPM * (1 - (externalIds.BidderMargePercentage / 100))) / impressionsNumber), 22, MidpointRounding.AwayFromZero);
                                        aggregatedAdDisplay.TotalCPMNet = Math.Round((aggregatedAdDisplay.TotalCPM * (1 - (externalIds.BidderMargePercentage / 100))), 22, MidpointRounding.AwayFromZero);
                                    }
                                    else
                                    {
                                        // This branch is reached only for gross bids with no
                                        // bidder margin, the same case that raised the alert
                                        // above, so the net is recorded as 0.
                                        aggregatedAdDisplay.ECpmNet = 0;
                                        aggregatedAdDisplay.TotalCPMNet = 0;
                                    }

                                    // The euro total converts the net total with the stored
                                    // dollar-to-euro rate, while the dollar total is the net total
                                    // itself, rounded.
                                    aggregatedAdDisplay.TotalCPMNetEuros = Math.Round((aggregatedAdDisplay.TotalCPMNet * parameter.DollarToEuroExchangeRate), 22, MidpointRounding.AwayFromZero);
                                    aggregatedAdDisplay.TotalCPMNetDollars = Math.Round((aggregatedAdDisplay.TotalCPMNet), 22, MidpointRounding.AwayFromZero);

                                    // Per-impression net values divide each currency's net total
                                    // by the impression count.
                                    aggregatedAdDisplay.ECpmNetEuros = Math.Round((aggregatedAdDisplay.TotalCPMNetEuros / impressionsNumber), 22, MidpointRounding.AwayFromZero);
                                    aggregatedAdDisplay.ECpmNetDollars = Math.Round((aggregatedAdDisplay.TotalCPMNetDollars / impressionsNumber), 22, MidpointRounding.AwayFromZero);

                                    // The publisher eCPM strips both commissions from the net
                                    // total, one after the other. For example, TotalCPMNet 8,
                                    // CommissionAdvertiser 10, CommissionEvlaVo 25 and 4
                                    // impressions give 8 × 0.9 × 0.75 / 4 = 1.35.
                                    aggregatedAdDisplay.ECpmNetPublisher = Math.Round(((aggregatedAdDisplay.TotalCPMNet * (1 - (aggregatedAdDisplay.CommissionAdvertiser / 100)) * (1 - (aggregatedAdDisplay.CommissionEvlaVo / 100))) / impressionsNumber), 22, MidpointRounding.AwayFromZero);
                                    // The euro and dollar publisher eCPMs apply the same two
                                    // commission cuts to the matching currency's net total.
                                    aggregatedAdDisplay.ECpmNetEurosPublisher = Math.Round(((aggregatedAdDisplay.TotalCPMNetEuros * (1 - (aggregatedAdDisplay.CommissionAdvertiser / 100)) * (1 - (aggregatedAdDisplay.CommissionEvlaVo / 100))) / impressionsNumber), 22, MidpointRounding.AwayFromZero);
                                    aggregatedAdDisplay.ECpmNetDollarsPublisher = Math.Round(((aggregatedAdDisplay.TotalCPMNetDollars * (1 - (aggregatedAdDisplay.CommissionAdvertiser / 100)) * (1 - (aggregatedAdDisplay.CommissionEvlaVo / 100))) / impressionsNumber), 22, MidpointRounding.AwayFromZero);

                                    // Turnover divides the gross totalCPM by 1000, since CPM
                                    // prices a thousand impressions. It uses the gross total even
                                    // when a bidder margin was removed above; for example, total 8
                                    // gives 0.008.
                                    var CA = (Math.Round((totalCPM / 1000), 22, MidpointRounding.AwayFromZero));
                                    aggregatedAdDisplay.CADollars = CA;
                                    aggregatedAdDisplay.CAEuros = Math.Round((CA * parameter.DollarToEuroExchangeRate), 22, MidpointRounding.AwayFromZero);

                                    // The advertiser share comes off the turnover first. For
                                    // example, CADollars 0.008 with a 10 percent commission gives
                                    // 0.0008, leaving CANetDollars 0.0072.
                                    if (aggregatedAdDisplay.CommissionAdvertiser == 0)
                                    {
                                        aggregatedAdDisplay.AdvertiserRevenuNetEuros = 0;
                                        aggregatedAdDisplay.AdvertiserRevenuNetDollars = 0;
                                    }
                                    else
                                    {
                                        aggregatedAdDisplay.AdvertiserRevenuNetEuros = Math.Round((aggregatedAdDisplay.CAEuros * (aggregatedAdDisplay.CommissionAdvertiser / 100)), 22, MidpointRounding.AwayFromZero);
                                        aggregatedAdDisplay.AdvertiserRevenuNetDollars = Math.Round((aggregatedAdDisplay.CADollars * (aggregatedAdDisplay.CommissionAdvertiser / 100)), 22, MidpointRounding.AwayFromZero);
                                    }

                                    aggregatedAdDisplay.CANetEuros = aggregatedAdDisplay.CAEuros - aggregatedAdDisplay.AdvertiserRevenuNetEuros;
                                    aggregatedAdDisplay.CANetDollars = aggregatedAdDisplay.CADollars - aggregatedAdDisplay.AdvertiserRevenuNetDollars;

                                    // The platform share is then taken from what remains.
                                    // Continuing the example, 25 percent of 0.0072 is 0.0018,
                                    // leaving 0.0054 for the publisher.
                                    aggregatedAdDisplay.EvlaVoRevenuNetEuros = Math.Round((aggregatedAdDisplay.CANetEuros * (aggregatedAdDisplay.CommissionEvlaVo / 100)), 22, MidpointRounding.AwayFromZero);
                                    aggregatedAdDisplay.EvlaVoRevenuNetDollars = Math.Round((aggregatedAdDisplay.CANetDollars * (aggregatedAdDisplay.CommissionEvlaVo / 100)), 22, MidpointRounding.AwayFromZero);

                                    aggregatedAdDisplay.PublisherRevenuNetEuros = aggregatedAdDisplay.CANetEuros - aggregatedAdDisplay.EvlaVoRevenuNetEuros;
                                    aggregatedAdDisplay.PublisherRevenuNetDollars = aggregatedAdDisplay.CANetDollars - aggregatedAdDisplay.EvlaVoRevenuNetDollars;

                                    // The commercial share is a percentage of the publisher's
                                    // revenue rather than of turnover. Continuing the example, 10
                                    // percent of 0.0054 gives 0.00054.
                                    if (aggregatedAdDisplay.CommissionCommercial == 0)
                                    {
                                        aggregatedAdDisplay.CommercialRevenuNetEuros = 0;
                                        aggregatedAdDisplay.CommercialRevenuNetDollars = 0;
                                    }
                                    else
                                    {
                                        aggregatedAdDisplay.CommercialRevenuNetEuros = Math.Round(aggregatedAdDisplay.PublisherRevenuNetEuros * (aggregatedAdDisplay.CommissionCommercial / 100), 22, MidpointRounding.AwayFromZero);
                                        aggregatedAdDisplay.CommercialRevenuNetDollars = Math.Round(aggregatedAdDisplay.PublisherRevenuNetDollars * (aggregatedAdDisplay.CommissionCommercial / 100), 22, MidpointRounding.AwayFromZero);
                                    }
                                }
                                else
                                {
                                    // With no CPM or no impressions, every derived net and revenue
                                    // field is set explicitly to 0 instead of being left at its
                                    // default.
                                    aggregatedAdDisplay.ECpmNet = 0;
                                    aggregatedAdDisplay.TotalCPMNet = 0;
                                    aggregatedAdDisplay.ECpmNetEuros = 0;
                                    aggregatedAdDisplay.ECpmNetDollars = 0;
                                    aggregatedAdDisplay.TotalCPMNetEuros = 0;
                                    aggregatedAdDisplay.TotalCPMNetDollars = 0;
                                    aggregatedAdDisplay.ECpmNetPublisher = 0;
                                    aggregatedAdDisplay.ECpmNetEurosPublisher = 0;
                                    aggregatedAdDisplay.ECpmNetDollarsPublisher = 0;
                                    aggregatedAdDisplay.CAEuros = 0;
                                    aggregatedAdDisplay.CADollars = 0;
                                    aggregatedAdDisplay.AdvertiserRevenuNetEuros = 0;
                                    aggregatedAdDisplay.AdvertiserRevenuNetDollars = 0;
                                    aggregatedAdDisplay.CANetEuros = 0;
                                    aggregatedAdDisplay.CANetDollars = 0;
                                    aggregatedAdDisplay.EvlaVoRevenuNetEuros = 0;
                                    aggregatedAdDisplay.EvlaVoRevenuNetDollars = 0;
                                    aggregatedAdDisplay.PublisherRevenuNetEuros = 0;
                                    aggregatedAdDisplay.PublisherRevenuNetDollars = 0;
                                    aggregatedAdDisplay.CommercialRevenuNetEuros = 0;
                                    aggregatedAdDisplay.CommercialRevenuNetDollars = 0;
                                }
                            }
                        }
                    }
                    // The creation date is truncated to the hour of the group's first display. For
                    // example, 14:37:12 on a day becomes 14:00:00 on that same day.
                    aggregatedAdDisplay.CreationDate = adDisplays.FirstOrDefault().CreationDate.Date;
                    aggregatedAdDisplay.CreationDate = aggregatedAdDisplay.CreationDate.AddHours(adDisplays.FirstOrDefault().CreationDate.Hour);
                    // The Id is generated here in memory, before anything is saved, so the
                    // displays can be linked to it ahead of the bulk create.
                    aggregatedAdDisplay.Id = (Guid.NewGuid()).ToString();
                    aggregatedAdDisplays.Add(aggregatedAdDisplay);

                    if (!String.IsNullOrEmpty(aggregatedAdDisplay.Id))
                    {
                        // Each display in the group is flagged archived and pointed at its new
                        // aggregate, and is only written back in the bulk update at the end.
                        foreach (AdDisplay ad in adDisplays)
                        {
                            ad.Archived = true;
                            ad.IdAggregatedAdDisplay = aggregatedAdDisplay.Id;
                            adDisplaysToArchive.Add(ad);
                        }
                    }
                    else
                    {
                        throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                    }
                }
            }

            // Aggregates are inserted in one batch before the displays that reference them are
            // updated. Alerts were already saved during the loop, independent of these two writes.
            await AggregatedAdDisplayRepository.CreateRange(aggregatedAdDisplays);

            // Persists the archived flag and aggregate link for every display collected above.
            await AdDisplayRepository.UpdateRange(adDisplaysToArchive);

            return true;
        }
    }
}
