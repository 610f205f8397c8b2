/*
 * Two site services over the same repositories, one for commercial users and one for publishers.
 * The commercial side can change only a stored site's CommercialMarge, and it reads sites filtered
 * by the commercial user's id. The publisher side creates, updates and deletes sites only after
 * checking that the company exists, that the user belongs to it and that the company has a
 * publisher. Its reads are filtered by user id, except Get. Entities and DTOs are converted with
 * AutoMapper. Failures are thrown as ServiceException with an error code and an HTTP status, which
 * callers turn into responses.
 */
using AutoMapper;

using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

using CommercialRequest = Biding.Database.DTO.SiteDTO.Request.Commercial;
using CommercialResult = Biding.Database.DTO.SiteDTO.Result.Commercial;
using PublisherRequest = Biding.Database.DTO.SiteDTO.Request.Publisher;
using PublisherResult = Biding.Database.DTO.SiteDTO.Result.Publisher;

namespace Biding.Database.Service
{

    /// <summary>
    /// Site operations for commercial users. Reads pass the commercial user's id to the repository,
    /// which does the filtering.
    /// </summary>
    public class SiteServiceCommercial : ISiteServiceCommercial
    {
        private readonly ISiteRepository SiteRepository;
        private readonly IPublisherRepository PublisherRepository;
        private readonly ICompanyRepository CompanyRepository;
        private readonly IMapper Mapper;

        public SiteServiceCommercial(ISiteRepository siteRepository,
                                  IPublisherRepository publisherRepository,
                                  ICompanyRepository companyRepository,
                                  IMapper mapper)
        {
            SiteRepository = siteRepository;
            PublisherRepository = publisherRepository;
            CompanyRepository = companyRepository;
            Mapper = mapper;
        }


        /// <summary>
        /// Loads the stored site and copies only CommercialMarge from the request before saving, so
        /// any other field the request carries is ignored. The saved entity is mapped back to a
        /// result.
        /// </summary>
        private async Task<CommercialResult> Save(CommercialRequest siteDTO)
        {
            // A null request or an empty Id fails here with PARAMETER_NULL before any repository
            // call.
            if (siteDTO != null && !string.IsNullOrEmpty(siteDTO.Id))
            {
                Site site = await SiteRepository.GetById(siteDTO.Id);
                if (site != null)
                {
                    site.CommercialMarge = siteDTO.CommercialMarge;
                   
                    site = await SiteRepository.Save(site);
                    return Mapper.Map<CommercialResult>(site);
                }
                else
                {
                    // Reached only if the site is missing at this point, which includes the case
                    // where it was removed after Update's Exist check.
                    throw new ServiceException(ErrorCodes.PUBLISHER_NOT_FOUND, StatusCodes.Status400BadRequest);
                }
            }
            else
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }


        /// <summary>
        /// Update checks existence before Save. An empty Id therefore goes to Exist first and only
        /// reaches Save's empty-id check if Exist returns true.
        /// </summary>
        public async Task<CommercialResult> Update(CommercialRequest siteDTO)
        {
            if (siteDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            if (!SiteRepository.Exist(siteDTO.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            return await Save(siteDTO);
        }
        /// <summary>
        /// The user id is checked before the publisher id, so a call with both empty gets 401
        /// rather than 400.
        /// </summary>
        public async Task<List<CommercialResult>> GetAllByPublisherIdAndCommercialUserId(string idPublisher, string idCommercialUser)
        {
            if (string.IsNullOrEmpty(idCommercialUser))
            {
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status401Unauthorized);
            }
            if (string.IsNullOrEmpty(idPublisher))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            List<Site> sites = await SiteRepository.GetAllByPublisherIdAndCommercialUserId(idPublisher, idCommercialUser);

            // No matching sites gives null, not an empty list, so callers must check for null.
            if (sites != null && sites.Any())
            {
                return Mapper.Map<List<CommercialResult>>(sites);
            }
            else
            {
                return null;
            }
        }

        public async Task<CommercialResult> GetByIdAndCommercialUserId(string id, string idCommercialUser)
        {
            if (string.IsNullOrEmpty(idCommercialUser))
            {
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status401Unauthorized);
            }
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            var site = await SiteRepository.GetByIdAndCommercialUserId(id, idCommercialUser);

            // Gives null when the repository finds no site for this id and user, instead of
            // throwing NOT_FOUND.
            return site != null ? Mapper.Map<CommercialResult>(site) : null;
        }

        /// <summary>
        /// Passes the domain to the repository as given, with no empty check.
        /// </summary>
        public async Task<bool> DomainContains(string domain)
        {
            return await SiteRepository.DomainContains(domain);
        }

        /// <summary>
        /// The checks run in the opposite order to the other commercial methods: company id first,
        /// then user id. An empty user id gives USER_UNAUTHORIZED with status 400, not 401.
        /// </summary>
        public async Task<List<CommercialResult>> GetByCommercialCompanyIdAndCommercialUserId(string idCommercialCompany, string idCommercialUser)
        {
            if (string.IsNullOrEmpty(idCommercialCompany))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            if (string.IsNullOrEmpty(idCommercialUser))
            {
                throw new ServiceException(ErrorCodes.USER_UNAUTHORIZED, StatusCodes.Status400BadRequest);
            }

            List<Site> site = await SiteRepository.GetByCommercialCompanyIdAndCommercialUserId(idCommercialCompany, idCommercialUser);

            // Unlike GetAllByPublisherIdAndCommercialUserId, an empty list is not turned into null
            // here.
            return Mapper.Map<List<CommercialResult>>(site);
        }

        public async Task CheckAdsTxt(string idSite)
        {
            await SiteRepository.CheckAdsTxt(idSite);
        }
    }

