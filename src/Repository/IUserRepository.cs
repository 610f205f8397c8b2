/*
 * Declares user operations over ASP.NET Identity users: creation with a password, lookups by id,
 * mail, name, filter and role group, password change and generation, token handling, role
 * assignment and removal, and deletion. Every member except GeneratePassword is asynchronous.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Users, their passwords, tokens and roles, through ASP.NET Identity.
    /// </summary>
    public interface IUserRepository
    {
        Task<User> Create(User user, string password);
        Task<User> GetByUserMail(string mail);
        Task<List<User>> GetByFilter(UserFilter filter);
        Task<List<User>> GetCommercialsAndAdministrators();
        Task<List<User>> GetCommercialsAndAdministratorsByCommercialUserId(string commercialUserId);
        Task<User> Update(User user);
        /// <summary>
        /// Takes the new password together with its confirmation. GenerateNewPassword below takes
        /// no old password.
        /// </summary>
        Task<bool> UpdatePassword(string id, string oldPassword, string newPassword, string newPasswordConfirmed);
        Task<bool> GenerateNewPassword(string id, string newPassword);
        Task<User> GetById(string id);
        Task<User> GetByUsername(string username);
        Task<string> GenerateUserToken(User applicationUser);
        /// <summary>
        /// The expiry is nullable, matching the CurrentToken and CurrentTokenExpires pair carried
        /// by the administrator user views.
        /// </summary>
        Task UpdateCurrentToken(User applicationUser, string token, DateTime? expires);
        Task<User> ValidateUser(string username, string password);
        Task<bool> SetRole(string idUser, string idRole);
        Task<bool> DeleteRole(string userId, string role);
        Task<List<User>> GetAll();
        Task<List<string>> GetUserRoles(User user);
        string GeneratePassword();
        Task Delete(string id);
        Task<bool> Exist(string idUser);
        Task<User> DeleteUserRole(string idUser, string idRole);
        Task<User> ChangeEmail(User user, string newMail);
        Task<string> GeneratePasswordResetTokenAsync(User user);
    }
}
