/*
 * Gives administrators create, read, update, delete and filtered search on PublisherPayment
 * records. The private Save, used by both Create and Update, does more than map and persist. It
 * stamps CreationDate or ModificationDate in UTC, depending on whether the Id is empty. It
 * requires an IdSite, and it fills in the missing publisher, commercial and commission values from
 * the publisher and site tied to that IdSite. Create clears the incoming Id so Save takes the
 * creation path, while Update keeps the Id so Save takes the modification path.
 */
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Request = Biding.Database.DTO.PublisherPaymentDTO.Request;
using Result = Biding.Database.DTO.PublisherPaymentDTO.Result;

namespace Biding.Database.Service
{
    public class PublisherPaymentServiceAdministrator : IPublisherPaymentServiceAdministrator
    {
        private readonly AutoMapper.IMapper Mapper;
        private readonly IPublisherPaymentRepository PublisherPaymentRepository;
        private readonly IParameterRepository ParameterRepository;
        private readonly IPublisherRepository PublisherRepository;
        private readonly ISiteRepository SiteRepository;

        public PublisherPaymentServiceAdministrator(IPublisherPaymentRepository publisherPaymentRepository,
                                                    IPublisherRepository publisherRepository,
                                                    IParameterRepository parameterRepository,
                                                    ISiteRepository siteRepository,
                                                    AutoMapper.IMapper mapper)
        {
            PublisherPaymentRepository = publisherPaymentRepository;
            PublisherRepository = publisherRepository;
            ParameterRepository = parameterRepository;
            SiteRepository = siteRepository;
            Mapper = mapper;
        }

        /// <summary>
        /// Save loads Publisher and Site data only to fill gaps. Values already set on the request,
        /// including a non-zero CommissionCommercial, are kept unchanged.
        /// </summary>
        private async Task<Result.Administrator> Save(Request.Administrator publisherPaymentDTO)
        {
            if (publisherPaymentDTO != null)
            {
                PublisherPayment publisherPayment = Mapper.Map<PublisherPayment>(publisherPaymentDTO);

                // An empty Id marks a new record, so only CreationDate is set. A non-empty Id sets
                // only ModificationDate and leaves CreationDate to whatever the mapping produced.
                if (string.IsNullOrEmpty(publisherPayment.Id))
                {
                    publisherPayment.CreationDate = DateTime.UtcNow;
                }
                else
                {
                    publisherPayment.ModificationDate = DateTime.UtcNow;
                }

                // Only an empty IdSite is rejected, with SITE_NOT_FOUND and status 404. A
                // non-empty IdSite that matches no site still gets through and only loses the
                // commission default.
                if(string.IsNullOrEmpty(publisherPayment.IdSite))
                    throw new ServiceException(ErrorCodes.SITE_NOT_FOUND, StatusCodes.Status404NotFound);                    


                // The publisher is looked up by the payment's site id, and the site itself is
                // looked up by the same value.
                Publisher publisher = await PublisherRepository.GetByIdSite(publisherPayment.IdSite);
                Site site = await SiteRepository.GetById(publisherPayment.IdSite);

                // The defaults below apply only when a publisher is found for the site. If none is
                // found, the payment is saved with IdPublisher, IdCommercial and
                // CommissionCommercial exactly as mapped, even if the site exists.
                if (publisher != null)
                {
                    if (string.IsNullOrEmpty(publisherPayment.IdPublisher))
                    {
                        publisherPayment.IdPublisher = publisher.Id;
                    }

                    if (string.IsNullOrEmpty(publisherPayment.IdCommercial))
                    {
                        publisherPayment.IdCommercial = publisher.IdCommercial;
                    }

                    // Zero counts as not set. For example, a request with CommissionCommercial 0
                    // whose site has CommercialMarge 15 is saved with 15. A request with 7 keeps
                    // 7, and with no site it keeps 0.
                    if (site != null && publisherPayment.CommissionCommercial == 0)
                    {
                        publisherPayment.CommissionCommercial = site.CommercialMarge;
                    }
                }

                PublisherPayment publisherPaymentSave = await PublisherPaymentRepository.Save(publisherPayment);

                return Mapper.Map<Result.Administrator>(publisherPaymentSave);
            }
            else
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        public async Task<Result.Administrator> Create(Request.Administrator publisherPaymentDTO)
        {
            if (publisherPaymentDTO != null)
            {
                // The incoming Id is checked against the store before it is discarded, so a
                // request carrying an existing Id is refused instead of being saved as a new
                // record.
                if (PublisherPaymentRepository.Exist(publisherPaymentDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }

                // Blanking the Id makes Save take the creation branch and set CreationDate. This
                // also changes the caller's DTO object.
                publisherPaymentDTO.Id = "";

                Result.Administrator publisherPaymentNewDTO = await Save(publisherPaymentDTO);

                return publisherPaymentNewDTO;

            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<Result.Administrator> Update(Request.Administrator publisherPaymentDTO)
        {
            if (publisherPaymentDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // Update requires an existing Id. Because that Id is non-empty, Save stamps
            // ModificationDate rather than CreationDate.
            if (!PublisherPaymentRepository.Exist(publisherPaymentDTO.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            return await Save(publisherPaymentDTO);
        }

        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            if (!PublisherPaymentRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await PublisherPaymentRepository.Delete(id);
        }

        public async Task<Result.Administrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            PublisherPayment publisherPayment = await PublisherPaymentRepository.GetById(id);
            if (publisherPayment != null)
            {
                return Mapper.Map<Result.Administrator>(publisherPayment);
            }

            return null;
        }

        /// <summary>
        /// A null list is passed through as null. An empty list maps to an empty list.
        /// </summary>
        public async Task<List<Result.Administrator>> GetAll()
        {
            List<PublisherPayment> publisherPaymentList = await PublisherPaymentRepository.GetAll();
            if (publisherPaymentList != null)
            {
                return Mapper.Map<List<Result.Administrator>>(publisherPaymentList);
            }
            return null;
        }

        public async Task<List<Result.Administrator>> GetByFilter(PublisherPaymentFilterAdministrator filter)
        {
            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // The repository's result is mapped without a null check. Only a null filter is
            // rejected.
            List<PublisherPayment> publisherPaymentList = await PublisherPaymentRepository.GetByFilter(filter);

            return Mapper.Map<List<Result.Administrator>>(publisherPaymentList);
        }

    }
}
