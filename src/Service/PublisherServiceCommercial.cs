/*
 * Publisher operations for commercial users, where each call carries the id of the calling user
 * and access is checked through commercial and company relations. Create and Update go through the
 * private Save. Save validates the user and the commercial, confirms that the commercial's company
 * is found for that user, and then saves the company before the publisher. On create it also links
 * the new publisher to the user. Update and Delete require HaveCommercialUser for the publisher
 * and the user. Most reads use repository queries that also take the commercial user id; the
 * one-argument Get loads by id alone.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using static Biding.Database.DTO.PublisherDTO.Request;
using static Biding.Database.DTO.PublisherDTO.Result;
using Biding.Database.Models;
using Biding.Database.Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class PublisherServiceCommercial : IPublisherServiceCommercial
    {
// --------------------------------------------------

        private readonly ICommercialRepository CommercialRepository;

// --------------------------------------------------

        private IMapper Mapper ;

// --------------------------------------------------

        public PublisherServiceCommercial(IPublisherRepository publisherRepository,
        ICompanyRepository companyRepository,
        ICommercialRepository commercialRepository,
        IMapper mapper)
        {
            PublisherRepository = publisherRepository ;
            CompanyRepository = companyRepository ;
            CommercialRepository = commercialRepository;
            Mapper = mapper ;
        }

// --------------------------------------------------

        private IPublisherRepository PublisherRepository { get; }

// --------------------------------------------------

        private ICompanyRepository CompanyRepository { get; }

// --------------------------------------------------

        private async Task<DTO.PublisherDTO.Result.Commercial> Save(DTO.PublisherDTO.Request.Commercial publisherDTO, string idUser)
        {
            if (publisherDTO != null)
            {
                // The user id is required because every access check below is keyed on it.
                if (String.IsNullOrEmpty(idUser))
                {
                    throw new ServiceException(ErrorCodes.USER_ID_EMPTY,
                        StatusCodes.Status400BadRequest);
                }

                // IdCommercial is required because the commercial's company decides whether the
                // user may act.
                if (String.IsNullOrEmpty(publisherDTO.IdCommercial))
                {
                    throw new ServiceException(ErrorCodes.ID_COMMERCIAL_EMPTY,
                        StatusCodes.Status400BadRequest);
                }

                // An unknown commercial gives NOT_EXIST with status 400, before any company
                // lookup.
                var commercial = await CommercialRepository.GetById(publisherDTO.IdCommercial);
                if(commercial == null)
                {
                    throw new ServiceException(ErrorCodes.NOT_EXIST,
                        StatusCodes.Status400BadRequest);
                }

                // The company is looked up by the commercial's IdCompany together with idUser. A
                // null result means the user is not tied to that commercial's company, and the
                // request ends with 401.
                var company = await CompanyRepository.GetByIdAndUserId(commercial.IdCompany, idUser);
                if (company == null)
                {
                    throw new ServiceException(ErrorCodes.USER_UNAUTHORIZED,
                        StatusCodes.Status401Unauthorized);
                }

                // The authorization checks above run before any mapping or write, so a rejected
                // request changes no data.
                Company companyM = Mapper.Map<Company>(publisherDTO.Company);
                Publisher publisherM = Mapper.Map<Publisher>(publisherDTO);

                // An empty Id selects the create path; Create blanks the Id before it calls Save.
                if (string.IsNullOrEmpty(publisherDTO.Id))
                {
                    // The company Id is cleared so that the repository stores a new company for
                    // the new publisher.
                    companyM.Id = "";

                    companyM = await CompanyRepository.Save(companyM);

                    // The publisher save and the commercial-user link happen only when the company
                    // save returned an id, and the new publisher's IdCompany is set to that id.
                    if (companyM != null && string.IsNullOrEmpty(companyM.Id) == false)
                    {
                        publisherM.IdCompany = companyM.Id;
                        publisherM = await PublisherRepository.Save(publisherM);
                        // The calling user gets the new publisher, followed by the commercial's company.
                        await PublisherRepository.AddCommercialUser(publisherM, commercial.IdCompany, idUser);
                    }

                    // A null from either save is reported as CREATE_FAILED with status 500.
                    if (companyM == null || publisherM == null)
                    {
                        throw new ServiceException(ErrorCodes.CREATE_FAILED,
                            StatusCodes.Status500InternalServerError);
                    }
                }
                else
                {
                    // On update the caller must hold commercial rights on this publisher id;
                    // without them the request ends with 401 before any data is read or written.
                    var haveCommercialRights = await PublisherRepository.HaveCommercialUser(publisherM.Id, idUser);
                    if (haveCommercialRights == false)
                    {
                        throw new ServiceException(ErrorCodes.USER_UNAUTHORIZED,
                            StatusCodes.Status401Unauthorized);
                    }

                    // Changes are applied to the stored publisher, not to the mapped request
                    // entity.
                    Publisher publisherToUpdate = await PublisherRepository.GetById(publisherM.Id);

                    // The request's company data overwrites the company already linked to the
                    // stored publisher.
                    companyM.Id = publisherToUpdate.IdCompany;

                    // Whatever the request holds, this path resets both percentages to 0 and
                    // Active to false, and only IdCommercial is taken from the request. For
                    // example, a publisher stored with MargePercentage 15 and Active true comes
                    // back with 0 and false after any commercial update.
                    publisherToUpdate.MalusPercentage = 0;
                    publisherToUpdate.MargePercentage = 0;
                    publisherToUpdate.Active = false;
                    publisherToUpdate.IdCommercial = publisherM.IdCommercial;

                    // The company is saved first; the publisher is saved only if that save
                    // returned a value.
                    companyM = await CompanyRepository.Save(companyM);

                    if (companyM != null)
                    {
                        publisherM = await PublisherRepository.Save(publisherToUpdate);
                    }

                    // A null from either save is reported as UPDATE_FAILED with status 500.
                    if (companyM == null || publisherM == null)
                    {
                        throw new ServiceException(ErrorCodes.UPDATE_FAILED,
                            StatusCodes.Status500InternalServerError);
                    }
                }

                // The result is built from the saved publisher and mapped to the Commercial result
                // DTO.
                return Mapper.Map<DTO.PublisherDTO.Result.Commercial>(publisherM);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL,
                StatusCodes.Status400BadRequest);
        }
// --------------------------------------------------

        public async Task<DTO.PublisherDTO.Result.Commercial> Create(DTO.PublisherDTO.Request.Commercial publisherDTORequest, string idUser)
        {
            if (publisherDTORequest != null)
            {
                // IdCommercial is checked here before the existence lookup, so a request without
                // it fails with ID_COMMERCIAL_EMPTY even if its Id already exists.
                if (String.IsNullOrEmpty(publisherDTORequest.IdCommercial))
                {
                    throw new ServiceException(ErrorCodes.ID_COMMERCIAL_EMPTY,
                        StatusCodes.Status400BadRequest);
                }

                // The Id is blanked after the existence check, so Save always takes its create
                // path from here.
                if (PublisherRepository.Exist(publisherDTORequest.Id) == false)
                {
                    publisherDTORequest.Id = "";
                    return await this.Save(publisherDTORequest, idUser);
                }

                throw new ServiceException(ErrorCodes.ALREADY_EXIST,
                    StatusCodes.Status400BadRequest);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL,
                StatusCodes.Status400BadRequest);
        }

// --------------------------------------------------

        public async Task<DTO.PublisherDTO.Result.Commercial> Update(DTO.PublisherDTO.Request.Commercial publisherDTO, string idUser)
        {
            if (publisherDTO != null)
            {
                // Update needs an existing Id; the user and rights checks happen inside Save.
                if (PublisherRepository.Exist(publisherDTO.Id))
                {
                    return await this.Save(publisherDTO, idUser);
                }

                throw new ServiceException(ErrorCodes.NOT_FOUND,
                    StatusCodes.Status404NotFound);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL,
                StatusCodes.Status400BadRequest);
        }

// --------------------------------------------------

        public async Task Delete(string id, string idUser)
        {
            // Both the publisher id and the user id are required; either one empty gives
            // PARAMETER_NULL.
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(idUser))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL,
                    StatusCodes.Status400BadRequest);
            }

            // The rights check runs before the existence check. A caller without rights on this id
            // therefore gets USER_UNAUTHORIZED whether or not the publisher exists.
            var haveCommercialRights = await PublisherRepository.HaveCommercialUser(id, idUser);

            if (haveCommercialRights)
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
                // This rejection carries status 400.
                throw new ServiceException(ErrorCodes.USER_UNAUTHORIZED,
                    StatusCodes.Status400BadRequest);
            }
        }

// --------------------------------------------------

        public async Task<DTO.PublisherDTO.Result.Commercial> Get(string id, string idCommercialUser)
        {
            // Both ids must be non-empty. The repository query combines them, so only a publisher
            // tied to this commercial user is returned.
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(idCommercialUser))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY,
                    StatusCodes.Status400BadRequest);
            }

            var publisher = await PublisherRepository.GetByIdAndCommercialUserId(id, idCommercialUser);
            return Mapper.Map<DTO.PublisherDTO.Result.Commercial>(publisher);
        }

        /// <summary>
        /// idCommercialUser is passed to the repository without validation.
        /// </summary>
        public async Task<List<DTO.PublisherDTO.Result.Commercial>> GetAll(string idCommercialUser)
        {
            var publishers = await PublisherRepository.GetAllByCommercialUserId(idCommercialUser);
            return Mapper.Map<List<DTO.PublisherDTO.Result.Commercial>>(publishers);
        }

        // --------------------------------------------------

        public async Task<DTO.PublisherDTO.Result.Commercial> GetByCompanyId(string companyId, string idCommercialUser)
        {
            // A single publisher is looked up by its company id, limited to the given commercial
            // user; both ids are required.
            if (string.IsNullOrEmpty(companyId) || string.IsNullOrEmpty(idCommercialUser))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL,
                    StatusCodes.Status400BadRequest);
            }

            var publisher = await PublisherRepository.GetByCompanyIdAndCommercialUserId(companyId, idCommercialUser);
            return Mapper.Map<DTO.PublisherDTO.Result.Commercial>(publisher);
        }

// --------------------------------------------------

        public async Task<List<DTO.PublisherDTO.Result.Commercial>> GetByCommercialCompanyId(string idCommercialCompany, string idCommercialUser)
        {
            // A missing company id is a 400 error, while a missing user id below is answered with
            // 401.
            if (string.IsNullOrEmpty(idCommercialCompany))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL,
                    StatusCodes.Status400BadRequest);
            }

            if (string.IsNullOrEmpty(idCommercialUser))
            {
                throw new ServiceException(ErrorCodes.USER_UNAUTHORIZED,
                    StatusCodes.Status401Unauthorized);
            }

            // The repository receives both ids and returns the publishers of that commercial
            // company for this user.
            var publishers = await PublisherRepository.GetByCommercialCompanyId(idCommercialCompany, idCommercialUser);
            return Mapper.Map<List<DTO.PublisherDTO.Result.Commercial>>(publishers);
        }

        /// <summary>
        /// This overload checks only that the id is non-empty and loads the publisher by id, with
        /// no commercial-user condition.
        /// </summary>
        public async Task<DTO.PublisherDTO.Result.Commercial> Get(string id)
        {
            if (String.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY,
                        StatusCodes.Status400BadRequest);
            }

            var publisher = await PublisherRepository.GetById(id);
            return Mapper.Map<DTO.PublisherDTO.Result.Commercial>(publisher);
        }
    }
}
