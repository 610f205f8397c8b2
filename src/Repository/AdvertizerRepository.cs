/*
 * Stores and reads advertiser records, each linked to a company. Every read joins the company, its
 * optional parent company and its optional country, then copies their names onto the returned
 * advertiser. Reads, Delete and CreateIfNotExist use the shared Context. Save opens its own
 * context from ContextFactory and wraps the write in a transaction. The company repository is used
 * to check that the company exists, to look it up, and to delete it after its advertiser is
 * deleted.
 */
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public class AdvertizerRepository : Repository<Advertiser>, IAdvertiserRepository
    {
        /// <summary>
        /// The context and factory go to the base class; the company repository is kept for company
        /// existence checks, lookups and the company delete that follows an advertiser delete.
        /// </summary>
        public AdvertizerRepository(BidingContext context, ICompanyRepository companyRepository, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory) 
        {
            CompanyRepository = companyRepository;
        }

        private ICompanyRepository CompanyRepository { get; }
        /// <summary>
        /// The company join is an inner join, so an advertiser whose IdCompany matches no company
        /// row is left out. The parent company and country joins are left joins through
        /// DefaultIfEmpty, so a missing one yields null there.
        /// </summary>
        public override async Task<List<Advertiser>> GetAll()
        {
            var advertisers = await (from adv in Context.Advertisers
                                     join c in Context.Companies on adv.IdCompany equals c.Id
                                     join pc in Context.Companies on c.IdParentCompany equals pc.Id into parentCompanies
                                     from pc in parentCompanies.DefaultIfEmpty()
                                     join co in Context.Countries on c.IdCountry equals co.Id into countries
                                     from co in countries.DefaultIfEmpty()
                                     select new { adv, c, pc, co }).ToListAsync();

            // This runs in memory after ToListAsync and sets the display names on the advertiser
            // objects themselves. A missing parent company or country becomes an empty string
            // rather than null.
            return advertisers
                .Select(res => {
                    res.adv.CompanyName = res.c.Name;
                    res.adv.ParentCompanyName = res.pc?.Name ?? string.Empty;
                    res.adv.CountryName = res.co?.Name ?? string.Empty;
                    return res.adv;
                }).ToList();
        }

        /// <summary>
        /// Uses the same joins filtered on the advertiser id. It returns null both when no
        /// advertiser has that id and when its company row is missing.
        /// </summary>
        public override async Task<Advertiser> GetById(string id)
        {
            var advertisers = await (from adv in Context.Advertisers
                                     join c in Context.Companies on adv.IdCompany equals c.Id
                                     join pc in Context.Companies on c.IdParentCompany equals pc.Id into parentCompanies
                                     from pc in parentCompanies.DefaultIfEmpty()
                                     join co in Context.Countries on c.IdCountry equals co.Id into countries
                                     from co in countries.DefaultIfEmpty()
                                     where adv.Id == id
                                     select new { adv, c, pc, co }).ToListAsync();

            return advertisers
                .Select(res => {
                    res.adv.CompanyName = res.c.Name;
                    res.adv.ParentCompanyName = res.pc?.Name ?? string.Empty;
                    res.adv.CountryName = res.co?.Name ?? string.Empty;
                    return res.adv;
                }).FirstOrDefault();
        }

        /// <summary>
        /// Filters on the company id. If several advertisers share a company, only the first row of
        /// the unordered result is returned.
        /// </summary>
        public async Task<Advertiser> GetByCompanyId(string idCompany)
        {
            var advertisers = await (from adv in Context.Advertisers
                                     join c in Context.Companies on adv.IdCompany equals c.Id
                                     join pc in Context.Companies on c.IdParentCompany equals pc.Id into parentCompanies
                                     from pc in parentCompanies.DefaultIfEmpty()
                                     join co in Context.Countries on c.IdCountry equals co.Id into countries
                                     from co in countries.DefaultIfEmpty()
                                     where c.Id == idCompany
                                     select new { adv, c, pc, co }).ToListAsync();

            return advertisers
                .Select(res => {
                    res.adv.CompanyName = res.c.Name;
                    res.adv.ParentCompanyName = res.pc?.Name ?? string.Empty;
                    res.adv.CountryName = res.co?.Name ?? string.Empty;
                    return res.adv;
                }).FirstOrDefault();
        }

        /// <summary>
        /// Checks run in this order: null argument, company existence, then a transaction on a
        /// fresh context, then IsValid. Only after that does it insert or update.
        /// </summary>
        public override async Task<Advertiser> Save(Advertiser advertiser)
        {
            using (BidingContext _context = ContextFactory.CreateDbContext()) 
            {
                if (advertiser == null)
                {
                    throw new CommonException(ErrorCodes.PARAMETER_NULL);
                }

                if (!CompanyRepository.Exist(advertiser.IdCompany))
                {
                    throw new CommonException(ErrorCodes.COMPANY_NOT_FOUND);
                }
                using (IDbContextTransaction transaction = _context.Database.BeginTransaction()) 
                {
                    if (IsValid(advertiser))
                    {
                        try
                        {
                            Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry<Advertiser> result;
                            // An existing id leads to Update. A null or unknown id leads to an
                            // insert under a new GUID, which replaces any id the caller supplied.
                            if (Exist(advertiser.Id))
                            {
                                result = _context.Advertisers.Update(advertiser);
                            }
                            else
                            {
                                advertiser.Id = Guid.NewGuid().ToString();
                                result = _context.Advertisers.Add(advertiser);
                            }

                            // Zero affected rows counts as a failed save, so the transaction is
                            // rolled back and DB_SAVE_CHANGE is raised.
                            if (await _context.SaveChangesAsync() == 0)
                            {
                                await transaction.RollbackAsync();
                                throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                            }

                            await transaction.CommitAsync();
                            return result.Entity;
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

                    // Reached only when IsValid returns false. The override in this class throws
                    // instead of returning false.
                    throw new CommonException(ErrorCodes.DB_NOT_VALID_PARAMETER);
                }
            }
        }

        /// <summary>
        /// A null or empty id is rejected before any database access.
        /// </summary>
        public override async Task Delete(string id)
        {
            if (id == null || id == "")
            {
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);
            }

            // CanDelete must approve the id first; otherwise CANT_DELETE is thrown and nothing is
            // read or removed.
            if (await CanDelete(id))
            {
                // GetById uses the inner company join, so an advertiser whose company row is
                // missing comes back null and ends in NOT_FOUND.
                var advertiser = await GetById(id);
                if (advertiser != null)
                {
                    var company = await CompanyRepository.GetById(advertiser.IdCompany);
                    if (company != null)
                    {
                        try
                        {
                            Context.Remove(advertiser);
                            // The company is deleted only after the advertiser removal saved at
                            // least one row. The two deletes are separate calls, so a failure in
                            // the company delete leaves the advertiser already removed.
                            if (Context.SaveChanges() > 0)
                            {
                                await CompanyRepository.Delete(company.Id);
                            }
                        }
                        catch (Exception e) 
                        {
                            throw e;
                        }
                    }
                    else 
                    {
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

        /// <summary>
        /// The only rule checked is that the linked company exists. The method returns true or
        /// throws CriticalException; it never returns false.
        /// </summary>
        public override bool IsValid(Advertiser advertiser)
        {
            if (CompanyRepository.Exist(advertiser.IdCompany))
            {
                return true;
            }
            else
            {
                throw new CriticalException(ErrorCodes.ADVERTISER_COMPANY_NOT_FOUND);
            }
        }

        /// <summary>
        /// Returns every advertiser created by the given user id, with the same joins. Advertisers
        /// whose company row is missing are left out.
        /// </summary>
        public async Task<List<Advertiser>> GetByUserId(string id)
        {
            var advertisers = await (from adv in Context.Advertisers
                                     join c in Context.Companies on adv.IdCompany equals c.Id
                                     join pc in Context.Companies on c.IdParentCompany equals pc.Id into parentCompanies
                                     from pc in parentCompanies.DefaultIfEmpty()
                                     join co in Context.Countries on c.IdCountry equals co.Id into countries
                                     from co in countries.DefaultIfEmpty()
                                     where adv.CreationIdUser == id
                                     select new { adv, c, pc, co }).ToListAsync();

            return advertisers
                .Select(res => {
                    res.adv.CompanyName = res.c.Name;
                    res.adv.ParentCompanyName = res.pc?.Name ?? string.Empty;
                    res.adv.CountryName = res.co?.Name ?? string.Empty;
                    return res.adv;
                }).ToList();
        }

        /// <summary>
        /// Writes only when the company does not exist yet: first the company, then the advertiser,
        /// in two separate SaveChangesAsync calls without a transaction. If the company already
        /// exists, nothing is written and (null, null) is returned.
        /// </summary>
        public virtual async Task<(Advertiser rAdvertiser, Company rCompany)> CreateIfNotExist(Company company, Advertiser advertiser)
        {
            if (CompanyRepository.IsValid(company))
            {
                if (company == null || advertiser == null)
                {
                    throw new CommonException(ErrorCodes.PARAMETER_NULL);
                }

                // A company without an id gets a new GUID, and the advertiser is pointed at it. A
                // company that already has an id leaves advertiser.IdCompany as the caller set it.
                if (string.IsNullOrEmpty(company.Id))
                {
                    company.Id = Guid.NewGuid().ToString();
                    advertiser.IdCompany = company.Id;
                }

                Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry resultCompany = null;
                if (!CompanyRepository.Exist(company.Id))
                {
                    resultCompany = await Context.AddAsync(company);
                    // After this save the company exists, so the IsValid check on the advertiser
                    // below can find it when IdCompany matches.
                    if (await Context.SaveChangesAsync() == 0)
                    {
                        throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                    }

                    if (string.IsNullOrEmpty(advertiser.Id))
                    {
                        advertiser.Id = Guid.NewGuid().ToString();
                    }

                    if (IsValid(advertiser))
                    {
                        var resultAdvertiser = await Context.AddAsync(advertiser);
                        if (await Context.SaveChangesAsync() == 0)
                        {
                            throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                        }

                        // resultCompany holds an untyped EntityEntry, so its entity is cast back
                        // to Company here.
                        return (resultAdvertiser.Entity, (Company)resultCompany.Entity);
                    }
                }

            }

            // Reached when the company fails CompanyRepository.IsValid, when the company already
            // exists, or when IsValid returns false for the advertiser.
            return (null, null);
        }
    }
}
