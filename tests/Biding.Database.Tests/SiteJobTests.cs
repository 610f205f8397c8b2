/*
 * Drives the site, placement (SiteFormat), ad unit, bid floor, ads.txt and prospect services
 * against the test database, through their administrator, commercial and publisher variants. Each
 * test opens a scope and builds its own users, publishers, sites and formats with unique names. It
 * then calls the services and reads the stored rows back through Row or Db to check what was
 * saved. Some calls run in scopes of their own (InScope, CompanyJobTests.Request, a fresh
 * TestDatabase.Scope), so a later read sees what another scope saved. The commercial and publisher
 * variants take a user id and answer with null, an empty list or an error code for a user outside
 * the company.
 */
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using Biding.Database.Service;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;
using static Biding.Database.Tests.FormatJobTests;

namespace Biding.Database.Tests
{
    public class SiteJobTests
    {
        /// <summary>
        /// Appends the first 8 hex digits of a new GUID ("N" format has no hyphens), so "site"
        /// becomes "site" plus 8 hex characters. This keeps names, user names and domains from
        /// tripping the services' ALREADY_EXIST and DOMAIN_EXIST checks by chance.
        /// </summary>
        private static string Unique(string name) => name + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// The creation result is asserted at once, so a rejected password or user name fails the
        /// test here rather than in a later call that needs the user.
        /// </summary>
        private static async Task<User> NewUser(IServiceScope scope)
        {
            var name = Unique("user");
            var user = new User { UserName = name, Email = name + "@example.com" };
            Assert.True((await scope.Get<UserManager<User>>().CreateAsync(user, "Pass-word-2026")).Succeeded);
            return user;
        }

        /// <summary>
        /// Status ids of prospects, read from static members of ISiteProspectStatusRepository; the
        /// prospect tests use them as they stand.
        /// </summary>
        private static readonly string Refus = ISiteProspectStatusRepository.SiteProspectStatusRefus.Id, NotYet = ISiteProspectStatusRepository.SiteProspectStatusNonProspecte.Id,
            NoAnswer = ISiteProspectStatusRepository.SiteProspectStatusPasDeReponse.Id;

        /// <summary>
        /// Joins the user to the publisher's company. The publisher-side services check this
        /// membership before a user may read or change that company's sites and placements.
        /// </summary>
        private static Task Member(IServiceScope scope, User user, PublisherDTO.Result.Administrator publisher) =>
            scope.Get<IUserCompanyService>().Create(new UserCompanyDTO.Request { IdUser = user.Id, IdCompany = publisher.Company.Id });

        /// <summary>
        /// The domain is derived from the name, so a prospect named "leadXa" gets "leadXa.example";
        /// AdministratorManagesProspects relies on this when it looks a prospect up by domain.
        /// </summary>
        private static SiteProspectDTO.Request.Administrator NewProspect(string name, string idUser, string idStatus) => new SiteProspectDTO.Request.Administrator
        {
            Name = name,
            Domain = name + ".example",
            IdUser = idUser,
            IdSiteProspectStatus = idStatus,
            LastMail = DateTime.UtcNow,
            ContactFirstName = "Ann"
        };

        internal static SiteDTO.Request.Administrator NewSite(string idCompany, string domain = null, string adsTxt = null) => new SiteDTO.Request.Administrator
        {
            IdCompany = idCompany,
            Name = Unique("site"),
            Domain = "http://" + (domain ?? Guid.NewGuid().ToString("N") + ".example"),
            AdsTxtContent = adsTxt,
            IdSiteStatus = ISiteStatusRepository.SiteStatusAttenteValidation.Id
        };

        /// <summary>Creates a site through ISiteService in a request of its own.</summary>
        internal static Task<SiteDTO.Result.Administrator> Create(SiteDTO.Request.Administrator site) => CompanyJobTests.Request<ISiteService, SiteDTO.Result.Administrator>(s => s.Create(site));

