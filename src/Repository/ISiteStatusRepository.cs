/*
 * Defines the repository for site status and three fixed SiteStatus entries, each with a set Id:
 * awaiting validation, blacklisted and validated.
 */
using Biding.Database.Models;

namespace Biding.Database.Repository
{
    public interface ISiteStatusRepository : IRepository<SiteStatus>
    {
        public static SiteStatus SiteStatusAttenteValidation = new SiteStatus() { Id = "75b785b2-a714-490f-ad34-ff17f5071693", Name = "En attente de validation" };
        public static SiteStatus SiteStatusBlackliste = new SiteStatus() { Id = "67619651-94bb-4174-88bf-41d4e3b7dc24", Name = "Blacklisté" };
        public static SiteStatus SiteStatusValide = new SiteStatus() { Id = "d9300780-abb6-4719-b459-b7d18557dc9b", Name = "Validé" };
    }
}
