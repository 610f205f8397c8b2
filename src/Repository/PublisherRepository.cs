/*
 * Stores and reads Publisher rows through the shared context, and ties each publisher to a company
 * handled by the injected company repository. Save checks that the company exists before inserting
 * or updating. Delete removes the publisher and then deletes its company. Both writes run inside a
 * database transaction that is rolled back when a step throws. GetById, GetAll and GetByName build
 * the same three left joins (company, parent company, country) to fill name fields. The other
 * lookups reach publishers through link tables for users, sites and commercial users, and
 * AddCommercialUser writes two of those link rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Context, Exist and CanDelete come from the Repository&lt;Publisher&gt; base. This class
    /// overrides Save, Delete, GetById, GetAll and IsValid, and adds lookups through link tables.
    /// </summary>
    public class PublisherRepository : Repository<Publisher>, IPublisherRepository
    {
        
        /// <summary>
        /// The context and factory go to the base class. The company repository is kept for the
        /// existence checks in Save and IsValid, and for the company lookup and delete in Delete.
        /// </summary>
        public PublisherRepository(BidingContext context, ICompanyRepository companyRepository, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
 
            CompanyRepository = companyRepository;
        }

        /// <summary>
        /// Read-only after construction, so every method in the class uses the same company
        /// repository instance.
        /// </summary>
        private ICompanyRepository CompanyRepository { get; }
 
        /// <summary>
        /// Returns the first publisher whose IdCompany equals the argument, or null when none
        /// matches. The query has no ordering, so if several publishers shared a company, which one
        /// comes back is up to the database.
        /// </summary>
        public async Task<Publisher?> GetByCompanyId(string idCompany)
        {
            // A null or empty id is rejected before any query runs.
            if (string.IsNullOrEmpty(idCompany))
            {
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);
            }

            return await Context.Publishers.Where(p => p.IdCompany == idCompany).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Checks run in this order: null argument, company existence through the company
        /// repository, then IsValid inside the transaction. A missing company therefore raises
        /// COMPANY_NOT_FOUND here before IsValid is reached.
        /// </summary>
        public override async Task<Publisher> Save(Publisher publisher)
        {
            if (publisher == null)
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            if (!CompanyRepository.Exist(publisher.IdCompany))
            {
                throw new CommonException(ErrorCodes.COMPANY_NOT_FOUND);
            }
            // The using declaration disposes the transaction when the method leaves by any path,
            // including an exception thrown by IsValid before the try block.
            using var transaction = Context.Database.BeginTransaction();
            if (IsValid(publisher))
            {
                try
                {
                    EntityEntry<Publisher> savedCurrency;
                    // Exist on the publisher's Id decides between update and insert. A non-empty
                    // Id that isn't stored yet is inserted with that same Id.
                    if (Exist(publisher.Id))
                    {
                        savedCurrency = Context.Publishers.Update(publisher);
                    }
                    else
                    {
                        // Only an exactly empty Id is replaced with a new GUID string. Any other
                        // Id is kept as given.
                        if (publisher.Id == "")
                        {
                            publisher.Id = Guid.NewGuid().ToString();
                        }
                        savedCurrency = Context.Publishers.Add(publisher);
                    }
                    // SaveChangesAsync returns the number of rows written. Zero means nothing was
                    // stored, so the transaction is rolled back and DB_SAVE_CHANGE is thrown.
                    if (await Context.SaveChangesAsync() == 0)
                    {
                        await transaction.RollbackAsync();
                        throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                    }
                    
                    // The commit comes after the row count is checked, so only a save that wrote
                    // at least one row is made permanent.
                    await transaction.CommitAsync();
                    // Entry.Entity is the tracked publisher object, so the caller sees any Id
                    // generated above.
                    return savedCurrency.Entity;
                }

                catch (CommonException ex)
                {
                    // Rolls back before rethrowing so that a failed save leaves no partial change
                    // behind.
                    await transaction.RollbackAsync();
                    throw ex;
                }
                catch (Exception ex)
                {
                    // Same rollback for any other failure, such as a database error thrown by
                    // SaveChangesAsync.
                    await transaction.RollbackAsync();
                    throw ex;
                }
            }

            throw new CommonException(ErrorCodes.DB_NOT_VALID_PARAMETER);
        }

        /// <summary>
        /// Deletes the publisher and then its company. The order is: id check, Exist, transaction,
        /// load the publisher, load its company, CanDelete, remove the publisher, save, delete the
        /// company, commit.
        /// </summary>
        public override async Task Delete(string id)
        {
            if (id == null || id == "")
            {
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);
            }

            // An id that isn't stored gives NOT_FOUND before a transaction is opened.
            if (!Exist(id))
            {
                throw new CommonException(ErrorCodes.NOT_FOUND);
            }

            using var transaction = await Context.Database.BeginTransactionAsync();
            
                    // GetById returns a new Publisher built from a projection, not an entity
                    // loaded by the query. Remove below then attaches it by key and marks it
                    // deleted.
                    var publisher = await GetById(id);
                    if (publisher != null)    
                    {
                        
                        // The company comes from the company repository rather than from the
                        // CompanyName joined in by GetById.
                        var company = await CompanyRepository.GetById(publisher.IdCompany);
                        if (company != null)
                        {
  
                            try
                            {
                                // Only when the base class's CanDelete returns true are the
                                // publisher and company removed. Otherwise CANT_DELETE is thrown
                                // and caught below, which rolls back.
                                if (await CanDelete(id))
                                {
                                    Context.Remove(publisher);
                                    // The company delete runs only after the publisher's delete
                                    // wrote at least one row, so the company is never removed
                                    // while its publisher row remains.
                                    if (await Context.SaveChangesAsync() > 0)
                                    {
                                        await CompanyRepository.Delete(company.Id);
                                    }
                                    else
                                    {
                                        throw new CommonException(ErrorCodes.CANT_DELETE);
                                    }
                                }
                                else
                                {
                                    throw new CommonException(ErrorCodes.CANT_DELETE);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure inside the try, including the CANT_DELETE thrown
                                // above, rolls back the transaction before rethrowing.
                                await transaction.RollbackAsync();
                                throw ex;
                            }
                        }
                        else
                        {
                            // A stored publisher whose company can't be found is raised as a
                            // CriticalException, not an ordinary NOT_FOUND. Because this throw is
                            // outside the try, no commit happens and the using declaration
                            // disposes the transaction.
                            throw new CriticalException(ErrorCodes.PUBLISHER_COMPANY_NOT_FOUND);
                        }
                    }
                    else
                    {
                        throw new CommonException(ErrorCodes.NOT_FOUND);
                    }
                    // The commit is reached only when both the publisher row and the company were
                    // deleted without an exception.
                    await transaction.CommitAsync();
        }

        /// <summary>
        /// Projects into an anonymous type and then copies it into a new Publisher. The returned
        /// object is built from the query result and isn't the entity tracked by the context.
        /// </summary>
        public override async Task<Publisher> GetById(string id)
        {
            // Each GroupJoin with DefaultIfEmpty acts as a left join. A missing company,
            // parent company or country therefore gives null names instead of dropping the
            // publisher.
            var result = await Context.Publishers
                .Where(p => p.Id == id)
                .GroupJoin(Context.Companies,
                    p => p.IdCompany,
                    c => c.Id,
                    (p, companyList) => new {p, companyList}).SelectMany(x => x.companyList.DefaultIfEmpty(), (x, c) => new {x.p, c})
                .GroupJoin(Context.Companies,
                    pc => pc.c.IdParentCompany,
                    co => co.Id,
                    (pc, companyList) => new {pc.p, pc.c, companyList}).SelectMany(x => x.companyList.DefaultIfEmpty(), (x, pc) => new {x.p, x.c, pc})
                .GroupJoin(Context.Countries,
                    pcc => pcc.c.IdCountry,
                    ctr => ctr.Id,
                    (pcc, countryList) =>
                        new {pcc.p, pcc.c, pcc.pc, countryList}).SelectMany(x => x.countryList.DefaultIfEmpty(), (x, co) => new {x.p, x.c, x.pc, co})
                .Select(res => new
                {
                    Id = res.p.Id, IdCompany = res.p.IdCompany, CreatedAt = res.p.CreationDate,
                    Currency = res.p.Currency, CompanyName = res.c.Name, IdParentCompany = res.c.IdParentCompany,
                    InvoiceInfo = res.p.InvoiceInfo, ParentCompanyName = res.pc.Name, CountryName = res.co.Name,
                    UpdatedAt = res.p.ModificationDate, IsActive = res.p.Active,
                    FirstExportFtp = res.p.FirstExportFtp, FirstExportDomains = res.p.FirstExportDomains,
                    FirstExportBuyer = res.p.FirstExportBuyer, FirstExportBuyerTransactionId = res.p.FirstExportBuyerTransactionId,
                    IncrementalExportFtp = res.p.IncrementalExportFtp, IncrementalExportUrl = res.p.IncrementalExportUrl,
                    IncrementalExportFormat = res.p.IncrementalExportFormat, IncrementalExportSAS = res.p.IncrementalExportSAS,
                    IncrementalExportUseFTP = res.p.IncrementalExportUseFTP, IncrementalExportHandler = res.p.IncrementalExportHandler,
                    IncrementalExportMappings = res.p.IncrementalExportMappings, IncrementalExportUseFTPS = res.p.IncrementalExportUseFTPS,
                    IncrementalExportHaveHeader = res.p.IncrementalExportHaveHeader, IncrementalExportCredentials = res.p.IncrementalExportCredentials,
                    Stage = res.p.Stage, ExportImportType = res.p.ExportImportType,
                    PostbackEventTypes = res.p.PostbackEventTypes, PostbackEventTypeClick = res.p.PostbackEventTypeClick,
                    PostbackEventTypePixel = res.p.PostbackEventTypePixel, PostbackEventTypeIframe = res.p.PostbackEventTypeIframe,
                    MargePercentage = res.p.MargePercentage, MalusPercentage = res.p.MalusPercentage, IdCommercial = res.p.IdCommercial
                })
                .FirstOrDefaultAsync();

            // No publisher has this id.
            if (result == null)
            {
                return null;
            }
            
            // Parent company and country names are turned into empty strings when null, but
            // CompanyName can stay null.
            return new Publisher()
            {
                Id = result.Id, IdCompany = result.IdCompany, CreationDate = result.CreatedAt,
                Currency = result.Currency, CompanyName = result.CompanyName, ParentCompanyName = result.ParentCompanyName ?? string.Empty, IdParentCompany = result.IdParentCompany,
                InvoiceInfo = result.InvoiceInfo, CountryName = result.CountryName ?? string.Empty,
                ModificationDate = result.UpdatedAt, Active = result.IsActive,
                FirstExportFtp = result.FirstExportFtp, FirstExportDomains = result.FirstExportDomains,
                FirstExportBuyer = result.FirstExportBuyer, FirstExportBuyerTransactionId = result.FirstExportBuyerTransactionId,
                IncrementalExportFtp = result.IncrementalExportFtp, IncrementalExportUrl = result.IncrementalExportUrl,
                IncrementalExportFormat = result.IncrementalExportFormat, IncrementalExportSAS = result.IncrementalExportSAS,
                IncrementalExportUseFTP = result.IncrementalExportUseFTP, IncrementalExportHandler = result.IncrementalExportHandler,
                IncrementalExportMappings = result.IncrementalExportMappings, IncrementalExportUseFTPS = result.IncrementalExportUseFTPS,
                IncrementalExportHaveHeader = result.IncrementalExportHaveHeader, IncrementalExportCredentials = result.IncrementalExportCredentials,
                Stage = result.Stage, ExportImportType = result.ExportImportType,
                PostbackEventTypes = result.PostbackEventTypes, PostbackEventTypeClick = result.PostbackEventTypeClick,
                PostbackEventTypePixel = result.PostbackEventTypePixel, PostbackEventTypeIframe = result.PostbackEventTypeIframe,
                MargePercentage = result.MargePercentage, MalusPercentage = result.MalusPercentage, IdCommercial = result.IdCommercial
            };
        }

        /// <summary>
        /// Lists every publisher with the same left joins and fields as GetById.
        /// </summary>
        public override async Task<List<Publisher>> GetAll()
        {
            // Projects straight into Publisher inside the query, so the null-to-empty replacement
            // of parent and country names happens in the query itself. The query has no ordering,
            // so list order is whatever the database returns.
            return await Context.Publishers
                .GroupJoin(Context.Companies,
                    p => p.IdCompany,
                    c => c.Id,
                    (p, companyList) => new {p, companyList}).SelectMany(x => x.companyList.DefaultIfEmpty(), (x, c) => new {x.p, c})
                .GroupJoin(Context.Companies,
                    pc => pc.c.IdParentCompany,
                    co => co.Id,
                    (pc, companyList) => new {pc.p, pc.c, companyList}).SelectMany(x => x.companyList.DefaultIfEmpty(), (x, pc) => new {x.p, x.c, pc})
                .GroupJoin(Context.Countries,
                    pcc => pcc.c.IdCountry,
                    ctr => ctr.Id,
                    (pcc, countryList) =>
                        new {pcc.p, pcc.c, pcc.pc, countryList}).SelectMany(x => x.countryList.DefaultIfEmpty(), (x, co) => new {x.p, x.c, x.pc, co})
                .Select(res => new Publisher()
                {
                    Id = res.p.Id, IdCompany = res.p.IdCompany, CreationDate = res.p.CreationDate,
                    Currency = res.p.Currency, CompanyName = res.c.Name, IdParentCompany = res.c.IdParentCompany,
                    InvoiceInfo = res.p.InvoiceInfo, ParentCompanyName = res.pc.Name ?? string.Empty, CountryName = res.co.Name ?? string.Empty,
                    ModificationDate = res.p.ModificationDate, Active = res.p.Active,
                    FirstExportFtp = res.p.FirstExportFtp, FirstExportDomains = res.p.FirstExportDomains,
                    FirstExportBuyer = res.p.FirstExportBuyer, FirstExportBuyerTransactionId = res.p.FirstExportBuyerTransactionId,
                    IncrementalExportFtp = res.p.IncrementalExportFtp, IncrementalExportUrl = res.p.IncrementalExportUrl,
                    IncrementalExportFormat = res.p.IncrementalExportFormat, IncrementalExportSAS = res.p.IncrementalExportSAS,
                    IncrementalExportUseFTP = res.p.IncrementalExportUseFTP, IncrementalExportHandler = res.p.IncrementalExportHandler,
                    IncrementalExportMappings = res.p.IncrementalExportMappings, IncrementalExportUseFTPS = res.p.IncrementalExportUseFTPS,
                    IncrementalExportHaveHeader = res.p.IncrementalExportHaveHeader, IncrementalExportCredentials = res.p.IncrementalExportCredentials,
                    Stage = res.p.Stage, ExportImportType = res.p.ExportImportType,
                    PostbackEventTypes = res.p.PostbackEventTypes, PostbackEventTypeClick = res.p.PostbackEventTypeClick,
                    PostbackEventTypePixel = res.p.PostbackEventTypePixel, PostbackEventTypeIframe = res.p.PostbackEventTypeIframe,
                    MargePercentage = res.p.MargePercentage, MalusPercentage = res.p.MalusPercentage, IdCommercial = res.p.IdCommercial
                })
                .ToListAsync();
        }
        
        /// <summary>
        /// Uses the same three left joins as GetAll, then filters on the joined company's name, not
        /// on any field of the publisher.
        /// </summary>
        public async Task<List<Publisher>> GetByName(string name)
        {
            // A null name is treated as an empty string. Both sides are lowered, so the match
            // ignores case: "abc" finds a company named "xABCy".
            name = name == null ? string.Empty : name.ToLower();
            return await Context.Publishers
                .GroupJoin(Context.Companies,
                    p => p.IdCompany,
                    c => c.Id,
                    (p, companyList) => new {p, companyList}).SelectMany(x => x.companyList.DefaultIfEmpty(), (x, c) => new {x.p, c})
                .GroupJoin(Context.Companies,
                    pc => pc.c.IdParentCompany,
                    co => co.Id,
                    (pc, companyList) => new {pc.p, pc.c, companyList}).SelectMany(x => x.companyList.DefaultIfEmpty(), (x, pc) => new {x.p, x.c, pc})
                .GroupJoin(Context.Countries,
                    pcc => pcc.c.IdCountry,
                    ctr => ctr.Id,
                    (pcc, countryList) =>
                        new {pcc.p, pcc.c, pcc.pc, countryList}).SelectMany(x => x.countryList.DefaultIfEmpty(), (x, co) => new {x.p, x.c, x.pc, co})
                .Where(res => res.c.Name.ToLower().Contains(name))            
                .Select(res => new Publisher()
                {
                    Id = res.p.Id, IdCompany = res.p.IdCompany, CreationDate = res.p.CreationDate,
                    Currency = res.p.Currency, CompanyName = res.c.Name, IdParentCompany = res.c.IdParentCompany,
                    InvoiceInfo = res.p.InvoiceInfo, ParentCompanyName = res.pc.Name ?? string.Empty, CountryName = res.co.Name ?? string.Empty,
                    ModificationDate = res.p.ModificationDate, Active = res.p.Active,
                    FirstExportFtp = res.p.FirstExportFtp, FirstExportDomains = res.p.FirstExportDomains,
                    FirstExportBuyer = res.p.FirstExportBuyer, FirstExportBuyerTransactionId = res.p.FirstExportBuyerTransactionId,
                    IncrementalExportFtp = res.p.IncrementalExportFtp, IncrementalExportUrl = res.p.IncrementalExportUrl,
                    IncrementalExportFormat = res.p.IncrementalExportFormat, IncrementalExportSAS = res.p.IncrementalExportSAS,
                    IncrementalExportUseFTP = res.p.IncrementalExportUseFTP, IncrementalExportHandler = res.p.IncrementalExportHandler,
                    IncrementalExportMappings = res.p.IncrementalExportMappings, IncrementalExportUseFTPS = res.p.IncrementalExportUseFTPS,
                    IncrementalExportHaveHeader = res.p.IncrementalExportHaveHeader, IncrementalExportCredentials = res.p.IncrementalExportCredentials,
                    Stage = res.p.Stage, ExportImportType = res.p.ExportImportType,
                    PostbackEventTypes = res.p.PostbackEventTypes, PostbackEventTypeClick = res.p.PostbackEventTypeClick,
                    PostbackEventTypePixel = res.p.PostbackEventTypePixel, PostbackEventTypeIframe = res.p.PostbackEventTypeIframe,
                    MargePercentage = res.p.MargePercentage, MalusPercentage = res.p.MalusPercentage, IdCommercial = res.p.IdCommercial
                })
                .ToListAsync();
                
        }

        /// <summary>
        /// The only rule checked is that the publisher's company exists. A missing company throws a
        /// CriticalException instead of returning false.
        /// </summary>
        public override bool IsValid(Publisher publisher)
        {

            if (!CompanyRepository.Exist(publisher.IdCompany))
            {
                throw new CriticalException(ErrorCodes.PUBLISHER_COMPANY_NOT_FOUND);
            }
            return true;
        }
        
        /// <summary>
        /// Inner join from the UserPublishers link rows to publishers. Link rows whose publisher
        /// doesn't exist are dropped. There is no Distinct, so each matching link row gives one
        /// entry.
        /// </summary>
        public async Task<List<Publisher>> GetByUserId(string id)
        {
            List<Publisher> publishes = await Context.UserPublishers
                .Where(p => p.IdUser.Equals(id))
                .Join(Context.Publishers,
                    up => up.IdPublisher,
                    p => p.Id,
                    (up, p) => new {up = up, p = p}).Select(res => res.p)
                .ToListAsync();
            return publishes;
        }
        /// <summary>
        /// Both ids must match the same link row. If the publisher exists but isn't linked to that
        /// user, the result is null.
        /// </summary>
        public async Task<Publisher?> GetByUserIdAndId(string idUser, string idPublisher)
        {
            return await Context.UserPublishers
                .Where(p => p.IdUser.Equals(idUser) &&p.IdPublisher.Equals(idPublisher))
                .Join(Context.Publishers,
                    up => up.IdPublisher,
                    p => p.Id,
                    (up, p) => new {up = up, p = p}).Select(res => res.p)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Goes from the site to its IdPublisher and then to the publisher. The result is null when
        /// the site is missing or its publisher doesn't exist.
        /// </summary>
        public async Task<Publisher?> GetByIdSite(string idSite)
        {
            return await Context.Sites
                .Where(s => s.Id.Equals(idSite))
                .Join(Context.Publishers,
                    s => s.IdPublisher,
                    p => p.Id,
                    (s, p) => new {s = s, p = p}).Select(res => res.p)
                .FirstOrDefaultAsync();
        }
        /// <summary>
        /// True exactly when GetByIdAndCommercialUserId finds a publisher for this pair.
        /// </summary>
        public async Task<bool> HaveCommercialUser(string idPublisher, string idCommercialUser)
        {
            if (await GetByIdAndCommercialUserId(idPublisher, idCommercialUser) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The join is on the company, not the publisher. A commercial user linked to a company
        /// therefore matches every publisher of that company.
        /// </summary>
        public async Task<Publisher?> GetByIdAndCommercialUserId(string id, string commercialUserId)
        {
        
            return await Context.Publishers
                .Join(Context.CommercialUsersByCompany,
                        p => p.IdCompany,
                        cu => cu.IdCompany,
                        (p, cu) => new { p = p, cu = cu })
                .Where(res => res.p.Id == id && res.cu.IdUser == commercialUserId).Select(res => res.p).FirstOrDefaultAsync();


        }

        /// <summary>
        /// Returns the publishers of every company the user is linked to in
        /// CommercialUsersByCompany. There is no Distinct, so a company linked to the same user
        /// twice lists its publishers twice.
        /// </summary>
        public async Task<List<Publisher>> GetAllByCommercialUserId(string commercialUserId)
        {
                
            return await Context.Publishers
                .Join(Context.CommercialUsersByCompany,
                p => p.IdCompany,
                    cu => cu.IdCompany,
                    (p, cu) => new { p = p, cu = cu })
                .Where(res => res.cu.IdUser == commercialUserId).Select(res => res.p).ToListAsync();
        }

        /// <summary>
        /// Filters by the publisher's company id rather than the publisher id, and returns the
        /// first match or null.
        /// </summary>
        public async Task<Publisher?> GetByCompanyIdAndCommercialUserId(string idPublisherCompany, string idCommercialUser)
        {
            return await Context.Publishers
                .Join(Context.CommercialUsersByCompany,
                    p => p.IdCompany,
                    cu => cu.IdCompany,
                    (p, cu) => new { p = p, cu = cu })
                .Where(res => res.p.IdCompany == idPublisherCompany && res.cu.IdUser == idCommercialUser).Select(res => res.p).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Reads CommercialCompanyPublisher, which links a publisher directly by its Id rather than
        /// through its company. Distinct collapses repeats when several link rows match the same
        /// publisher.
        /// </summary>
        public async Task<List<Publisher>> GetByCommercialCompanyId(string idCommercialCompany, string idCommercialUser)
        {
            return await Context.Publishers
                .Join(Context.CommercialCompanyPublisher,
                    p => p.Id,
                        cu => cu.IdPublisher,
                    (p, cu) => new { p = p, cu = cu })
                .Where(res => res.cu.IdCommercialCompany == idCommercialCompany && res.cu.IdUser == idCommercialUser).Select(res => res.p)
                .Distinct().ToListAsync();
        }

        /// <summary>
        /// Writes the CommercialUsersByCompany and CommercialCompanyPublisher rows the lookups above read.
        /// </summary>
        public async Task AddCommercialUser(Publisher publisher, string idCommercialCompany, string idCommercialUser)
        {
            // Each row gets a new GUID id. The first links the user to the publisher's company,
            // which is what the three company-based lookups read. The second links the user to the
            // publisher itself within the commercial company, which is what
            // GetByCommercialCompanyId reads. Neither row is checked for an existing duplicate,
            // and publisher.Id and IdCompany must already be set.
            Context.AddRange(new CommercialUserByCompany { Id = Guid.NewGuid().ToString(), IdCompany = publisher.IdCompany, IdUser = idCommercialUser },
                new CommercialCompanyPublisher { Id = Guid.NewGuid().ToString(), IdPublisher = publisher.Id, IdCommercialCompany = idCommercialCompany, IdUser = idCommercialUser });
            // Both rows are written by a single SaveChangesAsync call.
            await Context.SaveChangesAsync();
        }
        
        
    }
}