    /// <summary>
    /// Site operations for publisher users. Ownership is worked out through the company, as company
    /// → user membership → that company's publisher.
    /// </summary>
    public class SiteServicePublisher : ISiteServicePublisher
    {
        private readonly ISiteRepository SiteRepository;
        private readonly IPublisherRepository PublisherRepository;
        private readonly ICompanyRepository CompanyRepository;
        private readonly IMapper Mapper;
        public SiteServicePublisher(ISiteRepository siteRepository,
                                  IPublisherRepository publisherRepository,
                                  ICompanyRepository companyRepository,
                                  IMapper mapper)
        {
            SiteRepository = siteRepository;
            PublisherRepository = publisherRepository;
            CompanyRepository = companyRepository;
            Mapper = mapper;
        }

        /// <summary>
        /// Declared async but nothing is awaited: the repository's Exist is synchronous, and its
        /// value is returned as a completed task.
        /// </summary>
        public async Task<bool> Exist(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            return SiteRepository.Exist(id);
        }

        public async Task<bool> DomainExist(string domain)
        {
            return await SiteRepository.DomainExist(domain);
        }

        public async Task<bool> Deletable(string id)
        {
            return await SiteRepository.CanBeDelete(id);
        }

        /// <summary>
        /// The checks run in a fixed order, and the first one to fail picks the error: null
        /// request, unknown company, user not in company, domain already stored, no publisher for
        /// the company, then an Id that already exists. An empty idUser is not rejected up front,
        /// so it goes straight to HaveUser.
        /// </summary>
        public async Task<PublisherResult> Create(PublisherRequest siteDTORequest, string idUser)
        {
            if (siteDTORequest != null)
            {
                if (await CompanyRepository.GetById(siteDTORequest.IdCompany) != null)
                {
                    if (await CompanyRepository.HaveUser(siteDTORequest.IdCompany, idUser))
                    {
                        //verify domain
                        if (await SiteRepository.DomainExist(siteDTORequest.Domain))
                        {
                            throw new ServiceException(ErrorCodes.DOMAIN_EXIST, StatusCodes.Status400BadRequest);
                        }
                        Publisher publisher = await PublisherRepository.GetByCompanyId(siteDTORequest.IdCompany);
                        if (publisher != null)
                        {
                            // IdPublisher comes from the company's publisher and IdSiteStatus is
                            // forced to ISiteStatusRepository.SiteStatusAttenteValidation's Id,
                            // whatever values the request held for them.
                            Site site = Mapper.Map<Site>(siteDTORequest);
                            site.IdPublisher = publisher.Id;
                            site.IdSiteStatus = ISiteStatusRepository.SiteStatusAttenteValidation.Id;
                            // Only one trailing slash is removed. An 11-character domain ending in
                            // "/" is stored as 10 characters, and one ending in "//" keeps one
                            // slash. DomainExist ran on the untrimmed request value, so the
                            // version with the slash and the version without are treated as
                            // different domains by that check.
                            int length = site.Domain.Length;
                            if (site.Domain.EndsWith("/"))
                            {
                                site.Domain = site.Domain.Substring(0, length - 1);
                            }
                            // Rejects a request whose Id already belongs to a stored site, so
                            // Create can't overwrite an existing site.
                            if (SiteRepository.Exist(siteDTORequest.Id))
                            {
                                throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                            }
                            else
                            {
                                site = await SiteRepository.Save(site);
                                return Mapper.Map<PublisherResult>(site);
                            }
                        }
                        else
                        {
                            throw new ServiceException(ErrorCodes.PUBLISHER_NOT_FOUND, StatusCodes.Status400BadRequest);
                        }
                    }
                    else
                    {
                        throw new ServiceException(ErrorCodes.USER_NOT_IN_COMPANY, StatusCodes.Status400BadRequest);
                    }
                }
                else
                {
                    throw new ServiceException(ErrorCodes.COMPANY_NOT_FOUND, StatusCodes.Status400BadRequest);
                }
            }
            else
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }
        /// <summary>
        /// Unlike Create, this also rejects an empty user id (401). The request is mapped onto the
        /// stored site, so the domain is stored as sent and what the request doesn't carry is kept.
        /// </summary>
        public async Task<PublisherResult> Update(PublisherRequest siteDTORequest, string idUser)
        {
            if (siteDTORequest == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            if (string.IsNullOrEmpty(idUser))
            {
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status401Unauthorized);
            }
            if (await CompanyRepository.GetById(siteDTORequest.IdCompany) != null)
            {
                if (await CompanyRepository.HaveUser(siteDTORequest.IdCompany, idUser))
                {
                    Publisher publisher = await PublisherRepository.GetByCompanyId(siteDTORequest.IdCompany);
                    if (publisher != null)
                    {
                        // A missing site and a site that belongs to another publisher both give
                        // NOT_FOUND with 400, so the caller cannot tell the two apart.
                        if (!SiteRepository.Exist(siteDTORequest.Id))
                        {
                            throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
                        }
                        Site existingSite = await SiteRepository.GetById(siteDTORequest.Id);
                        // The publisher comparison is the ownership rule: only a site whose
                        // IdPublisher is the publisher of the caller's company can be changed.
                        if (existingSite == null || existingSite.IdPublisher != publisher.Id)
                        {
                            throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
                        }
                        else
                        {
                            Site site = await SiteRepository.Save(Mapper.Map(siteDTORequest, existingSite));
                            return Mapper.Map<PublisherResult>(site);
                        }
                    }
                    else
                    {
                        throw new ServiceException(ErrorCodes.PUBLISHER_NOT_FOUND, StatusCodes.Status400BadRequest);
                    }
                }
                else
                {
                    throw new ServiceException(ErrorCodes.USER_NOT_IN_COMPANY, StatusCodes.Status400BadRequest);
                }
            }
            else
            {
                throw new ServiceException(ErrorCodes.COMPANY_NOT_FOUND, StatusCodes.Status400BadRequest);
            }
        }
        /// <summary>
        /// This overload checks only that the id exists. It does not check ownership or
        /// CanBeDelete, unlike Delete(id, idUser).
        /// </summary>
        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            if (!SiteRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            await SiteRepository.Delete(id);
        }
        public async Task<List<PublisherResult>> GetAllByUserIdAndCompanyId(string idUser, string idCompany)
        {
            if (string.IsNullOrEmpty(idUser))
            {
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status401Unauthorized);
            }
            if (string.IsNullOrEmpty(idCompany))
            {
                // An empty company id is reported as COMPANY_NOT_FOUND instead of PARAMETER_NULL.
                throw new ServiceException(ErrorCodes.COMPANY_NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            List<Site> sites = await SiteRepository.GetByUserIdAndCompanyId(idUser, idCompany);

            // No sites gives null, not an empty list.
            if (sites != null && sites.Any())
            {
                return Mapper.Map<List<PublisherResult>>(sites);
            }
            else
            {
                return null;
            }
        }

        public async Task<PublisherResult> GetByIdAndUserId(string id, string userId)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            if (string.IsNullOrEmpty(userId))
            {
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status401Unauthorized);
            }
            // The site, when the user belongs to the company of its publisher.
            var site = await SiteRepository.GetById(id, userId);

