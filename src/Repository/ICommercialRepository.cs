/*
 * Declares commercial lookups by company, user and publisher, and by user and commercial id
 * together; the last returns a single commercial.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface ICommercialRepository : IRepository<Commercial>, IDisposable
    {
        Task<Commercial> GetByCompanyId(string idCompany);
        Task<Commercial> Save(Commercial commercial);
        Task<List<Commercial>> GetByUserId(string id);
        Task<Commercial> GetByUserIdAndId(string idUser, string idCommercial);
        Task<Commercial> GetByIdPublisher(string idPublisher);
    }
}
