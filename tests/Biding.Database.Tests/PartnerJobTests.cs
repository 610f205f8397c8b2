/*
 * Tests the partner synchronisation (prebid params and site-format tags) and the sellers.json
 * identifiers, header and seller entries. Seed builds a world through the services, with names
 * carrying a random tag so that runs can share one database. Each sync test first stages the
 * partner's reply with Answer, then runs the sync in a fresh scope, then reads the database from
 * another scope. The sellers.json tests check the service CRUD and error codes, and the file
 * written under Stubs.FtpRoot after each save. That file is written only while a header exists.
 */
using System.Text.Json;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Enumerations;
using Biding.Database.Models;
using Biding.Database.Repository;
using Biding.Database.Service;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static Biding.Database.Tests.FormatJobTests;
using static Biding.Database.Tests.OutsideCallTests;
using BidderResult = Biding.Database.DTO.BidderDTO.Result.Administrator;
using FormatResult = Biding.Database.DTO.FormatDTO.Result.Administrator;
using SiteResult = Biding.Database.DTO.SiteDTO.Result.Administrator;

namespace Biding.Database.Tests
{
    /// <summary>Partner sync into local data, and the sellers.json records and upload.</summary>
    public class PartnerJobTests
    {
        /// <summary>
        /// Advertiser id put on every seeded bidder and partner param. Every imported param is
        /// asserted to carry it.
        /// </summary>
        private const string PartnerAdvertiser = "fa83c294-382e-44ef-9107-eb6be6530bab";

        // Every partner key of the prebidIDs feed; the partner sends "" for the unused ones.
        private static readonly string[] PartnerKeys = ("Onetag,152media,Index,OpenX,RichAudience,Between,Adagio,TripleLift,Sharethrough,Adyoulike,E-Planning,Criteo,Sovrn,"
            + "Smile Wanted,Blueroostermedia,Teads,Adtelligent,Adform,Zemanta,Adpone,Otm,Emx Digital,Rtbhouse,Nobid,Adriver,Seedtag,Adaptmx,Yahoo,Missena,Vidoomy,"
            + "33Across,gumgum,GingerAd,Rise,Yandex,Ogury,YieldOne,Opera").Split(',');

        /// <summary>One element of the partner's prebidIDs answer: each bid is (partner key, bidder, params JSON).</summary>
        internal static Dictionary<string, string> PrebidEntry(string site, string format, params (string key, string bidder, string prms)[] bids)
        {
            // Every imported param is expected to take this siteId as its IdGarraVoSite.
            var entry = new Dictionary<string, string> { ["site"] = site, ["siteId"] = "4711", ["format"] = format };
            // Every partner key starts as "", so an entry with no bids still lists the full key
            // set, as the partner's feed does.
            foreach (var key in PartnerKeys)
            {
                entry[key] = "";
            }
            foreach (var bid in bids)
            {
                // prms goes in raw, so it must already be JSON. For example, ("Criteo",
                // "one1a2b3c4d", "{\"networkId\": 1}") becomes
                // {"bidder":"one1a2b3c4d","params":{"networkId": 1}}.
                entry[bid.key] = $"{{\"bidder\":\"{bid.bidder}\",\"params\":{bid.prms}}}";
            }
            return entry;
        }

        /// <summary>
        /// The seeded sites, formats and bidders, plus the tag appended to their names and domains.
        /// </summary>
        private record World(SiteResult A, SiteResult B, SiteResult Idle, FormatResult Pave, FormatResult Pave2, FormatResult Banner, FormatResult Plain, BidderResult One, BidderResult Two, BidderResult Three, string Tag);

