/*
 * Role lookup service outside IService that returns RoleDTO lists or single roles.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Biding.Database.DTO;

namespace Biding.Database.Service
{
    public interface IRoleService
    {
        Task<List<RoleDTO>> GetByUserId(string idUser);

        Task<List<RoleDTO>> GetAll();

        Task<RoleDTO> GetById(string idRole);
        /// <summary>
        /// Answers with a bool for a user id and role id pair.
        /// </summary>
        Task<bool> UserHaveRole(string idUser, string idRole );
    }
}
