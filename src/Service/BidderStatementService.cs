/*
 * Builds daily bidder statements that set a bidder's reported revenue and impressions beside
 * figures summed from stored display statistics, and offers plain CRUD over them. The DTO-level
 * CRUD methods check existence and send every write through the private Save, which maps to the
 * entity and back. The spreadsheet imports read the first sheet of an Excel reader row by row. For
 * each row they look up or create a statement for the day, and for two of them also the site, then
 * fill the bidder figures, recompute the percentage gaps with CalculDifference, and write all
 * creations and then all updates in two batch calls. GenerateBidderStatementsForADay does the same
 * for every bidder and site pair, using rows from the statistics service, and the first Parameter
 * row supplies the exchange rates.
 */
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using RequestAdministrator = Biding.Database.DTO.BidderStatementDTO.Request.Administrator;
using ResultAdministrator = Biding.Database.DTO.BidderStatementDTO.Result.Administrator;
using Biding.Database.Models;
using Biding.Database.Repository;
using AutoMapper;
using ExcelDataReader;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Net;

namespace Biding.Database.Service
{
    /// <summary>
    /// Bad input and failed writes are reported as ServiceException carrying an error code and an
    /// HTTP status number, while lookups that find nothing return null instead of throwing.
    /// </summary>
    public class BidderStatementService : IBidderStatementService
    {
        /// <summary>
        /// Data access for the statements themselves: existence checks, lookups by bidder, site and
        /// day, and the batch CreateRange and UpdateRange writes.
        /// </summary>
        private readonly IBidderStatementRepository BidderStatementRepository;
        /// <summary>
        /// Only its first row is read, for the dollar-to-euro rate in the imports and the
        /// euro-to-dollar rate in daily generation.
        /// </summary>
        private readonly IParameterRepository ParameterRepository;
        /// <summary>
        /// Source of the day's display statistics, whose sums become the EvlaVo and publisher
        /// figures of a statement.
        /// </summary>
        private readonly IDisplayStatRepository DisplayStatRepository;
        private readonly IBidderRepository BidderRepository;
        private readonly ICompanyRepository CompanyRepository;
        /// <summary>
        /// Supplies the per-partner, per-URL daily rows that FillWithGarraVoDataForADay merges and
        /// matches.
        /// </summary>
        private readonly IGarraVoStatisticsService GarraVoStatisticsService;
        /// <summary>
        /// Resolves a spreadsheet domain to a Site in the per-site imports and lists every site for
        /// daily generation.
        /// </summary>
        private readonly ISiteRepository SiteRepository;
        /// <summary>
        /// Converts between the request and result DTOs and the BidderStatement entity in Save,
        /// Get, GetAll and GetByFilter.
        /// </summary>
        private readonly IMapper Mapper;

        /// <summary>
        /// All collaborators arrive by injection and are stored as given; none of them is checked
        /// for null here.
        /// </summary>
        public BidderStatementService(IBidderStatementRepository bidderStatementRepository,
            IParameterRepository parameterRepository,
            IDisplayStatRepository displayStatRepository,
            IBidderRepository bidderRepository,
            ICompanyRepository companyRepository,
            IGarraVoStatisticsService garraVoStatisticsService,
            ISiteRepository siteRepository,
            IMapper mapper)
        {
            BidderStatementRepository = bidderStatementRepository;
            ParameterRepository = parameterRepository;
            DisplayStatRepository = displayStatRepository;
            BidderRepository = bidderRepository;
            CompanyRepository = companyRepository;
            GarraVoStatisticsService = garraVoStatisticsService;
            SiteRepository = siteRepository;
            Mapper = mapper;
        }

        /// <summary>
        /// Shared write path for Create and Update: it maps the request to an entity, passes it to
        /// the repository Save, and maps the stored entity back to a result. Existence is checked
        /// by the callers before this runs. A null request raises PARAMETER_NULL with 400, and a
        /// null return from the repository raises SAVE_FAILED with 500.
        /// </summary>
        private async Task<ResultAdministrator> Save(RequestAdministrator bidderStatementDTO)
        {
            if (bidderStatementDTO != null)
            {
                BidderStatement bidderStatement = Mapper.Map<BidderStatement>(bidderStatementDTO);
                bidderStatement = await BidderStatementRepository.Save(bidderStatement);
                if (bidderStatement != null)
                {
                    return Mapper.Map<ResultAdministrator>(bidderStatement);
                }
                throw new ServiceException(ErrorCodes.SAVE_FAILED, (int)HttpStatusCode.InternalServerError);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, (int)HttpStatusCode.BadRequest);
        }

