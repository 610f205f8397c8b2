/*
 * Puts a validation layer over the user repository. Each public method checks its arguments,
 * throws a ServiceException or CommonException with an error code and, for ServiceException, an
 * HTTP status, calls the matching repository method, and maps the returned User models to
 * administrator result DTOs through AutoMapper. Two methods do more than that. GenerateUserToken
 * builds a signed JWT from the user's identity and roles and stores it through the repository.
 * ForgotPassword gets a reset token from the repository and emails a callback link over SMTP.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using System.Collections.Generic;
using Biding.Database.Repository;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using AutoMapper;
using Biding.Database.Models;
using System.Linq;
using System;
using System.Net.Mail;
using System.Net;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class UserService : IUserService
    {
        /// <summary>
        /// The repository is the only source and store of user data here. Every method except the
        /// private converter goes through it.
        /// </summary>
        private IUserRepository UserRepository { get; }
        /// <summary>
        /// AutoMapper converts request DTOs to User models in Update, and User models or lists of
        /// them to UserDTO.Result.Administrator everywhere else.
        /// </summary>
        private readonly IMapper Mapper;

        public UserService(IUserRepository userRepository, IMapper mapper)
        {
            this.UserRepository = userRepository;
            this.Mapper = mapper;
        }

        /// <summary>
        /// Copies only the email into a new User. The password is not set here; Create passes it to
        /// the repository separately. No await runs inside, so the task is already complete when it
        /// returns.
        /// </summary>
        private async Task<Biding.Database.Models.User> RegisterUserDTOToUser(RegisterUserDTO registerUserDTO)
        {
            if (registerUserDTO == null)
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);

            Biding.Database.Models.User user = new Biding.Database.Models.User()
            {
                Email = registerUserDTO.Email,
            };

            return user;
        }
        /// <summary>
        /// The user name is set to the email before the repository creates the account, so the two
        /// start out equal. The raw password goes to the repository alongside the model.
        /// </summary>
        public async Task<UserDTO.Result.Administrator> Create(RegisterUserDTO registerUserDTO)
        {
            if (registerUserDTO == null)
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
                    
            Biding.Database.Models.User user = await RegisterUserDTOToUser(registerUserDTO);
            if (user != null)
            {
                user.UserName = user.Email;
                user = await this.UserRepository.Create(user, registerUserDTO.Password);
                return this.Mapper.Map<UserDTO.Result.Administrator>(user);
            }
            else
            {
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.CREATE_USER_FAILED, StatusCodes.Status500InternalServerError);
            }
        }

        public async Task<List<UserDTO.Result.Administrator>> GetCommercialsAndAdministrators()
        {
            // A null result becomes a 404. An empty list is not null and maps to an empty result
            // list.
            var commercials = await this.UserRepository.GetCommercialsAndAdministrators();
            if (commercials != null)
                return this.Mapper.Map<List<UserDTO.Result.Administrator>>(commercials);
            else
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
        }
        public async Task<UserDTO.Result.Administrator> GetByUserMail(string mail)
        {
            // Unlike most checks in this class, this one throws CommonException, which carries no
            // HTTP status.
            if (string.IsNullOrEmpty(mail))
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            var user = await this.UserRepository.GetByUserMail(mail);
            if (user != null)
                return this.Mapper.Map<UserDTO.Result.Administrator>(user);
            else
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
        }

        public async Task<List<UserDTO.Result.Administrator>> GetByFilter(UserFilter filter)
        {
            // The filter goes to the repository unchecked, including when it is null. The mapped
            // list is returned as is.
            var users = await UserRepository.GetByFilter(filter);
            return this.Mapper.Map<List<UserDTO.Result.Administrator>>(users);
        }

        public async Task<UserDTO.Result.Administrator> Update(UserDTO.Request.Administrator userDTO)
        {
            if (userDTO == null)
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            if (string.IsNullOrEmpty(userDTO.Id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            // The whole request DTO is mapped onto a fresh User model. The repository receives
            // that model, not one loaded from storage.
            Models.User user = Mapper.Map<Models.User>(userDTO);
            // Keeps the user name equal to the email, the same rule Create applies. The email
            // therefore doubles as the login name after each update.
            user.UserName = user.Email;
            user = await this.UserRepository.Update(user);
            // A null from the repository counts as a failed update and becomes a 500.
            if (user != null)
            {
                return Mapper.Map<UserDTO.Result.Administrator>(user);
            }
            else
            {
                throw new Biding.Database.ApplicationException.ServiceException(Biding.Database.ApplicationException.ErrorCodes.UPDATE_FAILED, StatusCodes.Status500InternalServerError);
            }

        }

        /// <summary>
        /// Update password
        /// </summary>
        /// <param name="id">User id</param>
        /// <param name="oldPassword"> Old password</param>
        /// <param name="newPassword">New password</param>
        /// <param name="newPasswordConfirmed">New password/re-write for confirmed</param>
        public async Task<bool> UpdatePassword(string id, string oldPassword, string newPassword, string newPasswordConfirmed)
        {
            // Only the two new passwords are compared here, with ordinal string equality. Checking
            // the old password is left to the repository, which still receives the confirmation
            // value too.
            if(newPassword != newPasswordConfirmed)
                throw new ServiceException(ErrorCodes.USER_NEW_PASSWORD_NOT_MATCHING, StatusCodes.Status400BadRequest);
            return await this.UserRepository.UpdatePassword(id, oldPassword, newPassword, newPasswordConfirmed);
        }

        public async Task<bool> GenerateNewPassword(string id, string newPassword)
        {
            // No argument checks are made. The repository sets the given password directly,
            // without the old one.
            return await this.UserRepository.GenerateNewPassword(id, newPassword);
        }

        public async Task<UserDTO.Result.Administrator> GetById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            // There is no not-found check here. Whatever the repository returns, including null,
            // goes straight to the mapper.
            Models.User user = await UserRepository.GetById(id);
            return Mapper.Map<UserDTO.Result.Administrator>(user);
        }

        public async Task<string> GenerateUserToken(string idUser)
        {
            if (string.IsNullOrEmpty(idUser))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            var user = await this.UserRepository.GetById(idUser);

            if (user != null)
            {

                var tokenHandler = new JwtSecurityTokenHandler();
                // The HMAC key is the ASCII bytes of an environment variable. Tokens produced here
                // verify only against a key built from the same bytes.
                var key = Encoding.ASCII.GetBytes(Environment.GetEnvironmentVariable("ADMINISTRATOR_JWT_SIGNING_KEY") ?? "JWT_SIGNING_KEY_PLACEHOLDER");
                var tokenDescriptor = new SecurityTokenDescriptor
                {
                    Subject = new ClaimsIdentity(new Claim[]
                    {
                            new Claim(ClaimTypes.NameIdentifier, user.Id.ToString()),
                            new Claim(ClaimTypes.Name, user.UserName),
                            new Claim("id", user.Id)
                    }),
                    Expires = DateTime.UtcNow.AddDays(1),
                    SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(key), SecurityAlgorithms.HmacSha512Signature)
                };

                // Roles must be added to the Subject before CreateToken runs, because the
                // descriptor is read at that point. A role added later would not appear in the
                // token.
                var roles = await this.UserRepository.GetUserRoles(user);

                foreach (var role in roles)
                {
                    // Each role becomes its own Role claim. For example, roles "Admin" and
                    // "Commercial" give two claims, and a user with no roles gets none.
                    tokenDescriptor.Subject.AddClaim(new Claim(ClaimTypes.Role, role));
                }

                var token = tokenHandler.CreateToken(tokenDescriptor);
                string tokenString = tokenHandler.WriteToken(token);

                if (!string.IsNullOrEmpty(tokenString))
                {
                    // The stored token and its expiry come from the same descriptor, so the saved
                    // expiry matches the token's own exp claim.
                    await this.UserRepository.UpdateCurrentToken(user, tokenString, tokenDescriptor.Expires);
                }
                else
                    throw new System.Exception("Erreur méthode GenerateToken, classe ApplicationUserRepository, le token généré est vide");

                return tokenString;
            }
            else
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
            }
        }

        /// <summary>
        /// Empty arguments throw, but bad credentials do not. The method returns null when the
        /// repository rejects the pair, so callers must test for null.
        /// </summary>
        public async Task<UserDTO.Result.Administrator> ValidateUser(string username, string password)
        {
            if (string.IsNullOrEmpty(username))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            var user = await this.UserRepository.ValidateUser(username, password);

            if (user == null)
            {
                return null;
            }
            else
            {
                return Mapper.Map<UserDTO.Result.Administrator>(user);
            }
        }

        /// <summary>
        /// The user id and role argument are checked separately, so each failure gets its own error
        /// code. The repository reports success as a bool.
        /// </summary>
        public async Task<bool> SetRole(string idUser, string idRole)
        {
            if (string.IsNullOrEmpty(idUser))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            if (string.IsNullOrEmpty(idRole))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            return await this.UserRepository.SetRole(idUser, idRole);
        }

        /// <summary>
        /// Runs the same two checks as SetRole. Here the second argument is passed to the
        /// repository as the role string.
        /// </summary>
        public async Task<bool> DeleteRole(string userId, string role)
        {
            if (string.IsNullOrEmpty(userId))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            if (string.IsNullOrEmpty(role))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            return await this.UserRepository.DeleteRole(userId, role);
        }

        public async Task<List<UserDTO.Result.Administrator>> GetAll()
        {
            // A null list is passed through as null rather than turned into a 404, which differs
            // from GetCommercialsAndAdministrators.
            List<Models.User> users = await this.UserRepository.GetAll();
            if (users != null)
            {
                return Mapper.Map<List<UserDTO.Result.Administrator>>(users);
            }
            else
            {
                return null;
            }
        }

        public string GeneratePassword()
        {
            // Synchronous pass-through. How the password is generated is left entirely to the
            // repository.
            return UserRepository.GeneratePassword();
        }

        public async Task Delete(string id)
        {
            // The id is forwarded without the empty check the other id-based methods make.
            await this.UserRepository.Delete(id);
        }

        public async Task<UserDTO.Result.Administrator> DeleteUserRole(string idUser, string idRole)
        {
            // An empty value in either argument yields ID_IS_EMPTY, even when only the role id is
            // missing.
            if (string.IsNullOrEmpty(idUser) || string.IsNullOrEmpty(idRole))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            Models.User user = await UserRepository.DeleteUserRole(idUser, idRole);
            if (user == null)
            {
                // The repository returns null when the user does not hold that role, and that case
                // becomes a 400.
                throw new ServiceException(ErrorCodes.USER_NOT_IN_ROLE, StatusCodes.Status400BadRequest);
            }
            return Mapper.Map<UserDTO.Result.Administrator>(user);
        }

        public async Task<UserDTO.Result.Administrator> SaveEmail(UserDTO.Request.Administrator userDTO)
        {
            // The email is checked before the id, so a request missing both reports
            // PARAMETER_NULL.
            if (userDTO == null || string.IsNullOrEmpty(userDTO.Email))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            if (string.IsNullOrEmpty(userDTO.Id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            string userId = userDTO.Id;
            string newMail = userDTO.Email;

            // The stored user is loaded first, so ChangeEmail works on the persisted entity rather
            // than on a mapped DTO.
            Models.User user = await this.UserRepository.GetById(userId);
            if (user != null)
            {
                Models.User newUser = await this.UserRepository.ChangeEmail(user, newMail);
                if (newUser != null)
                    return Mapper.Map<UserDTO.Result.Administrator>(newUser);
                else
                    throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            else
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
            }
        }

        public async Task ForgotPassword(ForgotPasswordDTO forgotPasswordDto)
        {
            // The reset link goes only to a client address that the host allows
            // (PASSWORD_RESET_CLIENT_URIS, separated by ';'), never to one the request chooses.
            if (!(Environment.GetEnvironmentVariable("PASSWORD_RESET_CLIENT_URIS") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries).Contains(forgotPasswordDto.ClientURI))
            {
                // Membership is an exact, case-sensitive string match. For example, a variable
                // value of "A;;B" splits into the two entries "A" and "B". When the variable is
                // unset the list is empty, so every request fails here.
                throw new ServiceException(ErrorCodes.DB_NOT_VALID_PARAMETER, StatusCodes.Status400BadRequest);
            }
            // The filter holds exactly one address. If several users share it, only the first one
            // the repository returns gets a reset token.
            UserFilter userFilter = new UserFilter
            {
                Mails = new List<string> { }
            };
            userFilter.Mails.Add(forgotPasswordDto.Email);
            var user = (await UserRepository.GetByFilter(userFilter))?.FirstOrDefault();
            if(user == null)
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
            }
            var token = await UserRepository.GeneratePasswordResetTokenAsync(user);

            var param = new Dictionary<string, string> {
                { "token", token },
                { "email", forgotPasswordDto.Email }
            };
            // The token and email are URL-encoded and appended as query parameters to the allowed
            // client address. The resulting link is the entire mail body.
            var callback = QueryHelpers.AddQueryString(forgotPasswordDto.ClientURI, param);

            MailMessage mail = new MailMessage("noreply@mailer.example", forgotPasswordDto.Email);
            mail.Subject = "Platform reset password token";
            mail.Body = callback;

            SmtpClient client = new SmtpClient
            {
                UseDefaultCredentials = false,
                Credentials = new NetworkCredential("noreply@mailer.example", Environment.GetEnvironmentVariable("SMTP_PASSWORD") ?? "SMTP_PASSWORD_PLACEHOLDER"),
                Port = int.Parse(Environment.GetEnvironmentVariable("SMTP_PORT") ?? "587"),
                Host = Environment.GetEnvironmentVariable("SMTP_HOST") ?? "smtp.office365.com",
                DeliveryMethod = SmtpDeliveryMethod.Network,
                EnableSsl = true
            };
            try
            {
             // Send is synchronous and blocks the thread inside this async method until the SMTP
             // exchange ends.
             client.Send(mail);
            }
            catch (Exception ex)
            {
                // A send failure is only written to the console. The method still completes
                // normally, so the caller cannot tell whether the mail went out.
                Console.WriteLine("Exception caught in ForgotPassword(ForgotPasswordDTO forgotPasswordDto): {0}", ex.ToString());
            }
        }
    }
}