        [Fact]
        public async Task SitesCrudWithSellersLineBidderLinksAndAdsTxt()
        {
            // Called before the test's scope is opened, so whatever it creates is saved before any
            // site is made here.
            await PartnerJobTests.NewHeaderIfNone();
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ISiteService>();
            var db = Db(scope);
            var publisher = await NewPublisher(scope);
            // The returned domain is served from dir, so what is written to dir/ads.txt is what
            // the site's ads.txt check reads.
            var (domain, dir) = Stubs.SiteServer();
            File.WriteAllText(Path.Combine(dir, "ads.txt"), "a.example, 1, DIRECT\nb.example, 2, RESELLER\n");
            // Stored lines are matched against the served file regardless of spaces and case:
            // "a.example,1,DIRECT" matches "a.example, 1, DIRECT", and "B.example, 2, reseller"
            // matches the RESELLER line. Only the c line is absent from the server, so AdsTxt is 0
            // and AdsTxtMissingContent holds exactly that line.
            var a = await Create(NewSite(publisher.Company.Id, domain, "a.example,1,DIRECT\nB.example, 2, reseller\nc.example, 3, DIRECT"));
            Assert.Equal(publisher.Id, a.Publisher.Id);
            // No delay was set in the request, so 30 is the value a new site gets.
            Assert.Equal(30, a.TagRefreshDelaySeconds);
            var stored = Row<Site>(scope, a.Id);
            Assert.Equal(0, stored.AdsTxt);
            Assert.Equal("c.example, 3, DIRECT", stored.AdsTxtMissingContent);

            // The bidder exists before b is created, so b's creation is expected to add an active
            // BidderSites link to it.
            var bidder = await NewBidder(scope);
            var b = await Create(NewSite(publisher.Company.Id));
            var host = new Uri(b.Domain).Host;
            // Creating b adds a seller line keyed by its bare host and carrying the site's name.
            Assert.Equal(b.Name, db.SellersSellerJSONs.Single(l => l.Domain == host).Name);
            // Each site save publishes sellers.json, the new site's seller line with the others.
            var published = JObject.Parse(File.ReadAllText(Path.Combine(Stubs.FtpRoot, "www", "sellers.json")))["sellers"].Select(l => (string)l["domain"]);
            Assert.Contains(new Uri(a.Domain).Host, published);
            Assert.Contains(host, published);
            Assert.True(db.BidderSites.Any(l => l.IdSite == b.Id && l.IdBidder == bidder.Id && l.Active));
            // b has no stored ads.txt lines, so nothing can be missing and AdsTxt is 1.
            Assert.Equal(1, Row<Site>(scope, b.Id).AdsTxt);

            Assert.Equal("c.example, 3, DIRECT", (await service.Get(a.Id)).AdsTxtMissingContent);
            // Both sides are sorted because the order GetByPublisherId returns is not asserted.
            Assert.Equal(new[] { a.Id, b.Id }.OrderBy(i => i), (await service.GetByPublisherId(publisher.Id)).Select(s => s.Id).OrderBy(i => i));
            Assert.Contains(await service.GetAll(), s => s.Id == b.Id);
            Assert.True(await service.DomainNameExist(b.Domain));
            Assert.Equal(b.Id, (await service.GetByDomainName(b.Domain)).Id);

            // With the c line now served, every line of a's new content is on the server.
            File.AppendAllText(Path.Combine(dir, "ads.txt"), "c.example, 3, DIRECT\n");
            var change = NewSite(publisher.Company.Id, domain, "a.example,1,DIRECT\nc.example, 3, DIRECT");
            // Id selects the row to change, and Name keeps a's name, since NewSite would otherwise
            // give it a new unique one.
            change.Id = a.Id;
            change.Name = a.Name;
            change.IdSiteStatus = ISiteStatusRepository.SiteStatusValide.Id;
            await service.Update(change);
            stored = Row<Site>(scope, a.Id);
            Assert.Equal(1, stored.AdsTxt);
            // All lines are found, so the missing content becomes the empty string, not null.
            Assert.Equal("", stored.AdsTxtMissingContent);
            var filter = new SiteFilter { IdPublishers = new List<string> { publisher.Id }, IdSiteStatus = new List<string> { ISiteStatusRepository.SiteStatusValide.Id } };
            // b is still waiting for validation, so only a matches the Valide status filter.
            Assert.Equal(a.Id, Assert.Single(await service.GetByFilter(filter)).Id);

            // An active placement on a; b gets none.
            await Admin(scope).Create(new SiteFormatDTO.Request.Administrator { Name = Unique("Partner 2 tag"), IdSite = a.Id, IdFormat = await NewFormatId(scope), Active = true });
            // a (validated, with an active placement) is listed, and b (waiting, with no
            // placement) is not.
            var imported = await service.GetAllForAdsplusImport();
            Assert.Contains(imported, s => s.Id == a.Id);
            Assert.DoesNotContain(imported, s => s.Id == b.Id);
            // a now has a placement, so it can't be deleted; b has none and goes, together with
            // its bidder links.
            await Throws(ErrorCodes.CANT_DELETE, () => service.Delete(a.Id));
            await service.Delete(b.Id);
            Assert.Null(await service.Get(b.Id));
            Assert.False(db.BidderSites.Any(l => l.IdSite == b.Id));

            // b is already gone, so a second Delete reports NOT_FOUND.
            await Throws(ErrorCodes.NOT_FOUND, () => service.Delete(b.Id));
            var again = NewSite(publisher.Company.Id);
            again.Id = a.Id;
            // A create that reuses an existing site's Id is refused even though the domain and
            // name are new.
            await Throws(ErrorCodes.ALREADY_EXIST, () => service.Create(again));
            var company = await scope.Get<ICompanyService>().Create(new CompanyDTO.Request.Administrator { Name = Unique("no publisher"), City = "Paris" });
            // The company has no publisher attached, so a site can't be placed under it.
            await Throws(ErrorCodes.PUBLISHER_NOT_FOUND, () => service.Create(NewSite(company.Id)));
        }

        [Fact]
        public async Task AdsTxtRebuiltForEverySiteAndChecked()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ISiteService>();
            var db = Db(scope);
            var publisher = await NewPublisher(scope);
            // A unique bidder domain keeps this line apart from lines made by other tests.
            var bidderLine = Unique("bidder") + ".example, 77, DIRECT";
            var (domain, dir) = Stubs.SiteServer();
            // A stored line of another ad system with the bidder's account id and relationship is no duplicate of the bidder's line.
            var validDto = NewSite(publisher.Company.Id, domain, "own.example, 1, DIRECT\nother.example, 77, DIRECT");
            validDto.IdSiteStatus = ISiteStatusRepository.SiteStatusValide.Id;
            var valid = await service.Create(validDto);
            // Default status (waiting) and its own stored content; no domain, so a random host.
            var waiting = await service.Create(NewSite(publisher.Company.Id, null, "keep.example, 5, DIRECT"));
            // Waiting as well, but with no stored content.
            var empty = await service.Create(NewSite(publisher.Company.Id));
            // The seller id assigned to the empty site, read before the rebuild so the expected
            // seller line can be built.
            var sellerId = db.SellersSellerJSONs.Single(l => l.Domain == new Uri(empty.Domain).Host).SellerId;
            var bidder = NewBidderRequest();
            bidder.AdsTxtContent = bidderLine;
            await scope.Get<IBidderService>().Create(bidder);

            await service.UpdateAllAdsTxtContent();

            // The valid site's own line stays first, and the manager and bidder lines are added
            // after it.
            var lines = Row<Site>(scope, valid.Id).AdsTxtContent.Split('\n');
            Assert.Equal("own.example, 1, DIRECT", lines[0]);
            Assert.Contains("managerdomain=adsmanager.example", lines);
            Assert.Contains(bidderLine, lines);
            // A waiting site with stored content is left exactly as it was.
            Assert.Equal("keep.example, 5, DIRECT", Row<Site>(scope, waiting.Id).AdsTxtContent);
            var full = Row<Site>(scope, empty.Id).AdsTxtContent.Split('\n');
            // The waiting site with no content is filled: first the managerdomain line, then
            // "adsmanager.example," + sellerId + ",DIRECT" with no spaces, and the bidder line
            // later.
            Assert.Equal(new[] { "managerdomain=adsmanager.example", "adsmanager.example," + sellerId + ",DIRECT" }, full.Take(2));
            Assert.Contains(bidderLine, full);
            // The site's server still serves only its own line.
            Assert.Equal(0, Row<Site>(scope, valid.Id).AdsTxt);
            Assert.Contains(bidderLine, Row<Site>(scope, valid.Id).AdsTxtMissingContent);

            // Serving the rebuilt lines makes every stored line present, so the re-check sets
            // AdsTxt to 1.
            File.WriteAllText(Path.Combine(dir, "ads.txt"), string.Join("\n", lines));
            await service.CheckAdsTxt(valid.Id);
            Assert.Equal(1, Row<Site>(scope, valid.Id).AdsTxt);
            // An unknown site id raises SITE_NOT_FOUND rather than NOT_FOUND.
            await Throws(ErrorCodes.SITE_NOT_FOUND, () => service.CheckAdsTxt(Guid.NewGuid().ToString()));
        }

