/*
 * Administrator service for sellers.json seller entries on the CRUD contract. It adds one filtered
 * list query.
 */
using Biding.Database.DTO;

using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using Request=Biding.Database.DTO.SellersSellerJSONDTO.Request.Administrator;
using Result=Biding.Database.DTO.SellersSellerJSONDTO.Result.Administrator;

namespace Biding.Database.Service
{
    public interface ISellersSellerJSONService: IService<Request,Result>
    {

        /// <summary>
        /// Takes the model-level SellersSellerJSONFilter.
        /// </summary>
        Task<List<Result>> GetByFilter(SellersSellerJSONFilter filter);
    }
}
