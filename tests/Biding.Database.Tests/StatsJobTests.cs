/*
 * Integration tests for the ad display statistics pipeline. Raw display lines are recorded per
 * placement and aggregated by hour. Aggregates become daily stats, and partner CSV files and a
 * partner JSON API are imported as daily stats. Administrator, commercial and publisher reports
 * then read the results back. StatsData builds each test's rows either by seeding the database
 * directly or through the services, with every call and query in its own TestDatabase scope. Each
 * test uses a random tag, ids and day and filters its assertions by its own site, placement or
 * bidder, so rows left by other tests do not change its results.
 */
using System.Globalization;
using System.Text;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using Biding.Database.Service;
using Xunit;
using static Biding.Database.Tests.StatsData;
using AdDisplayRequest = Biding.Database.DTO.AdDisplayDTO.Request.Administrator;
using AdDisplayResult = Biding.Database.DTO.AdDisplayDTO.Result.Administrator;
using AggregatedResult = Biding.Database.DTO.AggregatedAdDisplayDTO.Result.Administrator;
using AdjustmentResult = Biding.Database.DTO.AdvertiserAdjustementPercentageDTO.Result.Administrator;
using ResponseTimeResult = Biding.Database.DTO.AggregatedResponseTimeDTO.Result.Administrator;
using AggregatedRequest = Biding.Database.DTO.AggregatedAdDisplayDTO.Request.Administrator;
using AdjustmentRequest = Biding.Database.DTO.AdvertiserAdjustementPercentageDTO.Request.Administrator;

namespace Biding.Database.Tests
{
    /// <summary>The rows one test needs: a publisher and a commercial company, a site, a format, a site format, a bidder.</summary>
    internal sealed class StatsWorld
    {
        /// <summary>
        /// The first ten hex characters of a GUID. It is appended to company, site, bidder and
        /// domain names, so tests can match names such as "Site " + Tag exactly.
        /// </summary>
        public string Tag;
        /// <summary>
        /// The publisher's, the commercial's and the bidder's companies. Reports and names are
        /// checked against each of them: the bidder name is "Bidder " + Tag and the commercial
        /// company name is "Com " + Tag.
        /// </summary>
        public Company PubCompany, ComCompany, BidderCompany;
        public Publisher Publisher;
        public Commercial Commercial;
        public Site Site;
        public Format Format;
        public SiteFormat SiteFormat;
        public Bidder Bidder;
        /// <summary>
        /// Random user ids. The builders link them to the publisher and commercial companies
        /// through UserCompany rows, and the publisher and commercial report filters pass them as
        /// IdUser to prove ownership.
        /// </summary>
        public string PubUser = Guid.NewGuid().ToString(), ComUser = Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Builders and helpers shared by the tests. The world builders, partner bidders, seeding,
    /// scoped queries, scoped service calls and partner API files all go through here.
    /// </summary>
    internal static class StatsData
    {
        /// <summary>
        /// A fixed advertiser id. Worlds built with it as the bidder's IdAdvertiser take part in
        /// the partner API adjustments; reports then apply that advertiser's adjustment rows.
        /// </summary>
        public const string GarraVoAdvertiser = "fa83c294-382e-44ef-9107-eb6be6530bab";
        /// <summary>
        /// Fixed partner bidder ids. CreatePartners reuses a bidder already stored under one of
        /// these ids rather than seeding another.
        /// </summary>
        public const string YahooBidder = "e138f983-71cb-467b-be36-cefc750f0fee";
        public const string RubiconBidder = "49e08d46-ec18-4915-863c-ab9db7de5f25";
        /// <summary>
        /// CreatePartners runs once, on first access to Value, and all later lookups share its
        /// dictionary. The world builders touch it so the partner bidders exist before any import
        /// looks them up.
        /// </summary>
        private static readonly Lazy<Dictionary<string, Bidder>> partners = new Lazy<Dictionary<string, Bidder>>(CreatePartners);

        static StatsData()
        {
            // Registers the code-page encodings with .NET, so that Encoding.GetEncoding can return
            // encodings beyond the built-in Unicode ones. It runs once, before StatsData is first
            // used.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// A new GUID string. Every seeded or requested id comes from here, so ids never collide
        /// between tests.
        /// </summary>
        public static string Id() => Guid.NewGuid().ToString();

        /// <summary>A day of its own for one test, long past.</summary>
        public static DateTime Day() => new DateTime(2005, 1, 1).AddDays(Random.Shared.Next(0, 5000));

        /// <summary>
        /// Seeds a world straight into the database, bypassing service checks. It uses fixed
        /// margins: commercial 10, publisher 30, site commercial margin 10 and bidder 20. The
        /// prebid name defaults to "b" + Tag, and the bidder has no advertiser unless idAdvertiser
        /// is given.
        /// </summary>
        public static StatsWorld NewWorld(string prebidName = null, string idAdvertiser = null)
        {
            // Sets an invariant culture so that the test's own number and date formatting does not
            // depend on the machine. ImportPartnerCsvFiles changes it on purpose and sets it back.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Touching the lazy value makes sure the partner bidders exist before the world's
            // rows.
            _ = partners.Value;
            // Substring(0, 10) of the "N" format keeps ten hex digits, which is short enough for
            // names and domains yet random enough not to repeat across tests.
            var w = new StatsWorld { Tag = Guid.NewGuid().ToString("N").Substring(0, 10) };
            w.PubCompany = new Company { Id = Id(), Name = "Pub " + w.Tag };
            w.ComCompany = new Company { Id = Id(), Name = "Com " + w.Tag };
            w.BidderCompany = new Company { Id = Id(), Name = "Bidder " + w.Tag };
            w.Commercial = new Commercial { Id = Id(), IdCompany = w.ComCompany.Id, Active = true, MargePercentage = 10 };
            w.Publisher = new Publisher { Id = Id(), IdCompany = w.PubCompany.Id, IdCommercial = w.Commercial.Id, MargePercentage = 30, Active = true };
            w.Site = new Site { Id = Id(), IdPublisher = w.Publisher.Id, IdCompany = w.PubCompany.Id, Name = "Site " + w.Tag, Domain = "www." + w.Tag + ".example", CommercialMarge = 10 };
            w.Format = new Format { Id = Id(), Name = "Banner", IdFormatType = "t", IdFormatDiffusion = "d", Active = true };
            w.SiteFormat = new SiteFormat { Id = Id(), IdSite = w.Site.Id, IdFormat = w.Format.Id, Name = "Main", Active = true, CreationDate = DateTime.UtcNow };
            w.Bidder = new Bidder { Id = Id(), IdCompany = w.BidderCompany.Id, PrebidName = prebidName ?? "b" + w.Tag, MargePercentage = 20, active = true, IdAdvertiser = idAdvertiser };
            // All rows and both user links go into one SaveChanges. EF Core runs that in one
            // transaction, so a failing row leaves none of the world behind.
            Seed(w.PubCompany, w.ComCompany, w.BidderCompany, w.Commercial, w.Publisher, w.Site, w.Format, w.SiteFormat, w.Bidder,
                new UserCompany { Id = Id(), IdUser = w.PubUser, IdCompany = w.PubCompany.Id }, new UserCompany { Id = Id(), IdUser = w.ComUser, IdCompany = w.ComCompany.Id });
            return w;
        }

        /// <summary>A world made through the services, as a user makes it: the placement is created today, the
        /// publisher's commercial is the world's, the publisher user belongs to the publisher's company and the
        /// commercial user (unless comUser is false) to the commercial's.</summary>
        public static async Task<StatsWorld> NewWorldByServices(decimal bidderMarge = 20, string placement = "Main", string formatName = "Banner",
            string prebidName = null, string idAdvertiser = null, bool comUser = true)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            _ = partners.Value;
            var w = new StatsWorld { Tag = Guid.NewGuid().ToString("N").Substring(0, 10) };
            // The services are called in dependency order. The commercial comes first because the
            // publisher request needs commercial.Id. The publisher comes before the site, which is
            // created under publisher.Company.Id, and the placement is made last once the site
            // exists.
            var commercial = await Call<ICommercialService, CommercialDTO.Result.Administrator>(s => s.Create(
                new CommercialDTO.Request.Administrator { Active = true, MargePercentage = 10, Company = CompanyJobTests.NewCompany("Com " + w.Tag) }));
            var publisher = await Call<IPublisherService, PublisherDTO.Result.Administrator>(s => s.Create(
                new PublisherDTO.Request.Administrator { Active = true, MargePercentage = 30, IdCommercial = commercial.Id, Company = CompanyJobTests.NewCompany("Pub " + w.Tag) }));
            // The site request comes from SiteJobTests.NewSite. Its commercial margin is then set
            // to 10, the margin the commercial revenue expectations in the report tests rely on.
            var siteRequest = SiteJobTests.NewSite(publisher.Company.Id);
            siteRequest.CommercialMarge = 10;
            var site = await Call<ISiteService, SiteDTO.Result.Administrator>(s => s.Create(siteRequest));
            var bidder = await Call<IBidderService, BidderDTO.Result.Administrator>(s => s.Create(new BidderDTO.Request.Administrator
                { PrebidName = prebidName ?? "b" + w.Tag, Active = true, MargePercentage = bidderMarge, IdAdvertiser = idAdvertiser, Company = CompanyJobTests.NewCompany("Bidder " + w.Tag) }));
            // Links the publisher user to the publisher's company. With comUser false the
            // commercial company gets no user, which ImportPartnerCsvFiles relies on.
            await Call<IUserCompanyService, UserCompanyDTO.Result>(s => s.Create(new UserCompanyDTO.Request { IdUser = w.PubUser, IdCompany = publisher.Company.Id }));
            if (comUser)
                await Call<IUserCompanyService, UserCompanyDTO.Result>(s => s.Create(new UserCompanyDTO.Request { IdUser = w.ComUser, IdCompany = commercial.Company.Id }));
            // These entity copies are built locally and never saved. They hold only the ids and
            // names the tests read back, and other fields such as margins stay at their defaults,
            // so a figure that needs them must be queried from the database.
            w.ComCompany = new Company { Id = commercial.Company.Id, Name = "Com " + w.Tag };
            w.PubCompany = new Company { Id = publisher.Company.Id, Name = "Pub " + w.Tag };
            w.Commercial = new Commercial { Id = commercial.Id, IdCompany = commercial.Company.Id };
            w.Publisher = new Publisher { Id = publisher.Id, IdCompany = publisher.Company.Id, IdCommercial = commercial.Id };
            w.Site = new Site { Id = site.Id, Name = site.Name, Domain = site.Domain, IdPublisher = publisher.Id };
            w.Bidder = new Bidder { Id = bidder.Id, PrebidName = bidder.PrebidName };
            // The placement is added after w.Site is filled, because AddSiteFormat reads
            // w.Site.Id. w.Format then points at the format created with it.
            w.SiteFormat = await AddSiteFormat(w, placement, formatName);
            w.Format = w.SiteFormat.Format;
            return w;
        }

