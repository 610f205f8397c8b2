/*
 * Declares reads of site format size rows by site format, or by site format and size together;
 * both return lists.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface ISiteFormatSizeRepository : IRepository<SiteFormatSize>, IDisposable
    {
        Task<List<SiteFormatSize>> GetBySiteFormatId(string idSiteFormat);

        Task<List<SiteFormatSize>> GetBySiteFormatIdAndSizeId(string idSiteFormat, string idSize);
    }
}
