/*
 * Handles publisher-side site format placements. A request must pass four checks before anything
 * is saved: the caller has an id, the caller owns the site, the site exists and the format exists.
 * The request is then mapped onto the stored placement, saved through the site format repository
 * and mapped back to a result DTO. Two Save overloads share that check-and-save path, and only one
 * of them passes a domain name to the repository. Create calls them directly, while Update first
 * loads the stored placement and checks that the caller owns its current site. Delete and the read
 * and tag methods pass the user id or check arguments, then hand off to the repository.
 */
using AutoMapper;
using static Biding.Database.DTO.SiteFormatDTO.Request;
using static Biding.Database.DTO.SiteFormatDTO.Result;
using Biding.Database.Models;
using Biding.Database.Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Biding.Database.ApplicationException;
using Microsoft.AspNetCore.Http;
using static Biding.Database.DTO.SiteFormatDTO;

namespace Biding.Database.Service
{
    public class SiteFormatServicePublisher : ISiteFormatServicePublisher
    {
        private IFormatRepository FormatRepository;

        private readonly IMapper Mapper;

        public SiteFormatServicePublisher(IMapper mapper, ISiteFormatRepository siteFormatRepository, ISiteRepository siteRepository, IFormatRepository formatRepository)
        {
            SiteFormatRepository = siteFormatRepository;
            SiteRepository = siteRepository;
            FormatRepository = formatRepository;
            Mapper = mapper;
        }

        private ISiteRepository SiteRepository { get; }

        private ISiteFormatRepository SiteFormatRepository { get; }