        /// <summary>Another placement (and format) on the world's site, made through the services today.</summary>
        public static async Task<SiteFormat> AddSiteFormat(StatsWorld w, string name, string formatName = "Banner", string garraVoFormat = null)
        {
            // The format request comes from FormatJobTests.NewFormat. A given garraVoFormat
            // replaces its partner format name; otherwise that name is kept as built.
            // ImportPartnerApiStats uses this to route one partner format to a skin placement.
            var request = FormatJobTests.NewFormat(formatName);
            request.IdGarraVoFormatName = garraVoFormat ?? request.IdGarraVoFormatName;
            var format = await Call<IFormatService, FormatDTO.Result.Administrator>(s => s.Create(request));
            var placement = await Call<ISiteFormatService, SiteFormatDTO.Result.Administrator>(s => s.Create(
                new SiteFormatDTO.Request.Administrator { Name = name, IdSite = w.Site.Id, IdFormat = format.Id, Active = true }));
            // The returned SiteFormat is an untracked local object. Its Format carries only id and
            // name, which is all the tests compare.
            return new SiteFormat { Id = placement.Id, IdSite = w.Site.Id, IdFormat = format.Id, Name = name, Format = new Format { Id = format.Id, Name = format.Name } };
        }

        /// <summary>One bidder per partner prebid name the imports look up, made once per run.</summary>
        public static Bidder Partner(string prebidName) => partners.Value[prebidName];

        /// <summary>
        /// Builds the partner bidders the CSV and API imports look up by prebid name.
        /// </summary>
        private static Dictionary<string, Bidder> CreatePartners()
        {
            // The partner advertiser and its company come from the partner sync's constructor.
            using (var scope = TestDatabase.Scope())
            {
                // Resolving the sync service from a scope is enough to run its constructor; the
                // scope is disposed right away.
                scope.Get<IGarraVoSynchronizationService>();
            }
            var result = new Dictionary<string, Bidder>();
            // The first three partners get fresh random ids, so a new bidder and company are
            // seeded for each of them in every process. The last two use fixed ids, so a bidder
            // already stored under that id is reused. Either way the result is keyed by prebid
            // name.
            foreach (var (name, id) in new[] { ("adsplus", Id()), ("hilltopads", Id()), ("monetag", Id()), ("yahoo", YahooBidder), ("rubicon", RubiconBidder) })
            {
                var existing = Query(c => c.Bidders.FirstOrDefault(b => b.Id == id));
                if (existing == null)
                {
                    var company = new Company { Id = Id(), Name = "Partner " + name };
                    existing = new Bidder { Id = id, IdCompany = company.Id, PrebidName = name, active = true };
                    // Seeds the partner's company and bidder together in one save, so the bidder's
                    // IdCompany always points at a stored row.
                    Seed(company, existing);
                }
                result[name] = existing;
            }
            return result;
        }

        /// <summary>The latest EUR rate the imports convert with.</summary>
        public static Task Eur(decimal rate) =>
            Call<ICurrencyService, CurrencyDTO.Result.Administrator>(s => s.Create(new CurrencyDTO.Request.Administrator { ISOCode = "EUR", Rate = rate, Day = DateTime.UtcNow }));

        /// <summary>
        /// Adds any mix of entities in one scope and one SaveChanges. The rows are tracked only by
        /// that short-lived context.
        /// </summary>
        public static void Seed(params object[] rows)
        {
            using var scope = TestDatabase.Scope();
            var context = scope.Get<BidingContext>();
            context.AddRange(rows);
            context.SaveChanges();
        }

        /// <summary>
        /// The lambda must finish the query inside itself, with Single, Count or ToList. The
        /// context is disposed when the scope ends, so a deferred IQueryable returned from here
        /// could not be enumerated.
        /// </summary>
        public static T Query<T>(Func<BidingContext, T> query)
        {
            using var scope = TestDatabase.Scope();
            return query(scope.Get<BidingContext>());
        }

        /// <summary>One service call in its own scope, as a web host makes one per request.</summary>
        public static Task<R> Call<S, R>(Func<S, Task<R>> call) => FormatJobTests.InScope(scope => call(scope.Get<S>()));

        /// <summary>
        /// Runs a service call that returns nothing, in the same way as Call.
        /// </summary>
        public static Task Run<S>(Func<S, Task> call) => FormatJobTests.InScope(scope => call(scope.Get<S>()));

        /// <summary>
        /// ThrowsAnyAsync also accepts types derived from CommonException. Only the Code property
        /// of the ErrorCode is compared, not the whole object.
        /// </summary>
        public static async Task Fails<S>(ErrorCode code, Func<S, Task> call)
        {
            var e = await Assert.ThrowsAnyAsync<CommonException>(() => Run(call));
            Assert.Equal(code.Code, e.ErrorCode.Code);
        }

        /// <summary>A stats.&lt;day&gt;.json answer of the partner API.</summary>
        public static void PartnerStats(DateTime day, params object[] rows)
        {
            // Writes one JSON file per day into the HTTP stub's data folder, named from the day as
            // yyyy-MM-dd. A second write for the same day replaces the file. Each row is
            // serialized from its anonymous object's property names.
            File.WriteAllText(Path.Combine(Stubs.HttpDataDir, $"stats.{day:yyyy-MM-dd}.json"), Newtonsoft.Json.JsonConvert.SerializeObject(rows));
        }

        /// <summary>
        /// Builds an hourly aggregate whose figures are fixed multiples of caEuros. For example,
        /// caEuros 100 gives CADollars 200, TotalCPMNetEuros 100000 and PublisherRevenuNetEuros 50,
        /// with CommissionEvlaVo 50. It is seeded directly and never goes through the aggregation.
        /// </summary>
        public static AggregatedAdDisplay Aggregate(StatsWorld w, DateTime day, int bidRequests, int impressions, decimal caEuros) => new AggregatedAdDisplay
        {
            Id = Id(), IdSiteFormat = w.SiteFormat.Id, IdSite = w.Site.Id, IdPublisher = w.Publisher.Id, IdBidder = w.Bidder.Id,
            CreationDate = day, ModificationDate = day, BidRequests = bidRequests, Impressions = impressions,
            CAEuros = caEuros, CADollars = caEuros * 2, CANetEuros = caEuros, CANetDollars = caEuros * 2,
            TotalCPMNetEuros = caEuros * 1000, TotalCPMNetDollars = caEuros * 2000,
            PublisherRevenuNetEuros = caEuros / 2, PublisherRevenuNetDollars = caEuros, CommissionEvlaVo = 50
        };
    }

