/*
 * Declares asynchronous contact operations on ContactDTO. Create and Update take and return a DTO,
 * while Get and Delete take a string id, and Delete returns no value.
 */
using Biding.Database.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// CRUD for contacts.
    /// </summary>
    public interface IContactService
    {
        Task<ContactDTO> Create(ContactDTO contactDTO);
        Task<ContactDTO> Update(ContactDTO contactDTO);
        Task Delete(string id);
        Task<ContactDTO> Get(string id);
        Task<List<ContactDTO>> GetAll();
    }
}
