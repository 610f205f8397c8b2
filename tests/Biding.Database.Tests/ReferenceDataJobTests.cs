/*
 * Exercises the reference-data services, repositories and start-up seeders against the test
 * database. Each test opens its own scope and resolves services from it. It also reads
 * BidingContext directly, to confirm what was stored and not only what the service returned. Fixed
 * lists must reject writes and return null for unknown ids. Editable lists go through create,
 * read, update and delete, then the error codes for a duplicate id, a missing row and an empty id.
 * Names and sizes are randomised so rows from other runs do not match the filters, and seeders run
 * twice to show the second run adds nothing.
 */
using System.Reflection;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using Biding.Database.Repository.Initialization;
using Biding.Database.Service;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Biding.Database.Tests
{
    public class ReferenceDataJobTests
    {
        /// <summary>
        /// Appends a space and the first eight hex digits of a new GUID ("N" format has no
        /// hyphens). Counts filtered by this prefix therefore see only this test's rows.
        /// </summary>
        private static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// ThrowsAnyAsync accepts CommonException or any subclass and fails the test if nothing is
        /// thrown. The caught exception's error code string is returned for comparison with
        /// ErrorCodes.
        /// </summary>
        private static async Task<string> Code(Func<Task> call) => (await Assert.ThrowsAnyAsync<CommonException>(call)).ErrorCode.Code;

        /// <summary>The ids of the static rows an interface holds.</summary>
        private static List<string> StaticIds<T>(Type holder) where T : Entity =>
            holder.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(T)).Select(f => ((T)f.GetValue(null)).Id).ToList();

        /// <summary>
        /// Fixed lists: the counts and names come from the static rows on the repository
        /// interfaces. An unknown id gives null, and each service rejects one write method with
        /// NotSupportedException.
        /// </summary>
        [Fact]
        public async Task FixedReferenceLists()
        {
            using var scope = TestDatabase.Scope();
            var companyTypes = scope.Get<ICompanyTypeService>();
            Assert.Equal(4, (await companyTypes.GetAll()).Count);
            Assert.Equal(ICompanyTypeRepository.MicroEntrepriseFrancaise.Name, (await companyTypes.Get(ICompanyTypeRepository.MicroEntrepriseFrancaise.Id)).Name);
            Assert.Null(await companyTypes.Get("unknown"));
            // Create is the rejected write here; Delete and Update are checked on the next two
            // services, so all three write paths are covered between them.
            await Assert.ThrowsAsync<NotSupportedException>(() => companyTypes.Create(new CompanyTypeDTO { Name = "x" }));

            var diffusions = scope.Get<IFormatDiffusionService>();
            // Assert.Equal on sequences compares element by element, so GetAll must return the
            // names in exactly this order, not just the same set.
            Assert.Equal(new[] { "Desktop", "Mobile", "Tablette", "Tout" }, (await diffusions.GetAll()).Select(d => d.Name));
            Assert.Equal("Mobile", (await diffusions.Get(IFormatDiffusionRepository.FormatDiffusionMobile.Id)).Name);
            Assert.Null(await diffusions.Get("unknown"));
            await Assert.ThrowsAsync<NotSupportedException>(() => diffusions.Delete(IFormatDiffusionRepository.FormatDiffusionMobile.Id));

            var formatTypes = scope.Get<IFormatTypeService>();
            Assert.Equal(new[] { "Display", "Native", "Video" }, (await formatTypes.GetAll()).Select(t => t.Name));
            Assert.Equal("Video", (await formatTypes.Get(IFormatTypeRepository.FormatTypeVideo.Id)).Name);
            Assert.Null(await formatTypes.Get("unknown"));
            await Assert.ThrowsAsync<NotSupportedException>(() => formatTypes.Update(new FormatTypeDTO.Request { Id = IFormatTypeRepository.FormatTypeVideo.Id }));

            var formatNames = scope.Get<IGarraVoFormatNameService>();
            Assert.Equal(16, (await formatNames.GetAll()).Count);
            Assert.Equal(IGarraVoFormatNameRepository.GarraVoFormatNamePAVEHAUT.Name, (await formatNames.Get(IGarraVoFormatNameRepository.GarraVoFormatNamePAVEHAUT.Id)).Name);
            Assert.Null(await formatNames.Get("unknown"));

            var visitors = scope.Get<IGarraVoVisitorsNumberService>();
            Assert.Equal(new[] { "2", "3", "4", "5" }, (await visitors.GetAll()).Select(v => v.Id));
            Assert.Equal("100k - 500k", (await visitors.Get("3")).Name);
            Assert.Null(await visitors.Get("1"));

            var prospects = scope.Get<ISiteProspectStatusService>();
            Assert.Equal(4, (await prospects.GetAll()).Count);
            Assert.Equal("Refus", (await prospects.Get(ISiteProspectStatusRepository.SiteProspectStatusRefus.Id)).Name);
            Assert.Null(await prospects.Get("unknown"));

            var siteStatuses = scope.Get<ISiteStatusService>();
            Assert.Equal(3, (await siteStatuses.GetAll()).Count);
            Assert.Equal("Validé", (await siteStatuses.Get(ISiteStatusRepository.SiteStatusValide.Id)).Name);
            Assert.Null(await siteStatuses.Get("unknown"));

            var videoContexts = scope.Get<IVideoContextService>();
            Assert.Equal(new[] { "Instream", "Outstream" }, (await videoContexts.GetAll()).Select(v => v.Name));
            Assert.Equal("Outstream", (await videoContexts.Get(IVideoContextRepository.VideoContextOutstream.Id)).Name);
            Assert.Null(await videoContexts.Get("unknown"));
        }

        /// <summary>
        /// Rows are checked both through the service and through the context, so a service that
        /// returned the right DTO without saving it would fail.
        /// </summary>
        [Fact]
        public async Task ContactTypesCrud()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IContactTypeService>();
            var db = scope.Get<BidingContext>();
            var name = Unique("contact type");
            var a = await service.Create(new ContactTypeDTO { Name = name + " a" });
            var b = await service.Create(new ContactTypeDTO { Name = name + " b" });
            Assert.Equal(name + " a", db.ContactTypes.Single(t => t.Id == a.Id).Name);
            Assert.Equal(name + " b", (await service.Get(b.Id)).Name);
            // The unique prefix filter keeps contact types created by other tests or runs out of
            // the count of two.
            Assert.Equal(2, (await service.GetAll()).Count(t => t.Name.StartsWith(name)));
            Assert.Equal(name + " c", (await service.Update(new ContactTypeDTO { Id = b.Id, Name = name + " c" })).Name);
            Assert.Equal(name + " c", db.ContactTypes.Single(t => t.Id == b.Id).Name);
            await service.Delete(b.Id);
            Assert.False(db.ContactTypes.Any(t => t.Id == b.Id));
            // After a delete, Get returns null instead of throwing; Update on the same id, below,
            // throws NOT_FOUND instead.
            Assert.Null(await service.Get(b.Id));

            // Reusing a's id is refused with ALREADY_EXIST, so a caller-supplied id is checked
            // against existing rows on create.
            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, await Code(() => service.Create(new ContactTypeDTO { Id = a.Id, Name = "x" })));
            // This relies on b having been deleted above; moving this line earlier would give a
            // successful update instead.
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, await Code(() => service.Update(new ContactTypeDTO { Id = b.Id, Name = "x" })));
            // An empty id is refused with its own code before any lookup, instead of giving null
            // as an unknown id does.
            Assert.Equal(ErrorCodes.ID_IS_EMPTY.Code, await Code(() => service.Get("")));
        }

        [Fact]
        public async Task CountriesCrudByAlpha3AndImportFromTheCountryList()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ICountryService>();
            var db = scope.Get<BidingContext>();
            var name = Unique("country");
            // Only a sets FrenchName; b leaves it unset, which shows FrenchName and Alpha2ISOCode
            // are optional on create.
            var a = await service.Create(new CountryDTO.Request { Name = name + " a", FrenchName = "Pays a", Alpha2ISOCode = "XA", Alpha3ISOCode = "XAA" });
            var b = await service.Create(new CountryDTO.Request { Name = name + " b", Alpha2ISOCode = "XB", Alpha3ISOCode = "XBB" });
            Assert.Equal("Pays a", db.Countries.Single(c => c.Id == a.Id).FrenchName);
            Assert.Equal(name + " b", (await service.Get(b.Id)).Name);
            Assert.Contains(await service.GetAll(), c => c.Id == a.Id);
            Assert.Equal(b.Id, (await service.GetByAlpha3ISOCode("XBB")).Id);
            // A code with no row gives null rather than an error code.
            Assert.Null(await service.GetByAlpha3ISOCode("X00"));
            Assert.Equal(name + " c", (await service.Update(new CountryDTO.Request { Id = b.Id, Name = name + " c", Alpha3ISOCode = "XBB" })).Name);
            Assert.Equal(name + " c", db.Countries.Single(c => c.Id == b.Id).Name);
            await service.Delete(b.Id);
            Assert.False(db.Countries.Any(c => c.Id == b.Id));
            // Unlike Get, deleting a row that is already gone throws NOT_FOUND.
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, await Code(() => service.Delete(b.Id)));
            // The id clash is reported even though no name or ISO codes are set.
            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, await Code(() => service.Create(new CountryDTO.Request { Id = a.Id })));

            // The import reads the country list stand-in; run twice, it refreshes rows instead of adding them.
            _ = Stubs.HttpDataDir;
            var repository = scope.Get<ICountryRepository>();
            // The returned list must hold exactly three countries; sorting before comparing makes
            // the check independent of import order.
            var imported = await repository.InitCountries();
            Assert.Equal(new[] { "DEU", "FRA", "USA" }, imported.Select(c => c.Alpha3ISOCode).OrderBy(c => c));
            // The second import must update rows in place; the single FRA row checked at the end
            // proves no duplicate was added.
            await repository.InitCountries();
            Assert.Contains(Stubs.HttpRequests(), r => r.Contains("/rest/v2/all"));
            var germany = db.Countries.Single(c => c.Alpha3ISOCode == "DEU");
            // Comparing a tuple checks the English name, French name and two-letter code of the
            // imported row in one assertion.
            Assert.Equal(("Germany", "Allemagne", "DE"), (germany.Name, germany.FrenchName, germany.Alpha2ISOCode));
            Assert.Equal("États-Unis", (await service.GetByAlpha3ISOCode("USA")).FrenchName);
            Assert.Equal(1, db.Countries.Count(c => c.Alpha3ISOCode == "FRA"));
        }

        [Fact]
        public async Task CurrenciesCrudAndLatestRates()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ICurrencyService>();
            var db = scope.Get<BidingContext>();
            // A fixed base day shifted by a random number of minutes, up to 100000, keeps this
            // test's currency days from matching another run's.
            var day = new DateTime(2090, 1, 1).AddMinutes(Random.Shared.Next(100000));
            var a = await service.Create(new CurrencyDTO.Request.Administrator { Day = day, ISOCode = "USD", Rate = 1.1m });
            var b = await service.Create(new CurrencyDTO.Request.Administrator { Day = day, ISOCode = "GBP", Rate = 0.9m });
            // Same ISO code as a but one day earlier, so only a should count as the latest USD
            // rate.
            var old = await service.Create(new CurrencyDTO.Request.Administrator { Day = day.AddDays(-1), ISOCode = "USD", Rate = 1.2m });
            Assert.Equal(1.1m, db.Currencies.Single(c => c.Id == a.Id).Rate);
            Assert.Equal("GBP", (await service.Get(b.Id)).ISOCode);
            Assert.Contains(await service.GetAll(), c => c.Id == old.Id);
            // GetLastCurrencies must return a and b but not the older USD row. Both sides are
            // sorted because the result order is not fixed.
            Assert.Equal(new[] { a.Id, b.Id }.OrderBy(i => i), (await service.GetLastCurrencies()).Select(c => c.Id).OrderBy(i => i));
            Assert.Equal(0.8m, (await service.Update(new CurrencyDTO.Request.Administrator { Id = b.Id, Day = day, ISOCode = "GBP", Rate = 0.8m })).Rate);
            Assert.Equal(0.8m, db.Currencies.Single(c => c.Id == b.Id).Rate);

            // All three rows are deleted so they do not remain in later runs' GetAll or
            // latest-rate results.
            foreach (var id in new[] { a.Id, b.Id, old.Id })
            {
                await service.Delete(id);
            }
            Assert.False(db.Currencies.Any(c => c.Id == a.Id || c.Id == b.Id || c.Id == old.Id));
            // a was deleted in the loop above, so updating it now gives NOT_FOUND.
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, await Code(() => service.Update(new CurrencyDTO.Request.Administrator { Id = a.Id })));
            Assert.Equal(ErrorCodes.ID_IS_EMPTY.Code, await Code(() => service.Delete("")));
        }

        [Fact]
        public async Task ParametersCrudAndPublisherView()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IParameterService>();
            var db = scope.Get<BidingContext>();
            var cmp = Unique("cmp");
            // a sets both exchange rates and b sets only the margin, so each create is checked
            // with a different set of fields.
            var a = await service.Create(new ParameterDTO.Request.Administrator { CMP = cmp + " a", EuroToDollarExchangeRate = 1.1m, DollarToEuroExchangeRate = 0.9m });
            var b = await service.Create(new ParameterDTO.Request.Administrator { CMP = cmp + " b", DefaultMargePercentage = 15 });
            Assert.Equal(1.1m, db.Parameters.Single(p => p.Id == a.Id).EuroToDollarExchangeRate);
            Assert.Equal(15, (await service.Get(b.Id)).DefaultMargePercentage);
            Assert.Contains(await service.GetAll(), p => p.Id == a.Id);
            Assert.Equal(1.3m, (await service.Update(new ParameterDTO.Request.Administrator { Id = a.Id, CMP = cmp + " a", EuroToDollarExchangeRate = 1.3m })).EuroToDollarExchangeRate);
            Assert.Equal(1.3m, db.Parameters.Single(p => p.Id == a.Id).EuroToDollarExchangeRate);

            // The publisher view reads the same rows as the administrator service, so rows created
            // above are visible through it by id and in GetAll.
            var publisherView = scope.Get<IParameterServicePublisher>();
            Assert.Equal(cmp + " a", (await publisherView.Get(a.Id)).CMP);
            Assert.Contains(await publisherView.GetAll(), p => p.CMP == cmp + " b");
            // This id is a seeded parameter row; its rate must be present before any test changes
            // it. The same id is reused below for the duplicate check.
            Assert.Equal(1.22m, (await service.Get("e0e3b45c-5ecf-4408-b3b6-09a0779ab487")).EuroToDollarExchangeRate);

            await service.Delete(a.Id);
            await service.Delete(b.Id);
            Assert.False(db.Parameters.Any(p => p.Id == a.Id || p.Id == b.Id));
            // Deleting through the administrator service also removes the row from the publisher
            // view, which then returns null.
            Assert.Null(await publisherView.Get(a.Id));
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, await Code(() => service.Delete(a.Id)));
            // Creating with the seeded row's id is refused, so seeded rows are protected from
            // duplicates like any other row.
            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, await Code(() => service.Create(new ParameterDTO.Request.Administrator { Id = "e0e3b45c-5ecf-4408-b3b6-09a0779ab487" })));
            // The publisher view applies the same empty-id rule as the administrator service.
            Assert.Equal(ErrorCodes.ID_IS_EMPTY.Code, await Code(() => publisherView.Get("")));
        }

        [Fact]
        public async Task PaymentMethodsCrud()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IPaymentMethodService>();
            var db = scope.Get<BidingContext>();
            var name = Unique("payment");
            var a = await service.Create(new PaymentMethodDTO.Request { Name = name + " a" });
            var b = await service.Create(new PaymentMethodDTO.Request { Name = name + " b" });
            Assert.Equal(name + " a", db.PaymentMethods.Single(p => p.Id == a.Id).Name);
            Assert.Equal(name + " b", (await service.Get(b.Id)).Name);
            Assert.Equal(2, (await service.GetAll()).Count(p => p.Name.StartsWith(name)));
            Assert.Equal(name + " c", (await service.Update(new PaymentMethodDTO.Request { Id = b.Id, Name = name + " c" })).Name);
            Assert.Equal(name + " c", db.PaymentMethods.Single(p => p.Id == b.Id).Name);
            await service.Delete(b.Id);
            Assert.False(db.PaymentMethods.Any(p => p.Id == b.Id));
            Assert.Null(await service.Get(b.Id));

            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, await Code(() => service.Create(new PaymentMethodDTO.Request { Id = a.Id })));
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, await Code(() => service.Update(new PaymentMethodDTO.Request { Id = b.Id })));
            // A null id gives the same ID_IS_EMPTY code as an empty string.
            Assert.Equal(ErrorCodes.ID_IS_EMPTY.Code, await Code(() => service.Delete(null)));
        }

        [Fact]
        public async Task SiteCategoriesCrud()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ISiteCategoryService>();
            var db = scope.Get<BidingContext>();
            var name = Unique("category");
            // IdGarraVo is stored as given, and the context read below confirms it.
            var a = await service.Create(new SiteCategoryDTO { Name = name + " a", IdGarraVo = "12" });
            var b = await service.Create(new SiteCategoryDTO { Name = name + " b" });
            Assert.Equal("12", db.SiteCategories.Single(c => c.Id == a.Id).IdGarraVo);
            Assert.Equal(name + " b", (await service.Get(b.Id)).Name);
            Assert.Equal(2, (await service.GetAll()).Count(c => c.Name.StartsWith(name)));
            Assert.Equal(name + " c", (await service.Update(new SiteCategoryDTO { Id = b.Id, Name = name + " c" })).Name);
            Assert.Equal(name + " c", db.SiteCategories.Single(c => c.Id == b.Id).Name);
            await service.Delete(b.Id);
            Assert.False(db.SiteCategories.Any(c => c.Id == b.Id));
            Assert.Null(await service.Get(b.Id));

            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, await Code(() => service.Create(new SiteCategoryDTO { Id = a.Id })));
            // Deleting a category that is already gone throws NOT_FOUND, while Get on it returns
            // null.
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, await Code(() => service.Delete(b.Id)));
            Assert.Equal(ErrorCodes.ID_IS_EMPTY.Code, await Code(() => service.Get("")));
        }

        [Fact]
        public async Task SizesCrudUniqueDimensionsAndBySiteFormat()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ISizeService>();
            var db = scope.Get<BidingContext>();
            // Widths from 2000 to 1001999 make it unlikely that another run's sizes share this
            // width, so the count filter sees only a and b.
            var width = 2000 + Random.Shared.Next(1000000);
            var a = await service.Create(new SizeDTO.Request.Administrator { Width = width, Height = 1 });
            var b = await service.Create(new SizeDTO.Request.Administrator { Width = width, Height = 2 });
            Assert.Equal(1, db.Sizes.Single(s => s.Id == a.Id).Height);
            Assert.Equal(2, (await service.Get(b.Id)).Height);
            Assert.Equal(2, (await service.GetAll()).Count(s => s.Width == width));
            // After this update b is width by 3, which leaves height 4 free and height 1 held by a
            // for the checks below.
            Assert.Equal(3, (await service.Update(new SizeDTO.Request.Administrator { Id = b.Id, Width = width, Height = 3 })).Height);
            Assert.Equal(3, db.Sizes.Single(s => s.Id == b.Id).Height);

            var siteFormat = Guid.NewGuid().ToString();
            // The link row is written outside the service, so GetBySiteFormatId is tested on data
            // it did not create. The new GUID site format has only this one link.
            CompanyJobTests.Insert(new SiteFormatSize { IdSiteFormat = siteFormat, IdSize = a.Id });
            Assert.Equal(a.Id, Assert.Single(await service.GetBySiteFormatId(siteFormat)).Id);

            // One width by height pair per size.
            Assert.Equal("WidthHeight", Assert.Single(await service.GetModelError(new SizeDTO.Request.Administrator { Width = width, Height = 1 })).Key);
            // Height 4 is not taken by any size of this width, so no model errors are returned.
            Assert.Empty(await service.GetModelError(new SizeDTO.Request.Administrator { Width = width, Height = 4 }));
            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, await Code(() => service.Create(new SizeDTO.Request.Administrator { Width = width, Height = 1 })));
            // Moving b onto a's pair is refused just as creating it is, so the uniqueness check
            // also covers updates that collide with another row.
            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, await Code(() => service.Update(new SizeDTO.Request.Administrator { Id = b.Id, Width = width, Height = 1 })));

            await service.Delete(b.Id);
            Assert.False(db.Sizes.Any(s => s.Id == b.Id));
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, await Code(() => service.Delete(b.Id)));
            Assert.Equal(ErrorCodes.ID_IS_EMPTY.Code, await Code(() => service.Get("")));
        }

        /// <summary>
        /// Every seeder is run again on a database that already holds its rows. The row counts in
        /// five tables must not change, and each static row must be present once.
        /// </summary>
        [Fact]
        public void StartUpSeedersStoreTheirRowsOnce()
        {
            using var scope = TestDatabase.Scope();
            var db = scope.Get<BidingContext>();
            // StaticIds reads the public static fields of each interface by reflection, so these
            // counts follow the static rows declared there.
            var sizes = StaticIds<Size>(typeof(ISizeRepository));
            var pairs = StaticIds<GarraVoFormatNameSize>(typeof(IGarraVoFormatNameSizeRepository));
            var scripts = StaticIds<FormatJs>(typeof(IFormatJsRepository));
            Assert.Equal((10, 17, 13), (sizes.Count, pairs.Count, scripts.Count));
            Func<(int, int, int, int, int)> counts = () => (db.Sizes.Count(), db.GarraVoFormatNameSizes.Count(), db.FormatJs.Count(), db.Parameters.Count(), db.Formats.Count());
            // The counts are taken after the scope is opened, so the rows are expected to exist
            // already before the seeders run here.
            var before = counts();

            scope.Get<IDataInitialization>().Initialize();
            scope.Get<ISizeInitialization>().Initialize();
            scope.Get<IFormatInitialization>().Initialize();
            scope.Get<IFormatJsInitialization>().Initialize();
            scope.Get<IGarraVoFormatNameSizeInitialization>().Initialize();

            // Equal tuples mean no seeder inserted a row the second time.
            Assert.Equal(before, counts());
            Assert.Equal(10, db.Sizes.Count(s => sizes.Contains(s.Id)));
            Assert.Equal(17, db.GarraVoFormatNameSizes.Count(p => pairs.Contains(p.Id)));
            Assert.Equal(13, db.FormatJs.Count(s => scripts.Contains(s.Id)));
            // The pair's IdSize must point at the static 728 by 90 size, which checks that the
            // seeded links reference the seeded sizes.
            Assert.Equal(ISizeRepository.Size728X90.Id, db.GarraVoFormatNameSizes.Single(p => p.Id == IGarraVoFormatNameSizeRepository.BILLBOARD728X90.Id).IdSize);
            // The seeded parameter row used by the parameter test is created by one of these
            // seeders and must survive the rerun.
            Assert.True(db.Parameters.Any(p => p.Id == "e0e3b45c-5ecf-4408-b3b6-09a0779ab487"));
        }

        [Fact]
        public void BidderSiteSeedLinksEverySiteToEveryBidderOnce()
        {
            // The site, company and bidder are inserted before the scope opens, so the seeder sees
            // them when it runs.
            var site = CompanyJobTests.NewSite();
            var company = new Company { Id = Guid.NewGuid().ToString(), Name = Unique("seed") };
            var bidder = new Bidder { IdCompany = company.Id, PrebidName = Unique("seed"), active = true };
            CompanyJobTests.Insert(site, company, bidder);
            using var scope = TestDatabase.Scope();
            var db = scope.Get<BidingContext>();
            var seeder = scope.Get<IBidderSiteInitialization>();
            seeder.Initialize();
            // Single also fails if the pair was linked twice, and the link must be active.
            Assert.True(db.BidderSites.Single(l => l.IdSite == site.Id && l.IdBidder == bidder.Id).Active);
            // The number of links for the new site must equal the number of bidders, so every
            // bidder is linked to it, not only the new one.
            Assert.Equal(db.Bidders.Count(), db.BidderSites.Count(l => l.IdSite == site.Id));
            var links = db.BidderSites.Count();
            // A second run must add no links at all, across every site.
            seeder.Initialize();
            Assert.Equal(links, db.BidderSites.Count());
        }

        [Fact]
        public void DevelopmentDataSeedWithCountriesFromTheCountryList()
        {
            // As in the country test, reading this property makes the Stubs type initialise before
            // the seeder imports countries.
            _ = Stubs.HttpDataDir;
            using var scope = TestDatabase.Scope();
            var db = scope.Get<BidingContext>();
            var seeder = scope.Get<IDevelopmentDataInitialization>();
            seeder.Initialize();
            // Single fails if FRA or DEU exists more than once, so the seeding must not duplicate
            // countries.
            var france = db.Countries.Single(c => c.Alpha3ISOCode == "FRA");
            var germany = db.Countries.Single(c => c.Alpha3ISOCode == "DEU");
            // The seeded companies are linked to the imported rows by id, so country ids are
            // resolved after the import, not fixed in the seed.
            Assert.Equal(france.Id, db.Companies.Single(c => c.Id == "6998fd58-7b16-49c1-8c03-6997b93be940").IdCountry);
            Assert.Equal(germany.Id, db.Companies.Single(c => c.Id == "ece82931-be94-407f-89bb-2409c3bbcf12").IdCountry);
            // Three sites must belong to this seeded publisher, and the next line checks that the
            // publisher points at the French company.
            Assert.Equal(3, db.Sites.Count(s => s.IdPublisher == "983e5c60-3df3-4183-a580-7e15cccc0b65"));
            Assert.Equal("6998fd58-7b16-49c1-8c03-6997b93be940", db.Publishers.Single(p => p.Id == "983e5c60-3df3-4183-a580-7e15cccc0b65").IdCompany);
            Assert.True(db.UserCompanies.Any(u => u.Id == "1c980390-7b3d-4e58-8cf2-b04cf88fd73d"));
            Assert.True(db.PaymentMethods.Any(p => p.Id == "3b63b0f5-7bd5-46a1-a6cc-103170792425") && db.SiteCategories.Any(c => c.Id == "472a25bf-7e79-466c-a989-ceaf37147b27"));

            // Seven tables are counted together so that a rerun adding rows to any of them changes
            // the tuple.
            Func<(int, int, int, int, int, int, int)> counts = () => (db.Countries.Count(), db.Companies.Count(), db.Publishers.Count(), db.Sites.Count(),
                db.UserCompanies.Count(), db.PaymentMethods.Count(), db.SiteCategories.Count());
            var before = counts();
            // The second run must leave every count unchanged.
            seeder.Initialize();
            Assert.Equal(before, counts());
        }
    }
}
