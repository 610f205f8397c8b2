/*
 * Declares the generic contract that most repositories here extend, for entity types derived from
 * Entity and identified by string ids.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IRepository<EntityType> : IDisposable where EntityType : Entity
    {
        Task<EntityType> Save(EntityType entity);
        Task Delete(string id);
        Task<List<EntityType>> GetAll();
        Task<EntityType> GetById(string id);
        /// <summary>
        /// Exist and IsValid are synchronous; the other members return tasks.
        /// </summary>
        bool Exist(string id);
        bool IsValid(EntityType entity);
        Task<bool> CanDelete(string Id);
        Task<bool> IsInit();
    }
}
