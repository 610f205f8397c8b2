/*
 * Sits between callers and IUserRepository for user accounts. It checks arguments, turns missing
 * or failed repository results into ServiceException or CommonException with an HTTP status, and
 * maps User entities to Administrator results through AutoMapper. Most methods check their input,
 * make one or two repository calls, then map the result. GenerateUserToken builds a signed JWT
 * from the user's id, name and roles, and stores it on the user through UpdateCurrentToken.
 * ForgotPassword checks the requested client URI against a host-set list, asks the repository for
 * a reset token and mails a link carrying that token.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using AdministratorRequest = Biding.Database.DTO.UserDTO.Request.Administrator;
using static Biding.Database.DTO.UserDTO.Result;
using Biding.Database.Models;
using Biding.Database.Repository;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Mail;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
	public class UserServiceCommercial : IUserServiceCommercial
	{
		private readonly IMapper Mapper;

		public UserServiceCommercial(IUserRepository userRepository, IMapper mapper)
		{
			UserRepository = userRepository;
			Mapper = mapper;
		}

		private IUserRepository UserRepository { get; }


		/// <summary>
		/// A null list from the repository becomes a 404, while an empty list is mapped and
		/// returned as an empty result.
		/// </summary>
		public async Task<List<Administrator>> GetCommercialsAndAdministratorsByCommercialUserId(string currentUserId)
		{
			var users = await UserRepository.GetCommercialsAndAdministratorsByCommercialUserId(currentUserId);

			if (users is null)
			{
				throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);

			}

			return Mapper.Map<List<Administrator>>(users);
		}


		/// <summary>
		/// A null or empty mail is rejected before any repository call, and an unknown address
		/// becomes a 404.
		/// </summary>
		public async Task<Administrator> GetByUserMail(string mail)
		{
			if (string.IsNullOrEmpty(mail))
			{
				throw new CommonException(ErrorCodes.PARAMETER_NULL); ;
			}


			var user = await UserRepository.GetByUserMail(mail);

			if (user is null)
			{
				throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
			}

			return Mapper.Map<Administrator>(user);
		}

		public async Task<List<Administrator>> GetByFilter(UserFilter filter)
		{
			// The filter is passed on unchecked, and whatever the repository returns goes straight
			// to the mapper.
			var users = await UserRepository.GetByFilter(filter);
			return Mapper.Map<List<Administrator>>(users);
		}

		public async Task<Administrator> Update(AdministratorRequest userDTO)
		{
			if (userDTO is null)
			{
				throw new CommonException(ErrorCodes.PARAMETER_NULL); ;
			}

			if (string.IsNullOrEmpty(userDTO.Id))
			{
				throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
			}

			// The request is mapped to a User entity, and UserName is then overwritten with Email,
			// so the login name follows the email address on every update.
			var user = Mapper.Map<User>(userDTO);
			user.UserName = user.Email;
			var result = await UserRepository.Update(user);

			// The repository signals a failed update with null, which is reported as a 500 rather
			// than a 404.
			if (result is null)
			{
				throw new ServiceException(ErrorCodes.UPDATE_FAILED, StatusCodes.Status500InternalServerError);
			}

			return Mapper.Map<Administrator>(result);
		}

		public async Task<bool> UpdatePassword(string id, string oldPassword, string newPassword, string newPasswordConfirmed)
		{
			// The new password and its confirmation are compared with ordinal string equality
			// before the repository sees the old password, so a mismatch costs no repository call.
			if (newPassword != newPasswordConfirmed)
			{
				throw new ServiceException(ErrorCodes.USER_NEW_PASSWORD_NOT_MATCHING, StatusCodes.Status400BadRequest);
			}

			return await UserRepository.UpdatePassword(id, oldPassword, newPassword, newPasswordConfirmed);
		}

		public async Task<bool> GenerateNewPassword(string id, string newPassword)
		{
			return await UserRepository.GenerateNewPassword(id, newPassword);
		}

		public async Task<Administrator> GetById(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
			}

			// Only emptiness of the id is checked here; the repository result is mapped as
			// returned, so the outcome for an unknown id depends on the repository and the
			// mapping.
			var user = await UserRepository.GetById(id);

			return Mapper.Map<Administrator>(user);
		}

		public async Task<string> GenerateUserToken(string idUser)
		{
			if (string.IsNullOrEmpty(idUser))
			{
				throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
			}

			User user = await UserRepository.GetById(idUser);

			if (user is not null)
			{
				var tokenHandler = new JwtSecurityTokenHandler();
				// The signing key is the ASCII bytes of COMMERCIAL_JWT_SIGNING_KEY, or of the
				// literal fallback when the variable is absent. Tokens verify only against the
				// same bytes.
				var key = Encoding.ASCII.GetBytes(Environment.GetEnvironmentVariable("COMMERCIAL_JWT_SIGNING_KEY") ?? "JWT_SIGNING_KEY_PLACEHOLDER_REPLACE_WITH_A_LONG_RANDOM_SECRET_VALUE");
				// The identity holds the user id twice, as NameIdentifier and as a custom "id"
				// claim, plus the user name. The token is signed with HMAC-SHA512 and expires one
				// day after creation, in UTC.
				var tokenDescriptor = new SecurityTokenDescriptor
				{
					Subject = new ClaimsIdentity(new Claim[]
						{
						new Claim(ClaimTypes.NameIdentifier, user.Id.ToString()),
						new Claim(ClaimTypes.Name, user.UserName),
						new Claim("id", user.Id),
						}),
					Expires = DateTime.UtcNow.AddDays(1),
					SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(key), SecurityAlgorithms.HmacSha512Signature)
				};

				// Each role from the repository becomes its own Role claim, added before
				// CreateToken so it is signed into the token.
				foreach (var role in await UserRepository.GetUserRoles(user))
				{
					tokenDescriptor.Subject.AddClaim(new Claim(ClaimTypes.Role, role));
				}
				var token = tokenHandler.CreateToken(tokenDescriptor);

				var tokenString = tokenHandler.WriteToken(token);

				// Only a non-empty token is stored with its expiry through UpdateCurrentToken. An
				// empty one raises a plain Exception, not a ServiceException with a status.
				if (!string.IsNullOrEmpty(tokenString))
				{
					await UserRepository.UpdateCurrentToken(user, tokenString, tokenDescriptor.Expires);
				}

				else
				{
					throw new Exception("Erreur méthode GenerateToken, classe ApplicationUserRepository, le token généré est vide");
				}

				return tokenString;
			}

			// A user id that finds no user ends here with a 404.
			throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
		}

		public async Task<Administrator> ValidateUser(string username, string password)
		{
			if (string.IsNullOrEmpty(username))
			{
				throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
			}

			if (string.IsNullOrEmpty(password))
			{
				throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
			}

			var applicationUser = await UserRepository.ValidateUser(username, password);

			// A failed credential check returns null instead of throwing, unlike the argument
			// checks above, so callers must test for null.
			if (applicationUser == null)
			{
				return null;
			}

			return Mapper.Map<Administrator>(applicationUser);
		}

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

			return await UserRepository.SetRole(idUser, idRole);
		}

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

			return await UserRepository.DeleteRole(userId, role);
		}

		public async Task<List<Administrator>> GetAll()
		{
			var users = await UserRepository.GetAll();

			// A null repository result is passed on as null, not as an empty list or an error.
			if (users is not null)
			{
				return Mapper.Map<List<Administrator>>(users);
			}

			return null;
		}

		public string GeneratePassword()
		{
			return UserRepository.GeneratePassword();
		}

		public async Task Delete(string id)
		{
			await UserRepository.Delete(id);
		}

		public async Task<Administrator> DeleteUserRole(string idUser, string idRole)
		{
			// Both an empty user id and an empty role id are reported with the same ID_IS_EMPTY
			// code.
			if (string.IsNullOrEmpty(idUser) || string.IsNullOrEmpty(idRole))
			{
				throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
			}

			var user = await UserRepository.DeleteUserRole(idUser, idRole);

			// A null result from DeleteUserRole is read as the user not holding that role.
			if (user is null)
			{
				throw new ServiceException(ErrorCodes.USER_NOT_IN_ROLE, StatusCodes.Status400BadRequest);
			}

			return Mapper.Map<Administrator>(user);
		}

		public async Task<Administrator> SaveEmail(AdministratorRequest userDTO)
		{
			if (userDTO is null || string.IsNullOrEmpty(userDTO.Email))
			{
				throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
			}

			if (string.IsNullOrEmpty(userDTO.Id))
			{
				throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
			}

			string idUser = userDTO.Id;
			string newMail = userDTO.Email;

			var user = await UserRepository.GetById(idUser);
			if (user is not null)
			{
				// Email changes go through ChangeEmail with the loaded entity, not through Update.
				var result = await UserRepository.ChangeEmail(user, newMail);

				if (result is not null)
				{
					return Mapper.Map<Administrator>(result);
				}

				// An existing user whose ChangeEmail returns null gets NOT_FOUND with status 400,
				// while a missing user gets NOT_FOUND with status 404 below.
				throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
			}

			throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
		}

		public async Task ForgotPassword(ForgotPasswordDTO forgotPasswordDto)
		{
			// The reset link goes only to a client address that the host allows
			// (PASSWORD_RESET_CLIENT_URIS, separated by ';'), never to one the request chooses.
			if (!(Environment.GetEnvironmentVariable("PASSWORD_RESET_CLIENT_URIS") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries).Contains(forgotPasswordDto.ClientURI))
			{
				throw new ServiceException(ErrorCodes.DB_NOT_VALID_PARAMETER, StatusCodes.Status400BadRequest);
			}

			var filter = new UserFilter
			{
				Mails = new List<string> { forgotPasswordDto.Email }
			};
			// Only the first user matching the email is used, and a null list from the repository
			// counts as no match.
			var user = (await UserRepository.GetByFilter(filter))?.FirstOrDefault();
			if (user == null)
			{
				throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
			}

			var passwordResetToken = await UserRepository.GeneratePasswordResetTokenAsync(user);

			var param = new Dictionary<string, string>
			{
				{"token", passwordResetToken},
				{"email", forgotPasswordDto.Email}
			};

			// Appends token and email to the allowed client URI as URL-encoded query parameters.
			// For example, a URI with no query becomes uri?token=…&email=….
			var callback = QueryHelpers.AddQueryString(forgotPasswordDto.ClientURI, param);

			// The mail body is the bare callback URL as plain text.
			MailMessage mailMessage = new MailMessage("noreply@mailer.example", forgotPasswordDto.Email);
			mailMessage.Subject = "Northwind reset password token";
			mailMessage.Body = callback;

			SmtpClient smtpClient = new SmtpClient();
			smtpClient.UseDefaultCredentials = false;
			smtpClient.Credentials = new System.Net.NetworkCredential("noreply@mailer.example", Environment.GetEnvironmentVariable("SMTP_PASSWORD") ?? "SMTP_PASSWORD_PLACEHOLDER");
			// SMTP_PORT must parse as an integer, or int.Parse throws before any sending. Without
			// the variable the port is 587.
			smtpClient.Port = int.Parse(Environment.GetEnvironmentVariable("SMTP_PORT") ?? "587");
			smtpClient.Host = Environment.GetEnvironmentVariable("SMTP_HOST") ?? "smtp.office365.com";
			smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
			smtpClient.EnableSsl = true;
			try
			{
				// Send is synchronous and blocks this async method. Any send failure is written to
				// the console and not rethrown, so the caller completes normally either way.
				smtpClient.Send(mailMessage);
			}
			catch (Exception ex)
			{
				Console.WriteLine("Exception caught in ForgotPassword(ForgotPasswordDTO forgotPasswordDto): {0}", ex.ToString());
			}

		}
	}
}
