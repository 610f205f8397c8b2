/*
 * Declares asynchronous CRUD on format scripts. DTORequestAdministrator and DTOResultAdministrator
 * alias the nested Administrator types of FormatJsDTO, and Delete takes only a string id and
 * returns no value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DTORequestAdministrator = Biding.Database.DTO.FormatJsDTO.Request.Administrator;
using DTOResultAdministrator = Biding.Database.DTO.FormatJsDTO.Result.Administrator;

namespace Biding.Database.Service
{
    /// <summary>
    /// Administrator CRUD for format scripts.
    /// </summary>
    public interface IFormatJsService
    {
        Task<DTOResultAdministrator> Create(DTORequestAdministrator formatJsDTO);
        Task<DTOResultAdministrator> Update(DTORequestAdministrator formatJsDTO);
        Task Delete(string id);
        Task<DTOResultAdministrator> Get(string id);
        Task<List<DTOResultAdministrator>> GetAll();
    }
}
