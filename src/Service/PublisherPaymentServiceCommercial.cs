/*
 * Gives a read-only, filtered view of PublisherPayment records for the commercial side, mapped to
 * the Result.Commercial projection. GetByFilter requires a filter object with a non-empty IdUser,
 * then passes the filter to the repository and maps the returned list without checking it for
 * null.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Result = Biding.Database.DTO.PublisherPaymentDTO.Result;

namespace Biding.Database.Service
{
    public class PublisherPaymentServiceCommercial : IPublisherPaymentServiceCommercial
    {
        private readonly IMapper Mapper;
        private readonly IPublisherPaymentRepository PublisherPaymentRepository;

        public PublisherPaymentServiceCommercial(IPublisherPaymentRepository publisherPaymentRepository, 
                                                 IMapper mapper)
        {
            PublisherPaymentRepository = publisherPaymentRepository;
            Mapper = mapper;
        }

        public async Task<List<Result.Commercial>> GetByFilter(PublisherPaymentFilterCommercial filter)
        {
            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // IdUser is the one filter field required here. If it is empty, the call fails with
            // USER_ID_EMPTY and status 400 before the repository is queried.
            if (string.IsNullOrEmpty(filter.IdUser))
            {
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status400BadRequest);
            }

            List<PublisherPayment> publisherPaymentList = await PublisherPaymentRepository.GetByFilter(filter);

            // Result.Commercial is a separate projection from the administrator result used by
            // PublisherPaymentServiceAdministrator for the same records.
            return Mapper.Map<List<Result.Commercial>>(publisherPaymentList);
        }
    }
}