        #region CRUD
        /// <summary>
        /// Rejects an id that already exists with ALREADY_EXIST before saving, so Create never
        /// overwrites a stored statement through this path. The null check on the Save result
        /// repeats the outcome that Save already reports for a null repository result.
        /// </summary>
        public async Task<ResultAdministrator> Create(RequestAdministrator bidderStatementDTO)
        {
            if (bidderStatementDTO != null)
            {
                if (BidderStatementRepository.Exist(bidderStatementDTO.Id))
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, (int)HttpStatusCode.BadRequest);

                ResultAdministrator bidderStatementDTOResult = await Save(bidderStatementDTO);
                if (bidderStatementDTOResult != null)
                    return bidderStatementDTOResult;
                else
                    throw new ServiceException(ErrorCodes.SAVE_FAILED, (int)HttpStatusCode.InternalServerError);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, (int)HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Mirror of Create: the id must already exist, otherwise NOT_FOUND is raised, with status
        /// 400 rather than 404.
        /// </summary>
        public async Task<ResultAdministrator> Update(RequestAdministrator bidderStatementDTO)
        {
            if (bidderStatementDTO != null)
            {
                if (!BidderStatementRepository.Exist(bidderStatementDTO.Id))
                    throw new ServiceException(ErrorCodes.NOT_FOUND, (int)HttpStatusCode.BadRequest);

                return await Save(bidderStatementDTO);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, (int)HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Validates in two steps, first an empty id (ID_IS_EMPTY) and then existence (NOT_FOUND,
        /// status 400), so the repository delete is only reached for an id that Exist reports as
        /// present.
        /// </summary>
        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, (int)HttpStatusCode.BadRequest);

            if (!BidderStatementRepository.Exist(id))
                throw new ServiceException(ErrorCodes.NOT_FOUND, (int)HttpStatusCode.BadRequest);

            await BidderStatementRepository.Delete(id);
        }

        /// <summary>
        /// Unlike Delete, a well-formed id that matches nothing is not an error here: the method
        /// returns null and leaves absence to the caller. Only a null or empty id throws.
        /// </summary>
        public async Task<ResultAdministrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, (int)HttpStatusCode.BadRequest);

            BidderStatement bidderStatement = await BidderStatementRepository.GetById(id);

            if (bidderStatement != null)
                return Mapper.Map<ResultAdministrator>(bidderStatement);

            return null;
        }

        /// <summary>
        /// Passes null through when the repository returns null, so callers must handle null as
        /// well as an empty list.
        /// </summary>
        public async Task<List<ResultAdministrator>> GetAll()
        {
            List<BidderStatement> bidderStatements = await BidderStatementRepository.GetAll();
            if (bidderStatements != null)
                return Mapper.Map<List<ResultAdministrator>>(bidderStatements);

            return null;
        }
        #endregion CRUD

        #region Methods
        /// <summary>
        /// The filter goes to the repository untouched; this method only maps the entities and,
        /// like GetAll, returns null rather than an empty list when the repository yields null.
        /// </summary>
        public async Task<List<ResultAdministrator>> GetByFilter(BidderStatementFilter filter)
        {
            List<BidderStatement> entities = await BidderStatementRepository.GetByFilter(filter);

            if (entities != null)
                return Mapper.Map<List<ResultAdministrator>>(entities);

            return null;
        }

        /// <summary>
        /// Copies one merged statistics row into the statement only when three exact,
        /// case-sensitive string matches all hold: the bidder's PrebidName equals the mapping's
        /// prebid name, the row's Partner equals the mapping's partner name, and the site's Domain
        /// equals the row's Url. On a match the euro total and the views replace the bidder figures
        /// and the dollar amount is derived from them. Otherwise the statement comes back
        /// unchanged. The statement is changed in place, so callers may ignore the returned
        /// reference.
        /// </summary>
        private async Task<BidderStatement> FillGarraVoDataForABidderAndSiteStatement(BidderStatement bidderStatement,
            GarraVoStatisticsDTO garraVoStatistic, Bidder bidder, Site site, decimal euroToDollarExchangeRate,
            string bidderPrebidName, string garraVoBidderName)
        {
            if (bidder.PrebidName == bidderPrebidName && garraVoStatistic.Partner == garraVoBidderName && site.Domain == garraVoStatistic.Url)
            {
                bidderStatement.BidderCANetEuros = garraVoStatistic.Total;
                bidderStatement.BidderImpressions = garraVoStatistic.Views;
                // The euro total is converted with the rate passed in and rounded to two places,
                // halves away from zero; a total of 120.50 at a rate of 1.10 becomes 132.55.
                bidderStatement.BidderCANetDollars = Math.Round(bidderStatement.BidderCANetEuros * euroToDollarExchangeRate, 2, MidpointRounding.AwayFromZero);
            }

            return bidderStatement;
        }

