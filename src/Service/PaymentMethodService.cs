/*
 * Gives create, read, update and delete operations on PaymentMethod records, with Request and
 * Result taken from the nested types of PaymentMethodDTO through the static import. Create and
 * Update each check existence by Id, then map the request to the model, save it through the
 * repository and map the stored model back, inlining the same steps as the private Save. Neither
 * checks the repository's return for null before mapping it, so no SAVE_FAILED error is raised
 * here. Delete and Get reject an empty id, Get returns null for an unknown one, and GetAll passes
 * a null list through.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Biding.Database.ApplicationException;
using static Biding.Database.DTO.PaymentMethodDTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class PaymentMethodService : IPaymentMethodService
    {
        private AutoMapper.IMapper Mapper;
        private IPaymentMethodRepository PaymentMethodRepository;

        public PaymentMethodService(IPaymentMethodRepository paymentMethodRepository, AutoMapper.IMapper mapper)
        {
            PaymentMethodRepository = paymentMethodRepository;
            Mapper = mapper;
        }

        /// <summary>
        /// Save maps the request, persists it and maps the repository's result back with no null
        /// check on that result. Only a null request is rejected.
        /// </summary>
        private async Task<Result> Save(Request paymentMethodDTORequest)
        {
            if (paymentMethodDTORequest != null)
            {
                PaymentMethod paymentMethod = Mapper.Map<PaymentMethod>(paymentMethodDTORequest);

                PaymentMethod paymentMethodSave = await PaymentMethodRepository.Save(paymentMethod);

                return Mapper.Map<Result>(paymentMethodSave);
            }
            else
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        public async Task<Result> Create(Request paymentMethodDTORequest)
        {
            if (paymentMethodDTORequest != null)
            {
                // An Id that already exists is rejected with ALREADY_EXIST and status 400 before
                // anything is mapped or written.
                if (PaymentMethodRepository.Exist(paymentMethodDTORequest.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }

                PaymentMethod paymentMethod = Mapper.Map<PaymentMethod>(paymentMethodDTORequest);

                PaymentMethod paymentMethodSave = await PaymentMethodRepository.Save(paymentMethod);

                return Mapper.Map<Result>(paymentMethodSave);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<Result> Update(Request paymentMethodDTORequest)
        {
            if (paymentMethodDTORequest == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // Update requires the Id to exist already. A missing one gives NOT_FOUND with status
            // 400, so Update never inserts a new record.
            if (!PaymentMethodRepository.Exist(paymentMethodDTORequest.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            PaymentMethod paymentMethod = Mapper.Map<PaymentMethod>(paymentMethodDTORequest);

            PaymentMethod paymentMethodSave = await PaymentMethodRepository.Save(paymentMethod);

            return Mapper.Map<Result>(paymentMethodSave);
        }

        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            // The existence check gives an unknown id NOT_FOUND here instead of passing it on to
            // the repository's Delete.
            if (!PaymentMethodRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await PaymentMethodRepository.Delete(id);
        }

        public async Task<Result> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            PaymentMethod paymentMethod = await PaymentMethodRepository.GetById(id);

            if (paymentMethod != null)
            {
                return Mapper.Map<Result>(paymentMethod);
            }

            return null;
        }

        public async Task<List<Result>> GetAll()
        {
            List<PaymentMethod> paymentMethodList = await PaymentMethodRepository.GetAll();

            // A null list is returned as null. An empty list maps to an empty list.
            if (paymentMethodList != null)
            {
                return Mapper.Map<List<Result>>(paymentMethodList);
            }

            return null;
        }
    }
}
