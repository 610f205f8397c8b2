using Biding.Database.Example;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Biding.Database.Tests
{
    /// <summary>
    /// One fresh PostgreSQL database per run, built and seeded exactly as the example host does.
    /// The server comes from BIDING_TEST_CONNECTION_STRING (its Database part is replaced).
    /// </summary>
    public static class TestDatabase
    {
        private static readonly Lazy<ServiceProvider> provider = new Lazy<ServiceProvider>(Create);

        public static ServiceProvider Provider => provider.Value;

        public static string ConnectionString { get; private set; }

        /// <summary>A new scope, as a web host opens one per request. The FTP stand-in runs first: once a
        /// sellers.json header is stored, every site save uploads sellers.json.</summary>
        public static IServiceScope Scope()
        {
            _ = Stubs.FtpRoot;
            return Provider.CreateScope();
        }

        public static T Get<T>(this IServiceScope scope) => scope.ServiceProvider.GetRequiredService<T>();

        private static ServiceProvider Create()
        {
            // No test reaches a host off this machine: HTTP to any other name goes to a closed local port.
            Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:9");
            Environment.SetEnvironmentVariable("HTTPS_PROXY", "http://127.0.0.1:9");
            Environment.SetEnvironmentVariable("NO_PROXY", "127.0.0.1,localhost");
            // The host's client addresses that a password reset link may point to.
            Environment.SetEnvironmentVariable("PASSWORD_RESET_CLIENT_URIS", "https://app.test.example/reset;https://app.test.example/commercial");
            var builder = new NpgsqlConnectionStringBuilder(
                Environment.GetEnvironmentVariable("BIDING_TEST_CONNECTION_STRING") ?? ExampleHost.DefaultConnectionString);
            builder.Database = "biding_test_" + DateTime.UtcNow.ToString("yyyyMMddHHmmss") + "_" + Guid.NewGuid().ToString("N").Substring(0, 6);
            ConnectionString = builder.ConnectionString;
            var sp = ExampleHost.BuildServices(ConnectionString);
            ExampleHost.Prepare(sp);
            AppDomain.CurrentDomain.ProcessExit += (_, _) => Drop(builder);
            return sp;
        }

        private static void Drop(NpgsqlConnectionStringBuilder builder)
        {
            var name = builder.Database;
            NpgsqlConnection.ClearAllPools();
            builder.Database = "postgres";
            using var connection = new NpgsqlConnection(builder.ConnectionString);
            connection.Open();
            using var command = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{name}\" WITH (FORCE)", connection);
            command.ExecuteNonQuery();
        }
    }
}
