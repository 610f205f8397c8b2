/*
 * Declares contact saving through a DTO alongside the inherited entity Save, with async converters
 * between Contact and ContactDTO in both directions.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using System;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IContactRepository : IRepository<Contact>, IDisposable
    {
        Task<ContactDTO> Save(ContactDTO contact);
        Task<Contact> ContactDTOToContact(ContactDTO contactDTO);
        Task<ContactDTO> ContactToContactDTO(Contact contact);
    }
}
