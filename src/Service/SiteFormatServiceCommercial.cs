/*
 * User-scoped operations on site-format records, where every write first requires the caller to
 * own the site involved. Create and Update both funnel into a Save overload, which checks in
 * order: a non-null request, a non-empty user id, ownership of the requested site and of any
 * existing record, then the existence of the site and the format. Only after these checks does it
 * merge the request onto the stored record and save it. Interface members without a user id throw
 * NotSupportedException, so callers must use the overloads that take one. Reads leave filtering to
 * repository queries and map the rows to commercial results.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.Repository;
using Biding.Database.DTO;
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class SiteFormatServiceCommercial : ISiteFormatServiceCommercial, IService<Database.DTO.SiteFormatDTO.Request.Commercial, Database.DTO.SiteFormatDTO.Result.Commercial>
    {
        private readonly IMapper Mapper;

        public SiteFormatServiceCommercial(IMapper mapper, ISiteFormatRepository siteFormatRepository, ISiteRepository siteRepository, IFormatRepository formatRepository)
        {
            this.SiteFormatRepository = siteFormatRepository;
            this.SiteRepository = siteRepository;
            this.FormatRepository = formatRepository;
            this.Mapper = mapper;
        }

        private IFormatRepository FormatRepository { get; }
        private ISiteRepository SiteRepository { get; }
        private ISiteFormatRepository SiteFormatRepository { get; }

        /// <summary>
        /// Returns true when the id is empty or matches no record, treating the request as new;
        /// otherwise the user must own the site of the stored record. Together with the check on
        /// the request's IdSite, a record already on another user's site cannot be taken over by
        /// pointing it at the caller's site.
        /// </summary>
        private async Task<bool> UserHaveExistingSiteFormat(string id, string userId)
        {
            if (String.IsNullOrEmpty(id))
            {
                return true;
            }
            SiteFormat existingSiteFormat = await SiteFormatRepository.GetById(id);
            return existingSiteFormat == null || await SiteRepository.UserHaveSite(userId, existingSiteFormat.IdSite);
        }

        /// <summary>
        /// Failure order: null request 400, empty user id 401, missing ownership 401, unknown site
        /// 404, unknown format 404. Ownership is checked before existence.
        /// </summary>
        private async Task<DTO.SiteFormatDTO.Result.Commercial> Save(DTO.SiteFormatDTO.Request.Commercial siteFormatDTORequest, string userId)
        {
            if (siteFormatDTORequest != null)
            {
                if (String.IsNullOrEmpty(userId))
                {
                    throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.USER_ID_EMPTY, StatusCodes.Status401Unauthorized);
                }

                if (await SiteRepository.UserHaveSite(userId, siteFormatDTORequest.IdSite) && await UserHaveExistingSiteFormat(siteFormatDTORequest.Id, userId))
                {
                    if (this.SiteRepository.Exist(siteFormatDTORequest.IdSite))
                    {
                        if (this.FormatRepository.Exist(siteFormatDTORequest.IdFormat))
                        {
                            // Mapper.Map(source, destination) copies the request onto the stored
                            // record when GetById finds one, so fields absent from the request
                            // keep their stored values. When GetById finds none, AutoMapper builds
                            // a new entity.
                            Models.SiteFormat siteFormat = Mapper.Map(siteFormatDTORequest, await SiteFormatRepository.GetById(siteFormatDTORequest.Id));
                            siteFormat = await SiteFormatRepository.Save(siteFormat);
                            return Mapper.Map<DTO.SiteFormatDTO.Result.Commercial>(siteFormat);
                        }
                        else
                        {
                            throw new ServiceException(ApplicationException.ErrorCodes.FORMAT_NOT_FOUND, StatusCodes.Status404NotFound);
                        }
                    }
                    else
                    {
                        throw new ServiceException(ApplicationException.ErrorCodes.SITE_NOT_FOUND, StatusCodes.Status404NotFound);
                    }
                }
                else
                {
                    throw new ServiceException(ApplicationException.ErrorCodes.USER_UNAUTHORIZED, StatusCodes.Status401Unauthorized);
                }
            }
            else
            {
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        /// <summary>
        /// Runs the same checks in the same order as the private overload; the only difference is
        /// the repository Save overload that also receives domainName.
        /// </summary>
        public async Task<DTO.SiteFormatDTO.Result.Commercial> Save(DTO.SiteFormatDTO.Request.Commercial siteFormatDTORequest, string userId, string domainName)
        {
            if (siteFormatDTORequest != null)
            {
                if (String.IsNullOrEmpty(userId))
                {
                    throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.USER_ID_EMPTY, StatusCodes.Status401Unauthorized);
                }

                if (await SiteRepository.UserHaveSite(userId, siteFormatDTORequest.IdSite) && await UserHaveExistingSiteFormat(siteFormatDTORequest.Id, userId))
                {
                    if (this.SiteRepository.Exist(siteFormatDTORequest.IdSite))
                    {
                        if (this.FormatRepository.Exist(siteFormatDTORequest.IdFormat))
                        {
                            Models.SiteFormat siteFormat = Mapper.Map(siteFormatDTORequest, await SiteFormatRepository.GetById(siteFormatDTORequest.Id));
                            siteFormat = await SiteFormatRepository.Save(siteFormat, domainName);
                            return Mapper.Map<DTO.SiteFormatDTO.Result.Commercial>(siteFormat);
                        }
                        else
                        {
                            throw new ServiceException(ApplicationException.ErrorCodes.FORMAT_NOT_FOUND, StatusCodes.Status404NotFound);
                        }
                    }
                    else
                    {
                        throw new ServiceException(ApplicationException.ErrorCodes.SITE_NOT_FOUND, StatusCodes.Status404NotFound);
                    }
                }
                else
                {
                    throw new ServiceException(ApplicationException.ErrorCodes.USER_UNAUTHORIZED, StatusCodes.Status401Unauthorized);
                }
            }
            else
            {
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        /// <summary>
        /// No check is made on the Id, so a request carrying the Id of a record the user already
        /// owns overwrites that record instead of failing.
        /// </summary>
        public async Task<DTO.SiteFormatDTO.Result.Commercial> Create(DTO.SiteFormatDTO.Request.Commercial siteFormatDTORequest, string userId)
        {
            return await Save(siteFormatDTORequest, userId);
        }

        public async Task<DTO.SiteFormatDTO.Result.Commercial> Create(DTO.SiteFormatDTO.Request.Commercial siteFormatDTORequest, string userId, string domainName)
        {
            return await Save(siteFormatDTORequest, userId, domainName);
        }

        /// <summary>
        /// The Id must exist (NOT_FOUND with status 400) before the ownership checks in Save run.
        /// </summary>
        public async Task<DTO.SiteFormatDTO.Result.Commercial> Update(DTO.SiteFormatDTO.Request.Commercial siteFormatDTORequest, string userId)
        {
            if (siteFormatDTORequest == null)
            {
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            if (!SiteFormatRepository.Exist(siteFormatDTORequest.Id))
            {
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            return await Save(siteFormatDTORequest, userId);
        }

        /// <summary>
        /// An unknown id returns quietly, without error. A known record is deleted only when idUser
        /// owns its site, otherwise USER_UNAUTHORIZED with status 401 is raised. Neither argument
        /// is checked for empty.
        /// </summary>
        public async Task Delete(string id, string idUser)
        {
            SiteFormat siteFormat = await SiteFormatRepository.GetById(id);
            if (siteFormat != null)
            {
                if (await SiteRepository.UserHaveSite(idUser, siteFormat.IdSite))
                {
                    await SiteFormatRepository.Delete(id);
                }
                else
                {
                    throw new ServiceException(ApplicationException.ErrorCodes.USER_UNAUTHORIZED, StatusCodes.Status401Unauthorized);
                }
            }
        }

        /// <summary>
        /// Throws NotSupportedException, as do Get, GetAll and the single-argument Create and
        /// Update, because these interface members carry no user id.
        /// </summary>
        public Task Delete(string id)
        {
            throw new NotSupportedException();
        }

        public Task<DTO.SiteFormatDTO.Result.Commercial> Get(string id)
        {
            throw new NotSupportedException();
        }

        public Task<List<DTO.SiteFormatDTO.Result.Commercial>> GetAll()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns one mapped record; the user filter is applied inside the repository query, not
        /// here.
        /// </summary>
        public async Task<DTO.SiteFormatDTO.Result.Commercial> GetAllByIdAndUserId(string id, string userId)
        {
            SiteFormat siteFormat = await SiteFormatRepository.GetByIdAndUserId(id, userId);
            return Mapper.Map<DTO.SiteFormatDTO.Result.Commercial>(siteFormat);
        }

        public async Task<List<DTO.SiteFormatDTO.Result.Commercial>> GetAllBySiteIdAndUserId(string siteId, string userId)
        {
            List<SiteFormat> siteFormatList = await SiteFormatRepository.GetAllBySiteIdAndUserId(siteId, userId);
            return Mapper.Map<List<DTO.SiteFormatDTO.Result.Commercial>>(siteFormatList);
        }

        /// <summary>
        /// Whether a record can be deleted is decided entirely by the repository's CanBeDelete.
        /// </summary>
        public async Task<bool> Deletable(string id)
        {
            return await SiteFormatRepository.CanBeDelete(id);
        }

        public Task<Database.DTO.SiteFormatDTO.Result.Commercial> Create(DTO.SiteFormatDTO.Request.Commercial dto)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// An empty id is rejected with ID_IS_EMPTY; otherwise the repository's tag parameters are
        /// returned without mapping.
        /// </summary>
        public async Task<DTO.SiteFormatDTO.Result.TagParam> GetTagParamBySiteFormatId(string id)
        {
            if (String.IsNullOrEmpty(id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            return await SiteFormatRepository.GetTagParamBySiteFormatId(id);
        }

        /// <summary>
        /// Same validation as the administrator service: both values are required, else
        /// PARAMETER_NULL with status 400.
        /// </summary>
        public async Task<string> GetHardIntegrationTag(string idSiteFormat, string domainName)
        {
            if (string.IsNullOrEmpty(idSiteFormat) || string.IsNullOrEmpty(domainName))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            return await this.SiteFormatRepository.GetHardIntegrationTag(idSiteFormat, domainName);
        }

        public Task<Database.DTO.SiteFormatDTO.Result.Commercial> Update(DTO.SiteFormatDTO.Request.Commercial dto)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Both ids are required, and the repository rows are mapped to commercial results without
        /// further filtering.
        /// </summary>
        public async Task<List<DTO.SiteFormatDTO.Result.Commercial>> GetBySiteIdAndFormatId(string idSite, string idFormat)
        {
            if (string.IsNullOrEmpty(idSite) || string.IsNullOrEmpty(idFormat))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            List<SiteFormat> siteFormatList = await SiteFormatRepository.GetBySiteIdAndFormatId(idSite, idFormat);
            return Mapper.Map<List<DTO.SiteFormatDTO.Result.Commercial>>(siteFormatList);
        }
    }
}
