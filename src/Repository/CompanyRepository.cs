/*
 * Entity Framework Core repository for Company rows, reading the Context inherited from
 * Repository<Company>. User membership is read through the UserCompanies link table, while
 * publisher, advertiser and bidder rows point back to a company through their IdCompany column.
 * Lookups either join Companies to one of these tables and filter on the other side's id, or test
 * for related rows with subqueries. The role-id lookups reject a null or empty id with
 * CommonException before any query runs, and single-row queries return null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;

namespace Biding.Database.Repository
{
    public class CompanyRepository : Repository<Company> , ICompanyRepository
    {
        private readonly Biding.Database.DTO.CompanyDTO CompanyDTO;
        /// <summary>
        /// Both arguments go straight to the base Repository; the only local setup is creating the
        /// CompanyDTO instance once per repository.
        /// </summary>
        public CompanyRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
            CompanyDTO = new DTO.CompanyDTO();
        }

        /// <summary>
        /// Loads every link row matching both ids and returns true when at least one exists; for
        /// example, user "u1" linked to company "c1" yields one row and true, while an unlinked
        /// pair yields an empty list and false.
        /// </summary>
        public async  System.Threading.Tasks.Task<bool> HaveUser(string idCompany, string idUser)
        {
             var companyListUser = await Context.UserCompanies.Where(uc => uc.IdUser == idUser).Where(uc => uc.IdCompany == idCompany).ToListAsync();

             if (companyListUser != null && companyListUser.Any())
             {
                 return true;
             }

             return false;

        }


        /// <summary>
        /// Deletion is allowed only when no UserCompanies row references the company; a single
        /// linked user makes this return false, and no other table is consulted here.
        /// </summary>
        public override async  System.Threading.Tasks.Task<bool> CanDelete(string id)
        {
            var companies = await Context.UserCompanies.Where(uc => uc.IdCompany == id).AnyAsync();

            if (companies)
            {
                return false;
            }            
            return true;
        }

        public async System.Threading.Tasks.Task<Biding.Database.Models.Company> GetByPublisherId(string publisherId)
        {
            // Null and "" are rejected before querying, but a whitespace-only id passes through
            // and simply finds no match.
            if (publisherId == null || publisherId == "")
                throw new CommonException(ErrorCodes.PARAMETER_NULL);

            // Inner join of companies to publishers on the company id, filtered by the publisher's
            // own id, so the result is the company owning that publisher, or null when no
            // publisher has that id.
            return await Context.Companies.Join(Context.Publishers,
                                                    c => c.Id,
                                                    p => p.IdCompany,
                                                    (c, p) => new { c, p })
                                                .Where(h => h.p.Id == publisherId)
                                                .Select(h => h.c).FirstOrDefaultAsync();


        }

        public async System.Threading.Tasks.Task<Biding.Database.Models.Company> GetByAdvertiserId(string advertiserId)
        {
            if (advertiserId == null || advertiserId == "")
                throw new CommonException(ErrorCodes.PARAMETER_NULL);

            // Same join pattern as the publisher lookup, matching the given id against
            // Advertisers.Id.
            return await Context.Companies.Join(Context.Advertisers,
                                                    c => c.Id,
                                                    a => a.IdCompany,
                                                    (c, a) => new { c, a })
                                                .Where(h => h.a.Id == advertiserId)
                                                .Select(h => h.c).FirstOrDefaultAsync();
        }


        /// <summary>
        /// The advertiserId parameter is compared with Bidders.Id, so this returns the company
        /// owning that bidder, or null.
        /// </summary>
        public async System.Threading.Tasks.Task<Biding.Database.Models.Company> GetByBidderId(string advertiserId)
        {
            if (advertiserId == null || advertiserId == "")
                throw new CommonException(ErrorCodes.PARAMETER_NULL);

            return await Context.Companies.Join(Context.Bidders,
                                                    c => c.Id,
                                                    b => b.IdCompany,
                                                    (c, b) => new { c, b })
                                                .Where(h => h.b.Id == advertiserId)
                                                .Select(h => h.c).FirstOrDefaultAsync();
        }

        public async System.Threading.Tasks.Task<List<Company>> GetCompaniesOthers()
        {
            
            // Each Where drops companies whose Id appears as IdCompany in one role table, so a
            // company with a single publisher is excluded, while one with no bidder, publisher or
            // advertiser rows is kept; all three conditions go into one database query as
            // subqueries.
            return   await Context.Companies
                        .Where(p => !Context.Bidders.Select(b => b.IdCompany).Contains(p.Id))
                        .Where(p => !Context.Publishers.Select(b => b.IdCompany).Contains(p.Id))
                        .Where(p => !Context.Advertisers.Select(b => b.IdCompany).Contains(p.Id))

                            .ToListAsync();                       


        }

        public async System.Threading.Tasks.Task<Company> GetParent(Company childCompany)
        {
            // A null child is rejected; the lookup itself uses the synchronous FirstOrDefault, so
            // the work is done before the task is returned, and the result is null when no company
            // has the child's IdParentCompany.
            if (childCompany == null) throw new CommonException(Biding.Database.ApplicationException.ErrorCodes.PARAMETER_NULL);
            
            var parentCompany = Context.Companies.Where(c => c.Id == childCompany.IdParentCompany).FirstOrDefault();

            return parentCompany;
        }

        public async System.Threading.Tasks.Task<Biding.Database.Models.Company> GetByIdAndUserId(string idCompany, string idUser)
        {
             // Returns the company only when the user is linked to it; an unknown company or
             // missing link both give null, and neither id is checked for null here.
             return await Context.Companies.Join(Context.UserCompanies,
                                                    c => c.Id,
                                                    uc => uc.IdCompany,
                                                    (c, uc) => new { c, uc })
                                                .Where(h => h.c.Id == idCompany)
                                                .Where(h => h.uc.IdUser == idUser)
                                                .Select(h => h.c).FirstOrDefaultAsync();
        }

        public async System.Threading.Tasks.Task<List<Biding.Database.Models.Company>> GetByUserId(string idUser)
        {
             // Yields one entry per matching link row, so a user with no links gets an empty list
             // and duplicate link rows would repeat a company.
             return await Context.Companies.Join(Context.UserCompanies,
                                                    c => c.Id,
                                                    uc => uc.IdCompany,
                                                    (c, uc) => new { c, uc })
                                                .Where(h => h.uc.IdUser == idUser)
                                                .Select(h => h.c).ToListAsync();
        }

        /// <summary>
        /// Keeps the user's companies that hold an active publisher.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Biding.Database.Models.Company>>
         GetActivesPublisherCompaniesByPublisherUserId(string idUser)
        {
             // The Any subquery keeps a company when at least one of its publishers has Active
             // set, so a company whose publishers are all inactive, or that has none, is left out.
             return await Context.Companies.Join(Context.UserCompanies,
                                                    c => c.Id,
                                                    uc => uc.IdCompany,
                                                    (c, uc) => new { c, uc })
                                                .Where(h => h.uc.IdUser == idUser)
                                                .Where(h => Context.Publishers.Any(p => p.IdCompany == h.c.Id && p.Active))
                                                .Select(h => h.c).ToListAsync();
        }

        /// <summary>
        /// Same query as GetByIdAndUserId, kept only when the company holds an active publisher.
        /// </summary>
        public async System.Threading.Tasks.Task<Biding.Database.Models.Company>
        GetActivePublisherCompanyByIdAndPublisherUserId(string idCompany, string idUser)
        {
            // Null results cover three cases alike: no such company, the user not linked to it, or
            // no active publisher for it.
            return await Context.Companies.Join(Context.UserCompanies,
                                                   c => c.Id,
                                                   uc => uc.IdCompany,
                                                   (c, uc) => new { c, uc })
                                               .Where(h => h.c.Id == idCompany)
                                               .Where(h => h.uc.IdUser == idUser)
                                               .Where(h => Context.Publishers.Any(p => p.IdCompany == h.c.Id && p.Active))
                                               .Select(h => h.c).FirstOrDefaultAsync();
        }
    }
}