        /// <summary>
        /// Shared check-and-save path for Create and Update without a domain name. The checks run
        /// in a fixed order and the first failure picks the error. An empty user id gives 401
        /// before any repository call, and a site the user does not own gives 401. An unknown site,
        /// then an unknown format, gives 404. A null request skips all of these and falls through
        /// to the final 400 PARAMETER_NULL.
        /// </summary>
        private async Task<DTO.SiteFormatDTO.Result.Publisher> Save(DTO.SiteFormatDTO.Request.Publisher siteFormatDTORequest, string userId)
        {
            if (siteFormatDTORequest != null)
            {
                if (string.IsNullOrEmpty(userId))
                {
                    throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status401Unauthorized);
                }
                if (await SiteRepository.UserHaveSite(userId, siteFormatDTORequest.IdSite))
                {
                    if (SiteRepository.Exist(siteFormatDTORequest.IdSite) == true)
                    {
                        if (FormatRepository.Exist(siteFormatDTORequest.IdFormat) == true)
                        {
                            // The request is mapped onto the stored placement of its Id, if any, so
                            // an update keeps what the request doesn't carry.
                            var siteFormat = Mapper.Map(siteFormatDTORequest, await SiteFormatRepository.GetById(siteFormatDTORequest.Id));
                            // The repository's returned entity, not the mapped one, is what gets
                            // mapped back, so the result DTO reflects whatever Save returned.
                            siteFormat = await SiteFormatRepository.Save(siteFormat);
                            return Mapper.Map<DTO.SiteFormatDTO.Result.Publisher>(siteFormat);
                        }
                        else
                        {
                            throw new ServiceException(ErrorCodes.FORMAT_NOT_FOUND, StatusCodes.Status404NotFound);
                        }
                    }
                    else
                    {
                        throw new ServiceException(ErrorCodes.SITE_NOT_FOUND, StatusCodes.Status404NotFound);
                    }
                }
                else
                {
                    throw new ServiceException(ErrorCodes.USER_UNAUTHORIZED, StatusCodes.Status401Unauthorized);
                }
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Runs the same checks in the same order as the private overload and differs only in
        /// passing domainName to the repository's Save. Validation changes must be made in both
        /// overloads for every Create and Update path to behave alike.
        /// </summary>
        public async Task<DTO.SiteFormatDTO.Result.Publisher> Save(DTO.SiteFormatDTO.Request.Publisher siteFormatDTORequest, string userId, string domainName)
        {
            if (siteFormatDTORequest != null)
            {
                if (string.IsNullOrEmpty(userId))
                {
                    throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status401Unauthorized);
                }
                if (await SiteRepository.UserHaveSite(userId, siteFormatDTORequest.IdSite))
                {
                    if (SiteRepository.Exist(siteFormatDTORequest.IdSite) == true)
                    {
                        if (FormatRepository.Exist(siteFormatDTORequest.IdFormat) == true)
                        {
                            var siteFormat = Mapper.Map(siteFormatDTORequest, await SiteFormatRepository.GetById(siteFormatDTORequest.Id));
                            siteFormat = await SiteFormatRepository.Save(siteFormat, domainName);
                            return Mapper.Map<DTO.SiteFormatDTO.Result.Publisher>(siteFormat);
                        }
                        else
                        {
                            throw new ServiceException(ErrorCodes.FORMAT_NOT_FOUND, StatusCodes.Status404NotFound);
                        }
                    }
                    else
                    {
                        throw new ServiceException(ErrorCodes.SITE_NOT_FOUND, StatusCodes.Status404NotFound);
                    }
                }
                else
                {
                    throw new ServiceException(ErrorCodes.USER_UNAUTHORIZED, StatusCodes.Status401Unauthorized);
                }
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        // interface
        public async Task<DTO.SiteFormatDTO.Result.Publisher> Create(DTO.SiteFormatDTO.Request.Publisher siteFormatDTORequest, string userId)
        {
            return await Save(siteFormatDTORequest, userId);
        }

        /// <summary>
        /// Delegates straight to the domain-aware Save. No existence check on the request Id is
        /// made here.
        /// </summary>
        public async Task<DTO.SiteFormatDTO.Result.Publisher> Create(DTO.SiteFormatDTO.Request.Publisher siteFormatDTORequest, string userId, string domainName)
        {
            return await Save(siteFormatDTORequest, userId, domainName);
        }

        public async Task<DTO.SiteFormatDTO.Result.Publisher> Update(DTO.SiteFormatDTO.Request.Publisher siteFormatDTORequest, string userId)
        {
            if (siteFormatDTORequest == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            // Exist gives the early NOT_FOUND, and the null check after GetById also covers a row
            // that is gone by the time it is loaded.
            if (SiteFormatRepository.Exist(siteFormatDTORequest.Id) == false)
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            if (string.IsNullOrEmpty(userId))
            {
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status401Unauthorized);
            }
            SiteFormat existingSiteFormat = await SiteFormatRepository.GetById(siteFormatDTORequest.Id);
            if (existingSiteFormat == null)
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            // Ownership is checked against the site stored on the placement. Save then checks the
            // site named in the request. Moving a placement from site A to site B therefore needs
            // the user to own both A and B.
            if (!await SiteRepository.UserHaveSite(userId, existingSiteFormat.IdSite))
            {
                throw new ServiceException(ErrorCodes.USER_UNAUTHORIZED, StatusCodes.Status401Unauthorized);
            }
            // Goes through the overload without a domain name, so the repository's single-argument
            // Save is used for updates.
            return await Save(siteFormatDTORequest, userId);
        }

        // interface
        /// <summary>
        /// delete the siteFormat referenced by given id, but check first if it's owned by the user
        /// </summary>
        /// <param name="id">siteformat's id</param>
        /// <param name="idUser">user's id calling the method</param>
        public async Task Delete(string id, string idUser)
        { 
            // When no placement has this id, the method returns without deleting anything and
            // without raising an error. Ownership is judged by the stored IdSite, not by any
            // caller-supplied site.
            SiteFormat siteFormat = await SiteFormatRepository.GetById(id);
            if(siteFormat != null)
            {
                if(await SiteRepository.UserHaveSite(idUser, siteFormat.IdSite))
                {
                    await SiteFormatRepository.Delete(id);
                }
                else
                {
                    throw new ServiceException(ErrorCodes.USER_UNAUTHORIZED, StatusCodes.Status401Unauthorized);
                }
            }
        }

        /// <summary>
        /// Recupere un siteformat selon son identifiant si l'utilisateur possède le site correspondant
        /// </summary>
        /// <param name="id">identifiant du siteformat</param>
        /// <param name="userId">identifiant de l'utilisateur</param>
        public async Task<DTO.SiteFormatDTO.Result.Publisher> GetAllByIdAndUserId(string id, string userId)
        {
            // The user id goes to the repository query along with the placement id, and whatever
            // the repository returns is mapped to a single result.
            SiteFormat siteFormat = await SiteFormatRepository.GetByIdAndUserId(id, userId);
            return Mapper.Map<DTO.SiteFormatDTO.Result.Publisher>(siteFormat);
        }

        public async Task<List<DTO.SiteFormatDTO.Result.Publisher>> GetAllBySiteIdAndUserId(string siteId, string userId)
        {
            List<SiteFormat> siteFormats = await SiteFormatRepository.GetAllBySiteIdAndUserId(siteId, userId);
            return Mapper.Map<List<DTO.SiteFormatDTO.Result.Publisher>>(siteFormats);
        }

        public async Task<bool> Deletable(string id)
        {
            // The answer comes straight from the repository's CanBeDelete; no checks happen here.
            return await SiteFormatRepository.CanBeDelete(id);
        }

        public async Task<TagParam> GetTagParamBySiteFormatId (string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            return await SiteFormatRepository.GetTagParamBySiteFormatId(id);
        }

        public async Task<string> GetHardIntegrationTag (string idSiteFormat, string domainName)
        {
            // Both values are required: a null or empty value in either one gives 400
            // PARAMETER_NULL before the repository is called.
            if (string.IsNullOrEmpty(idSiteFormat) || string.IsNullOrEmpty(domainName))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            return await SiteFormatRepository.GetHardIntegrationTag(idSiteFormat, domainName);
        }
    }
}