        /// <summary>Two validated sites and one awaiting validation, formats whose sizes are linked to partner format names, partner bidders; through the services, one request each.</summary>
        private static async Task<World> Seed()
        {
            using (var scope = TestDatabase.Scope()) scope.Get<IGarraVoSynchronizationService>();
            // Eight hex characters appended to domains, format names and prebid names, so that
            // rows from earlier runs never match this run's partner entries.
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var publisher = await InScope(s => NewPublisher(s));
            Task<SiteResult> NewSite(string name, bool valid)
            {
                var site = SiteJobTests.NewSite(publisher.Company.Id, $"{name}-{tag}.example");
                // The idle site keeps the default status from SiteJobTests.NewSite, so it stays
                // out of validated-site handling.
                site.IdSiteStatus = valid ? ISiteStatusRepository.SiteStatusValide.Id : site.IdSiteStatus;
                return SiteJobTests.Create(site);
            }
            // Each format gets one 300x250 size carrying the same partner format name. The plain
            // format passes null and so has no partner link.
            async Task<FormatResult> NewFormat(string name, string idGarraVoFormatName)
            {
                var request = FormatJobTests.NewFormat(name + tag);
                request.IdGarraVoFormatName = idGarraVoFormatName;
                var format = await InScope(s => s.Get<IFormatService>().Create(request));
                await InScope(s => s.Get<IFormatSizeService>().Create(new FormatSizeDTO.Request.Administrator { IdFormat = format.Id, IdSize = ISizeRepository.Size300X250.Id, IdGarraVoFormatName = idGarraVoFormatName }));
                return format;
            }
            Task<BidderResult> NewBidder(string name)
            {
                var request = NewBidderRequest();
                (request.IdAdvertiser, request.PrebidName) = (PartnerAdvertiser, name + tag);
                return InScope(s => s.Get<IBidderService>().Create(request));
            }
            // pave and pave2 share the PAVE HAUT name, so one "PAVE HAUT" bid must link to both
            // formats.
            var pave = IGarraVoFormatNameRepository.GarraVoFormatNamePAVEHAUT.Id;
            // The awaits run left to right, so the sites, formats and bidders are created one
            // after another.
            return new World(await NewSite("a", true), await NewSite("b", true), await NewSite("idle", false), await NewFormat("pave", pave), await NewFormat("pave2", pave),
                await NewFormat("banner", IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNER.Id), await NewFormat("plain", null),
                await NewBidder("one"), await NewBidder("two"), await NewBidder("three"), tag);
        }

        /// <summary>
        /// An active param for a bidder that gets no bid in the reply. It survives a sync only if
        /// that sync version keeps existing partner params for the site.
        /// </summary>
        private static Task<BidderParamDTO.Result.Administrator> NewPartnerParam(SiteResult site, BidderResult bidder) => StatsData.Call<IBidderParamService, BidderParamDTO.Result.Administrator>(s => s.Create(new BidderParamDTO.Request.Administrator
        {
            IdAdvertiser = PartnerAdvertiser, IdBidder = bidder.Id, IdSite = site.Id, Param = "{}", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNamePAVEHAUT.Id, Active = true
        }));

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public async Task SyncPrebidParams_WritesParamsAndFormatLinks(int version)
        {
            // The value is discarded; only the evaluation of Stubs.HttpDataDir is wanted before
            // the reply is staged.
            _ = Stubs.HttpDataDir;
            var w = await Seed();
            // Bidder Three gets no bid, so neither stale param can be re-imported; whether each
            // survives depends only on the sync version.
            var staleOnA = await NewPartnerParam(w.A, w.Three);
            var staleOnIdle = await NewPartnerParam(w.Idle, w.Three);
            // The leading space in the site name must still resolve to site B.
            var onB = PrebidEntry(" " + w.B.Domain, "PAVE HAUT", ("Criteo", w.One.PrebidName, "{\"networkId\": 3}"));
            // A key the partner leaves out, or sends as null, is no bid.
            onB.Remove("Teads");
            // A null value sits beside a removed key; neither may create a param.
            onB["Opera"] = null;
            // Only the first two entries import: three params in all (A/One, A/Two, B/One). The
            // three entries after them fail on site, format name or bidder.
            Answer("prebidIDs.json", new[]
            {
                PrebidEntry(w.A.Domain, "PAVE HAUT", ("Criteo", w.One.PrebidName, "{\"networkId\": 1}"), ("Teads", w.Two.PrebidName, "{\"pageId\": 2}")),
                onB,
                // Entries with no local site, format name or bidder are dropped.
                PrebidEntry($"https://unknown-{w.Tag}.example", "PAVE HAUT", ("Criteo", w.One.PrebidName, "{}")),
                PrebidEntry(w.A.Domain, "NO SUCH FORMAT", ("Criteo", w.One.PrebidName, "{}")),
                PrebidEntry(w.B.Domain, "MEGABANNER", ("Adagio", "unknown" + w.Tag, "{}"))
            });
            // Syncing twice must leave exactly the same three params, with no duplicates from the
            // second run.
            for (int run = 0; run < 2; run++)
            {
                using var scope = TestDatabase.Scope();
                var sync = scope.Get<IGarraVoSynchronizationService>();
                await (version == 1 ? sync.SynchronizePrebidId() : version == 2 ? sync.SynchronizePrebidIdV2() : sync.SynchronizePrebidIdV3());
            }

            using var check = TestDatabase.Scope();
            var context = check.Get<BidingContext>();
            var sites = new[] { w.A.Id, w.B.Id, w.Idle.Id };
            // Includes the stale params, which the version checks at the end look for.
            var stored = context.BidderParams.Where(bp => sites.Contains(bp.IdSite)).ToList();
            // Ordering by Param gives networkId 1 (A, One), then networkId 3 (B, One), then pageId
            // 2 (A, Two).
            var imported = stored.Where(bp => bp.IdBidder != w.Three.Id).OrderBy(bp => bp.Param).ToList();
            // Params are stored re-serialised without the spaces sent by the partner:
            // {"networkId": 1} becomes {"networkId":1}.
            Assert.Equal(new[] { (w.A.Id, w.One.Id, "{\"networkId\":1}"), (w.B.Id, w.One.Id, "{\"networkId\":3}"), (w.A.Id, w.Two.Id, "{\"pageId\":2}") },
                imported.Select(bp => (bp.IdSite, bp.IdBidder, bp.Param)));
            Assert.All(imported, bp => Assert.Equal((PartnerAdvertiser, "4711", "2", true), (bp.IdAdvertiser, bp.IdGarraVoSite, bp.IdGarraVoFormatName, bp.Active)));
            var ids = imported.Select(bp => bp.Id).ToList();
            var myFormats = new[] { w.Pave.Id, w.Pave2.Id, w.Banner.Id, w.Plain.Id };
            // Restricted to this run's formats, so links from other tests sharing the database
            // don't count.
            var links = context.FormatBidderParams.Where(l => ids.Contains(l.IdBidderParam) && myFormats.Contains(l.IdFormat)).ToList();
            // Three imported params times the two PAVE HAUT formats gives 6. Banner and plain get
            // no links.
            Assert.Equal(6, links.Count);
            Assert.All(imported, bp => Assert.Equal(new[] { w.Pave.Id, w.Pave2.Id }.OrderBy(i => i), links.Where(l => l.IdBidderParam == bp.Id).Select(l => l.IdFormat).OrderBy(i => i)));
            // V1 only adds; V2 replaces every partner param; V3 replaces those of validated sites.
            Assert.Equal(version == 1, stored.Any(bp => bp.Id == staleOnA.Id));
            // V2 also removes staleOnIdle, while V1 and V3 keep it because the idle site is not
            // validated.
            Assert.Equal(version != 2, stored.Any(bp => bp.Id == staleOnIdle.Id));
        }

