using System;
using System.Collections.Generic;

namespace Biding.Database.DTO
{
    /// <summary>
    /// User views per role, filled by AutoMapper from the Identity user.
    /// </summary>
    public class UserDTO
    {
        /// <summary>
        /// Groups the inbound classes only; it holds no data.
        /// </summary>
        public struct Request
        {
            public class Publisher : DTO
            {
                public string UserName { get; set; }
                public string Email { get; set; }
                public string PhoneNumber { get; set; }
            }

            public class Commercial : DTO
            {
                public string UserName { get; set; }
                public string Email { get; set; }
                public string PhoneNumber { get; set; }
            }

            /// <summary>
            /// Also carries the lockout flag and the current token, which the blacklist reads.
            /// </summary>
            public class Administrator : DTO
            {
                public string UserName { get; set; }
                public string Email { get; set; }
                public string PhoneNumber { get; set; }
                public bool LockoutEnabled { get; set; }
                public string CurrentToken { get; set; }
                public DateTime? CurrentTokenExpires { get; set; }
            }
        }

        /// <summary>
        /// Groups the outbound classes only; it holds no data.
        /// </summary>
        public struct Result
        {
            public class Publisher : DTO
            {
                public string UserName { get; set; }
                public string Email { get; set; }
                public string PhoneNumber { get; set; }
            }

            public class Commercial : DTO
            {
                public string UserName { get; set; }
                public string Email { get; set; }
                public string PhoneNumber { get; set; }
            }

            /// <summary>
            /// Roles and Companies are filled by UserRoleResolver and UserCompanyResolver.
            /// </summary>
            public class Administrator : DTO
            {
                public string UserName { get; set; }
                public string Email { get; set; }
                public string PhoneNumber { get; set; }
                public bool LockoutEnabled { get; set; }
                public string CurrentToken { get; set; }
                public DateTime? CurrentTokenExpires { get; set; }
                public List<RoleDTO> Roles { get; set; }
                public List<CompanyDTO.Result.Administrator> Companies { get; set; }
            }
        }
    }
}
