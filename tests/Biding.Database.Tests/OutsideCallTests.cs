/*
 * Tests the outgoing HTTP calls of the partner services (tags, statistics, prebid ids, site
 * registration) and the tag-server refresh. Each test writes the answer as a JSON file under
 * `Stubs.HttpDataDir`, calls a service, then reads the request log from `Stubs.HttpRequests` past
 * a count taken beforehand to check method, path, headers and body. A file named after the
 * endpoint plus ".error.json", holding a status, leads to the failures the tests expect. These
 * files are deleted in `finally` blocks so later calls get the normal answer.
 */
using System.Text.Json;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Service;
using Xunit;

namespace Biding.Database.Tests
{
    /// <summary>Partner API and tag server calls, through the services, against the HTTP stand-in.</summary>
    public class OutsideCallTests
    {
        /// <summary>
        /// The values every partner request must carry in its email and secretkey headers, checked
        /// by `PartnerRequest`.
        /// </summary>
        internal const string PartnerEmail = "api.user@example.com";
        internal const string PartnerSecret = "YOUR_SECRET_KEY";

        /// <summary>
        /// Serializes the body to JSON and overwrites any earlier answer stored under that file
        /// name.
        /// </summary>
        internal static void Answer(string name, object body) => File.WriteAllText(Path.Combine(Stubs.HttpDataDir, name), JsonSerializer.Serialize(body));

        /// <summary>
        /// Removes an answer file; `File.Delete` does not throw when the file is already gone.
        /// </summary>
        internal static void Forget(string name) => File.Delete(Path.Combine(Stubs.HttpDataDir, name));

        /// <summary>
        /// Each log line is one JSON document. Skipping the first count lines keeps only requests
        /// made after the count was taken, for example count 7 with 8 lines leaves one request.
        /// </summary>
        internal static List<JsonElement> RequestsSince(int count) => Stubs.HttpRequests().Skip(count).Select(l => JsonDocument.Parse(l).RootElement).ToList();

        /// <summary>
        /// Matches the header name regardless of case and returns its first value, or null when the
        /// header is missing.
        /// </summary>
        internal static string Header(JsonElement request, string name) =>
            request.GetProperty("headers").EnumerateObject().Where(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase)).Select(h => h.Value.GetString()).FirstOrDefault();

        /// <summary>The one request of this call, with the account headers the code sends.</summary>
        internal static JsonElement PartnerRequest(int before, string method, string endpoint)
        {
            // Exactly one request must have been logged since before, so a retry or an extra call
            // fails the test.
            var request = Assert.Single(RequestsSince(before));
            Assert.Equal(method, request.GetProperty("method").GetString());
            // Partner endpoints are checked under the "/REST/" path prefix.
            Assert.Equal("/REST/" + endpoint, request.GetProperty("path").GetString());
            Assert.Equal(PartnerEmail, Header(request, "email"));
            Assert.Equal(PartnerSecret, Header(request, "secretkey"));
            return request;
        }

        /// <summary>
        /// Stores an error answer with the given status and expects the call to throw
        /// `ArgumentException`. The `finally` block deletes the file even when the assertion fails,
        /// so the next test is not answered with the error.
        /// </summary>
        private static async Task<ArgumentException> FailsWithStatus(string endpoint, int status, Func<Task> call)
        {
            Answer(endpoint + ".error.json", new { status, body = new { code = status, message = "down" } });
            try
            {
                return await Assert.ThrowsAsync<ArgumentException>(call);
            }
            finally
            {
                Forget(endpoint + ".error.json");
            }
        }

        [Fact]
        public async Task FetchTags_GetWithAccountHeaders()
        {
            // The count is taken before the scope exists, so any request made while building
            // services would also be counted.
            int before = Stubs.HttpRequests().Length;
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IGarraVoTagsService>();
            Answer("tags.json", new[]
            {
                new { site = "https://www.site1pub1.com", format = "PAVE HAUT", tag = "<script>a</script>" },
                new { site = "https://www.site2pub1.com", format = "MEGABANNER", tag = "<script>b</script>" }
            });
            // The service returns a pair of data and error instead of throwing for an error
            // answer.
            var (tags, error) = await service.Get();
            Assert.Null(error);
            Assert.Equal(new[] { "PAVE HAUT", "MEGABANNER" }, tags.Select(t => t.Format));
            Assert.Equal("<script>b</script>", tags[1].Tag);
            Assert.Equal("https://www.site1pub1.com", tags[0].Site);
            // The tags call is a GET with an empty body.
            Assert.Equal("", PartnerRequest(before, "GET", "tags").GetProperty("body").GetString());

            // A JSON object with code and message, instead of an array, gives null tags and a set
            // error, with no exception.
            Answer("tags.json", new { code = 401, message = "bad account" });
            (tags, error) = await service.Get();
            Assert.Null(tags);
            Assert.NotNull(error);

            // For a 503 status the message names the `HttpStatusCode` member, here
            // ServiceUnavailable.
            var failure = await FailsWithStatus("tags", 503, () => service.Get());
            Assert.Contains("REST/tags gets the following status code: ServiceUnavailable", failure.Message);
        }

