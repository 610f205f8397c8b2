/*
 * Stores and reads daily bidder statements through Entity Framework Core. Bulk inserts and updates
 * each open their own context from the factory and stamp dates on every row, plus new ids on
 * insert. They then save once inside a transaction, and a save that writes nothing is rolled back
 * and raised as a CommonException. Lookups and the filtered report read through the base Context.
 * The report narrows rows by bidder, site and an inclusive day range, sums the figures per the
 * chosen grouping, then computes percentage gaps between the bidder and EvlaVo totals in memory.
 */
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public class BidderStatementRepository : Repository<BidderStatement>, IBidderStatementRepository
    {
        public BidderStatementRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }
        public async Task CreateRange(List<BidderStatement> bidderStatements)
        {
            using BidingContext context = this.ContextFactory.CreateDbContext();
            // The context is created before this check, and the using declaration disposes it on
            // this early exit too.
            if (bidderStatements == null)
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            using var transaction = await context.Database.BeginTransactionAsync();
            try
            {
                // Any caller-supplied Id or CreationDate is overwritten, so every row inserted
                // here gets a fresh GUID string and the current UTC time.
                bidderStatements.ForEach(bidderParam =>
                {
                    bidderParam.CreationDate = DateTime.UtcNow;
                    bidderParam.Id = Guid.NewGuid().ToString();
                });
                context.BidderStatements.AddRange(bidderStatements);
                // An empty list saves zero rows, so it ends here with DB_SAVE_CHANGE rather than
                // succeeding silently.
                if (await context.SaveChangesAsync() == 0)
                {
                    await transaction.RollbackAsync();
                    throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                }
                await transaction.CommitAsync();
            }
            catch (CommonException ex)
            {
                await transaction.RollbackAsync();
                throw ex;
            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                throw ex;
            }
        }

        public async Task UpdateRange(List<BidderStatement> bidderStatements)
        {
            using BidingContext context = this.ContextFactory.CreateDbContext();
            if (bidderStatements == null)
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            using var transaction = await context.Database.BeginTransactionAsync();
            try
            {
                bidderStatements.ForEach(bidderParam =>
                {
                    bidderParam.ModificationDate = DateTime.UtcNow;
                });
                // The rows are not tracked by this fresh context, so UpdateRange attaches them as
                // Modified and every column is written. CreationDate is sent back exactly as the
                // caller holds it.
                context.BidderStatements.UpdateRange(bidderStatements);
                if (await context.SaveChangesAsync() == 0)
                {
                    await transaction.RollbackAsync();
                    throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                }
                await transaction.CommitAsync();
            }
            catch (CommonException ex)
            {
                await transaction.RollbackAsync();
                throw ex;
            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                throw ex;
            }
        }

        public async Task<BidderStatement> GetByIdBidderAndDay(string idBidder, DateTime day)
        {
            // Only the date part is compared, so any time of day matches. With no ordering, the
            // row returned among several matches (for example, one per site) is not specified. It
            // is null when none match.
            return await Context.BidderStatements.Where(bst => bst.Day.Date == day.Date).Where(bst => bst.IdBidder == idBidder).FirstOrDefaultAsync();
        }

        public async Task<BidderStatement> GetByIdBidderAndIdSiteAndDay(string idBidder, string idSite, DateTime day)
        {
            return await Context.BidderStatements.Where(bst => bst.Day.Date == day.Date).Where(bst => bst.IdBidder == idBidder).Where(bst => bst.IdSite == idSite).FirstOrDefaultAsync();
        }

        public async Task<List<BidderStatement>> GetByFilter(BidderStatementFilter filter)
        {
            var query = Context.BidderStatements.Select(bst => bst);
            // Null or empty id lists mean no restriction on that field.
            if (filter.IdBidders != null && filter.IdBidders.Any())
                query = query?.Where(req => filter.IdBidders.Contains(req.IdBidder));
            if (filter.IdSites != null && filter.IdSites.Any())
                query = query?.Where(req => filter.IdSites.Contains(req.IdSite));
            // DateTime.MinValue marks an unset bound. Both bounds compare calendar dates and are
            // inclusive.
            if (filter.BeginDateTime != DateTime.MinValue)
                query = query.Where(bst => bst.Day.Date >= filter.BeginDateTime.Date);
            if (filter.EndDateTime != DateTime.MinValue)
                query = query.Where(bst => bst.Day.Date <= filter.EndDateTime.Date);

            // A key part whose flag is off becomes a constant (default DateTime or empty string),
            // so rows collapse across that field. With every flag off, all filtered rows sum into
            // a single statement. Ids and names of ungrouped fields come back empty, and Id is
            // always "".
            var statements = await query
                .GroupBy(args => new
                {
                    Day = filter.GroupByDay ? args.Day.Date : new DateTime(),
                    BidderName = filter.GroupByBidder ? args.BidderName : string.Empty,
                    IdBidder = filter.GroupByBidder ? args.IdBidder : string.Empty,
                    IdAdvertiser = filter.GroupByAdvertiser ? args.IdAdvertiser : string.Empty,
                    AdvertiserName = filter.GroupByAdvertiser ? args.AdvertiserName : string.Empty,
                    IdSite = filter.GroupBySite ? args.IdSite : string.Empty,
                    SiteName = filter.GroupBySite ? args.SiteName : string.Empty,

                })
                .Select(res => new BidderStatement
                {
                    Id = "",
                    Day = res.Key.Day,
                    BidderName = res.Key.BidderName,
                    AdvertiserName = res.Key.AdvertiserName,
                    SiteName = res.Key.SiteName,
                    BidderCANetDollars = res.Sum(bst => bst.BidderCANetDollars),
                    BidderCANetEuros = res.Sum(bst => bst.BidderCANetEuros),
                    BidderImpressions = res.Sum(bst => bst.BidderImpressions),
                    EvlaVoImpressions = res.Sum(bst => bst.EvlaVoImpressions),
                    EvlaVoCANetDollars = res.Sum(bst => bst.EvlaVoCANetDollars),
                    EvlaVoCANetEuros = res.Sum(bst => bst.EvlaVoCANetEuros),
                    EvlaVoRevenuNetDollars = res.Sum(bst => bst.EvlaVoRevenuNetDollars),
                    EvlaVoRevenuNetEuros = res.Sum(bst => bst.EvlaVoRevenuNetEuros),
                    IdAdvertiser = res.Key.IdAdvertiser,
                    IdBidder = res.Key.IdBidder,
                    IdSite = res.Key.IdSite,
                    PublisherRevenuNetDollars = res.Sum(bst => bst.PublisherRevenuNetDollars),
                    PublisherRevenuNetEuros = res.Sum(bst => bst.PublisherRevenuNetEuros)
                })?.ToListAsync();

            statements.ForEach(bst =>
            {
                // The gap is the percentage by which EvlaVo falls short of the bidder, for example
                // bidder 200 and EvlaVo 150 give 25.00. If the bidder has nothing but EvlaVo has
                // some, the gap is -100. If both are zero, the field is left untouched.
                if (bst.BidderCANetEuros > 0)
                    bst.CANetDifference = decimal.Round((bst.BidderCANetEuros - bst.EvlaVoCANetEuros) / bst.BidderCANetEuros * 100, 2, MidpointRounding.AwayFromZero);
                else if (bst.EvlaVoCANetEuros > 0)
                    bst.CANetDifference = -100;
                // decimal.Divide keeps the fraction even when impressions are whole numbers. For
                // example, 1000 bidder against 1234 EvlaVo gives -23.40.
                if (bst.BidderImpressions > 0)
                    bst.ImpressionsDifference = decimal.Round(decimal.Divide(bst.BidderImpressions - bst.EvlaVoImpressions, bst.BidderImpressions) * 100, 2, MidpointRounding.AwayFromZero);
                else if (bst.EvlaVoImpressions > 0)
                    bst.ImpressionsDifference = -100;
            });
            // Sorting happens in memory after the gaps are computed: newest day first, then bidder
            // name descending.
            return statements.OrderByDescending(bst => bst.Day).ThenByDescending(bst => bst.BidderName).ToList();
        }

        public async Task DeleteByDay(DateTime day)
        {
            using BidingContext context = this.ContextFactory.CreateDbContext();
            // Matches the calendar date only. Removal runs without a transaction, and
            // SaveChangesAsync is skipped when nothing matches.
            var res = await context.BidderStatements.Where(st => st.Day.Date == day.Date)?.ToListAsync();
            if (res.Any())
            {
                context.RemoveRange(res);
                await context.SaveChangesAsync();
            }
        }
    }
}