            // There is no null check here, unlike Get, which throws 404 when the site is missing.
            return Mapper.Map<PublisherResult>(site);
        }

        /// <summary>
        /// Deletes only when the site is visible to the user through GetById(id, idUser) and
        /// CanBeDelete allows it. A site that isn't visible gives 404, and a site that can't be
        /// deleted gives CANT_DELETE with 400.
        /// </summary>
        public async Task Delete(string id, string idUser)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            if (string.IsNullOrEmpty(idUser))
            {
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status401Unauthorized);
            }
            if (await SiteRepository.GetById(id, idUser) != null)
            {
                if (await SiteRepository.CanBeDelete(id))
                {
                    await SiteRepository.Delete(id);
                }
                else
                {
                    throw new ServiceException(ErrorCodes.CANT_DELETE, StatusCodes.Status400BadRequest);
                }
            }
            else
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
            }
        }

        /// <summary>
        /// Looks up the site by id with no user filter, and throws 404 when it is missing.
        /// </summary>
        public async Task<PublisherResult> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            var site = await SiteRepository.GetById(id);

            if (site != null)
            {
                return Mapper.Map<PublisherResult>(site);
            }
            throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
        }

        /// <summary>
        /// Passes idSite through with no empty check, the same as the commercial CheckAdsTxt.
        /// </summary>
        public async Task CheckAdsTxt(string idSite)
        {
            await SiteRepository.CheckAdsTxt(idSite);
        }
    }
}