        [Fact]
        public async Task SyncTags_WritesSiteFormatTags()
        {
            _ = Stubs.HttpDataDir;
            // This scope stays open for the whole method; its context adds the site formats
            // directly, without a service.
            using var setup = TestDatabase.Scope();
            var w = await Seed();
            var context = setup.Get<BidingContext>();
            SiteFormat NewSiteFormat(SiteResult site, FormatResult format)
            {
                // Every row starts with the tag "old", so any row the sync leaves alone still
                // reads "old".
                var siteFormat = new SiteFormat { Id = Guid.NewGuid().ToString(), CreationDate = DateTime.UtcNow, ModificationDate = DateTime.UtcNow, Name = "sf " + w.Tag, IdSite = site.Id, IdFormat = format.Id, GarraVoTag = "old", Active = true };
                context.Add(siteFormat);
                return siteFormat;
            }
            var onA = NewSiteFormat(w.A, w.Pave);
            var onB = NewSiteFormat(w.B, w.Pave2);
            var bannerOnA = NewSiteFormat(w.A, w.Banner);
            var plainOnA = NewSiteFormat(w.A, w.Plain);
            // Saved before the sync runs, so the sync's own scope can find these rows.
            context.SaveChanges();
            // POP matches no seeded format, and the plain format has no partner name, so plainOnA
            // keeps "old".
            Answer("tags.json", new[]
            {
                new { site = w.A.Domain, format = "PAVE HAUT", tag = "<script>a</script>" },
                new { site = w.B.Domain, format = "PAVE HAUT", tag = "<script>b</script>" },
                new { site = w.A.Domain, format = "MEGABANNER", tag = "<script>c</script>" },
                new { site = w.A.Domain, format = "POP", tag = "<script>x</script>" }
            });
            using (var scope = TestDatabase.Scope())
            {
                await scope.Get<IGarraVoSynchronizationService>().synchronizeGarraVoTags();
            }
            var ids = new[] { onA.Id, onB.Id, bannerOnA.Id, plainOnA.Id };
            // Reads each tag through a fresh scope, so the values come from the database rather
            // than from the entities tracked by the setup context.
            string[] Tags()
            {
                using var check = TestDatabase.Scope();
                return ids.Select(id => check.Get<BidingContext>().SiteFormats.Single(sf => sf.Id == id).GarraVoTag).ToArray();
            }
            // Results follow the order of ids: onA, onB, bannerOnA, plainOnA.
            Assert.Equal(new[] { "<script>a</script>", "<script>b</script>", "<script>c</script>", "old" }, Tags());

            // A partner error body stops the sync and leaves the tags as they are.
            Answer("tags.json", new { code = 401, message = "bad account" });
            using (var scope = TestDatabase.Scope())
            {
                // ThrowsAnyAsync accepts the given exception type or any type derived from it, so
                // any failure passes.
                await Assert.ThrowsAnyAsync<Exception>(() => scope.Get<IGarraVoSynchronizationService>().synchronizeGarraVoTags());
            }
            // The failed sync must not have touched the tags written by the first one.
            Assert.Equal(new[] { "<script>a</script>", "<script>b</script>", "<script>c</script>", "old" }, Tags());
        }

