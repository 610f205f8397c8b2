/*
 * Runs the format, format script, format size, bidder param, bidder-site and format-bidder-param
 * services against the database that TestDatabase scopes open, and checks their results, stored
 * rows and error codes. The static helpers build requests from fixed reference ids and randomized
 * names, create publishers, sites, bidders and formats through the services, and read rows
 * straight from the BidingContext. Each fact creates the rows it checks, so it relies only on
 * seeded reference data such as sizes, format types and names. Some steps run in a scope of their
 * own through InScope, while the fact's own scope keeps its context and tracked entities.
 */
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using Biding.Database.Service;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Biding.Database.Tests
{
    public class FormatJobTests
    {
        /// <summary>
        /// Appends a space and the first 8 hex digits of a new GUID, so "format" becomes something
        /// like "format 3f2a9c1b". Repeated runs against the same database then don't collide on
        /// names.
        /// </summary>
        private static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N").Substring(0, 8);

        internal static BidingContext Db(IServiceScope scope) => scope.Get<BidingContext>();

        /// <summary>
        /// Single throws when no row or more than one row has the id, so a missing or duplicated
        /// row fails the assertion.
        /// </summary>
        internal static T Row<T>(IServiceScope scope, string id) where T : Entity => Db(scope).Set<T>().Single(e => e.Id == id);

        /// <summary>One call in a scope of its own, as one request of a web host.</summary>
        internal static async Task<T> InScope<T>(Func<IServiceScope, Task<T>> call) { using var s = TestDatabase.Scope(); return await call(s); }

        internal static async Task InScope(Func<IServiceScope, Task> call) { using var s = TestDatabase.Scope(); await call(s); }

        /// <summary>
        /// ThrowsAnyAsync also accepts subclasses of CommonException. Only the numeric Code of the
        /// error is compared, not the message.
        /// </summary>
        internal static async Task Throws(ErrorCode code, Func<Task> call) => Assert.Equal(code.Code, (await Assert.ThrowsAnyAsync<CommonException>(call)).ErrorCode.Code);

        /// <summary>
        /// Uses the 15 percent margin and the Display, Desktop, Outstream and PAVEHAUT reference
        /// ids that the format facts read back. The idFormatJs parameter is left null unless a
        /// script is wanted.
        /// </summary>
        internal static FormatDTO.Request.Administrator NewFormat(string name, string idFormatJs = null) => new FormatDTO.Request.Administrator
        {
            Name = name,
            Informations = "info",
            MargePercentage = 15,
            IdFormatType = IFormatTypeRepository.FormatTypeDisplay.Id,
            IdFormatDiffusion = IFormatDiffusionRepository.FormatDiffusionDesktop.Id,
            IdVideoContext = IVideoContextRepository.VideoContextOutstream.Id,
            IdFormatJs = idFormatJs,
            IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNamePAVEHAUT.Id,
            Active = true,
            DemoWidth = 300,
            DemoHeight = 250
        };

        internal static Task<FormatDTO.Result.Administrator> CreateFormat(IServiceScope scope, string idFormatJs = null) => scope.Get<IFormatService>().Create(NewFormat(Unique("format"), idFormatJs));

        internal static async Task<string> NewFormatId(IServiceScope scope) => (await CreateFormat(scope)).Id;

        internal static async Task<PublisherDTO.Result.Administrator> NewPublisher(IServiceScope scope) =>
            await scope.Get<IPublisherService>().Create(new PublisherDTO.Request.Administrator
            {
                Active = true,
                MargePercentage = 20,
                Company = new CompanyDTO.Request.Administrator { Name = Unique("publisher"), City = "Paris" }
            });

        /// <summary>
        /// The domain is built from a full GUID, so each site gets a distinct domain as well as a
        /// distinct name.
        /// </summary>
        internal static async Task<string> NewSite(IServiceScope scope, string idPublisher) =>
            (await scope.Get<ISiteService>().Create(new SiteDTO.Request.Administrator { IdPublisher = idPublisher, Name = Unique("site"), Domain = "http://" + Guid.NewGuid().ToString("N") + ".example" })).Id;

        /// <summary>
        /// The prebid name has its space removed, so "prebid 3f2a9c1b" becomes "prebid3f2a9c1b".
        /// </summary>
        internal static BidderDTO.Request.Administrator NewBidderRequest() => new BidderDTO.Request.Administrator
        {
            PrebidName = Unique("prebid").Replace(" ", ""),
            Active = true,
            MargePercentage = 10,
            Company = new CompanyDTO.Request.Administrator { Name = Unique("bidder"), City = "Paris" }
        };

        internal static async Task<BidderDTO.Result.Administrator> NewBidder(IServiceScope scope) => await scope.Get<IBidderService>().Create(NewBidderRequest());

        /// <summary>
        /// Every param built here has the PAVEHAUT name and the Desktop diffusion, which the
        /// garra-vo-name filters further down depend on.
        /// </summary>
        internal static BidderParamDTO.Request.Administrator NewParam(string idBidder, string idSite, string param) => new BidderParamDTO.Request.Administrator
        {
            IdBidder = idBidder,
            IdSite = idSite,
            Param = param,
            IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNamePAVEHAUT.Id,
            IdFormatDiffusion = IFormatDiffusionRepository.FormatDiffusionDesktop.Id,
            Active = true
        };

        /// <summary>
        /// Creates two params on one site and one on a second site, links some of them to a format,
        /// and checks the lookups by publisher, format, placement and filter. It then updates and
        /// deletes a param and checks the error codes.
        /// </summary>
        [Fact]
        public async Task BidderParamsCrudAndLookups()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IBidderParamService>();
            var publisher = await NewPublisher(scope);
            var site = await NewSite(scope, publisher.Id);
            // The second site is created in a separate scope, and it is the one the placement
            // lookups must leave out.
            var site2 = await InScope(s => NewSite(s, publisher.Id));
            var bidder = await NewBidder(scope);
            var format = await CreateFormat(scope);
            var a = await service.Create(NewParam(bidder.Id, site, "{\"placementId\":1}"));
            var b = await service.Create(NewParam(bidder.Id, site, "{\"placementId\":2}"));
            // The result carries the resolved reference names, not only the ids.
            Assert.Equal(IGarraVoFormatNameRepository.GarraVoFormatNamePAVEHAUT.Name, a.GarraVoFormatName.Name);
            Assert.Equal("Desktop", a.FormatDiffusion.Name);
            Assert.Equal("{\"placementId\":2}", Row<BidderParam>(scope, b.Id).Param);
            Assert.Equal("{\"placementId\":1}", (await service.Get(a.Id)).Param);

            // Only a and b exist for this publisher at this point, both on the first site, so
            // exactly 2 are expected.
            var byPublisher = await service.GetByPublisherId(publisher.Id);
            Assert.Equal(2, byPublisher.Count);
            Assert.All(byPublisher, p => Assert.Equal(bidder.Company.Name, p.BidderName));
            await scope.Get<IFormatBidderParamService>().Create(new FormatBidderParamDTO.Request.Administrator { IdFormat = format.Id, IdBidderParam = a.Id });
            Assert.Equal(a.Id, Assert.Single(await service.GetByFormatId(format.Id)).Id);
            // After a is linked to the format, b must appear among the params not in the format
            // and a must not.
            var notIn = await service.GetBidderParamsNotInFormat(format.Id);
            Assert.Contains(notIn, p => p.Id == b.Id);
            Assert.DoesNotContain(notIn, p => p.Id == a.Id);
            Assert.Contains(await service.GetAllWithInactivesByFilter(new BidderParamFilter()), p => p.Id == b.Id);
            // A placement gives the params of its site linked to its format; the filter applies each member it is given.
            var elsewhere = await InScope(s => s.Get<IBidderParamService>().Create(NewParam(bidder.Id, site2, "{}")));
            await InScope(s => s.Get<IFormatBidderParamService>().Create(new FormatBidderParamDTO.Request.Administrator { IdFormat = format.Id, IdBidderParam = elsewhere.Id }));
            var placement = await InScope(s => s.Get<ISiteFormatService>().Create(new SiteFormatDTO.Request.Administrator { Name = Unique("tag"), IdSite = site, IdFormat = format.Id }));
            Assert.Equal(a.Id, Assert.Single(await InScope(s => s.Get<IBidderParamService>().GetAllWithInactivesBySiteFormatId(placement.Id))).Id);
            // Each call builds its filter with one bidder, one format name and the placement, and
            // runs in a fresh scope.
            Task<List<BidderParamDTO.Result.Administrator>> Filtered(string idBidder, string idGarraVoFormatName) => InScope(s => s.Get<IBidderParamService>().GetAllWithInactivesByFilter(
                new BidderParamFilter { IdBidders = new List<string> { idBidder }, IdGarraVoFormatNames = new List<string> { idGarraVoFormatName }, IdSiteFormat = placement.Id }));
            Assert.Equal(a.Id, Assert.Single(await Filtered(bidder.Id, IGarraVoFormatNameRepository.GarraVoFormatNamePAVEHAUT.Id)).Id);
            // A random bidder id matches nothing, so the bidder member narrows the result even
            // when the other members match.
            Assert.Empty(await Filtered(Guid.NewGuid().ToString(), IGarraVoFormatNameRepository.GarraVoFormatNamePAVEHAUT.Id));
            // The params were created with PAVEHAUT, so asking for MEGABANNER returns nothing.
            Assert.Empty(await Filtered(bidder.Id, IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNER.Id));
            // The partner's params of a placement, and the active params of a validated site's placement, are those of its site.
            var partnerParams = new List<string>();
            // For each site, this creates a param carrying the partner advertiser, links it to the
            // format, and marks the site as validated.
            foreach (var idSite in new[] { site, site2 })
            {
                var partner = NewParam(bidder.Id, idSite, "{}");
                partner.IdAdvertiser = StatsData.GarraVoAdvertiser;
                partnerParams.Add((await InScope(s => s.Get<IBidderParamService>().Create(partner))).Id);
                await InScope(s => s.Get<IFormatBidderParamService>().Create(new FormatBidderParamDTO.Request.Administrator { IdFormat = format.Id, IdBidderParam = partnerParams.Last() }));
                // ExecuteUpdate writes the status directly in the database without loading the
                // site into this scope's context.
                Db(scope).Sites.Where(x => x.Id == idSite).ExecuteUpdate(u => u.SetProperty(x => x.IdSiteStatus, ISiteStatusRepository.SiteStatusValide.Id));
            }
            // Only the partner param of the placement's own site is expected; the one on site2 is
            // left out.
            Assert.Equal(partnerParams[0], Assert.Single(await InScope(s => s.Get<IBidderParamRepository>().GetBidderParamsGarraVoBySiteFormatId(placement.Id))).Id);
            // Both lists are sorted before comparing, so the order the repository returns doesn't
            // matter. b has no link to the format, and the site2 params belong to another site, so
            // neither appears.
            Assert.Equal(new[] { a.Id, partnerParams[0] }.OrderBy(i => i), (await InScope(s => s.Get<IBidderParamRepository>().GetBySiteFormatId(placement.Id))).Select(p => p.Id).OrderBy(i => i));

            // The update request carries b's id and sets Active to false, which the next assertion
            // reads back from the row.
            var change = NewParam(bidder.Id, site, "{\"placementId\":3}");
            change.Id = b.Id;
            change.Active = false;
            await service.Update(change);
            Assert.False(Row<BidderParam>(scope, b.Id).Active);

            // A new scope, as the next request: the links created above stay tracked by this one.
            using var next = TestDatabase.Scope();
            service = next.Get<IBidderParamService>();
            await service.Delete(a.Id);
            Assert.Null(await service.Get(a.Id));
            // Deleting the param also removes its links to formats.
            Assert.False(Db(next).FormatBidderParams.Any(l => l.IdBidderParam == a.Id));

            // A second delete of the same id gives NOT_FOUND rather than succeeding silently.
            await Throws(ErrorCodes.NOT_FOUND, () => service.Delete(a.Id));
            // A random bidder id makes Create fail with BIDDER_NOT_FOUND.
            await Throws(ErrorCodes.BIDDER_NOT_FOUND, () => service.Create(NewParam(Guid.NewGuid().ToString(), site, "{}")));
        }

        /// <summary>
        /// Covers the bidder-site links made when a bidder is created, plus explicit create, read,
        /// update and delete and their error codes.
        /// </summary>
        [Fact]
        public async Task BidderSiteLinks()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IBidderSiteServiceAdministrator>();
            var site = await NewSite(scope, (await NewPublisher(scope)).Id);
            var siteName = Row<Site>(scope, site).Name;
            var bidder = await NewBidder(scope);
            var other = await NewBidder(scope);
            // Creating a bidder links it to every site; the links come sorted by bidder name.
            var links = await service.GetByIdSite(site);
            // Compares the names with a sorted copy of themselves, which fails if any two
            // neighbors are out of order.
            Assert.Equal(links.Select(l => l.BidderName).OrderBy(n => n), links.Select(l => l.BidderName));
            // Links of bidders created by other runs are filtered out, so only the two new bidders
            // are compared.
            Assert.Equal(new[] { bidder.Company.Name, other.Company.Name }.OrderBy(n => n), links.Where(l => l.IdBidder == bidder.Id || l.IdBidder == other.Id).Select(l => l.BidderName));
            Assert.All(links, l => Assert.Equal(siteName, l.SiteName));
            // The link generated for the second bidder is deleted first, so that the explicit
            // Create below adds the same pair again.
            var generated = links.Single(l => l.IdBidder == other.Id);
            await service.Delete(generated.Id);
            Assert.False(Db(scope).BidderSites.Any(l => l.Id == generated.Id));

            var created = await service.Create(new BidderSiteDTO.Request.Administrator { IdSite = site, IdBidder = other.Id, Active = true });
            var got = await service.Get(created.Id);
            Assert.Equal(other.Company.Name, got.BidderName);
            Assert.Equal(siteName, got.SiteName);
            Assert.Contains(await service.GetAll(), l => l.Id == created.Id);
            Assert.Contains(await service.GetByIdBidder(other.Id), l => l.Id == created.Id && l.SiteName == siteName);
            await service.Update(new BidderSiteDTO.Request.Administrator { Id = created.Id, IdSite = site, IdBidder = other.Id, Active = false });
            Assert.False(Row<BidderSite>(scope, created.Id).Active);

            // IdSite is left null here, which gives SITE_NOT_FOUND.
            await Throws(ErrorCodes.SITE_NOT_FOUND, () => service.Create(new BidderSiteDTO.Request.Administrator { IdBidder = other.Id }));
            await Throws(ErrorCodes.NOT_FOUND, () => service.Delete(generated.Id));
        }

        /// <summary>
        /// Links one bidder param to two formats, checks the lookups and the duplicate check, then
        /// updates and deletes the links in a new scope.
        /// </summary>
        [Fact]
        public async Task FormatBidderParamLinks()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IFormatBidderParamService>();
            var site = await NewSite(scope, (await NewPublisher(scope)).Id);
            var bidder = await NewBidder(scope);
            var f1 = await CreateFormat(scope);
            var f2 = await CreateFormat(scope);
            var param = await scope.Get<IBidderParamService>().Create(NewParam(bidder.Id, site, "{}"));
            var l1 = await service.Create(new FormatBidderParamDTO.Request.Administrator { IdFormat = f1.Id, IdBidderParam = param.Id });
            var l2 = await service.Create(new FormatBidderParamDTO.Request.Administrator { IdFormat = f2.Id, IdBidderParam = param.Id });
            Assert.Equal(f1.Id, (await service.Get(l1.Id)).IdFormat);
            Assert.Equal(l2.Id, (await service.GetByFormatIdAndBidderParamId(f2.Id, param.Id)).Id);
            // The count through the service and the count of stored rows must both be 2, one for
            // each format.
            Assert.Equal(2, (await service.GetByBidderParamId(param.Id)).Count);
            Assert.Equal(2, Db(scope).FormatBidderParams.Count(l => l.IdBidderParam == param.Id));

            // This pair of format and param already exists as l1, so the model check returns one
            // error with this French message and Create fails with ALREADY_EXIST.
            var duplicate = new FormatBidderParamDTO.Request.Administrator { IdFormat = f1.Id, IdBidderParam = param.Id };
            Assert.Equal("Ce format a déjà ce bidder param.", Assert.Single(await service.GetModelError(duplicate)).Message);
            await Throws(ErrorCodes.ALREADY_EXIST, () => service.Create(duplicate));

            using var next = TestDatabase.Scope();
            service = next.Get<IFormatBidderParamService>();
            var f3 = await CreateFormat(next);
            // Moves l2 from f2 to f3; both the returned value and the stored row must show f3.
            Assert.Equal(f3.Id, (await service.Update(new FormatBidderParamDTO.Request.Administrator { Id = l2.Id, IdFormat = f3.Id, IdBidderParam = param.Id })).IdFormat);
            Assert.Equal(f3.Id, Row<FormatBidderParam>(next, l2.Id).IdFormat);
            await service.Delete(l1.Id);
            Assert.Null(await service.Get(l1.Id));
            // After l1 is deleted, the same pair no longer counts as a duplicate.
            Assert.Empty(await service.GetModelError(duplicate));
            await Throws(ErrorCodes.NOT_FOUND, () => service.Delete(l1.Id));
            // An empty param id gives ID_IS_EMPTY even when the format id is valid.
            await Throws(ErrorCodes.ID_IS_EMPTY, () => service.GetByFormatIdAndBidderParamId(f1.Id, ""));
        }

        /// <summary>
        /// Looks up reference format names by a piece of their text.
        /// </summary>
        [Fact]
        public async Task Repository_GarraVoFormatNameByPartialName()
        {
            using var scope = TestDatabase.Scope();
            var names = scope.Get<IGarraVoFormatNameRepository>();
            // The first name in list order that contains the text, case-sensitive.
            Assert.Equal(IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNER.Id, (await names.GetByPartialName("BANNER")).Id);
            Assert.Equal(IGarraVoFormatNameRepository.GarraVoFormatNameSKYSCRAPER.Id, (await names.GetByPartialName("SKYSCRA")).Id);
            Assert.Equal(IGarraVoFormatNameRepository.GarraVoFormatNamePAVEBAS.Id, (await names.GetByPartialName("PAVE B")).Id);
            // The lowercase "pave" matches nothing, so the lookup returns null instead of
            // throwing.
            Assert.Null(await names.GetByPartialName("pave"));
        }

        /// <summary>
        /// Creates two format scripts, then reads, updates and deletes them and checks the error
        /// codes.
        /// </summary>
        [Fact]
        public async Task FormatScriptsCrud()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IFormatJsService>();
            var name = Unique("script");
            var a = await service.Create(new FormatJsDTO.Request.Administrator { Name = name + " a", Informations = "i", DemoLink = "demo" });
            var b = await service.Create(new FormatJsDTO.Request.Administrator { Name = name + " b" });
            Assert.Equal(name + " a", (await service.Get(a.Id)).Name);
            Assert.Contains(await service.GetAll(), s => s.Id == b.Id);
            Assert.Equal("demo", Row<FormatJs>(scope, a.Id).DemoLink);

            var updated = await service.Update(new FormatJsDTO.Request.Administrator { Id = a.Id, Name = name + " c", DemoLink = "demo2" });
            Assert.Equal(name + " c", updated.Name);
            Assert.Equal("demo2", Row<FormatJs>(scope, a.Id).DemoLink);

            await service.Delete(b.Id);
            Assert.Null(await service.Get(b.Id));
            Assert.False(Db(scope).FormatJs.Any(s => s.Id == b.Id));

            // A create request that reuses an existing id is rejected with ALREADY_EXIST.
            await Throws(ErrorCodes.ALREADY_EXIST, () => service.Create(new FormatJsDTO.Request.Administrator { Id = a.Id }));
            await Throws(ErrorCodes.NOT_FOUND, () => service.Delete(b.Id));
            // An empty id gives ID_IS_EMPTY on Get.
            await Throws(ErrorCodes.ID_IS_EMPTY, () => service.Get(""));
        }

        /// <summary>
        /// Creates two formats, one with a fixed script, and checks the resolved names, the filter,
        /// the update, the delete and the error codes.
        /// </summary>
        [Fact]
        public async Task FormatsCrudAndFilter()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IFormatService>();
            var name = Unique("format");
            var js = IFormatJsRepository.fixedBloc.Id;
            var a = await service.Create(NewFormat(name + " a", js));
            var b = await service.Create(NewFormat(name + " b"));
            Assert.Equal("Display", a.FormatType.Name);
            Assert.Equal("Desktop", a.FormatDiffusion.Name);
            Assert.Equal(js, a.FormatJs.Id);
            Assert.Equal(IGarraVoFormatNameRepository.GarraVoFormatNamePAVEHAUT.Name, a.GarraVoFormatName.Name);
            var got = await service.Get(a.Id);
            Assert.Equal("Outstream", got.VideoContextName);
            Assert.Equal(15, Row<Format>(scope, a.Id).MargePercentage);
            Assert.Contains(await service.GetAll(), f => f.Id == b.Id && f.VideoContextName == "Outstream");

            // Both filter members apply together: of a and b, only a has the script, so exactly
            // one format is left.
            var filtered = await service.GetByFilter(new FormatFilter { IdFormats = new List<string> { a.Id, b.Id }, IdFormatJSs = new List<string> { js } });
            Assert.Equal(a.Id, Assert.Single(filtered).Id);
            // Without the script member, both formats pass the id member.
            Assert.Equal(2, (await service.GetByFilter(new FormatFilter { IdFormats = new List<string> { a.Id, b.Id } })).Count);

            var change = NewFormat(name + " z");
            change.Id = b.Id;
            change.MargePercentage = 30;
            Assert.Equal(name + " z", (await service.Update(change)).Name);
            Assert.Equal(30, Row<Format>(scope, b.Id).MargePercentage);

            await service.Delete(b.Id);
            Assert.False(Db(scope).Formats.Any(f => f.Id == b.Id));
            Assert.Null(await service.Get(b.Id));

            // Updating a format that has been deleted gives NOT_FOUND.
            await Throws(ErrorCodes.NOT_FOUND, () => service.Update(change));
            await Throws(ErrorCodes.NOT_FOUND, () => service.Delete(b.Id));
            var again = NewFormat(name);
            again.Id = a.Id;
            // Creating with an existing format's id gives ALREADY_EXIST.
            await Throws(ErrorCodes.ALREADY_EXIST, () => service.Create(again));
        }

        /// <summary>
        /// The commercial and publisher views can read formats, but their write methods throw
        /// NotSupportedException.
        /// </summary>
        [Fact]
        public async Task CommercialAndPublisherReadFormats()
        {
            using var scope = TestDatabase.Scope();
            var name = Unique("readable");
            var a = await scope.Get<IFormatService>().Create(NewFormat(name + " a"));
            await scope.Get<IFormatService>().Create(NewFormat(name + " b"));

            var commercial = scope.Get<IFormatServiceCommercial>();
            // The name lookup returns both "name a" and "name b" for the shared unique name, so it
            // is not an exact-match lookup.
            Assert.Equal(2, (await commercial.GetByName(name)).Count);
            var c = await commercial.Get(a.Id);
            Assert.Equal("Display", c.FormatType.Name);
            Assert.Equal("Desktop", c.FormatDiffusion.Name);
            Assert.Equal("Outstream", c.VideoContextName);
            Assert.Contains(await commercial.GetAll(), f => f.Id == a.Id);
            // An unknown id returns null instead of raising a CommonException.
            Assert.Null(await commercial.Get(Guid.NewGuid().ToString()));
            await Assert.ThrowsAsync<NotSupportedException>(() => commercial.Create(new FormatDTO.Request.Commercial { Name = name }));

            var publisher = scope.Get<IFormatServicePublisher>();
            Assert.Equal(2, (await publisher.GetByName(name)).Count);
            var p = await publisher.Get(a.Id);
            Assert.Equal("Display", p.FormatType.Name);
            Assert.Equal("Outstream", p.VideoContextName);
            Assert.Contains(await publisher.GetAll(), f => f.Id == a.Id);
            Assert.Null(await publisher.Get(Guid.NewGuid().ToString()));
            await Assert.ThrowsAsync<NotSupportedException>(() => publisher.Delete(a.Id));
        }

        /// <summary>
        /// Covers format sizes: create, lookup through a placement, the duplicate check with its
        /// messages, update and delete.
        /// </summary>
        [Fact]
        public async Task FormatSizesCrudAndDuplicateCheck()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IFormatSizeService>();
            var format = await CreateFormat(scope);
            // Takes the first three seeded sizes, so this fact needs at least three sizes in the
            // database.
            var sizes = (await scope.Get<ISizeService>().GetAll()).Take(3).ToList();
            var a = await service.Create(new FormatSizeDTO.Request.Administrator { IdFormat = format.Id, IdSize = sizes[0].Id, IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNER.Id });
            var b = await service.Create(new FormatSizeDTO.Request.Administrator { IdFormat = format.Id, IdSize = sizes[1].Id });
            Assert.Equal(sizes[0].Width, a.Size.Width);
            Assert.Equal(IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNER.Name, a.GarraVoFormatName.Name);
            Assert.Equal(2, (await service.GetByFormatId(format.Id)).Count);
            Assert.Equal(2, Db(scope).FormatSizes.Count(fs => fs.IdFormat == format.Id));
            // The format sizes of a placement: those of its format for its own sizes.
            var other = await InScope(s => CreateFormat(s));
            await InScope(s => s.Get<IFormatSizeService>().Create(new FormatSizeDTO.Request.Administrator { IdFormat = other.Id, IdSize = sizes[0].Id }));
            var publisher = await InScope(s => NewPublisher(s));
            var site = await InScope(s => NewSite(s, publisher.Id));
            var placement = await InScope(s => s.Get<ISiteFormatService>().Create(new SiteFormatDTO.Request.Administrator { Name = Unique("tag"), IdSite = site, IdFormat = format.Id }));
            await InScope(s => s.Get<ISiteFormatSizeService>().Create(new SiteFormatSizeDTO.Request.Administrator { IdSiteFormat = placement.Id, IdSize = sizes[0].Id }));
            await InScope(s => s.Get<ISiteFormatSizeService>().Create(new SiteFormatSizeDTO.Request.Administrator { IdSiteFormat = placement.Id, IdSize = sizes[2].Id }));
            // The format has sizes[0] and sizes[1], and the placement has sizes[0] and sizes[2].
            // Only sizes[0] is in both, so only row a is expected.
            Assert.Equal(a.Id, Assert.Single(await InScope(s => s.Get<IFormatSizeService>().GetByIdSiteFormat(placement.Id))).Id);

            var duplicate = new FormatSizeDTO.Request.Administrator { IdFormat = format.Id, IdSize = sizes[0].Id };
            var error = Assert.Single(await service.GetModelError(duplicate));
            Assert.Equal($"La taille {sizes[0].Width}x{sizes[0].Height} existe déjà pour ce format", error.Message);
            // With a's own id, the same format and size pair counts as a's own row and gives no
            // error.
            duplicate.Id = a.Id;
            Assert.Empty(await service.GetModelError(duplicate));
            // An empty request gives one error for each missing id, keyed in this order.
            Assert.Equal(new[] { "IdFormat", "IdSize" }, (await service.GetModelError(new FormatSizeDTO.Request.Administrator())).Select(e => e.Key));

            await service.Update(new FormatSizeDTO.Request.Administrator { Id = b.Id, IdFormat = format.Id, IdSize = sizes[2].Id });
            Assert.Equal(sizes[2].Id, Row<FormatSize>(scope, b.Id).IdSize);
            await service.Delete(b.Id);
            Assert.Null(await service.Get(b.Id));
            // Only row a is left for the format after b is deleted.
            Assert.Single(await service.GetByFormatId(format.Id));
            await Throws(ErrorCodes.NOT_FOUND, () => service.Delete(b.Id));
            // An empty format id gives PARAMETER_NULL here, not ID_IS_EMPTY.
            await Throws(ErrorCodes.PARAMETER_NULL, () => service.GetByFormatId(""));
        }
    }
}