    public class StatsJobTests
    {
        /// <summary>
        /// One raw display line for the world's placement. It is a 300×250 banner priced in USD
        /// with a bid floor of 0.1; impressions and request counts default to zero.
        /// </summary>
        private static AdDisplayRequest Line(StatsWorld w, string bidderCode, decimal cpm, int impressions = 0, int requests = 0) => new AdDisplayRequest
        {
            IdSiteFormat = w.SiteFormat.Id, BidderCode = bidderCode, Cpm = cpm, Currency = "USD", Width = 300, Height = 250,
            Mediatype = "banner", StatusMessage = "ok", NumberOfImpressions = impressions, NumberOfRequests = requests, BidFloor = 0.1m
        };

        /// <summary>
        /// Covers raw line CRUD and the CreateV2 merge, and ends with the not-found and empty-id
        /// errors.
        /// </summary>
        [Fact]
        public async Task RecordDisplayLinesAndMergeV2()
        {
            var w = NewWorld();
            var a = await Call<IAdDisplayService, AdDisplayResult>(s => s.Create(Line(w, "a" + w.Tag, 1.5m, 1)));
            var b = await Call<IAdDisplayService, AdDisplayResult>(s => s.Create(Line(w, "b" + w.Tag, 2m, 1)));
            // Get resolves siteName from the placement's site, so the seeded site name comes back
            // on the line.
            Assert.Equal("Site " + w.Tag, (await Call<IAdDisplayService, AdDisplayResult>(s => s.Get(a.Id))).siteName);

            var change = Line(w, "a" + w.Tag, 9m, 1);
            change.Id = a.Id;
            await Call<IAdDisplayService, AdDisplayResult>(s => s.Update(change));
            Assert.Equal(9m, Query(c => c.AdDisplays.Single(d => d.Id == a.Id)).Cpm);

            // V2: a line matching on the nine fields within the hour is merged, not added.
            var code = "v" + w.Tag;
            // All three V2 lines share the bidder code and the other fields Line sets, and are
            // sent within seconds, so the second and third merge into the first. Cpm sums to 1.5 +
            // 2 + 0 = 3.5 and impressions to 1 + 2 + 0 = 3.
            var first = await Call<IAdDisplayService, AdDisplayResult>(s => s.CreateV2(Line(w, code, 1.5m, 1)));
            var merged = await Call<IAdDisplayService, AdDisplayResult>(s => s.CreateV2(Line(w, code, 2m, 2)));
            await Call<IAdDisplayService, AdDisplayResult>(s => s.CreateV2(Line(w, code, 0m, 0, 3)));
            Assert.Equal(first.Id, merged.Id);
            var stored = Query(c => c.AdDisplays.Where(d => d.BidderCode == code).ToList());
            Assert.Single(stored);
            Assert.Equal((3, 3.5m, 4), (stored[0].NumberOfImpressions, stored[0].Cpm, stored[0].NumberOfRequests));

            // After deleting b, the placement keeps two lines: a, and the single merged V2 line.
            await Run<IAdDisplayService>(s => s.Delete(b.Id));
            Assert.Equal(2, Query(c => c.AdDisplays.Count(d => d.IdSiteFormat == w.SiteFormat.Id)));
            Assert.Null(await Call<IAdDisplayService, AdDisplayResult>(s => s.Get(Id())));
            var unknown = Line(w, code, 1m);
            unknown.Id = Id();
            // UpdateV2 with an id never stored must fail NOT_FOUND, like Delete. An empty id is
            // rejected with ID_IS_EMPTY.
            await Fails<IAdDisplayService>(ErrorCodes.NOT_FOUND, s => s.UpdateV2(unknown));
            await Fails<IAdDisplayService>(ErrorCodes.NOT_FOUND, s => s.Delete(Id()));
            await Fails<IAdDisplayService>(ErrorCodes.ID_IS_EMPTY, s => s.Delete(""));
        }

        /// <summary>
        /// Covers paging, listing archived lines, grouping unarchived lines and the purges.
        /// </summary>
        [Fact]
        public async Task BrowseAndPurgeArchivedDisplays()
        {
            var w = await NewWorldByServices();
            AdDisplayRequest Row(bool archived) { var line = Line(w, "p" + w.Tag, 1m); line.archived = archived; return line; }
            Task<AdDisplayResult> Make(bool archived) => Call<IAdDisplayService, AdDisplayResult>(s => s.Create(Row(archived)));
            var rows = new[] { await Make(true), await Make(true), await Make(false) };

            // The record count is used as the page size, so the second call returns every line.
            // The world's three lines are then found among them.
            int count = await Call<IAdDisplayService, int>(s => s.GetRecordNumberByFilter(new AdDisplayFilter { Position = 1, Slice = 10 }));
            var page = await Call<IAdDisplayService, List<AdDisplayResult>>(s => s.GetByFilter(new AdDisplayFilter { Position = 1, Slice = count }));
            Assert.Equal(3, page.Count(d => d.IdSiteFormat == w.SiteFormat.Id && d.formatName == w.Format.Name));
            var archived = await Call<IAdDisplayService, List<AdDisplayResult>>(s => s.GetAllArchived());
            Assert.Equal(2, archived.Count(d => d.IdSiteFormat == w.SiteFormat.Id));
            // Only the unarchived line of this placement appears across all the groups.
            var groups = await Call<IAdDisplayService, List<List<AdDisplayResult>>>(s => s.AggregateAdDisplaysNotArchived());
            Assert.Single(groups.SelectMany(g => g), d => d.IdSiteFormat == w.SiteFormat.Id);

            // The purge returns the deleted entities, two of which are this placement's archived
            // lines. The unarchived third line is then the only one left.
            var purged = await Call<IAdDisplayService, List<AdDisplay>>(s => s.DeleteArchivedAdDisplays());
            Assert.Equal(2, purged.Count(d => d.IdSiteFormat == w.SiteFormat.Id));
            Assert.Equal(rows[2].Id, Query(c => c.AdDisplays.Single(d => d.IdSiteFormat == w.SiteFormat.Id)).Id);
            // Delete archived: those of the filter's page, or with no filter all of them; never a line still to aggregate.
            await Make(true);
            // Other tests' archived lines may also fall on the page, so only a lower bound is
            // checked. The unarchived line must survive both forms of the purge.
            Assert.True(await Call<IAdDisplayService, int>(s => s.DeleteArchived(new AdDisplayFilter { Position = 1, Slice = int.MaxValue })) >= 1);
            Assert.Equal(rows[2].Id, Query(c => c.AdDisplays.Single(d => d.IdSiteFormat == w.SiteFormat.Id)).Id);
            await Make(true);
            Assert.True(await Call<IAdDisplayService, int>(s => s.DeleteArchived()) >= 1);
            Assert.Equal(rows[2].Id, Query(c => c.AdDisplays.Single(d => d.IdSiteFormat == w.SiteFormat.Id)).Id);
            await Fails<IAdDisplayService>(ErrorCodes.PARAMETER_NULL, s => s.GetByFilter(null));
        }

        /// <summary>
        /// Covers aggregate CRUD, date filters, the commercial filter and duplicate-id creation.
        /// </summary>
        [Fact]
        public async Task ManageAggregatedDisplayRows()
        {
            var day = Day();
            var w = await NewWorldByServices();
            // Every row is dated the test's day. The later assertions show that Create stamps the
            // stored date as today while Update keeps the requested one.
            AggregatedRequest Row(int impressions) => new AggregatedRequest { IdSiteFormat = w.SiteFormat.Id, IdBidder = w.Bidder.Id, BidderCode = "c" + w.Tag, Impressions = impressions, BidRequests = 10, CreationDate = day };
            var a = await Call<IAggregatedAdDisplayService, AggregatedResult>(s => s.Create(Row(3)));
            var b = await Call<IAggregatedAdDisplayService, AggregatedResult>(s => s.Create(Row(4)));
            // BidderName comes from the bidder's company, "Bidder " + Tag.
            Assert.Equal("Bidder " + w.Tag, a.BidderName);

            var change = Row(7);
            change.Id = a.Id;
            await Call<IAggregatedAdDisplayService, AggregatedResult>(s => s.Update(change));
            Assert.Equal(7, Query(c => c.AggregatedAdDisplays.Single(x => x.Id == a.Id)).Impressions);

            // The filters test the aggregate's own date: the update dated the first one on the day, the second is of today.
            var filtered = await Call<IAggregatedAdDisplayService, List<AggregatedResult>>(s => s.GetByFilter(new AggregatedAdDisplayFilter { BeginDateTime = day, EndDateTime = day }));
            Assert.Equal(7, Assert.Single(filtered, x => x.IdSiteFormat == w.SiteFormat.Id).Impressions);
            var today = await Call<IAggregatedAdDisplayService, List<AggregatedResult>>(s => s.GetByFilter(new AggregatedAdDisplayFilter { BeginDateTime = DateTime.UtcNow, EndDateTime = DateTime.UtcNow }));
            Assert.Equal(4, Assert.Single(today, x => x.IdSiteFormat == w.SiteFormat.Id).Impressions);
            // The commercial filter needs both the commercial's company and one of its users. Only
            // a, now dated on the day, matches.
            var commercial = await Call<IAggregatedAdDisplayService, List<AggregatedResult>>(s => s.GetByCommercialFilter(
                new AggregatedAdDisplayFilterCommercial { BeginDateTime = day, EndDateTime = day, IdCompany = w.ComCompany.Id, IdUser = w.ComUser }));
            Assert.Equal(a.Id, Assert.Single(commercial).Id);

            await Run<IAggregatedAdDisplayService>(s => s.Delete(b.Id));
            Assert.False(Query(c => c.AggregatedAdDisplays.Any(x => x.Id == b.Id)));
            var duplicate = Row(1);
            duplicate.Id = a.Id;
            // Creating with the id of an existing aggregate fails ALREADY_EXIST rather than
            // overwriting it.
            await Fails<IAggregatedAdDisplayService>(ErrorCodes.ALREADY_EXIST, s => s.Create(duplicate));
            await Fails<IAggregatedAdDisplayService>(ErrorCodes.NOT_FOUND, s => s.Delete(Id()));
        }

