/*
 * Stores and reads publisher payments, adding the site, publisher company and commercial company
 * names that a payment only references by id. Save fills in the commercial's company before
 * writing. Every read then inner-joins the site, the site's company and that commercial company,
 * so a payment missing any of them is never returned. The three GetByFilter overloads share one
 * shape: narrow the query with optional criteria, join, order, load without tracking, then copy
 * the names in memory. They differ in which criteria apply and in how results are limited by the
 * user's company links.
 */
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace Biding.Database.Repository
{
    public class PublisherPaymentRepository : Repository<PublisherPayment>, IPublisherPaymentRepository
    {
        public PublisherPaymentRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }

        /// <summary>
        /// An empty Id gets a new GUID and an insert, a stored Id gets an update, and a non-empty
        /// Id that is not stored is inserted under that Id.
        /// </summary>
        public async Task<PublisherPayment> Save(PublisherPayment entity)
        {
            // The commercial's company is looked up only when not already set; if no commercial
            // matches, it stays null, and the inner joins in every read method will then skip this
            // payment.
            if (IsValid(entity))
            {
                // The reads join on the company of the payment's commercial.
                entity.IdCompanyCommercial ??= Context.Commercials.Where(c => c.Id == entity.IdCommercial).Select(c => c.IdCompany).FirstOrDefault();
                EntityEntry resultEntity;
                if (string.IsNullOrEmpty(entity.Id))
                {
                    // The Id is generated on the client, so the returned entity already carries
                    // it.
                    entity.Id = Guid.NewGuid().ToString();
                    resultEntity = await Context.AddAsync(entity);
                }
                else if (Exist(entity.Id))
                {
                    // Update marks the whole entity as modified, so every column is written, not
                    // only the changed ones.
                    resultEntity = Context.Update(entity);
                }
                else
                {
                    // A caller-supplied Id that is not stored yet is kept as given rather than
                    // replaced.
                    resultEntity = await Context.AddAsync(entity);
                }

                // Zero affected rows counts as failure even though no exception was raised.
                if (await Context.SaveChangesAsync() == 0)
                {
                    throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                }

                return (PublisherPayment)resultEntity.Entity;
            }
            
            throw new CommonException(ErrorCodes.DB_NOT_VALID_PARAMETER);
        }

        /// <summary>
        /// Runs the joined query twice: once to copy names onto the tracked payments, then again
        /// for the ordered list. Because tracking is on, EF Core hands back the already tracked
        /// instances on the second pass, so the names set in the first pass are still on the
        /// returned objects.
        /// </summary>
        public virtual async Task<List<PublisherPayment>> GetAll()
        {
            var queryable = from pp in dbSet.AsTracking()
                            join s in Context.Sites on pp.IdSite equals s.Id
                            join cp in Context.Companies on s.IdCompany equals cp.Id
                            join cc in Context.Companies on pp.IdCompanyCommercial equals cc.Id
                            select new { pp, s, cp, cc };

            // ForEachAsync streams every joined row, and the payments it touches stay attached to
            // Context after the call.
            await queryable.ForEachAsync(stdj =>
            {
                stdj.pp.SiteName = stdj.s.Name;
                stdj.pp.PublisherName = stdj.cp.Name;
                stdj.pp.CommercialName = stdj.cc.Name;
            });

            // Newest StartDate comes first; payments with the same StartDate are ordered by Status
            // ascending.
            return await queryable
                .OrderByDescending(line => line.pp.StartDate)
                .ThenBy(line => line.pp.Status)
                .Select(stdj => stdj.pp)
                .ToListAsync();
        }

        /// <summary>
        /// Uses the same two-pass tracked approach as GetAll for a single Id. FirstAsync throws
        /// when no row survives the filter and the inner joins, so an unknown Id, or a payment
        /// without a site or commercial company, raises an exception instead of returning null.
        /// </summary>
        public override async Task<PublisherPayment> GetById(string id)
        {
            var queryable = from pp in dbSet.AsTracking()
                            join s in Context.Sites on pp.IdSite equals s.Id
                            join cp in Context.Companies on s.IdCompany equals cp.Id
                            join cc in Context.Companies on pp.IdCompanyCommercial equals cc.Id
                            where pp.Id == id
                            select new { pp, s, cp, cc };

            await queryable.ForEachAsync(stdj =>
            {
                stdj.pp.SiteName = stdj.s.Name;
                stdj.pp.PublisherName = stdj.cp.Name;
                stdj.pp.CommercialName = stdj.cc.Name;
            });

            return await queryable
                .Select(stdj => stdj.pp)
                .FirstAsync();
        }

        /// <summary>
        /// Each supplied criterion narrows the query further, so they combine with AND. A date
        /// range applies only when both of its bounds are set, and both bounds are inclusive; for
        /// example, with only LaunchDateStart set, no launch-date filter is added.
        /// </summary>
        public async Task<List<PublisherPayment>> GetByFilter(PublisherPaymentFilterAdministrator filter)
        {
            IQueryable<PublisherPayment> payments = dbSet;

            if (filter.LaunchDateStart != null && filter.LaunchDateEnd != null)
            {
                payments = payments.Where(pp => pp.StartDate >= filter.LaunchDateStart && pp.StartDate <= filter.LaunchDateEnd);
            }
            if (filter.SignDateStart != null && filter.SignDateEnd != null)
            {
                payments = payments.Where(pp => pp.FormatSignatureDate >= filter.SignDateStart && pp.FormatSignatureDate <= filter.SignDateEnd);
            }
            if (filter.LaunchSignDateStart != null && filter.LaunchSignDateEnd != null)
            {
                // Matches when either the start date or the signature date falls in the range, so
                // a payment signed inside the range but launched later is still kept.
                payments = payments.Where(pp => (pp.StartDate >= filter.LaunchSignDateStart && pp.StartDate <= filter.LaunchSignDateEnd) ||
                                    (pp.FormatSignatureDate >= filter.LaunchSignDateStart && pp.FormatSignatureDate <= filter.LaunchSignDateEnd));
            }
            if (filter.Status != null)
            {
                // Contains on a supplied list becomes an IN test on the column in SQL.
                payments = payments.Where(pp => filter.Status.Contains(pp.Status));
            }
            if (filter.PaymentThresholdDateStart != null && filter.PaymentThresholdDateEnd != null)
            {
                payments = payments.Where(pp => pp.InvoiceSentDate >= filter.PaymentThresholdDateStart && pp.InvoiceSentDate <= filter.PaymentThresholdDateEnd);
            }
            if (filter.PublisherId != null)
            {
                // Only the first publisher Id is compared. The site subquery is not run on its
                // own; it is composed into the payment query, so the whole filter runs in one
                // database call.
                var queryTemp = Context.Sites
                    .Include(si => si.Company)
                    .Where(si => si.Company.Id == filter.PublisherId.First())
                    .Select(si => si.Id);

                payments = payments.Where(pp => queryTemp.Any(siteId => siteId == pp.IdSite));
            }
            if (filter.CommercialId != null)
            {
                payments = payments.Where(pp => filter.CommercialId.Contains(pp.IdCompanyCommercial));
            }
            if (filter.CommissionType != null)
            {
                payments = payments.Where(pp => filter.CommissionType.Contains(pp.ModelPaymentType));
            }
            if (filter.PaymentMethodId != null)
            {
                // Keeps payments whose site's company uses the first listed payment method.
                var queryTemp = Context.Sites
                    .Include(si => si.Company)
                    .Where(si => si.Company.IdPaymentMethod == filter.PaymentMethodId.First())
                    .Select(si => si.Id);

                payments = payments.Where(pp => queryTemp.Any(siteId => siteId == pp.IdSite));
            }
            if (filter.BundleId != null)
            {
                var queryTemp = Context.Sites
                    .Include(si => si.Company)
                    .Where(si => si.Company.IdPaymentMethod == filter.BundleId.First())
                    .Select(si => si.Id);

                payments = payments.Where(pp => queryTemp.Any(siteId => siteId == pp.IdSite));
            }
            if (filter.Country != null)
            {
                payments = payments.Where(pp => filter.Country.Contains(pp.Country));
            }

            var queryable = from pp in payments
                            join s in Context.Sites on pp.IdSite equals s.Id
                            join cp in Context.Companies on s.IdCompany equals cp.Id
                            join cc in Context.Companies on pp.IdCompanyCommercial equals cc.Id
                            select new { pp, s, cp, cc };

            // AsNoTracking returns detached objects, so the names are set in memory after a single
            // load, instead of through a second query as in GetAll.
            var lines = await queryable
                .OrderByDescending(line => line.pp.StartDate)
                .ThenBy(line => line.pp.Status)
                .AsNoTracking()
                .ToListAsync();

            // Copies the names from the joined rows onto each payment, since only the payments are
            // returned.
            lines.ForEach(line =>
            {
                line.pp.SiteName = line.s.Name;
                line.pp.PublisherName = line.cp.Name;
                line.pp.CommercialName = line.cc?.Name ?? string.Empty;
            });

            return lines.Select(stdj => stdj.pp).ToList();
        }

        /// <summary>
        /// Uses the same criteria as the administrator overload, except that PublisherId is one
        /// value compared directly. Results are also limited to sites whose company is linked to
        /// filter.IdUser.
        /// </summary>
        public async Task<List<PublisherPayment>> GetByFilter(PublisherPaymentFilterPublisher filter)
        {
            IQueryable<PublisherPayment> payments = dbSet;

            if (filter.LaunchDateStart != null && filter.LaunchDateEnd != null)
            {
                payments = payments.Where(pp => pp.StartDate >= filter.LaunchDateStart && pp.StartDate <= filter.LaunchDateEnd);
            }
            if (filter.SignDateStart != null && filter.SignDateEnd != null)
            {
                payments = payments.Where(pp => pp.FormatSignatureDate >= filter.SignDateStart && pp.FormatSignatureDate <= filter.SignDateEnd);
            }
            if (filter.LaunchSignDateStart != null && filter.LaunchSignDateEnd != null)
            {
                payments = payments.Where(pp => (pp.StartDate >= filter.LaunchSignDateStart && pp.StartDate <= filter.LaunchSignDateEnd) ||
                                    (pp.FormatSignatureDate >= filter.LaunchSignDateStart && pp.FormatSignatureDate <= filter.LaunchSignDateEnd));
            }
            if (filter.Status != null)
            {
                payments = payments.Where(pp => filter.Status.Contains(pp.Status));
            }
            if (filter.PaymentThresholdDateStart != null && filter.PaymentThresholdDateEnd != null)
            {
                payments = payments.Where(pp => pp.InvoiceSentDate >= filter.PaymentThresholdDateStart && pp.InvoiceSentDate <= filter.PaymentThresholdDateEnd);
            }
            if (filter.PublisherId != null)
            {
                var queryTemp = Context.Sites
                    .Include(si => si.Company)
                    .Where(si => si.Company.Id == filter.PublisherId)
                    .Select(si => si.Id);

                payments = payments.Where(pp => queryTemp.Any(siteId => siteId == pp.IdSite));
            }
            if (filter.CommercialId != null)
            {
                payments = payments.Where(pp => filter.CommercialId.Contains(pp.IdCompanyCommercial));
            }
            if (filter.CommissionType != null)
            {
                payments = payments.Where(pp => filter.CommissionType.Contains(pp.ModelPaymentType));
            }
            if (filter.PaymentMethodId != null)
            {
                var queryTemp = Context.Sites
                    .Include(si => si.Company)
                    .Where(si => si.Company.IdPaymentMethod == filter.PaymentMethodId.First())
                    .Select(si => si.Id);

                payments = payments.Where(pp => queryTemp.Any(siteId => siteId == pp.IdSite));
            }
            if (filter.BundleId != null)
            {
                var queryTemp = Context.Sites
                    .Include(si => si.Company)
                    .Where(si => si.Company.IdPaymentMethod == filter.BundleId.First())
                    .Select(si => si.Id);

                payments = payments.Where(pp => queryTemp.Any(siteId => siteId == pp.IdSite));
            }
            if (filter.Country != null)
            {
                payments = payments.Where(pp => filter.Country.Contains(pp.Country));
            }

            var queryable = from pp in payments
                            join s in Context.Sites on pp.IdSite equals s.Id
                            join cp in Context.Companies on s.IdCompany equals cp.Id
                            join cc in Context.Companies on pp.IdCompanyCommercial equals cc.Id
                            // Only the sites of the companies the user belongs to.
                            where Context.UserCompanies.Any(uc => uc.IdUser == filter.IdUser && uc.IdCompany == cp.Id)
                            select new { pp, s, cp, cc };

            // Even with no criteria set, this returns only the payments of that user's publisher
            // companies.
            var lines = await queryable
                .OrderByDescending(line => line.pp.StartDate)
                .ThenBy(line => line.pp.Status)
                .AsNoTracking()
                .ToListAsync();

            lines.ForEach(line =>
            {
                line.pp.SiteName = line.s.Name;
                line.pp.PublisherName = line.cp.Name;
                line.pp.CommercialName = line.cc.Name;
            });

            return lines.Select(stdj => stdj.pp).ToList();
        }

        /// <summary>
        /// Always restricted to the user's commercial companies; only the optional publisher filter applies
        /// beyond that.
        /// </summary>
        public async Task<List<PublisherPayment>> GetByFilter(PublisherPaymentFilterCommercial filter)
        {
            IQueryable<PublisherPayment> payments = dbSet;

            // PublisherId is a single value compared with the site's company Id, the same test as
            // in the publisher overload.
            if (filter.PublisherId != null)
            {
                var queryTemp = Context.Sites
                    .Include(si => si.Company)
                    .Where(si => si.Company.Id == filter.PublisherId)
                    .Select(si => si.Id);

                payments = payments.Where(pp => queryTemp.Any(siteId => siteId == pp.IdSite));
            }

            // Only the commercial companies the user belongs to.
            var queryable = from pp in payments
                            join s in Context.Sites on pp.IdSite equals s.Id
                            join cp in Context.Companies on s.IdCompany equals cp.Id
                            join cc in Context.Companies on pp.IdCompanyCommercial equals cc.Id
                            where Context.UserCompanies.Any(uc => uc.IdUser == filter.IdUser && uc.IdCompany == cc.Id)
                            select new { pp, s, cp, cc };

            // The user check is on the commercial company cc, not the site's company. A user
            // linked only to the publisher company and not to the commercial one therefore gets an
            // empty list.
            var lines = await queryable
                .OrderByDescending(line => line.pp.StartDate)
                .ThenBy(line => line.pp.Status)
                .AsNoTracking()
                .ToListAsync();

            lines.ForEach(line =>
            {
                line.pp.SiteName = line.s.Name;
                line.pp.PublisherName = line.cp.Name;
                line.pp.CommercialName = line.cc.Name;
            });

            return lines.Select(stdj => stdj.pp).ToList();
        }
    }
}
