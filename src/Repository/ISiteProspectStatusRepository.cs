/*
 * Defines the repository for prospecting status and four fixed SiteProspectStatus entries, from
 * not prospected to refused.
 */
using Biding.Database.Models;

namespace Biding.Database.Repository
{
    public interface ISiteProspectStatusRepository : IRepository<SiteProspectStatus>
    {
        /// <summary>
        /// Each status is one static instance shared by all readers, so altering its Name changes
        /// it for every user of the field.
        /// </summary>
        public static SiteProspectStatus SiteProspectStatusNonProspecte = new SiteProspectStatus() { Id = "f45f2595-9455-43ba-8243-2c992d951794", Name = "Non prospecté" };
        public static SiteProspectStatus SiteProspectStatusPasDeReponse = new SiteProspectStatus() { Id = "c88f4215-0f2a-463c-af56-add63b4d1348", Name = "Pas de réponse" };
        public static SiteProspectStatus SiteProspectStatusEnCousDeDiscussion = new SiteProspectStatus() { Id = "8e7c5155-fb7c-4b95-a5b2-903aa6da88da", Name = "En cours de discussion" };
        public static SiteProspectStatus SiteProspectStatusRefus = new SiteProspectStatus() { Id = "d739c1ad-bdc8-4f9d-8a3f-781120253150", Name = "Refus" };
    }
}
