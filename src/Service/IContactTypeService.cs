/*
 * Declares asynchronous operations on ContactTypeDTO. Create and Update take and return the DTO,
 * Get and Delete take a string id, and GetAll returns a list.
 */
using Biding.Database.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// CRUD for contact types.
    /// </summary>
    public interface IContactTypeService
    {
        Task<ContactTypeDTO> Create(ContactTypeDTO contactTypeDTO);
        Task<ContactTypeDTO> Update(ContactTypeDTO contactTypeDTO);
        Task Delete(string id);
        Task<ContactTypeDTO> Get(string id);
        Task<List<ContactTypeDTO>> GetAll();
    }
}
