/*
 * Declares asynchronous format size operations, using aliases for the nested Administrator types
 * of FormatSizeDTO. Besides CRUD, it offers list lookups by format id and by site format id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DTORequestAdministrator = Biding.Database.DTO.FormatSizeDTO.Request.Administrator;
using DTOResultAdministrator = Biding.Database.DTO.FormatSizeDTO.Result.Administrator;

namespace Biding.Database.Service
{
    /// <summary>
    /// Administrator service for format and size pairs.
    /// </summary>
    public interface IFormatSizeService
    {
        Task<DTOResultAdministrator> Create(DTORequestAdministrator formatSizeDTO);
        Task<DTOResultAdministrator> Update(DTORequestAdministrator formatSizeDTO);
        Task Delete(string id);
        Task<DTOResultAdministrator> Get(string id);
        Task<List<DTOResultAdministrator>> GetAll();
        Task<List<DTOResultAdministrator>> GetByFormatId(string idFormat);
        Task<List<DTOResultAdministrator>> GetByIdSiteFormat(string idSiteFormat);
        /// <summary>
        /// Takes the request DTO and returns a list of EvlaVoModelError, the same shape as the
        /// other GetModelError methods.
        /// </summary>
        Task<List<EvlaVoModelError>> GetModelError(DTORequestAdministrator formatSizeDTO);
    }
}
