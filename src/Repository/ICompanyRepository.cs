using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Company lookups, each limited either by the role the company plays or by the user it belongs
    /// to.
    /// </summary>
    public interface ICompanyRepository : IRepository<Company>, IDisposable
    {
        Task<Company> Save(Company company);
        Task<Company> GetByPublisherId(string publisherId);
        Task<Company> GetByAdvertiserId(string advertiserId);

        /// <summary>
        /// The parameter is named advertiserId, but it is passed as the bidder id.
        /// </summary>
        Task<Company> GetByBidderId(string advertiserId);

        /// <summary>
        /// Returns the parent company of the given child company.
        /// </summary>
        Task<Company> GetParent(Company childCompany);

        /// <summary>
        /// Answers only whether the company and the user are linked.
        /// </summary>
        Task<bool> HaveUser(string idCompany, string idUser);

        Task<Company> GetByIdAndUserId(string idCompany, string idUser);
        Task<List<Company>> GetByUserId(string idUser);

        /// <summary>
        /// Get all companies that are not Publishers, Advertisers, Bidders companies
        /// </summary>
        Task<List<Company>> GetCompaniesOthers();

        /// <summary>
        /// Get a publisher companies by user publisher id.
        /// </summary>
        /// <param name="idUser">User publisher id.</param>
        /// <returns>Publisher companies by user id publisher.</returns>
        Task<List<Company>> GetActivesPublisherCompaniesByPublisherUserId(string idUser);
        /// <summary>
        /// Narrows the list method above to a single company id.
        /// </summary>
        Task<Company> GetActivePublisherCompanyByIdAndPublisherUserId(string idCompany, string idUser);
    }
}
