/*
 * Reads and writes commercial records and returns each one with display names copied from its
 * company, that company's parent company and its country. Every read method shares one query
 * shape: it keeps commercials of the Commercial record type, inner-joins the company, and
 * left-joins the parent company and the country. It then loads the list and fills CompanyName,
 * ParentCompanyName and CountryName in memory. Save and Delete check existence first and then work
 * inside a database transaction. Delete also removes the linked company through the injected
 * company repository after the commercial row is gone.
 */
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Models.Dtos;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public class CommercialRepository : Repository<Commercial>, ICommercialRepository
    {
        /// <summary>
        /// The company repository serves the company existence checks in Save and IsValid, and
        /// fetches and deletes the linked company in Delete.
        /// </summary>
        public CommercialRepository(BidingContext context, ICompanyRepository companyRepository, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
            this.CompanyRepository = companyRepository;
        }

        /// <summary>
        /// Read-only after construction; set from the constructor argument.
        /// </summary>
        private ICompanyRepository CompanyRepository { get;}
        /// <summary>
        /// The inner Join drops any commercial whose IdCompany has no company row. Each GroupJoin
        /// plus SelectMany with DefaultIfEmpty pair acts as a left join, so a missing parent
        /// company or country yields null instead of removing the row. ContinueWith runs after the
        /// list is loaded; if loading faults, reading Result throws an AggregateException.
        /// </summary>
        public async override Task<List<Commercial>> GetAll()
        {
            // Example: a commercial whose company has no parent and whose country is unknown comes
            // back with ParentCompanyName and CountryName set to empty strings.
            return await Context.Commercials.Where(cpm => cpm.RecordType == RecordType.Commercial)
                .Join(Context.Companies, 
                cpm => cpm.IdCompany, 
                cp => cp.Id,
                (cpm, cp) => new { Commercial = cpm, Company = cp})                
                .GroupJoin(Context.Companies, 
                cpm => cpm.Company.IdParentCompany, 
                p=> p.Id,
                (cpm1, pcp) => new { c = cpm1.Company, cms = cpm1.Commercial, pc = pcp})
                .SelectMany(
                x=> x.pc.DefaultIfEmpty(),
                (x, y) => new { c = x.c, cms = x.cms, pc = y })
                .GroupJoin(Context.Countries,
                  cpm => cpm.c.IdCountry,
                  cy => cy.Id,
                  (cpm1, c) => new { com = cpm1.cms, c = cpm1.c, pc=cpm1.pc, co = c })
                .SelectMany(x => x.co.DefaultIfEmpty(), (x, y) => new { 
                                                         c = x.c, 
                                                         com = x.com, 
                                                         pc = x.pc, 
                                                         co = y}).ToListAsync()
                                                         .ContinueWith(res => res.Result.Select(res => {
                                                             // Names are set on the loaded commercial entities
                                                             // themselves. A missing parent or country becomes an
                                                             // empty string, while CompanyName takes the company
                                                             // name as is.
                                                             res.com.CompanyName = res.c.Name;
                                                             res.com.ParentCompanyName = res.pc?.Name ?? string.Empty;
                                                             res.com.CountryName = res.co?.Name ?? string.Empty;
                                                             return res.com;
                                                         }).ToList());
        }
        /// <summary>
        /// Same joins as GetAll; null when no match.
        /// </summary>
        public async override Task<Commercial> GetById(string id)
        {
            // The Id and record type filters run in the database, so a row with the right Id but
            // another record type is not returned.
            return await Context.Commercials.Where(cpm => cpm.RecordType == RecordType.Commercial && cpm.Id == id)
                .Join(Context.Companies, 
                cpm => cpm.IdCompany, 
                cp => cp.Id,
                (cpm, cp) => new { Commercial = cpm, Company = cp})
                .GroupJoin(Context.Companies, 
                cpm => cpm.Company.IdParentCompany, 
                p=> p.Id,
                (cpm1, pcp) => new { c = cpm1.Company, cms = cpm1.Commercial, pc = pcp})
                .SelectMany(x=> x.pc.DefaultIfEmpty(),
                (x, y) => new { c = x.c, cms = x.cms, pc = y })
                .GroupJoin(Context.Countries,
                cpm => cpm.c.IdCountry,
                  cy => cy.Id,
                  (cpm1, c) => new { com = cpm1.cms, c = cpm1.c, pc = cpm1.pc, co = c })
                .SelectMany(x => x.co.DefaultIfEmpty(), (x, y) => new { 
                                                         c = x.c, 
                                                         com = x.com, 
                                                         pc = x.pc, 
                                                         co = y}).ToListAsync()
                                                         .ContinueWith(res => res.Result.Select(res => {
                                                             res.com.CompanyName = res.c.Name;
                                                             res.com.ParentCompanyName = res.pc?.Name ?? string.Empty;
                                                             res.com.CountryName = res.co?.Name ?? string.Empty;
                                                             return res.com;
                                                         }).FirstOrDefault());
        }
        /// <summary>
        /// No ordering is applied, so when a company has several commercials, the one returned
        /// depends on the order the database yields them; returns null when none match.
        /// </summary>
        public async Task<Commercial> GetByCompanyId(string idCompany)
        {
            return await Context.Commercials.Where(cpm => cpm.RecordType == RecordType.Commercial && cpm.IdCompany == idCompany)
                .Join(Context.Companies, 
                cpm => cpm.IdCompany, 
                cp => cp.Id,
                (cpm, cp) => new { Commercial = cpm, Company = cp})
                .GroupJoin(Context.Companies, 
                cpm => cpm.Company.IdParentCompany, 
                p=> p.Id,
                (cpm1, pcp) => new { c = cpm1.Company, cms = cpm1.Commercial, pc = pcp})
                .SelectMany(x=> x.pc.DefaultIfEmpty(),
                (x, y) => new { c = x.c, cms = x.cms, pc = y })
                .GroupJoin(Context.Countries,
                cpm => cpm.c.IdCountry,
                  cy => cy.Id,
                  (cpm1, c) => new { com = cpm1.cms, c = cpm1.c, pc = cpm1.pc, co = c })
                .SelectMany(x => x.co.DefaultIfEmpty(), (x, y) => new { 
                                                         c = x.c, 
                                                         com = x.com, 
                                                         pc = x.pc, 
                                                         co = y}).ToListAsync()
                                                         .ContinueWith(res => res.Result.Select(res => {
                                                             // Here the joined company is the one named by
                                                             // idCompany, so CompanyName is that company's name.
                                                             res.com.CompanyName = res.c.Name;
                                                             res.com.ParentCompanyName = res.pc?.Name ?? string.Empty;
                                                             res.com.CountryName = res.co?.Name ?? string.Empty;
                                                             return res.com;
                                                         }).FirstOrDefault());
        }
        /// <summary>
        /// Same shape as GetByCompanyId, filtered on the publisher's IdCommercial instead.
        /// </summary>
        public async Task<Commercial> GetByIdPublisher(string idPublisher)
        {
            // A commercial qualifies when a publisher with the given Id points at it through
            // IdCommercial; the check runs as a correlated subquery on Publishers.
            return await Context.Commercials.Where(cpm => cpm.RecordType == RecordType.Commercial && Context.Publishers.Any(p => p.Id == idPublisher && p.IdCommercial == cpm.Id))
                .Join(Context.Companies, 
                cpm => cpm.IdCompany, 
                cp => cp.Id,
                (cpm, cp) => new { Commercial = cpm, Company = cp})
                .GroupJoin(Context.Companies, 
                cpm => cpm.Company.IdParentCompany, 
                p=> p.Id,
                (cpm1, pcp) => new { c = cpm1.Company, cms = cpm1.Commercial, pc = pcp})
                .SelectMany(x=> x.pc.DefaultIfEmpty(),
                (x, y) => new { c = x.c, cms = x.cms, pc = y })
                .GroupJoin(Context.Countries,
                cpm => cpm.c.IdCountry,
                  cy => cy.Id,
                  (cpm1, c) => new { com = cpm1.cms, c = cpm1.c, pc = cpm1.pc, co = c })
                .SelectMany(x => x.co.DefaultIfEmpty(), (x, y) => new { 
                                                         c = x.c, 
                                                         com = x.com, 
                                                         pc = x.pc, 
                                                         co = y}).ToListAsync()
                                                         .ContinueWith(res => res.Result.Select(res => {
                                                             res.com.CompanyName = res.c.Name;
                                                             res.com.ParentCompanyName = res.pc?.Name ?? string.Empty;
                                                             res.com.CountryName = res.co?.Name ?? string.Empty;
                                                             return res.com;
                                                         }).FirstOrDefault());
        }
        /// <summary>
        /// Rejects a null argument and an unknown company before any transaction starts. An
        /// existing Id leads to Update; otherwise the entity is added. Returns the entity from its
        /// change tracker entry after saving.
        /// </summary>
        public override async Task<Commercial> Save(Commercial commercial)
        {
            if(commercial == null)
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            // The company check happens before the transaction opens and before IsValid repeats
            // it.
            if(! CompanyRepository.Exist(commercial.IdCompany))
            {
                 throw new CommonException(ErrorCodes.COMPANY_NOT_FOUND); 
            }

            // Disposed by the using declaration when the method exits, whether by return or by
            // exception.
            using var transaction =  Context.Database.BeginTransaction();
            // IsValid repeats the company check and throws a CriticalException, rather than
            // returning false, when the company is missing.
            if(IsValid(commercial))
            {
                try
                {
                    // Holds the change tracker entry from Update or Add, so the saved entity,
                    // including an Id assigned just below, can be returned.
                    EntityEntry<Commercial> entity = null;
                    if (Exist(commercial.Id)) 
                    {
                        entity = Context.Commercials.Update(commercial);
                        
                    }
                    else
                    {
                        // Only an empty-string Id is replaced by a new GUID; any other Id that
                        // does not exist yet is inserted as given.
                        if(commercial.Id == "")
                        {
                            commercial.Id = Guid.NewGuid().ToString();
                        }
                        entity = Context.Commercials.Add(commercial);
                    }            

                    // Zero written rows count as failure and are reported as DB_SAVE_CHANGE after
                    // a rollback.
                    if( await Context.SaveChangesAsync() == 0 )
                    {
                        await transaction.RollbackAsync();
                        throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                    }
                    await transaction.CommitAsync();

                    return entity.Entity;
                }
                catch (CommonException ex)
                {
                    await transaction.RollbackAsync();
                    throw ex;
                } 
                catch (Exception ex)
                {
                    // Any other exception also rolls back before being rethrown to the caller.
                    await transaction.RollbackAsync();
                    throw ex;
                }                
            }
            throw new CommonException(ErrorCodes.DB_NOT_VALID_PARAMETER);
        }

        /// <summary>
        /// Order of checks: an empty or null id first, then an unknown id, then the commercial and
        /// its company are loaded. The commercial must pass CanDelete before removal. The
        /// transaction is committed only when every step succeeds.
        /// </summary>
        public override async Task Delete(string id)
        {
            if(id == null || id == "")
            {
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);
            }
            
            // Checked before the transaction opens, so a missing id costs no transaction.
            if( !Exist(id))
            {
                throw new CommonException(ErrorCodes.NOT_FOUND);
            }
            
            using var transaction =  await Context.Database.BeginTransactionAsync();
            // GetById applies the Commercial record type filter, so an Id that exists under
            // another record type ends here with NOT_FOUND.
            Commercial commercial = await GetById(id);

            if(commercial != null)
            {
                Company company = await CompanyRepository.GetById(commercial.IdCompany);
                if(company != null)
                {
                    try
                    {
                        // A false result from CanDelete raises CANT_DELETE, which the catch below
                        // turns into a rollback before rethrowing.
                        if (await CanDelete(id))
                        {
                            Context.Remove(commercial);
                            var i = await Context.SaveChangesAsync();
                            // A zero row count from the removal raises CANT_DELETE instead of
                            // deleting the company.
                            if(i> 0)
                            {
                                await CompanyRepository.Delete(company.Id);
                            }
                            else
                                throw new CommonException(ErrorCodes.CANT_DELETE);
                        }
                        else
                            throw new CommonException(ErrorCodes.CANT_DELETE);
                    }
                    catch(Exception ex)
                    {
                        // Only failures inside this try call RollbackAsync explicitly. The
                        // NOT_FOUND and CriticalException paths outside it leave the transaction
                        // uncommitted when the using declaration disposes it.
                        await transaction.RollbackAsync();
                        throw ex;
                    }
                    
                }
                else
                {
                    // A commercial whose company cannot be loaded is reported as critical rather
                    // than as a plain not-found.
                    throw new CriticalException(ErrorCodes.PUBLISHER_COMPANY_NOT_FOUND);
                }
            }
            else
            {
                throw new CommonException(ErrorCodes.NOT_FOUND);
            }
            
            // Reached only when no exception was thrown above.
            await transaction.CommitAsync();
        }

        /// <summary>
        /// Returns true when the company exists and throws CriticalException otherwise, so callers
        /// never get false from it.
        /// </summary>
        public override bool IsValid(Commercial commercial)
        {
            if(CompanyRepository.Exist(commercial.IdCompany))
            {
                return true;
            }
            throw new CriticalException(ErrorCodes.PUBLISHER_COMPANY_NOT_FOUND);
        }

        /// <summary>
        /// Lists the commercials created by the given user, with the same joins as GetAll.
        /// </summary>
        public async Task<List<Commercial>> GetByUserId(string id)
        {
            // Ownership is judged by the CreationIdUser audit field, so a commercial modified but
            // not created by the user is excluded.
            return await Context.Commercials.Where(cpm => cpm.RecordType == RecordType.Commercial && cpm.CreationIdUser == id)
                .Join(Context.Companies, 
                cpm => cpm.IdCompany, 
                cp => cp.Id,
                (cpm, cp) => new { Commercial = cpm, Company = cp})
                .GroupJoin(Context.Companies, 
                cpm => cpm.Company.IdParentCompany, 
                p=> p.Id,
                (cpm1, pcp) => new { c = cpm1.Company, cms = cpm1.Commercial, pc = pcp})
                .SelectMany(x=> x.pc.DefaultIfEmpty(),
                (x, y) => new { c = x.c, cms = x.cms, pc = y })
                .GroupJoin(Context.Countries,
                  x => x.c.IdCountry,
                  y => y.Id,
                  (x, c) => new { com = x.cms, c = x.c, pc=x.pc, co = c })
                .SelectMany(x => x.co.DefaultIfEmpty(), 
                (x, y) => new { c = x.c, com = x.com, pc = x.pc, co = y})
                .ToListAsync()
                .ContinueWith(res => res.Result.Select(
                        res => { 
                            // Same in-memory name filling as GetAll, applied to every commercial
                            // in the list.
                            res.com.CompanyName = res.c.Name;
                            res.com.ParentCompanyName = res.pc?.Name ?? string.Empty;
                            res.com.CountryName = res.co?.Name ?? string.Empty;
                            return res.com;
                            }).ToList());
        }

        /// <summary>
        /// Applies both the creator filter and the Id filter, so it returns null both for an
        /// unknown Id and for a commercial created by another user; callers cannot tell the two
        /// apart from the result.
        /// </summary>
        public async Task<Commercial> GetByUserIdAndId(string idUser, string idCommercial)
        {
            return await Context.Commercials.Where(cpm => cpm.RecordType == RecordType.Commercial && cpm.CreationIdUser == idUser && cpm.Id == idCommercial)
                .Join(Context.Companies, 
                cpm => cpm.IdCompany, 
                cp => cp.Id,
                (cpm, cp) => new { Commercial = cpm, Company = cp})
                .GroupJoin(Context.Companies, 
                cpm => cpm.Company.IdParentCompany, 
                p=> p.Id,
                (cpm1, pcp) => new { c = cpm1.Company, cms = cpm1.Commercial, pc = pcp})
                .SelectMany(x=> x.pc.DefaultIfEmpty(),
                (x, y) => new { c = x.c, cms = x.cms, pc = y })
                .GroupJoin(Context.Countries,
                cpm => cpm.c.IdCountry,
                  cy => cy.Id,
                  (cpm1, c) => new { com = cpm1.cms, c = cpm1.c, pc = cpm1.pc, co = c })
                .SelectMany(x => x.co.DefaultIfEmpty(), (x, y) => new { 
                                                         c = x.c, 
                                                         com = x.com, 
                                                         pc = x.pc, 
                                                         co = y}).ToListAsync()
                                                         .ContinueWith(res => res.Result.Select(res => {
                                                             res.com.CompanyName = res.c.Name;
                                                             res.com.ParentCompanyName = res.pc?.Name ?? string.Empty;
                                                             res.com.CountryName = res.co?.Name ?? string.Empty;
                                                             return res.com;
                                                         }).FirstOrDefault());
        }
    }
}
