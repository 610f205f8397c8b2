/*
 * Administrator-side create, update, delete and read operations on publishers, where each
 * publisher is stored alongside a company record. Create and Update check the request id against
 * the publisher repository and then go through the private Save, which writes the company first
 * and then the publisher that points to it through IdCompany. Errors are thrown as
 * ServiceException with an error code and an HTTP status: 400 for missing input or duplicates, 404
 * for unknown ids and 500 when a repository save returns null. The read methods pass their
 * argument to the repository and map the entities to Administrator result DTOs.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using static Biding.Database.DTO.PublisherDTO.Result;
using Biding.Database.Models;
using Biding.Database.Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class PublisherService : IPublisherService
    {
// --------------------------------------------------

        private IMapper Mapper ;

// --------------------------------------------------

        public PublisherService(IPublisherRepository publisherRepository,
        ICompanyRepository companyRepository,
        IMapper mapper)
        {
            PublisherRepository = publisherRepository ;
            CompanyRepository = companyRepository ;
            Mapper = mapper ;
        }

// --------------------------------------------------

        private IPublisherRepository PublisherRepository { get; }

// --------------------------------------------------

        private ICompanyRepository CompanyRepository { get; }

// --------------------------------------------------

        private async Task<DTO.PublisherDTO.Result.Administrator> Save(DTO.PublisherDTO.Request.Administrator publisherDTO)
        {
            // A null request skips both branches and reaches the PARAMETER_NULL throw at the end
            // of the method.
            if (publisherDTO != null)
            {
                // The company comes from the request's nested Company and the publisher from the
                // request itself, so one request feeds two entities.
                Company company = Mapper.Map<Company>(publisherDTO.Company);
                Publisher publisher = Mapper.Map<Publisher>(publisherDTO);

                // An empty Id selects the create path; Create blanks the Id before calling, so
                // every call from Create lands here.
                if (string.IsNullOrEmpty(publisherDTO.Id))
                {
                    // The mapped company Id is cleared so that the repository saves it as a new
                    // row instead of matching an existing one.
                    company.Id = "";

                    company = await CompanyRepository.Save(company);

                    // The publisher is saved only after the company has an id, because the
                    // publisher refers to its company through IdCompany.
                    if(company != null && string.IsNullOrEmpty(company.Id) == false)
                    {
                        publisher.IdCompany = company.Id;
                        publisher = await PublisherRepository.Save(publisher);
                    }
                    
                    // A null from either repository save is reported as CREATE_FAILED with status
                    // 500.
                    if (company == null || publisher == null)
                    {
                        throw new ServiceException(ErrorCodes.CREATE_FAILED,
                            StatusCodes.Status500InternalServerError);
                    }
                }
                else
                {
                    // On update the stored publisher is loaded and only four values are copied
                    // onto it: MalusPercentage, MargePercentage, Active and IdCommercial. Other
                    // publisher fields in the request are not written.
                    Publisher publisherToUpdate = await PublisherRepository.GetById(publisher.Id);

                    // The company Id is taken from the stored publisher, so the request's company
                    // data overwrites the company already linked to this publisher, whatever Id
                    // the request's company carried.
                    company.Id = publisherToUpdate.IdCompany;

                    publisherToUpdate.MalusPercentage = publisher.MalusPercentage;
                    publisherToUpdate.MargePercentage = publisher.MargePercentage;
                    publisherToUpdate.Active = publisher.Active;
                    publisherToUpdate.IdCommercial = publisher.IdCommercial;

                    company = await CompanyRepository.Save(company);

                    // The publisher is saved only when the company save returned a value;
                    // otherwise company is null and the check below throws UPDATE_FAILED.
                    if(company != null)
                    {
                        publisher = await PublisherRepository.Save(publisherToUpdate);
                    }
                    
                    if (company == null || publisher == null)
                    {
                        throw new ServiceException(ErrorCodes.UPDATE_FAILED,
                            StatusCodes.Status500InternalServerError);
                    }
                }

                // The result is mapped from the publisher returned by the repository save, not
                // from the request.
                return Mapper.Map<DTO.PublisherDTO.Result.Administrator>(publisher);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL,
                StatusCodes.Status400BadRequest);
        }
        // --------------------------------------------------

        public async Task<DTO.PublisherDTO.Result.Administrator> Create(DTO.PublisherDTO.Request.Administrator publisherDTORequest)
        {
            if (publisherDTORequest != null)
            {
                // The id is checked for existence first and then blanked. A caller-supplied id
                // that is not yet stored is therefore dropped, and Save takes its create path.
                if (PublisherRepository.Exist(publisherDTORequest.Id) == false)
                {
                    publisherDTORequest.Id = "";
                    return await this.Save(publisherDTORequest);
                }

                throw new ServiceException(ErrorCodes.ALREADY_EXIST,
                    StatusCodes.Status400BadRequest);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL,
                StatusCodes.Status400BadRequest);
        }

// --------------------------------------------------

        public async Task<DTO.PublisherDTO.Result.Administrator> Update(DTO.PublisherDTO.Request.Administrator publisherDTO)
        {
            if (publisherDTO != null)
            {
                // Update requires the request Id to exist already; Save then takes its update path
                // because the Id is non-empty.
                if (PublisherRepository.Exist(publisherDTO.Id))
                {
                    return await this.Save(publisherDTO);
                }

                throw new ServiceException(ErrorCodes.NOT_FOUND,
                    StatusCodes.Status404NotFound);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL,
                StatusCodes.Status400BadRequest);
        }

// --------------------------------------------------

        public async Task Delete(string id)
        {
            // An empty id is a 400 error and an unknown id is a 404 error; the repository Delete
            // runs only for an id that exists.
            if (string.IsNullOrEmpty(id) == false)
            {
                if (PublisherRepository.Exist(id))
                {
                    await PublisherRepository.Delete(id);
                }
                else
                {
                    throw new ServiceException(ErrorCodes.NOT_FOUND,
                         StatusCodes.Status404NotFound);
                }
            }
            else
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL,
                    StatusCodes.Status400BadRequest);
            }
        }

// --------------------------------------------------

        public async Task<DTO.PublisherDTO.Result.Administrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY,
                    StatusCodes.Status400BadRequest);
            }

            // The repository result is mapped without a null check, so this method does not report
            // an unknown id as an error.
            var publisher = await PublisherRepository.GetById(id);
            return Mapper.Map<DTO.PublisherDTO.Result.Administrator>(publisher);
        }

// --------------------------------------------------

        public async Task<List<DTO.PublisherDTO.Result.Administrator>> GetByName(string name)
        {
            // The name is passed to the repository without validation; any matching and the
            // handling of null or empty names are left to the repository.
            var publishers = await PublisherRepository.GetByName(name);
            return Mapper.Map<List<DTO.PublisherDTO.Result.Administrator>>(publishers);
        }

// --------------------------------------------------

        public async Task<List<DTO.PublisherDTO.Result.Administrator>> GetAll()
        {
            var publishers = await PublisherRepository.GetAll();
            return Mapper.Map<List<DTO.PublisherDTO.Result.Administrator>>(publishers);
        }

// --------------------------------------------------

        public async Task<DTO.PublisherDTO.Result.Administrator> GetByCompanyId(string companyId)
        {
            // The repository result is mapped to a single Administrator DTO, not to a list.
            var publishers = await PublisherRepository.GetByCompanyId(companyId);
            return Mapper.Map<DTO.PublisherDTO.Result.Administrator>(publishers);
        }
    }
}
