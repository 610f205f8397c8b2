/*
 * Declares asynchronous CRUD on parameters. Request and Result alias the nested types of
 * ParameterDTO, and Delete takes only a string id and returns no value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Request = Biding.Database.DTO.ParameterDTO.Request;
using Result = Biding.Database.DTO.ParameterDTO.Result;

namespace Biding.Database.Service
{
    /// <summary>
    /// Administrator CRUD for parameters.
    /// </summary>
    public interface IParameterService
    {
        Task<Result.Administrator> Create(Request.Administrator parameterDTO);
        Task<Result.Administrator> Update(Request.Administrator parameterDTO);
        Task Delete(string id);
        Task<Result.Administrator> Get(string id);
        Task<List<Result.Administrator>> GetAll();
    }
}
