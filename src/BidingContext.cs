/*
 * Defines the Entity Framework Core model for the bidding data as a context built on ASP.NET Core
 * Identity with User as its user type, exposing a DbSet for each entity. OnModelCreating applies
 * the Identity mapping first, then renames the user and role tables, stores the seller type as
 * text, and calls CreateIndex to add named unique indexes. GetAdFormats joins bidder parameters
 * through the format link table to return the formats a bidder uses.
 */
using Biding.Database.Enumerations;
using Biding.Database.Models;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace Biding.Database
{
    /// <summary>
    /// User takes the place of the default IdentityUser, so the Identity tables keyed by user point
    /// at this type.
    /// </summary>
    public class BidingContext : IdentityDbContext<User>
    {
        /// <summary>
        /// Options such as provider and connection come from the caller and go unchanged to the
        /// Identity base context.
        /// </summary>
        public BidingContext(DbContextOptions<BidingContext> options)
            : base(options)
        { }
        protected override void OnModelCreating(ModelBuilder builder)
        {
            // The base call must come first because it maps the Identity tables under their
            // default names; the ToTable calls below override those names, and calling base
            // afterwards would set them back.
            base.OnModelCreating(builder);

            builder.Entity<User>().ToTable("ApplicationUser");
            builder.Entity<IdentityRole>().ToTable("ApplicationRole");
            // SellerType is stored as a string column; if it is an enum this is the member name,
            // so renaming a member leaves existing rows unreadable.
            builder.Entity<SellersSellerJSON>().Property(s => s.SellerType).HasConversion<string>();
            CreateIndex(builder);
        }

        /// <summary>
        /// Each index is unique, so saving a second row with the same key values fails. A composite
        /// index makes the combination unique, not each column alone. The fixed names are what
        /// migrations refer to.
        /// </summary>
        private void CreateIndex(ModelBuilder builder)
        {
            builder.Entity<CompanyContact>().HasIndex(c => new { c.IdCompany, c.IdContact }).IsUnique().HasDatabaseName("IndexCompanyContact");
            builder.Entity<UserCompany>().HasIndex(c => new { c.IdCompany, c.IdUser }).IsUnique().HasDatabaseName("IndexUserCompany");
            builder.Entity<Site>().HasIndex(s => s.Domain).IsUnique().HasDatabaseName("IndexSiteDomain");
            builder.Entity<Bidder>().HasIndex(b => b.PrebidName).IsUnique().HasDatabaseName("IndexBidderPrebidName");
            // For example, only one Size row may have Width 300 and Height 250, while 300 by 600
            // is still allowed.
            builder.Entity<Size>().HasIndex(b => new { b.Width, b.Height }).IsUnique().HasDatabaseName("IndexSize");
            builder.Entity<FormatSize>().HasIndex(fs => new { fs.IdFormat, fs.IdSize }).IsUnique().HasDatabaseName("IndexFormatSize");
            builder.Entity<SiteFormatSize>().HasIndex(fs => new { fs.IdSiteFormat, fs.IdSize }).IsUnique().HasDatabaseName("IndexSiteFormatSize");
            builder.Entity<FormatBidderParam>().HasIndex(fs => new { fs.IdFormat, fs.IdBidderParam }).IsUnique().HasDatabaseName("indexFormatBidderParam");
            builder.Entity<BidderSite>().HasIndex(bs => new { bs.IdSite, bs.IdBidder }).IsUnique().HasDatabaseName("indexBidderSite");
        }

        /// <summary>
        /// The Identity base also exposes Users, so ApplicationUsers reaches the same User table
        /// through a second property.
        /// </summary>
        public DbSet<SellersSellerJSON> SellersSellerJSONs { get; set; }
        public DbSet<BidderSite> BidderSites { get; set; }
        public DbSet<SiteFormatSize> SiteFormatSizes { get; set; }
        public DbSet<User> ApplicationUsers { get; set; }
        public DbSet<Role> ApplicationRoles { get; set; }
        public DbSet<BlacklistToken> BlacklistTokens { get; set; }
        public DbSet<Advertiser> Advertisers { get; set; }
        public DbSet<Bidder> Bidders { get; set; }
        public DbSet<BidderParam> BidderParams { get; set; }
        public DbSet<Company> Companies { get; set; }
        public DbSet<CompanyContact> CompanyContacts { get; set; }
        public DbSet<Contact> Contacts { get; set; }
        public DbSet<ContactType> ContactTypes { get; set; }
        public DbSet<Country> Countries { get; set; }
        public DbSet<Format> Formats { get; set; }
        public DbSet<PaymentMethod> PaymentMethods { get; set; }
        public DbSet<Publisher> Publishers { get; set; }
        public DbSet<Rib> Ribs { get; set; }
        public DbSet<Site> Sites { get; set; }
        public DbSet<SiteCategory> SiteCategories { get; set; }
        public DbSet<SiteFormat> SiteFormats { get; set; }
        public DbSet<AdDisplay> AdDisplays { get; set; }
        public DbSet<UserCompany> UserCompanies { get; set; }
        public DbSet<Size> Sizes { get; set; }
        public DbSet<FormatJs> FormatJs { get; set; }
        public DbSet<GarraVoFormatNameSize> GarraVoFormatNameSizes { get; set; }
        public DbSet<FormatSize> FormatSizes { get; set; }
        public DbSet<FormatBidderParam> FormatBidderParams { get; set; }
        public DbSet<AggregatedAdDisplay> AggregatedAdDisplays { get; set; }
        public DbSet<Commercial> Commercials { get; set; }
        public DbSet<Parameter> Parameters { get; set; }
        public DbSet<Alert> Alerts { get; set; }
        public DbSet<AdvertiserAdjustementPercentage> AdvertiserAdjustementPercentages { get; set; }
        public DbSet<AdDisplaysSum> AdDisplaysSums { get; set; }
        public DbSet<DisplayStat> DisplayStats { get; set; }
        public DbSet<PublisherPayment> PublisherPayments { get; set; }
        public DbSet<IdentifierSellerJSON> IdentifierSellerJSONs { get; set; }
        public DbSet<SellerJSON> SellerJSONs { get; set; }
        public DbSet<BidderStatement> BidderStatements { get; set; }
        public DbSet<Currency> Currencies { get; set; }
        public DbSet<SiteProspect> SiteProspects { get; set; }
        public DbSet<TagRequest> TagRequests { get; set; }
        public DbSet<AggregatedTagRequest> AggregatedTagRequests { get; set; }
        public DbSet<ResponseTime> ResponseTimes { get; set; }
        public DbSet<AggregatedResponseTime> AggregatedResponseTimes { get; set; }
        public DbSet<UserPublisher> UserPublishers { get; set; }
        public DbSet<CommercialUserByCompany> CommercialUsersByCompany { get; set; }
        public DbSet<CommercialCompanyPublisher> CommercialCompanyPublisher { get; set; }
        public DbSet<InternalAdvertiser> InternalAdvertisers { get; set; }

        /// <summary>
        /// Bidders as a query, for callers that add their own filters.
        /// </summary>
        public IQueryable<Bidder> BiddersComplete() => Bidders;

        /// <summary>
        /// Formats linked to any parameter of the bidder, each once.
        /// </summary>
        public List<Format> GetAdFormats(string idBidder)
        {
            // Walks from bidder parameter through the format link to format, keeping only rows for
            // the given bidder. Distinct removes a format reached through several parameters; two
            // parameters linked to one format yield it once. An unknown bidder id gives an empty
            // list.
            return (from bp in BidderParams
                    join fbp in FormatBidderParams on bp.Id equals fbp.IdBidderParam
                    join f in Formats on fbp.IdFormat equals f.Id
                    where bp.IdBidder == idBidder
                    select f).Distinct().ToList();
        }
    }
}
