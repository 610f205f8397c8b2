/*
 * Manages application users on top of ASP.NET Core Identity. It covers account creation, updates,
 * password changes and resets, role membership, email changes and the issuing of signed JWTs. Most
 * operations go through UserManager and RoleManager, while queries that join users with roles or
 * companies open a short-lived BidingContext from the factory. Issuing a token is a fixed
 * sequence: GenerateUserToken builds and signs the token, then UpdateCurrentToken blacklists the
 * previous one, stores the new token and expiry on the user, and purges expired blacklist entries.
 * Bad input throws CommonException with an ErrorCodes value, and Identity failures are joined into
 * one IDENTITY_ERROR message.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Models.Constants;
using Biding.Database.Repository;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Create and ChangeEmail keep UserName equal to Email. This is why ValidateUser and
    /// GetByUsername, which search by user name, find a user from an email address.
    /// </summary>
    public class UserRepository : IUserRepository
    {
        /// <summary>
        /// Identity's user store, used for nearly every read and write on single users, passwords
        /// and role membership.
        /// </summary>
        private UserManager<User> UserManager { get; set; }
        /// <summary>
        /// Used only by SetRole, to find a role by id, and by DeleteRole, to check a role name
        /// exists.
        /// </summary>
        private RoleManager<Role> RoleManager { get; set; }
        /// <summary>
        /// Used only by DeleteUserRole, to check a role id and load the role before removing it by
        /// name.
        /// </summary>
        private readonly IRoleRepository RoleRepository;
        /// <summary>
        /// Used only by UpdateCurrentToken, to move the previous token to the blacklist and purge
        /// expired entries.
        /// </summary>
        private readonly IBlacklistTokenRepository BlacklistTokenRepository;
        /// <summary>
        /// Queries with joins (GetByFilter and the commercial/administrator lookups) create their
        /// own context per call and dispose it when the method returns.
        /// </summary>
        private readonly IDbContextFactory<BidingContext> ContextFactory;

        public UserRepository(UserManager<User> userManager, RoleManager<Role> roleManager, IRoleRepository roleRepository, IBlacklistTokenRepository blacklistTokenRepository, IDbContextFactory<BidingContext> contextFactory)
        {
            this.UserManager = userManager;
            this.RoleManager = roleManager;
            this.RoleRepository = roleRepository;
            this.ContextFactory = contextFactory;
            this.BlacklistTokenRepository = blacklistTokenRepository;
        }

        /// <summary>
        /// Crée un compte utilisateur, ajoute un mot de passe et retourne l'utilisateur crée 
        /// </summary>
        /// <param name="user"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public async Task<User> Create(User user, string password)
        {
            if (user == null)
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            if (string.IsNullOrEmpty(user.Email))
            {
                throw new CommonException(ErrorCodes.EMPTY_USER_MAIL);
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new CommonException(ErrorCodes.EMPTY_USER_PASSWORD);
            }

            // The account name is forced to the email, so a caller-supplied UserName is
            // overwritten.
            user.UserName = user.Email;

            // Identity hashes the password and runs its user and password validators. A duplicate
            // name or a weak password comes back as a failed result here, not as an exception.
            IdentityResult createUserResult = await UserManager.CreateAsync(user, password);

            if (createUserResult.Succeeded)
            {
                // Reloads by email so the caller gets the stored user, including values filled in
                // by Identity such as the generated Id.
                return await GetByUserMail(user.Email);
            }
            else
            {
                // Each Identity error becomes one line "Code - Description". Two errors give two
                // lines in the single IDENTITY_ERROR exception.
                string errorsDescriptions = "";
                foreach (IdentityError error in createUserResult.Errors)
                {
                    errorsDescriptions = errorsDescriptions + error.Code + " - " + error.Description + Environment.NewLine;
                }

                throw new CommonException(ErrorCodes.IDENTITY_ERROR(errorsDescriptions));
            }
        }

        /// <summary>
        /// Retourne l'utilisateur en fonction de son email
        /// </summary>
        /// <param name="mail"></param>
        /// <returns></returns>
        public async Task<User> GetByUserMail(string mail)
        {
            if (string.IsNullOrEmpty(mail))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            // Returns null when no user has this address; only an empty argument throws.
            User result = await UserManager.FindByEmailAsync(mail);

            return result;
        }

        public async Task<List<User>> GetByFilter(UserFilter filter)
        {
            // ToListAsync at the end runs the query while the context is still alive, so the
            // returned list is fully loaded before disposal.
            using var context = ContextFactory.CreateDbContext();

            // Starts from all users. Each filter below narrows the query, and filters given
            // together combine as AND. A null filter or empty lists return every user.
            IQueryable<User> usersQuery = context.Users.Select(u => u);

            if (filter != null)
            {
                if (filter.Mails != null && filter.Mails.Count > 0)
                {
                    // Contains on the list becomes an IN condition on Email in the generated SQL.
                    usersQuery = usersQuery.Where(r => filter.Mails.Contains(r.Email));
                }

                if (filter.IdCompanies != null && filter.IdCompanies.Count > 0)
                {
                    // Keeps users linked to any of the listed companies. A user in companies 1 and
                    // 2 with IdCompanies [1, 2] yields two joined rows here.
                    usersQuery = usersQuery.Join(context.UserCompanies, u => u.Id, uc => uc.IdUser, (u, uc) => new { u, uc }).Where(r => filter.IdCompanies.Contains(r.uc.IdCompany)).Select(r => r.u);
                }
            }

            // Distinct collapses the duplicate rows produced by the company join, so that user
            // appears once.
            return await usersQuery.Select(r => r).Distinct().ToListAsync();
        }

        public async Task<List<User>> GetCommercialsAndAdministrators()
        {
            using var context = ContextFactory.CreateDbContext();

            // Every role row joined yields a row, so Distinct brings a user with both roles back
            // to a single row.
            return await context.Users
                .Join(context.UserRoles, u => u.Id, ur => ur.UserId, (u, ur) => new { u, ur })
                .Join(context.Roles, ur => ur.ur.RoleId, r => r.Id, (ur, r) => new { ur, r })
                .Where(ap => ap.r.Name == RoleConstants.Commercial || ap.r.Name == RoleConstants.Administrator)
                .Select(ap => ap.ur.u).Distinct().ToListAsync();
        }
        
        /// <summary>
        /// Returns users holding the Commercial or Administrator role who share a company with the
        /// user identified by commercialUserId. The given user is included if they hold one of
        /// those roles.
        /// </summary>
        public async Task<List<User>> GetCommercialsAndAdministratorsByCommercialUserId(string commercialUserId)
        {
            using var context = ContextFactory.CreateDbContext();

            return await context.Users
                .Join(context.UserRoles, u => u.Id, ur => ur.UserId, (u, ur) => new { u, ur })
                .Join(context.Roles, ur => ur.ur.RoleId, r => r.Id, (ur, r) => new { ur, r })
                .Where(ap => ap.r.Name == RoleConstants.Commercial || ap.r.Name == RoleConstants.Administrator)
                .Join(context.UserCompanies, ur => ur.ur.u.Id, userCompany => userCompany.IdUser, (ur, r) => new { ur, r })
                .Where(r => r.r.IdCompany == context.UserCompanies.Where(u => u.IdUser == commercialUserId).Select(x => x.IdCompany).FirstOrDefault())
                .Select(ap => ap.ur.ur.u).Distinct().ToListAsync();
        }

        /// <summary>
        /// Met à jour un utilisateur
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public async Task<User> Update(User user)
        {
            if (user == null)
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            // Loads the stored user and copies only Email, UserName and LockoutEnabled onto it.
            // Every other column keeps its stored value whatever the incoming object holds.
            User userToUpdate = await UserManager.FindByIdAsync(user.Id);

            userToUpdate.Email = user.Email;
            userToUpdate.UserName = user.UserName;
            userToUpdate.LockoutEnabled = user.LockoutEnabled;

            IdentityResult updateUserResult = await UserManager.UpdateAsync(userToUpdate);

            if (updateUserResult.Succeeded)
            {
                // Reloads by the new email, so a changed address is looked up under its updated
                // value.
                return await GetByUserMail(user.Email);
            }
            else
            {
                string errorsDescriptions = "";
                foreach (IdentityError error in updateUserResult.Errors)
                {
                    errorsDescriptions = errorsDescriptions + error.Code + " - " + error.Description + Environment.NewLine;
                }
                throw new CommonException(ErrorCodes.IDENTITY_ERROR(errorsDescriptions));
            }
        }

        /// <summary>
        /// Met à jour le mot de passe si l'ancien est correcte et retourne vrai ou faux
        /// </summary>
        /// <param name="id"></param>
        /// <param name="oldPassword"></param>
        /// <param name="newPassword"></param>
        /// <param name="newPasswordConfirmed"></param>
        /// <returns></returns>
        public async Task<bool> UpdatePassword(string id, string oldPassword, string newPassword, string newPasswordConfirmed)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);
            }
            if (string.IsNullOrEmpty(oldPassword))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }
            if (string.IsNullOrEmpty(newPassword))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }
            if (string.IsNullOrEmpty(newPasswordConfirmed))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }
            // Compared before any database access, so a mismatch throws without loading the user.
            if (newPassword != newPasswordConfirmed)
            {
                throw new CommonException(ErrorCodes.USER_NEW_PASSWORD_NOT_MATCHING);
            }

            // A missing user ends in NOT_FOUND. A wrong old password ends in
            // USER_PASSWORD_CHEK_FAILED before any change is attempted.
            User userToUpdate = await GetById(id);

            if (userToUpdate != null)
            {
                if (await UserManager.CheckPasswordAsync(userToUpdate, oldPassword))
                {
                    // Still fails and throws IDENTITY_ERROR when the new password breaks
                    // Identity's password rules, even though the old one was correct.
                    IdentityResult updateUserResult = await UserManager.ChangePasswordAsync(userToUpdate, oldPassword, newPassword);

                    if (updateUserResult.Succeeded)
                    {
                        return true;
                    }
                    else
                    {
                        string errorsDescriptions = "";
                        foreach (IdentityError error in updateUserResult.Errors)
                        {
                            errorsDescriptions = errorsDescriptions + error.Code + " - " + error.Description + Environment.NewLine;
                        }
                        throw new CommonException(ErrorCodes.IDENTITY_ERROR(errorsDescriptions));
                    }

                }
                else
                {
                    throw new CommonException(ErrorCodes.USER_PASSWORD_CHEK_FAILED);
                }
            }
            else
            {
                throw new CommonException(ErrorCodes.NOT_FOUND);
            }
        }

        /// <summary>
        /// Définit un nouveau mot de passe
        /// </summary>
        /// <param name="id"></param>
        /// <param name="newPassword"></param>
        /// <returns></returns>
        public async Task<bool> GenerateNewPassword(string id, string newPassword)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);
            }
            if (string.IsNullOrEmpty(newPassword))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            // Unlike UpdatePassword, no current password is needed. The method creates its own
            // reset token, so any caller holding the id can set a new password.
            User userToUpdate = await GetById(id);

            if (userToUpdate != null)
            {
                // A reset checks the new password before it replaces the old one, so a refused one
                // leaves the old password in place.
                IdentityResult updateUserResult = await UserManager.ResetPasswordAsync(userToUpdate, await UserManager.GeneratePasswordResetTokenAsync(userToUpdate), newPassword);

                if (updateUserResult.Succeeded)
                {
                    return true;
                }
                else
                {
                    string errorsDescriptions = "";
                    foreach (IdentityError error in updateUserResult.Errors)
                    {
                        errorsDescriptions = errorsDescriptions + error.Code + " - " + error.Description + Environment.NewLine;
                    }
                    throw new CommonException(ErrorCodes.IDENTITY_ERROR(errorsDescriptions));
                }

            }
            else
            {
                throw new CommonException(ErrorCodes.NOT_FOUND);
            }
        }

        /// <summary>
        /// Récupère un utilisateur par son id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<User> GetById(string id)
        {
            // Returns null when the id is unknown. Callers such as UpdatePassword and SetRole turn
            // that null into NOT_FOUND.
            return await UserManager.FindByIdAsync(id);
        }

        /// <summary>
        /// Récupère un utilisateur par son nom d'utilisateur
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public async Task<User> GetByUsername(string username)
        {
            // Same lookup ValidateUser uses. Since user names equal emails after Create, an email
            // address works here.
            return UserManager.FindByNameAsync(username).Result;
        }

        /// <summary>
        /// Génère un token valide pour un utilisateur
        /// </summary>
        /// <param name="applicationUser"></param>
        /// <returns></returns>
        public async Task<string> GenerateUserToken(User applicationUser)
        {
            // The token carries the user id twice (the name-identifier claim and a plain "id"
            // claim), plus the user name. It is signed with HMAC-SHA512 over the ASCII bytes of
            // the literal key.
            var tokenHandler = new JwtSecurityTokenHandler();
            var key = Encoding.ASCII.GetBytes("<JWT_SECRET_PLACEHOLDER_AT_LEAST_64_CHARACTERS_LONG_FOR_HMAC_SHA512>");
            // Expiry is one day after issue, in UTC. The same Expires value is passed to
            // UpdateCurrentToken, so the stored expiry matches the token's own.
            var tokenDescriptor = new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(new[]
                {
                     new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier", applicationUser.Id.ToString()),
                     new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", applicationUser.UserName),
                     new Claim("id", applicationUser.Id)
                }),
                Expires = DateTime.UtcNow.AddDays(1),
                SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(key), SecurityAlgorithms.HmacSha512Signature)
            };

            // Role claims use the standard role claim type, so ASP.NET Core role checks read them.
            // Roles are read at issue time, so later role changes take effect only with a new
            // token.
            foreach (var role in await UserManager.GetRolesAsync(applicationUser))
            {
                tokenDescriptor.Subject.AddClaim(new Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", role));
            }

            var token = tokenHandler.CreateToken(tokenDescriptor);

            // WriteToken serialises the signed token into the compact header.payload.signature
            // string returned to the caller.
            string tokenString = tokenHandler.WriteToken(token);

            if (!string.IsNullOrEmpty(tokenString) && applicationUser != null)
            {
                // Storing the token makes it the user's single current token and pushes the
                // previous one to the blacklist.
                await UpdateCurrentToken(applicationUser, tokenString, tokenDescriptor.Expires);
            }
            else
            {
                throw new Exception("Erreur méthode GenerateToken, classe ApplicationUserRepository, le token généré est vide");
            }

            return tokenString;
        }

        /// <summary>
        /// Met à jour le token actuel d'un utilisateur
        /// </summary>
        /// <param name="applicationUser"></param>
        /// <param name="token"></param>
        /// <param name="expires"></param>
        /// <returns></returns>
        public async Task UpdateCurrentToken(User applicationUser, string token, DateTime? expires)
        {
            // Runs while the stored user still holds the previous CurrentToken, before the new
            // value below replaces it.
            await this.BlacklistTokenRepository.ApplicationUserCurrentTokenToBlacklist(applicationUser);

            // Reloaded by id so the update applies to Identity's copy of the user, not to the
            // object the caller passed in.
            User userToUpdate = await UserManager.FindByIdAsync(applicationUser.Id);
            userToUpdate.CurrentToken = token;
            userToUpdate.CurrentTokenExpires = expires;

            // Stored on the user as Identity loads it; Update would copy only Email, UserName and
            // LockoutEnabled onto a freshly loaded user.
            User updateResult = (await UserManager.UpdateAsync(userToUpdate)).Succeeded ? userToUpdate : null;

            //supprimer les tokens expirés
            await this.BlacklistTokenRepository.DeleteOutOfDateTokensByApplicationUserId(applicationUser.Id);

            // The throw comes after the purge, so expired tokens are removed even when storing the
            // new token failed.
            if (updateResult == null)
            {
                throw new CriticalException(ErrorCodes.CURRENT_USER_TOKENT_UPDATE_FAILED);
            }
        }

        /// <summary>
        /// Vérifier un nom d'utilisateur et un mot de passe et retourne l'utilisateur
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public async Task<User> ValidateUser(string username, string password)
        {
            // Only the password is checked for emptiness. An unknown user name simply yields null
            // below.
            if (string.IsNullOrEmpty(password))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            // Lookup is by user name, which Create sets to the email, so callers log in with the
            // address.
            User user = await UserManager.FindByNameAsync(username);

            if (user != null)
            {
                // A locked-out user is refused, and each failure counts towards the lockout, as
                // Identity's sign-in does. Any result other than Failed counts as valid, including
                // SuccessRehashNeeded, and clears the failure count.
                if (await UserManager.IsLockedOutAsync(user))
                {
                    return null;
                }
                // Verifies the password directly against the stored hash, without going through a
                // sign-in manager.
                if (UserManager.PasswordHasher.VerifyHashedPassword(user, user.PasswordHash, password) == PasswordVerificationResult.Failed)
                {
                    if (await UserManager.GetLockoutEnabledAsync(user))
                    {
                        await UserManager.AccessFailedAsync(user);
                    }
                    return null;
                }
                // Reached for Success and SuccessRehashNeeded. The stored hash is not rehashed
                // here.
                await UserManager.ResetAccessFailedCountAsync(user);
                return user;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Associer un role à un utilisateur
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idRole"></param>
        /// <returns></returns>
        public async Task<bool> SetRole(string idUser, string idRole)
        {
            if (string.IsNullOrEmpty(idUser))
            {
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);
            }
            if (string.IsNullOrEmpty(idRole))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            // The role is looked up by id, but membership is added by role name, which is what
            // AddToRoleAsync takes.
            Role role = await RoleManager.FindByIdAsync(idRole);
            if (role != null)
            {
                User user = await GetById(idUser);
                if (user != null)
                {
                    // Returns false rather than throwing when Identity refuses, for example when
                    // the user already has this role.
                    IdentityResult result = await UserManager.AddToRoleAsync(user, role.Name);
                    return result.Succeeded;
                }
                else
                {
                    throw new CommonException(ErrorCodes.NOT_FOUND);
                }
            }
            else
            {
                throw new CommonException(ErrorCodes.NOT_FOUND);
            }
        }

        /// <summary>
        /// supprime un role pour un utilisateur
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        public async Task<bool> DeleteRole(string userId, string role)
        {
            // Unlike SetRole, this takes a role name rather than an id. The not-found cases throw
            // CriticalException instead of CommonException.
            if (string.IsNullOrEmpty(userId))
            {
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);
            }

            if (string.IsNullOrEmpty(role))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            if (await RoleManager.RoleExistsAsync(role))
            {
                User user = await GetById(userId);
                if (user != null)
                {
                    // False when Identity refuses, for example when the user does not have the
                    // role.
                    IdentityResult result = await UserManager.RemoveFromRoleAsync(user, role);
                    return result.Succeeded;
                }
                else
                {
                    throw new CriticalException(ErrorCodes.NOT_FOUND);
                }
            }
            else
            {
                throw new CriticalException(ErrorCodes.NOT_FOUND);
            }
        }

        /// <summary>
        /// Retourne la liste des utilisateurs
        /// </summary>
        /// <returns></returns>
        public async Task<List<User>> GetAll()
        {
            // Loads every user row in one query, with no paging.
            return await UserManager.Users?.ToListAsync();
        }

        /// <summary>
        /// Retourne la liste des roles
        /// </summary>
        /// <returns></returns>
        public async Task<List<string>> GetUserRoles(User user)
        {
            if (user == null)
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            // Returns role names, not role ids.
            return (await UserManager.GetRolesAsync(user))?.ToList();
        }

        /// <summary>
        /// Génère un mot de passe aléatoire valide (majuscule minuscule, chiffre, caractère spécial, longueur et caractère unique valides)
        /// </summary>
        /// <returns></returns>
        public string GeneratePassword()
        {
            // Uses the password rules configured for Identity, so generated passwords pass the
            // same validators as ChangePasswordAsync and ResetPasswordAsync. The fallback below
            // applies only when no options object is present.
            var options = UserManager.Options.Password;
            
            if (options == null)
            {
                options = new PasswordOptions
                {
                    RequiredLength = 20,
                    RequiredUniqueChars = 4,
                    RequireDigit = true,
                    RequireLowercase = true,
                    RequireNonAlphanumeric = true,
                    RequireUppercase = true
                };
            }

            // Four character sets: 25 uppercase letters, 25 lowercase letters, 10 digits and 6
            // symbols. Every generated character comes from one of them.
            string[] randomChars = new[] {
                "ABCDEFGHJKLMNOPQRSTUVWXYZ",
                "abcdefghijkmnopqrstuvwxyz",
                "0123456789",
                "!@$?_-"
            };
            List<char> chars = new List<char>();

            // Each required class adds one character at a random position, drawn with the
            // cryptographic RandomNumberGenerator. With all four required, the list holds 4
            // characters before the loop.
            if (options.RequireUppercase)
            {
                chars.Insert(RandomNumberGenerator.GetInt32(0, chars.Count + 1),
                    randomChars[0][RandomNumberGenerator.GetInt32(0, randomChars[0].Length)]);
            }
            if (options.RequireLowercase)
            {
                chars.Insert(RandomNumberGenerator.GetInt32(0, chars.Count + 1),
                    randomChars[1][RandomNumberGenerator.GetInt32(0, randomChars[1].Length)]);
            }
            if (options.RequireDigit)
            {
                chars.Insert(RandomNumberGenerator.GetInt32(0, chars.Count + 1),
                    randomChars[2][RandomNumberGenerator.GetInt32(0, randomChars[2].Length)]);
            }
            if (options.RequireNonAlphanumeric)
            {
                chars.Insert(RandomNumberGenerator.GetInt32(0, chars.Count + 1),
                    randomChars[3][RandomNumberGenerator.GetInt32(0, randomChars[3].Length)]);
            }

            // The counter i starts at the current length and grows with each insert, so it always
            // equals chars.Count. The loop runs until the length reaches RequiredLength and the
            // distinct count reaches RequiredUniqueChars. With the fallback of 20 and 4, it adds
            // 16 characters, more only if fewer than 4 distinct ones appear.
            for (int i = chars.Count; i < options.RequiredLength || chars.Distinct().Count() < options.RequiredUniqueChars; i++)
            {
                // A set is chosen first, each with chance 1/4, then a character inside it. Any
                // single symbol (1/4 × 1/6) is therefore more likely than any single letter (1/4 ×
                // 1/25).
                string rcs = randomChars[RandomNumberGenerator.GetInt32(0, randomChars.Length)];
                chars.Insert(RandomNumberGenerator.GetInt32(0, chars.Count + 1), rcs[RandomNumberGenerator.GetInt32(0, rcs.Length)]);
            }

            return new string(chars.ToArray());
        }

        /// <summary>
        /// Supprime un utilisateur par son identifiant
        /// </summary>
        /// <param name="id"></param>
        public async Task Delete(string id)
        {
            // Returns without error when no user has this id.
            User user = await GetById(id);
            if (user != null)
            {
                await UserManager.DeleteAsync(user);
            }
        }

        public async Task<bool> Exist(string idUser)
        {
            // Loads the full user only to test for null. A null or unknown id gives false.
            User user = await UserManager.FindByIdAsync(idUser);

            if (user != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Supprime un role pour un utilisateur par l'id de l'utilisateur et du role
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idRole"></param>
        /// <returns></returns>
        /// <exception cref="CommonException"></exception>
        public async Task<User> DeleteUserRole(string idUser, string idRole)
        {
            // Either id empty gives ID_IS_EMPTY. An unknown user or role gives NOT_FOUND. A
            // refused removal returns null instead of throwing.
            if (string.IsNullOrEmpty(idUser) || string.IsNullOrEmpty(idRole))
            {
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);
            }

            bool existUser = await Exist(idUser);
            if (!existUser)
            {
                throw new CommonException(ErrorCodes.NOT_FOUND);
            }

            bool existRole = await RoleRepository.Exist(idRole);
            if (!existRole)
            {
                throw new CommonException(ErrorCodes.NOT_FOUND);
            }

            // Loads the user again after Exist confirmed it, this time to pass the entity to
            // Identity.
            User user = await GetById(idUser);
            if (user != null)
            {
                Role role = await RoleRepository.GetById(idRole);
                if (role != null)
                {
                    // Removal is by role name, as RemoveFromRoleAsync expects, after resolving the
                    // id through RoleRepository.
                    var result = await UserManager.RemoveFromRoleAsync(user, role.Name);
                    if (result.Succeeded)
                    {
                        return user;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Modifie l'émail associé à l'utilsateur
        /// </summary>
        /// <param name="user"></param>
        /// <param name="newMail"></param>
        /// <returns></returns>
        public async Task<User> ChangeEmail(User user, string newMail)
        {
            // The user name is set before the email, keeping the user-name-equals-email rule. The
            // user name is the step that refuses an address already in use, so a refused change
            // leaves both as they were and null is returned.
            var usernameResult = await UserManager.SetUserNameAsync(user, newMail);
            if (usernameResult.Succeeded)
            {
                // Reached only when the new name was accepted. If this step fails, the user name
                // is already changed and null is still returned.
                var emailResult = await UserManager.SetEmailAsync(user, newMail);
                if (emailResult.Succeeded)
                {
                    return user;
                }
            }

            return null;
        }

        /// <summary>
        /// Génère un token de validation pour réinitialiser le mot de passe d'un utilisateur
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public async Task<string> GeneratePasswordResetTokenAsync(User user)
        {
            // Produces a token from Identity's configured reset-token provider, which
            // ResetPasswordAsync accepts for this user.
            var code = await UserManager.GeneratePasswordResetTokenAsync(user);

            return code;
        }
    }
}
