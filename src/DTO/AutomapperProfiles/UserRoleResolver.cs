/*
 * Resolver that fills the roles of an administrator user view by asking the role service for the
 * user's Id and blocking on the task. It throws when no list is returned.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.Service;
using Biding.Database.Models;
using Biding.Database.Models.Constants;
using Biding.Database.Repository;
using System;
using System.Collections.Generic;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class UserRoleResolver : IValueResolver<User, UserDTO.Result.Administrator, List<RoleDTO>>
    {
        IRoleService RoleService;
        public UserRoleResolver(ISiteRepository siteRepository, IRoleService roleService)
        {
            RoleService = roleService;
        }

        public List<RoleDTO> Resolve(User source, UserDTO.Result.Administrator destination, List<RoleDTO> destMember, ResolutionContext context)
        {
            List<RoleDTO>  targetRoles = null;
            // A null user or an empty Id skips the service, which leaves targetRoles null and
            // leads to the exception below.
            if (source != null && !String.IsNullOrEmpty(source.Id))
            {
                targetRoles = RoleService.GetByUserId(source.Id).Result;
            }

            // Only a null result throws; an empty role list is returned as is. The error code used
            // is ErrorCodes.SITE_NOT_FOUND.
            if (targetRoles == null)
            {
                throw new CommonException(ErrorCodes.SITE_NOT_FOUND);
            }
            return targetRoles;
        }
    }
}
