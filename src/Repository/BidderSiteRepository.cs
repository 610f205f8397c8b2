using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Links bidders to sites. Reads use the shared Context; Save and GetBySiteAndBidder each
    /// create their own context from the factory.
    /// </summary>
    public class BidderSiteRepository : Repository<BidderSite>, IBidderSiteRepository
    {
        public BidderSiteRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory) { }

        /// <summary>
        /// Saves on a fresh factory context. An empty id gets a new GUID and is inserted; a known
        /// id is updated; an unknown non-empty id is inserted with that id. Zero affected rows
        /// throws DB_SAVE_CHANGE.
        /// </summary>
        public async Task<BidderSite> Save(BidderSite entity)
        {
            if (IsValid(entity))
            {
                using (var _context = ContextFactory.CreateDbContext())
                {
                    EntityEntry<BidderSite> e;
                    if (string.IsNullOrEmpty(entity.Id))
                    {
                        entity.Id = Guid.NewGuid().ToString();
                        e = await _context.AddAsync(entity);
                    }
                    else if (Exist(entity.Id))
                        e = _context.Update(entity);
                    else
                        e = await _context.AddAsync(entity);


                    // Zero can occur when an update changes nothing, which is also reported as a
                    // failure.
                    var result = await _context.SaveChangesAsync();
                    if (result == 0)
                        throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);

                    return e.Entity;
                }
            }
            else
            {
                throw new CommonException(ErrorCodes.DB_NOT_VALID_PARAMETER);
            }

        }

        public async Task<List<BidderSite>> GenerateForABidder(string idBidder) 
        {
            if (string.IsNullOrEmpty(idBidder))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            List<BidderSite> bidderSiteList = new List<BidderSite>();

            // Each missing link is saved through Save on a separate factory context while this
            // loop reads Context.Sites, so every site costs one lookup query and, when absent, one
            // insert. Existing links are skipped, so calling this twice creates no duplicates and
            // returns only the new rows.
            foreach (var site in Context.Sites)
            { 
                var bidderSite = await GetBySiteAndBidder(site.Id, idBidder);
                if(bidderSite is null)
                {
                    BidderSite bs = new BidderSite() { IdBidder = idBidder, IdSite = site.Id, Active = true };
                    bs = await Save(bs);

                    bidderSiteList.Add(bs);
                }
            }

            return bidderSiteList;
        }

        public async Task<List<BidderSite>> GenerateForASite(string idSite)
        {
            if (string.IsNullOrEmpty(idSite))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            List<BidderSite> bidderSiteList = new List<BidderSite>();

            // Same pattern as GenerateForABidder, iterating every bidder; an empty bidder table
            // yields an empty list.
            foreach (var bidder in Context.Bidders)
            {
                var bidderSite = await GetBySiteAndBidder(idSite, bidder.Id);
                if (bidderSite is null)
                {
                    BidderSite bs = new BidderSite() { IdBidder = bidder.Id, IdSite = idSite, Active = true };
                    bs = await Save(bs);

                    bidderSiteList.Add(bs);
                }
            }

            return bidderSiteList;
        }

        public async Task DeleteForABidder(string idBidder)
        {
            if (string.IsNullOrEmpty(idBidder))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            // Deletes every link of the bidder in one SaveChanges; an empty list still calls
            // SaveChanges, which then writes nothing.
            var e = await Context?.BidderSites?.Where(bs => bs.IdBidder == idBidder)?.ToListAsync();
            if(e is not null)
            {
                Context.RemoveRange(e);
                await Context.SaveChangesAsync();
            }
        }

        public async Task DeleteForASite(string idSite)
        {
            if (string.IsNullOrEmpty(idSite))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }
            // Same as DeleteForABidder, keyed on the site.
            var e = await Context?.BidderSites?.Where(bs => bs.IdSite == idSite)?.ToListAsync();
            if (e is not null)
            {
                Context.RemoveRange(e);
                await Context.SaveChangesAsync();
            }
        }

        public override async Task<List<BidderSite>> GetAll()
        {

            var e = await Context.BidderSites
                .Join(Context.Sites, bs => bs.IdSite, s => s.Id, (bs, s) => new { bs, s })
                .Join(Context.Bidders.Join(Context.Companies, b => b.IdCompany, c => c.Id, (b, c) => new { b.Id, c.Name }), fs => fs.bs.IdBidder, c => c.Id, (fs, c) => new { fs.bs, fs.s, c }).ToListAsync();

            // The join is an inner join, so links whose site or bidder (with its company) is absent
            // are left out.
            e.ForEach(r => { r.bs.SiteName = r.s.Name; r.bs.BidderName = r.c.Name; });

            return e.Select(r => r.bs).ToList();
        }

        public override async Task<BidderSite> GetById(string id)
        {
            var e = await Context.BidderSites
                .Join(Context.Sites, bs => bs.IdSite, s => s.Id, (bs, s) => new { bs, s })
                .Join(Context.Bidders.Join(Context.Companies, b => b.IdCompany, c => c.Id, (b, c) => new { b.Id, c.Name }), fs => fs.bs.IdBidder, c => c.Id, (fs, c) => new { fs.bs, fs.s, c }).ToListAsync();

            e.ForEach(r => { r.bs.SiteName = r.s.Name; r.bs.BidderName = r.c.Name; });

            // The full join is enumerated once to fill the names before filtering by id, so the
            // cost grows with the whole table, not with one row.
            return e.Select(r => r.bs).FirstOrDefault(u => u.Id == id);
        }

        public async Task<List<BidderSite>> GetByIdSite(string idSite)
        {
            var e = await Context.BidderSites
                .Where(bs => bs.IdSite == idSite)
                .Join(Context.Sites, bs => bs.IdSite, s => s.Id, (bs, s) => new { bs, s })
                .Join(Context.Bidders.Join(Context.Companies, b => b.IdCompany, c => c.Id, (b, c) => new { b.Id, c.Name }), fs => fs.bs.IdBidder, c => c.Id, (fs, c) => new { fs.bs, fs.s, c })
                .ToListAsync();

            e.ForEach(r => { r.bs.SiteName = r.s.Name; r.bs.BidderName = r.c.Name; });

            // Sorting happens in memory after the names are filled, because BidderName is not a
            // database column here.
            return e.Select(r => r.bs).OrderBy(ord => ord.BidderName).ToList();
        }

        public async Task<List<BidderSite>> GetByIdBidder(string idBidder)
        {
            var e = await Context.BidderSites
                .Where(bs => bs.IdBidder == idBidder)
                .Join(Context.Sites, bs => bs.IdSite, s => s.Id, (bs, s) => new { bs, s })
                .Join(Context.Bidders.Join(Context.Companies, b => b.IdCompany, c => c.Id, (b, c) => new { b.Id, c.Name }), fs => fs.bs.IdBidder, c => c.Id, (fs, c) => new { fs.bs, fs.s, c })
                .ToListAsync();

            e.ForEach(r => { r.bs.SiteName = r.s.Name; r.bs.BidderName = r.c.Name; });

            return e.Select(r => r.bs).OrderBy(ord => ord.SiteName).ToList();
        }

        public async Task<BidderSite> GetBySiteAndBidder(string idSite, string idBidder)
        {
            if (string.IsNullOrEmpty(idSite)) { throw new CommonException(ErrorCodes.SITE_NOT_FOUND); }
            if (string.IsNullOrEmpty(idBidder)) { throw new CommonException(ErrorCodes.BIDDER_NOT_FOUND); }

            using (var _context = ContextFactory.CreateDbContext())
            {
                // Runs on its own short-lived context with no tracking, so the returned row is
                // detached and checking for a link never adds entities to the shared Context.
                // Empty ids throw site- or bidder-not-found rather than returning null.
                return await _context?.BidderSites?.Where(bs => bs.IdSite == idSite)?.Where(bs => bs.IdBidder == idBidder)?.AsNoTracking()?.FirstOrDefaultAsync();
            }
        }
    }

#if false
    public interface IBidderSiteRepository : IRepository<BidderSite>
    {
        Task<List<BidderSite>> GenerateForABidder(string idBidder);
        Task<List<BidderSite>> GenerateForASite(string idSite);
        Task DeleteForABidder(string idBidder);
        Task DeleteForASite(string idSite);
        Task<List<BidderSite>> GetByIdSite(string idSite);
        Task<List<BidderSite>> GetByIdBidder(string idBidder);
        Task<BidderSite> GetBySiteAndBidder(string idSite, string idBidder);
    }
#endif
}
