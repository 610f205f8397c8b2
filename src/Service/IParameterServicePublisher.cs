/*
 * Declares two lookups, one parameter by id or all of them, each returned in the publisher form
 * nested under ParameterDTO.Result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Result = Biding.Database.DTO.ParameterDTO.Result;

namespace Biding.Database.Service
{
    /// <summary>
    /// Read-only publisher view of parameters.
    /// </summary>
    public interface IParameterServicePublisher
    {
        Task<Result.Publisher> Get(string id);
        Task<List<Result.Publisher>> GetAll();
    }
}