        /// <summary>
        /// Merges the day's statistics rows, tries each one against the fixed prebid-to-partner
        /// mapping for this bidder and site, then recomputes the percentage gaps. Each prebid name
        /// and each partner name appears once in the mapping, and grouping leaves one row per
        /// partner and URL, so at most one row writes to the statement. With a null or empty
        /// statistics list nothing is touched, not even the gaps, and the statement keeps the
        /// bidder figures and differences it already had.
        /// </summary>
        private async Task<BidderStatement> FillWithGarraVoDataForADay(BidderStatement bidderStatement,
            Bidder bidder, Site site, decimal euroToDollarExchangeRate, List<GarraVoStatisticsDTO> garraVoStatisticsResult)
        {
            if (garraVoStatisticsResult != null && garraVoStatisticsResult.Any())
            {
                // Rows are merged per (Partner, Url) pair, summing Total and Views, so that
                // several rows for one partner and domain on the same day become a single figure.
                // The partner name is trimmed because the comparison with the mapping names below
                // is an exact, case-sensitive string equality.
                // The Date is taken from the first row of the group. The descriptive text fields
                // are blanked because nothing below reads them.
                var garraVoStatistics = garraVoStatisticsResult
                .GroupBy(st => new { Partner = st.Partner?.Trim(), st.Url })
                .Select(st => new GarraVoStatisticsDTO()
                {
                    Date = st.First().Date,
                    Format = "",
                    Partner = st.Key.Partner,
                    SiteId = "",
                    Total = st.Sum(a => a.Total),
                    Url = st.Key.Url,
                    Views = st.Sum(b => b.Views),
                    VisibilityAppnexus = "",
                    VisibilityGoogle = ""
                });

                // Each merged row is tested against every pair in the mapping below, and only the
                // pair matching this bidder, partner and domain writes to the statement.
                foreach (GarraVoStatisticsDTO garraVoStatistic in garraVoStatistics)
                {
                    // In each call the first string is compared with bidder.PrebidName and the
                    // second with the merged row's Partner; adding a partner means adding one more
                    // call, with both spellings matching their sources exactly.
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "appnexus", "Xandr");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "ix", "Index");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "openx", "OpenX");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "richaudience", "RichAudience");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "between", "Between Exchange");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "adagio", "Adagio");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "adyoulike", "Adyoulike");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "eplanning", "E-Planning");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "sovrn", "Sovrn");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "smilewanted", "Smile Wanted");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "oftmedia", "152 Media");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "outbrain", "Zemanta");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "otm", "Otm");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "adriver", "Adriver");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "adform", "Adform");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "teads", "Teads");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "roix", "RoiX");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "adtelligent", "Adtelligent");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "adpone", "Adpone");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "emx_digital", "Emx Digital");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "rtbhouse", "Rtbhouse");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "nobid", "Nobid");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "rubicon", "Rubicon");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "seedtag", "Seedtag");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "onetag", "One Tag");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "triplelift", "Triplelift");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "smartadserver", "Smart RTB+");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "sharethrough", "Sharethrough");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "blueroostermedia", "Blueroostermedia");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "improvedigital", "Improve");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "criteo", "Criteo");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "amx", "Adaptmx");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "yahoossp", "Yahoo");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "missena", "Missena");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "vidoomy", "Vidoomy");
                    // Here the prebid name has a capital A while the partner name is all lower
                    // case; both comparisons are exact, so each must match its source letter for
                    // letter.
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "33Across", "33across");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "gumgum", "Gumgum");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "goodad", "Gingerad");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "operaads", "Opera");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "ogury", "Ogury");
                    await FillGarraVoDataForABidderAndSiteStatement(bidderStatement, garraVoStatistic, bidder, site, euroToDollarExchangeRate, "rise", "Rise");
                }

                // Runs whenever the statistics list had rows, even when no mapping pair matched.
                // The gaps are then computed from the bidder figures the statement already held,
                // such as values loaded from a stored record.
                await CalculDifference(bidderStatement);
            }

            return bidderStatement;
        }

        /// <summary>
        /// Sets CANetDifference and ImpressionsDifference to the gap between the bidder figure and
        /// the EvlaVo figure, as a percentage of the bidder figure rounded to two places. When the
        /// bidder figure is zero or less but the EvlaVo figure is positive, the gap is fixed at
        /// -100. When both are zero or less, the field is left as it was. The statement is changed
        /// in place.
        /// </summary>
        private async Task<BidderStatement> CalculDifference(BidderStatement bidderStatement)
		{
            if (bidderStatement.BidderCANetEuros > 0)
            {
                // Worked example: bidder 200.00 euros and EvlaVo 150.00 give (200 - 150) / 200 *
                // 100 = 25.00, while EvlaVo 250.00 would give -25.00, so a negative gap means the
                // EvlaVo side counted more.
                bidderStatement.CANetDifference = Math.Round(((bidderStatement.BidderCANetEuros - bidderStatement.EvlaVoCANetEuros) / bidderStatement.BidderCANetEuros) * 100, 2, MidpointRounding.AwayFromZero);
            }
            else if (bidderStatement.EvlaVoCANetEuros > 0)
            {
                // This branch avoids dividing by a zero bidder figure; a bidder reporting nothing
                // while EvlaVo shows revenue is recorded as the fixed value -100.
                bidderStatement.CANetDifference = -100;
            }

            if (bidderStatement.BidderImpressions > 0)
            {
                // The difference is cast to decimal before dividing, so the result keeps its
                // fraction: 1000 bidder impressions against 997 give 3 / 1000 * 100 = 0.30.
                bidderStatement.ImpressionsDifference = Math.Round((decimal)(bidderStatement.BidderImpressions - bidderStatement.EvlaVoImpressions) / bidderStatement.BidderImpressions * 100, 2, MidpointRounding.AwayFromZero);
            }
            else if (bidderStatement.EvlaVoImpressions > 0)
            {
                bidderStatement.ImpressionsDifference = -100;
            }

            return bidderStatement;
        }

        /// <summary>
        /// Imports one bidder's daily totals from the first sheet of a spreadsheet, one statement
        /// per day with no site. Each data row is matched to a stored statement by bidder and day.
        /// A match only has its bidder figures and gaps refreshed, while a new statement also gets
        /// names, the advertiser and EvlaVo sums from that day's display statistics. Returns true
        /// whenever no exception is thrown, including when the workbook has no sheet.
        /// </summary>
        public async Task<bool> ImportYahooDatas(IExcelDataReader excelDataReader)
        {
            DataSet dsexcelRecords = new DataSet();
            List<BidderStatement> bidderStatementsToCreate = new List<BidderStatement>();
            List<BidderStatement> bidderStatementsToUpdate = new List<BidderStatement>();
            List<Parameter> parameterList = await ParameterRepository.GetAll();
            // Only the first Parameter row is used; its DollarToEuroExchangeRate converts the
            // dollar amount of every row.
            Parameter parameter = parameterList.FirstOrDefault();
            // The whole workbook is loaded into memory and the reader is closed before any row is
            // processed, so the reader is finished once this returns.
            dsexcelRecords = excelDataReader.AsDataSet();
            excelDataReader.Close();
            // Every statement handled here belongs to this fixed bidder id. Its company gives
            // BidderName, and the loaded Bidder gives the key for lookups and the advertiser.
            string idBidderYahoo = "e138f983-71cb-467b-be36-cefc750f0fee";
            Company bidderCompany = await CompanyRepository.GetByBidderId(idBidderYahoo);
            Bidder bidder = await BidderRepository.GetById(idBidderYahoo);

            if (dsexcelRecords != null && dsexcelRecords.Tables.Count > 0)
            {
                DataTable dtYahoo = dsexcelRecords.Tables[0];
                // Starts at row 1 and stops before the last row, so row 0 and the final row of the
                // sheet are never imported. Column 0 holds the day, column 2 the impressions and
                // column 3 the dollar revenue; column 1 is not read here.
                for (int j = 1; j < dtYahoo.Rows.Count - 1; j++)
                {
                    DateTime day = Convert.ToDateTime(dtYahoo.Rows[j][0]);
                    // The lookup is by bidder and day only, without a site.
                    BidderStatement bidderStatement = await BidderStatementRepository.GetByIdBidderAndDay(bidder.Id, day);
                    bool createMode = false;

                    // No stored statement exists for this bidder and day, so a new one is built
                    // and given the fields that are set only once.
                    if (bidderStatement == null)
                    {
                        createMode = true;
                        bidderStatement = new BidderStatement();
                        AggregatedAdDisplayFilter displayStatFilter = new AggregatedAdDisplayFilter()
                        {
                            BeginDateTime = day,
                            EndDateTime = day,
                            GroupByBidder = true
                        };
                        // The filter groups the day's statistics by bidder, and the rows are then
                        // narrowed in memory to this bidder. EvlaVo sums are taken only for a new
                        // statement, so re-importing a day never refreshes them.
                        List<DisplayStat> displayStatList = (await DisplayStatRepository.GetByFilter(displayStatFilter))?.Where(st => st.IdBidder == bidder.Id).ToList();
                        bidderStatement.BidderName = bidderCompany.Name;
                        bidderStatement.IdBidder = idBidderYahoo;

                        // The advertiser is looked up only when the bidder has an advertiser id;
                        // otherwise IdAdvertiser and AdvertiserName stay unset on the new
                        // statement.
                        if (!string.IsNullOrEmpty(bidder.IdAdvertiser))
                        {
                            Company adverisserCompany = await CompanyRepository.GetByAdvertiserId(bidder.IdAdvertiser);
                            bidderStatement.IdAdvertiser = bidder.IdAdvertiser;
                            bidderStatement.AdvertiserName = adverisserCompany.Name;
                        }

                        if (displayStatList.Any())
                        {
                            bidderStatement.EvlaVoCANetDollars = Math.Round(displayStatList.Sum(ds => ds.CANetDollars), 2, MidpointRounding.AwayFromZero);
                            bidderStatement.EvlaVoCANetEuros = Math.Round(displayStatList.Sum(ds => ds.CANetEuros), 2, MidpointRounding.AwayFromZero);
                            bidderStatement.EvlaVoRevenuNetDollars = Math.Round(displayStatList.Sum(ds => ds.EvlaVoRevenuNetDollars), 2, MidpointRounding.AwayFromZero);
                            bidderStatement.EvlaVoRevenuNetEuros = Math.Round(displayStatList.Sum(ds => ds.EvlaVoRevenuNetEuros), 2, MidpointRounding.AwayFromZero);
                            // Impressions are summed without rounding, while each money sum is
                            // rounded to two places with halves away from zero, so a sum of 10.005
                            // is stored as 10.01.
                            bidderStatement.EvlaVoImpressions = displayStatList.Sum(ds => ds.Impressions);
                            bidderStatement.PublisherRevenuNetDollars = Math.Round(displayStatList.Sum(ds => ds.PublisherRevenuNetDollars), 2, MidpointRounding.AwayFromZero);
                            bidderStatement.PublisherRevenuNetEuros = Math.Round(displayStatList.Sum(ds => ds.PublisherRevenuNetEuros), 2, MidpointRounding.AwayFromZero);
                        }
                    }

                    bidderStatement.Day = bidderStatement.Day = day.Date;
                    // Bidder figures are overwritten on both new and stored statements, so
                    // importing the same day again replaces the earlier spreadsheet values.
                    bidderStatement.BidderImpressions = Convert.ToInt32(dtYahoo.Rows[j][2]);
                    bidderStatement.BidderCANetDollars = Convert.ToDecimal(dtYahoo.Rows[j][3]);
                    // Euros are derived from the sheet's dollars: 100.00 dollars at a rate of 0.92
                    // gives 92.00.
                    bidderStatement.BidderCANetEuros = Math.Round(bidderStatement.BidderCANetDollars * parameter.DollarToEuroExchangeRate, 2, MidpointRounding.AwayFromZero);
                    // Gaps are recomputed after the bidder figures are set, against EvlaVo figures
                    // that were either just summed or kept from the stored statement.
                    await CalculDifference(bidderStatement);

                    // The create flag set above sends the statement to the matching batch list.
                    if (createMode)
                    {
                        bidderStatementsToCreate.Add(bidderStatement);
                    }
                    else
                    {
                        bidderStatementsToUpdate.Add(bidderStatement);
                    }
                }

                // Writes happen only after every row is processed, creations before updates, each
                // as one batch; an exception while reading rows means neither batch call is
                // reached.
                if (bidderStatementsToCreate.Count() > 0)
                {
                    await BidderStatementRepository.CreateRange(bidderStatementsToCreate);
                }

                if (bidderStatementsToUpdate.Count() > 0)
                {
                    await BidderStatementRepository.UpdateRange(bidderStatementsToUpdate);
                }
            }

            return true;
        }

        /// <summary>
        /// Per-site form of the first import: each row names a domain, which is resolved to a Site,
        /// and statements are keyed by bidder, site and day. Rows with an empty domain, or a domain
        /// that resolves to no site, are skipped without notice. Column 0 holds the day, column 1
        /// the domain, column 3 the impressions and column 4 the dollar revenue, while column 2 is
        /// not read.
        /// </summary>
        public async Task<bool> ImportYahooDatasV2(IExcelDataReader excelDataReader)
        {
            DataSet dsexcelRecords = new DataSet();
            List<BidderStatement> bidderStatementsToCreate = new List<BidderStatement>();
            List<BidderStatement> bidderStatementsToUpdate = new List<BidderStatement>();
            List<Parameter> parameterList = await ParameterRepository.GetAll();
            Parameter parameter = parameterList.FirstOrDefault();
            dsexcelRecords = excelDataReader.AsDataSet();
            excelDataReader.Close();
            string idBidderYahoo = "e138f983-71cb-467b-be36-cefc750f0fee";
            Company bidderCompany = await CompanyRepository.GetByBidderId(idBidderYahoo);
            Bidder bidder = await BidderRepository.GetById(idBidderYahoo);

            if (dsexcelRecords != null && dsexcelRecords.Tables.Count > 0)
            {
                DataTable dtYahoo = dsexcelRecords.Tables[0];
                // Same row window as the first import: row 0 and the last row are left out.
                for (int j = 1; j < dtYahoo.Rows.Count - 1; j++)
                {
                    DateTime day = Convert.ToDateTime(dtYahoo.Rows[j][0]);
                    // The domain is read from column 1 as text; an empty cell yields an empty or
                    // null string, and the check below skips both.
                    string siteDomain = Convert.ToString(dtYahoo.Rows[j][1]);
                    if (!string.IsNullOrEmpty(siteDomain))
                    {
                        // The sheet's domain is resolved by a partial match, so the cell need not
                        // equal Site.Domain exactly; which site is returned when several match is
                        // decided by the repository.
                        Site site = await SiteRepository.GetByPartialDomainName(siteDomain);
                        if (site != null)
                        {
                            BidderStatement bidderStatement = await BidderStatementRepository.GetByIdBidderAndIdSiteAndDay(bidder.Id, site.Id, day);
                            bool createMode = false;

                            if (bidderStatement == null)
                            {
                                createMode = true;
                                bidderStatement = new BidderStatement();
                                AggregatedAdDisplayFilter displayStatFilter = new AggregatedAdDisplayFilter()
                                {
                                    BeginDateTime = day,
                                    EndDateTime = day,
                                    GroupByBidder = true,
                                    GroupBySite = true
                                };
                                // The day's statistics are grouped by bidder and site and then
                                // narrowed in memory to this bidder and this site, so the EvlaVo
                                // sums cover only that pair.
                                List<DisplayStat> displayStatList = (await DisplayStatRepository.GetByFilter(displayStatFilter))?.Where(st => st.IdBidder == bidder.Id)?.Where(st => st.IdSite == site.Id)?.ToList();
                                bidderStatement.BidderName = bidderCompany.Name;
                                bidderStatement.IdBidder = idBidderYahoo;
                                // Site id and name are set only on creation; a stored statement
                                // keeps the site fields it already had.
                                bidderStatement.IdSite = site.Id;
                                bidderStatement.SiteName = site.Name;

                                if (!string.IsNullOrEmpty(bidder.IdAdvertiser))
                                {
                                    Company adverisserCompany = await CompanyRepository.GetByAdvertiserId(bidder.IdAdvertiser);
                                    bidderStatement.IdAdvertiser = bidder.IdAdvertiser;
                                    bidderStatement.AdvertiserName = adverisserCompany.Name;
                                }

                                if (displayStatList.Any())
                                {
                                    bidderStatement.EvlaVoCANetDollars = Math.Round(displayStatList.Sum(ds => ds.CANetDollars), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.EvlaVoCANetEuros = Math.Round(displayStatList.Sum(ds => ds.CANetEuros), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.EvlaVoRevenuNetDollars = Math.Round(displayStatList.Sum(ds => ds.EvlaVoRevenuNetDollars), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.EvlaVoRevenuNetEuros = Math.Round(displayStatList.Sum(ds => ds.EvlaVoRevenuNetEuros), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.EvlaVoImpressions = displayStatList.Sum(ds => ds.Impressions);
                                    bidderStatement.PublisherRevenuNetDollars = Math.Round(displayStatList.Sum(ds => ds.PublisherRevenuNetDollars), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.PublisherRevenuNetEuros = Math.Round(displayStatList.Sum(ds => ds.PublisherRevenuNetEuros), 2, MidpointRounding.AwayFromZero);
                                }
                            }

                            bidderStatement.Day = bidderStatement.Day = day.Date;
                            // Impressions and dollars sit one column further right than in the
                            // first import, because column 1 now holds the domain.
                            bidderStatement.BidderImpressions = Convert.ToInt32(dtYahoo.Rows[j][3]);
                            bidderStatement.BidderCANetDollars = Convert.ToDecimal(dtYahoo.Rows[j][4]);
                            bidderStatement.BidderCANetEuros = Math.Round(bidderStatement.BidderCANetDollars * parameter.DollarToEuroExchangeRate, 2, MidpointRounding.AwayFromZero);
                            await CalculDifference(bidderStatement);

                            if (createMode)
                            {
                                bidderStatementsToCreate.Add(bidderStatement);
                            }
                            else
                            {
                                bidderStatementsToUpdate.Add(bidderStatement);
                            }
                        }
                    }
                }

                // Creations and then updates are sent after the loop, each as one batch, as in the
                // other imports.
                if (bidderStatementsToCreate.Count() > 0)
                {
                    await BidderStatementRepository.CreateRange(bidderStatementsToCreate);
                }

                if (bidderStatementsToUpdate.Count() > 0)
                {
                    await BidderStatementRepository.UpdateRange(bidderStatementsToUpdate);
                }
            }

            return true;
        }

        /// <summary>
        /// Same per-site flow as the second import, for another fixed bidder id but with a tighter
        /// column layout: column 0 the day, column 1 the domain, column 2 the impressions and
        /// column 3 the dollar revenue.
        /// </summary>
        public async Task<bool> ImportRubiconDatas(IExcelDataReader excelDataReader)
        {
            DataSet dsexcelRecords = new DataSet();
            List<BidderStatement> bidderStatementsToCreate = new List<BidderStatement>();
            List<BidderStatement> bidderStatementsToUpdate = new List<BidderStatement>();
            List<Parameter> parameterList = await ParameterRepository.GetAll();
            Parameter parameter = parameterList.FirstOrDefault();
            dsexcelRecords = excelDataReader.AsDataSet();
            excelDataReader.Close();
            // Fixed bidder id for every statement this import touches; the company and bidder
            // loaded from it supply names, lookups and the advertiser.
            string idBidderRubicon = "49e08d46-ec18-4915-863c-ab9db7de5f25";
            Company bidderCompany = await CompanyRepository.GetByBidderId(idBidderRubicon);
            Bidder bidder = await BidderRepository.GetById(idBidderRubicon);

            if (dsexcelRecords != null && dsexcelRecords.Tables.Count > 0)
            {
                DataTable dtRubicon = dsexcelRecords.Tables[0];
                // Row 0 and the last row are excluded, as in the other imports.
                for (int j = 1; j < dtRubicon.Rows.Count - 1; j++)
                {
                    DateTime day = Convert.ToDateTime(dtRubicon.Rows[j][0]);
                    string siteDomain = Convert.ToString(dtRubicon.Rows[j][1]);
                    if (!string.IsNullOrEmpty(siteDomain))
                    {
                        Site site = await SiteRepository.GetByPartialDomainName(siteDomain);
                        if (site != null)
                        {
                            BidderStatement bidderStatement = await BidderStatementRepository.GetByIdBidderAndIdSiteAndDay(bidder.Id, site.Id, day);
                            bool createMode = false;

                            if (bidderStatement == null)
                            {
                                createMode = true;
                                bidderStatement = new BidderStatement();
                                AggregatedAdDisplayFilter displayStatFilter = new AggregatedAdDisplayFilter()
                                {
                                    BeginDateTime = day,
                                    EndDateTime = day,
                                    GroupByBidder = true,
                                    GroupBySite = true
                                };
                                List<DisplayStat> displayStatList = (await DisplayStatRepository.GetByFilter(displayStatFilter))?.Where(st => st.IdBidder == bidder.Id)?.Where(st => st.IdSite == site.Id)?.ToList();
                                bidderStatement.BidderName = bidderCompany.Name;
                                bidderStatement.IdBidder = idBidderRubicon;
                                bidderStatement.IdSite = site.Id;
                                bidderStatement.SiteName = site.Name;

                                if (!string.IsNullOrEmpty(bidder.IdAdvertiser))
                                {
                                    Company adverisserCompany = await CompanyRepository.GetByAdvertiserId(bidder.IdAdvertiser);
                                    bidderStatement.IdAdvertiser = bidder.IdAdvertiser;
                                    bidderStatement.AdvertiserName = adverisserCompany.Name;
                                }

                                if (displayStatList.Any())
                                {
                                    bidderStatement.EvlaVoCANetDollars = Math.Round(displayStatList.Sum(ds => ds.CANetDollars), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.EvlaVoCANetEuros = Math.Round(displayStatList.Sum(ds => ds.CANetEuros), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.EvlaVoRevenuNetDollars = Math.Round(displayStatList.Sum(ds => ds.EvlaVoRevenuNetDollars), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.EvlaVoRevenuNetEuros = Math.Round(displayStatList.Sum(ds => ds.EvlaVoRevenuNetEuros), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.EvlaVoImpressions = displayStatList.Sum(ds => ds.Impressions);
                                    bidderStatement.PublisherRevenuNetDollars = Math.Round(displayStatList.Sum(ds => ds.PublisherRevenuNetDollars), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.PublisherRevenuNetEuros = Math.Round(displayStatList.Sum(ds => ds.PublisherRevenuNetEuros), 2, MidpointRounding.AwayFromZero);
                                }
                            }

                            bidderStatement.Day = bidderStatement.Day = day.Date;
                            bidderStatement.BidderImpressions = Convert.ToInt32(dtRubicon.Rows[j][2]);
                            bidderStatement.BidderCANetDollars = Convert.ToDecimal(dtRubicon.Rows[j][3]);
                            // The sheet's dollar amount is converted with the first Parameter
                            // row's rate and rounded to cents: 12.345 dollars at 0.9 gives
                            // 11.1105, stored as 11.11.
                            bidderStatement.BidderCANetEuros = Math.Round(bidderStatement.BidderCANetDollars * parameter.DollarToEuroExchangeRate, 2, MidpointRounding.AwayFromZero);
                            await CalculDifference(bidderStatement);

                            if (createMode)
                            {
                                bidderStatementsToCreate.Add(bidderStatement);
                            }
                            else
                            {
                                bidderStatementsToUpdate.Add(bidderStatement);
                            }
                        }
                    }
                }

                if (bidderStatementsToCreate.Count() > 0)
                {
                    await BidderStatementRepository.CreateRange(bidderStatementsToCreate);
                }

                if (bidderStatementsToUpdate.Count() > 0)
                {
                    await BidderStatementRepository.UpdateRange(bidderStatementsToUpdate);
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the statements for one day across every bidder and every site. EvlaVo figures
        /// come from the day's display statistics for the pair, and bidder figures come from the
        /// statistics service rows through FillWithGarraVoDataForADay. A pair is stored only when
        /// either side has positive euro revenue; a pair with none is neither created nor updated,
        /// even when a statement already exists. The company and stored-statement lookups run once
        /// per pair, so the work grows with bidders times sites.
        /// </summary>
        public async Task<bool> GenerateBidderStatementsForADay(DateTime day, int limit = 0)
        {
            try
            {
                // The second argument is an empty string, and only the first item of the returned
                // tuple, the row list, is used.
                List<GarraVoStatisticsDTO> garraVoStatistics = (await GarraVoStatisticsService.Get(day, "")).Item1;
                List<Parameter> parameterList = await ParameterRepository.GetAll();
                // Daily generation uses the euro-to-dollar rate because the service rows carry
                // euros, while the imports apply the opposite rate to dollar amounts.
                Parameter parameter = parameterList.FirstOrDefault();
                List<BidderStatement> bidderStatementsToCreate = new List<BidderStatement>();
                List<BidderStatement> bidderStatementsToUpdate = new List<BidderStatement>();

                AggregatedAdDisplayFilter displayStatFilter = new AggregatedAdDisplayFilter()
                {
                    BeginDateTime = day,
                    EndDateTime = day,
                    GroupByBidder = true,
                    GroupBySite = true
                };
                // Fetched once for the whole day and filtered per pair below, rather than queried
                // for each bidder and site.
                List<DisplayStat> displayStatList = await DisplayStatRepository.GetByFilter(displayStatFilter);
                List<Bidder> bidders = await BidderRepository.GetAll();// bidders connectors
                List<Site> sites = await SiteRepository.GetAll();

                if (bidders.Any())
                {
                    foreach (Bidder bidder in bidders)
                    {
                        if (sites.Any())
                        {
                            foreach (Site site in sites)
                            {
                                // Each pair gets only the display statistics whose bidder id and
                                // site id both match.
                                List<DisplayStat> displayStatsOfBidderAndSite = displayStatList?.Where(st => st.IdBidder == bidder.Id)?.Where(st => st.IdSite == site.Id)?.ToList();
                                Company bidderCompany = await CompanyRepository.GetByBidderId(bidder.Id);
                                // A stored statement for the pair and day selects update over
                                // create; the identity fields below are rewritten in both cases.
                                BidderStatement bidderStatement = await BidderStatementRepository.GetByIdBidderAndIdSiteAndDay(bidder.Id, site.Id, day);
                                bool updateMode = true;

                                if (bidderStatement == null)
                                {
                                    updateMode = false;
                                    bidderStatement = new BidderStatement();
                                }

                                // Unlike the imports, names and ids are refreshed on stored
                                // statements too, so a renamed company or site is picked up on the
                                // next run.
                                bidderStatement.Day = day.Date;
                                bidderStatement.BidderName = bidderCompany.Name;
                                bidderStatement.IdBidder = bidder.Id;
                                bidderStatement.IdSite = site.Id;
                                bidderStatement.SiteName = site.Name;

                                if (!string.IsNullOrEmpty(bidder.IdAdvertiser))
                                {
                                    Company adverisserCompany = await CompanyRepository.GetByAdvertiserId(bidder.IdAdvertiser);
                                    bidderStatement.IdAdvertiser = bidder.IdAdvertiser;
                                    bidderStatement.AdvertiserName = adverisserCompany.Name;
                                }

                                // EvlaVo sums are refreshed on stored statements as well when the
                                // pair has statistics; when it has none, the stored EvlaVo values
                                // stay. Impressions here come from PrebidImpressions, whereas the
                                // imports sum Impressions.
                                if (displayStatsOfBidderAndSite.Any())
                                {
                                    bidderStatement.EvlaVoCANetDollars = Math.Round(displayStatsOfBidderAndSite.Sum(ds => ds.CANetDollars), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.EvlaVoCANetEuros = Math.Round(displayStatsOfBidderAndSite.Sum(ds => ds.CANetEuros), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.EvlaVoRevenuNetDollars = Math.Round(displayStatsOfBidderAndSite.Sum(ds => ds.EvlaVoRevenuNetDollars), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.EvlaVoRevenuNetEuros = Math.Round(displayStatsOfBidderAndSite.Sum(ds => ds.EvlaVoRevenuNetEuros), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.EvlaVoImpressions = displayStatsOfBidderAndSite.Sum(ds => ds.PrebidImpressions);
                                    bidderStatement.PublisherRevenuNetDollars = Math.Round(displayStatsOfBidderAndSite.Sum(ds => ds.PublisherRevenuNetDollars), 2, MidpointRounding.AwayFromZero);
                                    bidderStatement.PublisherRevenuNetEuros = Math.Round(displayStatsOfBidderAndSite.Sum(ds => ds.PublisherRevenuNetEuros), 2, MidpointRounding.AwayFromZero);
                                }

                                // Bidder figures are filled only when a merged service row matches
                                // this bidder's prebid name and this site's domain; otherwise they
                                // keep the values already on the statement, or the entity's
                                // defaults for a new one.
                                bidderStatement = await FillWithGarraVoDataForADay(bidderStatement, bidder, site, parameter.EuroToDollarExchangeRate, garraVoStatistics);
                                // Si CA réseau > 0
                                if (bidderStatement.BidderCANetEuros > 0 || bidderStatement.EvlaVoCANetEuros > 0)
                                {
                                    // updateMode starts true and is cleared only when no stored
                                    // statement was found.
                                    if (updateMode)
                                    {
                                        bidderStatementsToUpdate.Add(bidderStatement);
                                    }
                                    else
                                    {
                                        bidderStatementsToCreate.Add(bidderStatement);
                                    }
                                }
                            }
                        }
                    }
                }

                // Batched writes after the full scan: all creations in one call, then all updates.
                if (bidderStatementsToCreate.Count > 0)
                {
                    await BidderStatementRepository.CreateRange(bidderStatementsToCreate);
                }

                if (bidderStatementsToUpdate.Count > 0)
                {
                    await BidderStatementRepository.UpdateRange(bidderStatementsToUpdate);
                }

                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Delegates straight to the repository; this service adds nothing to the answer.
        /// </summary>
        public async Task<bool> IsInit()
        {
            return await BidderStatementRepository.IsInit();
        }

        /// <summary>
        /// Cuts a list into consecutive chunks of at most nSize items, keeping their order, with
        /// the last chunk holding the remainder. With 2700 items and the default of 1300, the
        /// chunks hold 1300, 1300 and 100; an empty list gives an empty result.
        /// </summary>
        public List<List<BidderStatement>> SplitList(List<BidderStatement> locations, int nSize = 1300)
        {
            List<List<BidderStatement>> list = new List<List<BidderStatement>>();

            for (var i = 0; i < locations.Count; i += nSize)
            {
                // GetRange copies the slice into a new list, and Math.Min keeps the final range
                // from running past the end.
                list.Add(locations.GetRange(i, Math.Min(nSize, locations.Count - i)));
            }
            return list;
        }

        #endregion Methods
    }
}
