/*
 * Administrator publisher service on the CRUD contract. It adds a single-result company lookup and
 * a list lookup by name.
 */
using Biding.Database.DTO;
using static Biding.Database.DTO.PublisherDTO.Request;
using Biding.Database.Models;
using System.Collections.Generic;
using Request=Biding.Database.DTO.PublisherDTO.Request.Administrator;
using Result=Biding.Database.DTO.PublisherDTO.Result.Administrator;
using System.Threading.Tasks;


namespace Biding.Database.Service
{
    public interface IPublisherService : IService<Request,Result>
    {
        Task<Result> GetByCompanyId(string companyId);
        /// <summary>
        /// Returns a list, so a name may match several publishers.
        /// </summary>
        Task<List<Result>> GetByName(string name);

    }
}
