/*
 * Adds user-and-company pair overloads of Exist and Delete; this Exist is asynchronous, unlike the
 * inherited single-id one.
 */
using Biding.Database.Models;
using Microsoft.AspNetCore.Identity;
using System;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IUserCompanyRepository : IRepository<UserCompany>, IDisposable
    {
        Task<bool> Exist(string idUser, string idCompany);
        Task Delete(string idUser, string idCompany);
    }
}
