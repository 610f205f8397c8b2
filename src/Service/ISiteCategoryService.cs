/*
 * Declares asynchronous operations on SiteCategoryDTO. Create and Update take and return the DTO,
 * Get and Delete take a string id, and GetAll returns a list.
 */
using Biding.Database.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// CRUD for site categories.
    /// </summary>
    public interface ISiteCategoryService
    {
        Task<SiteCategoryDTO> Create(SiteCategoryDTO siteCategoryDTO);
        Task<SiteCategoryDTO> Update(SiteCategoryDTO siteCategoryDTO);
        Task Delete(string id);
        Task<SiteCategoryDTO> Get(string id);
        Task<List<SiteCategoryDTO>> GetAll();
    }
}
