/*
 * Generic async CRUD contract shared by most services. Both type parameters are constrained to
 * DTO.DTO, and records are addressed by string id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Biding.Database.DTO;

namespace Biding.Database.Service
{
    public interface IService<DTOTypeRequest,DTOTypeResult> where DTOTypeRequest : DTO.DTO where DTOTypeResult : DTO.DTO
    {
        Task<DTOTypeResult> Create(DTOTypeRequest dto);
        Task<DTOTypeResult> Update(DTOTypeRequest dto);
        /// <summary>
        /// Delete returns a bare Task, while every other member returns result DTOs.
        /// </summary>
        Task Delete(string id);
        Task<DTOTypeResult> Get(string id);
        Task<List<DTOTypeResult>> GetAll();
    }
}
