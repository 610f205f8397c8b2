/*
 * Tests bidder statements and publisher payments through the services, using the StatsData
 * helpers: NewWorld seeds the related rows, and Call, Run and Fails invoke a service. Query reads
 * the stored rows directly to confirm what was written. Statements come from manual CRUD, from
 * imports of partner spreadsheets, and from daily generation against display stats. The
 * differences checked are percentages of the bidder's own figure. Payments are written by the
 * administrator service and read back through the commercial and publisher services, each limited
 * to the given user's rows.
 */
using System.Text;
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Service;
using ExcelDataReader;
using Xunit;
using static Biding.Database.Tests.StatsData;
using PaymentRequest = Biding.Database.DTO.PublisherPaymentDTO.Request.Administrator;
using PaymentResult = Biding.Database.DTO.PublisherPaymentDTO.Result;
using StatementRequest = Biding.Database.DTO.BidderStatementDTO.Request.Administrator;
using StatementResult = Biding.Database.DTO.BidderStatementDTO.Result.Administrator;

namespace Biding.Database.Tests
{
    /// <summary>
    /// Each test seeds its own world through NewWorld, and the asserts filter by that world's ids.
    /// </summary>
    public class PaymentJobTests
    {
        /// <summary>
        /// Bidder impressions are fixed at 1000 against 900 on the platform, so every statement
        /// built here has a 10% impressions difference.
        /// </summary>
        private static StatementRequest Statement(StatsWorld w, DateTime day, decimal bidderEuros, decimal platformEuros) => new StatementRequest
        {
            IdBidder = w.Bidder.Id, BidderName = w.BidderCompany.Name, IdSite = w.Site.Id, SiteName = w.Site.Name, Day = day,
            BidderCANetEuros = bidderEuros, EvlaVoCANetEuros = platformEuros, BidderImpressions = 1000, EvlaVoImpressions = 900
        };

        [Fact]
        public async Task ManageBidderStatements()
        {
            var w = NewWorld();
            var day = Day();
            // Statements a and b are one day apart, so a grouping by day yields two rows.
            var a = await Call<IBidderStatementService, StatementResult>(s => s.Create(Statement(w, day, 100m, 80m)));
            var b = await Call<IBidderStatementService, StatementResult>(s => s.Create(Statement(w, day.AddDays(1), 50m, 60m)));
            Assert.Equal(w.Site.Name, (await Call<IBidderStatementService, StatementResult>(s => s.Get(a.Id))).SiteName);

            var change = Statement(w, day.AddDays(1), 50m, 70m);
            change.Id = b.Id;
            // The update moves b's platform euros from 60 to 70; Query confirms the stored value.
            await Call<IBidderStatementService, StatementResult>(s => s.Update(change));
            Assert.Equal(70m, Query(c => c.BidderStatements.Single(x => x.Id == b.Id)).EvlaVoCANetEuros);

            // Grouped by day, with the differences worked out on the sums.
            var byDay = await Call<IBidderStatementService, List<StatementResult>>(s => s.GetByFilter(new BidderStatementFilter { IdBidders = new List<string> { w.Bidder.Id }, GroupByDay = true }));
            // Newest day first. On day+1 the bidder has 50 against 70 on the platform: (50-70)/50
            // = -40%. On day the bidder has 100 against 80: (100-80)/100 = 20%. Impressions give
            // (1000-900)/1000 = 10% on both days.
            Assert.Equal(new[] { (day.AddDays(1), -40m, 10m), (day, 20m, 10m) }, byDay.Select(x => (x.Day, x.CANetDifference, x.ImpressionsDifference)));

            await Run<IBidderStatementService>(s => s.Delete(a.Id));
            Assert.False(Query(c => c.BidderStatements.Any(x => x.Id == a.Id)));
            var duplicate = Statement(w, day, 1m, 1m);
            duplicate.Id = b.Id;
            // A Create that reuses b's stored id fails with ALREADY_EXIST.
            await Fails<IBidderStatementService>(ErrorCodes.ALREADY_EXIST, s => s.Create(duplicate));
            // A freshly generated id matches no statement.
            await Fails<IBidderStatementService>(ErrorCodes.NOT_FOUND, s => s.Delete(Id()));
            await Fails<IBidderStatementService>(ErrorCodes.ID_IS_EMPTY, s => s.Delete(""));
        }

