using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Biding.Database.Models;

namespace Biding.Database.Repository
{
    /// <summary>
    /// GetByFilter is overloaded on the filter type, one per role: administrator, publisher and
    /// commercial.
    /// </summary>
    public interface IPublisherPaymentRepository : IRepository<PublisherPayment>, IDisposable
    {
        /// <summary>
        /// This method allows you to retrieve a list of PublisherPayment from a filter by an administrator user.
        /// </summary>
        /// <param name="filter">Filter parameter</param>
        /// <returns>List of PublisherPayment</returns>
        Task<List<PublisherPayment>> GetByFilter(PublisherPaymentFilterAdministrator filter);

        /// <summary>
        /// This method allows you to retrieve a list of PublisherPayment from a filter by a publisher user.
        /// </summary>
        /// <param name="filter">Filter parameter</param>
        /// <returns>List of PublisherPayment</returns>
        Task<List<PublisherPayment>> GetByFilter(PublisherPaymentFilterPublisher filter);

        /// <summary>
        /// This method allows you to retrieve a list of PublisherPayment from a filter by a commercial user.
        /// </summary>
        /// <param name="filter">Filter parameter</param>
        /// <returns>List of PublisherPayment</returns>
        Task<List<PublisherPayment>> GetByFilter(PublisherPaymentFilterCommercial filter);
    }
}
