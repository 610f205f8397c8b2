/*
 * Declares asynchronous CRUD on RibDTO. Create and Update take and return the DTO, while Get and
 * Delete take a string id.
 */
using Biding.Database.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// CRUD for bank accounts (Rib).
    /// </summary>
    public interface IRibService
    {
        Task<RibDTO> Create(RibDTO ribDTO);
        Task<RibDTO> Update(RibDTO ribDTO);
        Task Delete(string id);
        Task<RibDTO> Get(string id);
        Task<List<RibDTO>> GetAll();
    }
}
