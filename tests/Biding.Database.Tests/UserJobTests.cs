using System.IdentityModel.Tokens.Jwt;
using System.Text;
using System.Text.RegularExpressions;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository.Initialization;
using Biding.Database.Service;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Xunit;
using static Biding.Database.Tests.CompanyJobTests;
using AdminRequest = Biding.Database.DTO.UserDTO.Request.Administrator;

namespace Biding.Database.Tests
{
    /// <summary>
    /// Tests share one database and the rows they leave behind, so each builds its own users and
    /// companies and looks only at those.
    /// </summary>
    public class UserJobTests
    {
        /// <summary>
        /// Key the administrator user service is expected to sign tokens with; AssertSignedWith
        /// recomputes HS512 over its ASCII bytes and compares the result with the token's third
        /// part.
        /// </summary>
        private const string AdminKey = "JWT_SIGNING_KEY_PLACEHOLDER";
        /// <summary>
        /// Key expected from the commercial user service; CommercialSignInAndPasswords checks its
        /// tokens against this key, not AdminKey.
        /// </summary>
        private const string CommercialKey = "JWT_SIGNING_KEY_PLACEHOLDER_REPLACE_WITH_A_LONG_RANDOM_SECRET_VALUE";

        private static string Unique(string name) => name + "-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@test.example";

        /// <summary>
        /// The prefix supplies an upper case letter, a lower case letter, a digit and a symbol, and
        /// eight hex digits follow, so every password is twelve characters long and differs from
        /// call to call.
        /// </summary>
        private static string Password() => "Aa1!" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Registers through IUserService.Create in the caller's scope and returns the plain
        /// password with the user, since later sign-ins in the test need it.
        /// </summary>
        private static async Task<(UserDTO.Result.Administrator user, string password)> NewUser(IServiceScope scope, string name)
        {
            var password = Password();
            var user = await scope.Get<IUserService>().Create(new RegisterUserDTO { Email = Unique(name), Password = password });
            return (user, password);
        }

        /// <summary>
        /// Same, but in a scope that is disposed before the test goes on, as a separate sign-up
        /// request would be.
        /// </summary>
        private static async Task<(UserDTO.Result.Administrator user, string password)> NewUser(string name)
        {
            using var scope = TestDatabase.Scope();
            return await NewUser(scope, name);
        }

        /// <summary>One call of the user service in a request of its own.</summary>
        private static Task<T> Call<T>(Func<IUserService, Task<T>> call) => Request(call);

        /// <summary>
        /// Like Call, but for the commercial user service.
        /// </summary>
        private static Task<T> Commercial<T>(Func<IUserServiceCommercial, Task<T>> call) => Request(call);

        /// <summary>
        /// Inserts a company straight through the context. Clearing the change tracker afterwards
        /// means a scope the test keeps using holds no tracked copy, so later service calls there
        /// load the company from the database.
        /// </summary>
        private static string NewCompany(IServiceScope scope)
        {
            var context = scope.Get<BidingContext>();
            // Name and Id are random so companies from different tests never collide.
            var company = new Company { Id = Guid.NewGuid().ToString(), Name = "company " + Guid.NewGuid().ToString("N"), CreationDate = DateTime.Now, ModificationDate = DateTime.Now };
            context.Companies.Add(company);
            context.SaveChanges();
            context.ChangeTracker.Clear();
            return company.Id;
        }

        /// <summary>
        /// Single throws unless exactly one role has the name, so a missing or duplicated seeded
        /// role fails the test here.
        /// </summary>
        private static string RoleId(IServiceScope scope, string name) => scope.Get<BidingContext>().Roles.Single(r => r.Name == name).Id;

        private static string RoleId(string name)
        {
            using var scope = TestDatabase.Scope();
            return RoleId(scope, name);
        }

        /// <summary>
        /// Reads the user row in a scope of its own, so the result reflects what was saved and not
        /// an entity cached elsewhere; it is null once the row is gone, as after Delete.
        /// </summary>
        private static User Stored(string id)
        {
            using var scope = TestDatabase.Scope();
            return scope.Get<BidingContext>().Users.SingleOrDefault(u => u.Id == id);
        }

