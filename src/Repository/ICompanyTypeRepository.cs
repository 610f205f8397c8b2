/*
 * Defines the repository for company types and four fixed CompanyType entries with set Ids and
 * French display names.
 */
using Biding.Database.Models;

namespace Biding.Database.Repository
{
    public interface ICompanyTypeRepository : IRepository<CompanyType>
    {
        /// <summary>
        /// Static fields are initialised once, so every reader shares one instance and a change to
        /// its Name is seen everywhere.
        /// </summary>
        public static CompanyType SocieteFrancaiseSoumiseATVA = new CompanyType() { Id = "01049c8e-269b-48af-bb1f-b99c68a894b1", Name = "Société française soumise à TVA" };
        public static CompanyType SocieteEuropeenHorsFrance = new CompanyType() { Id = "2d4f6704-22ec-4775-8a57-dc886b92bf28", Name = "Société européenne hors France" };
        public static CompanyType SocieteHorsEurope = new CompanyType() { Id = "07745ea8-f790-468f-b5df-e9815d6ca49b", Name = "Société hors Europe" };
        public static CompanyType MicroEntrepriseFrancaise = new CompanyType() { Id = "46fad5d4-e828-4422-9d16-5851788b1052", Name = "Micro entreprise française" };
    }
}
