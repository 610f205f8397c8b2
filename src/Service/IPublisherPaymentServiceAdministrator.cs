/*
 * Administrator publisher-payment service on the CRUD contract. It adds one query taking the
 * Administrator-specific payment filter.
 */
using Biding.Database.DTO;

using static Biding.Database.DTO.PublisherPaymentDTO;
using static Biding.Database.DTO.PublisherPaymentDTO.Request;
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Request=Biding.Database.DTO.PublisherPaymentDTO.Request.Administrator;
using Result = Biding.Database.DTO.PublisherPaymentDTO.Result.Administrator;


namespace Biding.Database.Service
{
    public interface IPublisherPaymentServiceAdministrator: IService<Request,Result>
    {
        /// <summary>
        /// Each of the three payment services has its own role-specific filter type.
        /// </summary>
        Task<List<Result>> GetByFilter(PublisherPaymentFilterAdministrator filter);
    }
       
    
}
