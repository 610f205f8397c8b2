/*
 * Seeds a fixed development data set through an Entity Framework context: site categories, payment
 * methods, countries, companies, publishers, sites and a user-company link. Initialize runs the
 * seed steps in dependency order. Each step builds entities with hard-coded string Ids, and later
 * steps reuse those Ids as foreign keys. Every entity goes through Add, which stages it only if no
 * row with that Id is already in the database, so rows saved by an earlier run are skipped.
 * Nothing is written until the single SaveChanges at the end of Initialize.
 */
using Biding.Database.Models;
using Biding.Database.Repository.Initialization;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository.Initialization
{
  /// <summary>
  /// Holds the context, the country repository and the adjustment service for the lifetime of one
  /// initialization, and stages all seed entities on that one context.
  /// </summary>
  public class DevelopmentDataInitialization : IDevelopmentDataInitialization
  {
    /// <summary>
    /// Used only by InitAdvertiserAdjustementPercentages to recompute adjustment percentages day by
    /// day.
    /// </summary>
    private readonly Service.IAdvertiserAdjustementPercentageService AdvertiserAdjustementPercentageService;
    /// <summary>
    /// Shared by Add, SeedCompanies and Initialize, so every staged entity ends up in the same
    /// change tracker and is saved by the one SaveChanges call.
    /// </summary>
    private BidingContext Context;
    public DevelopmentDataInitialization(BidingContext context,
      ICountryRepository countryRepository,
      Service.IAdvertiserAdjustementPercentageService advertiserAdjustementPercentageService)
    {
      this.Context = context;
      this.CountryRepository = countryRepository;
      this.AdvertiserAdjustementPercentageService = advertiserAdjustementPercentageService;
    }
    /// <summary>
    /// Assigned once in the constructor and used by SeedCountries to delegate country creation.
    /// </summary>
    private ICountryRepository CountryRepository { get; }
    /// <summary>
    /// Payment methods come before companies, and companies before publishers, sites and user
    /// links, because later entities carry the earlier ones' Ids as foreign keys.
    /// </summary>
    public void Initialize()
    {
      this.SeedSiteCategories();
      this.SeedPaymentMethods();
      // Wait blocks until the country seeding task finishes, so SeedCompanies can query countries
      // right after it.
      this.SeedCountries().Wait();
      this.SeedCompanies();
      this.SeedPublishers();
      this.SeedSites();
      this.SeedUsersCompanies();
      this.SeedBidders();
      // Persists every entity staged by the steps above in one call; nothing from the seed steps
      // is saved before this line.
      this.Context.SaveChanges();
    }
    /// <summary>
    /// Stages an entity for insertion unless its Id already exists, so running Initialize again
    /// does not re-add rows that a previous run saved.
    /// </summary>
    private void Add<TType>(TType entity)
      where TType : Models.Entity
    {
      // Any is sent to the database, so it only sees saved rows; an entity added to the context
      // earlier in the same run and not yet saved is not found. Two Adds with the same Id in one
      // run would therefore both be staged.
      bool exist = this.Context.Set<TType>().Any(e => e.Id == entity.Id);
      if (!exist)
      {
        this.Context.Add(entity);
      }
    }

    /// <summary>
    /// Walks one day at a time from the fixed start date through today inclusive and recomputes the
    /// percentages for each day; for example, if today is two days after the start, the service is
    /// called three times.
    /// </summary>
    private void InitAdvertiserAdjustementPercentages()
    {

      var dateEnCours = new DateTime(2020, 02, 01);
      while (dateEnCours.Date <= DateTime.Today)
      {
        // Wait makes each day finish before the next one starts, so the days are processed
        // strictly in order.
        this.AdvertiserAdjustementPercentageService.UpdateGarraVoAdjustementPercentagesByDay(dateEnCours).Wait();
        dateEnCours = dateEnCours.AddDays(1);
      }
    }
    /// <summary>
    /// Category Ids here are reused by SeedSites: site 1 points to the first category and sites 2
    /// and 3 to the fourth.
    /// </summary>
    private void SeedSiteCategories()
    {
      this.Add(new SiteCategory
      {
        Id = "472a25bf-7e79-466c-a989-ceaf37147b27",
        Name = "Catégorie site 1"
      });
      this.Add(new SiteCategory
      {
        Id = "341a3762-1861-401d-86c0-014dc8422975",
        Name = "Catégorie site 2"
      });
      this.Add(new SiteCategory
      {
        Id = "5e42dda2-9287-4f95-bd44-2d09c43482e7",
        Name = "Catégorie site 3"
      });
      this.Add(new SiteCategory
      {
        Id = "d3cbe9ea-b007-4001-8762-b4cbf677a3f2",
        Name = "Catégorie site 4"
      });

    }

    /// <summary>
    /// These Ids are copied as literals into the IdPaymentMethod of the companies in SeedCompanies,
    /// so changing one here means changing it there too.
    /// </summary>
    private void SeedPaymentMethods()
    {
      this.Add(new PaymentMethod { Id = "c55f95ca-9b65-41db-a5a1-4184226b4107", Name = "Carte bancaire" });
      this.Add(new PaymentMethod { Id = "7954267c-5c23-41d3-857d-d0136c206270", Name = "Virement bancaire" });
      this.Add(new PaymentMethod { Id = "3b63b0f5-7bd5-46a1-a6cc-103170792425", Name = "Prélèvement" });
    }
    private async Task SeedCountries()
    {
      await this.CountryRepository.InitCountries();
    }
    private void SeedCompanies()
    {

      // Finds countries by ISO alpha-3 code in the database, which assumes SeedCountries has
      // already made them queryable. If no match is found, FirstOrDefault returns null and reading
      // Id below throws a NullReferenceException.
      var franceCountry = this.Context.Countries.Where(c => c.Alpha3ISOCode == "FRA").FirstOrDefault();
      var germanyCountry = this.Context.Countries.Where(c => c.Alpha3ISOCode == "DEU").FirstOrDefault();

      // Company Ids are reused as literals by SeedPublishers, which uses companies 1 and 2, and by
      // SeedUsersCompanies, which uses company 1. Companies 1 and 2 are placed in France, and
      // companies 3 and 4 in Germany.
      Add(new Company
      {
        Id = "6998fd58-7b16-49c1-8c03-6997b93be940",
        Address1 = "Adress line 1 company 1",
        Address2 = "Adress line 2 company 1",
        Address3 = "Adress line 3 company 1",
        City = "Pataya",
        IdCountry = franceCountry.Id,
        IdParentCompany = null,
        Name = "Societe 1",
        NumeroTVA = "Num tva s",
        IdPaymentMethod = "c55f95ca-9b65-41db-a5a1-4184226b4107",
        PaymentPeriod = 6,
        PostalCode = "65142",
        SIREN = "SIREN",
        SIRET = "SIRET",
        Status = "SARL"
      });
      Add(new Company
      {
        Id = "90ebf008-784a-4ad6-81e7-621685b2095a",
        Address1 = "Adress line 1 company 2",
        Address2 = "Adress line 2 company 2",
        Address3 = "Adress line 3 company 2",
        City = "Toulon",
        IdCountry = franceCountry.Id,
        IdParentCompany = null,
        Name = "Societe 2",
        NumeroTVA = "Num tva soc 2",
        IdPaymentMethod = "3b63b0f5-7bd5-46a1-a6cc-103170792425",
        PaymentPeriod = 3,
        PostalCode = "45871",
        SIREN = "SIREN 2",
        SIRET = "SIRET 2",
        Status = "SARL 3"
      });
      Add(new Company
      {
        Id = "ece82931-be94-407f-89bb-2409c3bbcf12",
        Address1 = "Adress line 1 company 3",
        Address2 = "Adress line 2 company 3",
        Address3 = "Adress line 3 company 3",
        City = "Ville soc 3",
        IdCountry = germanyCountry.Id,
        IdParentCompany = null,
        Name = "Societe 3",
        NumeroTVA = "Num tva soc 3",
        IdPaymentMethod = "7954267c-5c23-41d3-857d-d0136c206270",
        PaymentPeriod = 6,
        PostalCode = "85124",
        SIREN = "SIREN 3",
        SIRET = "SIRET 3",
        Status = "SARL 3"
      });
      Add(new Company
      {
        Id = "0039f9ec-74e4-4573-8317-f6711a9a26dc",
        Address1 = "Adress line 1 company 4",
        Address2 = "Adress line 2 company 4",
        Address3 = "Adress line 3 company 4",
        City = "Ville soc 4",
        IdCountry = germanyCountry.Id,
        IdParentCompany = null,
        Name = "Societe 4",
        NumeroTVA = "Num tva soc 4",
        IdPaymentMethod = "c55f95ca-9b65-41db-a5a1-4184226b4107",
        PaymentPeriod = 10,
        PostalCode = "56445",
        SIREN = "SIREN 4",
        SIRET = "SIRET 4",
        Status = "SARL 4"
      });
    }
    /// <summary>
    /// Creates one active publisher each for companies 1 and 2, both with a zero malus and a 10
    /// percent margin; companies 3 and 4 get no publisher here.
    /// </summary>
    private void SeedPublishers()
    {
      this.Add(new Publisher
      {
        Id = "983e5c60-3df3-4183-a580-7e15cccc0b65",
        Active = true,
        IdCompany = "6998fd58-7b16-49c1-8c03-6997b93be940",
        MalusPercentage = 0,
        MargePercentage = 10,
      });
      this.Add(new Publisher
      {
        Id = "39f0e69f-95a2-4618-881e-05752a1c295d",
        Active = true,
        IdCompany = "90ebf008-784a-4ad6-81e7-621685b2095a",
        MalusPercentage = 0,
        MargePercentage = 10
      });

    }

    /// <summary>
    /// All three sites belong to the first publisher. Each one uses a different status and
    /// visitor-number bracket, read from static members of the repository interfaces.
    /// </summary>
    private void SeedSites()
    {
      this.Add(new Site
      {
        Id = "a05373dc-a58f-44f6-b8b2-0224021c3e50",
        Name = "Site 1 publisher 1",
        AdsTxt = 1,
        Domain = "www.site1pub1.com",
        IdCountry = "c473fc25-5397-4912-b38e-4aece87fb1cd",
        IdPublisher = "983e5c60-3df3-4183-a580-7e15cccc0b65",
        IdSiteStatus = ISiteStatusRepository.SiteStatusValide.Id,
        IdSiteCategory = "472a25bf-7e79-466c-a989-ceaf37147b27",
        Informations = "Information diverses site 1 publisher 1",
        IdGarraVoVisitorsNumber = IGarraVoVisitorsNumberRepository.GarraVoVisitorsNumber100K500K.Id
      });
      this.Add(new Site
      {
        Id = "d92ec087-4113-4532-a39d-d78c3bbe6706",
        Name = "Site 2 publisher 1",
        AdsTxt = 0,
        Domain = "www.site2pub1.com",
        IdCountry = "2c377885-096c-4667-b1f6-64f428d666c9",
        IdPublisher = "983e5c60-3df3-4183-a580-7e15cccc0b65",
        IdSiteStatus = ISiteStatusRepository.SiteStatusAttenteValidation.Id,
        IdSiteCategory = "d3cbe9ea-b007-4001-8762-b4cbf677a3f2",
        Informations = "Information diverses site 2 publisher 1",
        IdGarraVoVisitorsNumber = IGarraVoVisitorsNumberRepository.GarraVoVisitorsNumber500K1M.Id
      });
      this.Add(new Site
      {
        Id = "7c3dad83-f72e-441e-8b16-08b86923aed5",
        Name = "Site 3 publisher 1",
        AdsTxt = 1,
        Domain = "www.site3pub1.com",
        IdCountry = "4c5f8735-aacf-4127-9565-acc6e7a2b9a8",
        IdPublisher = "983e5c60-3df3-4183-a580-7e15cccc0b65",        
        IdSiteStatus = ISiteStatusRepository.SiteStatusBlackliste.Id,
        IdSiteCategory = "d3cbe9ea-b007-4001-8762-b4cbf677a3f2",
        Informations = "Information diverses site 3 publisher 1",
        IdGarraVoVisitorsNumber = IGarraVoVisitorsNumberRepository.GarraVoVisitorsNumber25K100K.Id
      });
    }
    /// <summary>
    /// Links company 1 to a single user Id given as a literal.
    /// </summary>
    private void SeedUsersCompanies()
    {
      this.Add(new UserCompany
      {
        Id = "1c980390-7b3d-4e58-8cf2-b04cf88fd73d",
        IdCompany = "6998fd58-7b16-49c1-8c03-6997b93be940",
        IdUser = "e5a3339c-4b94-4f61-86f1-2f642ee4efc9"
      });
        }
    /// <summary>
    /// The first two formats attach to site 1 and the last two to site 2. Each one references a
    /// different IdFormat literal, and those format rows are not created by this class.
    /// </summary>
    private void SeedSiteFormats()
    {
      this.Add(new SiteFormat
      {
        Id = "40a1cee2-bda0-482a-9e40-994c4305cbae",
        Name = "Bannière ATF 468*90 bas affichée au survol de la souris",
        HardIntegration = "<script>Script hard integration</script>",
        IdFormat = "3a4991dd-8afa-4e92-8ff9-e72568da69f0",
        Active = true,
        AdServerIntegration = "<script>Script adServer integration</script>",
        IdSite = "a05373dc-a58f-44f6-b8b2-0224021c3e50"
      });
      this.Add(new SiteFormat
      {
        Id = "5c16b9ff-c8a9-4b30-8722-a012bcb9a72b",
        Name = "Bannière ATF 468*90 bas cachée au scroll de la souris",
        HardIntegration = "<script>Script hard integration</script>",
        IdFormat = "a0bb5d9b-fd71-412b-a58c-502e9bc42757",
        Active = true,
        AdServerIntegration = "<script>Script adServer integration</script>",
        IdSite = "a05373dc-a58f-44f6-b8b2-0224021c3e50"
      });
      this.Add(new SiteFormat
      {
        Id = "8223ff11-aa4f-45f3-9b7c-a8d4346fd2d6",
        Name = "Bannière ATF 468*90 bas affichée au scroll de la souris",
        HardIntegration = "<script>Script hard integration</script>",
        IdFormat = "60dc2adc-b421-4af5-8dd5-b67575916f40",
        Active =true,
        AdServerIntegration = "<script>Script adServer integration</script>",
        IdSite = "d92ec087-4113-4532-a39d-d78c3bbe6706"
      });
      this.Add(new SiteFormat
      {
        Id = "bf1d600f-27e8-42d9-b54c-915f03d7098e",
        Name = "Bannière ATF 728*90 bas affichée au survol de la souris",
        HardIntegration = "<script>Script hard integration</script>",
        IdFormat = "4454d3fa-70e8-4632-bf5b-141baa8fdecd",
        Active= true,
        AdServerIntegration = "<script>Script adServer integration</script>",
        IdSite = "d92ec087-4113-4532-a39d-d78c3bbe6706"
      });

    }

    private void SeedBidders()
    {
    }
  }

}
