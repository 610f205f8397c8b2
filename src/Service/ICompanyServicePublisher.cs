/*
 * Publisher-role company service, typed with Publisher DTOs for request and result. It mirrors the
 * commercial variant's user-scoped lookups.
 */
using Biding.Database.DTO;
using static Biding.Database.DTO.CompanyDTO.Request;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Biding.Database.Service
{
    public interface ICompanyServicePublisher : IService<Publisher, DTO.CompanyDTO.Result.Publisher>
    {
        /// <summary>
        /// The result type is written fully qualified, with no alias.
        /// </summary>
        Task<DTO.CompanyDTO.Result.Publisher> GetByIdAndUserId(string idCompany, string idUser);

        Task<List<DTO.CompanyDTO.Result.Publisher>> GetByUserId(string idUser);
    }
}
