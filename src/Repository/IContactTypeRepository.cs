/*
 * Declares contact type saving through a DTO, overloading the inherited Save, with async
 * conversions between ContactType and ContactTypeDTO in both directions.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using System;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IContactTypeRepository : IRepository<ContactType>, IDisposable
    {
        Task<ContactTypeDTO> Save(ContactTypeDTO contactType);
        Task<ContactType> ContactTypeDTOToContactType(ContactTypeDTO contactTypeDTO);
        Task<ContactTypeDTO> ContactTypeToContactTypeDTO(ContactType contactType);
    }
}