        /// <summary>A publisher that the commercial user creates for a new commercial of their company, and that company's id; one request each.</summary>
        private static async Task<(string, PublisherDTO.Result.Commercial)> OwnPublisher(User user)
        {
            // The commercial gets a company of its own, which the user then joins; the publisher
            // is created by ICommercialService's publisher counterpart on behalf of that user.
            var commercial = await CompanyJobTests.Request<ICommercialService, CommercialDTO.Result.Administrator>(s => s.Create(new CommercialDTO.Request.Administrator { Active = true, Company = new CompanyDTO.Request.Administrator { Name = Unique("sales"), City = "Paris" } }));
            await CompanyJobTests.Request<IUserCompanyService>(s => s.Create(new UserCompanyDTO.Request { IdUser = user.Id, IdCompany = commercial.Company.Id }));
            return (commercial.Company.Id, await CompanyJobTests.Request<IPublisherServiceCommercial, PublisherDTO.Result.Commercial>(s => s.Create(
                new PublisherDTO.Request.Commercial { Active = true, IdCommercial = commercial.Id, Company = new CompanyDTO.Request.Commercial { Name = Unique("publisher"), City = "Paris" } }, user.Id)));
        }

        [Fact]
        public async Task CommercialSeesSitesOfItsPublishersAndSetsItsMargin()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ISiteServiceCommercial>();
            var commercial = await NewUser(scope);
            var stranger = await NewUser(scope);
            var (commercialCompany, publisher) = await OwnPublisher(commercial);
            // Both sites are created in requests of their own, so they are saved before the
            // commercial service reads them.
            var a = await CompanyJobTests.Request<ISiteService, SiteDTO.Result.Administrator>(s => s.Create(NewSite(publisher.Company.Id)));
            var b = await CompanyJobTests.Request<ISiteService, SiteDTO.Result.Administrator>(s => s.Create(NewSite(publisher.Company.Id)));

            Assert.Equal(new[] { a.Id, b.Id }.OrderBy(i => i), (await service.GetAllByPublisherIdAndCommercialUserId(publisher.Id, commercial.Id)).Select(s => s.Id).OrderBy(i => i));
            // For a user outside the commercial's company this lookup answers null, not an empty
            // list.
            Assert.Null(await service.GetAllByPublisherIdAndCommercialUserId(publisher.Id, stranger.Id));
            var got = await service.GetByIdAndCommercialUserId(a.Id, commercial.Id);
            Assert.Equal(publisher.Id, got.Publisher.Id);
            Assert.Null(await service.GetByIdAndCommercialUserId(a.Id, stranger.Id));
            // Both sites hang off the one publisher of the commercial company, hence 2.
            Assert.Equal(2, (await service.GetByCommercialCompanyIdAndCommercialUserId(commercialCompany, commercial.Id)).Count);
            // Unlike the lookup by publisher above, this one answers an empty list for a stranger.
            Assert.Empty(await service.GetByCommercialCompanyIdAndCommercialUserId(commercialCompany, stranger.Id));
            // b's host is 32 GUID hex digits plus ".example", so its first 20 characters are all
            // hex digits and match only as part of a host.
            Assert.True(await service.DomainContains(new Uri(b.Domain).Host.Substring(0, 20)));

            // The commercial request carries only Id and margin; the stored name must survive the
            // update.
            Assert.Equal(12.5m, (await service.Update(new SiteDTO.Request.Commercial { Id = a.Id, CommercialMarge = 12.5m })).CommercialMarge);
            var stored = Row<Site>(scope, a.Id);
            Assert.Equal(12.5m, stored.CommercialMarge);
            Assert.Equal(a.Name, stored.Name);
            // a has no stored ads.txt content; the check just must not throw.
            await service.CheckAdsTxt(a.Id);