        /// <summary>
        /// Covers hourly aggregation of raw lines into money figures, with one world whose bidder
        /// has a 20 % margin and one whose bidder has none.
        /// </summary>
        [Fact]
        public async Task AggregateRawDisplays()
        {
            var w = await NewWorldByServices(bidderMarge: 20);
            var gross = await NewWorldByServices(bidderMarge: 0);
            AdDisplayRequest Row(StatsWorld x, decimal cpm, bool failed = false) { var line = Line(x, x.Bidder.PrebidName, cpm); line.Failed = failed; return line; }
            var first = await Call<IAdDisplayService, AdDisplayResult>(s => s.Create(Row(w, 4m)));
            // The world's lines have CPMs 4 and 6 plus one failed line. The gross world gets one
            // line at CPM 2.
            foreach (var line in new[] { Row(w, 6m), Row(gross, 2m), Row(w, 0m, true) })
                await Call<IAdDisplayService, AdDisplayResult>(s => s.Create(line));
            // The dollar-to-euro rate stored in the parameters row, used to derive the expected
            // CAEuros.
            var rate = Query(c => c.Parameters.First()).DollarToEuroExchangeRate;

            Assert.True(await Call<IAggregatedAdDisplayService, bool>(s => s.AggregateAdDisplays()));

            var aggregate = Query(c => c.AggregatedAdDisplays.Single(a => a.IdSiteFormat == w.SiteFormat.Id));
            Assert.Equal((w.Bidder.Id, w.Commercial.Id, w.Site.Id), (aggregate.IdBidder, aggregate.IdCommercial, aggregate.IdSite));
            // BidRequests 3 counts every line, including the failed one; impressions 2 counts the
            // priced ones. ECpm 5 is the mean of 4 and 6, TotalCPM 10 their sum, TotalCPMNet 8 is
            // 10 less the bidder's 20 %, and ECpmNet 4 is 8 / 2.
            Assert.Equal((3, 2, 5m, 10m, 8m, 4m), (aggregate.BidRequests, aggregate.Impressions, aggregate.ECpm, aggregate.TotalCPM, aggregate.TotalCPMNet, aggregate.ECpmNet));
            // CADollars is TotalCPM / 1000 = 0.01, and CAEuros is that times the stored rate.
            Assert.Equal((0.01m, 0.01m * rate), (aggregate.CADollars, aggregate.CAEuros));
            // The publisher margin (30) is the platform's commission, the publisher keeps the rest,
            // and the commercial gets its own margin (10) of that.
            Assert.Equal((0.007m, 10m, 0.0007m), (aggregate.PublisherRevenuNetDollars, aggregate.CommissionCommercial, aggregate.CommercialRevenuNetDollars));
            // The aggregate is dated at the start of the first line's hour: minutes and seconds
            // are dropped and the hour is kept.
            Assert.Equal(first.CreationDate.Date.AddHours(first.CreationDate.Hour), aggregate.CreationDate);
            // Aggregated lines are archived and point back to their aggregate through
            // IdAggregatedAdDisplay.
            Assert.True(Query(c => c.AdDisplays.Where(d => d.IdSiteFormat == w.SiteFormat.Id).All(d => d.Archived && d.IdAggregatedAdDisplay == aggregate.Id)));
            // A gross bidder without margin raises one alert and gets no net figures.
            Assert.Single(Query(c => c.Alerts.Where(a => a.IdEntity == gross.Bidder.Id).ToList()));
            Assert.False(Query(c => c.Alerts.Any(a => a.IdEntity == w.Bidder.Id)));
            Assert.Equal(0m, Query(c => c.AggregatedAdDisplays.Single(a => a.IdSiteFormat == gross.SiteFormat.Id)).TotalCPMNet);

            // A run over all lines replaces their aggregates.
            Assert.True(await Call<IAggregatedAdDisplayService, bool>(s => s.AggregateAdDisplays(true)));
            var again = Query(c => c.AggregatedAdDisplays.Single(a => a.IdSiteFormat == w.SiteFormat.Id));
            Assert.Equal(3, again.BidRequests);
            Assert.True(Query(c => c.AdDisplays.Where(d => d.IdSiteFormat == w.SiteFormat.Id).All(d => d.Archived && d.IdAggregatedAdDisplay == again.Id)));

            // Lines of one hour that two runs aggregated apart end in one aggregate: no old one is left behind.
            var past = await AddSiteFormat(w, "Past");
            // A random day at 10:00. Lines at :05 and :20 are recorded and aggregated one at a
            // time, giving two aggregates for one hour.
            var hour = Day().AddHours(10);
            foreach (var minute in new[] { 5, 20 })
            {
                await Displays(w, past, hour.AddMinutes(minute), 4m);
                await Run<IAggregatedAdDisplayService>(s => s.AggregateAdDisplays());
            }
            Assert.Equal(2, Query(c => c.AggregatedAdDisplays.Count(a => a.IdSiteFormat == past.Id)));
            // The full run merges them into a single aggregate of both lines: 2 impressions, one
            // per CPM-4 line.
            await Run<IAggregatedAdDisplayService>(s => s.AggregateAdDisplays(true));
            Assert.Equal(2, Query(c => c.AggregatedAdDisplays.Single(a => a.IdSiteFormat == past.Id)).Impressions);
        }

        /// <summary>
        /// Covers response time averages by bidder and by day.
        /// </summary>
        [Fact]
        public async Task ResponseTimeAverages()
        {
            var w = NewWorld();
            var day = Day();
            AggregatedResponseTime Row(string code, decimal delay, int dayOffset) => new AggregatedResponseTime { Id = Id(), IdSite = w.Site.Id, BidderCode = code, Delay = delay, CreationDate = day.AddDays(dayOffset) };
            // Bidder x has delays 100 and 200 on two days; y has 50 on the first day.
            Seed(Row("x", 100, 0), Row("x", 200, 1), Row("y", 50, 0));

            var byBidder = await Call<IAggregatedResponseTimeServiceAdministrator, List<ResponseTimeResult>>(
                s => s.GetByFilter(new ResponseTimeFilter { IdSite = w.Site.Id, GroupByBidderCode = true, GroupBySite = true }));
            // Grouped by bidder code, x averages (100 + 200) / 2 = 150 and y stays at 50, each
            // with the site's name.
            Assert.Equal(new[] { ("x", 150m), ("y", 50m) }, byBidder.Select(r => (r.BidderCode, r.Delay)).OrderBy(r => r.BidderCode));
            Assert.All(byBidder, r => Assert.Equal("Site " + w.Tag, r.SiteName));
            var oneDay = await Call<IAggregatedResponseTimeServiceAdministrator, List<ResponseTimeResult>>(
                s => s.GetByFilter(new ResponseTimeFilter { IdSite = w.Site.Id, GroupByDay = true, BeginDateTime = day, EndDateTime = day }));
            // Grouped by day on the first day only, the x and y rows average (100 + 50) / 2 = 75.
            Assert.Equal(75m, Assert.Single(oneDay).Delay);
            await Fails<IAggregatedResponseTimeServiceAdministrator>(ErrorCodes.PARAMETER_NULL, s => s.GetByFilter(null));
        }

