/*
 * Declares asynchronous CRUD on payment methods. The static using makes Request and Result the
 * nested types of PaymentMethodDTO, and Delete takes a string id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using static Biding.Database.DTO.PaymentMethodDTO;

namespace Biding.Database.Service
{
    /// <summary>
    /// CRUD for payment methods.
    /// </summary>
    public interface IPaymentMethodService
    {
        Task<Result> Create(Request paymentMethodDTORequest);
        Task<Result> Update(Request paymentMethodDTORequest);
        Task Delete(string id);
        Task<Result> Get(string id);
        Task<List<Result>> GetAll();
    }
}
