/*
 * Declares commercial operations on users, mirroring the administrator service. Results are named
 * Administrator and requests AdministratorRequest, an alias for UserDTO.Request.Administrator.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using AdministratorRequest = Biding.Database.DTO.UserDTO.Request.Administrator;
using static Biding.Database.DTO.UserDTO.Result;

namespace Biding.Database.Service
{
    /// <summary>
    /// Commercial service for users, roles, passwords and tokens.
    /// </summary>
    public interface IUserServiceCommercial
    {
        /// <summary>
        /// Takes the current user's id, where the administrator service's counterpart takes no
        /// argument. It also has no Create method.
        /// </summary>
        Task<List<Administrator>> GetCommercialsAndAdministratorsByCommercialUserId(string currentUserId);
        Task<Administrator> GetByUserMail(string mail);
        Task<List<Administrator>> GetByFilter(UserFilter filter);
        Task<Administrator> Update(AdministratorRequest userDTO);
        /// <summary>
        /// Takes the user id, the old password and the new password twice, and returns a bool.
        /// </summary>
        Task<bool> UpdatePassword(string id, string oldPassword, string newPassword, string newPasswordConfirmed);
        Task<bool> GenerateNewPassword(string id, string newPassword);
        Task<Administrator> GetById(string id);
        Task<string> GenerateUserToken(string idUser);
        Task<Administrator> ValidateUser(string username, string password);
        Task<bool> SetRole(string idUser, string idRole);
        Task<bool> DeleteRole(string userId, string role);
        Task<List<Administrator>> GetAll();
        /// <summary>
        /// GeneratePassword is the only synchronous member, and it returns a string.
        /// </summary>
        string GeneratePassword();
        Task Delete(string id);
        Task<Administrator> DeleteUserRole(string idUser, string idRole);
        Task<Administrator> SaveEmail(AdministratorRequest userDTO);
        Task ForgotPassword(ForgotPasswordDTO forgotPasswordDto);
    }
}