        /// <summary>
        /// Covers alert CRUD and lookup by code and by entity.
        /// </summary>
        [Fact]
        public async Task ManageAlerts()
        {
            // A random code and entity id, so the lookups see only this test's alerts.
            var code = Id();
            var entity = Id();
            var a = await Call<IAlertService, AlertDTO>(s => s.Create(new AlertDTO { Code = code, IdEntity = entity, NameEntity = "Site", Message = "m1" }));
            var b = await Call<IAlertService, AlertDTO>(s => s.Create(new AlertDTO { Code = code, IdEntity = Id(), NameEntity = "Site", Message = "m2" }));
            Assert.Equal(2, (await Call<IAlertService, List<AlertDTO>>(s => s.GetByCodes(new List<string> { code }))).Count);
            Assert.Equal(a.Id, Assert.Single(await Call<IAlertService, List<AlertDTO>>(s => s.GetByEntityIds(new List<string> { entity }))).Id);

            a.Message = "changed";
            await Call<IAlertService, AlertDTO>(s => s.Update(a));
            Assert.Equal("changed", Query(c => c.Alerts.Single(x => x.Id == a.Id)).Message);
            await Run<IAlertService>(s => s.Delete(b.Id));
            Assert.Equal(1, Query(c => c.Alerts.Count(x => x.Code == code)));
            // DeleteByCode removes every alert left under the code.
            await Run<IAlertService>(s => s.DeleteByCode(code));
            Assert.Equal(0, Query(c => c.Alerts.Count(x => x.Code == code)));

            await Fails<IAlertService>(ErrorCodes.NOT_FOUND, s => s.Update(new AlertDTO { Id = Id(), Code = code }));
            await Fails<IAlertService>(ErrorCodes.ID_IS_EMPTY, s => s.Delete(""));
        }

        /// <summary>
        /// Covers advertiser and bidder adjustment percentages: naming, range saving, filters,
        /// update conflicts and errors.
        /// </summary>
        [Fact]
        public async Task ManageAdjustmentPercentages()
        {
            var w = NewWorld();
            var other = NewWorld();
            var day = Day();
            var advertiser = Id();
            var advertiserCompany = new Company { Id = Id(), Name = "Advertiser " + w.Tag };
            Seed(advertiserCompany, new Advertiser { Id = advertiser, IdCompany = advertiserCompany.Id });
            var a = await Call<IAdvertiserAdjustementPercentageService, AdjustmentResult>(
                s => s.Create(new AdjustmentRequest { IdAdvertiser = advertiser, IdSite = w.Site.Id, Day = day, Percentage = 0.1m }));
            var read = await Call<IAdvertiserAdjustementPercentageService, AdjustmentResult>(s => s.Get(a.Id));
            Assert.Equal((w.Site.Domain, advertiserCompany.Name), (read.NameSite, read.NameAdvertiser));
            // A bidder's adjustment is named after the bidder's company.
            var ofBidder = await Call<IAdvertiserAdjustementPercentageService, AdjustmentResult>(s => s.Create(new AdjustmentRequest { IdBidder = w.Bidder.Id, IdSite = w.Site.Id, Day = day }));
            Assert.Equal(w.BidderCompany.Name, (await Call<IAdvertiserAdjustementPercentageRepository, AdvertiserAdjustementPercentage>(r => r.GetById(ofBidder.Id))).NameBidder);

            // Saved for both of the named site and day range, one row a day.
            var many = await Call<IAdvertiserAdjustementPercentageService, List<AdjustmentResult>>(
                s => s.SaveForAllSites(new AdjustmentRequest { IdAdvertiser = advertiser, IdSite = other.Site.Id, BeginDate = day, EndDate = day.AddDays(1), Percentage = -0.2m }));
            Assert.Equal(2, many.Count);
            Assert.True(await Call<IAdvertiserAdjustementPercentageService, bool>(s => s.ExistByDayAndIdAdvertiserAndIdSiteAndIdBidder(day.AddDays(1), advertiser, other.Site.Id, null)));

            // On the day, the advertiser has a at 0.1 and the first range row at −0.2. The bidder
            // row has no advertiser and is not counted.
            var onDay = await Call<IAdvertiserAdjustementPercentageService, List<AdjustmentResult>>(
                s => s.GetByFilter(new AdvertiserAdjustementPercentageFilter { SelectedDay = day, IdAdvertiser = advertiser, from = -1, to = -1 }));
            Assert.Equal(new[] { 0.1m, -0.2m }.OrderBy(x => x), onDay.Select(x => x.Percentage).OrderBy(x => x));
            // Without a day, every day of the advertiser.
            Assert.Equal(3, (await Call<IAdvertiserAdjustementPercentageService, List<AdjustmentResult>>(
                s => s.GetByFilter(new AdvertiserAdjustementPercentageFilter { IdAdvertiser = advertiser, from = -1, to = -1 }))).Count);
            Assert.Contains(await Call<IAdvertiserAdjustementPercentageService, List<AdjustmentResult>>(s => s.GetAll()), x => x.Id == a.Id);

            // An update keeps its own day, advertiser and site, but can't take another row's.
            var change = new AdjustmentRequest { Id = a.Id, IdAdvertiser = advertiser, IdSite = w.Site.Id, Day = day, Percentage = 0.3m };
            await Call<IAdvertiserAdjustementPercentageService, AdjustmentResult>(s => s.Update(change));
            Assert.Equal(0.3m, Query(c => c.AdvertiserAdjustementPercentages.Single(x => x.Id == a.Id)).Percentage);
            // Moving a onto the other site, where a row for the same advertiser and day already
            // exists, fails ALREADY_EXIST.
            await Fails<IAdvertiserAdjustementPercentageService>(ErrorCodes.ALREADY_EXIST, s => s.Update(new AdjustmentRequest { Id = a.Id, IdAdvertiser = advertiser, IdSite = other.Site.Id, Day = day }));

            // Deletes only the other site's row on the day, leaving its day-after row.
            await Run<IAdvertiserAdjustementPercentageService>(s => s.DeleteByFilter(new AdvertiserAdjustementPercentageFilter { SelectedDay = day, IdSite = other.Site.Id, from = -1, to = -1 }));
            Assert.Equal(1, Query(c => c.AdvertiserAdjustementPercentages.Count(x => x.IdSite == other.Site.Id)));
            await Run<IAdvertiserAdjustementPercentageService>(s => s.Delete(a.Id));
            Assert.False(Query(c => c.AdvertiserAdjustementPercentages.Any(x => x.Id == a.Id)));

            // A request with neither advertiser nor bidder is rejected with PARAMETER_NULL.
            await Fails<IAdvertiserAdjustementPercentageService>(ErrorCodes.PARAMETER_NULL, s => s.Create(new AdjustmentRequest { IdSite = w.Site.Id, Day = day }));
            await Fails<IAdvertiserAdjustementPercentageService>(ErrorCodes.NOT_FOUND, s => s.Update(new AdjustmentRequest { Id = Id(), IdAdvertiser = advertiser, Day = day }));
        }

        /// <summary>
        /// Covers recomputing the partner advertiser's adjustments from the partner API for a date
        /// range.
        /// </summary>
        [Fact]
        public async Task RecomputeAdjustmentsAgainstPartnerStats()
        {
            var day = Day();
            var w = NewWorld(idAdvertiser: GarraVoAdvertiser);
            // Aggregates give 1000 impressions and 100 EUR on the day, and 1000 impressions and 50
            // EUR on the next day.
            Seed(Aggregate(w, day, 1000, 1000, 100m), Aggregate(w, day.AddDays(1), 1000, 1000, 50m));
            // The partner reports 900 views and 110 on the day. The row for another domain belongs
            // to no site of this world.
            PartnerStats(day, new { date = day.ToString("yyyy-MM-dd"), url = w.Site.Domain, partner = "Criteo", format = "PAVE HAUT", views = 900, total = 110.0m },
                new { date = day.ToString("yyyy-MM-dd"), url = "www.other.example", partner = "Criteo", format = "PAVE HAUT", views = 5, total = 1.0m });
            PartnerStats(day.AddDays(1), new { date = day.ToString("yyyy-MM-dd"), url = w.Site.Domain, partner = "Criteo", format = "PAVE HAUT", views = 1100, total = 45.0m });
            // A stale row for the day is replaced.
            Seed(new AdvertiserAdjustementPercentage { Id = Id(), IdAdvertiser = GarraVoAdvertiser, IdSite = w.Site.Id, Day = day, Percentage = 5m });

            // The range covers both days. The API is called once per day, and each day's
            // adjustment row is replaced.
            await Run<IAdvertiserAdjustementPercentageService>(s => s.UpdateGarraVoAdjustementPercentagesByBeginAndEndDate(day, day.AddDays(1)));

            var stored = Query(c => c.AdvertiserAdjustementPercentages.Where(a => a.IdSite == w.Site.Id).OrderBy(a => a.Day).ToList());
            // Day: (110 − 100) / 100 = 0.1 and (900 − 1000) / 1000 = −0.1. Next day: (45 − 50) /
            // 50 = −0.1 and (1100 − 1000) / 1000 = 0.1. The stale 5 % row is gone.
            Assert.Equal(new[] { (day, 0.1m, -0.1m, 110m), (day.AddDays(1), -0.1m, 0.1m, 45m) },
                stored.Select(a => (a.Day, a.Percentage, a.ImpressionsPercentage, a.CANetAdvertiser)));
            Assert.Contains(Stubs.HttpRequests(), r => r.Contains("/REST/stats") && r.Contains("date=" + day.ToString("yyyy-MM-dd")));
        }