            // An Id that matches no site gives NOT_FOUND.
            await Throws(ErrorCodes.NOT_FOUND, () => service.Update(new SiteDTO.Request.Commercial { Id = Guid.NewGuid().ToString() }));
            // An empty user id is refused with USER_ID_EMPTY instead of being treated as a
            // stranger.
            await Throws(ErrorCodes.USER_ID_EMPTY, () => service.GetAllByPublisherIdAndCommercialUserId(publisher.Id, ""));
        }

        [Fact]
        public async Task PublisherManagesOnlyItsOwnSites()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ISiteServicePublisher>();
            var publisher = await NewPublisher(scope);
            var otherPublisher = await NewPublisher(scope);
            var owner = await NewUser(scope);
            var stranger = await NewUser(scope);
            await Member(scope, owner, publisher);
            // The stranger belongs to another publisher's company, not to this one.
            await Member(scope, stranger, otherPublisher);
            SiteDTO.Request.Publisher Request(string domain) => new SiteDTO.Request.Publisher { IdCompany = publisher.Company.Id, Name = Unique("own"), Domain = domain };
            var domainA = "http://" + Unique("a") + ".example";
            // The trailing slash is trimmed: domainA + "/" is stored as domainA, as the assertion
            // below checks.
            var a = await service.Create(Request(domainA + "/"), owner.Id);
            var b = await service.Create(Request("http://" + Unique("b") + ".example"), owner.Id);
            Assert.Equal(domainA, a.Domain);
            // Sites made through the publisher service always start waiting for validation, and
            // the publisher is resolved from the company id.
            Assert.Equal(ISiteStatusRepository.SiteStatusAttenteValidation.Id, a.IdSiteStatus);
            Assert.Equal(publisher.Id, Row<Site>(scope, a.Id).IdPublisher);

            Assert.Equal(2, (await service.GetAllByUserIdAndCompanyId(owner.Id, publisher.Company.Id)).Count);
            // The stranger isn't in the company, so the list lookup answers null.
            Assert.Null(await service.GetAllByUserIdAndCompanyId(stranger.Id, publisher.Company.Id));
            Assert.Equal(a.Id, (await service.GetByIdAndUserId(a.Id, owner.Id)).Id);
            Assert.Null(await service.GetByIdAndUserId(a.Id, stranger.Id));
            Assert.Equal(b.Name, (await service.Get(b.Id)).Name);
            Assert.True(await service.Exist(a.Id));
            Assert.True(await service.DomainExist(domainA));
            // b has no placement yet, so it is deletable.
            Assert.True(await service.Deletable(b.Id));

            // An update keeps what the request doesn't carry.
            await InScope(s => s.Get<ISiteServiceCommercial>().Update(new SiteDTO.Request.Commercial { Id = a.Id, CommercialMarge = 7.5m }));
            var change = Request(domainA);
            change.Id = a.Id;
            change.Cmp = true;
            // The publisher request sets neither margin nor status, so the stored margin stays 7.5
            // and the status stays waiting while Cmp becomes true.
            await service.Update(change, owner.Id);
            var stored = Row<Site>(scope, a.Id);
            Assert.Equal((true, 7.5m, ISiteStatusRepository.SiteStatusAttenteValidation.Id), (stored.Cmp, stored.CommercialMarge, stored.IdSiteStatus));
            // A user outside the company gets USER_NOT_IN_COMPANY.
            await Throws(ErrorCodes.USER_NOT_IN_COMPANY, () => service.Update(change, stranger.Id));
            var foreign = await scope.Get<ISiteService>().Create(NewSite(otherPublisher.Company.Id));
            change.Id = foreign.Id;
            // The owner aiming at another publisher's site gets NOT_FOUND, not an authorization
            // error.
            await Throws(ErrorCodes.NOT_FOUND, () => service.Update(change, owner.Id));
            await service.CheckAdsTxt(a.Id);

            await Admin(scope).Create(new SiteFormatDTO.Request.Administrator { Name = Unique("tag"), IdSite = a.Id, IdFormat = await NewFormatId(scope) });
            // One placement is enough to make a site undeletable.
            Assert.False(await service.Deletable(a.Id));
            await Throws(ErrorCodes.CANT_DELETE, () => service.Delete(a.Id, owner.Id));
            // A stranger deleting b sees NOT_FOUND, and b is untouched.
            await Throws(ErrorCodes.NOT_FOUND, () => service.Delete(b.Id, stranger.Id));
            await service.Delete(b.Id, owner.Id);
            Assert.False(await service.Exist(b.Id));
            // Unlike ISiteService.Get, which answers null, the publisher Get throws NOT_FOUND for
            // a deleted site.
            await Throws(ErrorCodes.NOT_FOUND, () => service.Get(b.Id));
            // domainA is still taken by a, so a new site with it is refused.
            await Throws(ErrorCodes.DOMAIN_EXIST, () => service.Create(Request(domainA), owner.Id));
            // domainA + "x" is free, so only the stranger's missing membership can cause this
            // error.
            await Throws(ErrorCodes.USER_NOT_IN_COMPANY, () => service.Create(Request(domainA + "x"), stranger.Id));
        }

        /// <summary>A publisher (or the given publisher company) with one site and two formats (the first with a script).</summary>
        private static async Task<(PublisherDTO.Result.Administrator, SiteDTO.Result.Administrator, FormatDTO.Result.Administrator, FormatDTO.Result.Administrator)> Placed(IServiceScope scope, string idCompany = null)
        {
            // When a company id is passed, no publisher is made and the first element of the
            // result is null.
            var publisher = idCompany == null ? await NewPublisher(scope) : null;
            var site = await CompanyJobTests.Request<ISiteService, SiteDTO.Result.Administrator>(s => s.Create(NewSite(idCompany ?? publisher.Company.Id)));
            // Only f1 gets a JS file (fixedBloc), so scripts and FormatJsName exist only for f1
            // placements.
            var f1 = await CreateFormat(scope, IFormatJsRepository.fixedBloc.Id);
            var f2 = await CreateFormat(scope);
            return (publisher, site, f1, f2);
        }

        private static ISiteFormatService Admin(IServiceScope scope) => scope.Get<ISiteFormatService>();

        /// <summary>
        /// The margin of 10 set here is the value the later update tests expect to see kept.
        /// </summary>
        private static SiteFormatDTO.Request.Administrator NewPlacement(string idSite, string idFormat) => new SiteFormatDTO.Request.Administrator
        {
            Name = Unique("tag"),
            IdSite = idSite,
            IdFormat = idFormat,
            Active = true,
            BidFloor = 1.5m,
            MargePercentage = 10
        };

        [Fact]
        public async Task AdministratorManagesPlacements()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ISiteFormatService>();
            var (_, site, f1, f2) = await Placed(scope);
            var a = await service.Create(NewPlacement(site.Id, f1.Id));
            var b = await service.Create(NewPlacement(site.Id, f2.Id));
            Assert.Equal(site.Name, a.Site.Name);
            Assert.Equal(f1.Name, a.Format.Name);
            Assert.Equal(1.5m, Row<SiteFormat>(scope, a.Id).BidFloor);
            var got = await service.Get(a.Id);
            Assert.Equal(f1.Id, got.Format.Id);
            // A new placement has no sizes until SiteFormatSize rows are added.
            Assert.Empty(got.Sizes);
            Assert.Contains(await service.GetAll(), sf => sf.Id == b.Id && sf.Site.Id == site.Id);
            Assert.Equal(new[] { a.Id, b.Id }.OrderBy(i => i), (await service.GetBySiteId(site.Id)).Select(sf => sf.Id).OrderBy(i => i));
            // Only b uses f2.
            Assert.Equal(b.Id, Assert.Single(await service.GetByFormatId(f2.Id)).Id);

            var change = NewPlacement(site.Id, f2.Id);
            change.Id = a.Id;
            change.BidFloor = 2.25m;
            // The update moves a onto f2, and the result reports the new format.
            Assert.Equal(f2.Id, (await service.Update(change)).Format.Id);
            Assert.Equal(2.25m, Row<SiteFormat>(scope, a.Id).BidFloor);
            await service.Delete(b.Id);
            Assert.Null(await service.Get(b.Id));

            // b is already deleted, so Delete and Update both report NOT_FOUND.
            await Throws(ErrorCodes.NOT_FOUND, () => service.Delete(b.Id));
            change.Id = b.Id;
            await Throws(ErrorCodes.NOT_FOUND, () => service.Update(change));
            change.Id = a.Id;
            // Creating with a's existing Id is refused as a duplicate.
            await Throws(ErrorCodes.ALREADY_EXIST, () => service.Create(change));
        }

        [Fact]
        public async Task AdUnitsFollowSizesAndBidderParams()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ISiteFormatService>();
            var sizes = scope.Get<ISiteFormatSizeService>();
            var (_, site, f1, _) = await Placed(scope);
            var bidder = await NewBidder(scope);
            var placement = await service.Create(NewPlacement(site.Id, f1.Id));
            // Needs at least two sizes in the database; with fewer, all[1] throws.
            var all = (await scope.Get<ISizeService>().GetAll()).Take(2).ToList();
            // Both sizes use the same GarraVo format name, MEGABANNER.
            SiteFormatSizeDTO.Request.Administrator Size(int i) => new() { IdSiteFormat = placement.Id, IdSize = all[i].Id, IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNER.Id };
            var s1 = await sizes.Create(Size(0));
            var s2 = await sizes.Create(Size(1));
            Assert.Equal(2, (await sizes.GetBySiteFormatId(placement.Id)).Count);
            // The param gives this bidder {"placementId":42} for the site, and the next line ties
            // it to f1.
            var param = await scope.Get<IBidderParamService>().Create(NewParam(bidder.Id, site.Id, "{\"placementId\":42}"));
            await scope.Get<IFormatBidderParamService>().Create(new FormatBidderParamDTO.Request.Administrator { IdFormat = f1.Id, IdBidderParam = param.Id });

            // The rebuilt ad unit is stored on the placement as compact JSON and also returned,
            // which is why the stored text is re-serialized with Formatting.None before comparing.
            var updated = await service.UpdateAdUnitBySiteFormatId(placement.Id);
            var adUnit = JObject.Parse(Row<SiteFormat>(scope, placement.Id).AdUnit);
            Assert.Equal(updated.AdUnit, adUnit.ToString(Newtonsoft.Json.Formatting.None));
            Assert.Equal(placement.Id, (string)adUnit["code"]);
            // Banner sizes keep the order the sizes were added; sizes[i][0] is the width, so the
            // widths read [all[0].Width, all[1].Width].
            Assert.Equal(new[] { all[0].Width, all[1].Width }, adUnit["mediaTypes"]["banner"]["sizes"].Select(size => (int)size[0]));
            Assert.Equal(bidder.PrebidName, (string)adUnit["bids"][0]["bidder"]);
            Assert.Equal(42, (int)adUnit["bids"][0]["params"]["placementId"]);
            // Generating the string again yields the same JSON as the one stored.
            Assert.Equal(updated.AdUnit, await service.GenerateAdUnitStringBySiteFormatId(placement.Id));
            // A bidder whose link to the site is off gives no bid.
            var link = Db(scope).BidderSites.Single(l => l.IdSite == site.Id && l.IdBidder == bidder.Id);
            // The link is turned off in a separate scope, and the ad unit is generated in another
            // one, so the change is read from the database.
            await InScope(s => s.Get<IBidderSiteServiceAdministrator>().Update(new BidderSiteDTO.Request.Administrator { Id = link.Id, IdSite = site.Id, IdBidder = bidder.Id, Active = false }));
            Assert.Empty(JObject.Parse(await InScope(s => Admin(s).GenerateAdUnitStringBySiteFormatId(placement.Id)))["bids"]);
            // Two sizes carry MEGABANNER, yet the placement lists the name once.
            Assert.Equal(IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNER.Name, Assert.Single((await service.Get(placement.Id)).GarraVoFormatNames).Name);

            // The duplicate size check, then a size taken away: the ad unit is rebuilt on each size change.
            var duplicate = Size(0);
            // A second size with the same dimensions on one placement gives a model error in
            // French naming width x height.
            Assert.Equal($"La taille {all[0].Width}x{all[0].Height} existe déjà pour ce tag", Assert.Single(await sizes.GetModelError(duplicate)).Message);
            // With s1's Id the request is the existing row itself, so it is no duplicate.
            duplicate.Id = s1.Id;
            Assert.Empty(await sizes.GetModelError(duplicate));
            // The delete runs in a scope of its own, so the row read below shows what was saved.
            using (var next = TestDatabase.Scope())
            {
                await next.Get<ISiteFormatSizeService>().Delete(s2.Id);
                Assert.Null(await next.Get<ISiteFormatSizeService>().Get(s2.Id));
            }
            adUnit = JObject.Parse(Row<SiteFormat>(scope, placement.Id).AdUnit);
            // Of the two sizes only one remains in the rebuilt ad unit.
            Assert.Single(adUnit["mediaTypes"]["banner"]["sizes"]);
            await Throws(ErrorCodes.NOT_FOUND, () => sizes.Delete(s2.Id));

            await service.InitAdUnits();
            Assert.Equal("<script type=\"text/javascript\" src=\"https://cdn.example/" + placement.Id + "\"></script>", await service.GetHardIntegrationTag(placement.Id, "cdn.example"));
            // An empty host is refused with PARAMETER_NULL.
            await Throws(ErrorCodes.PARAMETER_NULL, () => service.GetHardIntegrationTag(placement.Id, ""));
            await service.SynchronizeGarraVoTags(new List<GarraVoTagsDTO> { new GarraVoTagsDTO { Site = site.Domain, Format = IGarraVoFormatNameRepository.GarraVoFormatNamePAVEHAUT.Name, Tag = "<tag/>" } });
            Assert.Equal("<tag/>", Row<SiteFormat>(scope, placement.Id).GarraVoTag);

            // A param whose site has placements is deleted with its format links.
            using var last = TestDatabase.Scope();
            await last.Get<IBidderParamService>().Delete(param.Id);
            Assert.False(Db(last).FormatBidderParams.Any(l => l.IdBidderParam == param.Id));
        }

        [Fact]
        public async Task MissingBidderParamAlerts()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ISiteFormatService>();
            var db = Db(scope);
            var (_, site, f1, _) = await Placed(scope);
            var placement = await service.Create(NewPlacement(site.Id, f1.Id));
            // Looks for this alert code on this placement only, so alerts from other tests don't
            // count.
            bool Alerted() => db.Alerts.Any(al => al.Code == IAlertRepository.BIDDERPARAM_MISSING_ON_SITEFORMAT.Code && al.IdEntity == placement.Id);
            var bidder = await NewBidder(scope);
            // Every bidder is linked to the site; saving a link re-runs the check. With no active link, no alert.
            var links = scope.Get<IBidderSiteServiceAdministrator>();
            // ToList reads all links before the loop, so the updates don't run while the query is
            // still being read.
            foreach (var other in db.BidderSites.Where(l => l.IdSite == site.Id).ToList())
            {
                await links.Update(new BidderSiteDTO.Request.Administrator { Id = other.Id, IdSite = site.Id, IdBidder = other.IdBidder, Active = false });
            }
            // No active link remains, so the explicit check raises no alert.
            await service.GenerateMissingBidderParamsAlertsBySiteFormatId(placement.Id);
            Assert.False(Alerted());
            var link = db.BidderSites.Single(l => l.IdSite == site.Id && l.IdBidder == bidder.Id);
            // The bidder's link is on again and it has no param for f1 on this site, so the check
            // run by the link update raises the alert.
            await links.Update(new BidderSiteDTO.Request.Administrator { Id = link.Id, IdSite = site.Id, IdBidder = bidder.Id, Active = true });
            Assert.True(Alerted());

            var param = await scope.Get<IBidderParamService>().Create(NewParam(bidder.Id, site.Id, "{}"));
            await scope.Get<IFormatBidderParamService>().Create(new FormatBidderParamDTO.Request.Administrator { IdFormat = f1.Id, IdBidderParam = param.Id });
            // The param now covers f1, so the run over all placements leaves no alert for this
            // one.
            await service.GenerateMissingBidderParamsAlerts();
            Assert.False(Alerted());
            // An unknown placement id gives NOT_FOUND.
            await Throws(ErrorCodes.NOT_FOUND, () => service.GenerateMissingBidderParamsAlertsBySiteFormatId(Guid.NewGuid().ToString()));
        }

        [Fact]
        public async Task BidFloorsFollowTodaysFillRate()
        {
            // Each setup step runs in a scope of its own, so AdjustAllBidFloors reads only saved
            // rows.
            var publisher = await InScope(s => NewPublisher(s));
            var format = await InScope(s => NewFormatId(s));
            async Task<string> Site(string idStatus, bool auto)
            {
                var request = NewSite(publisher.Company.Id);
                (request.IdSiteStatus, request.BidFloorAutoActive, request.BidFloorAutoReferenceFillrate, request.BidFloorAutoAmountIncrement) = (idStatus, auto, 50, 0.5m);
                return (await InScope(s => s.Get<ISiteService>().Create(request))).Id;
            }
            // A placement with today's fill rate (impressions per 100 bid requests); its own auto mode: reference 10, increment 1.
            async Task<string> Place(string idSite, decimal bidFloor, bool auto, int impressions)
            {
                var request = NewPlacement(idSite, format);
                (request.BidFloor, request.BidFloorAutoActive, request.BidFloorAutoReferenceFillrate, request.BidFloorAutoAmountIncrement) = (bidFloor, auto, 10, 1);
                var id = (await InScope(s => Admin(s).Create(request))).Id;
                // With 100 bid requests, the impression count is the fill rate in percent: 80
                // impressions means 80.
                await InScope(s => s.Get<IAggregatedAdDisplayService>().Create(new AggregatedAdDisplayDTO.Request.Administrator { IdSiteFormat = id, BidRequests = 100, Impressions = impressions, CreationDate = DateTime.UtcNow }));
                return id;
            }
            // Traced against the expected floors: site on, own mode off, 80 is above 50, so 1.5
            // rises by 0.5 to 2.0. At 20 it is below 50, so 0.2 falls by 0.5 and ends at 0, not
            // -0.3. With own mode on, 80 is above 10, so 1.5 rises by 1 to 2.5, on either site.
            // With both modes off, 0.5 stays. On the waiting site 1.5 stays.
            var valid = ISiteStatusRepository.SiteStatusValide.Id;
            var on = await Site(valid, true);
            var off = await Site(valid, false);
            var waiting = await Site(ISiteStatusRepository.SiteStatusAttenteValidation.Id, true);
            // Own settings when the placement's auto mode is on, else the site's when that is on, else no change; validated sites only.
            var ids = new[] { await Place(on, 1.5m, false, 80), await Place(on, 0.2m, false, 20), await Place(on, 1.5m, true, 80),
                await Place(off, 1.5m, true, 80), await Place(off, 0.5m, false, 80), await Place(waiting, 1.5m, true, 80) };

            await InScope(s => Admin(s).AdjustAllBidFloors());
            // A new scope, so the floors are read as AdjustAllBidFloors saved them.
            using var scope = TestDatabase.Scope();
            Assert.Equal(new[] { 2.0m, 0m, 2.5m, 2.5m, 0.5m, 1.5m }, ids.Select(id => Row<SiteFormat>(scope, id).BidFloor));
        }

        [Fact]
        public async Task AdScriptOfAPlacement()
        {
            using var scope = TestDatabase.Scope();
            var (_, site, f1, f2) = await Placed(scope);
            var withScript = await Admin(scope).Create(NewPlacement(site.Id, f1.Id));
            var without = await Admin(scope).Create(NewPlacement(site.Id, f2.Id));
            // The script comes back as bytes and is decoded as ASCII before comparing.
            var script = System.Text.Encoding.ASCII.GetString(await scope.Get<IAdScriptService>().GetAdScriptBySiteFormatId(withScript.Id));
            var file = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Js", "fixed_bloc.js"));
            // The script is a div with the placement id as its element id, a lookup of that div,
            // then the contents of fixed_bloc.js copied to the test output.
            Assert.Equal("document.body.innerHTML += '<div id=\"" + withScript.Id + "\"></div>';let div = document.getElementById(\"" + withScript.Id + "\");" + file, script);
            // f2 has no JS file, so the service throws a plain Exception with a French message.
            var error = await Assert.ThrowsAsync<Exception>(() => scope.Get<IAdScriptService>().GetAdScriptBySiteFormatId(without.Id));
            Assert.Equal("Le format n'a pas de fichier JS associé", error.Message);
        }

        [Fact]
        public async Task BidderParamFannedOutOverTheSiteFormats()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IFormatBidderParamService>();
            var db = Db(scope);
            var (_, site, f1, f2) = await Placed(scope);
            var bidder = await NewBidder(scope);
            // Two placements use f1 and one uses f2.
            await Admin(scope).Create(NewPlacement(site.Id, f1.Id));
            await Admin(scope).Create(NewPlacement(site.Id, f1.Id));
            await Admin(scope).Create(NewPlacement(site.Id, f2.Id));
            await service.CreateByBidderParam(NewParam(bidder.Id, site.Id, "{\"zone\":1}"));
            var made = db.BidderParams.Where(bp => bp.IdBidder == bidder.Id && bp.IdSite == site.Id).ToList();
            // One param per distinct format among the site's placements: f1, f1 and f2 give f1 and
            // f2, so 2 rows, not 3.
            Assert.Equal(2, made.Count);
            Assert.All(made, bp => Assert.Equal("{\"zone\":1}", bp.Param));
            Assert.Equal(new[] { f1.Id, f2.Id }.OrderBy(i => i), db.FormatBidderParams.Where(l => made.Select(bp => bp.Id).Contains(l.IdBidderParam)).Select(l => l.IdFormat).OrderBy(i => i));

            var f3 = await CreateFormat(scope);
            // A third format placed on the site after the params were made.
            await Admin(scope).Create(NewPlacement(site.Id, f3.Id));
            var change = NewParam(bidder.Id, site.Id, "{\"zone\":2}");
            change.Id = made[0].Id;
            // Updating one param also creates a param for f3, which had none, so the count goes
            // from 2 to 3.
            await service.UpdateByBidderParam(change);
            Assert.Equal("{\"zone\":2}", Row<BidderParam>(scope, made[0].Id).Param);
            var third = db.FormatBidderParams.Where(l => l.IdFormat == f3.Id).Select(l => l.IdBidderParam).ToList();
            // The f3 link leads to exactly one param, and it belongs to the same bidder.
            Assert.Equal(bidder.Id, db.BidderParams.Single(bp => bp.Id == Assert.Single(third)).IdBidder);
            Assert.Equal(3, db.BidderParams.Count(bp => bp.IdBidder == bidder.Id && bp.IdSite == site.Id));

            // A null site id is refused with PARAMETER_NULL.
            await Throws(ErrorCodes.PARAMETER_NULL, () => service.CreateByBidderParam(NewParam(bidder.Id, null, "{}")));
        }

        [Fact]
        public async Task CommercialManagesPlacementsOfItsSites()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ISiteFormatServiceCommercial>();
            var commercial = await NewUser(scope);
            var stranger = await NewUser(scope);
            // Passing the commercial's publisher company puts the site under it, so the publisher
            // element is null.
            var (_, site, f1, f2) = await Placed(scope, (await OwnPublisher(commercial)).Item2.Company.Id);
            SiteFormatDTO.Request.Commercial Request(string idFormat) => new SiteFormatDTO.Request.Commercial { Name = Unique("ctag"), IdSite = site.Id, IdFormat = idFormat, Active = true, BidFloor = 1 };
            var a = await service.Create(Request(f1.Id), commercial.Id);
            // When a host is passed, the stored HardIntegration equals the tag
            // GetHardIntegrationTag builds for that host.
            var b = await service.Create(Request(f2.Id), commercial.Id, "cdn.example");
            // The commercial result carries IdFormat, not a Format object.
            Assert.Equal(f1.Id, a.IdFormat);
            var db = Db(scope);
            Assert.Equal(site.Id, Row<SiteFormat>(scope, a.Id).IdSite);
            Assert.Equal(await service.GetHardIntegrationTag(b.Id, "cdn.example"), Row<SiteFormat>(scope, b.Id).HardIntegration);
            Assert.Equal(a.Name, (await service.GetAllByIdAndUserId(a.Id, commercial.Id)).Name);
            // Null for a stranger here, while the lookup by site below answers an empty list.
            Assert.Null(await service.GetAllByIdAndUserId(a.Id, stranger.Id));
            Assert.Equal(2, (await service.GetAllBySiteIdAndUserId(site.Id, commercial.Id)).Count);
            Assert.Empty(await service.GetAllBySiteIdAndUserId(site.Id, stranger.Id));
            Assert.Equal(a.Id, Assert.Single(await service.GetBySiteIdAndFormatId(site.Id, f1.Id)).Id);

            // An update keeps what the request doesn't carry.
            var managed = NewPlacement(site.Id, f1.Id);
            (managed.Id, managed.Passback) = (a.Id, "<passback/>");
            // The administrator sets Passback and, through NewPlacement, a margin of 10; the
            // commercial update must keep both.
            await InScope(s => Admin(s).Update(managed));
            var change = Request(f1.Id);
            change.Id = a.Id;
            change.BidFloor = 3;
            await service.Update(change, commercial.Id);
            var stored = Row<SiteFormat>(scope, a.Id);
            // Only the bid floor changes, from 1 to 3.
            Assert.Equal((3m, 10m, "<passback/>"), (stored.BidFloor, stored.MargePercentage, stored.Passback));
            // Commercial update and create both answer USER_UNAUTHORIZED to a user outside the
            // company.
            await Throws(ErrorCodes.USER_UNAUTHORIZED, () => service.Update(change, stranger.Id));
            await Throws(ErrorCodes.USER_UNAUTHORIZED, () => service.Create(Request(f1.Id), stranger.Id));

            var tag = await service.GetTagParamBySiteFormatId(a.Id);
            // "fixed_bloc" comes from f1's JS file, 3 from the update above, and 30 from the
            // site's tag refresh delay.
            Assert.Equal("fixed_bloc", tag.FormatJsName);
            Assert.Equal(3, tag.BidFloor);
            Assert.Equal(30, tag.TagRefreshDelaySeconds);
            Assert.Equal("Display", tag.FormatType);
            Assert.Equal(a.Id, (string)tag.AdUnit["code"]);

            // An ad display on b makes it undeletable; a has none.
            await InScope(s => s.Get<IAdDisplayService>().Create(new AdDisplayDTO.Request.Administrator { IdSiteFormat = b.Id }));
            Assert.False(await service.Deletable(b.Id));
            Assert.True(await service.Deletable(a.Id));
            await Throws(ErrorCodes.USER_UNAUTHORIZED, () => service.Delete(a.Id, stranger.Id));
            await service.Delete(a.Id, commercial.Id);
            Assert.False(db.SiteFormats.Any(sf => sf.Id == a.Id));
            // The overload without a user id throws NotSupportedException.
            await Assert.ThrowsAsync<NotSupportedException>(() => service.Delete(b.Id));
        }

        [Fact]
        public async Task PublisherManagesPlacementsOfItsSites()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ISiteFormatServicePublisher>();
            // No company id is passed, so a new publisher is made and returned for the membership
            // below.
            var (publisher, site, f1, f2) = await Placed(scope);
            var owner = await NewUser(scope);
            var stranger = await NewUser(scope);
            await Member(scope, owner, publisher);
            SiteFormatDTO.Request.Publisher Request(string idFormat) => new SiteFormatDTO.Request.Publisher { Name = Unique("ptag"), IdSite = site.Id, IdFormat = idFormat, Active = true, BidFloor = 2 };
            var a = await service.Create(Request(f1.Id), owner.Id);
            var b = await service.Create(Request(f2.Id), owner.Id, "cdn.example");
            Assert.Equal(site.Name, a.Site.Name);
            Assert.Equal(f1.Name, a.Format.Name);
            // The publisher request's bid floor of 2 is what gets stored.
            Assert.Equal(2, Row<SiteFormat>(scope, a.Id).BidFloor);
            Assert.Equal(await service.GetHardIntegrationTag(b.Id, "cdn.example"), Row<SiteFormat>(scope, b.Id).HardIntegration);
            Assert.Equal(a.Name, (await service.GetAllByIdAndUserId(a.Id, owner.Id)).Name);
            Assert.Null(await service.GetAllByIdAndUserId(a.Id, stranger.Id));
            Assert.Equal(2, (await service.GetAllBySiteIdAndUserId(site.Id, owner.Id)).Count);
            Assert.Empty(await service.GetAllBySiteIdAndUserId(site.Id, stranger.Id));

            // An update keeps what the request doesn't carry.
            var managed = NewPlacement(site.Id, f1.Id);
            (managed.Id, managed.Informations) = (a.Id, "info");
            // Informations and a margin of 10 are set by the administrator; the publisher update
            // must keep them.
            await InScope(s => Admin(s).Update(managed));
            (bool, decimal, string) Kept() { var sf = Row<SiteFormat>(scope, a.Id); return (sf.Active, sf.MargePercentage, sf.Informations); }
            var change = Request(f1.Id);
            change.Id = a.Id;
            change.Active = false;
            await service.Update(change, owner.Id);
            // Active comes from the publisher request and turns false; margin and Informations are
            // kept.
            Assert.Equal((false, 10m, "info"), Kept());
            // Save with a host keeps the same fields and also stores the hard integration tag for
            // that host.
            await service.Save(change, owner.Id, "cdn.example");
            Assert.Equal((false, 10m, "info"), Kept());
            Assert.Equal(await service.GetHardIntegrationTag(a.Id, "cdn.example"), Row<SiteFormat>(scope, a.Id).HardIntegration);
            await Throws(ErrorCodes.USER_UNAUTHORIZED, () => service.Update(change, stranger.Id));
            // b's format f2 has no JS file, so FormatJsName is null.
            Assert.Null((await service.GetTagParamBySiteFormatId(b.Id)).FormatJsName);
            Assert.True(await service.Deletable(b.Id));
            // The publisher delete answers USER_UNAUTHORIZED to a stranger, unlike the publisher
            // site delete, which answers NOT_FOUND.
            await Throws(ErrorCodes.USER_UNAUTHORIZED, () => service.Delete(b.Id, stranger.Id));
            await service.Delete(b.Id, owner.Id);
            Assert.False(Db(scope).SiteFormats.Any(sf => sf.Id == b.Id));
        }

        [Fact]
        public async Task AdministratorManagesProspects()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ISiteProspectServiceAdministrator>();
            var user = await NewUser(scope);
            var name = Unique("prospect");
            var a = await service.Create(NewProspect(name + "a", user.Id, Refus));
            var b = await service.Create(NewProspect(name + "b", user.Id, NotYet));
            var c = await service.Create(NewProspect(name + "c", user.Id, NotYet));
            Assert.Equal(name + "a.example", (await service.Get(a.Id)).Domain);
            Assert.Equal("Ann", Row<SiteProspect>(scope, a.Id).ContactFirstName);
            Assert.Contains(await service.GetAll(), p => p.Id == c.Id);

            var mine = new SiteProspectFilterAdministrator { IdUsers = new List<string> { user.Id } };
            Assert.Equal(3, await service.CountByFilter(mine));
            // The three come back as c, b, a, the reverse of the order they were made.
            Assert.Equal(new[] { c.Id, b.Id, a.Id }, (await service.GetByFilter(mine)).Select(p => p.Id));
            mine.start = 1;
            mine.end = 2;
            // Positions are 0:c, 1:b, 2:a; start 1 and end 2 pick the one item at position 1,
            // which is b.
            Assert.Equal(b.Id, Assert.Single(await service.GetByFilter(mine)).Id);
            // NotYet matches b and c, and the upper-cased name + "B" still matches b's lower-case
            // name, so name matching ignores case.
            var byStatus = new SiteProspectFilterAdministrator { IdUsers = new List<string> { user.Id }, IdSiteProspectStatus = new List<string> { NotYet }, siteProspectName = (name + "B").ToUpper() };
            Assert.Equal(b.Id, Assert.Single(await service.GetByFilter(byStatus)).Id);
            Assert.Equal(1, await service.CountByFilter(byStatus));

            Assert.True(await service.ExistByDomainName(name + "a.example"));
            // An empty domain with a matching name is found by the name.
            Assert.True(await service.ExistByDomainNameOrName("", name + "b"));
            // A domain that matches nothing with an empty name answers false, so an empty name
            // matches nothing.
            Assert.False(await service.ExistByDomainNameOrName(Unique("none"), ""));

            var change = NewProspect(name + "a", user.Id, NoAnswer);
            change.Id = a.Id;
            // The status changes from Refus to NoAnswer, in the result and in the row.
            Assert.Equal(NoAnswer, (await service.Update(change)).IdSiteProspectStatus);
            Assert.Equal(NoAnswer, Row<SiteProspect>(scope, a.Id).IdSiteProspectStatus);
            await service.Delete(c.Id);
            Assert.Null(await service.Get(c.Id));
            Assert.False(Db(scope).SiteProspects.Any(p => p.Id == c.Id));

            // The same name and domain as a are refused, even with no status.
            await Throws(ErrorCodes.ALREADY_EXIST, () => service.Create(NewProspect(name + "a", user.Id, null)));
            await Throws(ErrorCodes.NOT_FOUND, () => service.Delete(c.Id));
        }

        [Fact]
        public async Task CommercialManagesProspectsOfItsUser()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ISiteProspectServiceCommercial>();
            var user = await NewUser(scope);
            var other = await NewUser(scope);
            var name = Unique("lead");
            var a = await service.Create(NewProspect(name + "a", user.Id, Refus));
            var b = await service.Create(NewProspect(name + "b", user.Id, Refus));
            var o = await service.Create(NewProspect(name + "o", other.Id, Refus));
            Assert.Equal(name + "a", (await service.Get(a.Id, user.Id)).Name);
            // A prospect of another user answers null, not an error.
            Assert.Null(await service.Get(o.Id, user.Id));
            Assert.Equal(new[] { a.Id, b.Id }.OrderBy(i => i), (await service.GetAll(user.Id)).Select(p => p.Id).OrderBy(i => i));
            var filter = new SiteProspectFilterAdministrator { siteProspectName = name };
            // o also matches the name but belongs to another user, so the count is 2.
            Assert.Equal(2, await service.CountByFilter(filter, user.Id));
            // b comes before a, again the reverse of the order they were made.
            Assert.Equal(new[] { b.Id, a.Id }, (await service.GetByFilter(filter, user.Id)).Select(p => p.Id));
            // The existence check takes no user id and finds o's domain, which belongs to another
            // user.
            Assert.True(await service.ExistByDomainNameOrName(name + "o.example", ""));

            var change = NewProspect(name + "a2", user.Id, Refus);
            change.Id = a.Id;
            // Update takes no user id; the renamed prospect is checked in the stored row.
            await service.Update(change);
            Assert.Equal(name + "a2", Row<SiteProspect>(scope, a.Id).Name);
            await service.Delete(b.Id);
            Assert.Null(await service.Get(b.Id, user.Id));
            // A name already used by another user's prospect is still refused.
            await Throws(ErrorCodes.ALREADY_EXIST, () => service.Create(NewProspect(name + "o", user.Id, null)));
            // An empty user id is refused with USER_ID_EMPTY.
            await Throws(ErrorCodes.USER_ID_EMPTY, () => service.Get(a.Id, ""));
        }
    }
}
