/*
 * Create, read, update and delete for site categories that, unlike the mapper-based services, uses
 * SiteCategoryDTO on both sides and leaves conversion to the repository. Writes pass the DTO
 * straight to the repository, while reads fetch SiteCategory entities and have the repository's
 * SiteCategoryToSiteCategoryDTO build each DTO. Create and Update run opposite existence checks
 * before the shared private Save, and invalid input raises ServiceException with an error code and
 * HTTP status.
 */
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class SiteCategoryService : ISiteCategoryService, IService<SiteCategoryDTO, SiteCategoryDTO>
    {      

        public SiteCategoryService(ISiteCategoryRepository siteCategoryRepository)
        {
            SiteCategoryRepository = siteCategoryRepository;
        }

        /// <summary>
        /// Get-only property set once in the constructor; every method reaches the repository
        /// through it.
        /// </summary>
        private ISiteCategoryRepository SiteCategoryRepository { get; }

        /// <summary>
        /// Salvar
        /// </summary>
        /// <param name="siteCategoryDTO"></param>
        /// <returns></returns>
        private async Task<SiteCategoryDTO> Save(SiteCategoryDTO siteCategoryDTO)
        {
            // Only null input is rejected here; the repository's return value is passed back as it
            // is.
            if (siteCategoryDTO != null)
            {
                return await SiteCategoryRepository.Save(siteCategoryDTO);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Criar
        /// </summary>
        /// <param name="siteCategoryDTO"></param>
        /// <returns></returns>
        public async Task<SiteCategoryDTO> Create(SiteCategoryDTO siteCategoryDTO)
        {
            if (siteCategoryDTO != null)
            {
                // A duplicate Id is rejected with ALREADY_EXIST and status 400 before Save is
                // called.
                if (SiteCategoryRepository.Exist(siteCategoryDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }

                return await Save(siteCategoryDTO);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Atualizar
        /// </summary>
        /// <param name="siteCategoryDTO"></param>
        /// <returns></returns>
        public async Task<SiteCategoryDTO> Update(SiteCategoryDTO siteCategoryDTO)
        {
            if (siteCategoryDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // Update needs an existing Id; otherwise NOT_FOUND is raised with status 400.
            if (!SiteCategoryRepository.Exist(siteCategoryDTO.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            return await Save(siteCategoryDTO);
        }
        
        /// <summary>
        /// Deletar
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task Delete(string id)
        {
            // Null or empty ids fail with ID_IS_EMPTY, and the existence check that follows makes
            // deleting an unknown id fail with NOT_FOUND rather than do nothing.
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            if (!SiteCategoryRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await SiteCategoryRepository.Delete(id);
        }

        /// <summary>
        /// Obter
        /// </summary>
        /// <param name="id"></param>        
        /// <returns></returns>
        public async Task<SiteCategoryDTO> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            var siteCategory = await SiteCategoryRepository.GetById(id);
            if (siteCategory != null)
            {
                // The entity is converted by the repository's asynchronous
                // SiteCategoryToSiteCategoryDTO rather than by a mapper; an id that is not found
                // gives null.
                return await SiteCategoryRepository.SiteCategoryToSiteCategoryDTO(siteCategory);
            }

            return null;
        }

        /// <summary>
        /// Obter
        /// </summary>
        /// <returns></returns>
        public async Task<List<SiteCategoryDTO>> GetAll()
        {
            var siteCategoryList = await SiteCategoryRepository.GetAll();
            if (siteCategoryList != null)
            {
                // A null list from the repository comes back as null; an empty list gives an empty
                // DTO list.
                return await SiteCategoryListToSiteCategoryDTOList(siteCategoryList);
            }

            return null;
        }

        private async Task<List<SiteCategoryDTO>> SiteCategoryListToSiteCategoryDTOList(List<SiteCategory> siteCategoryList)
        {
            if (siteCategoryList != null)
            {
                var siteCategoryDTOList = new List<SiteCategoryDTO>();
                // Each entity is converted and awaited one after another, so no conversions
                // overlap and the DTO list keeps the repository's order: three categories give
                // three DTOs at indexes 0 to 2 in the same sequence.
                foreach (var siteCategory in siteCategoryList)
                {
                    var siteCategoryDTO = await SiteCategoryRepository.SiteCategoryToSiteCategoryDTO(siteCategory);
                    siteCategoryDTOList.Add(siteCategoryDTO);
                }
                return siteCategoryDTOList;
            }
            return null;
        }
    }
}
