/*
 * Extends the generic repository with InitParameter, which returns a single Parameter.
 */
using Biding.Database.Models;
using System;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IParameterRepository : IRepository<Parameter>, IDisposable
    {
        Task<Parameter> InitParameter();
    }
}
