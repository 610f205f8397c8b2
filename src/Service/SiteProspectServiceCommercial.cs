/*
 * Validates and persists site-prospect records through ISiteProspectRepository, using AutoMapper
 * to convert between the Administrator request/result DTOs and the SiteProspect entity. Create and
 * Update each check existence first and then pass to the private Save, which stamps a creation or
 * a modification time depending on whether the mapped entity has an Id. Most reads are scoped by a
 * user id. Invalid input and conflicts raise ServiceException with an ErrorCodes value, while
 * lookups that find nothing return null.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AdministratorRequest = Biding.Database.DTO.SiteProspectDTO.Request.Administrator;
using AdministratorResult = Biding.Database.DTO.SiteProspectDTO.Result.Administrator;

namespace Biding.Database.Service
{
    public class SiteProspectServiceCommercial : ISiteProspectServiceCommercial
    {
        #region properties
        private readonly IMapper Mapper;
        private readonly ISiteProspectRepository SiteProspectRepository;
        #endregion
        #region constructors
        public SiteProspectServiceCommercial(ISiteProspectRepository siteProspectRepository, IMapper mapper)
        {
            SiteProspectRepository = siteProspectRepository;
            Mapper = mapper;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Shared by Create and Update. An empty Id on the mapped entity marks a new record and
        /// gets CreationDate; any other Id gets ModificationDate, both in UTC. The entity returned
        /// by the repository's Save is the one mapped back, so the result reflects what the
        /// repository returns rather than the input.
        /// </summary>
        private async Task<AdministratorResult> Save(AdministratorRequest siteProspectDTO)
        {
            if(siteProspectDTO != null)
            {
                var dbSiteProspect = Mapper.Map<SiteProspect>(siteProspectDTO);

                if (String.IsNullOrEmpty(dbSiteProspect.Id))
                {
                    dbSiteProspect.CreationDate = DateTime.UtcNow;
                }
                else
                {
                    dbSiteProspect.ModificationDate = DateTime.UtcNow;
                }

                dbSiteProspect = await SiteProspectRepository.Save(dbSiteProspect);

                return Mapper.Map<AdministratorResult>(dbSiteProspect);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL);
        }
        #endregion

        #region public methods
        /// <summary>
        /// Rejects a duplicate in two ways, both reported as ALREADY_EXIST: a record with the same
        /// Id, or a prospect already using the same Domain.
        /// </summary>
        public async Task<AdministratorResult> Create(AdministratorRequest siteProspectDTO)
        {
            if (siteProspectDTO != null)
            {
                if (SiteProspectRepository.Exist(siteProspectDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST);
                }

                if (await SiteProspectRepository.ExistByDomainName(siteProspectDTO.Domain))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST);
                }

                // Blanking the Id after the checks means the caller-supplied Id is not kept, and
                // Save sees a new record and takes the CreationDate branch.
                siteProspectDTO.Id = "";

                return await Save(siteProspectDTO);
            }
            
            throw new ServiceException(ErrorCodes.PARAMETER_NULL);
        }

        /// <summary>
        /// Only an existing id may be updated; otherwise NOT_FOUND. The Id is passed on unchanged,
        /// so when it is non-empty Save stamps ModificationDate.
        /// </summary>
        public async Task<AdministratorResult> Update(AdministratorRequest siteProspectDTO)
        {
            if (siteProspectDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL);
            }

            if (!SiteProspectRepository.Exist(siteProspectDTO.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND);
            }

            return await Save(siteProspectDTO);
        }
        /// <summary>
        /// An empty id and an unknown id give different codes: ID_IS_EMPTY versus NOT_FOUND.
        /// </summary>
        public async Task Delete(string id)
        {
            if (String.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY);
            }

            if (!SiteProspectRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND);
            }

            await SiteProspectRepository.Delete(id);
        }
        /// <summary>
        /// Looks the prospect up by both its id and the user id, so a record held under another
        /// user yields null, the same as a missing one.
        /// </summary>
        public async Task<AdministratorResult> Get(string id, string idUser)
        {
            if (String.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY);
            }

            if (string.IsNullOrEmpty(idUser))
            {
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY);
            }

            var dbSiteProspect = await SiteProspectRepository.GetByIdAndIdUser(id, idUser);

            if (dbSiteProspect != null)
            {
                return Mapper.Map<AdministratorResult>(dbSiteProspect);
            }

            return null;
        }
        /// <summary>
        /// Returns null only when the repository returns null. idUser goes to the repository as
        /// given.
        /// </summary>
        public async Task<List<AdministratorResult>> GetAll(string idUser)
        {
            var dbSiteProspects = await SiteProspectRepository.GetAll(idUser);

            if (dbSiteProspects != null)
            {
                return Mapper.Map<List<AdministratorResult>>(dbSiteProspects);
            }

            return null;
        }
        /// <summary>
        /// GetByFilter and CountByFilter use the same guards, and both report PARAMETER_NULL for a
        /// null filter or an empty idUser.
        /// </summary>
        public async Task<List<AdministratorResult>> GetByFilter(SiteProspectFilterAdministrator filter, string idUser)
        {
            if (filter == null)
                throw new ServiceException(ErrorCodes.PARAMETER_NULL);
            if (String.IsNullOrEmpty(idUser))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL);
            }

            var result = await SiteProspectRepository.GetByFilter(filter, idUser);

            return Mapper.Map<List<AdministratorResult>>(result);
        }

        public async Task<int> CountByFilter(SiteProspectFilterAdministrator filter, string idUser)
        {
            if (filter == null)
                throw new ServiceException(ErrorCodes.PARAMETER_NULL);
            if (String.IsNullOrEmpty(idUser))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL);
            }

            var result = await SiteProspectRepository.CountByFilter(filter, idUser);

            return result;
        }

        public async Task<bool> ExistByDomainName(string domainName)
        {
            return await SiteProspectRepository.ExistByDomainName(domainName);
        }

        /// <summary>
        /// Both arguments default to an empty string, so a caller can pass only one of them. How
        /// the empty one is treated depends on the repository.
        /// </summary>
        public async Task<bool> ExistByDomainNameOrName(string domainName = "", string name = "")
        {
            return await SiteProspectRepository.ExistByDomainNameOrName(domainName, name);
        }
        #endregion
    }
}