        /// <summary>Display lines recorded through the service at the given time, one per CPM (0: a failed request).</summary>
        private static async Task Displays(StatsWorld w, SiteFormat placement, DateTime at, params decimal[] cpms)
        {
            // A CPM of 0 marks the line failed. Every line gets a fresh id and the given time, so
            // a test can place lines in past hours.
            foreach (var cpm in cpms)
            {
                var line = Line(w, w.Bidder.PrebidName, cpm);
                (line.Id, line.CreationDate, line.IdSiteFormat, line.Failed) = (Id(), at, placement.Id, cpm == 0);
                await Call<IAdDisplayService, AdDisplayResult>(s => s.Create(line));
            }
        }

        /// <summary>
        /// Covers the administrator reports from aggregates (V1 and the older form) and from stored
        /// daily stats (V2, by day, details).
        /// </summary>
        [Fact]
        public async Task AdministratorReports()
        {
            var day = Day();
            var w = await NewWorldByServices(idAdvertiser: GarraVoAdvertiser);
            var second = await AddSiteFormat(w, "Second", "Skin");
            // Aggregated from lines of past days on placements made today; a failed request makes an aggregate of its own.
            await Displays(w, w.SiteFormat, day.AddHours(10), 1000m, 1000m);
            await Displays(w, w.SiteFormat, day.AddHours(11), 0m);
            await Displays(w, w.SiteFormat, day.AddDays(1).AddHours(10), 1000m, 1000m);
            await Displays(w, second, day.AddHours(10), 1000m);
            await Run<IAggregatedAdDisplayService>(s => s.AggregateAdDisplays());
            // A 0.5 adjustment on the second day raises that day's figures by half.
            await Call<IAdvertiserAdjustementPercentageService, AdjustmentResult>(s => s.Create(
                new AdjustmentRequest { IdAdvertiser = GarraVoAdvertiser, IdSite = w.Site.Id, Day = day.AddDays(1), Percentage = 0.5m, ImpressionsPercentage = 0.5m }));
            var filter = new AggregatedAdDisplayFilter { BeginDateTime = day, EndDateTime = day.AddDays(1), IdSite = w.Site.Id, GroupBySiteFormat = true };

            // V1: from the aggregates, the second day's rows raised by their advertiser's adjustment (requests 2 + 1 + 2 × 1.5).
            var v1 = await Call<IDisplayStatServiceAdministrator, List<DisplayStatDTOAdministrator>>(s => s.GetByFilter(filter));
            var main = v1.Single(r => r.IdSiteFormat == w.SiteFormat.Id);
            // Requests 2 + 1 + 2 × 1.5 = 6 and impressions 2 + 2 × 1.5 = 5. USD is 2 + 2 × 1.5 =
            // 5, and the fill rate is 5 / 6, shown as 83.
            Assert.Equal((6L, 5L, 5m, 83m), (main.BidRequests, main.Impressions, main.CADollars, main.FillRate));
            Assert.Equal((1L, 1m), (v1.Single(r => r.IdSiteFormat == second.Id).Impressions, v1.Single(r => r.IdSiteFormat == second.Id).CADollars));
            var old = await Call<IDisplayStatServiceAdministrator, List<DisplayStatDTOAdministrator>>(s => s.GetByFilterOld(filter));
            // Four aggregates: the placement's 10:00, failed 11:00 and next-day rows, plus the
            // second placement's row.
            Assert.Equal(4, old.Count);

            // V2: from the stored daily stats.
            var stat = await ManualStat(w, w.SiteFormat, day, 1000, 500, 20m);
            await ManualStat(w, second, day.AddDays(1), 400, 100, 8m);
            var v2 = await Call<IDisplayStatServiceAdministrator, List<DisplayStatDTOAdministrator>>(s => s.GetByFilterV2(new AggregatedAdDisplayFilter { IdSite = w.Site.Id, GroupBySite = true }));
            // V2 sums the two manual stats: 1000 + 400 requests, 500 + 100 impressions and 20 + 8
            // EUR. The fill rate is 600 / 1400 ≈ 42.9, shown as 43.
            Assert.Equal((1400L, 600L, 28m, 43m), (Assert.Single(v2).BidRequests, v2[0].Impressions, v2[0].CAEuros, v2[0].FillRate));
            // A second user of the commercial company changes no total.
            await Call<IUserCompanyService, UserCompanyDTO.Result>(s => s.Create(new UserCompanyDTO.Request { IdUser = Id(), IdCompany = w.ComCompany.Id }));
            v2 = await Call<IDisplayStatServiceAdministrator, List<DisplayStatDTOAdministrator>>(s => s.GetByFilterV2(new AggregatedAdDisplayFilter { IdSite = w.Site.Id, GroupBySite = true }));
            Assert.Equal((1400L, 28m), (Assert.Single(v2).BidRequests, v2[0].CAEuros));
            var byDay = await Call<IDisplayStatServiceAdministrator, List<DisplayStatDTOAdministrator>>(s => s.GetByDay(new AggregatedAdDisplayFilter { IdSite = w.Site.Id, GroupBySite = true }));
            // Days come newest first.
            Assert.Equal(new[] { day.AddDays(1), day }, byDay.Select(r => r.Date));
            var details = await Call<IDisplayStatServiceAdministrator, List<DisplayStatDTOAdministrator>>(s => s.GetDetailsByFilter(new AggregatedAdDisplayFilter { IdSite = w.Site.Id }));
            // Details follow the same newest-first order: the next-day stat of 400 requests, then
            // the day's stat of 1000.
            Assert.Equal(new[] { 400L, 1000L }, details.Select(r => r.BidRequests));
            Assert.Equal(stat.Id, details[1].Id);
            await Fails<IDisplayStatServiceAdministrator>(ErrorCodes.PARAMETER_NULL, s => s.GetByFilterV2(null));
        }

        private static Task<DisplayStatDTOAdministrator> ManualStat(StatsWorld w, SiteFormat siteFormat, DateTime day, long requests, long impressions, decimal euros) =>
            Call<IDisplayStatServiceAdministrator, DisplayStatDTOAdministrator>(s => s.ManualSave(new DisplayStatDTOAdministrator
            {
                IdSiteFormat = siteFormat.Id, IdBidder = w.Bidder.Id, Date = day, BidRequests = requests, Impressions = impressions, CAEuros = euros, CADollars = euros * 2
            }));