        /// <summary>A sheet as the partner's export gives it: a header row, the rows, a totals row.</summary>
        private static IExcelDataReader Sheet(params string[] lines) =>
            ExcelReaderFactory.CreateCsvReader(new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", lines) + "\n")));

        [Fact]
        public async Task ImportPartnerSpreadsheets()
        {
            var w = NewWorld();
            var day = Day();
            // The sheets carry dates in ISO yyyy-MM-dd form.
            string d0 = day.ToString("yyyy-MM-dd"), d1 = day.AddDays(1).ToString("yyyy-MM-dd");
            // The import is expected to convert dollar revenue to euros with the first Parameters
            // row's rate.
            var rate = Query(c => c.Parameters.First()).DollarToEuroExchangeRate;
            var yahoo = Partner("yahoo");
            var rubicon = Partner("rubicon");

            // Yahoo V1 sheet: the Total row must not become a statement, which leaves two rows in
            // the date range.
            Assert.True(await Call<IBidderStatementService, bool>(s => s.ImportYahooDatas(Sheet("day,name,impressions,revenue", $"{d0},a,1000,10", $"{d1},b,2000,20", "Total,,3000,30"))));
            // V1 rows are stored with no site.
            var v1 = Query(c => c.BidderStatements.Where(x => x.IdBidder == yahoo.Id && x.IdSite == null && x.Day >= day && x.Day <= day.AddDays(1)).OrderBy(x => x.Day).ToList());
            // 10 dollars becomes round(10 × rate, 2) euros. The difference is 100% because no
            // platform figures exist for these rows.
            Assert.Equal(new[] { (1000L, 10m, Math.Round(10 * rate, 2), 100m), (2000L, 20m, Math.Round(20 * rate, 2), 100m) },
                v1.Select(x => (x.BidderImpressions, x.BidderCANetDollars, x.BidderCANetEuros, x.CANetDifference)));
            Assert.Equal("Partner yahoo", v1[0].BidderName);

            // The domain cell holds only w.Tag, yet the row must land on w.Site.
            Assert.True(await Call<IBidderStatementService, bool>(s => s.ImportYahooDatasV2(Sheet("day,domain,x,impressions,revenue", $"{d0},{w.Tag},x,700,7", "Total,,,700,7"))));
            var v2 = Query(c => c.BidderStatements.Single(x => x.IdBidder == yahoo.Id && x.IdSite == w.Site.Id));
            Assert.Equal((day, 700L, 7m, w.Site.Name), (v2.Day, v2.BidderImpressions, v2.BidderCANetDollars, v2.SiteName));

            // Rows of unknown domains are skipped; a second import updates the same statement.
            var sheet = (decimal revenue) => Sheet("day,domain,impressions,revenue", $"{d0},{w.Site.Domain},500,{revenue}", $"{d0},www.nowhere-{w.Tag}.example,1,1", "Total,,501,6");
            Assert.True(await Call<IBidderStatementService, bool>(s => s.ImportRubiconDatas(sheet(5m))));
            Assert.True(await Call<IBidderStatementService, bool>(s => s.ImportRubiconDatas(sheet(6m))));
            var rows = Query(c => c.BidderStatements.Where(x => x.IdBidder == rubicon.Id && x.Day == day).ToList());
            // A single statement whose revenue is 6 shows that the second import updated the row
            // rather than adding one.
            Assert.Equal((w.Site.Id, 500L, 6m), (Assert.Single(rows).IdSite, rows[0].BidderImpressions, rows[0].BidderCANetDollars));
        }

        [Fact]
        public async Task GenerateDailyStatementsAgainstPartnerStats()
        {
            var day = Day();
            // The world's bidder is named "adpone", which the partner rows call "Adpone".
            var w = NewWorld(prebidName: "adpone");
            // A second bidder of the same company, with no display stats, so its platform figures
            // stay at zero.
            var otm = new Bidder { Id = Id(), IdCompany = w.BidderCompany.Id, PrebidName = "otm", active = true };
            Seed(otm);
            // The platform side for adpone: 900 impressions and 8 euros.
            await Call<IDisplayStatServiceAdministrator, DTO.DisplayStatDTOAdministrator>(s => s.ManualSave(new DTO.DisplayStatDTOAdministrator
            {
                IdSiteFormat = w.SiteFormat.Id, IdBidder = w.Bidder.Id, Date = day, BidRequests = 1000, Impressions = 900, CAEuros = 8m, CADollars = 10m
            }));
            // Adpone's two format rows must add up to 1000 views and 10 euros. Otm has one row of
            // 200 views and 4 euros.
            PartnerStats(day, new { date = day.ToString("yyyy-MM-dd"), url = w.Site.Domain, partner = "Adpone", format = "PAVE HAUT", views = 600, total = 6m },
                new { date = day.ToString("yyyy-MM-dd"), url = w.Site.Domain, partner = "Adpone", format = "MEGABANNER", views = 400, total = 4m },
                new { date = day.ToString("yyyy-MM-dd"), url = w.Site.Domain, partner = "Otm", format = "PAVE HAUT", views = 200, total = 4m });
            // The bidder's dollars are derived from its euros with this rate.
            var toDollars = Query(c => c.Parameters.First()).EuroToDollarExchangeRate;

            Assert.True(await Call<IBidderStatementService, bool>(s => s.GenerateBidderStatementsForADay(day)));
            // Generating the same day twice must still leave exactly two rows.
            Assert.True(await Call<IBidderStatementService, bool>(s => s.GenerateBidderStatementsForADay(day)));

            var rows = Query(c => c.BidderStatements.Where(x => x.IdSite == w.Site.Id).ToList());
            Assert.Equal(2, rows.Count);
            var adpone = rows.Single(x => x.IdBidder == w.Bidder.Id);
            // Differences: (10-8)/10 = 20% on revenue and (1000-900)/1000 = 10% on impressions.
            Assert.Equal((1000L, 10m, Math.Round(10 * toDollars, 2), 900L, 8m, 20m, 10m),
                (adpone.BidderImpressions, adpone.BidderCANetEuros, adpone.BidderCANetDollars, adpone.EvlaVoImpressions, adpone.EvlaVoCANetEuros, adpone.CANetDifference, adpone.ImpressionsDifference));
            var other = rows.Single(x => x.IdBidder == otm.Id);
            // Otm has no platform revenue, so its difference is (4-0)/4 = 100%. The bidder name is
            // the company's name.
            Assert.Equal((200L, 4m, 0m, 100m, w.BidderCompany.Name), (other.BidderImpressions, other.BidderCANetEuros, other.EvlaVoCANetEuros, other.CANetDifference, other.BidderName));
        }

        /// <summary>
        /// Income is one hundredth of the impressions (1000 impressions gives 10 euros), dated
        /// today in UTC.
        /// </summary>
        private static PaymentRequest Payment(StatsWorld w, int impressions) => new PaymentRequest { IdSite = w.Site.Id, Impressions = impressions, IncomesEuros = impressions / 100m, Date = DateTime.UtcNow.Date };

        [Fact]
        public async Task AdministratorManagesPayments()
        {
            var w = NewWorld();
            var a = await Call<IPublisherPaymentServiceAdministrator, PaymentResult.Administrator>(s => s.Create(Payment(w, 1000)));
            var b = await Call<IPublisherPaymentServiceAdministrator, PaymentResult.Administrator>(s => s.Create(Payment(w, 2000)));
            // Publisher, commercial and commission come from the site.
            Assert.Equal((w.Publisher.Id, w.Commercial.Id, 10m), (a.IdPublisher, a.IdCommercial, a.CommissionCommercial));
            var got = await Call<IPublisherPaymentServiceAdministrator, PaymentResult.Administrator>(s => s.Get(a.Id));
            Assert.Equal((w.Site.Name, w.PubCompany.Name, w.ComCompany.Name), (got.SiteName, got.PublisherName, got.CommercialName));

            var change = Payment(w, 1500);
            change.Id = a.Id;
            change.Paid = true;
            // The update changes the impressions to 1500 and marks the payment as paid.
            await Call<IPublisherPaymentServiceAdministrator, PaymentResult.Administrator>(s => s.Update(change));
            Assert.True(Query(c => c.PublisherPayments.Single(x => x.Id == a.Id)).Paid);

            var mine = await Call<IPublisherPaymentServiceAdministrator, List<PaymentResult.Administrator>>(s => s.GetByFilter(
                new PublisherPaymentFilterAdministrator { CommercialId = new List<string> { w.ComCompany.Id }, PublisherId = new List<string> { w.PubCompany.Id } }));
            // Filtering by both companies returns a (now 1500) and b (2000).
            Assert.Equal(new[] { 1500, 2000 }, mine.Select(x => x.Impressions).OrderBy(x => x));
            Assert.Equal(2, (await Call<IPublisherPaymentServiceAdministrator, List<PaymentResult.Administrator>>(s => s.GetAll())).Count(x => x.IdSite == w.Site.Id));

            await Run<IPublisherPaymentServiceAdministrator>(s => s.Delete(b.Id));
            Assert.False(Query(c => c.PublisherPayments.Any(x => x.Id == b.Id)));
            // A request with no site fails with SITE_NOT_FOUND.
            await Fails<IPublisherPaymentServiceAdministrator>(ErrorCodes.SITE_NOT_FOUND, s => s.Create(new PaymentRequest { Impressions = 1 }));
            // An unknown id fails with NOT_FOUND even when the site is valid.
            await Fails<IPublisherPaymentServiceAdministrator>(ErrorCodes.NOT_FOUND, s => s.Update(new PaymentRequest { Id = Id(), IdSite = w.Site.Id }));
        }

        [Fact]
        public async Task CommercialAndPublisherSeeOnlyTheirPayments()
        {
            var w = NewWorld();
            // A second world whose payment must stay invisible to the first world's users.
            var other = NewWorld();
            await Call<IPublisherPaymentServiceAdministrator, PaymentResult.Administrator>(s => s.Create(Payment(w, 1000)));
            await Call<IPublisherPaymentServiceAdministrator, PaymentResult.Administrator>(s => s.Create(Payment(w, 2000)));
            await Call<IPublisherPaymentServiceAdministrator, PaymentResult.Administrator>(s => s.Create(Payment(other, 3000)));

            // The commercial user of w sees w's two payments but not the 3000 of the other world.
            var commercial = await Call<IPublisherPaymentServiceCommercial, List<PaymentResult.Commercial>>(s => s.GetByFilter(new PublisherPaymentFilterCommercial { IdUser = w.ComUser }));
            Assert.Equal(new[] { 1000, 2000 }, commercial.Select(x => x.Impressions).OrderBy(x => x));
            Assert.All(commercial, x => Assert.Equal(w.ComCompany.Name, x.CommercialName));
            var publisher = await Call<IPublisherPaymentServicePublisher, List<PaymentResult.Publisher>>(s => s.GetByFilter(new PublisherPaymentFilterPublisher { IdUser = other.PubUser }));
            Assert.Equal(3000, Assert.Single(publisher).Impressions);
            // A commercial user's id used in the publisher view matches nothing.
            Assert.Empty(await Call<IPublisherPaymentServicePublisher, List<PaymentResult.Publisher>>(s => s.GetByFilter(new PublisherPaymentFilterPublisher { IdUser = w.ComUser })));

            // A filter with no user id fails with USER_ID_EMPTY in both views.
            await Fails<IPublisherPaymentServiceCommercial>(ErrorCodes.USER_ID_EMPTY, s => s.GetByFilter(new PublisherPaymentFilterCommercial()));
            await Fails<IPublisherPaymentServicePublisher>(ErrorCodes.USER_ID_EMPTY, s => s.GetByFilter(new PublisherPaymentFilterPublisher()));
        }
    }
}
