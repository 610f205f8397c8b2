/*
 * Declares asynchronous CRUD on sellers.json records. AdministratorRequest and AdministratorResult
 * alias the nested Administrator types of SellerJSONDTO, and Delete takes only a string id and
 * returns no value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AdministratorRequest = Biding.Database.DTO.SellerJSONDTO.Request.Administrator;
using AdministratorResult = Biding.Database.DTO.SellerJSONDTO.Result.Administrator;

namespace Biding.Database.Service
{
    /// <summary>
    /// Administrator CRUD for sellers.json records.
    /// </summary>
    public interface ISellerJSONService
    {
        Task<AdministratorResult> Create(AdministratorRequest sellerJSONDTO);
        Task<AdministratorResult> Update(AdministratorRequest sellerJSONDTO);
        Task Delete(string id);
        Task<AdministratorResult> Get(string id);
        Task<List<AdministratorResult>> GetAll();
    }
}
