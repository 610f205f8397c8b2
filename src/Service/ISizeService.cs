/*
 * Declares asynchronous administrator operations on sizes, with aliases for the nested
 * Administrator types of SizeDTO. Besides CRUD, it has a lookup by site format id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AdministratorRequest = Biding.Database.DTO.SizeDTO.Request.Administrator;
using AdministratorResult = Biding.Database.DTO.SizeDTO.Result.Administrator;

namespace Biding.Database.Service
{
    /// <summary>
    /// Administrator management of ad sizes.
    /// </summary>
    public interface ISizeService
    {
        Task<AdministratorResult> Create(AdministratorRequest sizeDTO);
        Task<AdministratorResult> Update(AdministratorRequest sizeDTO);
        Task Delete(string id);
        Task<AdministratorResult> Get(string id);
        Task<List<AdministratorResult>> GetAll();
        Task<List<AdministratorResult>> GetBySiteFormatId(string idSiteFormat);
        /// <summary>
        /// Takes the request DTO and returns a list of EvlaVoModelError.
        /// </summary>
        Task<List<EvlaVoModelError>> GetModelError(AdministratorRequest sizeDTO);
    }
}
