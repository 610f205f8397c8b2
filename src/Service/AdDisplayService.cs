/*
 * Turns administrator ad-display requests into AdDisplay entities with AutoMapper, stores or reads
 * them through the ad-display repository, and maps the entities back to administrator results.
 * There are two write paths. Save stamps a timestamp and stores the row as given. SaveV2 first
 * asks the repository for a matching line and, if one is found, adds the incoming counts into it
 * instead of inserting. Failures are raised as ServiceException with an error code and an HTTP
 * status: 400 for null or missing input, 500 when the repository returns null from a save.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Repository;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AdministratorRequest = Biding.Database.DTO.AdDisplayDTO.Request.Administrator;
using AdministratorResult = Biding.Database.DTO.AdDisplayDTO.Result.Administrator;

namespace Biding.Database.Service
{
    public class AdDisplayService : IAdDisplayService, IService<AdministratorRequest, AdministratorResult>
    {
        private IMemoryCache Cache;


        private readonly IAdDisplayRepository AdDisplayRepository;
        private readonly ISizeRepository SizeRepository;
        private readonly IMapper Mapper;
        public AdDisplayService(IAdDisplayRepository AdDisplayRepository, ISizeRepository sizeRepository, IMapper mapper, IMemoryCache cache)
        {
            this.AdDisplayRepository = AdDisplayRepository;
            this.SizeRepository = sizeRepository;
            this.Mapper = mapper;
            this.Cache = cache;
        }
        /// <summary>
        /// An empty Id marks a new row and gets CreationDate. Any other Id gets only
        /// ModificationDate, and CreationDate keeps whatever value the mapping carried over from
        /// the request.
        /// </summary>
        private async Task<AdministratorResult> Save(AdministratorRequest adDisplayDTO)
        {
            if (adDisplayDTO != null)
            {
                AdDisplay adDisplay = Mapper.Map<AdDisplay>(adDisplayDTO);
                if (string.IsNullOrEmpty(adDisplay.Id))
                    adDisplay.CreationDate = DateTime.UtcNow;
                else
                    adDisplay.ModificationDate = DateTime.UtcNow;
                adDisplay = await AdDisplayRepository.Save(adDisplay);
                if (adDisplay != null)
                    return Mapper.Map<AdministratorResult>(adDisplay);
                throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
            }
            throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Merges the request into the line the repository reports as matching. If there is none,
        /// it inserts the request as a new row, the same way Save does.
        /// </summary>
        private async Task<AdministratorResult> SaveV2(AdministratorRequest adDisplayDTO)
        {
            if (adDisplayDTO != null)
            {
                AdDisplay adDisplay = Mapper.Map<AdDisplay>(adDisplayDTO);
                var adDisplayExisting = await AdDisplayRepository.GetExistingAdDisplayLine(adDisplay);
                if(adDisplayExisting != null) // Si une ligne existe avec les mêmes données
                {
                    if (adDisplay.Cpm == 0) // Si Cpm = 0 alors on met à jour le nombre de Requests
                    {
                        // An existing count of 0 is raised to 1 before the incoming count is
                        // added. So an existing 0 plus an incoming 5 stores 6, while an existing 3
                        // plus 5 stores 8.
                        if (adDisplayExisting.NumberOfRequests == 0)
                            {
                            adDisplayExisting.NumberOfRequests = 1;
                            }
                        // The added amount is read from the request DTO, not from the mapped
                        // entity.
                        adDisplayExisting.NumberOfRequests += adDisplayDTO.NumberOfRequests;
                    }
                    else // Sinon on met à jour le nombre d'impressions ainsi que le Cpm
                    {
                        // The same 0-to-1 step applies here: an existing 0 impressions plus an
                        // incoming 4 stores 5.
                        if (adDisplayExisting.NumberOfImpressions == 0)
                        {
                            adDisplayExisting.NumberOfImpressions = 1;
                        }
                        adDisplayExisting.NumberOfImpressions += adDisplayDTO.NumberOfImpressions;
                        // Cpm is summed, not averaged. An existing 2.5 plus an incoming 1.5 stores
                        // 4.0, so the stored Cpm is a running total across merged requests.
                        adDisplayExisting.Cpm += adDisplay.Cpm;
                    }
                    // Only ModificationDate is set on a merge, so the existing line keeps its
                    // CreationDate.
                    adDisplayExisting.ModificationDate = DateTime.UtcNow;
                    adDisplayExisting = await AdDisplayRepository.Save(adDisplayExisting);
                    if(adDisplayExisting != null)
                    {
                        return Mapper.Map<AdministratorResult>(adDisplayExisting);
                    }
                    throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                }
                else // Sinon on crée une nouvelle ligne en base de données
                {
                    if (string.IsNullOrEmpty(adDisplay.Id))
                        adDisplay.CreationDate = DateTime.UtcNow;
                    else
                        adDisplay.ModificationDate = DateTime.UtcNow;
                    adDisplay = await AdDisplayRepository.Save(adDisplay);
                    if (adDisplay != null)
                        return Mapper.Map<AdministratorResult>(adDisplay);
                    throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                }
                
            }
            throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }
        /// <summary>
        /// Goes through Save. If the request already carries an Id, the row is stamped with
        /// ModificationDate rather than CreationDate.
        /// </summary>
        public async Task<AdministratorResult> Create(AdministratorRequest adDisplayDTO)
        {
            if (adDisplayDTO != null)
            {
                AdministratorResult administrator = await Save(adDisplayDTO);
                if (administrator != null)
                    return administrator;
                throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
            }
            throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Goes through SaveV2, so a request that matches an existing line updates that line's
        /// counters instead of adding a row.
        /// </summary>
        public async Task<AdministratorResult> CreateV2(AdministratorRequest adDisplayDTO)
        {
            if (adDisplayDTO != null)
            {
                AdministratorResult administrator = await SaveV2(adDisplayDTO);
                if (administrator != null)
                    return administrator;
                throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
            }
            throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }
        /// <summary>
        /// Only checks that Id is non-empty and does not ask the repository whether the row exists.
        /// An empty Id is reported as NOT_FOUND with status 400.
        /// </summary>
        public async Task<AdministratorResult> Update(AdministratorRequest adDisplayDTO)
        {
            if (adDisplayDTO == null)
            {
                throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            if (string.IsNullOrEmpty(adDisplayDTO.Id))
            {
                throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            return await Save(adDisplayDTO);
        }

        /// <summary>
        /// The existence check uses the request Id. SaveV2 then picks its target from the
        /// repository's matching-line lookup, so the row it changes is the one that lookup returns.
        /// </summary>
        public async Task<AdministratorResult> UpdateV2(AdministratorRequest adDisplayDTO)
        {
            if (adDisplayDTO == null)
            {
                throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            if (!AdDisplayRepository.Exist(adDisplayDTO.Id))
            {
                throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            return await SaveV2(adDisplayDTO);
        }
        public async Task Delete(string id)
        {
            // The empty-id check runs first, so the repository is never queried with an empty id.
            // A missing row is reported as NOT_FOUND with status 400.
            if (string.IsNullOrEmpty(id))
            {
                throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            if (!AdDisplayRepository.Exist(id))
            {
                throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            await AdDisplayRepository.Delete(id);
        }

        /// <summary>
        /// A miss returns null instead of throwing, so callers must handle a null result.
        /// </summary>
        public async Task<AdministratorResult> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            AdDisplay adDisplay = await AdDisplayRepository.GetById(id);
            if (adDisplay != null)
                return Mapper.Map<AdministratorResult>(adDisplay);
            return null;
        }

        public async Task<List<AdministratorResult>> GetAll()
        {
            List<AdDisplay> adDisplay = await AdDisplayRepository.GetAll();
            // A null list from the repository is passed on as null rather than mapped.
            if (adDisplay != null)
                return Mapper.Map<List<AdministratorResult>>(adDisplay);
            return null;
        }

        /// <summary>
        /// Each inner list is mapped separately, which keeps the grouping returned by the
        /// repository. The false argument is the only input to the aggregation.
        /// </summary>
        public async Task<List<List<AdministratorResult>>> AggregateAdDisplaysNotArchived()
        {
            List<List<AdDisplay>> adDisplays = await AdDisplayRepository.AggregateAdDisplays(false);

            return Mapper.Map<List<List<AdministratorResult>>>(adDisplays);
        }

        public async Task<List<AdministratorResult>> GetAllNotArchived()
        {
            // Unlike GetAll, there is no null check before mapping.
            List<AdDisplay> adDisplay = await AdDisplayRepository.GetAllNotArchived();
            return Mapper.Map<List<AdministratorResult>>(adDisplay);
        }
        public async Task<List<AdministratorResult>> GetAllArchived()
        {
            List<AdDisplay> adDisplay = await AdDisplayRepository.GetAllArchived();
            return Mapper.Map<List<AdministratorResult>>(adDisplay);
        }
        /// <summary>
        /// Returns the repository entities directly, without mapping them to administrator results.
        /// </summary>
        public async Task<List<AdDisplay>> DeleteArchivedAdDisplays()
        {
            return await AdDisplayRepository.DeleteAllArchived();
        }
        public async Task<int> GetRecordNumberByFilter(AdDisplayFilter filter)
        {
            // A null filter is rejected with 400 before the repository is called.
            if (filter == null)
                throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            return await AdDisplayRepository.GetRecordNumberByFilter(filter);
        }
        public async Task<List<AdministratorResult>> GetByFilter(AdDisplayFilter filter)
        {
            // Same null-filter rule as GetRecordNumberByFilter.
            if (filter == null)
                throw new Biding.Database.ApplicationException.ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            List<AdDisplay> AdDisplays = await AdDisplayRepository.GetByFilter(filter);
            return Mapper.Map<List<AdministratorResult>>(AdDisplays);
        }
        /// <summary>
        /// The filter is optional, and a null filter is handed to the repository unchanged.
        /// </summary>
        public async Task<int> DeleteArchived(AdDisplayFilter filter = null)
        {
            return await AdDisplayRepository.DeleteArchived(filter);
        }
    }
}
