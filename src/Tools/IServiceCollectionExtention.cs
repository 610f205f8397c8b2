/*
 * Registers the database layer in a dependency-injection container with one call made at startup.
 * It turns on Npgsql's legacy timestamp switch, adds a pooled BidingContext and a singleton
 * factory for the same PostgreSQL database, and wires ASP.NET Core Identity onto that context. It
 * then maps the repository, service and data-initialization interfaces to their classes as
 * transient, sets Identity password and sign-in rules, adds a token-blacklist authorization policy
 * with its handler, and loads AutoMapper profiles. Nothing here opens a connection; the work
 * happens later, when the built provider resolves these types.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Repository;
using Biding.Database.Repository.Initialization;
using Biding.Database.Service;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;

namespace Biding.Database.Tools
{
    /// <summary>
    /// Static holder for the extension method; it keeps no state of its own.
    /// </summary>
    public static class IServiceCollectionExtention
    {
        /// <summary>
        /// Call this once while building the host, before the service provider is built. The one
        /// connection string feeds both the pool and the factory. A second call would add each
        /// transient entry again, and when an interface has several entries a single resolve takes
        /// the last one.
        /// </summary>
        public static IServiceCollection AddDatabaseLibrary(this IServiceCollection services, string connectionString)
        {
            // The code writes local and unspecified dates: Npgsql's legacy timestamp behaviour
            // stores them as written, in timestamp without time zone columns.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
            // Pooled contexts are scoped and are reused across scopes after EF Core resets them,
            // so a BidingContext should keep no per-request data in its own fields.
            services.AddDbContextPool<BidingContext>(options =>
            {
                options.EnableDetailedErrors(true); // For Debugging 
                // Migrations are looked up in the assembly that defines BidingContext, so new
                // migrations must be generated into that assembly for the tooling to find them.
                options.UseNpgsql(connectionString, assembly => assembly.MigrationsAssembly(typeof(BidingContext).Assembly.FullName));
                // Queries through these contexts return untracked entities by default. A change
                // made to a loaded entity is therefore not saved by SaveChanges unless the entity
                // is attached or passed to Update, or the query opts into tracking.
                options.UseQueryTrackingBehavior(QueryTrackingBehavior.NoTracking);
            });

            // The singleton factory lets singleton or background code create its own
            // BidingContext, and each context it creates belongs to the caller, who must dispose
            // it. Unlike the pool above, its options set no detailed errors and no migrations
            // assembly, but they use the same database and the same no-tracking default.
            services.AddDbContextFactory<BidingContext>(options =>
            {
                options.UseNpgsql(connectionString);
                options.UseQueryTrackingBehavior(QueryTrackingBehavior.NoTracking);
            }, ServiceLifetime.Singleton);

            // Identity core services, such as the user and role managers, are added without cookie
            // authentication. Role enables role management, the EF stores read and write users and
            // roles through BidingContext, and the default token providers produce tokens such as
            // those for email confirmation and password reset.
            services.AddIdentityCore<User>().AddRoles<Role>().AddEntityFrameworkStores<BidingContext>().AddDefaultTokenProviders();
            // Transient means each resolve builds a new instance, so these classes carry no state
            // from one resolve to the next. Whatever they receive from the container keeps its own
            // lifetime.
            services.AddTransient<IUserRepository, UserRepository>();
            services.AddTransient<IRoleRepository, RoleRepository>();
            services.AddTransient<ICountryRepository, CountryRepository>();
            services.AddTransient<ISiteRepository, SiteRepository>();
            services.AddTransient<ISiteCategoryRepository, SiteCategoryRepository>();
            services.AddTransient<IAdvertiserRepository, AdvertizerRepository>();
            services.AddTransient<IBidderRepository, BidderRepository>();
            services.AddTransient<IBidderParamRepository, BidderParamRepository>();
            services.AddTransient<ICompanyRepository, CompanyRepository>();
            services.AddTransient<IContactRepository, ContactRepository>();
            services.AddTransient<IContactTypeRepository, ContactTypeRepository>();
            services.AddTransient<IFormatRepository, FormatRepository>();
            services.AddTransient<IRibRepository, RibRepository>();
            services.AddTransient<IAdDisplayRepository, AdDisplayRepository>();
            services.AddTransient<ISiteFormatRepository, SiteFormatRepository>();
            // IUserRepository is also added above with the same class. Both entries remain: a
            // single resolve uses this later one, and IEnumerable<IUserRepository> yields two
            // instances.
            services.AddTransient<IUserRepository, UserRepository > ();
            services.AddTransient<IBlacklistTokenRepository, BlacklistTokenRepository>();
            services.AddTransient<IPublisherRepository, PublisherRepository>();
            services.AddTransient<IFormatDiffusionRepository, FormatDiffusionRepository>();
            services.AddTransient<IFormatTypeRepository, FormatTypeRepository>();
            services.AddTransient<IVideoContextRepository, VideoContextRepository>();
            services.AddTransient<IPaymentMethodRepository, PaymentMethodRepository>();
            services.AddTransient<IGarraVoFormatNameRepository, GarraVoFormatNameRepository>();
            services.AddTransient<IGarraVoVisitorsNumberRepository, GarraVoVisitorsNumberRepository>();
            services.AddTransient<IUserCompanyRepository, UserCompanyRepository>();
            services.AddTransient<ISiteStatusRepository ,SiteStatusRepository>();
            services.AddTransient<ISizeRepository, SizeRepository>();
            services.AddTransient<IFormatJsRepository, FormatJsRepository>();
            services.AddTransient<IFormatSizeRepository, FormatSizeRepository>();
            services.AddTransient<IGarraVoFormatNameSizeRepository, GarraVoFormatNameSizeRepository>();
            services.AddTransient<IFormatBidderParamRepository, FormatBidderParamRepository>();
            services.AddTransient<IAggregatedAdDisplayRepository, AggregatedAdDisplayRepository>();
            services.AddTransient<ICommercialRepository, CommercialRepository>();
            services.AddTransient<IParameterRepository, ParameterRepository>();

            services.AddTransient<IDisplayStatServiceAdministrator, DisplayStatServiceAdministrator>();
            services.AddTransient<ICompanyTypeRepository, CompanyTypeRepository>();
            services.AddTransient<IAlertRepository , AlertRepository>();
            services.AddTransient<IAdvertiserAdjustementPercentageRepository, AdvertiserAdjustementPercentageRepository>();
            services.AddTransient<ISiteFormatSizeRepository, SiteFormatSizeRepository>();
            services.AddTransient<IDisplayStatRepository, DisplayStatRepository>();
            services.AddTransient<IPublisherPaymentRepository, PublisherPaymentRepository>();
            services.AddTransient<IBidderSiteRepository, BidderSiteRepository>();
            services.AddTransient<ISellersSellerJSONRepository,SellersSellerJSONRepository>();
            services.AddTransient<IIdentifierSellerJSONRepository, IdentifierSellerJSONRepository>();
            services.AddTransient<ISellerJSONRepository, SellerJSONRepository>();
            services.AddTransient<ICurrencyRepository, CurrencyRepository>();
            services.AddTransient<IBidderStatementRepository , BidderStatementRepository>();
            services.AddTransient<ISiteProspectStatusRepository, SiteProspectStatusRepository>();
            services.AddTransient<ISiteProspectRepository, SiteProspectRepository>();
            services.AddTransient<IAggregatedResponseTimeRepository, AggregatedResponseTimeRepository>();

            services.AddTransient<ISiteFormatServiceCommercial, SiteFormatServiceCommercial>();
            services.AddTransient<IGarraVoStatisticsService, GarraVoStatisticsService>();
            services.AddTransient<IGarraVoTagsService, GarraVoTagsService>();
            services.AddTransient<IGarraVoSiteService, GarraVoSiteService>();
            services.AddTransient<IGarraVoPrebidIdService, GarraVoPrebidIdService>();
            services.AddTransient<IGarraVoSynchronizationService, GarraVoSynchronisationService>();
            services.AddTransient<IGarraVoVisitorsNumberService, GarraVoVisitorsNumberService>();
            services.AddTransient<IUserService, UserService>();
            services.AddTransient<IRoleService, RoleService>();
            services.AddTransient<ICountryService, CountryService>();
            services.AddTransient<ISiteService, SiteService>();
            services.AddTransient<ISiteCategoryService, SiteCategoryService>();
            services.AddTransient<IAdvertizerService, AdvertizerService>();
            services.AddTransient<IBidderService, BidderService>();
            services.AddTransient<IBidderParamService, BidderParamService>();
            // The plain ICompanyService resolves to the administrator variant, while the publisher
            // and commercial variants are reached through their own interfaces. ISiteFormatService
            // below is mapped the same way, to SiteFormatServiceAdministrator.
            services.AddTransient<ICompanyService, CompanyServiceAdministrator>();
            services.AddTransient<IContactService, ContactService>();
            services.AddTransient<IContactTypeService, ContactTypeService>();
            services.AddTransient<IFormatService,FormatService>();
            services.AddTransient<IRibService, RibService>();
            services.AddTransient<IAdDisplayService, AdDisplayService>();
            services.AddTransient<ISiteFormatServicePublisher, SiteFormatServicePublisher>();
            services.AddTransient<IBlacklistTokenService, BlacklistTokenService>();
            services.AddTransient<IPublisherService, PublisherService>();
            // ISiteFormatServicePublisher was registered a few lines above with the same class.
            // Both entries stay, and a single resolve gets this one.
            services.AddTransient<ISiteFormatServicePublisher, SiteFormatServicePublisher>();
            services.AddTransient<ISiteServicePublisher, SiteServicePublisher>();
            services.AddTransient<IFormatServicePublisher, FormatServicePublisher>();
            services.AddTransient<ISiteFormatService, SiteFormatServiceAdministrator>();
            services.AddTransient<ICompanyServicePublisher, CompanyServicePublisher>();
            services.AddTransient<ISiteStatusService, SiteStatusService>();
            services.AddTransient<IFormatTypeService, FormatTypeService>();
            services.AddTransient<IFormatDiffusionService, FormatDiffusionService>();
            services.AddTransient<IVideoContextService ,VideoContextService>();
            services.AddTransient<IPaymentMethodService , PaymentMethodService>();
            services.AddTransient<IUserCompanyService, UserCompanyService>();
            // ISiteStatusService was added earlier with the same class; this later entry is the
            // one a single resolve returns.
            services.AddTransient<ISiteStatusService, SiteStatusService>();
            services.AddTransient<ISizeService, SizeService>();
            services.AddTransient<IFormatJsService, FormatJsService>();
            services.AddTransient<IAdScriptService, AdScriptService>();
            services.AddTransient<IFormatSizeService, FormatSizeService>();
            services.AddTransient<IGarraVoFormatNameService , GarraVoFormatNameService>();
            services.AddTransient<IFormatBidderParamService, FormatBidderParamService>();
            services.AddTransient<IAggregatedAdDisplayService, AggregatedAdDisplayService>();
            services.AddTransient<ICompanyServiceCommercial, CompanyServiceCommercial>();
            services.AddTransient<ICommercialService, CommercialService>();
            services.AddTransient<IParameterService, ParameterService>();
            services.AddTransient<IPublisherServiceCommercial, PublisherServiceCommercial>();
            services.AddTransient<ISiteServiceCommercial, SiteServiceCommercial>();
            services.AddTransient<IDisplayStatServiceCommercial, DisplayStatServiceCommercial>();
            services.AddTransient<IFormatServiceCommercial, FormatServiceCommercial>();
            services.AddTransient<IParameterServicePublisher, ParameterServicePublisher>();

            services.AddTransient<ICompanyTypeService, CompanyTypeService > ();
            services.AddTransient<IAlertService, AlertService>();
            services.AddTransient<IAdvertiserAdjustementPercentageService, AdvertiserAdjustementPercentageService>();
            services.AddTransient<ISiteFormatSizeService, SiteFormatSizeService>();
            services.AddTransient<IPublisherPaymentServiceAdministrator, PublisherPaymentServiceAdministrator>();
            services.AddTransient<IPublisherPaymentServiceCommercial, PublisherPaymentServiceCommercial>();
            services.AddTransient<IPublisherPaymentServicePublisher, PublisherPaymentServicePublisher>();
            services.AddTransient<IBidderSiteServiceAdministrator, BidderSiteServiceAdministrator>();
            services.AddTransient<IDisplayStatServicePublisher, DisplayStatServicePublisher>();
            services.AddTransient<IChildServerService, ChildServerService>();
            services.AddTransient<ISellersSellerJSONService, SellersSellerJSONService>();
            services.AddTransient<IIdentifierSellerJSONService, IdentifierSellerJSONService>();
            services.AddTransient<ISellerJSONService,SellerJSONService>();
            services.AddTransient<ICurrencyService, CurrencyService>();
            services.AddTransient<IBidderStatementService, BidderStatementService>();
            services.AddTransient<ISiteProspectServiceAdministrator, SiteProspectServiceAdministrator>();
            services.AddTransient<ISiteProspectStatusService, SiteProspectStatusService>();
            services.AddTransient<IUserServiceCommercial, UserServiceCommercial>();
            services.AddTransient<ISiteProspectServiceCommercial, SiteProspectServiceCommercial>();
            services.AddTransient<IAggregatedResponseTimeServiceAdministrator, AggregatedResponseTimeServiceAdministrator>();

            // The data-initialization classes are only registered here. Resolving and running
            // them, and in which order, is left to the caller.
            services.AddTransient<IDataInitialization, DataInitialization>();
            services.AddTransient<IDevelopmentDataInitialization, DevelopmentDataInitialization>();
            services.AddTransient<IFormatJsInitialization, FormatJsInitialization>();
            services.AddTransient<ISizeInitialization, SizeInitialization>();
            services.AddTransient<IBidderSiteInitialization, BidderSiteInitialization>();
            services.AddTransient<IGarraVoFormatNameSizeInitialization, GarraVoFormatNameSizeInitialization>();
            services.AddTransient<IFormatInitialization, FormatInitialization>();

            // IGarraVoVisitorsNumberRepository is registered again. A single resolve uses this
            // last entry.
            services.AddTransient<IGarraVoVisitorsNumberRepository, GarraVoVisitorsNumberRepository>();
            
            // UserManager checks these rules when a password is set. For example, Abcdef1! passes
            // because it has 8 characters, a digit, both cases and a symbol. abcdef1! fails for
            // lack of an uppercase letter, and Abc1! fails the length rule.
            services.Configure<IdentityOptions>(options =>
            {
                // Password settings.
                options.Password.RequireDigit = true;
                options.Password.RequireLowercase = true;
                options.Password.RequireNonAlphanumeric = true;
                options.Password.RequireUppercase = true;
                options.Password.RequiredLength = 8;
                // A single distinct character is the loosest setting. The four required character
                // kinds above already force at least four distinct characters, so this rule never
                // rejects a password the others accept.
                options.Password.RequiredUniqueChars = 1;
                // Accounts must be confirmed before Identity's sign-in checks let them sign in.
                options.SignIn.RequireConfirmedAccount = true;
            });

            // HttpContextAccessor keeps the current context in a static async-local. Each
            // transient instance therefore still sees the request running on the current async
            // flow.
            services.AddTransient<Microsoft.AspNetCore.Http.IHttpContextAccessor, Microsoft.AspNetCore.Http.HttpContextAccessor>();


            services.AddAuthorization(options =>
            {
                // Endpoints opt in by naming this policy string exactly. A request passes only if
                // a registered handler marks BlacklistTokenRequirement as met.
                options.AddPolicy("BlacklistToken", policy =>
                {
                    policy.Requirements.Add(new BlacklistTokenRequirement());
                });
            });
            // The authorization service runs every registered IAuthorizationHandler for each
            // requirement. This handler is the one that decides BlacklistTokenRequirement, and
            // with no handler for it the policy fails.
            services.AddTransient<IAuthorizationHandler, BlacklistTokenHandler>();



            // AutoMapper scans the whole assembly that defines AdDisplayProfile and loads each
            // profile it finds there. Profiles in other assemblies are not loaded by this call.
            services.AddAutoMapper(typeof(DTO.AutomapperProfiles.AdDisplayProfile).Assembly);

            // Returns the same collection so further registrations can be chained.
            return services;
        }
    }
}
