/*
 * Publisher-role format service on the CRUD contract. The Publisher alias pins the name to
 * FormatDTO.Request.Publisher alongside the static import.
 */
using Biding.Database.DTO;
using static Biding.Database.DTO.FormatDTO.Request;
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Publisher = Biding.Database.DTO.FormatDTO.Request.Publisher;
using Result = Biding.Database.DTO.FormatDTO.Result.Publisher;


namespace Biding.Database.Service
{
    public interface IFormatServicePublisher : IService<Publisher, Result>
    {

        /// <summary>
        /// Returns a list, so a name may match several formats.
        /// </summary>
        Task<List<Result>> GetByName(string name);
    }
}
