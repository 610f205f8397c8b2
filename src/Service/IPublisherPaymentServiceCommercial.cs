/*
 * Commercial publisher-payment query that does not extend IService, so it offers no create, update
 * or delete. It has one query taking the commercial payment filter.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using static Biding.Database.DTO.PublisherPaymentDTO;
using static Biding.Database.DTO.PublisherPaymentDTO.Request;
using System.Collections.Generic;
using System.Threading.Tasks;
using Request=Biding.Database.DTO.PublisherPaymentDTO.Request.Commercial;
using Result=Biding.Database.DTO.PublisherPaymentDTO.Result.Commercial;

namespace Biding.Database.Service
{
    public interface IPublisherPaymentServiceCommercial
    {
        /// <summary>
        /// Returns Commercial result DTOs.
        /// </summary>
        Task<List<Result>> GetByFilter(PublisherPaymentFilterCommercial filter);
    }
}
