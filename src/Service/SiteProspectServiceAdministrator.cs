/*
 * Handles administrator CRUD and filtered search for site prospects on top of a single repository.
 * Create and Update check the request against what is stored, then share one private Save. That
 * Save maps the request to an entity, stamps a creation or modification time in UTC based on
 * whether the entity has an Id, persists it and maps it back. The read, filter, count and
 * existence methods check only that their arguments are present, then return the repository's
 * results, mapped where needed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using Biding.Database.ApplicationException;
using static Biding.Database.DTO.SiteProspectDTO.Request;
using static Biding.Database.DTO.SiteProspectDTO.Result;
using Biding.Database.Models;
using Biding.Database.Repository;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class SiteProspectServiceAdministrator : ISiteProspectServiceAdministrator
    {
        private readonly IMapper Mapper;

        private readonly ISiteProspectRepository SiteProspectRepository;

        public SiteProspectServiceAdministrator(ISiteProspectRepository siteProspectRepository, IMapper mapper)
        {
            SiteProspectRepository = siteProspectRepository;
            Mapper = mapper;
        }

        /// <summary>
        /// The Id alone decides the timestamp. Example: an entity with Id "" gets CreationDate set,
        /// while one with Id "p1" gets ModificationDate set. Only one of the two dates is written
        /// per call.
        /// </summary>
        private async Task<DTO.SiteProspectDTO.Result.Administrator> Save(DTO.SiteProspectDTO.Request.Administrator siteProspectDTO)
        {
            if (siteProspectDTO != null)
            {
                SiteProspect siteProspect = Mapper.Map<SiteProspect>(siteProspectDTO);
                if (string.IsNullOrEmpty(siteProspect.Id))
                {
                    siteProspect.CreationDate = DateTime.UtcNow;
                }
                else
                {
                    siteProspect.ModificationDate = DateTime.UtcNow;
                }

                siteProspect = await SiteProspectRepository.Save(siteProspect);
                return Mapper.Map<DTO.SiteProspectDTO.Result.Administrator>(siteProspect);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Rejects a request whose Id exists or whose Domain is already known, and both cases give
        /// 400 ALREADY_EXIST, so callers cannot tell them apart by code.
        /// </summary>
        public async Task<DTO.SiteProspectDTO.Result.Administrator> Create(DTO.SiteProspectDTO.Request.Administrator siteProspectDTO)
        {
            if (siteProspectDTO != null)
            {
                if (SiteProspectRepository.Exist(siteProspectDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }
                if (await SiteProspectRepository.ExistByDomainName(siteProspectDTO.Domain))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }
                // Clearing the Id makes Save treat the prospect as new and stamp CreationDate. The
                // repository therefore receives an entity with an empty Id.
                siteProspectDTO.Id = "";
                return await Save(siteProspectDTO);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<DTO.SiteProspectDTO.Result.Administrator> Update(DTO.SiteProspectDTO.Request.Administrator siteProspectDTO)
        {
            if (siteProspectDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            // Only the Id is checked here; no domain uniqueness check is done on update.
            if (SiteProspectRepository.Exist(siteProspectDTO.Id) == false)
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            return await Save(siteProspectDTO);
        }

        public async Task Delete(string id)
        {
            if(string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            if (SiteProspectRepository.Exist(id) == false)
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            await SiteProspectRepository.Delete(id);
        }

        public async Task<DTO.SiteProspectDTO.Result.Administrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            SiteProspect siteProspect = await SiteProspectRepository.GetById(id);
            if (siteProspect != null)
            {
                return Mapper.Map<DTO.SiteProspectDTO.Result.Administrator>(siteProspect);
            }
            // A missing prospect yields null rather than an error.
            return null;
        }

        public async Task<List<DTO.SiteProspectDTO.Result.Administrator>> GetAll()
        {
            List<SiteProspect> siteProspects = await SiteProspectRepository.GetAll();
            if(siteProspects != null)
            {
                return Mapper.Map<List<DTO.SiteProspectDTO.Result.Administrator>>(siteProspects);
            }
            // A null list from the repository is passed on as null.
            return null;
        }

        public async Task<List<DTO.SiteProspectDTO.Result.Administrator>> GetByFilter(SiteProspectFilterAdministrator filter)
        {
            if(filter == null)
            {
                // A null filter gives 400 PARAMETER_NULL here and in CountByFilter. The filter
                // contents are passed to the repository unchecked.
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            List<SiteProspect> siteProspects = await SiteProspectRepository.GetByFilter(filter);
            return Mapper.Map<List<DTO.SiteProspectDTO.Result.Administrator>>(siteProspects);
        }

        public async Task<int> CountByFilter(SiteProspectFilterAdministrator filter)
        {
            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            return await SiteProspectRepository.CountByFilter(filter);
        }

        public async Task<bool> ExistByDomainName(string domainName)
        {
            return await SiteProspectRepository.ExistByDomainName(domainName);
        }

        public async Task<bool> ExistByDomainNameOrName(string domainName = "", string name = "")
        {
            // Both parameters default to empty strings and are passed on as given. How empty
            // values are matched is decided by the repository.
            return await SiteProspectRepository.ExistByDomainNameOrName(domainName, name);
        }
    }
}
