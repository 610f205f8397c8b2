/*
 * Integration tests run the company-side services against a real database through
 * dependency-injection scopes. Each test builds requests with names made unique by `Unique`. It
 * calls a service and checks the result twice: once in the returned DTO and once by reading
 * `BidingContext` rows directly. It also checks the error codes of the failing cases. Rows the
 * services do not create, such as user links, sites and alerts, are written beforehand by `Insert`
 * in a scope of their own. Some calls go through `Request`, so the write happens in a separate
 * scope and the test scope then reads the stored result.
 */
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using Biding.Database.Service;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Biding.Database.Tests
{
    public class CompanyJobTests
    {
        /// <summary>
        /// Appends the first eight hex digits of a new GUID, for example "company" becomes "company
        /// 3f2a9c1b". Format "N" has no hyphens, so the suffix is always hex. Several tests filter
        /// rows by these names or by ids, so they only see their own data even when the database
        /// holds rows from other tests or runs.
        /// </summary>
        private static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Builds an administrator company request with fixed city "Lyon", a payment period of 30
        /// and the SocieteHorsEurope company type. Country and payment method stay null unless
        /// given. Tests assert the city and the type name against these fixed values.
        /// </summary>
        internal static CompanyDTO.Request.Administrator NewCompany(string name, string idCountry = null, string idPaymentMethod = null) => new CompanyDTO.Request.Administrator
        {
            Name = name,
            City = "Lyon",
            IdCountry = idCountry,
            IdPaymentMethod = idPaymentMethod,
            PaymentPeriod = 30,
            IdCompanyType = ICompanyTypeRepository.SocieteHorsEurope.Id
        };

        /// <summary>
        /// Commercial-side company requests carry only a name and a city, here "Nantes".
        /// </summary>
        private static CompanyDTO.Request.Commercial CommercialCompany(string name) => new CompanyDTO.Request.Commercial { Name = name, City = "Nantes" };

        /// <summary>
        /// Asserts that the call throws `CommonException` or a subclass (`ThrowsAnyAsync` accepts
        /// derived types) and returns its error code string. `CodeAndStatus` instead requires
        /// exactly `ServiceException` and also returns the status.
        /// </summary>
        private static async Task<string> Code(Func<Task> call) => (await Assert.ThrowsAnyAsync<CommonException>(call)).ErrorCode.Code;

        /// <summary>One call in a scope of its own, as a host serves one request (these repositories write on the scope's context).</summary>
        internal static Task<T> Request<TService, T>(Func<TService, Task<T>> call) => FormatJobTests.InScope(scope => call(scope.Get<TService>()));

        /// <summary>
        /// Overload for calls that return no value; it runs the same way in its own scope.
        /// </summary>
        internal static Task Request<TService>(Func<TService, Task> call) => FormatJobTests.InScope(scope => call(scope.Get<TService>()));

        /// <summary>Stores rows the jobs read but do not write (user links, sites, alerts), in a scope of its own.</summary>
        internal static void Insert(params Entity[] rows)
        {
            // The scope is disposed when the method returns, and `SaveChanges` has already run by
            // then. The rows are therefore stored before the caller's own scope queries them.
            using var scope = TestDatabase.Scope();
            var context = scope.Get<BidingContext>();
            foreach (var row in rows)
            {
                // Keeps an id the caller already set, so a test can refer to `site.Id` after
                // inserting it; every other row gets a new GUID string.
                row.Id ??= Guid.NewGuid().ToString();
                // Creation and modification dates get the same UtcNow value.
                row.CreationDate = row.ModificationDate = DateTime.UtcNow;
                context.Add(row);
            }
            // One `SaveChanges` stores all given rows together; with no rows nothing is added.
            context.SaveChanges();
        }

        /// <summary>
        /// `Unique` runs twice, so Name and Domain get different suffixes. Spaces are stripped from
        /// the domain, for example "site 1a2b3c4d" becomes "site1a2b3c4d.example". The status is
        /// the valid-site status and the publisher id defaults to "none".
        /// </summary>
        internal static Site NewSite(string idPublisher = "none") =>
            new Site { IdPublisher = idPublisher, Name = Unique("site"), Domain = Unique("site").Replace(" ", "") + ".example", IdSiteStatus = ISiteStatusRepository.SiteStatusValide.Id };

        /// <summary>
        /// Creates an active commercial with a new company in the caller's scope and returns the
        /// administrator result, whose Id and Company.Id later tests link to.
        /// </summary>
        private static async Task<CommercialDTO.Result.Administrator> NewCommercial(IServiceScope scope, string name) =>
            await scope.Get<ICommercialService>().Create(new CommercialDTO.Request.Administrator { Active = true, Company = NewCompany(name) });

        /// <summary>
        /// Company CRUD, the "others" listing, lookup by linked user, and the error codes of each
        /// operation.
        /// </summary>
        [Fact]
        public async Task CompaniesCrudOthersAndByUser()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ICompanyService>();
            var db = scope.Get<BidingContext>();
            // The ISO codes are fixed and only the country name is unique.
            var country = await scope.Get<ICountryService>().Create(new CountryDTO.Request { Name = Unique("country"), Alpha2ISOCode = "QQ", Alpha3ISOCode = "QQQ" });
            var payment = await scope.Get<IPaymentMethodService>().Create(new PaymentMethodDTO.Request { Name = Unique("payment") });
            var name = Unique("company");
            var a = await service.Create(NewCompany(name + " a", country.Id, payment.Id));
            var b = await service.Create(NewCompany(name + " b"));
            Assert.Equal(country.Name, a.Country.Name);
            Assert.Equal(payment.Name, a.PaymentMethod.Name);
            Assert.Equal(ICompanyTypeRepository.SocieteHorsEurope.Name, a.CompanyTypeName);
            Assert.Equal("Lyon", db.Companies.Single(c => c.Id == a.Id).City);
            Assert.Equal(name + " b", (await service.Get(b.Id)).Name);
            // Counts only the two ids just created, since `GetAll` also returns companies from
            // other tests.
            Assert.Equal(2, (await service.GetAll()).Count(c => c.Id == a.Id || c.Id == b.Id));
            // Neither company holds a publisher or advertiser, so both appear in the "others"
            // listing; the next test shows the opposite case.
            Assert.Equal(2, (await service.GetCompaniesOthers()).Count(c => c.Id == a.Id || c.Id == b.Id));

            // The update reuses the administrator request shape with b's id and a new name.
            var change = NewCompany(name + " c");
            change.Id = b.Id;
            Assert.Equal(name + " c", (await service.Update(change)).Name);
            // The read goes straight to the table in the test's context to confirm the stored
            // name, not just the returned one.
            Assert.Equal(name + " c", db.Companies.Single(c => c.Id == b.Id).Name);

            var user = Guid.NewGuid().ToString();
            Insert(new UserCompany { IdUser = user, IdCompany = a.Id }, new UserCompany { IdUser = user, IdCompany = b.Id });
            // Both lists are sorted before comparing, so the service's result order is not part of
            // the check.
            Assert.Equal(new[] { a.Id, b.Id }.OrderBy(i => i), (await service.GetByUserId(user)).Select(c => c.Id).OrderBy(i => i));

            // A company some user belongs to is kept.
            Assert.Equal(ErrorCodes.CANT_DELETE.Code, await Code(() => service.Delete(a.Id)));
            // This company has no user link, so unlike a it can be deleted.
            var lone = await service.Create(NewCompany(name + " d"));
            await service.Delete(lone.Id);
            Assert.False(db.Companies.Any(c => c.Id == lone.Id));
            // A deleted company reads back as null rather than throwing.
            Assert.Null(await service.Get(lone.Id));

            // Creating with an id that already exists fails with ALREADY_EXIST even though the
            // other fields differ.
            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, await Code(() => service.Create(new CompanyDTO.Request.Administrator { Id = a.Id, Name = "x" })));
            // `NewCompany` leaves Id unset, and an update with no matching id gives NOT_FOUND.
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, await Code(() => service.Update(NewCompany("x"))));
            // A second delete of the same id gives NOT_FOUND.
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, await Code(() => service.Delete(lone.Id)));
            // An empty user id is rejected with USER_ID_EMPTY instead of returning an empty list.
            Assert.Equal(ErrorCodes.USER_ID_EMPTY.Code, await Code(() => service.GetByUserId("")));
        }

        /// <summary>
        /// The kind checks: a company is a publisher, an advertiser or a bidder according to the
        /// rows that reference it.
        /// </summary>
        [Fact]
        public async Task CompanyKindIsPublisherAdvertiserOrNeither()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ICompanyService>();
            var name = Unique("kind");
            // A publisher and an advertiser are each created together with their own company;
            // plain only gets a company.
            var publisher = await scope.Get<IPublisherService>().Create(new PublisherDTO.Request.Administrator { Active = true, Company = NewCompany(name + " publisher") });
            var advertiser = await scope.Get<IAdvertizerService>().Create(new AdvertiserDTO.Request.Administrator { Company = NewCompany(name + " advertiser") });
            var plain = await service.Create(NewCompany(name + " plain"));

            Assert.True(await service.IsPublisher(publisher.Company.Id));
            Assert.False(await service.IsAdvertiser(publisher.Company.Id));
            Assert.True(await service.IsAdvertiser(advertiser.Company.Id));
            Assert.False(await service.IsBidder(advertiser.Company.Id));
            // A company with no publisher, advertiser or bidder row answers false to all three
            // checks.
            Assert.False(await service.IsPublisher(plain.Id) || await service.IsAdvertiser(plain.Id) || await service.IsBidder(plain.Id));
            var got = await service.Get(publisher.Company.Id);
            // The flags on the read DTO agree with the separate `Is*` calls.
            Assert.True(got.IsPublisher && !got.IsAdvertiser && !got.IsBidder);
            Assert.True((await service.Get(advertiser.Company.Id)).IsAdvertiser);

            // The "others" listing keeps plain companies and leaves out the publisher and
            // advertiser ones.
            var others = (await service.GetCompaniesOthers()).Select(c => c.Id).ToList();
            Assert.Contains(plain.Id, others);
            Assert.DoesNotContain(publisher.Company.Id, others);
            Assert.DoesNotContain(advertiser.Company.Id, others);
        }

        /// <summary>
        /// The commercial-facing company service only reads companies linked to the given user.
        /// </summary>
        [Fact]
        public async Task CommercialReadsOwnCompanies()
        {
            using var scope = TestDatabase.Scope();
            var admin = scope.Get<ICompanyService>();
            var service = scope.Get<ICompanyServiceCommercial>();
            var name = Unique("commercial view");
            var a = await admin.Create(NewCompany(name + " a"));
            var b = await admin.Create(NewCompany(name + " b"));
            var user = Guid.NewGuid().ToString();
            // The links are written directly, so only the two companies belong to user.
            Insert(new UserCompany { IdUser = user, IdCompany = a.Id }, new UserCompany { IdUser = user, IdCompany = b.Id });

            Assert.Equal(name + " a", (await service.GetByIdAndUserId(a.Id, user)).Name);
            Assert.Equal(new[] { a.Id, b.Id }.OrderBy(i => i), (await service.GetByUserId(user)).Select(c => c.Id).OrderBy(i => i));
            Assert.Equal(name + " b", (await service.Get(b.Id)).Name);

            var other = Guid.NewGuid().ToString();
            // A user with no link to a gets a `ServiceException` carrying USER_NOT_IN_COMPANY and
            // status 401.
            var denied = await Assert.ThrowsAsync<ServiceException>(() => service.GetByIdAndUserId(a.Id, other));
            Assert.Equal((ErrorCodes.USER_NOT_IN_COMPANY.Code, 401), (denied.ErrorCode.Code, denied.StatusCode));
            // An unknown user gets an empty list, while an empty user id is an error.
            Assert.Empty(await service.GetByUserId(other));
            Assert.Equal(ErrorCodes.USER_ID_EMPTY.Code, await Code(() => service.GetByUserId("")));
            // `Create` and `GetAll` exist on this interface but throw `NotSupportedException`.
            await Assert.ThrowsAsync<NotSupportedException>(() => service.Create(CommercialCompany("x")));
            await Assert.ThrowsAsync<NotSupportedException>(() => service.GetAll());
        }

        /// <summary>
        /// The publisher-facing company service only returns the user's companies that hold an
        /// active publisher.
        /// </summary>
        [Fact]
        public async Task PublisherReadsOwnCompanies()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ICompanyServicePublisher>();
            var name = Unique("publisher view");
            // Each publisher is created in its own scope through `Request`, with the active flag
            // chosen per call.
            Task<PublisherDTO.Result.Administrator> Publisher(string suffix, bool active) =>
                Request<IPublisherService, PublisherDTO.Result.Administrator>(s => s.Create(new PublisherDTO.Request.Administrator { Active = active, Company = NewCompany(name + suffix) }));
            var a = await Publisher(" a", true);
            var b = await Publisher(" b", true);
            var idle = await Publisher(" idle", false);
            var plain = await Request<ICompanyService, CompanyDTO.Result.Administrator>(s => s.Create(NewCompany(name + " plain")));
            var user = Guid.NewGuid().ToString();
            // All four companies are linked to user through the link service, each link in a
            // separate scope.
            foreach (var idCompany in new[] { a.Company.Id, b.Company.Id, idle.Company.Id, plain.Id })
                await Request<IUserCompanyService>(s => s.Create(new UserCompanyDTO.Request { IdUser = user, IdCompany = idCompany }));

            Assert.Equal(name + " a", (await service.GetByIdAndUserId(a.Company.Id, user)).Name);
            // A company of the user that holds no active publisher is not a publisher company of theirs.
            Assert.Null(await service.GetByIdAndUserId(idle.Company.Id, user));
            // A linked company with no publisher reads as null, just like the inactive one.
            Assert.Null(await service.GetByIdAndUserId(plain.Id, user));
            // Only a and b, which have active publishers, are listed.
            Assert.Equal(new[] { a.Company.Id, b.Company.Id }.OrderBy(i => i), (await service.GetByUserId(user)).Select(c => c.Id).OrderBy(i => i));

            // Unlike the null results above, a user who is not linked at all gets
            // USER_NOT_IN_COMPANY with status 401.
            var denied = await Assert.ThrowsAsync<ServiceException>(() => service.GetByIdAndUserId(a.Company.Id, Guid.NewGuid().ToString()));
            Assert.Equal((ErrorCodes.USER_NOT_IN_COMPANY.Code, 401), (denied.ErrorCode.Code, denied.StatusCode));
            // A null user id fails the same way as an empty one does in the previous tests.
            Assert.Equal(ErrorCodes.USER_ID_EMPTY.Code, await Code(() => service.GetByUserId(null)));
            // `Get` and `Delete` throw `NotSupportedException` on this interface.
            await Assert.ThrowsAsync<NotSupportedException>(() => service.Get(a.Company.Id));
            await Assert.ThrowsAsync<NotSupportedException>(() => service.Delete(a.Company.Id));
        }

        /// <summary>
        /// Publisher CRUD, where each publisher carries its own company, plus lookups by name and
        /// by company.
        /// </summary>
        [Fact]
        public async Task PublishersWithTheirCompanyCrudByNameAndCompany()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IPublisherService>();
            var db = scope.Get<BidingContext>();
            var name = Unique("Publisher");
            var commercial = await NewCommercial(scope, name + " sales");
            // a is created in a separate scope with a margin, a malus and a commercial; b is
            // created through the test scope's service without them.
            var a = await Request<IPublisherService, PublisherDTO.Result.Administrator>(s => s.Create(new PublisherDTO.Request.Administrator { Active = true, MargePercentage = 12, MalusPercentage = 2, IdCommercial = commercial.Id, Company = NewCompany(name + " a") }));
            var b = await service.Create(new PublisherDTO.Request.Administrator { Active = false, Company = NewCompany(name + " b") });
            Assert.Equal(name + " a", a.Company.Name);
            Assert.Equal(name + " sales", a.CommercialName);
            Assert.Equal(12, db.Publishers.Single(p => p.Id == a.Id).MargePercentage);
            // Follows the publisher row's IdCompany to the company row to confirm that the company
            // was created with the publisher.
            Assert.Equal(name + " b", db.Companies.Single(c => c.Id == db.Publishers.Single(p => p.Id == b.Id).IdCompany).Name);

            // Each read gives back the stored margin, malus and commercial.
            (string, decimal, decimal, string) Terms(PublisherDTO.Result.Administrator p) => (p.Company.Name, p.MargePercentage, p.MalusPercentage, p.CommercialName);
            // The decimal literals match the tuple types of `Terms`, so `Assert.Equal` compares
            // like with like.
            var expected = (name + " a", 12m, 2m, name + " sales");
            Assert.Equal(expected, Terms(await Request<IPublisherService, PublisherDTO.Result.Administrator>(s => s.Get(a.Id))));
            // The name is upper-cased, yet the test expects both publishers back, so the name
            // lookup does not depend on letter case for these names.
            var byName = await Request<IPublisherService, List<PublisherDTO.Result.Administrator>>(s => s.GetByName(name.ToUpper()));
            Assert.Equal(new[] { a.Id, b.Id }.OrderBy(i => i), byName.Select(p => p.Id).OrderBy(i => i));
            Assert.Equal(expected, Terms(byName.Single(p => p.Id == a.Id)));
            Assert.Equal(b.Id, (await service.GetByCompanyId(b.Company.Id)).Id);
            var all = (await Request<IPublisherService, List<PublisherDTO.Result.Administrator>>(s => s.GetAll())).Where(p => p.Id == a.Id || p.Id == b.Id).ToList();
            // Checks the two rows and a's terms in one tuple comparison.
            Assert.Equal((2, expected), (all.Count, Terms(all.Single(p => p.Id == a.Id))));

            // The change carries a company request with a new name and no company id.
            var change = new PublisherDTO.Request.Administrator { Id = b.Id, Active = true, MargePercentage = 20, MalusPercentage = 3, Company = NewCompany(name + " c") };
            var updated = await Request<IPublisherService, PublisherDTO.Result.Administrator>(s => s.Update(change));
            Assert.Equal((name + " c", true), (updated.Company.Name, updated.Active));
            var stored = db.Publishers.Single(p => p.Id == b.Id);
            // IdCompany stays b's original company, so the update edits that company row instead
            // of creating another one.
            Assert.Equal((20m, 3m, b.Company.Id), (stored.MargePercentage, stored.MalusPercentage, stored.IdCompany));
            Assert.Equal(name + " c", db.Companies.Single(c => c.Id == b.Company.Id).Name);

            await Request<IPublisherService>(s => s.Delete(b.Id));
            Assert.False(db.Publishers.Any(p => p.Id == b.Id));
            // Deleting a publisher also removes its company row.
            Assert.False(db.Companies.Any(c => c.Id == b.Company.Id));

            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, await Code(() => service.Create(new PublisherDTO.Request.Administrator { Id = a.Id, Company = NewCompany("x") })));
            // change still holds b's id, which is deleted now, so the update fails with NOT_FOUND.
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, await Code(() => service.Update(change)));
            // An empty id on this service's `Delete` gives PARAMETER_NULL, while other services
            // answer ID_IS_EMPTY.
            Assert.Equal(ErrorCodes.PARAMETER_NULL.Code, await Code(() => service.Delete("")));
        }

        /// <summary>
        /// A commercial user creates and manages publishers through the commercial-facing service.
        /// Access depends on the user being linked to the commercial's company.
        /// </summary>
        [Fact]
        public async Task CommercialManagesOwnPublishers()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IPublisherServiceCommercial>();
            var db = scope.Get<BidingContext>();
            var name = Unique("Own publisher");
            var commercial = await NewCommercial(scope, name + " sales");
            var user = Guid.NewGuid().ToString();
            var stranger = Guid.NewGuid().ToString();
            // This link to the commercial's company is what lets user, and not stranger, act on
            // these publishers.
            await Request<IUserCompanyService>(s => s.Create(new UserCompanyDTO.Request { IdUser = user, IdCompany = commercial.Company.Id }));

            // The commercial `Create` takes the acting user id as a second argument.
            var a = await Request<IPublisherServiceCommercial, PublisherDTO.Result.Commercial>(s => s.Create(new PublisherDTO.Request.Commercial { Active = true, IdCommercial = commercial.Id, Company = CommercialCompany(name + " a") }, user));
            var b = await Request<IPublisherServiceCommercial, PublisherDTO.Result.Commercial>(s => s.Create(new PublisherDTO.Request.Commercial { Active = true, IdCommercial = commercial.Id, Company = CommercialCompany(name + " b") }, user));
            Assert.Equal(name + " a", a.Company.Name);
            Assert.Equal(commercial.Id, db.Publishers.Single(p => p.Id == a.Id).IdCommercial);
            Assert.Equal(name + " b", (await service.Get(b.Id)).Company.Name);
            // stranger has no link to the commercial's company and is refused with
            // USER_UNAUTHORIZED and status 401.
            var denied = await Assert.ThrowsAsync<ServiceException>(() => service.Create(new PublisherDTO.Request.Commercial { IdCommercial = commercial.Id, Company = CommercialCompany("x") }, stranger));
            Assert.Equal((ErrorCodes.USER_UNAUTHORIZED.Code, 401), (denied.ErrorCode.Code, denied.StatusCode));

            // A publisher the user creates is assigned to them and followed by their commercial's company.
            Assert.Equal(name + " a", (await service.Get(a.Id, user)).Company.Name);
            // A read by an unlinked user returns null here rather than an error.
            Assert.Null(await service.Get(a.Id, stranger));
            Assert.Equal(new[] { a.Id, b.Id }.OrderBy(i => i), (await service.GetAll(user)).Select(p => p.Id).OrderBy(i => i));
            Assert.Equal(b.Id, (await service.GetByCompanyId(b.Company.Id, user)).Id);
            Assert.Equal(new[] { a.Id, b.Id }.OrderBy(i => i), (await service.GetByCommercialCompanyId(commercial.Company.Id, user)).Select(p => p.Id).OrderBy(i => i));
            // The listing by the commercial's company is empty for stranger, not an error.
            Assert.Empty(await service.GetByCommercialCompanyId(commercial.Company.Id, stranger));

            var updated = await Request<IPublisherServiceCommercial, PublisherDTO.Result.Commercial>(s => s.Update(new PublisherDTO.Request.Commercial { Id = b.Id, Active = true, IdCommercial = commercial.Id, Company = CommercialCompany(name + " c") }, user));
            // The request sets Active to true, yet the test expects the updated result to read
            // false after this commercial update.
            Assert.Equal((name + " c", false), (updated.Company.Name, updated.Active));
            Assert.Equal(name + " c", db.Companies.Single(c => c.Id == b.Company.Id).Name);
            // Delete by stranger is refused before the authorized delete below removes b.
            Assert.Equal(ErrorCodes.USER_UNAUTHORIZED.Code, await Code(() => service.Delete(b.Id, stranger)));
            await Request<IPublisherServiceCommercial>(s => s.Delete(b.Id, user));
            Assert.False(db.Publishers.Any(p => p.Id == b.Id));

            // A create without IdCommercial fails with ID_COMMERCIAL_EMPTY.
            Assert.Equal(ErrorCodes.ID_COMMERCIAL_EMPTY.Code, await Code(() => service.Create(new PublisherDTO.Request.Commercial { Company = CommercialCompany("x") }, user)));
            // An IdCommercial that matches no stored commercial fails with NOT_EXIST.
            Assert.Equal(ErrorCodes.NOT_EXIST.Code, await Code(() => service.Create(new PublisherDTO.Request.Commercial { IdCommercial = Guid.NewGuid().ToString(), Company = CommercialCompany("x") }, user)));
            // An empty user id on `Get` fails with ID_IS_EMPTY.
            Assert.Equal(ErrorCodes.ID_IS_EMPTY.Code, await Code(() => service.Get(a.Id, "")));
        }

        /// <summary>
        /// Commercial CRUD with its company, lookups by company and by publisher, and error codes
        /// with statuses.
        /// </summary>
        [Fact]
        public async Task CommercialsWithTheirCompanyCrudByCompanyAndPublisher()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<ICommercialService>();
            var db = scope.Get<BidingContext>();
            var countries = scope.Get<ICountryService>();
            // The ISO codes are fixed per country; a second country is stored next so that two
            // countries exist.
            var country = await countries.Create(new CountryDTO.Request { Name = Unique("country"), Alpha2ISOCode = "QC", Alpha3ISOCode = "QCC" });
            await countries.Create(new CountryDTO.Request { Name = Unique("country"), Alpha2ISOCode = "QD", Alpha3ISOCode = "QDD" });
            var name = Unique("Sales");
            var a = await service.Create(new CommercialDTO.Request.Administrator { Active = true, MargePercentage = 12.5m, Company = NewCompany(name + " a", country.Id) });
            var b = await service.Create(new CommercialDTO.Request.Administrator { Active = true, Company = NewCompany(name + " b") });
            Assert.Equal((name + " a", 12.5m), (a.Company.Name, a.MargePercentage));
            // Active and MargePercentage are read straight from the stored commercial row.
            Assert.Equal((true, 12.5m), (db.Commercials.Single(c => c.Id == a.Id).Active, db.Commercials.Single(c => c.Id == a.Id).MargePercentage));

            var got = await service.Get(a.Id);
            // The administrator read flattens the company name and the country name onto the DTO.
            Assert.Equal((name + " a", country.Name), (got.CompanyName, got.CountryName));
            // One row per commercial, whatever the number of countries stored.
            var all = (await service.GetAll()).Where(c => c.Id == a.Id || c.Id == b.Id).ToList();
            Assert.Equal(2, all.Count);
            Assert.Equal(country.Name, all.Single(c => c.Id == a.Id).CountryName);
            // The lookup by company id returns the commercial that owns that company.
            Assert.Equal(a.Id, (await service.GetByCompanyId(a.Company.Id)).Id);
            // A create that carries an id not stored yet makes a new commercial.
            var d = await Request<ICommercialService, CommercialDTO.Result.Administrator>(s => s.Create(new CommercialDTO.Request.Administrator { Id = Guid.NewGuid().ToString(), Active = true, Company = NewCompany(name + " d") }));
            // Goes from the commercial row to its company row to confirm the company named " d"
            // was stored.
            Assert.Equal(name + " d", db.Companies.Single(c => c.Id == db.Commercials.Single(x => x.Id == d.Id).IdCompany).Name);

            // This publisher is assigned to commercial b, so the lookup by publisher must return
            // b's company.
            var publisher = await Request<IPublisherService, PublisherDTO.Result.Administrator>(s => s.Create(new PublisherDTO.Request.Administrator { IdCommercial = b.Id, Company = NewCompany(name + " publisher") }));
            Assert.Equal(b.Company.Id, (await Request<ICommercialService, CommercialDTO.Result.Administrator>(s => s.GetByIdPublisher(publisher.Id))).Company.Id);

            // The update turns Active off and renames the company.
            var updated = await Request<ICommercialService, CommercialDTO.Result.Administrator>(s => s.Update(new CommercialDTO.Request.Administrator { Id = a.Id, Active = false, Company = NewCompany(name + " c") }));
            Assert.Equal((name + " c", false), (updated.Company.Name, updated.Active));
            Assert.False(db.Commercials.Single(c => c.Id == a.Id).Active);

            await Request<ICommercialService>(s => s.Delete(a.Id));
            Assert.False(db.Commercials.Any(c => c.Id == a.Id));
            // Deleting a commercial also removes its company row.
            Assert.False(db.Companies.Any(c => c.Id == a.Company.Id));
            // An update of the deleted commercial fails with NOT_FOUND and status 404.
            Assert.Equal((ErrorCodes.NOT_FOUND.Code, 404), await CodeAndStatus(() => service.Update(new CommercialDTO.Request.Administrator { Id = a.Id, Company = NewCompany("x") })));
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, await Code(() => service.Delete(a.Id)));
            // A null id on `Delete` gives PARAMETER_NULL.
            Assert.Equal(ErrorCodes.PARAMETER_NULL.Code, await Code(() => service.Delete(null)));
        }

        /// <summary>
        /// Requires exactly `ServiceException`, unlike `Code`, and returns the error code together
        /// with the HTTP status it carries, for example (NOT_FOUND, 404).
        /// </summary>
        private static async Task<(string, int)> CodeAndStatus(Func<Task> call)
        {
            var e = await Assert.ThrowsAsync<ServiceException>(call);
            return (e.ErrorCode.Code, e.StatusCode);
        }

        /// <summary>
        /// Advertiser CRUD, where each advertiser carries its own company, and lookup by company.
        /// </summary>
        [Fact]
        public async Task AdvertisersWithTheirCompanyCrudByCompany()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IAdvertizerService>();
            var db = scope.Get<BidingContext>();
            var name = Unique("Advertiser");
            // The ads.txt text is stored verbatim, as the direct row read below shows.
            var a = await service.Create(new AdvertiserDTO.Request.Administrator { MargePercentage = 7, AdsTxtContent = "a.example, 1, DIRECT", Company = NewCompany(name + " a") });
            var b = await service.Create(new AdvertiserDTO.Request.Administrator { Company = NewCompany(name + " b") });
            Assert.Equal((name + " a", 7m), (a.Company.Name, a.MargePercentage));
            Assert.Equal("a.example, 1, DIRECT", db.Advertisers.Single(x => x.Id == a.Id).AdsTxtContent);
            // `Get` exposes the company name as a flat CompanyName field.
            Assert.Equal(name + " b", (await service.Get(b.Id)).CompanyName);
            Assert.Equal(2, (await service.GetAll()).Count(x => x.Id == a.Id || x.Id == b.Id));
            Assert.Equal(b.Id, (await service.GetByCompanyId(b.Company.Id)).Id);

            var updated = await service.Update(new AdvertiserDTO.Request.Administrator { Id = b.Id, MargePercentage = 9, AdsTxtContent = "b.example, 2, RESELLER", Company = NewCompany(name + " c") });
            Assert.Equal((name + " c", 9m), (updated.Company.Name, updated.MargePercentage));
            var stored = db.Advertisers.Single(x => x.Id == b.Id);
            // The update replaces the ads.txt text but keeps the advertiser on its original
            // company.
            Assert.Equal(("b.example, 2, RESELLER", b.Company.Id), (stored.AdsTxtContent, stored.IdCompany));

            await service.Delete(b.Id);
            Assert.False(db.Advertisers.Any(x => x.Id == b.Id));
            // A second delete fails with NOT_FOUND and status 404.
            Assert.Equal((ErrorCodes.NOT_FOUND.Code, 404), await CodeAndStatus(() => service.Delete(b.Id)));
            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, await Code(() => service.Create(new AdvertiserDTO.Request.Administrator { Id = a.Id, Company = NewCompany("x") })));
            // An empty id on `Get` gives ID_IS_EMPTY.
            Assert.Equal(ErrorCodes.ID_IS_EMPTY.Code, await Code(() => service.Get("")));
        }

        /// <summary>
        /// The PrebidName is the name with its spaces removed, for example "Bidder 1a2b3c4d a"
        /// becomes "Bidder1a2b3c4da", while the company keeps the full name. Bidders start active,
        /// with a margin of 0 unless given.
        /// </summary>
        private static BidderDTO.Request.Administrator NewBidder(string name, string idAdvertiser = null, decimal marge = 0) => new BidderDTO.Request.Administrator
        {
            PrebidName = name.Replace(" ", ""),
            TagModel = "tag",
            IdAdvertiser = idAdvertiser,
            MargePercentage = marge,
            Active = true,
            Company = NewCompany(name)
        };

        /// <summary>
        /// Bidder CRUD with its company and its links to sites, and the removal of the no-margin
        /// alert.
        /// </summary>
        [Fact]
        public async Task BiddersWithCompanyAndSiteLinks()
        {
            // The site is stored in its own scope before any bidder exists, so creating a bidder
            // can link to it.
            var site = NewSite();
            Insert(site);
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IBidderService>();
            var db = scope.Get<BidingContext>();
            var name = Unique("Bidder");
            var a = await service.Create(NewBidder(name + " a"));
            var b = await service.Create(NewBidder(name + " b", marge: 4));
            Assert.Equal((name + " a", name.Replace(" ", "") + "a"), (a.Company.Name, a.PrebidName));
            // The bidder entity's flag is the lower-case active property.
            Assert.True(db.Bidders.Single(x => x.Id == a.Id).active);
            // Creating the bidder added an active bidder–site link for the site stored above.
            Assert.True(db.BidderSites.Single(x => x.IdBidder == a.Id && x.IdSite == site.Id).Active);
            // The company service now sees a's company as a bidder company.
            Assert.True(await scope.Get<ICompanyService>().IsBidder(a.Company.Id));
            Assert.Equal(name + " b", (await service.Get(b.Id)).Company.Name);
            Assert.Equal(2, (await service.GetAll()).Count(x => x.Id == a.Id || x.Id == b.Id));
            Assert.Equal(a.Id, (await service.GetByCompanyId(a.Company.Id)).Id);

            // A margin set on a gross bidder clears its no-margin alert.
            var alert = IAlertRepository.BIDDER_BRUT_WITHOUT_MARGE;
            // Clearing Id lets `Insert` give the alert a new id through its null-coalescing
            // assignment, and IdEntity ties the alert to bidder a.
            alert.Id = null;
            alert.IdEntity = a.Id;
            Insert(alert);
            // The change sets a margin of 5 and turns the bidder inactive under a new name.
            var change = NewBidder(name + " c", marge: 5);
            change.Id = a.Id;
            change.Active = false;
            var updated = await service.Update(change);
            Assert.Equal((name + " c", 5m, false), (updated.Company.Name, updated.MargePercentage, updated.Active));
            var stored = db.Bidders.Single(x => x.Id == a.Id);
            // The stored PrebidName follows the new name, for example "...c", while IdCompany
            // stays a's company.
            Assert.Equal((name.Replace(" ", "") + "c", a.Company.Id, false), (stored.PrebidName, stored.IdCompany, stored.active));
            // No alert row for a remains after the update that set a margin.
            Assert.False(db.Alerts.Any(x => x.IdEntity == a.Id));

            await service.Delete(b.Id);
            // Deleting b removes the bidder, its site links and its company.
            Assert.False(db.Bidders.Any(x => x.Id == b.Id) || db.BidderSites.Any(x => x.IdBidder == b.Id) || db.Companies.Any(c => c.Id == b.Company.Id));
            // `NewBidder` sets no Id, so the update finds nothing and fails with NOT_FOUND.
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, await Code(() => service.Update(NewBidder("x"))));
            // change still carries a's id, which exists, so creating it again fails with
            // ALREADY_EXIST.
            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, await Code(() => service.Create(change)));
            // An empty id on `Delete` gives ID_IS_EMPTY.
            Assert.Equal(ErrorCodes.ID_IS_EMPTY.Code, await Code(() => service.Delete("")));
        }

        /// <summary>
        /// Bidder lookups by prebid name, alone or combined with an advertiser.
        /// </summary>
        [Fact]
        public async Task BiddersByPrebidNameAndAdvertiser()
        {
            // A site is stored first, as in the previous test, before bidders are created.
            Insert(NewSite());
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IBidderService>();
            var name = Unique("Prebid");
            var advertiser = await scope.Get<IAdvertizerService>().Create(new AdvertiserDTO.Request.Administrator { Company = NewCompany(name + " advertiser") });
            var a = await service.Create(NewBidder(name + " a", advertiser.Id));
            var b = await service.Create(NewBidder(name + " b"));

            Assert.True(await service.ExistByPrebidName(a.PrebidName));
            // No bidder was created with the "z" suffix, so the check answers false.
            Assert.False(await service.ExistByPrebidName(name.Replace(" ", "") + "z"));
            Assert.Equal(b.Id, (await service.GetByPrebidName(b.PrebidName)).Id);
            var found = await service.GetByPrebidNameAndIdAdvertiser(a.PrebidName, advertiser.Id);
            // The combined lookup also returns the advertiser's company name as AdvertiserName.
            Assert.Equal((a.Id, name + " advertiser"), (found.Id, found.AdvertiserName));
            // b has no advertiser, so the pair with this advertiser finds nothing and returns
            // null.
            Assert.Null(await service.GetByPrebidNameAndIdAdvertiser(b.PrebidName, advertiser.Id));
            // An empty advertiser id gives PARAMETER_NULL instead of null.
            Assert.Equal(ErrorCodes.PARAMETER_NULL.Code, await Code(() => service.GetByPrebidNameAndIdAdvertiser(a.PrebidName, "")));
        }

        /// <summary>
        /// Contact CRUD and its error codes.
        /// </summary>
        [Fact]
        public async Task ContactsCrud()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IContactService>();
            var db = scope.Get<BidingContext>();
            var type = await scope.Get<IContactTypeService>().Create(new ContactTypeDTO { Name = Unique("type") });
            var name = Unique("Contact");
            var a = await service.Create(new ContactDTO { Firstname = name, Lastname = "A", Mail1 = "a@example.com", IdContactType = type.Id, DateOfBirth = new DateTime(1980, 5, 4) });
            var b = await service.Create(new ContactDTO { Firstname = name, Lastname = "B", Phone1 = "0102030405" });
            Assert.Equal(("a@example.com", type.Id), (a.Mail1, a.IdContactType));
            Assert.Equal(new DateTime(1980, 5, 4), db.Contacts.Single(c => c.Id == a.Id).DateOfBirth);
            Assert.Equal("0102030405", (await service.Get(b.Id)).Phone1);
            // Both contacts share the unique first name, which filters out other tests' contacts.
            Assert.Equal(2, (await service.GetAll()).Count(c => c.Firstname == name));

            Assert.Equal("C", (await service.Update(new ContactDTO { Id = b.Id, Firstname = name, Lastname = "C" })).Lastname);
            // Phone1 is null after an update that omits it, so the update overwrites every field
            // with the request's values.
            Assert.Equal(("C", null), (db.Contacts.Single(c => c.Id == b.Id).Lastname, db.Contacts.Single(c => c.Id == b.Id).Phone1));
            await service.Delete(b.Id);
            Assert.False(db.Contacts.Any(c => c.Id == b.Id));
            // A deleted contact reads back as null.
            Assert.Null(await service.Get(b.Id));

            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, await Code(() => service.Create(new ContactDTO { Id = a.Id })));
            // Updating the deleted contact fails with NOT_FOUND.
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, await Code(() => service.Update(new ContactDTO { Id = b.Id })));
            Assert.Equal(ErrorCodes.ID_IS_EMPTY.Code, await Code(() => service.Delete("")));
        }

        /// <summary>
        /// CRUD for bank details, each row tied to a company.
        /// </summary>
        [Fact]
        public async Task BankDetailsCrud()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IRibService>();
            var db = scope.Get<BidingContext>();
            var company = await scope.Get<ICompanyService>().Create(NewCompany(Unique("rib company")));
            // Both rows belong to one newly created company, which the count further down filters
            // on.
            var a = await service.Create(new RibDTO { IdCompany = company.Id, IBAN = "FR7630006000011234567890189", BIC = "AGRIFRPP", NomTitulaire = "A" });
            var b = await service.Create(new RibDTO { IdCompany = company.Id, IBAN = "DE89370400440532013000", BIC = "COBADEFF", NomTitulaire = "B" });
            Assert.Equal(("AGRIFRPP", company.Id), (a.BIC, a.IdCompany));
            Assert.Equal("DE89370400440532013000", db.Ribs.Single(r => r.Id == b.Id).IBAN);
            Assert.Equal("B", (await service.Get(b.Id)).NomTitulaire);
            Assert.Equal(2, (await service.GetAll()).Count(r => r.IdCompany == company.Id));

            Assert.Equal("C", (await service.Update(new RibDTO { Id = b.Id, IdCompany = company.Id, IBAN = b.IBAN, NomTitulaire = "C" })).NomTitulaire);
            // BIC is null after an update that omits it; as with contacts, the update overwrites
            // the whole row.
            Assert.Equal(("C", null), (db.Ribs.Single(r => r.Id == b.Id).NomTitulaire, db.Ribs.Single(r => r.Id == b.Id).BIC));
            await service.Delete(b.Id);
            Assert.False(db.Ribs.Any(r => r.Id == b.Id));
            Assert.Null(await service.Get(b.Id));

            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, await Code(() => service.Create(new RibDTO { Id = a.Id })));
            // A second delete fails with NOT_FOUND.
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, await Code(() => service.Delete(b.Id)));
            // A null id on `Get` gives ID_IS_EMPTY.
            Assert.Equal(ErrorCodes.ID_IS_EMPTY.Code, await Code(() => service.Get(null)));
        }
    }
}