        /// <summary>HS512 over header.payload with the key as written, checked by hand.</summary>
        private static void AssertSignedWith(string token, string key, string userId)
        {
            // A JWT is header.payload.signature; the signature covers the first two parts joined
            // by a dot.
            var parts = token.Split('.');
            // The key's ASCII bytes serve directly as the HMAC key, so a service that derived its
            // signing key some other way would not match.
            var signature = new System.Security.Cryptography.HMACSHA512(Encoding.ASCII.GetBytes(key)).ComputeHash(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]));
            // The third part is the HMAC written as Base64Url without padding, which is what
            // Base64UrlEncoder produces.
            Assert.Equal(Base64UrlEncoder.Encode(signature), parts[2]);
            var jwt = new JwtSecurityTokenHandler().ReadJwtToken(token);
            Assert.Equal("HS512", jwt.Header.Alg);
            // The user id must travel in a claim named id; Single also fails if that claim appears
            // twice.
            Assert.Equal(userId, jwt.Claims.Single(c => c.Type == "id").Value);
        }

        /// <summary>The mail the SMTP stand-in stored for this address, quoted-printable decoded.</summary>
        private static string MailTo(string address)
        {
            // Mails land as files in the new folder. Single fails when no mail, or more than one,
            // names the address; every test mails a fresh address, so one match is expected.
            var file = Directory.GetFiles(Path.Combine(Stubs.MailDir, "new")).Single(f => File.ReadAllText(f).Contains(address));
            // Soft line breaks of quoted-printable, an = at a line end, are dropped first, for
            // both CRLF and LF endings, so a link split over several lines joins up again.
            var text = File.ReadAllText(file).Replace("=\r\n", "").Replace("=\n", "");
            // Each =XX then becomes the character with that hex code, e.g. =3D becomes =, which
            // restores the token and email query parameters of the link.
            return Regex.Replace(text, "=([0-9A-F]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        }

        [Fact]
        public async Task SignUpSignInChangeAndResetPassword()
        {
            // Sign-up is done in a request of its own; the later calls run in fresh scopes of
            // their own.
            var (user, password) = await NewUser("signup");
            Assert.False(string.IsNullOrEmpty(user.Id));
            // The service stores the email address as the user name too.
            Assert.Equal(user.Email, Stored(user.Id).UserName);

            // ValidateUser answers with the user on success and with null on a wrong password
            // instead of throwing.
            Assert.Equal(user.Id, (await Call(s => s.ValidateUser(user.Email, password))).Id);
            Assert.Null(await Call(s => s.ValidateUser(user.Email, "Wrong-1!pass")));

            // Each sign-in is a request of its own; the second one blacklists the first token.
            var token = await Call(s => s.GenerateUserToken(user.Id));
            // The token is signed with AdminKey and names the user in its id claim.
            AssertSignedWith(token, AdminKey, user.Id);
            // The issued token is also kept on the user row as its current token, with an expiry
            // more than 23 hours ahead.
            Assert.Equal(token, Stored(user.Id).CurrentToken);
            Assert.True(Stored(user.Id).CurrentTokenExpires > DateTime.UtcNow.AddHours(23));
            // JWT time claims count whole seconds, so without this pause the second token could
            // equal the first and the blacklist check below would prove nothing.
            await Task.Delay(1100);
            // The second sign-in replaces the stored current token with the new one.
            Assert.Equal(await Call(s => s.GenerateUserToken(user.Id)), Stored(user.Id).CurrentToken);
            // The replaced first token is now in the blacklist.
            Assert.True(await Request<IBlacklistTokenService, bool>(s => s.IsBlacklistToken(token)));

            var changed = Password();
            // UpdatePassword takes the current password and the new one twice.
            Assert.True(await Call(s => s.UpdatePassword(user.Id, password, changed, changed)));
            Assert.NotNull(await Call(s => s.ValidateUser(user.Email, changed)));
            // After the change the old password no longer signs in.
            Assert.Null(await Call(s => s.ValidateUser(user.Email, password)));

            // A new password that the rules refuse leaves the old one in place.
            await Assert.ThrowsAsync<CommonException>(() => Call(s => s.GenerateNewPassword(user.Id, "abc")));
            // The refused call left the password as it was: the changed one still works.
            Assert.NotNull(await Call(s => s.ValidateUser(user.Email, changed)));
            // GeneratePassword is synchronous; Task.FromResult lets it go through the same
            // per-request helper.
            var generated = await Call(s => Task.FromResult(s.GeneratePassword()));
            // A password produced by the service passes its own rules and can be set as the new
            // password.
            Assert.True(await Call(s => s.GenerateNewPassword(user.Id, generated)));
            Assert.NotNull(await Call(s => s.ValidateUser(user.Email, generated)));

            // Five wrong passwords in a row lock the account: then the right one is refused too.
            for (int i = 0; i < 5; i++)
            {
                // Each of these five failures counts toward the lockout.
                Assert.Null(await Call(s => s.ValidateUser(user.Email, "Wrong-1!pass")));
            }
            // The locked account refuses even the right password, and ValidateUser still answers
            // null rather than throwing.
            Assert.Null(await Call(s => s.ValidateUser(user.Email, generated)));
        }

        [Fact]
        public async Task SignUpAndPasswordErrors()
        {
            // Here every call shares one scope, unlike the per-request helpers.
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IUserService>();
            var (user, password) = await NewUser(scope, "errors");

            // Registering an address already taken fails, and the error message carries the
            // Identity code DuplicateUserName.
            var duplicate = await Assert.ThrowsAsync<CommonException>(() => service.Create(new RegisterUserDTO { Email = user.Email, Password = Password() }));
            Assert.Contains("DuplicateUserName", duplicate.ErrorCode.Message);
            var weak = await Assert.ThrowsAsync<CommonException>(() => service.Create(new RegisterUserDTO { Email = Unique("weak"), Password = "abc" }));
            // A weak password fails with the identity error code; IDENTITY_ERROR("") is built only
            // to read its code, and the message is not compared.
            Assert.Equal(ErrorCodes.IDENTITY_ERROR("").Code, weak.ErrorCode.Code);

            // Two different new passwords give a ServiceException with status 400.
            var mismatch = await Assert.ThrowsAsync<ServiceException>(() => service.UpdatePassword(user.Id, password, Password(), Password()));
            Assert.Equal(400, mismatch.StatusCode);
            var wrongOld = Password();
            // With matching new passwords but a wrong current one, the error is
            // USER_PASSWORD_CHEK_FAILED, a CommonException.
            var failed = await Assert.ThrowsAsync<CommonException>(() => service.UpdatePassword(user.Id, "Not-the-1!", wrongOld, wrongOld));
            Assert.Equal(ErrorCodes.USER_PASSWORD_CHEK_FAILED.Code, failed.ErrorCode.Code);
            // Neither failed attempt changed the password.
            Assert.NotNull(await service.ValidateUser(user.Email, password));

            // For token generation an unknown id answers 404 and an empty one 400.
            Assert.Equal(404, (await Assert.ThrowsAsync<ServiceException>(() => service.GenerateUserToken(Guid.NewGuid().ToString()))).StatusCode);
            Assert.Equal(400, (await Assert.ThrowsAsync<ServiceException>(() => service.GenerateUserToken(""))).StatusCode);
        }

        [Fact]
        public async Task ManageUsersRolesCompaniesAndEmail()
        {
            var (first, _) = await NewUser("manage-a");
            var (second, _) = await NewUser("manage-b");
            string company;
            using (var s = TestDatabase.Scope()) company = NewCompany(s);
            // Only the first user is linked to the new company, so the company filter below must
            // return that user alone.
            await Request<IUserCompanyService>(s => s.Create(new UserCompanyDTO.Request { IdUser = first.Id, IdCompany = company }));

            var byMail = await Call(s => s.GetByFilter(new UserFilter { Mails = new List<string> { first.Email, second.Email } }));
            // Both sides are sorted because the order of the service's result is not part of what
            // is checked.
            Assert.Equal(new[] { first.Id, second.Id }.OrderBy(i => i), byMail.Select(u => u.Id).OrderBy(i => i));
            var byCompany = await Call(s => s.GetByFilter(new UserFilter { IdCompanies = new List<string> { company } }));
            Assert.Equal(first.Id, Assert.Single(byCompany).Id);
            // GetAll returns the second user too, who has no company link.
            Assert.Contains(await Call(s => s.GetAll()), u => u.Id == second.Id);

            var commercial = RoleId("Commercial");
            // SetRole adds a role rather than replacing one: after Commercial and then
            // Administrator the first user holds both.
            Assert.True(await Call(s => s.SetRole(first.Id, commercial)));
            Assert.True(await Call(s => s.SetRole(first.Id, RoleId("Administrator"))));
            Assert.True(await Call(s => s.SetRole(second.Id, RoleId("Publisher"))));
            var read = await Call(s => s.GetByUserMail(first.Email));
            Assert.Equal(new[] { "Administrator", "Commercial" }, read.Roles.Select(r => r.Name).OrderBy(n => n));
            // The user read by address also carries its company link.
            Assert.Equal(company, Assert.Single(read.Companies).Id);
            // Commercials and administrators only, each once.
            var team = await Call(s => s.GetCommercialsAndAdministrators());
            // With a predicate, Assert.Single fails if the user shows up twice, so a user who
            // holds both roles must still be listed once.
            Assert.Single(team, u => u.Id == first.Id);
            // A Publisher-only user is left out.
            Assert.DoesNotContain(team, u => u.Id == second.Id);

            // DeleteRole takes a role name, while DeleteUserRole takes a role id and answers with
            // the updated user.
            Assert.True(await Call(s => s.DeleteRole(first.Id, "Administrator")));
            Assert.Empty((await Call(s => s.DeleteUserRole(first.Id, commercial))).Roles);
            Assert.Empty((await Call(s => s.GetById(first.Id))).Roles);

            var update = new AdminRequest { Id = second.Id, Email = second.Email, LockoutEnabled = false };
            // Update answers with the saved value, and the stored row confirms it.
            Assert.False((await Call(s => s.Update(update))).LockoutEnabled);
            Assert.False(Stored(second.Id).LockoutEnabled);

            // An address already in use is refused and leaves both fields as they were.
            await Assert.ThrowsAsync<ServiceException>(() => Call(s => s.SaveEmail(new AdminRequest { Id = second.Id, Email = first.Email })));
            // Both values are read from the saved row, not from the refused request.
            Assert.Equal((second.Email, second.Email), (Stored(second.Id).Email, Stored(second.Id).UserName));
            var newMail = Unique("changed");
            // A free address is accepted; SaveEmail answers with the new address, and both stored
            // fields follow it.
            Assert.Equal(newMail, (await Call(s => s.SaveEmail(new AdminRequest { Id = second.Id, Email = newMail }))).Email);
            Assert.Equal((newMail, newMail), (Stored(second.Id).Email, Stored(second.Id).UserName));

            // Delete removes the row itself, so Stored then finds nothing.
            await Request<IUserService>(s => s.Delete(second.Id));
            Assert.Null(Stored(second.Id));
        }

        [Fact]
        public async Task UnknownUsersAndRoles()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IUserService>();
            var (user, _) = await NewUser(scope, "unknown");
            // An unknown address answers 404, while an empty id answers 400.
            Assert.Equal(404, (await Assert.ThrowsAsync<ServiceException>(() => service.GetByUserMail(Unique("nobody")))).StatusCode);
            Assert.Equal(400, (await Assert.ThrowsAsync<ServiceException>(() => service.GetById(""))).StatusCode);
            // An unknown role id comes back as a CommonException with NOT_FOUND, not as a
            // ServiceException.
            Assert.Equal(ErrorCodes.NOT_FOUND.Code, (await Assert.ThrowsAsync<CommonException>(() => service.SetRole(user.Id, Guid.NewGuid().ToString()))).ErrorCode.Code);
            // Removing a role the user never had is refused with USER_NOT_IN_ROLE.
            var notInRole = await Assert.ThrowsAsync<ServiceException>(() => service.DeleteUserRole(user.Id, RoleId(scope, "Commercial")));
            Assert.Equal(ErrorCodes.USER_NOT_IN_ROLE.Code, notInRole.ErrorCode.Code);
            // Saving an email for an unknown user id answers 404.
            Assert.Equal(404, (await Assert.ThrowsAsync<ServiceException>(() => service.SaveEmail(new AdminRequest { Id = Guid.NewGuid().ToString(), Email = Unique("x") }))).StatusCode);
        }

        [Fact]
        public async Task ForgotPasswordMailsTheResetLink()
        {
            _ = Stubs.MailDir;
            using var scope = TestDatabase.Scope();
            var (user, _) = await NewUser(scope, "forgot");
            // ClientURI must be one of the addresses that TestDatabase put in
            // PASSWORD_RESET_CLIENT_URIS.
            await scope.Get<IUserService>().ForgotPassword(new ForgotPasswordDTO { Email = user.Email, ClientURI = "https://app.test.example/reset" });

            var mail = MailTo(user.Email);
            Assert.Contains("Platform reset password token", mail);
            // The link is the client address followed by token and email query parameters; the
            // token arrives URL-escaped, so it is unescaped before use.
            var token = Uri.UnescapeDataString(Regex.Match(mail, @"https://app\.test\.example/reset\?token=([^&\s]+)&email=").Groups[1].Value);
            var manager = scope.Get<UserManager<User>>();
            var newPassword = Password();
            // The mailed token is a real Identity reset token: UserManager accepts it, and the new
            // password then signs in.
            Assert.True((await manager.ResetPasswordAsync(await manager.FindByIdAsync(user.Id), token, newPassword)).Succeeded);
            Assert.NotNull(await scope.Get<IUserService>().ValidateUser(user.Email, newPassword));

            var unknown = await Assert.ThrowsAsync<ServiceException>(() => scope.Get<IUserService>().ForgotPassword(new ForgotPasswordDTO { Email = Unique("nobody"), ClientURI = "https://app.test.example/reset" }));
            // An address with no account answers 404.
            Assert.Equal(404, unknown.StatusCode);
            // A client address that the host doesn't list gets no link.
            Assert.Equal(400, (await Assert.ThrowsAsync<ServiceException>(() => scope.Get<IUserService>().ForgotPassword(new ForgotPasswordDTO { Email = user.Email, ClientURI = "https://foreign.example/reset" }))).StatusCode);
        }

        [Fact]
        public async Task CommercialSignInAndPasswords()
        {
            var (user, password) = await NewUser("commercial-signin");
            // The commercial service checks passwords in the same user store, so a user created
            // through IUserService can sign in here.
            Assert.Equal(user.Id, (await Commercial(s => s.ValidateUser(user.Email, password))).Id);
            Assert.Null(await Commercial(s => s.ValidateUser(user.Email, "Wrong-1!pass")));

            var token = await Commercial(s => s.GenerateUserToken(user.Id));
            // Commercial tokens are signed with CommercialKey and carry the same id claim.
            AssertSignedWith(token, CommercialKey, user.Id);
            Assert.Equal(token, Stored(user.Id).CurrentToken);
            // Same whole-second pause as in the administrator test, so the two tokens differ.
            await Task.Delay(1100);
            Assert.Equal(await Commercial(s => s.GenerateUserToken(user.Id)), Stored(user.Id).CurrentToken);
            // The commercial service puts the replaced token in the same blacklist.
            Assert.True(await Request<IBlacklistTokenService, bool>(s => s.IsBlacklistToken(token)));

            var changed = Password();
            Assert.True(await Commercial(s => s.UpdatePassword(user.Id, password, changed, changed)));
            Assert.NotNull(await Commercial(s => s.ValidateUser(user.Email, changed)));
            // Different new passwords answer 400 here too.
            Assert.Equal(400, (await Assert.ThrowsAsync<ServiceException>(() => Commercial(s => s.UpdatePassword(user.Id, changed, Password(), Password())))).StatusCode);

            var generated = await Commercial(s => Task.FromResult(s.GeneratePassword()));
            Assert.True(await Commercial(s => s.GenerateNewPassword(user.Id, generated)));
            Assert.NotNull(await Commercial(s => s.ValidateUser(user.Email, generated)));
            // An unknown id for token generation answers 404.
            Assert.Equal(404, (await Assert.ThrowsAsync<ServiceException>(() => Commercial(s => s.GenerateUserToken(Guid.NewGuid().ToString())))).StatusCode);
        }

        [Fact]
        public async Task CommercialManagesUsersOfItsCompany()
        {
            var (current, _) = await NewUser("commercial-current");
            var (colleague, _) = await NewUser("commercial-colleague");
            var (outsider, _) = await NewUser("commercial-outsider");
            var (publisherOnly, _) = await NewUser("commercial-publisher");
            string company, other;
            // Two companies; only the outsider is linked to the other one.
            using (var s = TestDatabase.Scope()) (company, other) = (NewCompany(s), NewCompany(s));
            foreach (var (id, idCompany) in new[] { (current.Id, company), (colleague.Id, company), (outsider.Id, other), (publisherOnly.Id, company) })
            {
                await Request<IUserCompanyService>(s => s.Create(new UserCompanyDTO.Request { IdUser = id, IdCompany = idCompany }));
            }
            var commercial = RoleId("Commercial");
            // current holds Commercial and Administrator, colleague and outsider hold Commercial,
            // and publisherOnly holds only Publisher.
            foreach (var (id, role) in new[] { (current.Id, commercial), (current.Id, RoleId("Administrator")), (colleague.Id, commercial), (outsider.Id, commercial), (publisherOnly.Id, RoleId("Publisher")) })
            {
                Assert.True(await Commercial(s => s.SetRole(id, role)));
            }

            // The commercials and administrators of the current user's company, each once.
            var team = await Commercial(s => s.GetCommercialsAndAdministratorsByCommercialUserId(current.Id));
            // Only users of current's company holding either role count: colleague is in, while
            // outsider (other company) and publisherOnly (Publisher only) are out. current appears
            // once despite its two roles.
            Assert.Equal(new[] { current.Id, colleague.Id }.OrderBy(i => i), team.Select(u => u.Id).OrderBy(i => i));

            Assert.Equal(colleague.Id, (await Commercial(s => s.GetByUserMail(colleague.Email))).Id);
            // The mail filter also returns the outsider from the other company.
            Assert.Equal(2, (await Commercial(s => s.GetByFilter(new UserFilter { Mails = new List<string> { current.Email, outsider.Email } }))).Count);
            // colleague holds exactly one role, Commercial.
            Assert.Equal("Commercial", Assert.Single((await Commercial(s => s.GetById(colleague.Id))).Roles).Name);
            Assert.Contains(await Commercial(s => s.GetAll()), u => u.Id == outsider.Id);

            // The role is removed by name, then given back by id, so DeleteUserRole has something
            // to remove.
            Assert.True(await Commercial(s => s.DeleteRole(outsider.Id, "Commercial")));
            Assert.True(await Commercial(s => s.SetRole(outsider.Id, commercial)));
            Assert.Empty((await Commercial(s => s.DeleteUserRole(outsider.Id, commercial))).Roles);
            // A second removal of the same role is refused with USER_NOT_IN_ROLE.
            Assert.Equal(ErrorCodes.USER_NOT_IN_ROLE.Code, (await Assert.ThrowsAsync<ServiceException>(() => Commercial(s => s.DeleteUserRole(outsider.Id, commercial)))).ErrorCode.Code);

            // Update answers with lockout off, and the stored row confirms it.
            Assert.False((await Commercial(s => s.Update(new AdminRequest { Id = colleague.Id, Email = colleague.Email, LockoutEnabled = false }))).LockoutEnabled);
            Assert.False(Stored(colleague.Id).LockoutEnabled);
            // An address already in use is refused and leaves both fields as they were.
            await Assert.ThrowsAsync<ServiceException>(() => Commercial(s => s.SaveEmail(new AdminRequest { Id = colleague.Id, Email = current.Email })));
            Assert.Equal((colleague.Email, colleague.Email), (Stored(colleague.Id).Email, Stored(colleague.Id).UserName));
            var newMail = Unique("commercial-changed");
            await Commercial(s => s.SaveEmail(new AdminRequest { Id = colleague.Id, Email = newMail }));
            // The new address is now the stored user name.
            Assert.Equal(newMail, Stored(colleague.Id).UserName);
            Assert.Equal(404, (await Assert.ThrowsAsync<ServiceException>(() => Commercial(s => s.GetByUserMail(Unique("nobody"))))).StatusCode);

            // The commercial service's Delete also removes the row itself.
            await Request<IUserServiceCommercial>(s => s.Delete(outsider.Id));
            Assert.Null(Stored(outsider.Id));
        }

        [Fact]
        public async Task CommercialForgotPasswordMailsTheResetLink()
        {
            _ = Stubs.MailDir;
            using var scope = TestDatabase.Scope();
            var (user, _) = await NewUser(scope, "commercial-forgot");
            var service = scope.Get<IUserServiceCommercial>();
            // The commercial service is given its own listed client address.
            await service.ForgotPassword(new ForgotPasswordDTO { Email = user.Email, ClientURI = "https://app.test.example/commercial" });

            var mail = MailTo(user.Email);
            // The commercial service uses its own subject text in the mail.
            Assert.Contains("Northwind reset password token", mail);
            var token = Uri.UnescapeDataString(Regex.Match(mail, @"https://app\.test\.example/commercial\?token=([^&\s]+)&email=").Groups[1].Value);
            var manager = scope.Get<UserManager<User>>();
            // Here the token is only verified for the reset purpose, so the password stays as it
            // was.
            Assert.True(await manager.VerifyUserTokenAsync(await manager.FindByIdAsync(user.Id), manager.Options.Tokens.PasswordResetTokenProvider, UserManager<User>.ResetPasswordTokenPurpose, token));

            // An unknown address answers 404 here as well.
            Assert.Equal(404, (await Assert.ThrowsAsync<ServiceException>(() => service.ForgotPassword(new ForgotPasswordDTO { Email = Unique("nobody"), ClientURI = "https://app.test.example/commercial" }))).StatusCode);
            // A client address the host does not list answers 400.
            Assert.Equal(400, (await Assert.ThrowsAsync<ServiceException>(() => service.ForgotPassword(new ForgotPasswordDTO { Email = user.Email, ClientURI = "https://foreign.example/commercial" }))).StatusCode);
        }

        [Fact]
        public async Task RevokeAndLookUpTokens()
        {
            // Random token strings keep these entries apart from tokens that sign-ins in other
            // tests add to the blacklist.
            var live = "live-" + Guid.NewGuid();
            var expired = "expired-" + Guid.NewGuid();
            UserDTO.Result.Administrator user;
            // Revoking and purging come in separate requests, each with its own scope.
            using (var request = TestDatabase.Scope())
            {
                user = (await NewUser(request, "blacklist")).user;
                var revoke = request.Get<IBlacklistTokenService>();
                // Save answers 1 for each stored entry.
                Assert.Equal(1, await revoke.Save(new BlacklistTokenDTO { Token = live, Expires = DateTime.UtcNow.AddHours(1), ApplicationUserId = user.Id }));
                // An entry that expired an hour ago is still stored; removing expired entries is a
                // separate step.
                Assert.Equal(1, await revoke.Save(new BlacklistTokenDTO { Token = expired, Expires = DateTime.UtcNow.AddHours(-1), ApplicationUserId = user.Id }));
            }
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IBlacklistTokenService>();

            // IsBlacklistToken and TokenExist both answer true for a stored token and false for an
            // unknown one.
            Assert.True(await service.IsBlacklistToken(live));
            Assert.True(await service.TokenExist(live));
            Assert.False(await service.IsBlacklistToken("unknown-" + Guid.NewGuid()));
            Assert.False(await service.TokenExist("unknown-" + Guid.NewGuid()));
            var stored = await service.GetByApplicationUserId(user.Id);
            // Listing by user includes the expired entry.
            Assert.Equal(new[] { expired, live }.OrderBy(t => t), stored.Select(t => t.Token).OrderBy(t => t));
            Assert.Equal(live, (await service.GetById(stored.Single(t => t.Token == live).Id)).Token);
            // Only the entry whose expiry is already past counts as out of date.
            Assert.Equal(expired, Assert.Single(await service.GetOutOfDateByApplicationUserId(user.Id)).Token);

            // Purging removes just the expired entry and keeps the live one.
            await service.DeleteOutOfDateTokensByApplicationUserId(user.Id);
            Assert.Equal(live, Assert.Single(await service.GetByApplicationUserId(user.Id)).Token);
            // Delete takes the DTO read earlier in this scope.
            await service.Delete(stored.Single(t => t.Token == live));
            // The check runs as a query through the context, so it reflects the delete.
            Assert.Empty(scope.Get<BidingContext>().BlacklistTokens.Where(t => t.ApplicationUserId == user.Id));
            // An empty id answers 400.
            Assert.Equal(400, (await Assert.ThrowsAsync<ServiceException>(() => service.GetById(""))).StatusCode);
        }

        [Fact]
        public async Task SigningInAgainBlacklistsThePreviousToken()
        {
            using var scope = TestDatabase.Scope();
            var (user, _) = await NewUser(scope, "resign");
            // Unlike the other sign-in tests, both tokens here come from a single scope.
            var first = await scope.Get<IUserService>().GenerateUserToken(user.Id);
            var service = scope.Get<IBlacklistTokenService>();
            Assert.False(await service.IsBlacklistToken(first));
            // Whole-second pause so the second token differs from the first.
            await Task.Delay(1100);
            var second = await scope.Get<IUserService>().GenerateUserToken(user.Id);
            Assert.True(await service.IsBlacklistToken(first));
            Assert.False(await service.IsBlacklistToken(second));

            // The request carries the current token and its expiry, which go into the blacklist.
            var current = new AdminRequest { Id = user.Id, Email = user.Email, CurrentToken = second, CurrentTokenExpires = DateTime.UtcNow.AddHours(1) };
            // The first call adds one entry; the second, with the same token, adds none and
            // answers 0.
            Assert.Equal(1, await service.ApplicationUserCurrentTokenToBlacklist(current));
            Assert.Equal(0, await service.ApplicationUserCurrentTokenToBlacklist(current));
            Assert.True(await service.IsBlacklistToken(second));
        }

        [Fact]
        public async Task BlacklistTokenPolicyRefusesRevokedBearer()
        {
            var (user, _) = await NewUser("policy");
            // Each sign-in and each authorization is a request of its own.
            var revoked = await Call(s => s.GenerateUserToken(user.Id));
            await Task.Delay(1100);
            var fresh = await Call(s => s.GenerateUserToken(user.Id));
            // The identity is authenticated but has no claims, and the two runs differ only in the
            // Authorization header, so the outcome depends on the header alone.
            var principal = new System.Security.Claims.ClaimsPrincipal(new System.Security.Claims.ClaimsIdentity("Bearer"));
            foreach (var (bearer, passes) in new[] { (revoked, false), (fresh, true) })
            {
                // Each run uses a new scope with an HTTP context carrying its own bearer token.
                using var scope = TestDatabase.Scope();
                var accessor = scope.Get<IHttpContextAccessor>();
                accessor.HttpContext = new DefaultHttpContext();
                accessor.HttpContext.Request.Headers.Authorization = "Bearer " + bearer;
                // The BlacklistToken policy must refuse the token that a later sign-in replaced
                // and allow the fresh one.
                Assert.Equal(passes, (await scope.Get<IAuthorizationService>().AuthorizeAsync(principal, null, "BlacklistToken")).Succeeded);
                // Cleared so this request's header does not carry over, through the accessor, into
                // the next run or test.
                accessor.HttpContext = null;
            }
        }

        [Fact]
        public async Task ReadRolesAndCheckUserRole()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IRoleService>();
            var (user, _) = await NewUser(scope, "roles");
            var commercial = RoleId(scope, "Commercial");
            await scope.Get<IUserService>().SetRole(user.Id, commercial);

            var all = await service.GetAll();
            // Subset allows roles beyond the three seeded ones.
            Assert.Subset(all.Select(r => r.Name).ToHashSet(), new HashSet<string> { "Administrator", "Publisher", "Commercial" });
            Assert.Equal("Commercial", (await service.GetById(commercial)).Name);
            Assert.Equal("Commercial", Assert.Single(await service.GetByUserId(user.Id)).Name);
            Assert.True(await service.UserHaveRole(user.Id, commercial));
            Assert.False(await service.UserHaveRole(user.Id, RoleId(scope, "Publisher")));
            // Unlike the user service, an unknown role id gives null here, not an exception.
            Assert.Null(await service.GetById(Guid.NewGuid().ToString()));
            // An unknown user gives an empty role list.
            Assert.Empty(await service.GetByUserId(Guid.NewGuid().ToString()));
        }

        [Fact]
        public async Task LinkUserToCompanyOnce()
        {
            using var scope = TestDatabase.Scope();
            var service = scope.Get<IUserCompanyService>();
            var (user, _) = await NewUser(scope, "links");
            var first = NewCompany(scope);
            var second = NewCompany(scope);
            var link = await service.Create(new UserCompanyDTO.Request { IdUser = user.Id, IdCompany = first });
            await service.Create(new UserCompanyDTO.Request { IdUser = user.Id, IdCompany = second });
            // Create answers with the stored link, including its company.
            Assert.Equal(first, link.IdCompany);
            // One user may hold links to several companies.
            Assert.Equal(2, scope.Get<BidingContext>().UserCompanies.Count(uc => uc.IdUser == user.Id));
            Assert.Equal(first, (await service.Get(link.Id)).IdCompany);
            Assert.Contains(await service.GetAll(), l => l.Id == link.Id);
            Assert.True(await service.Exist(user.Id, first));

            // Reusing an existing link id is refused by the service with ALREADY_EXIST.
            var sameId = await Assert.ThrowsAsync<ServiceException>(() => service.Create(new UserCompanyDTO.Request { Id = link.Id, IdUser = user.Id, IdCompany = first }));
            Assert.Equal(ErrorCodes.ALREADY_EXIST.Code, sameId.ErrorCode.Code);
            // A new id for a pair already linked passes the service and is stopped by the database
            // index IndexUserCompany, so the DbUpdateException surfaces as it is.
            var again = await Assert.ThrowsAsync<DbUpdateException>(() => service.Create(new UserCompanyDTO.Request { IdUser = user.Id, IdCompany = first }));
            Assert.Contains("IndexUserCompany", again.InnerException.Message);

            // Update moves the link to a third company, so the pair with the first company no
            // longer exists; CreationDate is sent back as it was read.
            await service.Update(new UserCompanyDTO.Request { Id = link.Id, IdUser = user.Id, IdCompany = NewCompany(scope), CreationDate = link.CreationDate });
            Assert.False(await service.Exist(user.Id, first));
            // Delete by user and company removes the second link.
            await service.Delete(user.Id, second);
            Assert.False(await service.Exist(user.Id, second));
            // Delete by id removes the moved link, leaving the user with none.
            await service.Delete(link.Id);
            Assert.Empty(scope.Get<BidingContext>().UserCompanies.Where(uc => uc.IdUser == user.Id));

            // An unknown link id answers 400, on Delete and on Update alike.
            Assert.Equal(400, (await Assert.ThrowsAsync<ServiceException>(() => service.Delete(Guid.NewGuid().ToString()))).StatusCode);
            Assert.Equal(400, (await Assert.ThrowsAsync<ServiceException>(() => service.Update(new UserCompanyDTO.Request { Id = Guid.NewGuid().ToString() }))).StatusCode);
            // An empty user id answers 400.
            Assert.Equal(400, (await Assert.ThrowsAsync<ServiceException>(() => service.Exist("", first))).StatusCode);
        }

        [Fact]
        public async Task SeedsRolesAndAdministratorOnce()
        {
            using var scope = TestDatabase.Scope();
            var users = scope.Get<UserManager<User>>();
            var roles = scope.Get<RoleManager<Role>>();
            // Running initialization twice must add nothing the second time.
            UserInitialization.Initialize(users, roles);
            UserInitialization.Initialize(users, roles);

            var context = scope.Get<BidingContext>();
            foreach (var name in new[] { "Administrator", "Publisher", "Commercial" })
            {
                Assert.Equal(1, context.Roles.Count(r => r.Name == name));
            }
            // The seeded administrator is found by address and exists exactly once.
            var admin = Assert.Single(context.Users.Where(u => u.Email == "admin@company.example"));
            // Seeding is expected to use this fixed id.
            Assert.Equal("e5a3339c-4b94-4f61-86f1-2f642ee4efc9", admin.Id);
            // The administrator holds all three roles.
            Assert.Equal(3, context.UserRoles.Count(ur => ur.UserId == admin.Id));
            // The seeded password is expected to match BIDING_ADMIN_PASSWORD.
            Assert.NotNull(await scope.Get<IUserService>().ValidateUser("admin@company.example", Environment.GetEnvironmentVariable("BIDING_ADMIN_PASSWORD")));

            // A rerun gives the administrator back its Administrator role.
            using (var request = TestDatabase.Scope())
            {
                var manager = request.Get<UserManager<User>>();
                // The role is removed in a separate request scope.
                Assert.True((await manager.RemoveFromRoleAsync(await manager.FindByIdAsync(admin.Id), "Administrator")).Succeeded);
            }
            using (var start = TestDatabase.Scope())
            {
                // Initialization runs again in a new scope, as a restart would.
                UserInitialization.Initialize(start.Get<UserManager<User>>(), start.Get<RoleManager<Role>>());
            }
            // Count is sent to the database as a query, so the first scope's context still sees
            // the role that the rerun added.
            Assert.Equal(3, context.UserRoles.Count(ur => ur.UserId == admin.Id));
        }
    }
}
