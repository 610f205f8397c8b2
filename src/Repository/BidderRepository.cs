/*
 * Stores, reads and deletes bidder records, each tied to one company through IdCompany. Save
 * writes through a short-lived context from the factory inside a transaction, while CanDelete,
 * Delete and the prebid-name lookups use the shared injected Context. Reads by id, company or
 * creating user skip rows flagged Deleted and fill each result's ad formats from a second call on
 * the same context before it is disposed. Deletion follows a fixed order: no bidder params may
 * refer to the bidder, the bidder row is removed, and only when that save affects rows is its
 * company deleted through the company repository.
 */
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
    public class BidderRepository : Repository<Bidder>, IBidderRepository
    {
        public BidderRepository(BidingContext context, ICompanyRepository companyRepository, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
            CompanyRepository = companyRepository;
        }

        private ICompanyRepository CompanyRepository { get; }

        public override async Task<Bidder> Save(Bidder bidder)
        {
            using (var _context = ContextFactory.CreateDbContext())
            {
                // The null check runs after the context is created, so a null bidder still has
                // that context disposed by the using block.
                if (bidder == null)
                {
                    throw new CommonException(ErrorCodes.PARAMETER_NULL);
                }

                // Company existence is checked before any transaction is opened; IsValid repeats
                // the same check but throws a critical error instead.
                if (!CompanyRepository.Exist(bidder.IdCompany))
                {
                    throw new CommonException(ErrorCodes.COMPANY_NOT_FOUND);
                }

                using (var transaction = _context.Database.BeginTransaction())
                {
                    if (IsValid(bidder))
                    {
                        try
                        {
                            EntityEntry<Bidder> entityEntry;
                            // Exist picks update or insert; any id not found, including a null or
                            // empty one, takes the insert branch.
                            if (Exist(bidder.Id))
                            {
                                entityEntry = _context.Bidders.Update(bidder);
                            }
                            else
                            {
                                // Only a null or empty id gets a new GUID string; a
                                // caller-supplied id that does not exist yet is inserted
                                // unchanged.
                                if (string.IsNullOrEmpty(bidder.Id))
                                {
                                    bidder.Id = Guid.NewGuid().ToString();
                                }
                                entityEntry = _context.Bidders.Add(bidder);
                            }

                            // Zero affected rows counts as failure; the DB_SAVE_CHANGE exception
                            // thrown here then passes through the CommonException handler below,
                            // which calls RollbackAsync again before rethrowing.
                            if (await _context.SaveChangesAsync() == 0)
                            {
                                await transaction.RollbackAsync();
                                throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                            }
                            await transaction.CommitAsync();
                            // Add and Update track the instance that was passed in, so the caller
                            // gets back that same object, including any Id generated above.
                            return entityEntry.Entity;
                        }
                        catch (CommonException ce)
                        {
                            await transaction.RollbackAsync();
                            throw ce;
                        }
                        catch (Exception ex)
                        {
                            await transaction.RollbackAsync();
                            throw ex;
                        }
                    }
                    else
                    {
                        throw new CommonException(ErrorCodes.DB_NOT_VALID_PARAMETER);
                    }
                }
            }
         }

        public override async Task<bool> CanDelete(string id)
        {

            // Blocks deletion while any bidder parameter still refers to this bidder id; the
            // company check below is given the company id of this bidder.
            if (await Context.BidderParams.Where(bp => bp.IdBidder == id)?.AnyAsync())
            {
                // Ad units has bidder params cant delete
                return false;
            }
            // When no bidder has this id the query yields null, the company check is skipped and
            // the method returns true.
            var idCompany = await Context.Bidders.Where(b => b.Id == id).Select(b => b.IdCompany).FirstOrDefaultAsync();
            if (idCompany != null && !await CompanyRepository.CanDelete(idCompany))
            {
                return false;
            }
            return true;
        }

        public async Task<Bidder> GetByCompanyId(string idCompany)
        {
            using (var _context = ContextFactory.CreateDbContext())
            {
                // With several non-deleted bidders for one company, no ordering fixes which one is
                // returned.
                var result = await _context.BiddersComplete()
                                      .Where(b => b.IdCompany == idCompany)
                                      .FirstOrDefaultAsync(b => !b.Deleted);
                if (result != null)
                {
                    // Ad formats are loaded through the same context, before the using block
                    // disposes it.
                    result.AdFormatBidder = _context.GetAdFormats(result.Id);
                }
                return result;
            }
        }

        public override async Task Delete(string id)
        {
            // Ad Unit Param needs Bidder Id so we cant remove it first.
            // Bidder needs Company id so we cant remove it first.

            if (id == null || id == "")
            {
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);
            }

            if (await CanDelete(id))
            {
                // GetById hides rows flagged Deleted, so a soft-deleted bidder ends in NOT_FOUND
                // here.
                Bidder bidder = await GetById(id);
                if (bidder != null)
                {
                    Company company = await CompanyRepository.GetById(bidder.IdCompany);
                    if (company != null)
                    {
                        try
                        {
                            // The bidder came from a context that GetById already disposed, so
                            // Remove attaches it to the shared Context and marks it deleted.
                            Context.Remove(bidder);

                            // The company is deleted only when removing the bidder saved at least
                            // one row; with zero rows the method returns without error and the
                            // company stays.
                            if (Context.SaveChanges() > 0)
                            {
                                await CompanyRepository.Delete(company.Id);
                            }
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }
                    else
                    {
                        // A stored bidder whose company cannot be loaded is treated as critical
                        // rather than as a plain not-found.
                        throw new CriticalException(ErrorCodes.BIDDER_COMPANY_NOT_FOUND);
                    }
                }
                else
                {
                    throw new CommonException(ErrorCodes.NOT_FOUND);
                }
            }
            else
            {
                throw new CommonException(ErrorCodes.CANT_DELETE);
            }
        }

        public override async Task<List<Bidder>> GetAll()
        {
            using (var _context = ContextFactory.CreateDbContext())
            {
                // Unlike GetById, the bidders returned here do not have their ad formats filled.
                return _context.BiddersComplete().Where(b => !b.Deleted).ToList();
            }
        }

        public override async Task<Bidder> GetById(string id)
        {
            using (var _context = ContextFactory.CreateDbContext())
            {
                var result = await _context.BiddersComplete()
                                          .Where(b => b.Id == id)
                                          .FirstOrDefaultAsync(b => !b.Deleted);
                if (result != null)
                {
                    result.AdFormatBidder = _context.GetAdFormats(result.Id);
                }
                return result;
            }
        }

        public override bool IsValid(Bidder bidder)
        {
            // Never returns false: the result is either true or an ADVERTISER_COMPANY_NOT_FOUND
            // exception.
            if (CompanyRepository.Exist(bidder.IdCompany))
            {
                return true;
            }
            else
            {
                throw new CriticalException(ErrorCodes.ADVERTISER_COMPANY_NOT_FOUND);
            }
        }

        public async Task<List<Bidder>> GetByUserId(string id)
        {
            using (var _context = ContextFactory.CreateDbContext())
            {
                var result = _context.BiddersComplete()
                       .Where(b => b.CreationIdUser == id)
                       .Where(b => !b.Deleted)
                       .ToList();
                // GetAdFormats is called once per bidder, and every call finishes before the
                // context is disposed.
                result.ForEach(b =>
                {
                    b.AdFormatBidder = _context.GetAdFormats(b.Id);
                });
                return result;
            }
        }

        public async Task<bool> ExistByPrebidName(string prebidName)
        {
            // Soft-deleted bidders are not filtered out, so a prebid name held by a deleted bidder
            // still reports as existing.
            if (await Context.Bidders.Where(b => b.PrebidName == prebidName).FirstOrDefaultAsync() != null)
            {
                return true;
            }

            return false;
        }

        public async Task<Bidder> GetByPrebidName(string prebidName)
        {
           // Neither deleted rows are excluded nor ad formats loaded here, unlike the
           // advertiser-specific lookup below.
           return await Context.BiddersComplete().FirstOrDefaultAsync(x => x.PrebidName == prebidName);
        }

        public async Task<Bidder> GetByPrebidNameAndIdAdvertiser(string prebidName, string idAdvertiser)
        {
            // A match must share both prebid name and advertiser id and must not be flagged
            // Deleted.
            return await Context.BiddersComplete().FirstOrDefaultAsync(x => x.PrebidName == prebidName && x.IdAdvertiser == idAdvertiser && !x.Deleted);
        }

    }
}
