/*
 * Resolves each public, non-open-generic service the database library registers through the test
 * host's scopes, then checks that resolving the partner sync leaves its company readable.
 */
using Biding.Database.Tools;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Biding.Database.Tests
{
    public class StartTests
    {
        [Fact]
        public void EveryTypeAddDatabaseLibraryRegistersResolves()
        {
            // Only the service types of this collection are read; resolution goes through
            // TestDatabase's provider, so the fallback string fills in while ConnectionString is
            // still null.
            var registered = new ServiceCollection().AddDatabaseLibrary(TestDatabase.ConnectionString ?? "Host=127.0.0.1")
                .Where(d => d.ServiceType.IsPublic && !d.ServiceType.IsGenericTypeDefinition)
                .Select(d => d.ServiceType).Distinct().ToList();
            var failures = new List<string>();
            foreach (var type in registered)
            {
                // A scope per type keeps scoped instances from carrying over between resolutions.
                using var scope = TestDatabase.Scope();
                try
                {
                    scope.ServiceProvider.GetRequiredService(type);
                }
                catch (Exception e)
                {
                    // Failures are gathered, so one run reports every unresolvable type, not just
                    // the first.
                    failures.Add(type.Name + ": " + e.Message);
                }
            }
            Assert.Empty(failures);

            // The partner sync writes its company in its constructor, on the scope's pooled context.
            using (var scope = TestDatabase.Scope())
            {
                scope.Get<Biding.Database.Service.IGarraVoSynchronizationService>();
                // Result blocks until the company lookup finishes.
                Assert.NotNull(scope.Get<Biding.Database.Service.ICompanyService>().Get("b175e301-670a-43e2-a141-3ad491b8b2de").Result);
            }
            Assert.Contains(typeof(Biding.Database.Service.IAdScriptService), registered);
        }
    }
}
