/*
 * Declares asynchronous CRUD on seller identifier records. Request and Result alias the nested
 * types of IdentifierSellerJSONDTO, so the Administrator types are reached through them, and
 * Delete takes a string id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Request = Biding.Database.DTO.IdentifierSellerJSONDTO.Request;
using Result = Biding.Database.DTO.IdentifierSellerJSONDTO.Result;

namespace Biding.Database.Service
{
    /// <summary>
    /// Administrator CRUD for seller identifier records.
    /// </summary>
    public interface IIdentifierSellerJSONService
    {
        Task<Result.Administrator> Create(Request.Administrator identifierSellerJSONDTO);
        Task<Result.Administrator> Update(Request.Administrator identifierSellerJSONDTO);
        Task Delete(string id);
        Task<Result.Administrator> Get(string id);
        Task<List<Result.Administrator>> GetAll();
    }
}
