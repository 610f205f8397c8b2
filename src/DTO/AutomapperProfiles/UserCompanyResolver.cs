/*
 * Resolver that fills the companies of an administrator user view by querying the company service
 * with the user's Id. It blocks on the task and throws when no list comes back.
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
    public class UserCompanyResolver : IValueResolver<User, UserDTO.Result.Administrator, List<CompanyDTO.Result.Administrator>>
    {
        ICompanyService CompanyService;

        public UserCompanyResolver(ICompanyService companyService)
        {
            CompanyService = companyService;
        }

        public List<CompanyDTO.Result.Administrator> Resolve(User source, UserDTO.Result.Administrator destination, List<CompanyDTO.Result.Administrator> destMember, ResolutionContext context)
        {
            List<CompanyDTO.Result.Administrator> targetCompanies = null;
            // A null user or an empty Id skips the lookup, so targetCompanies stays null and the
            // throw below is reached.
            if (source != null && !String.IsNullOrEmpty(source.Id))
            {
                targetCompanies = CompanyService.GetByUserId(source.Id).Result;
            }

            // Only a null list throws; an empty list is returned unchanged. The exception carries
            // ErrorCodes.SITE_NOT_FOUND.
            if (targetCompanies == null)
            {
                throw new CommonException(ErrorCodes.SITE_NOT_FOUND);
            }
            return targetCompanies;
        }
    }
}
