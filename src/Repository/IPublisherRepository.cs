/*
 * Declares publisher lookups by company, user, site and name. It also ties publishers to
 * commercial users through checks, scoped reads and an assignment.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IPublisherRepository : IRepository<Publisher>, IDisposable
    {
        Task<Publisher> GetByCompanyId(string idCompany);
        Task<Publisher> Save(Publisher publisher);
        Task<List<Publisher>> GetByUserId(string id);

        Task<Publisher> GetByUserIdAndId(string idUser, string idPublisher);

        Task<Publisher> GetByIdSite(string idSite);

        Task<bool> HaveCommercialUser(string idPublisher, string idCommercialUser);

        /// <summary>
        /// Takes the commercial user's id in addition to the publisher id, as GetByUserIdAndId does
        /// with a plain user id.
        /// </summary>
        Task<Publisher> GetByIdAndCommercialUserId(string id, string commercialUserId);

        Task<Publisher> GetByCompanyIdAndCommercialUserId(string idPublisherCompany, string idCommercialUser);

        Task<List<Publisher>> GetAllByCommercialUserId(string commercialUserId);

        /// <summary>
        /// Needs both the commercial company id and the commercial user id, the same pair
        /// AddCommercialUser takes when assigning.
        /// </summary>
        Task<List<Publisher>> GetByCommercialCompanyId(string idCommercialCompany, string idCommercialUser);

        /// <summary>
        /// Assigns the publisher's company to the commercial user and to the commercial's company.
        /// </summary>
        Task AddCommercialUser(Publisher publisher, string idCommercialCompany, string idCommercialUser);

        Task<List<Publisher>> GetByName(string name);
    }
}
