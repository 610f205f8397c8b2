using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Repository for prospective sites. The forms that take a user id keep only the prospects of
    /// that user (IdUser).
    /// </summary>
    public class SiteProspectRepository : Repository<SiteProspect>, ISiteProspectRepository
    {
        public SiteProspectRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }

        public async Task<bool> ExistByDomainName(string domainName)
        {
            return await Context.SiteProspects.Where(sp => sp.Domain == domainName).AnyAsync();
        }

        /// <summary>
        /// True when a prospect has this domain or this name; an empty value is not looked for.
        /// </summary>
        public async Task<bool> ExistByDomainNameOrName(string domainName = "", string name = "")
        {
            return await Context.SiteProspects
                .Where(sp => (!string.IsNullOrEmpty(domainName) && sp.Domain == domainName) || (!string.IsNullOrEmpty(name) && sp.Name == name))
                .AnyAsync();
        }

        public async Task<SiteProspect> GetByIdAndIdUser(string id, string idUser)
        {
            return await Context.SiteProspects.FirstOrDefaultAsync(sp => sp.Id == id && sp.IdUser == idUser);
        }

        public async Task<List<SiteProspect>> GetAll(string idUser)
        {
            return await Context.SiteProspects.Where(sp => sp.IdUser == idUser).ToListAsync();
        }

        public async Task<List<SiteProspect>> GetByFilter(SiteProspectFilterAdministrator filter)
        {
            return await Page(Filter(Context.SiteProspects, filter), filter).ToListAsync();
        }

        public async Task<List<SiteProspect>> GetByFilter(SiteProspectFilterAdministrator filter, string idUser)
        {
            return await Page(Filter(Context.SiteProspects.Where(sp => sp.IdUser == idUser), filter), filter).ToListAsync();
        }

        /// <summary>
        /// The number of prospects the filter matches, before paging.
        /// </summary>
        public async Task<int> CountByFilter(SiteProspectFilterAdministrator filter)
        {
            return await Filter(Context.SiteProspects, filter).CountAsync();
        }

        public async Task<int> CountByFilter(SiteProspectFilterAdministrator filter, string idUser)
        {
            return await Filter(Context.SiteProspects.Where(sp => sp.IdUser == idUser), filter).CountAsync();
        }

        /// <summary>
        /// Each criterion applies only when set; lists must hold at least one id and the date
        /// bounds are inclusive. The name matches by containment, ignoring case.
        /// </summary>
        private static IQueryable<SiteProspect> Filter(IQueryable<SiteProspect> siteProspects, SiteProspectFilterAdministrator filter)
        {
            if (filter.IdSiteProspects != null && filter.IdSiteProspects.Count > 0)
                siteProspects = siteProspects.Where(sp => filter.IdSiteProspects.Contains(sp.Id));
            if (filter.IdSiteProspectStatus != null && filter.IdSiteProspectStatus.Count > 0)
                siteProspects = siteProspects.Where(sp => filter.IdSiteProspectStatus.Contains(sp.IdSiteProspectStatus));
            if (filter.IdUsers != null && filter.IdUsers.Count > 0)
                siteProspects = siteProspects.Where(sp => filter.IdUsers.Contains(sp.IdUser));
            if (filter.BeginCreationDate != null)
                siteProspects = siteProspects.Where(sp => sp.CreationDate >= filter.BeginCreationDate);
            if (filter.EndCreationDate != null)
                siteProspects = siteProspects.Where(sp => sp.CreationDate <= filter.EndCreationDate);
            if (filter.BeginModificationDate != null)
                siteProspects = siteProspects.Where(sp => sp.ModificationDate >= filter.BeginModificationDate);
            if (filter.EndModificationDate != null)
                siteProspects = siteProspects.Where(sp => sp.ModificationDate <= filter.EndModificationDate);
            if (filter.BeginLastEmail != null)
                siteProspects = siteProspects.Where(sp => sp.LastMail >= filter.BeginLastEmail);
            if (filter.EndLastEmail != null)
                siteProspects = siteProspects.Where(sp => sp.LastMail <= filter.EndLastEmail);
            if (!string.IsNullOrEmpty(filter.siteProspectName))
                siteProspects = siteProspects.Where(sp => sp.Name.ToLower().Contains(filter.siteProspectName.ToLower()));
            return siteProspects;
        }

        /// <summary>
        /// Newest first; start and end are row indexes, end exclusive (start 20, end 40 gives rows
        /// 20 to 39). An end not above start returns every row.
        /// </summary>
        private static IQueryable<SiteProspect> Page(IQueryable<SiteProspect> siteProspects, SiteProspectFilterAdministrator filter)
        {
            siteProspects = siteProspects.OrderByDescending(sp => sp.CreationDate);
            if (filter.end > filter.start)
                siteProspects = siteProspects.Skip(filter.start).Take(filter.end - filter.start);
            return siteProspects;
        }
    }
}
