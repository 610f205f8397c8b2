using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Format sizes by format, by site format, or by format and size.
    /// </summary>
    public interface IFormatSizeRepository : IRepository<FormatSize>, IDisposable
    {
        Task<List<FormatSize>> GetByFormatId(string idFormat);
        Task<List<FormatSize>> GetByIdSiteFormat(string idSiteFormat);
        Task<List<FormatSize>> GetByFormatIdAndSizeId(string idFormat, string idSize);
    }
}
