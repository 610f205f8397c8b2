using Biding.Database;
using Biding.Database.Models;
using Biding.Database.Repository.Initialization;
using Biding.Database.Tools;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Biding.Database.Example
{
    /// <summary>
    /// The web back end's part, and no more: one call to AddDatabaseLibrary, the few services a
    /// web host supplies itself, then the migration and the seeding it runs at start-up.
    /// </summary>
    public static class ExampleHost
    {
        public const string DefaultConnectionString = "Host=127.0.0.1;Port=5432;Database=biding;Username=postgres;Password=postgres";

        /// <summary>
        /// The connection string from the first argument, else BIDING_CONNECTION_STRING, else this
        /// machine's default.
        /// </summary>
        public static string ConnectionString(string[] args) =>
            args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("BIDING_CONNECTION_STRING") ?? DefaultConnectionString;

        public static ServiceProvider BuildServices(string connectionString, FTPPublicSiteSettings ftpPublicSiteSettings = null)
        {
            var services = new ServiceCollection();
            services.AddDatabaseLibrary(connectionString);
            // What the web host itself supplies.
            services.AddLogging();
            services.AddMemoryCache();
            services.AddDataProtection();
            services.AddSingleton(ftpPublicSiteSettings ?? new FTPPublicSiteSettings
            {
                Url = Environment.GetEnvironmentVariable("BIDING_FTP_URL") ?? "ftp://127.0.0.1:2121",
                Login = Environment.GetEnvironmentVariable("BIDING_FTP_LOGIN") ?? "sellers",
                Password = Environment.GetEnvironmentVariable("BIDING_FTP_PASSWORD") ?? "sellers"
            });
            return services.BuildServiceProvider();
        }

        /// <summary>
        /// Applies the migration, then runs every registered initialiser and the user seeding.
        /// </summary>
        public static void Prepare(IServiceProvider provider)
        {
            using var scope = provider.CreateScope();
            var sp = scope.ServiceProvider;
            sp.GetRequiredService<BidingContext>().Database.Migrate();
            sp.GetRequiredService<IDataInitialization>().Initialize();
            sp.GetRequiredService<ISizeInitialization>().Initialize();
            sp.GetRequiredService<IFormatInitialization>().Initialize();
            sp.GetRequiredService<IFormatJsInitialization>().Initialize();
            sp.GetRequiredService<IGarraVoFormatNameSizeInitialization>().Initialize();
            // The operator's own administrator password; this example sets one that the password rules accept.
            if (Environment.GetEnvironmentVariable("BIDING_ADMIN_PASSWORD") == null)
            {
                Environment.SetEnvironmentVariable("BIDING_ADMIN_PASSWORD", "Example-Admin-2026");
            }
            UserInitialization.Initialize(sp.GetRequiredService<UserManager<User>>(), sp.GetRequiredService<RoleManager<Role>>());
        }
    }
}