        /// <summary>
        /// Covers generating daily stats from aggregates, manual stats and the validation errors.
        /// </summary>
        [Fact]
        public async Task GenerateSaveAndDeleteDailyStats()
        {
            var day = Day();
            var w = await NewWorldByServices(placement: "FULLPAGE", formatName: "GAM");
            var other = await AddSiteFormat(w, "Other", "GAM");
            // Three lines at 10:00 and one at 11:00 on the FULLPAGE placement, and one on the
            // other placement.
            await Displays(w, w.SiteFormat, day.AddHours(10), 1000m, 1000m, 1000m);
            await Displays(w, w.SiteFormat, day.AddHours(11), 1000m);
            await Displays(w, other, day.AddHours(10), 1000m);
            // Failed requests aggregate apart, with no bidder.
            await Displays(w, w.SiteFormat, day.AddHours(12), 0m, 0m);
            await Run<IAggregatedAdDisplayService>(s => s.AggregateAdDisplays());

            await Run<IDisplayStatServiceAdministrator>(s => s.GenerateByPeriod(day, day));
            // Running the generation twice checks that it stays idempotent.
            await Run<IDisplayStatServiceAdministrator>(s => s.GenerateByPeriod(day, day));

            // Only FULLPAGE site formats of the GAM format give stats, once per aggregate however often it runs.
            var generated = Query(c => c.DisplayStats.Where(d => d.IdSite == w.Site.Id).OrderBy(d => d.BidRequests).ToList());
            // The 1-request stat is the 11:00 aggregate and the 3-request stat the 10:00 one. The
            // 2-request stat is the failed pair with no bidder, and the other placement gives
            // none.
            Assert.Equal(new[] { 1L, 2L, 3L }, generated.Select(d => d.BidRequests));
            Assert.Null(generated[1].IdBidder);
            generated.RemoveAt(1);
            Assert.All(generated, d => Assert.Equal((false, w.Bidder.Id, "Bidder " + w.Tag, w.PubCompany.Id, w.ComCompany.Id, w.ComCompany.Name, 30m),
                (d.ManualInput, d.IdBidder, d.BidderName, d.IdCompanyPublisher, d.IdCompanyCommercial, d.CommercialCompanyName, d.CommissionEvlaVo)));

            // A manual stat: figures derived from the counts and revenue, the publisher margin and the site's commercial margin.
            var manual = await ManualStat(w, other, day, 200, 100, 10m);
            // With 200 requests, 100 impressions and 10 EUR: fill rate 50 and eCPM 10 / 100 × 1000
            // = 100 EUR, or 200 USD since dollars are doubled. The platform's 30 % is 3, the
            // publisher keeps 7, and the commercial gets 10 % of that, 0.7.
            Assert.Equal((50m, 100m, 200m, 3m, 7m, 0.7m), (manual.FillRate, manual.ECPMEuros, manual.ECPMDollars, manual.EvlaVoRevenuNetEuros, manual.PublisherRevenuNetEuros, manual.CommercialRevenuNetEuros));
            var stored = Query(c => c.DisplayStats.Single(d => d.Id == manual.Id));
            Assert.Equal((true, w.ComCompany.Id, "Bidder " + w.Tag), (stored.ManualInput, stored.IdCompanyCommercial, stored.BidderName));
            // A generation run after the manual save leaves the manual stat in place.
            await Run<IDisplayStatServiceAdministrator>(s => s.GenerateByPeriod(day, day));
            Assert.True(Query(c => c.DisplayStats.Any(d => d.Id == manual.Id)));

            await Run<IDisplayStatServiceAdministrator>(s => s.Delete(manual.Id));
            Assert.False(Query(c => c.DisplayStats.Any(d => d.Id == manual.Id)));
            // A manual stat with zero requests is refused.
            await Assert.ThrowsAsync<CommonException>(() => ManualStat(w, other, day, 0, 100, 10m));
            // DateTime.MinValue as the start counts as no date and fails PARAMETER_NULL.
            await Fails<IDisplayStatServiceAdministrator>(ErrorCodes.PARAMETER_NULL, s => s.GenerateByPeriod(DateTime.MinValue, day));
        }