        [Fact]
        public async Task SellersJsonIdentifiersCrud()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IIdentifierSellerJSONService>();
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var a = await service.Create(new IdentifierSellerJSONDTO.Request.Administrator { Name = "TAG-ID " + tag, Value = "v1" });
            var b = await service.Create(new IdentifierSellerJSONDTO.Request.Administrator { Name = "DUNS " + tag, Value = "v2" });
            // Two separate Get calls read the name and the value of the same identifier.
            Assert.Equal(("TAG-ID " + tag, "v1"), ((await service.Get(a.Id)).Name, (await service.Get(a.Id)).Value));
            Assert.Contains(await service.GetAll(), i => i.Id == b.Id && i.Value == "v2");

            await service.Update(new IdentifierSellerJSONDTO.Request.Administrator { Id = a.Id, Name = "TAG-ID " + tag, Value = "v3" });
            Assert.Equal("v3", scope.Get<BidingContext>().IdentifierSellerJSONs.Single(i => i.Id == a.Id).Value);
            await service.Delete(b.Id);
            // Get on a deleted id returns null, while Delete on it throws NOT_FOUND further down.
            Assert.Null(await service.Get(b.Id));
            Assert.False(scope.Get<BidingContext>().IdentifierSellerJSONs.Any(i => i.Id == b.Id));

