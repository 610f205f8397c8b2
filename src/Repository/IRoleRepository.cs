/*
 * Declares role operations apart from IRepository: Create reports its outcome through ASP.NET Core
 * Identity's IdentityResult, and Exist is asynchronous here. It does not extend IDisposable.
 */
using Biding.Database.Models;
using Microsoft.AspNetCore.Identity;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IRoleRepository
    {
        Task<IdentityResult> Create(string roleName);
        Task<Role> Save(Role entity);
        Task Delete(string id);
        Task<List<Role>> GetAll();
        Task<Role> GetById(string id);
        Task<bool> Exist(string id);

        Task<List<Role>> GetByUserId(string idUser);
    }
}
