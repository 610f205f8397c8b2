/*
 * Returns a publisher's payment records that match a filter, after checking that the filter is
 * present and names a user. The filter goes unchanged to the payment repository, and AutoMapper
 * turns the entities it returns into a list of publisher-facing payment results.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using static Biding.Database.DTO.PublisherPaymentDTO.Result;
using Biding.Database.Models;
using Biding.Database.Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class PublisherPaymentServicePublisher : IPublisherPaymentServicePublisher
    {
// --------------------------------------------------

        private readonly IMapper Mapper;
        private readonly IPublisherPaymentRepository PublisherPaymentRepository;

        private readonly IParameterRepository ParameterRepository;
        private readonly IPublisherRepository PublisherRepository;
        private readonly ISiteRepository SiteRepository;

// --------------------------------------------------

        public PublisherPaymentServicePublisher
        (IPublisherPaymentRepository publisherPaymentRepository,
        IPublisherRepository publisherRepository,
        IParameterRepository parameterRepository,
        ISiteRepository siteRepository,
        IMapper mapper
        )
        {
            PublisherPaymentRepository = publisherPaymentRepository ;
            PublisherRepository = publisherRepository ;
            ParameterRepository = parameterRepository ;
            SiteRepository = siteRepository ;
            Mapper = mapper ;
        }

// --------------------------------------------------

        public async Task<List<DTO.PublisherPaymentDTO.Result.Publisher>> GetByFilter(PublisherPaymentFilterPublisher filter)
        {
            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // A null or empty IdUser is rejected with 400, so the repository is only queried for a
            // filter that names a user.
            if (string.IsNullOrEmpty(filter.IdUser))
            {
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status400BadRequest);
            }

            // The whole filter object is handed to the repository, which applies its criteria;
            // this method adds no filtering of its own.
            var payments = await PublisherPaymentRepository.GetByFilter(filter);
            // The list is mapped in one AutoMapper call; each element becomes a Result.Publisher
            // payment DTO.
            return Mapper.Map<List<DTO.PublisherPaymentDTO.Result.Publisher>>(payments);
        }

// --------------------------------------------------

    }

}
