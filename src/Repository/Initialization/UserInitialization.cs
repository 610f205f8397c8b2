/*
 * Makes sure the Administrator, Publisher and Commercial roles and an administrator account exist,
 * using the Identity managers passed in. Roles are created first, so that assigning them to a new
 * user finds them. The user is created only if no account has its email; otherwise the method only
 * makes sure that account is an Administrator. Every call here blocks on the async manager
 * methods.
 */
using Biding.Database.Models;
using Microsoft.AspNetCore.Identity;

namespace Biding.Database.Repository.Initialization
{
    public class UserInitialization
    {
        public UserInitialization()
        {
        }

        public static void Initialize(UserManager<User> userManager, RoleManager<Role> roleManager)
        {
            // Role initialization
            if (!roleManager.RoleExistsAsync("Administrator").Result)
            {
                roleManager.CreateAsync(new Role
                {
                    Name = "Administrator"
                }).Wait();
            }
            if (!roleManager.RoleExistsAsync("Publisher").Result)
            {
                roleManager.CreateAsync(new Role
                {
                    Name = "Publisher"
                }).Wait();
            }
            if (!roleManager.RoleExistsAsync("Commercial").Result)
            {
                roleManager.CreateAsync(new Role
                {
                    Name = "Commercial"
                }).Wait();
            }
            // User initialization
            if (userManager.FindByEmailAsync("admin@company.example").Result == null)  // check if not already added
            {
                User user = new User();
                user.UserName = "admin@company.example";
                user.Email = "admin@company.example";
                user.Id = "e5a3339c-4b94-4f61-86f1-2f642ee4efc9";
                // The password comes from the BIDING_ADMIN_PASSWORD environment variable, with a
                // fixed fallback when it is unset; the Id is a fixed value.
                var result = userManager.CreateAsync(user, Environment.GetEnvironmentVariable("BIDING_ADMIN_PASSWORD") ?? "YOUR_ADMIN_PASSWORD").Result;
                // If creation fails, for example because the password breaks the Identity rules,
                // no roles are added and nothing is thrown; the next run tries again, since the
                // email still has no account.
                if (result.Succeeded)     // if adding with password was success let's add admin/publisher/commercial roles
                {
                    userManager.AddToRoleAsync(user, "Administrator").Wait();
                    userManager.AddToRoleAsync(user, "Commercial").Wait();
                    userManager.AddToRoleAsync(user, "Publisher").Wait();
                }
            }
            // We modify the role if needed, just for Administrator
            else
            {
                // Only the Administrator role is restored here, so a missing Publisher or
                // Commercial role stays missing.
                User user = userManager.FindByEmailAsync("admin@company.example").Result;
                if( user != null)
                {
                    bool isAdmin = userManager.IsInRoleAsync(user, "Administrator").Result;
                    if (!isAdmin)
                    {
                        userManager.AddToRoleAsync(user, "Administrator").Wait();
                    }
                }
            }
        }
    }
}