        [Fact]
        public async Task FetchStatistics_FormPostWithDateAndSite()
        {
            int before = Stubs.HttpRequests().Length;
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IGarraVoStatisticsService>();
            // The answer file name includes the requested day, so each date gets its own answer.
            Answer("stats.2001-02-03.json", new[]
            {
                new { date = "2001-02-03", siteId = "", url = "https://www.site1pub1.com", partner = "Criteo", format = "PAVE HAUT", views = 1200, total = 3.45m, visibilityAppnexus = "", visibilityGoogle = "" },
                new { date = "2001-02-03", siteId = "", url = "https://www.site2pub1.com", partner = "Teads", format = "MEGABANNER", views = 10, total = 0.5m, visibilityAppnexus = "", visibilityGoogle = "" }
            });
            // The time of day, 14:30, is dropped; only the date, in yyyy-MM-dd form, is sent.
            var (stats, error) = await service.Get(new DateTime(2001, 2, 3, 14, 30, 0));
            Assert.Null(error);
            Assert.Equal(2, stats.Count);
            Assert.Equal((1200, 3.45m, "Criteo", "https://www.site1pub1.com"), (stats[0].Views, stats[0].Total, stats[0].Partner, stats[0].Url));
            // The date string in the answer is parsed to midnight of that day.
            Assert.Equal(new DateTime(2001, 2, 3), stats[1].Date);
            var request = PartnerRequest(before, "POST", "stats");
            Assert.Equal("date=2001-02-03", request.GetProperty("body").GetString());
            // The statistics call posts a form-encoded body.
            Assert.StartsWith("application/x-www-form-urlencoded", Header(request, "Content-Type"));

            // The count is taken again so `PartnerRequest` sees only the second call.
            before = Stubs.HttpRequests().Length;
            Answer("stats.2001-02-04.json", new { code = 401, message = "bad account" });
            (stats, error) = await service.Get(new DateTime(2001, 2, 4), "77");
            Assert.Null(stats);
            Assert.NotNull(error);
            Assert.Equal("date=2001-02-04&siteId=77", PartnerRequest(before, "POST", "stats").GetProperty("body").GetString());

            // For a 500 status the message names InternalServerError.
            var failure = await FailsWithStatus("stats", 500, () => service.Get(new DateTime(2001, 2, 3)));
            Assert.Contains("REST/stats gets the following status code: InternalServerError", failure.Message);
        }

        [Fact]
        public async Task FetchPrebidParams_AllSitesOrOne()
        {
            int before = Stubs.HttpRequests().Length;
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IGarraVoPrebidIdService>();
            // Two answer entries: the first has two bidders, the second has one.
            Answer("prebidIDs.json", new[]
            {
                PartnerJobTests.PrebidEntry("https://www.site1pub1.com", "PAVE HAUT", ("Criteo", "criteo", "{\"networkId\": 1234}"), ("Teads", "teads", "{\"pageId\": 5}")),
                PartnerJobTests.PrebidEntry("https://www.site2pub1.com", "MEGABANNER", ("33Across", "33across", "{\"siteId\": \"x\"}"))
            });
            var (prebids, error) = await service.Get();
            Assert.Null(error);
            Assert.Equal(new[] { "PAVE HAUT", "MEGABANNER" }, prebids.Select(p => p.Format));
            Assert.Equal("4711", prebids[0].SiteId);
            // Bidders are sorted by name before comparing, so their order in the answer does not
            // matter.
            var bids = prebids[0].BidDTOList.OrderBy(b => b.Bidder).ToList();
            Assert.Equal(new[] { "criteo", "teads" }, bids.Select(b => b.Bidder));
            // The params are re-serialized compactly: the space after the colon in the answer is
            // dropped.
            Assert.Equal("{\"networkId\":1234}", bids[0].Params);
            Assert.Equal("33across", Assert.Single(prebids[1].BidDTOList).Bidder);
            // Without a site id the call posts an empty body.
            Assert.Equal("", PartnerRequest(before, "POST", "prebidIDs").GetProperty("body").GetString());

            before = Stubs.HttpRequests().Length;
            Answer("prebidIDs.json", new { code = 401, message = "bad account" });
            (prebids, error) = await service.Get("4711");
            Assert.Null(prebids);
            Assert.NotNull(error);
            // With a site id the body is "siteId=4711".
            Assert.Equal("siteId=4711", PartnerRequest(before, "POST", "prebidIDs").GetProperty("body").GetString());
        }