            // Create honours a supplied Id and refuses one that is already stored.
            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, (await Assert.ThrowsAsync<ServiceException>(() => service.Create(new IdentifierSellerJSONDTO.Request.Administrator { Id = a.Id }))).ErrorCode.Code);
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, (await Assert.ThrowsAsync<ServiceException>(() => service.Update(new IdentifierSellerJSONDTO.Request.Administrator { Id = b.Id }))).ErrorCode.Code);
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, (await Assert.ThrowsAsync<ServiceException>(() => service.Delete(b.Id))).ErrorCode.Code);
            // An empty id is rejected with ID_IS_EMPTY before any lookup.
            Assert.Equal(ErrorCodes.ID_IS_EMPTY.Code, (await Assert.ThrowsAsync<ServiceException>(() => service.Get(""))).ErrorCode.Code);
        }

        /// <summary>Stores a sellers.json header through its service unless one is stored already.</summary>
        internal static async Task NewHeaderIfNone()
        {
            // The check and the create each use their own scope, each disposed before the next
            // step.
            using (var scope = TestDatabase.Scope())
            {
                // Any stored header is enough; the values used for creating a new one are then
                // ignored.
                if ((await scope.Get<ISellerJSONService>().GetAll()).Any()) return;
            }
            using (var scope = TestDatabase.Scope())
            {
                await scope.Get<ISellerJSONService>().Create(new SellerJSONDTO.Request.Administrator { ContactEmail = "sellers@example.com", ContactAddress = "1 rue A", Version = "1.0", Ext = "" });
            }
        }

        [Fact]
        public async Task SellersJsonHeaderCrud()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ISellerJSONService>();
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var a = await service.Create(new SellerJSONDTO.Request.Administrator { ContactEmail = $"a{tag}@example.com", ContactAddress = "1 rue A", Version = "1.0", Ext = "" });
            // Ext is left unset here, unlike the first header.
            var b = await service.Create(new SellerJSONDTO.Request.Administrator { ContactEmail = $"b{tag}@example.com", ContactAddress = "2 rue B", Version = "1.0" });
            Assert.Equal("1 rue A", (await service.Get(a.Id)).ContactAddress);
            Assert.Contains(await service.GetAll(), h => h.Id == b.Id && h.ContactEmail == $"b{tag}@example.com");

            // The update resends the same email and changes the address and the version.
            await service.Update(new SellerJSONDTO.Request.Administrator { Id = a.Id, ContactEmail = $"a{tag}@example.com", ContactAddress = "3 rue C", Version = "1.1" });
            var stored = scope.Get<BidingContext>().SellerJSONs.Single(h => h.Id == a.Id);
            Assert.Equal(("3 rue C", "1.1"), (stored.ContactAddress, stored.Version));
            await service.Delete(b.Id);
            Assert.Null(await service.Get(b.Id));
            Assert.False(scope.Get<BidingContext>().SellerJSONs.Any(h => h.Id == b.Id));

            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, (await Assert.ThrowsAsync<ServiceException>(() => service.Create(new SellerJSONDTO.Request.Administrator { Id = a.Id }))).ErrorCode.Code);
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, (await Assert.ThrowsAsync<ServiceException>(() => service.Update(new SellerJSONDTO.Request.Administrator { Id = b.Id }))).ErrorCode.Code);
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, (await Assert.ThrowsAsync<ServiceException>(() => service.Delete(b.Id))).ErrorCode.Code);
            // Here the empty id goes to Delete; the identifiers method sends it to Get.
            Assert.Equal(ErrorCodes.ID_IS_EMPTY.Code, (await Assert.ThrowsAsync<ServiceException>(() => service.Delete(""))).ErrorCode.Code);
        }

        [Fact]
        public async Task SellersJsonEntries_CrudFilterAndPublishedFile()
        {
            // The sellers.json file that the entry service publishes after each save.
            var published = Path.Combine(Stubs.FtpRoot, "www", "sellers.json");
            // Entries publish a file only while a header exists.
            await NewHeaderIfNone();
            using var scope = TestDatabase.Scope();
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var identifier = await scope.Get<IIdentifierSellerJSONService>().Create(new IdentifierSellerJSONDTO.Request.Administrator { Name = "TAG-ID " + tag, Value = "id" + tag });
            var service = scope.Get<ISellersSellerJSONService>();
            SellersSellerJSONDTO.Request.Administrator Entry(string name, SellerTypeEnum type) =>
                new SellersSellerJSONDTO.Request.Administrator { SellerId = name + tag, Name = name + " " + tag, Domain = $"{name}-{tag}.example", SellerType = type, Comment = "" };
            var a = await service.Create(Entry("a", SellerTypeEnum.PUBLISHER));
            var b = await service.Create(Entry("b", SellerTypeEnum.INTERMEDIARY));
            Assert.Equal(SellerTypeEnum.INTERMEDIARY, scope.Get<BidingContext>().SellersSellerJSONs.Single(s => s.Id == b.Id).SellerType);
            Assert.Equal("a" + tag, (await service.Get(a.Id)).SellerId);
            Assert.Contains(await service.GetAll(), s => s.Id == b.Id);
            // The ids match both a and b but the domain matches only b, so these filters intersect
            // and b alone comes back.
            Assert.Equal(b.Id, Assert.Single(await service.GetByFilter(new SellersSellerJSONFilter { SellerIds = new List<string> { "a" + tag, "b" + tag }, SellerDomains = new List<string> { $"b-{tag}.example" } })).Id);
            // Names given within one filter field combine as alternatives: both entries match.
            Assert.Equal(2, (await service.GetByFilter(new SellersSellerJSONFilter { SellerNames = new List<string> { "a " + tag, "b " + tag } })).Count);

            // No publish call is made; the creates alone must have rewritten the file.
            var file = JsonDocument.Parse(File.ReadAllText(published)).RootElement;
            // The top-level property names must appear in exactly this order.
            Assert.Equal(new[] { "sellers", "identifiers", "contact_email", "contact_address", "version", "ext" }, file.EnumerateObject().Select(p => p.Name));
            // The file's contact_email is compared with the first stored header.
            var header = (await scope.Get<ISellerJSONRepository>().GetAll()).First();
            Assert.Equal(header.ContactEmail, file.GetProperty("contact_email").GetString());
            Assert.Contains(file.GetProperty("identifiers").EnumerateArray(), i => i.GetProperty("name").GetString() == identifier.Name && i.GetProperty("value").GetString() == "id" + tag);
            // Returns the JSON text of the one seller with that seller_id, or null if none exists.
            // SingleOrDefault throws if the id appears twice.
            string Line(JsonElement f, string sellerId) => f.GetProperty("sellers").EnumerateArray().Where(s => s.GetProperty("seller_id").GetString() == sellerId).Select(s => s.ToString()).SingleOrDefault();
            // The empty Comment does not appear in the output, and seller_type is written as the
            // enum name.
            Assert.Equal($"{{\"seller_id\":\"a{tag}\",\"name\":\"a {tag}\",\"domain\":\"a-{tag}.example\",\"seller_type\":\"PUBLISHER\"}}", Line(file, "a" + tag));
            Assert.Contains("\"seller_type\":\"INTERMEDIARY\"", Line(file, "b" + tag));

            // Same SellerId and Id as entry a, with a new name and type BOTH.
            var change = Entry("a", SellerTypeEnum.BOTH);
            change.Id = a.Id;
            change.Name = "renamed " + tag;
            await service.Update(change);
            await service.Delete(b.Id);
            Assert.Null(await service.Get(b.Id));
            file = JsonDocument.Parse(File.ReadAllText(published)).RootElement;
            Assert.Contains($"\"name\":\"renamed {tag}\"", Line(file, "a" + tag));
            Assert.Contains("\"seller_type\":\"BOTH\"", Line(file, "a" + tag));
            // Deleting b drops its line from the republished file.
            Assert.Null(Line(file, "b" + tag));

            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, (await Assert.ThrowsAsync<ServiceException>(() => service.Create(new SellersSellerJSONDTO.Request.Administrator { Id = a.Id }))).ErrorCode.Code);
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, (await Assert.ThrowsAsync<ServiceException>(() => service.Delete(b.Id))).ErrorCode.Code);
            Assert.Equal(ErrorCodes.ID_IS_EMPTY.Code, (await Assert.ThrowsAsync<ServiceException>(() => service.Get(""))).ErrorCode.Code);
        }

        /// <summary>
        /// Once every header is deleted, saving an entry or creating a site must leave the
        /// published file absent.
        /// </summary>
        [Fact]
        public async Task WithNoHeaderYetEntryAndSiteSavesPublishNothing()
        {
            var published = Path.Combine(Stubs.FtpRoot, "www", "sellers.json");
            List<SellerJSONDTO.Result.Administrator> headers;
            // Headers are listed in one scope and each is deleted in its own scope.
            using (var scope = TestDatabase.Scope()) headers = await scope.Get<ISellerJSONService>().GetAll();
            foreach (var header in headers)
            {
                using var scope = TestDatabase.Scope();
                await scope.Get<ISellerJSONService>().Delete(header.Id);
            }
            // File.Delete does not throw when the file is already missing.
            File.Delete(published);

            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var entry = new SellersSellerJSONDTO.Request.Administrator { SellerId = tag, Name = tag, Domain = tag + ".example", SellerType = SellerTypeEnum.PUBLISHER, Comment = "" };
            // The stored Id is kept so the row can be found afterwards.
            using (var scope = TestDatabase.Scope()) entry.Id = (await scope.Get<ISellersSellerJSONService>().Create(entry)).Id;
            PublisherDTO.Result.Administrator publisher;
            using (var scope = TestDatabase.Scope()) publisher = await FormatJobTests.NewPublisher(scope);
            var site = await SiteJobTests.Create(SiteJobTests.NewSite(publisher.Company.Id));
            // site.Domain is a URL; the seller entry made for the site holds only its host.
            var host = new Uri(site.Domain).Host;
            using (var scope = TestDatabase.Scope())
            {
                Assert.True(scope.Get<BidingContext>().SellersSellerJSONs.Any(l => l.Id == entry.Id));
                // Creating the site added exactly one seller entry for its host, named after the
                // site.
                Assert.Equal(site.Name, scope.Get<BidingContext>().SellersSellerJSONs.Single(l => l.Domain == host).Name);
            }
            Assert.False(File.Exists(published));
        }
    }
}
