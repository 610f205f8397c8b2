/*
 * Stores and queries bidder settings (BidderParam rows) through Entity Framework Core. Writes go
 * through Save and CreateRange. Both validate their input, open a transaction on a context made by
 * the factory, and roll back when SaveChangesAsync reports zero rows or throws. Most read methods
 * also open their own factory context, load the matching settings, then fill AdvertiserName,
 * BidderName and SiteName with one lookup each per row. A few methods use the shared Context from
 * the base class instead, including both delete methods, which remove a fixed advertiser's
 * settings and their format links. OfSiteFormat holds the site-format filter that four of the
 * queries share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Biding.Database.ApplicationException;
using Biding.Database.Models;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Repository for BidderParam built on the generic Repository base, which supplies the Context,
    /// ContextFactory and Exist(id) members used below.
    /// </summary>
    public class BidderParamRepository : Repository<BidderParam>, IBidderParamRepository
    {
        /// <summary>
        /// Used only by Save, to reject a setting whose IdBidder matches no bidder.
        /// </summary>
        private IBidderRepository BidderRepository { get; }
        /// <summary>
        /// Used only by Save, and only when IdSite is set, to reject an unknown site.
        /// </summary>
        private ISiteRepository SiteRepository { get; }
        /// <summary>
        /// Supplies the format name list that the two lookup-by-format-name methods load and search
        /// in memory.
        /// </summary>
        private readonly IGarraVoFormatNameRepository GarraVoFormatNameRepository;
        /// <summary>
        /// The context and factory go to the base class. Methods that call
        /// ContextFactory.CreateDbContext dispose that context through using when they end, while
        /// the other methods share the base Context.
        /// </summary>
        public BidderParamRepository(
            BidingContext context,
            IBidderRepository bidderRepository,
            ISiteRepository siteRepository,
            IGarraVoFormatNameRepository garraVoFormatNameRepository,
            IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
            this.GarraVoFormatNameRepository = garraVoFormatNameRepository;
            this.SiteRepository = siteRepository;
            this.BidderRepository = bidderRepository;
        }
        /// <summary>
        /// Inserts or updates one setting and returns the entity from the entry EF produced. Input
        /// is validated before the transaction opens, so a null setting, an unknown bidder or an
        /// unknown site throws CommonException without touching the database. The choice between
        /// insert and update rests on Exist(Id): an Id that is found is updated and gets a
        /// ModificationDate, otherwise the row is added with a CreationDate.
        /// </summary>
        public async override Task<BidderParam> Save(BidderParam bidderParam)
        {
            using BidingContext _context = this.ContextFactory.CreateDbContext();
            if (bidderParam is null)
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }
            if (!this.BidderRepository.Exist(bidderParam.IdBidder))
            {
                throw new CommonException(ErrorCodes.BIDDER_NOT_FOUND);
            }
            // A null or empty IdSite is allowed and skips the site check; only a set IdSite must
            // exist.
            if (!String.IsNullOrEmpty(bidderParam.IdSite) && !this.SiteRepository.Exist(bidderParam.IdSite))
            {
                throw new CommonException(ErrorCodes.SITE_NOT_FOUND);
            }
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry result;
                if (this.Exist(bidderParam.Id))
                {
                    bidderParam.ModificationDate = DateTime.UtcNow;
                    result = _context.BidderParams.Update(bidderParam);
                }
                else
                {
                    bidderParam.CreationDate = DateTime.UtcNow;
                    // Only a setting that arrives without an Id gets a new GUID and is forced
                    // active. A new setting with a caller-chosen Id keeps its Active value as
                    // given.
                    if (String.IsNullOrEmpty(bidderParam.Id))
                    {
                        bidderParam.Id = System.Guid.NewGuid().ToString();
                        bidderParam.Active = true;
                    }
                    result =  _context.BidderParams.Add(bidderParam);
                }
                // SaveChangesAsync returns the number of rows written. Zero means nothing was
                // stored, and that is turned into DB_SAVE_CHANGE after a rollback.
                var saveResult = await _context.SaveChangesAsync();
                if(saveResult == 0)
                {
                    await transaction.RollbackAsync();
                    throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                }
                await transaction.CommitAsync();
                return (BidderParam) result.Entity;
            }
            catch (CommonException commonException)
            {
                // Every failure inside the try, including the DB_SAVE_CHANGE thrown above, ends in
                // one of these blocks with a rollback, and the same exception is rethrown.
                await transaction.RollbackAsync();
                throw commonException;
            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                throw ex;
            }
        }

        /// <summary>
        /// Loads every setting without change tracking, so the name fields written below exist only
        /// on the returned objects and are not tracked as changes by this context. For each row it
        /// runs three more queries, and each name stays null when no row matches.
        /// </summary>
        public async Task<List<BidderParam>> GetAllAsNoTracking()
        {
            using BidingContext _context = this.ContextFactory.CreateDbContext();
            var result = await _context.BidderParams.AsNoTracking().ToListAsync();
            foreach (var bidderParam in result)
            {
                // Advertiser and bidder names both come from the Companies table through the
                // owner's IdCompany, not from the advertiser or bidder rows themselves.
                bidderParam.AdvertiserName = await (from p in _context.Advertisers
                                                    join c in _context.Companies on p.IdCompany equals c.Id
                                                    where p.Id == bidderParam.IdAdvertiser
                                                    select c.Name).FirstOrDefaultAsync();
                bidderParam.BidderName = await (from b in _context.Bidders
                                                join c in _context.Companies on b.IdCompany equals c.Id
                                                where b.Id == bidderParam.IdBidder
                                                select c.Name).FirstOrDefaultAsync();
                bidderParam.SiteName = await (from s in _context.Sites
                                              where s.Id == bidderParam.IdSite
                                              select s.Name).FirstOrDefaultAsync();
            }
            return result;
        }
        /// <summary>
        /// Inserts a batch in one transaction. Every item gets a fresh GUID Id, a CreationDate and
        /// Active = true, which overwrites any Id or Active the caller set. Unlike Save, no bidder
        /// or site check is made. An empty list adds nothing, so SaveChangesAsync returns 0 and the
        /// call fails with DB_SAVE_CHANGE.
        /// </summary>
        public async Task CreateRange(List<BidderParam> bidderParams)
        {
            using BidingContext _context = this.ContextFactory.CreateDbContext();
            if (bidderParams == null)
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                bidderParams.ForEach(bidderParam =>
                {
                    bidderParam.CreationDate = DateTime.UtcNow;
                    bidderParam.Id = System.Guid.NewGuid().ToString();
                    bidderParam.Active = true;
                });
                _context.BidderParams.AddRange(bidderParams);
                var result = await _context.SaveChangesAsync();
                if (result == 0)
                {
                    await transaction.RollbackAsync();
                    throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                }
                await transaction.CommitAsync();
            }
            catch (CommonException commonException)
            {
                await transaction.RollbackAsync();
                throw commonException;
            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                throw ex;
            }
        }
        /// <summary>
        /// True only when the format name is known and an active setting matches the domain, the
        /// Prebid bidder name and that format name. The whole format list is loaded on each call.
        /// </summary>
        public async Task<bool> BidderParamExistBySiteAndPrebidNameAndGarraVoFormatName(string domainName, string prebidName, string garraVoFormatName)
        {
            // The format name is resolved through the format name repository's list, and its
            // stored Name is what the query compares; an unknown name has no setting.
            GarraVoFormatName garraVoFormatNameObj = (await GarraVoFormatNameRepository.GetAll()).Find(fn => fn.Name == garraVoFormatName);
            return garraVoFormatNameObj != null && await Context.BidderParams.Where(bp =>
                   bp.DomainName == domainName &&
                   bp.PrebidBidderName == prebidName &&
                   bp.GarraVoFormatName == garraVoFormatNameObj.Name &&
                   bp.Active).AnyAsync();
        }
        /// <summary>
        /// Returns every setting of the advertiser, active or not, through the shared base Context.
        /// The rows stay tracked by that context, and no names are filled in.
        /// </summary>
        public async Task<List<BidderParam>> GetAdvertiserBidderParamsByAdvertiserId(string id)
        {
            return await Context.BidderParams.Where(bp => bp.IdAdvertiser == id).ToListAsync();
        }
        /// <summary>
        /// Returns the first active setting that matches the domain, the Prebid bidder name and the
        /// format name, or null when none matches. There is no OrderBy, so which of several matches
        /// comes first is left to the database.
        /// </summary>
        public async Task<BidderParam> GetBidderParamBySiteAndPrebidNameAndGarraVoFormatName(string domainName, string prebidName, string garraVoFormatName)
        {
            GarraVoFormatName garraVoFormatNameObj = (await GarraVoFormatNameRepository.GetAll()).Find(fn => fn.Name == garraVoFormatName);
            return await Context.BidderParams.Where(bp => 
                bp.DomainName == domainName &&
                bp.PrebidBidderName == prebidName &&
                bp.GarraVoFormatName == garraVoFormatNameObj.Name &&
                bp.Active).FirstOrDefaultAsync();
        }
        /// <summary>
        /// Deletes every setting of the fixed advertiser id, together with the FormatBidderParams
        /// rows that link those settings to formats. Both sets are loaded, marked for removal on
        /// the shared Context and written by one SaveChangesAsync. Its result is not checked, so
        /// deleting nothing is not an error.
        /// </summary>
        public async Task DeleteTheGalnorelOldParams()
        {
            var formatsBidderParams = Context.FormatBidderParams;
            // The join keeps only the link rows whose setting belongs to that advertiser.
            List<FormatBidderParam> formatBidderParamsFromDb = await (from fbp in formatsBidderParams
                                                    join bp in Context.BidderParams on fbp.IdBidderParam equals bp.Id
                                                    where bp.IdAdvertiser == "fa83c294-382e-44ef-9107-eb6be6530bab"
                                                    select fbp).ToListAsync();
            Context.FormatBidderParams.RemoveRange(formatBidderParamsFromDb);
            List<BidderParam> bidderParams = await Context.BidderParams.Where(bp => bp.IdAdvertiser == "fa83c294-382e-44ef-9107-eb6be6530bab").ToListAsync();

            Context.BidderParams.RemoveRange(bidderParams);
            await this.Context.SaveChangesAsync();
        }
        /// <summary>
        /// Same deletion as DeleteTheGalnorelOldParams, narrowed to the given site for both the
        /// link rows and the settings.
        /// </summary>
        public async Task DeleteTheGalnorelOldParamsByIdSite(string idSite)
        {
            var formatsBidderParams = Context.FormatBidderParams;
            List<FormatBidderParam> formatBidderParamsFromDb = await (from fbp in formatsBidderParams
                                                                      join bp in Context.BidderParams on fbp.IdBidderParam equals bp.Id
                                                                      where bp.IdAdvertiser == "fa83c294-382e-44ef-9107-eb6be6530bab"
                                                                      where bp.IdSite == idSite
                                                                      select fbp).ToListAsync();
            Context.FormatBidderParams.RemoveRange(formatBidderParamsFromDb);
            List<BidderParam> bidderParams = await Context.BidderParams.Where(bp => bp.IdAdvertiser == "fa83c294-382e-44ef-9107-eb6be6530bab").Where(bp => bp.IdSite == idSite).ToListAsync();

            Context.BidderParams.RemoveRange(bidderParams);
            await this.Context.SaveChangesAsync();

        }
        /// <summary>
        /// Settings of every site that belongs to the publisher, active and inactive alike. The
        /// inner join on IdSite leaves out settings with no site, or with a site that is not in
        /// Sites.
        /// </summary>
        public async Task<List<BidderParam>> GetByPublisherId(string id)
        {
            using BidingContext _context = this.ContextFactory.CreateDbContext();
            var result = await (from bp in _context.BidderParams
                                join s in _context.Sites on bp.IdSite equals s.Id
                                where s.IdPublisher == id
                                select bp).ToListAsync();
            foreach (var bidderParam in result)
            {
                bidderParam.AdvertiserName = await (from p in _context.Advertisers
                          join c in _context.Companies on p.IdCompany equals c.Id
                          where p.Id == bidderParam.IdAdvertiser
                          select c.Name).FirstOrDefaultAsync();
                bidderParam.BidderName = await (from b in _context.Bidders
                                          join c in _context.Companies on b.IdCompany equals c.Id
                                          where b.Id == bidderParam.IdBidder
                                          select c.Name).FirstOrDefaultAsync();
                bidderParam.SiteName = await (from s in _context.Sites
                                               where s.Id == bidderParam.IdSite
                                               select s.Name).FirstOrDefaultAsync();
            }
            return result;
        }
        /// <summary>
        /// Settings linked to the format through FormatBidderParams. Each link row yields one
        /// result, so a setting linked to the same format by two rows is returned twice.
        /// </summary>
        public async Task<List<BidderParam>> GetByFormatId(string idFormat)
        {
            using BidingContext _context = this.ContextFactory.CreateDbContext();
            var result = await (from bp in _context.BidderParams
                                join fbp in _context.FormatBidderParams on bp.Id equals fbp.IdBidderParam
                                where fbp.IdFormat == idFormat
                                select bp).ToListAsync();

            foreach (var bidderParam in result)
            {
                bidderParam.AdvertiserName = await (from p in _context.Advertisers
                                                    join c in _context.Companies on p.IdCompany equals c.Id
                                                    where p.Id == bidderParam.IdAdvertiser
                                                    select c.Name).FirstOrDefaultAsync();
                bidderParam.BidderName = await (from b in _context.Bidders
                                                join c in _context.Companies on b.IdCompany equals c.Id
                                                where b.Id == bidderParam.IdBidder
                                                select c.Name).FirstOrDefaultAsync();
                bidderParam.SiteName = await (from s in _context.Sites
                                              where s.Id == bidderParam.IdSite
                                              select s.Name).FirstOrDefaultAsync();
            }
            return result;
        }
        /// <summary>
        /// Settings that have no FormatBidderParams row for the format, including settings linked
        /// to no format at all. The inner Where/Select/Contains is part of the same query and is
        /// not loaded first.
        /// </summary>
        public async Task<List<BidderParam>> GetBidderParamsNotInFormat(string idFormat)
        {
            using BidingContext _context = this.ContextFactory.CreateDbContext();
            var query = _context.FormatBidderParams;
            var _bidderParamsIds = _context.BidderParams;
            var result = await _bidderParamsIds.Where(bp => !query.Where(fbp => fbp.IdFormat == idFormat).Select(fbp => fbp.IdBidderParam).Contains(bp.Id)).ToListAsync();

            foreach (var bidderParam in result)
            {
                bidderParam.AdvertiserName = await (from p in _context.Advertisers
                                                    join c in _context.Companies on p.IdCompany equals c.Id
                                                    where p.Id == bidderParam.IdAdvertiser
                                                    select c.Name).FirstOrDefaultAsync();
                bidderParam.BidderName = await (from b in _context.Bidders
                                                join c in _context.Companies on b.IdCompany equals c.Id
                                                where b.Id == bidderParam.IdBidder
                                                select c.Name).FirstOrDefaultAsync();
                bidderParam.SiteName = await (from s in _context.Sites
                                              where s.Id == bidderParam.IdSite
                                              select s.Name).FirstOrDefaultAsync();
            }
            return result;
        }
        /// <summary>
        /// Only the site format's active settings on active sites that have a non-empty advertiser
        /// are returned.
        /// </summary>
        public async Task<List<BidderParam>> GetBySiteFormatId(string idSiteFormat)
        {
            using BidingContext _context = this.ContextFactory.CreateDbContext();
            // The site must have the status given by ISiteStatusRepository.SiteStatusValide, and
            // these filters are composed before OfSiteFormat narrows the rows further. ToList runs
            // the whole query synchronously.
            var result = OfSiteFormat(_context, (from s in _context.Sites
                               where s.IdSiteStatus == ISiteStatusRepository.SiteStatusValide.Id
                               join bp in _context.BidderParams on s.Id equals bp.IdSite
                               where bp.IdAdvertiser != ""
                               where bp.Active
                               select bp), idSiteFormat).ToList();
            foreach (var bidderParam in result)
            {
                bidderParam.AdvertiserName = await (from p in _context.Advertisers
                                                    join c in _context.Companies on p.IdCompany equals c.Id
                                                    where p.Id == bidderParam.IdAdvertiser
                                                    select c.Name).FirstOrDefaultAsync();
                bidderParam.BidderName = await (from b in _context.Bidders
                                                join c in _context.Companies on b.IdCompany equals c.Id
                                                where b.Id == bidderParam.IdBidder
                                                select c.Name).FirstOrDefaultAsync();
                bidderParam.SiteName = await (from s in _context.Sites
                                              where s.Id == bidderParam.IdSite
                                              select s.Name).FirstOrDefaultAsync();
            }
            return result;
        }
        /// <summary>
        /// The settings of the site format's site that are linked to its format.
        /// </summary>
        private static IQueryable<BidderParam> OfSiteFormat(BidingContext _context, IQueryable<BidderParam> bidderParams, string idSiteFormat)
        {
            return bidderParams.Where(bp => _context.SiteFormats.Any(sf => sf.Id == idSiteFormat && sf.IdSite == bp.IdSite && _context.FormatBidderParams.Any(fbp => fbp.IdFormat == sf.IdFormat && fbp.IdBidderParam == bp.Id)));
        }
        /// <summary>
        /// All settings of the site format's site linked to its format, active or not.
        /// </summary>
        public async Task<List<BidderParam>> GetAllWithInactivesBySiteFormatId(string idSiteFormat)
        {
            using BidingContext _context = this.ContextFactory.CreateDbContext();
            var _bidderParamsIds = _context.BidderParams;
            // No active or site-status filter is added here, unlike GetBySiteFormatId.
            var bidderParamsIds = await OfSiteFormat(_context, _bidderParamsIds, idSiteFormat).ToListAsync();
            var result = new List<BidderParam>();
            foreach (var bidderParam in bidderParamsIds)
            {
                // Names are filled on the object returned by Clone, and those objects, not the
                // loaded entities, make up the result.
                var bidderParamCopie = (BidderParam) bidderParam.Clone<BidderParam>();
                bidderParamCopie.AdvertiserName = await (from p in _context.Advertisers
                          join c in _context.Companies on p.IdCompany equals c.Id
                          where p.Id == bidderParamCopie.IdAdvertiser
                          select c.Name).FirstOrDefaultAsync();
                bidderParamCopie.BidderName = await (from b in _context.Bidders
                                                join c in _context.Companies on b.IdCompany equals c.Id
                                                where b.Id == bidderParamCopie.IdBidder
                                                select c.Name).FirstOrDefaultAsync();
                bidderParamCopie.SiteName = await (from s in _context.Sites
                                              where s.Id == bidderParamCopie.IdSite
                                              select s.Name).FirstOrDefaultAsync();
                result.Add(bidderParamCopie);
            }
            return result;
        }
        /// <summary>
        /// Active and inactive settings that are joined to an existing site. Settings without a
        /// matching site row are left out. Each filter member applies when it is set; the site
        /// format as in GetAllWithInactivesBySiteFormatId.
        /// </summary>
        public async Task<List<BidderParam>> GetAllWithInactivesByFilter(BidderParamFilter filter)
        {
            using BidingContext _context = this.ContextFactory.CreateDbContext();
            var query = from s in _context.Sites
                        join bp in _context.BidderParams on s.Id equals bp.IdSite
                        select bp;
            // A null or empty list means no bidder filter; otherwise Contains limits the rows to
            // the listed bidder ids.
            if (filter.IdBidders != null && filter.IdBidders.Any())
                query = query.Where(bp => filter.IdBidders.Contains(bp.IdBidder));
            // Same rule for format name ids, compared with IdGarraVoFormatName.
            if (filter.IdGarraVoFormatNames != null && filter.IdGarraVoFormatNames.Any())
                query = query.Where(bp => filter.IdGarraVoFormatNames.Contains(bp.IdGarraVoFormatName));
            // A null or empty IdSiteFormat skips the site-format filter. When no filter member is
            // set, every setting joined to a site is returned.
            if (!string.IsNullOrEmpty(filter.IdSiteFormat))
                query = OfSiteFormat(_context, query, filter.IdSiteFormat);
            // The filters above are only composed; ToList runs the combined query here,
            // synchronously.
            var result = query.ToList();
            foreach (var bidderParam in result)
            {
                bidderParam.AdvertiserName = await (from p in _context.Advertisers
                                                    join c in _context.Companies on p.IdCompany equals c.Id
                                                    where p.Id == bidderParam.IdAdvertiser
                                                    select c.Name).FirstOrDefaultAsync();
                bidderParam.BidderName = await (from b in _context.Bidders
                                                join c in _context.Companies on b.IdCompany equals c.Id
                                                where b.Id == bidderParam.IdBidder
                                                select c.Name).FirstOrDefaultAsync();
                bidderParam.SiteName = await (from s in _context.Sites
                                              where s.Id == bidderParam.IdSite
                                              select s.Name).FirstOrDefaultAsync();
            }
            return result;
        }
        /// <summary>
        /// Returns the site format's settings of the fixed advertiser used by the delete methods above.
        /// </summary>
        public async Task<List<BidderParam>> GetBidderParamsGarraVoBySiteFormatId(string idSiteFormat)
        {
            using BidingContext _context = this.ContextFactory.CreateDbContext();
            // Only the fixed advertiser's rows are passed to OfSiteFormat, with no active or
            // site-status filter.
            var result = await OfSiteFormat(_context, _context.BidderParams.Where(bp => bp.IdAdvertiser == "fa83c294-382e-44ef-9107-eb6be6530bab"), idSiteFormat).ToListAsync();
            foreach (var bidderParam in result)
            {
                bidderParam.AdvertiserName = await (from p in _context.Advertisers
                                                    join c in _context.Companies on p.IdCompany equals c.Id
                                                    where p.Id == bidderParam.IdAdvertiser
                                                    select c.Name).FirstOrDefaultAsync();
                bidderParam.BidderName = await (from b in _context.Bidders
                                                join c in _context.Companies on b.IdCompany equals c.Id
                                                where b.Id == bidderParam.IdBidder
                                                select c.Name).FirstOrDefaultAsync();
                bidderParam.SiteName = await (from s in _context.Sites
                                              where s.Id == bidderParam.IdSite
                                              select s.Name).FirstOrDefaultAsync();
            }
            return result;
        }
        /// <summary>
        /// Every setting of the fixed advertiser id, active or not, with the three names filled as
        /// in the other readers.
        /// </summary>
        public async Task<List<BidderParam>> GetBidderParamsGarraVo()
        {
            using BidingContext _context = this.ContextFactory.CreateDbContext();
            var result = await _context.BidderParams.Where(bp => bp.IdAdvertiser == "fa83c294-382e-44ef-9107-eb6be6530bab").ToListAsync();

            foreach (var bidderParam in result)
            {
                bidderParam.AdvertiserName = await (from p in _context.Advertisers
                                                    join c in _context.Companies on p.IdCompany equals c.Id
                                                    where p.Id == bidderParam.IdAdvertiser
                                                    select c.Name).FirstOrDefaultAsync();
                bidderParam.BidderName = await (from b in _context.Bidders
                                                join c in _context.Companies on b.IdCompany equals c.Id
                                                where b.Id == bidderParam.IdBidder
                                                select c.Name).FirstOrDefaultAsync();
                bidderParam.SiteName = await (from s in _context.Sites
                                              where s.Id == bidderParam.IdSite
                                              select s.Name).FirstOrDefaultAsync();
            }
            return result;
        }
        /// <summary>
        /// Settings of one bidder whose advertiser id is not the empty string. A null or empty
        /// idBidder throws PARAMETER_NULL before any context is created.
        /// </summary>
        public async Task<List<BidderParam>> GetAdvertiserBidderParamsByBidderId(string idBidder)
        {
            if (string.IsNullOrEmpty(idBidder))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }
            using BidingContext _context = this.ContextFactory.CreateDbContext();
            var result = await _context.BidderParams.Where(bp => bp.IdBidder == idBidder && bp.IdAdvertiser != "").ToListAsync(); 
            foreach (var bidderParam in result)
            {
                bidderParam.AdvertiserName = await (from p in _context.Advertisers
                                                    join c in _context.Companies on p.IdCompany equals c.Id
                                                    where p.Id == bidderParam.IdAdvertiser
                                                    select c.Name).FirstOrDefaultAsync();
                bidderParam.BidderName = await (from b in _context.Bidders
                                                join c in _context.Companies on b.IdCompany equals c.Id
                                                where b.Id == bidderParam.IdBidder
                                                select c.Name).FirstOrDefaultAsync();
                bidderParam.SiteName = await (from s in _context.Sites
                                              where s.Id == bidderParam.IdSite
                                              select s.Name).FirstOrDefaultAsync();
            }

            return result;
        }
    }
}