        [Fact]
        public async Task RegisterSite_LocalChecksThenJsonPost()
        {
            _ = Stubs.HttpDataDir;
            using var scope = TestDatabase.Scope();
            var context = scope.Get<BidingContext>();
            // The category id is "c" plus eight hex digits, unique per run, stored locally under
            // that partner id.
            var categoryId = "c" + Guid.NewGuid().ToString("N").Substring(0, 8);
            context.SiteCategories.Add(new SiteCategory { Name = "cat " + categoryId, IdGarraVo = categoryId, CreationDate = DateTime.UtcNow, ModificationDate = DateTime.UtcNow });
            // The XQ country is added only once, since runs on the same database may already hold
            // it.
            if (!context.Countries.Any(c => c.Alpha2ISOCode == "XQ"))
            {
                context.Countries.Add(new Country { Name = "Testland", FrenchName = "Testland", Alpha2ISOCode = "XQ", Alpha3ISOCode = "XQX", CreationDate = DateTime.UtcNow, ModificationDate = DateTime.UtcNow });
            }
            context.SaveChanges();
            var service = scope.Get<IGarraVoSiteService>();
            // Removes any addsite answer left by an earlier run before this call.
            Forget("addsite.json");

            int before = Stubs.HttpRequests().Length;
            // A category, country and visitors id that pass the local checks lead to one JSON
            // POST.
            Assert.NotNull(await service.Create(new GarraVoSiteDTO { categoryId = categoryId, country = "XQ", visitorsId = "3" }));
            var request = PartnerRequest(before, "POST", "addsite");
            Assert.StartsWith("application/json", Header(request, "Content-Type"));
            // The body is a JSON document carrying the three fields as they were given.
            var body = JsonDocument.Parse(request.GetProperty("body").GetString()).RootElement;
            Assert.Equal((categoryId, "XQ", "3"), (body.GetProperty("categoryId").GetString(), body.GetProperty("country").GetString(), body.GetProperty("visitorsId").GetString()));

            before = Stubs.HttpRequests().Length;
            // Each of these three inputs fails one local check with exactly `Exception` and a
            // French message: an unknown category, a three-letter country code, or a visitors id
            // of 9.
            Assert.Equal("La catégorie n'existe pas", (await Assert.ThrowsAsync<Exception>(() => service.Create(new GarraVoSiteDTO { categoryId = "nocat", country = "XQ", visitorsId = "3" }))).Message);
            Assert.Equal("Le code ISO Alpha 2 du pays n'existe pas", (await Assert.ThrowsAsync<Exception>(() => service.Create(new GarraVoSiteDTO { categoryId = categoryId, country = "XQZ", visitorsId = "3" }))).Message);
            Assert.Equal("Le visitor number Id n'existe pas", (await Assert.ThrowsAsync<Exception>(() => service.Create(new GarraVoSiteDTO { categoryId = categoryId, country = "XQ", visitorsId = "9" }))).Message);
            // None of the three failing checks sent a request.
            Assert.Empty(RequestsSince(before));

            // A visitors id of 2 passes the local checks, so the call reaches the server and meets
            // the 500 answer.
            var failure = await FailsWithStatus("addsite", 500, () => service.Create(new GarraVoSiteDTO { categoryId = categoryId, country = "XQ", visitorsId = "2" }));
            Assert.Contains("REST/addsite gets the following status code: InternalServerError", failure.Message);
        }

        [Fact]
        public async Task RefreshTags_EveryServerInOrderWithBasicHeader()
        {
            _ = Stubs.HttpDataDir;
            // Ten hosts: tag-eu-1 to 5, then tag-eu-sbg-1 to 5. The assertion below expects them
            // in this order.
            var hosts = Enumerable.Range(1, 5).Select(i => $"tag-eu-{i}.api.adserver.example")
                .Concat(Enumerable.Range(1, 5).Select(i => $"tag-eu-sbg-{i}.api.adserver.example")).ToList();
            // One server failing must not stop the others.
            Answer(hosts[2] + ".error.json", new { status = 500 });
            // The count is taken after the error file is written and before the refresh.
            int before = Stubs.HttpRequests().Length;
            // The `finally` block deletes the third host's error file whatever the refresh does.
            try
            {
                using var scope = TestDatabase.Scope();
                await scope.Get<IChildServerService>().RefreshTags();
            }
            finally
            {
                Forget(hosts[2] + ".error.json");
            }
            var requests = RequestsSince(before);
            // Every host is called once, in list order, including the one answering 500, at its
            // own "/api/public/Synchronization/UpdateSiteFormats" path.
            Assert.Equal(hosts.Select(h => $"/{h}/api/public/Synchronization/UpdateSiteFormats"), requests.Select(r => r.GetProperty("path").GetString()));
            Assert.All(requests, r =>
            {
                Assert.Equal("GET", r.GetProperty("method").GetString());
                // Every refresh request is a GET carrying the same fixed Basic Authorization
                // value.
                Assert.Equal("Basic c3luYy1hY2NvdW50QGFkc2VydmVyLmV4YW1wbGU6PFBBU1NXT1JEPg==", Header(r, "Authorization"));
            });
        }
    }
}
