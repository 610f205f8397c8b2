/*
 * Declares administrator operations on users. It covers creation from RegisterUserDTO, lookups by
 * id, mail and UserFilter, and password, role and token handling. Results are the nested
 * Administrator type of UserDTO.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Administrator service for users, roles, passwords and tokens.
    /// </summary>
    public interface IUserService
    {
        Task<UserDTO.Result.Administrator> Create(RegisterUserDTO registerUserDTO);
        Task<List<UserDTO.Result.Administrator>> GetCommercialsAndAdministrators();
        Task<UserDTO.Result.Administrator> GetByUserMail(string mail);
        Task<List<UserDTO.Result.Administrator>> GetByFilter(UserFilter filter);
        Task<UserDTO.Result.Administrator> Update(UserDTO.Request.Administrator userDTO);
        /// <summary>
        /// Takes the user id, the old password and the new password twice, and returns a bool.
        /// </summary>
        Task<bool> UpdatePassword(string id, string oldPassword, string newPassword, string newPasswordConfirmed);
        Task<bool> GenerateNewPassword(string id, string newPassword);
        Task<UserDTO.Result.Administrator> GetById(string id);
        Task<string> GenerateUserToken(string idUser);
        /// <summary>
        /// Takes a username and a password and returns a user result.
        /// </summary>
        Task<UserDTO.Result.Administrator> ValidateUser(string username, string password);
        Task<bool> SetRole(string idUser, string idRole);
        Task<bool> DeleteRole(string userId, string role);
        Task<List<UserDTO.Result.Administrator>> GetAll();
        /// <summary>
        /// GeneratePassword is the only synchronous member, and it returns a string.
        /// </summary>
        string GeneratePassword();
        Task Delete(string id);
        Task<UserDTO.Result.Administrator> DeleteUserRole(string idUser, string idRole);
        Task<UserDTO.Result.Administrator> SaveEmail(UserDTO.Request.Administrator userDTO);
        Task ForgotPassword(ForgotPasswordDTO forgotPasswordDto);
    }
}
