using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
namespace Biding.Database.Migrations
{
    public partial class Initial :Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "AdDisplays",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdSiteFormat = table.Column<string>(type: "text", nullable: true),
                    IdAggregatedAdDisplay = table.Column<string>(type: "text", nullable: true),
                    Archived = table.Column<bool>(type: "boolean", nullable: false),
                    NumberOfRequests = table.Column<int>(type: "integer", nullable: false),
                    NumberOfImpressions = table.Column<int>(type: "integer", nullable: false),
                    BidderCode = table.Column<string>(type: "text", nullable: true),
                    Cpm = table.Column<decimal>(type: "numeric", nullable: false),
                    Currency = table.Column<string>(type: "text", nullable: true),
                    Width = table.Column<int>(type: "integer", nullable: false),
                    Height = table.Column<int>(type: "integer", nullable: false),
                    Mediatype = table.Column<string>(type: "text", nullable: true),
                    NetRevenue = table.Column<bool>(type: "boolean", nullable: false),
                    Size = table.Column<string>(type: "text", nullable: true),
                    StatusMessage = table.Column<string>(type: "text", nullable: true),
                    Status = table.Column<string>(type: "text", nullable: true),
                    Params = table.Column<string>(type: "text", nullable: true),
                    AdId = table.Column<string>(type: "text", nullable: true),
                    AuctionId = table.Column<string>(type: "text", nullable: true),
                    AdUnitCode = table.Column<string>(type: "text", nullable: true),
                    Failed = table.Column<bool>(type: "boolean", nullable: false),
                    BidFloor = table.Column<decimal>(type: "numeric", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AdDisplays", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "AdDisplaysSums",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdSiteFormat = table.Column<string>(type: "text", nullable: true),
                    BidderCode = table.Column<string>(type: "text", nullable: true),
                    Currency = table.Column<string>(type: "text", nullable: true),
                    Width = table.Column<int>(type: "integer", nullable: false),
                    Height = table.Column<int>(type: "integer", nullable: false),
                    BidFloor = table.Column<decimal>(type: "numeric", nullable: false),
                    Mediatype = table.Column<string>(type: "text", nullable: true),
                    NetRevenue = table.Column<bool>(type: "boolean", nullable: false),
                    StatusMessage = table.Column<string>(type: "text", nullable: true),
                    BidRequests = table.Column<int>(type: "integer", nullable: false),
                    PrebidBidRequests = table.Column<int>(type: "integer", nullable: false),
                    Impressions = table.Column<int>(type: "integer", nullable: false),
                    PrebidImpressions = table.Column<int>(type: "integer", nullable: false),
                    TotalCPM = table.Column<decimal>(type: "numeric", nullable: false),
                    Failed = table.Column<bool>(type: "boolean", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AdDisplaysSums", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "AdvertiserAdjustementPercentages",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Percentage = table.Column<decimal>(type: "numeric", nullable: false),
                    ImpressionsPercentage = table.Column<decimal>(type: "numeric", nullable: false),
                    Day = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IdAdvertiser = table.Column<string>(type: "text", nullable: true),
                    IdBidder = table.Column<string>(type: "text", nullable: true),
                    CANetAdvertiser = table.Column<decimal>(type: "numeric", nullable: false),
                    CANetEvlaVo = table.Column<decimal>(type: "numeric", nullable: false),
                    impressionsAdvertiser = table.Column<int>(type: "integer", nullable: false),
                    impressionsEvlaVo = table.Column<int>(type: "integer", nullable: false),
                    IdSite = table.Column<string>(type: "text", nullable: true),
                    NameBidder = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AdvertiserAdjustementPercentages", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Advertisers",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdCompany = table.Column<string>(type: "text", nullable: false),
                    MargePercentage = table.Column<decimal>(type: "numeric", nullable: false),
                    AdsTxtContent = table.Column<string>(type: "text", nullable: true),
                    IdDSP = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Advertisers", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "AggregatedAdDisplays",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdSiteFormat = table.Column<string>(type: "text", nullable: true),
                    IdCommercial = table.Column<string>(type: "text", nullable: true),
                    IdAdvertiser = table.Column<string>(type: "text", nullable: true),
                    IdBidder = table.Column<string>(type: "text", nullable: true),
                    IdSite = table.Column<string>(type: "text", nullable: true),
                    IdPublisher = table.Column<string>(type: "text", nullable: true),
                    BidderCode = table.Column<string>(type: "text", nullable: true),
                    Currency = table.Column<string>(type: "text", nullable: true),
                    Width = table.Column<int>(type: "integer", nullable: false),
                    Height = table.Column<int>(type: "integer", nullable: false),
                    BidFloor = table.Column<decimal>(type: "numeric", nullable: false),
                    Mediatype = table.Column<string>(type: "text", nullable: true),
                    NetRevenue = table.Column<bool>(type: "boolean", nullable: false),
                    StatusMessage = table.Column<string>(type: "text", nullable: true),
                    Impressions = table.Column<int>(type: "integer", nullable: false),
                    PrebidImpressions = table.Column<int>(type: "integer", nullable: false),
                    ECpm = table.Column<decimal>(type: "numeric", nullable: false),
                    PrebidECpm = table.Column<decimal>(type: "numeric", nullable: false),
                    ECpmNet = table.Column<decimal>(type: "numeric", nullable: false),
                    PrebidECpmNet = table.Column<decimal>(type: "numeric", nullable: false),
                    ECpmNetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    PrebidECpmNetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    ECpmNetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    PrebidECpmNetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    TotalCPM = table.Column<decimal>(type: "numeric", nullable: false),
                    TotalCPMNet = table.Column<decimal>(type: "numeric", nullable: false),
                    TotalCPMNetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    TotalCPMNetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    BidRequests = table.Column<int>(type: "integer", nullable: false),
                    PrebidBidRequests = table.Column<int>(type: "integer", nullable: false),
                    ECpmNetPublisher = table.Column<decimal>(type: "numeric", nullable: false),
                    PrebidECpmNetPublisher = table.Column<decimal>(type: "numeric", nullable: false),
                    ECpmNetDollarsPublisher = table.Column<decimal>(type: "numeric", nullable: false),
                    PrebidECpmNetDollarsPublisher = table.Column<decimal>(type: "numeric", nullable: false),
                    ECpmNetEurosPublisher = table.Column<decimal>(type: "numeric", nullable: false),
                    PrebidECpmNetEurosPublisher = table.Column<decimal>(type: "numeric", nullable: false),
                    TotalCPMNetDollarsPublisher = table.Column<decimal>(type: "numeric", nullable: false),
                    TotalCPMNetEurosPublisher = table.Column<decimal>(type: "numeric", nullable: false),
                    TagRequests = table.Column<int>(type: "integer", nullable: false),
                    FillRate = table.Column<decimal>(type: "numeric", nullable: false),
                    CAEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    CADollars = table.Column<decimal>(type: "numeric", nullable: false),
                    AdvertiserRevenuNetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    AdvertiserRevenuNetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    CANetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    CANetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    EvlaVoRevenuNetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    EvlaVoRevenuNetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    PublisherRevenuNetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    PublisherRevenuNetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    CommercialRevenuNetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    CommercialRevenuNetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    CommissionAdvertiser = table.Column<decimal>(type: "numeric", nullable: false),
                    CommissionEvlaVo = table.Column<decimal>(type: "numeric", nullable: false),
                    CommissionCommercial = table.Column<decimal>(type: "numeric", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AggregatedAdDisplays", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "AggregatedTagRequests",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdSiteFormat = table.Column<string>(type: "text", nullable: true),
                    Count = table.Column<int>(type: "integer", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AggregatedTagRequests", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Alerts",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Code = table.Column<string>(type: "text", nullable: true),
                    Message = table.Column<string>(type: "text", nullable: true),
                    IdEntity = table.Column<string>(type: "text", nullable: true),
                    NameEntity = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Alerts", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "ApplicationRole",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Discriminator = table.Column<string>(type: "character varying(13)", maxLength: 13, nullable: false),
                    Name = table.Column<string>(type: "character varying(256)", maxLength: 256, nullable: true),
                    NormalizedName = table.Column<string>(type: "character varying(256)", maxLength: 256, nullable: true),
                    ConcurrencyStamp = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ApplicationRole", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "ApplicationUser",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    CurrentToken = table.Column<string>(type: "text", nullable: true),
                    CurrentTokenExpires = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    UserName = table.Column<string>(type: "character varying(256)", maxLength: 256, nullable: true),
                    NormalizedUserName = table.Column<string>(type: "character varying(256)", maxLength: 256, nullable: true),
                    Email = table.Column<string>(type: "character varying(256)", maxLength: 256, nullable: true),
                    NormalizedEmail = table.Column<string>(type: "character varying(256)", maxLength: 256, nullable: true),
                    EmailConfirmed = table.Column<bool>(type: "boolean", nullable: false),
                    PasswordHash = table.Column<string>(type: "text", nullable: true),
                    SecurityStamp = table.Column<string>(type: "text", nullable: true),
                    ConcurrencyStamp = table.Column<string>(type: "text", nullable: true),
                    PhoneNumber = table.Column<string>(type: "text", nullable: true),
                    PhoneNumberConfirmed = table.Column<bool>(type: "boolean", nullable: false),
                    TwoFactorEnabled = table.Column<bool>(type: "boolean", nullable: false),
                    LockoutEnd = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: true),
                    LockoutEnabled = table.Column<bool>(type: "boolean", nullable: false),
                    AccessFailedCount = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ApplicationUser", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "BidderParams",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdBidder = table.Column<string>(type: "text", nullable: false),
                    IdSite = table.Column<string>(type: "text", nullable: true),
                    IdGarraVoSite = table.Column<string>(type: "text", nullable: true),
                    IdAdvertiser = table.Column<string>(type: "text", nullable: true),
                    IdGarraVoFormatName = table.Column<string>(type: "text", nullable: true),
                    Param = table.Column<string>(type: "text", nullable: true),
                    IdFormatDiffusion = table.Column<string>(type: "text", nullable: true),
                    Active = table.Column<bool>(type: "boolean", nullable: false),
                    DomainName = table.Column<string>(type: "text", nullable: true),
                    PrebidBidderName = table.Column<string>(type: "text", nullable: true),
                    GarraVoFormatName = table.Column<string>(type: "text", nullable: true),
                    DynamicAdSize = table.Column<bool>(type: "boolean", nullable: false),
                    DynamicCurrency = table.Column<bool>(type: "boolean", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_BidderParams", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Bidders",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdCompany = table.Column<string>(type: "text", nullable: false),
                    IdAdvertiser = table.Column<string>(type: "text", nullable: true),
                    TagModel = table.Column<string>(type: "text", nullable: true),
                    PrebidName = table.Column<string>(type: "varchar(100)", nullable: true),
                    MargePercentage = table.Column<decimal>(type: "numeric", nullable: false),
                    active = table.Column<bool>(type: "boolean", nullable: false),
                    AdsTxtContent = table.Column<string>(type: "text", nullable: true),
                    Deleted = table.Column<bool>(type: "boolean", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Bidders", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "BidderSites",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdSite = table.Column<string>(type: "text", nullable: true),
                    IdBidder = table.Column<string>(type: "text", nullable: true),
                    Active = table.Column<bool>(type: "boolean", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_BidderSites", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "BidderStatements",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdBidder = table.Column<string>(type: "text", nullable: true),
                    BidderName = table.Column<string>(type: "text", nullable: true),
                    IdAdvertiser = table.Column<string>(type: "text", nullable: true),
                    AdvertiserName = table.Column<string>(type: "text", nullable: true),
                    IdSite = table.Column<string>(type: "text", nullable: true),
                    SiteName = table.Column<string>(type: "text", nullable: true),
                    Day = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    BidderImpressions = table.Column<long>(type: "bigint", nullable: false),
                    EvlaVoImpressions = table.Column<long>(type: "bigint", nullable: false),
                    ImpressionsDifference = table.Column<decimal>(type: "numeric", nullable: false),
                    BidderCANetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    BidderCANetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    EvlaVoCANetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    EvlaVoCANetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    CANetDifference = table.Column<decimal>(type: "numeric", nullable: false),
                    PublisherRevenuNetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    PublisherRevenuNetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    EvlaVoRevenuNetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    EvlaVoRevenuNetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_BidderStatements", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "BlacklistTokens",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Token = table.Column<string>(type: "text", nullable: false),
                    Expires = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ApplicationUserId = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_BlacklistTokens", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "CommercialCompanyPublisher",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdPublisher = table.Column<string>(type: "text", nullable: false),
                    IdCommercialCompany = table.Column<string>(type: "text", nullable: false),
                    IdUser = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CommercialCompanyPublisher", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Commercials",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdCompany = table.Column<string>(type: "text", nullable: false),
                    Active = table.Column<bool>(type: "boolean", nullable: false),
                    MargePercentage = table.Column<decimal>(type: "numeric", nullable: false),
                    RecordType = table.Column<int>(type: "integer", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Commercials", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "CommercialUsersByCompany",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdCompany = table.Column<string>(type: "text", nullable: false),
                    IdUser = table.Column<string>(type: "text", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CommercialUsersByCompany", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Companies",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdParentCompany = table.Column<string>(type: "text", nullable: true),
                    IdCountry = table.Column<string>(type: "text", nullable: true),
                    Name = table.Column<string>(type: "varchar(100)", nullable: false),
                    Address1 = table.Column<string>(type: "varchar(200)", nullable: true),
                    Address2 = table.Column<string>(type: "varchar(200)", nullable: true),
                    Address3 = table.Column<string>(type: "varchar(200)", nullable: true),
                    PostalCode = table.Column<string>(type: "varchar(50)", nullable: true),
                    City = table.Column<string>(type: "varchar(100)", nullable: true),
                    SIREN = table.Column<string>(type: "varchar(50)", nullable: true),
                    SIRET = table.Column<string>(type: "varchar(50)", nullable: true),
                    NumeroTVA = table.Column<string>(type: "varchar(100)", nullable: true),
                    Status = table.Column<string>(type: "varchar(50)", nullable: true),
                    PaymentPeriod = table.Column<int>(type: "integer", nullable: false),
                    IdPaymentMethod = table.Column<string>(type: "text", nullable: true),
                    TVA = table.Column<bool>(type: "boolean", nullable: false),
                    IdCompanyType = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Companies", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "CompanyContacts",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdCompany = table.Column<string>(type: "text", nullable: false),
                    IdContact = table.Column<string>(type: "text", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CompanyContacts", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Contacts",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Firstname = table.Column<string>(type: "varchar(100)", nullable: true),
                    Lastname = table.Column<string>(type: "varchar(100)", nullable: true),
                    DateOfBirth = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    Mail1 = table.Column<string>(type: "varchar(200)", nullable: true),
                    Mail2 = table.Column<string>(type: "varchar(200)", nullable: true),
                    Mail3 = table.Column<string>(type: "varchar(200)", nullable: true),
                    Phone1 = table.Column<string>(type: "varchar(30)", nullable: true),
                    Phone2 = table.Column<string>(type: "varchar(30)", nullable: true),
                    Phone3 = table.Column<string>(type: "varchar(30)", nullable: true),
                    IdContactType = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Contacts", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "ContactTypes",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Name = table.Column<string>(type: "varchar(50)", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ContactTypes", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Countries",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Name = table.Column<string>(type: "varchar(200)", nullable: true),
                    FrenchName = table.Column<string>(type: "varchar(200)", nullable: true),
                    Alpha2ISOCode = table.Column<string>(type: "varchar(2)", nullable: true),
                    Alpha3ISOCode = table.Column<string>(type: "varchar(3)", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Countries", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Currencies",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Day = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ISOCode = table.Column<string>(type: "text", nullable: true),
                    Rate = table.Column<decimal>(type: "numeric", nullable: false),
                    Base = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Currencies", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "DisplayStats",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdSite = table.Column<string>(type: "text", nullable: true),
                    IdFormat = table.Column<string>(type: "text", nullable: true),
                    IdSiteFormat = table.Column<string>(type: "text", nullable: true),
                    IdBidder = table.Column<string>(type: "text", nullable: true),
                    IdAggregatedAdDisplay = table.Column<string>(type: "text", nullable: true),
                    Date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ManualInput = table.Column<bool>(type: "boolean", nullable: false),
                    SiteName = table.Column<string>(type: "text", nullable: true),
                    BidderName = table.Column<string>(type: "text", nullable: true),
                    FormatName = table.Column<string>(type: "text", nullable: true),
                    SiteFormatName = table.Column<string>(type: "text", nullable: true),
                    BidRequests = table.Column<long>(type: "bigint", nullable: false),
                    TagRequests = table.Column<long>(type: "bigint", nullable: false),
                    TagBidRequestsDifference = table.Column<decimal>(type: "numeric", nullable: false),
                    PrebidBidRequests = table.Column<long>(type: "bigint", nullable: false),
                    Impressions = table.Column<long>(type: "bigint", nullable: false),
                    PrebidImpressions = table.Column<long>(type: "bigint", nullable: false),
                    FillRate = table.Column<decimal>(type: "numeric", nullable: false),
                    PrebidFillRate = table.Column<decimal>(type: "numeric", nullable: false),
                    TotalCPMNetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    TotalCPMNetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    TotalCPMNetDollarsPublisher = table.Column<decimal>(type: "numeric", nullable: false),
                    TotalCPMNetEurosPublisher = table.Column<decimal>(type: "numeric", nullable: false),
                    BidFloor = table.Column<decimal>(type: "numeric", nullable: false),
                    ECPMDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    PrebidECPMDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    ECPMEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    PrebidECPMEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    CADollars = table.Column<decimal>(type: "numeric", nullable: false),
                    CAEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    AdvertiserRevenuNetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    AdvertiserRevenuNetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    CANetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    CANetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    EvlaVoRevenuNetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    EvlaVoRevenuNetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    PublisherRevenuNetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    PublisherRevenuNetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    CommercialRevenuNetEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    CommercialRevenuNetDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    CommissionAdvertiser = table.Column<decimal>(type: "numeric", nullable: false),
                    CommissionEvlaVo = table.Column<decimal>(type: "numeric", nullable: false),
                    IdCompanyCommercial = table.Column<string>(type: "text", nullable: true),
                    IdCompanyPublisher = table.Column<string>(type: "text", nullable: true),
                    PublisherCompanyName = table.Column<string>(type: "text", nullable: true),
                    CommercialCompanyName = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DisplayStats", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "FormatBidderParams",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdFormat = table.Column<string>(type: "text", nullable: false),
                    IdBidderParam = table.Column<string>(type: "text", nullable: true),
                    ParameterTags = table.Column<string>(type: "text", nullable: true),
                    Value = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FormatBidderParams", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "FormatJs",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Name = table.Column<string>(type: "varchar(100)", nullable: true),
                    Informations = table.Column<string>(type: "text", nullable: true),
                    DemoLink = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FormatJs", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Formats",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Name = table.Column<string>(type: "varchar(100)", nullable: false),
                    Informations = table.Column<string>(type: "text", nullable: true),
                    MargePercentage = table.Column<decimal>(type: "numeric", nullable: false),
                    IdFormatType = table.Column<string>(type: "text", nullable: false),
                    IdVideoContext = table.Column<string>(type: "text", nullable: true),
                    Active = table.Column<bool>(type: "boolean", nullable: false),
                    IdFormatDiffusion = table.Column<string>(type: "text", nullable: false),
                    IdFormatJs = table.Column<string>(type: "text", nullable: true),
                    DemoWidth = table.Column<int>(type: "integer", nullable: false),
                    DemoHeight = table.Column<int>(type: "integer", nullable: false),
                    IdGarraVoFormatName = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Formats", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "FormatSizes",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdFormat = table.Column<string>(type: "text", nullable: true),
                    IdSize = table.Column<string>(type: "text", nullable: true),
                    IdGarraVoFormatName = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FormatSizes", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "GarraVoFormatNameSizes",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdSize = table.Column<string>(type: "text", nullable: true),
                    IdGarraVoFormatName = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_GarraVoFormatNameSizes", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "IdentifierSellerJSONs",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: true),
                    Value = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_IdentifierSellerJSONs", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "InternalAdvertisers",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdAd = table.Column<string>(type: "text", nullable: false),
                    IdAdvertiser = table.Column<string>(type: "text", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_InternalAdvertisers", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Parameters",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    DollarToEuroExchangeRate = table.Column<decimal>(type: "numeric", nullable: false),
                    EuroToDollarExchangeRate = table.Column<decimal>(type: "numeric", nullable: false),
                    CMP = table.Column<string>(type: "text", nullable: true),
                    DefaultMargePercentage = table.Column<decimal>(type: "numeric", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Parameters", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "PaymentMethods",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Name = table.Column<string>(type: "varchar(100)", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PaymentMethods", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "PublisherPayments",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdSite = table.Column<string>(type: "text", nullable: true),
                    IdCommercial = table.Column<string>(type: "text", nullable: true),
                    IdPublisher = table.Column<string>(type: "text", nullable: true),
                    Impressions = table.Column<int>(type: "integer", nullable: false),
                    IncomesEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    IncomesDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    CommissionCommercial = table.Column<decimal>(type: "numeric", nullable: false),
                    CommercialIncomesEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    CommercialIncomesDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    PublisherIncomesEuros = table.Column<decimal>(type: "numeric", nullable: false),
                    PublisherIncomesDollars = table.Column<decimal>(type: "numeric", nullable: false),
                    Date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    Paid = table.Column<bool>(type: "boolean", nullable: false),
                    StartDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    FormatSignatureDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    InvoiceSentDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    Status = table.Column<string>(type: "text", nullable: true),
                    IdCompanyCommercial = table.Column<string>(type: "text", nullable: true),
                    ModelPaymentType = table.Column<string>(type: "text", nullable: true),
                    Country = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PublisherPayments", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Publishers",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdCompany = table.Column<string>(type: "text", nullable: false),
                    IdCommercial = table.Column<string>(type: "text", nullable: true),
                    MargePercentage = table.Column<decimal>(type: "numeric", nullable: false),
                    MalusPercentage = table.Column<decimal>(type: "numeric", nullable: false),
                    Active = table.Column<bool>(type: "boolean", nullable: false),
                    Currency = table.Column<string>(type: "text", nullable: true),
                    InvoiceInfo = table.Column<string>(type: "text", nullable: true),
                    FirstExportFtp = table.Column<string>(type: "text", nullable: true),
                    FirstExportDomains = table.Column<string>(type: "text", nullable: true),
                    FirstExportBuyer = table.Column<string>(type: "text", nullable: true),
                    FirstExportBuyerTransactionId = table.Column<string>(type: "text", nullable: true),
                    IncrementalExportFtp = table.Column<string>(type: "text", nullable: true),
                    IncrementalExportUrl = table.Column<string>(type: "text", nullable: true),
                    IncrementalExportFormat = table.Column<string>(type: "text", nullable: true),
                    IncrementalExportSAS = table.Column<string>(type: "text", nullable: true),
                    IncrementalExportUseFTP = table.Column<bool>(type: "boolean", nullable: false),
                    IncrementalExportHandler = table.Column<string>(type: "text", nullable: true),
                    IncrementalExportMappings = table.Column<string>(type: "text", nullable: true),
                    IncrementalExportUseFTPS = table.Column<bool>(type: "boolean", nullable: false),
                    IncrementalExportHaveHeader = table.Column<bool>(type: "boolean", nullable: false),
                    IncrementalExportCredentials = table.Column<string>(type: "text", nullable: true),
                    Stage = table.Column<string>(type: "text", nullable: true),
                    ExportImportType = table.Column<string>(type: "text", nullable: true),
                    PostbackEventTypes = table.Column<string>(type: "text", nullable: true),
                    PostbackEventTypeClick = table.Column<bool>(type: "boolean", nullable: false),
                    PostbackEventTypePixel = table.Column<bool>(type: "boolean", nullable: false),
                    PostbackEventTypeIframe = table.Column<bool>(type: "boolean", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Publishers", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "ResponseTimes",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    BidderCode = table.Column<string>(type: "text", nullable: true),
                    Delay = table.Column<decimal>(type: "numeric", nullable: false),
                    IdSite = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ResponseTimes", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Ribs",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdCompany = table.Column<string>(type: "text", nullable: true),
                    IBAN = table.Column<string>(type: "varchar(50)", nullable: true),
                    BIC = table.Column<string>(type: "varchar(11)", nullable: true),
                    CodeBanque = table.Column<string>(type: "varchar(5)", nullable: true),
                    CodeGuichet = table.Column<string>(type: "varchar(5)", nullable: true),
                    NumeroCompte = table.Column<string>(type: "varchar(21)", nullable: true),
                    Cle = table.Column<string>(type: "varchar(2)", nullable: true),
                    Domiciliation = table.Column<string>(type: "varchar(100)", nullable: true),
                    NomTitulaire = table.Column<string>(type: "varchar(150)", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Ribs", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "SellerJSONs",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    ContactEmail = table.Column<string>(type: "text", nullable: true),
                    ContactAddress = table.Column<string>(type: "text", nullable: true),
                    Version = table.Column<string>(type: "text", nullable: true),
                    Ext = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SellerJSONs", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "SellersSellerJSONs",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    SellerId = table.Column<string>(type: "text", nullable: true),
                    IsConfidential = table.Column<int>(type: "integer", nullable: false),
                    SellerType = table.Column<string>(type: "text", nullable: false),
                    IsPassthrough = table.Column<int>(type: "integer", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: true),
                    Domain = table.Column<string>(type: "text", nullable: true),
                    Comment = table.Column<string>(type: "text", nullable: true),
                    Ext = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SellersSellerJSONs", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "SiteCategories",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Name = table.Column<string>(type: "varchar(100)", nullable: true),
                    IdGarraVo = table.Column<string>(type: "varchar(10)", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SiteCategories", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "SiteFormatSizes",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdSiteFormat = table.Column<string>(type: "text", nullable: false),
                    IdSize = table.Column<string>(type: "text", nullable: true),
                    IdGarraVoFormatName = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SiteFormatSizes", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "SiteProspects",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: true),
                    Domain = table.Column<string>(type: "varchar(253)", nullable: false),
                    IdSiteProspectStatus = table.Column<string>(type: "text", nullable: true),
                    LastMail = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    Informations = table.Column<string>(type: "Text", nullable: true),
                    IdUser = table.Column<string>(type: "text", nullable: true),
                    UserName = table.Column<string>(type: "text", nullable: true),
                    ContactFirstName = table.Column<string>(type: "text", nullable: true),
                    ContactLastName = table.Column<string>(type: "text", nullable: true),
                    ContactMeans = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SiteProspects", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Sizes",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Width = table.Column<int>(type: "integer", nullable: false),
                    Height = table.Column<int>(type: "integer", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Sizes", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "TagRequests",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdSiteFormat = table.Column<string>(type: "text", nullable: true),
                    Count = table.Column<int>(type: "integer", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TagRequests", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "UserCompanies",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdUser = table.Column<string>(type: "text", nullable: false),
                    IdCompany = table.Column<string>(type: "text", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_UserCompanies", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "UserPublishers",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdUser = table.Column<string>(type: "text", nullable: false),
                    IdPublisher = table.Column<string>(type: "text", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_UserPublishers", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "AspNetRoleClaims",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    RoleId = table.Column<string>(type: "text", nullable: false),
                    ClaimType = table.Column<string>(type: "text", nullable: true),
                    ClaimValue = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetRoleClaims", x => x.Id);
                    table.ForeignKey(
                        name: "FK_AspNetRoleClaims_ApplicationRole_RoleId",
                        column: x => x.RoleId,
                        principalTable: "ApplicationRole",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "AspNetUserClaims",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    UserId = table.Column<string>(type: "text", nullable: false),
                    ClaimType = table.Column<string>(type: "text", nullable: true),
                    ClaimValue = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUserClaims", x => x.Id);
                    table.ForeignKey(
                        name: "FK_AspNetUserClaims_ApplicationUser_UserId",
                        column: x => x.UserId,
                        principalTable: "ApplicationUser",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "AspNetUserLogins",
                columns: table => new
                {
                    LoginProvider = table.Column<string>(type: "text", nullable: false),
                    ProviderKey = table.Column<string>(type: "text", nullable: false),
                    ProviderDisplayName = table.Column<string>(type: "text", nullable: true),
                    UserId = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUserLogins", x => new { x.LoginProvider, x.ProviderKey });
                    table.ForeignKey(
                        name: "FK_AspNetUserLogins_ApplicationUser_UserId",
                        column: x => x.UserId,
                        principalTable: "ApplicationUser",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "AspNetUserRoles",
                columns: table => new
                {
                    UserId = table.Column<string>(type: "text", nullable: false),
                    RoleId = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUserRoles", x => new { x.UserId, x.RoleId });
                    table.ForeignKey(
                        name: "FK_AspNetUserRoles_ApplicationRole_RoleId",
                        column: x => x.RoleId,
                        principalTable: "ApplicationRole",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_AspNetUserRoles_ApplicationUser_UserId",
                        column: x => x.UserId,
                        principalTable: "ApplicationUser",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "AspNetUserTokens",
                columns: table => new
                {
                    UserId = table.Column<string>(type: "text", nullable: false),
                    LoginProvider = table.Column<string>(type: "text", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: false),
                    Value = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUserTokens", x => new { x.UserId, x.LoginProvider, x.Name });
                    table.ForeignKey(
                        name: "FK_AspNetUserTokens_ApplicationUser_UserId",
                        column: x => x.UserId,
                        principalTable: "ApplicationUser",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "Sites",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    IdPublisher = table.Column<string>(type: "text", nullable: false),
                    IdCompany = table.Column<string>(type: "text", nullable: true),
                    IdCountry = table.Column<string>(type: "text", nullable: true),
                    IdSiteCategory = table.Column<string>(type: "text", nullable: true),
                    Name = table.Column<string>(type: "varchar(150)", nullable: true),
                    Domain = table.Column<string>(type: "varchar(253)", nullable: false),
                    IdSiteStatus = table.Column<string>(type: "text", nullable: true),
                    Informations = table.Column<string>(type: "Text", nullable: true),
                    CommercialMarge = table.Column<decimal>(type: "numeric", nullable: false),
                    AdsTxt = table.Column<int>(type: "integer", nullable: false),
                    AdsTxtContent = table.Column<string>(type: "text", nullable: true),
                    AdsTxtMissingContent = table.Column<string>(type: "text", nullable: true),
                    TagRefreshDelaySeconds = table.Column<int>(type: "integer", nullable: false),
                    IdGarraVoVisitorsNumber = table.Column<string>(type: "varchar(10)", nullable: true),
                    Cmp = table.Column<bool>(type: "boolean", nullable: false),
                    BidFloorAutoActive = table.Column<bool>(type: "boolean", nullable: false),
                    BidFloorAutoReferenceFillrate = table.Column<decimal>(type: "numeric", nullable: false),
                    BidFloorAutoAmountIncrement = table.Column<decimal>(type: "numeric", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Sites", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Sites_Companies_IdCompany",
                        column: x => x.IdCompany,
                        principalTable: "Companies",
                        principalColumn: "Id");
                });

            migrationBuilder.CreateTable(
                name: "AggregatedResponseTimes",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    BidderCode = table.Column<string>(type: "text", nullable: true),
                    Delay = table.Column<decimal>(type: "numeric", nullable: false),
                    IdSite = table.Column<string>(type: "text", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AggregatedResponseTimes", x => x.Id);
                    table.ForeignKey(
                        name: "FK_AggregatedResponseTimes_Sites_IdSite",
                        column: x => x.IdSite,
                        principalTable: "Sites",
                        principalColumn: "Id");
                });

            migrationBuilder.CreateTable(
                name: "SiteFormats",
                columns: table => new
                {
                    Id = table.Column<string>(type: "text", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: true),
                    IdSite = table.Column<string>(type: "text", nullable: false),
                    IdFormat = table.Column<string>(type: "text", nullable: true),
                    MargePercentage = table.Column<decimal>(type: "numeric", nullable: false),
                    Active = table.Column<bool>(type: "boolean", nullable: false),
                    AdServerIntegration = table.Column<string>(type: "text", nullable: true),
                    HardIntegration = table.Column<string>(type: "text", nullable: true),
                    Informations = table.Column<string>(type: "text", nullable: true),
                    AdUnit = table.Column<string>(type: "text", nullable: true),
                    GarraVoAdUnit = table.Column<string>(type: "text", nullable: true),
                    GarraVoTag = table.Column<string>(type: "text", nullable: true),
                    DirectTag = table.Column<string>(type: "text", nullable: true),
                    BidFloor = table.Column<decimal>(type: "numeric", nullable: false),
                    AdSizes = table.Column<string>(type: "text", nullable: true),
                    Currency = table.Column<string>(type: "text", nullable: true),
                    Passback = table.Column<string>(type: "text", nullable: true),
                    DemoMode = table.Column<bool>(type: "boolean", nullable: false),
                    BidFloorAutoActive = table.Column<bool>(type: "boolean", nullable: false),
                    BidFloorAutoReferenceFillrate = table.Column<decimal>(type: "numeric", nullable: false),
                    BidFloorAutoAmountIncrement = table.Column<decimal>(type: "numeric", nullable: false),
                    TagRefreshDelaySeconds = table.Column<int>(type: "integer", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ModificationDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreationIdUser = table.Column<string>(type: "text", nullable: true),
                    ModificationIdUser = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SiteFormats", x => x.Id);
                    table.ForeignKey(
                        name: "FK_SiteFormats_Formats_IdFormat",
                        column: x => x.IdFormat,
                        principalTable: "Formats",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_SiteFormats_Sites_IdSite",
                        column: x => x.IdSite,
                        principalTable: "Sites",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(
                name: "IX_AggregatedResponseTimes_IdSite",
                table: "AggregatedResponseTimes",
                column: "IdSite");

            migrationBuilder.CreateIndex(
                name: "RoleNameIndex",
                table: "ApplicationRole",
                column: "NormalizedName",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "EmailIndex",
                table: "ApplicationUser",
                column: "NormalizedEmail");

            migrationBuilder.CreateIndex(
                name: "UserNameIndex",
                table: "ApplicationUser",
                column: "NormalizedUserName",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_AspNetRoleClaims_RoleId",
                table: "AspNetRoleClaims",
                column: "RoleId");

            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserClaims_UserId",
                table: "AspNetUserClaims",
                column: "UserId");

            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserLogins_UserId",
                table: "AspNetUserLogins",
                column: "UserId");

            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserRoles_RoleId",
                table: "AspNetUserRoles",
                column: "RoleId");

            migrationBuilder.CreateIndex(
                name: "IndexBidderPrebidName",
                table: "Bidders",
                column: "PrebidName",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "indexBidderSite",
                table: "BidderSites",
                columns: new[] { "IdSite", "IdBidder" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IndexCompanyContact",
                table: "CompanyContacts",
                columns: new[] { "IdCompany", "IdContact" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "indexFormatBidderParam",
                table: "FormatBidderParams",
                columns: new[] { "IdFormat", "IdBidderParam" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IndexFormatSize",
                table: "FormatSizes",
                columns: new[] { "IdFormat", "IdSize" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_SiteFormats_IdFormat",
                table: "SiteFormats",
                column: "IdFormat");

            migrationBuilder.CreateIndex(
                name: "IX_SiteFormats_IdSite",
                table: "SiteFormats",
                column: "IdSite");

            migrationBuilder.CreateIndex(
                name: "IndexSiteFormatSize",
                table: "SiteFormatSizes",
                columns: new[] { "IdSiteFormat", "IdSize" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IndexSiteDomain",
                table: "Sites",
                column: "Domain",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_Sites_IdCompany",
                table: "Sites",
                column: "IdCompany");

            migrationBuilder.CreateIndex(
                name: "IndexSize",
                table: "Sizes",
                columns: new[] { "Width", "Height" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IndexUserCompany",
                table: "UserCompanies",
                columns: new[] { "IdCompany", "IdUser" },
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "AdDisplays");

            migrationBuilder.DropTable(
                name: "AdDisplaysSums");

            migrationBuilder.DropTable(
                name: "AdvertiserAdjustementPercentages");

            migrationBuilder.DropTable(
                name: "Advertisers");

            migrationBuilder.DropTable(
                name: "AggregatedAdDisplays");

            migrationBuilder.DropTable(
                name: "AggregatedResponseTimes");

            migrationBuilder.DropTable(
                name: "AggregatedTagRequests");

            migrationBuilder.DropTable(
                name: "Alerts");

            migrationBuilder.DropTable(
                name: "AspNetRoleClaims");

            migrationBuilder.DropTable(
                name: "AspNetUserClaims");

            migrationBuilder.DropTable(
                name: "AspNetUserLogins");

            migrationBuilder.DropTable(
                name: "AspNetUserRoles");

            migrationBuilder.DropTable(
                name: "AspNetUserTokens");

            migrationBuilder.DropTable(
                name: "BidderParams");

            migrationBuilder.DropTable(
                name: "Bidders");

            migrationBuilder.DropTable(
                name: "BidderSites");

            migrationBuilder.DropTable(
                name: "BidderStatements");

            migrationBuilder.DropTable(
                name: "BlacklistTokens");

            migrationBuilder.DropTable(
                name: "CommercialCompanyPublisher");

            migrationBuilder.DropTable(
                name: "Commercials");

            migrationBuilder.DropTable(
                name: "CommercialUsersByCompany");

            migrationBuilder.DropTable(
                name: "CompanyContacts");

            migrationBuilder.DropTable(
                name: "Contacts");

            migrationBuilder.DropTable(
                name: "ContactTypes");

            migrationBuilder.DropTable(
                name: "Countries");

            migrationBuilder.DropTable(
                name: "Currencies");

            migrationBuilder.DropTable(
                name: "DisplayStats");

            migrationBuilder.DropTable(
                name: "FormatBidderParams");

            migrationBuilder.DropTable(
                name: "FormatJs");

            migrationBuilder.DropTable(
                name: "FormatSizes");

            migrationBuilder.DropTable(
                name: "GarraVoFormatNameSizes");

            migrationBuilder.DropTable(
                name: "IdentifierSellerJSONs");

            migrationBuilder.DropTable(
                name: "InternalAdvertisers");

            migrationBuilder.DropTable(
                name: "Parameters");

            migrationBuilder.DropTable(
                name: "PaymentMethods");

            migrationBuilder.DropTable(
                name: "PublisherPayments");

            migrationBuilder.DropTable(
                name: "Publishers");

            migrationBuilder.DropTable(
                name: "ResponseTimes");

            migrationBuilder.DropTable(
                name: "Ribs");

            migrationBuilder.DropTable(
                name: "SellerJSONs");

            migrationBuilder.DropTable(
                name: "SellersSellerJSONs");

            migrationBuilder.DropTable(
                name: "SiteCategories");

            migrationBuilder.DropTable(
                name: "SiteFormats");

            migrationBuilder.DropTable(
                name: "SiteFormatSizes");

            migrationBuilder.DropTable(
                name: "SiteProspects");

            migrationBuilder.DropTable(
                name: "Sizes");

            migrationBuilder.DropTable(
                name: "TagRequests");

            migrationBuilder.DropTable(
                name: "UserCompanies");

            migrationBuilder.DropTable(
                name: "UserPublishers");

            migrationBuilder.DropTable(
                name: "ApplicationRole");

            migrationBuilder.DropTable(
                name: "ApplicationUser");

            migrationBuilder.DropTable(
                name: "Formats");

            migrationBuilder.DropTable(
                name: "Sites");

            migrationBuilder.DropTable(
                name: "Companies");
        }
    
    }
}
