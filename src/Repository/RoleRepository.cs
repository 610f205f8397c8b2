/*
 * Role repository backed by ASP.NET Core Identity instead of the generic base: roles are read
 * through RoleManager.Roles and created or deleted through RoleManager, while user membership
 * comes from UserManager. Saving a role through the interface is rejected, and a role is deleted
 * only when no user holds it.
 */
using Biding.Database.Models;
using Biding.Database.ApplicationException;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;

using System.Linq;
using System.Threading.Tasks;
namespace Biding.Database.Repository
{
    public class RoleRepository : IRoleRepository
    {

        private readonly RoleManager<Role> RoleManager;
        private readonly UserManager<User> UserManager;

        public RoleRepository(RoleManager<Role> roleManager, UserManager<User> userManager)
        {
            RoleManager = roleManager;
            UserManager = userManager;
        }

        /// <summary>
        /// Create new role
        /// </summary>
        public async Task<IdentityResult> Create(string roleName)
        {
            Role role = new Role()
            {
                Name = roleName
            };

            // The IdentityResult is returned as is, so callers must check Succeeded; validation
            // failures come back in the result rather than as exceptions.
            return await RoleManager.CreateAsync(role);
        }

        /// <summary>
        /// Get User Role By Id
        /// </summary>
        public async Task<List<Role>> GetByUserId(string idUser)
        {
            User user = await UserManager.FindByIdAsync(idUser);
            // Returns null for an unknown user, and otherwise a list of the Role objects whose
            // names RoleManager can resolve, skipping any name it cannot find.
            List<Role> userRoles = null;

            if (user != null)
            {
                var roles = (await UserManager.GetRolesAsync(user))?.ToList();
                if (roles != null)
                {
                    userRoles = new List<Role>();

                    foreach (string roleItem in roles)
                    {
                        Role role = await RoleManager.FindByNameAsync(roleItem);
                        if (role != null)
                        {
                            userRoles.Add(role);
                        }
                    }
                }
                return userRoles;
            }
            return null;
        }

        /// <summary>
        /// Cant update role, you can update if you want with .net identity library 
        /// </summary>
        /// <exception cref="System.NotSupportedException"></exception>
        Task<Role> IRoleRepository.Save(Role entity)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Delete Role by Id
        /// </summary>
        public async Task Delete(string id)
        {
            Role role = await this.GetById(id);
            if (role != null)
            {
                // Membership is looked up by the role's name, not its Id.
                List<User> usersRoleExist = (await UserManager.GetUsersInRoleAsync(role.Name))?.ToList();
                if (usersRoleExist == null || (!usersRoleExist.Any()))
                {
                    // Deletion is skipped when the role is missing or still assigned to a user,
                    // and the result of DeleteAsync is discarded, so the caller gets no signal
                    // either way.
                    await RoleManager.DeleteAsync(role);
                }
            }
        }

        /// <summary>
        /// Get All Roles
        /// </summary>
        public async Task<List<Role>> GetAll()
        {
            return await RoleManager.Roles?.ToListAsync();
        }

        /// <summary>
        /// Get Role by Id
        /// </summary>
        public async Task<Role> GetById(string id)
        {
            return await RoleManager.Roles.Where(r => r.Id == id)?.FirstOrDefaultAsync();
        }

        /// <summary>
        /// Check if Role exist
        /// </summary>
        public async Task<bool> Exist(string id)
        {
            // True means a role with this Id was fetched; the whole role is loaded just to test it
            // against null.
            if (await RoleManager.Roles.Where(r => r.Id == id)?.FirstOrDefaultAsync() != null)
                return true;
            return false;
        }
    }
}