        /// <summary>
        /// Wraps CSV text in a UTF-8 stream reader, as the import services read it.
        /// </summary>
        private static StreamReader Csv(string text) => new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text)));

        /// <summary>
        /// Covers the three partner CSV imports into the matching placements, the replacement of a
        /// day's row, and the error when the site lacks the expected placement.
        /// </summary>
        [Fact]
        public async Task ImportPartnerCsvFiles()
        {
            // The commercial company has no user: the row to replace is found all the same.
            var w = await NewWorldByServices(placement: "Header Partner 2", comUser: false);
            // Each importer writes to the placement whose name it looks for. The world's own
            // placement is "Header Partner 2", and the other two are added here.
            var p1 = await AddSiteFormat(w, "Partner 1 slot");
            var p3 = await AddSiteFormat(w, "Partner 3 slot");
            await Eur(0.9m);
            var day = Day();
            string d0 = day.ToString("yyyy-MM-dd"), d1 = day.AddDays(1).ToString("yyyy-MM-dd");

            // Revenue is read with a decimal dot whatever the server's culture.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            Assert.True(await Call<IDisplayStatServiceAdministrator, bool>(s => s.ImportAdsplusFile(Csv($"date,count,revenue\n{d0},1000,12.345\n{d1},2000,20\n"), w.Site.Id)));
            // Here the quoted "12,345" is a count with a thousands comma: 12345 requests. Revenue
            // 30 USD is 27 EUR at rate 0.9.
            Assert.True(await Call<IDisplayStatServiceAdministrator, bool>(s => s.ImportHilltopadsFile(Csv($"id,date,count,x,revenue\n1,{d0},\"12,345\",y,30\n"), w.Site.Id)));
            // The semicolon file's "1,500" becomes 1500 tag requests, with 4.5 USD.
            Assert.True(await Call<IDisplayStatServiceAdministrator, bool>(s => s.ImportMonetagFile(Csv($"date;count;revenue\n{d0};1,500;4.5\n"), w.Site.Id)));
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

            var stats = Query(c => c.DisplayStats.Where(d => d.IdSite == w.Site.Id).ToList());
            var adsplus = stats.Where(d => d.IdBidder == Partner("adsplus").Id).OrderBy(d => d.Date).ToList();
            Assert.Equal(new[] { (day, 1000L, 12.345m, 11.11m), (day.AddDays(1), 2000L, 20m, 18m) }, adsplus.Select(d => (d.Date, d.Impressions, d.CADollars, d.CAEuros)));
            Assert.Equal((p1.Id, 12345L, 27m), stats.Where(d => d.IdBidder == Partner("hilltopads").Id).Select(d => (d.IdSiteFormat, d.BidRequests, d.CAEuros)).Single());
            Assert.Equal((p3.Id, 1500L, 4.5m), stats.Where(d => d.IdBidder == Partner("monetag").Id).Select(d => (d.IdSiteFormat, d.TagRequests, d.CADollars)).Single());

            // A second import replaces the day's row of that site format and bidder, and only that one.
            await Call<IDisplayStatServiceAdministrator, bool>(s => s.ImportAdsplusFile(Csv($"date,count,revenue\n{d0},3000,30\n"), w.Site.Id));
            var after = Query(c => c.DisplayStats.Where(d => d.IdSite == w.Site.Id && d.Date == day).ToList());
            Assert.Equal(3000L, after.Single(d => d.IdBidder == Partner("adsplus").Id).Impressions);
            Assert.Equal(3, after.Count);

            // Importing with a null reader returns true.
            Assert.True(await Call<IDisplayStatServiceAdministrator, bool>(s => s.ImportAdsplusFile(null)));
            var none = await NewWorldByServices();
            // A fresh world has no "Header Partner 2" placement, so the import throws and the
            // message names the missing placement.
            var e = await Assert.ThrowsAsync<Exception>(() => Call<IDisplayStatServiceAdministrator, bool>(s => s.ImportAdsplusFile(Csv("a,b,c\n"), none.Site.Id)));
            Assert.Contains("Partner 2", e.Message);
        }

        /// <summary>
        /// Covers importing the partner API by day into stats, matched by site domain, partner name
        /// and format.
        /// </summary>
        [Fact]
        public async Task ImportPartnerApiStats()
        {
            var day = Day();
            var w = await NewWorldByServices(prebidName: "missena");
            // Created with partner format name "1", so the second bidder's MEGABANNER row lands on
            // this skin placement.
            var skin = await AddSiteFormat(w, "Skin", "Skin", garraVoFormat: "1");
            var vidoomy = await Call<IBidderService, BidderDTO.Result.Administrator>(s => s.Create(
                new BidderDTO.Request.Administrator { PrebidName = "vidoomy", Active = true, Company = CompanyJobTests.NewCompany("Vidoomy " + w.Tag) }));
            await Eur(0.8m);
            string d0 = day.ToString("yyyy-MM-dd");
            // Three rows for the world's bidder, two with spaces around the name, sum to 1100
            // views and 11 USD, which is 8.8 EUR at rate 0.8. The MEGABANNER row is 2.5 USD = 2
            // EUR. The zero-view row and the unknown domain's row leave no stat.
            PartnerStats(day,
                new { date = d0, url = w.Site.Domain, partner = " Missena ", format = "PAVE HAUT", views = 600, total = 6.0m },
                new { date = d0, url = w.Site.Domain, partner = " Missena ", format = "PAVE HAUT", views = 400, total = 4.0m },
                new { date = d0, url = w.Site.Domain, partner = "Missena", format = "PAVE HAUT", views = 100, total = 1.0m },
                new { date = d0, url = w.Site.Domain, partner = "Vidoomy", format = "MEGABANNER", views = 50, total = 2.5m },
                new { date = d0, url = w.Site.Domain, partner = "Vidoomy", format = "PAVE HAUT", views = 0, total = 1m },
                new { date = d0, url = "www.unknown.example", partner = "Vidoomy", format = "PAVE HAUT", views = 10, total = 1m });
            // This file's row carries the first day's date, yet its stat is dated the next day:
            // the stat takes the file's day.
            PartnerStats(day.AddDays(1), new { date = d0, url = w.Site.Domain, partner = "Missena", format = "PAVE HAUT", views = 10, total = 1m });

            var filter = new AggregatedAdDisplayFilter { BeginDateTime = day, EndDateTime = day.AddDays(1) };
            Assert.True(await Call<IDisplayStatServiceAdministrator, bool>(s => s.ImportGarraVo(filter)));

            var stats = Query(c => c.DisplayStats.Where(d => d.IdSite == w.Site.Id).OrderBy(d => d.Date).ThenBy(d => d.Impressions).ToList());
            Assert.Equal(new[] { (day, skin.Id, vidoomy.Id, 50L, 2m), (day, w.SiteFormat.Id, w.Bidder.Id, 1100L, 8.8m), (day.AddDays(1), w.SiteFormat.Id, w.Bidder.Id, 10L, 0.8m) },
                stats.Select(d => (d.Date, d.IdSiteFormat, d.IdBidder, d.Impressions, d.CAEuros)));
            // A filter without BeginDateTime throws ArgumentNullException.
            await Assert.ThrowsAsync<ArgumentNullException>(() => Call<IDisplayStatServiceAdministrator, bool>(s => s.ImportGarraVo(new AggregatedAdDisplayFilter { EndDateTime = day })));
        }

        /// <summary>
        /// Covers the commercial V2 and V1 reports, which include only rows whose site's publisher
        /// has a commercial of the user's company.
        /// </summary>
        [Fact]
        public async Task CommercialSeesOnlyItsOwnStats()
        {
            var day = Day();
            var w = await NewWorldByServices(placement: "FULLPAGE", formatName: "GAM");
            var other = await NewWorldByServices();
            await Displays(w, w.SiteFormat, day.AddHours(10), 1000m);
            await Displays(w, w.SiteFormat, day.AddDays(1).AddHours(10), 1000m, 1000m);
            await Displays(w, w.SiteFormat, day.AddDays(2).AddHours(10), 1000m);
            await Displays(other, other.SiteFormat, day.AddHours(10), 1000m);
            await Run<IAggregatedAdDisplayService>(s => s.AggregateAdDisplays());
            // A generated and a manual stat on one day: both are the commercial's.
            await Run<IDisplayStatServiceAdministrator>(s => s.GenerateByPeriod(day, day));
            await ManualStat(w, w.SiteFormat, day, 100, 50, 10m);
            await ManualStat(w, w.SiteFormat, day.AddDays(1), 100, 30, 5m);
            await ManualStat(other, other.SiteFormat, day, 100, 100, 99m);
            // A manual stat dated today is absent from the expected V2 rows.
            await ManualStat(w, w.SiteFormat, DateTime.UtcNow.Date, 100, 100, 1m);

            // The generated stat: one impression at CPM 1000 is 1 USD, 0.82 EUR; the publisher keeps 70 % of it, the commercial 10 % of that.
            var mine = await Call<IDisplayStatServiceCommercial, List<DisplayStatDTOCommercial>>(s => s.GetByFilterV2(
                new AggregatedAdDisplayFilterCommercial { IdCompany = w.ComCompany.Id, IdUser = w.ComUser, GroupByDay = true }));
            // Day: the generated 1 impression plus the manual 50 makes 51, and the publisher's 70
            // % of 0.82 + 10 EUR is 7.574, shown as 7.57. Next day: 70 % of 5 is 3.5. Rows come
            // newest first.
            Assert.Equal(new[] { (day.AddDays(1), 30L, 3.5m), (day, 51L, 7.57m) }, mine.Select(r => (r.Date, r.Impressions, r.RevenuEuros)));
            // The commercial's 10 % of 7.574 is 0.757, shown as 0.76.
            Assert.Equal(0.76m, mine[1].CommercialRevenuNetEuros);
            var notHis = await Call<IDisplayStatServiceCommercial, List<DisplayStatDTOCommercial>>(s => s.GetByFilterV2(
                new AggregatedAdDisplayFilterCommercial { IdCompany = w.ComCompany.Id, IdUser = other.ComUser }));
            Assert.Empty(notHis);

            // V1, from the aggregates: those of the days asked for, on the sites whose publisher's commercial is of the user's company.
            AggregatedAdDisplayFilterCommercial V1(string idUser) => new AggregatedAdDisplayFilterCommercial { IdCompany = w.ComCompany.Id, IdUser = idUser, BeginDateTime = day, EndDateTime = day.AddDays(1), GroupByDay = true };
            var v1 = await Call<IDisplayStatServiceCommercial, List<DisplayStatDTOCommercial>>(s => s.GetByFilter(V1(w.ComUser)));
            // V1 counts aggregate impressions: one on the day, two on the next. The third day
            // falls outside the range.
            Assert.Equal(new[] { (day, 1), (day.AddDays(1), 2) }, v1.Select(r => (r.Date, (int)r.Impressions)).OrderBy(r => r.Item1));
            Assert.Empty(await Call<IDisplayStatServiceCommercial, List<DisplayStatDTOCommercial>>(s => s.GetByFilter(V1(other.ComUser))));
            // The commercial filter needs a user id (USER_ID_EMPTY) and a company
            // (COMPANY_NOT_FOUND).
            await Fails<IDisplayStatServiceCommercial>(ErrorCodes.USER_ID_EMPTY, s => s.GetByFilterV2(new AggregatedAdDisplayFilterCommercial { IdCompany = w.ComCompany.Id }));
            await Fails<IDisplayStatServiceCommercial>(ErrorCodes.COMPANY_NOT_FOUND, s => s.GetByFilter(new AggregatedAdDisplayFilterCommercial { IdUser = w.ComUser }));
        }

        /// <summary>
        /// Covers the publisher V2, by-placement and V1 reports, limited to the user's own company.
        /// </summary>
        [Fact]
        public async Task PublisherSeesOnlyItsOwnStats()
        {
            var day = Day();
            var w = await NewWorldByServices(placement: "FULLPAGE", formatName: "GAM");
            var other = await NewWorldByServices(placement: "FULLPAGE", formatName: "GAM");
            // CPMs 1000, 1000 and 2000 add up to 4 USD. The other world's line must not appear.
            await Displays(w, w.SiteFormat, day.AddHours(10), 1000m, 1000m, 2000m);
            await Displays(other, other.SiteFormat, day.AddHours(10), 9000m);
            await Run<IAggregatedAdDisplayService>(s => s.AggregateAdDisplays());
            await Run<IDisplayStatServiceAdministrator>(s => s.GenerateByPeriod(day, day));
            // A manual stat beside the generated one: the publisher sees both.
            await ManualStat(w, w.SiteFormat, day, 100, 50, 10m);

            // The generated stat (3 requests, 3 impressions, 4 USD: 2.296 EUR for the publisher) and the manual one.
            var filter = new AggregatedAdDisplayFilter { IdCompany = w.PubCompany.Id, IdUser = w.PubUser, GroupBySite = true };
            var v2 = await Call<IDisplayStatServicePublisher, List<DisplayStatDTOPublisher>>(s => s.GetByFilterV2(filter));
            // 3 + 100 requests, 3 + 50 impressions, and 2.296 + 7 = 9.296 EUR shown as 9.3. The
            // fill rate is 53 / 103 ≈ 51.5, shown as 51.
            Assert.Equal((103L, 53L, 9.3m, 51m), (Assert.Single(v2).BidRequests, v2[0].Impressions, v2[0].RevenuEuros, v2[0].FillRate));
            var bySiteFormat = await Call<IDisplayStatServicePublisher, List<DisplayStatDTOPublisher>>(s => s.GetBySiteFormat(new AggregatedAdDisplayFilter { IdCompany = w.PubCompany.Id, IdUser = w.PubUser }));
            // The placement named FULLPAGE is listed on its own, followed by an "Others" row with
            // no impressions here.
            Assert.Equal(new[] { ("FULLPAGE", 53L), ("Others", 0L) }, bySiteFormat.Select(r => (r.SiteFormatName, r.Impressions)));
            var v1 = await Call<IDisplayStatServicePublisher, List<DisplayStatDTOPublisher>>(s => s.GetByFilter(
                new AggregatedAdDisplayFilter { IdCompany = w.PubCompany.Id, IdUser = w.PubUser, BeginDateTime = day, EndDateTime = day, GroupBySite = true }));
            // V1 reads only the aggregate: 3 impressions and 2.296 EUR, shown as 2.3.
            Assert.Equal((3L, 2.3m), (Assert.Single(v1).Impressions, v1[0].RevenuEuros));
            Assert.Empty(await Call<IDisplayStatServicePublisher, List<DisplayStatDTOPublisher>>(s => s.GetByFilterV2(
                new AggregatedAdDisplayFilter { IdCompany = w.PubCompany.Id, IdUser = other.PubUser })));
            // Without a company the publisher report fails COMPANY_NOT_FOUND.
            await Fails<IDisplayStatServicePublisher>(ErrorCodes.COMPANY_NOT_FOUND, s => s.GetByFilterV2(new AggregatedAdDisplayFilter { IdUser = w.PubUser }));
        }
    }
}
