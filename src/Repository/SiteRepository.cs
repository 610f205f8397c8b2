using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Repository for publisher sites. A publisher user reaches a site through the company of its
    /// publisher (UserCompanies); a commercial user through the publisher's commercial links.
    /// </summary>
    public class SiteRepository : Repository<Site>, ISiteRepository
    {
        public SiteRepository(BidingContext context, IPublisherRepository publisherRepository, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
            PublisherRepository = publisherRepository;
        }

        private IPublisherRepository PublisherRepository { get; }

        /// <summary>
        /// A site is deletable while no site format stands on it.
        /// </summary>
        public async Task<bool> CanBeDelete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);
            }

            return !await Context.SiteFormats.Where(sf => sf.IdSite == id).AnyAsync();
        }

        /// <summary>
        /// Reads the ads.txt served at the site's domain and records which lines of AdsTxtContent
        /// are missing from it. AdsTxt is 1 when none is missing, 0 otherwise; a file that cannot
        /// be read counts as empty.
        /// </summary>
        public async Task CheckAdsTxt(string idSite)
        {
            Site site = await GetById(idSite);
            if (site == null)
            {
                throw new CommonException(ErrorCodes.SITE_NOT_FOUND);
            }

            string url = (site.Domain.Contains("://") ? site.Domain : "http://" + site.Domain).TrimEnd('/') + "/ads.txt";
            string servedAdsTxt = "";
            try
            {
                using var httpClient = new HttpClient();
                using var response = await httpClient.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    servedAdsTxt = await response.Content.ReadAsStringAsync();
                }
            }
            catch (HttpRequestException)
            {
            }
            catch (TaskCanceledException)
            {
            }

            // Lines are compared without their whitespace and case, so "a.com, 1, DIRECT"
            // stands for "a.com,1,direct".
            static string Normalize(string line) => string.Concat(line.Where(c => !char.IsWhiteSpace(c))).ToLowerInvariant();
            HashSet<string> servedLines = servedAdsTxt.Split('\n').Select(Normalize).ToHashSet();
            List<string> missingLines = (site.AdsTxtContent ?? "").Split('\n')
                .Where(line => !string.IsNullOrWhiteSpace(line))
                .Where(line => !servedLines.Contains(Normalize(line)))
                .Select(line => line.Trim())
                .ToList();

            site.AdsTxt = missingLines.Count == 0 ? 1 : 0;
            site.AdsTxtMissingContent = string.Join("\n", missingLines);
            await Save(site);
        }

        public async Task<bool> DomainContains(string domain)
        {
            return await Context.Sites.Where(s => s.Domain.Contains(domain)).AnyAsync();
        }

        public async Task<bool> DomainExist(string domain)
        {
            return await Context.Sites.Where(s => s.Domain == domain).AnyAsync();
        }

        public async Task<List<Site>> GetAllActives()
        {
            return await Context.Sites.Where(s => s.IdSiteStatus == ISiteStatusRepository.SiteStatusValide.Id).ToListAsync();
        }

        /// <summary>
        /// The sites of the publisher, or an empty list when the commercial user is not assigned
        /// to that publisher.
        /// </summary>
        public async Task<List<Site>> GetAllByPublisherIdAndCommercialUserId(string idPublisher, string idCommercialUser)
        {
            if (!await PublisherRepository.HaveCommercialUser(idPublisher, idCommercialUser))
            {
                return new List<Site>();
            }

            return await GetByPublisherId(idPublisher);
        }

        public async Task<List<Site>> GetAllForAdsplusImport()
        {
            return await Context.Sites
                .Where(s => Context.SiteFormats.Any(sf => sf.IdSite == s.Id && sf.Name.Contains("Partner 2")))
                .ToListAsync();
        }

        /// <summary>
        /// The sites of the publishers the commercial company and user are linked to.
        /// </summary>
        public async Task<List<Site>> GetByCommercialCompanyIdAndCommercialUserId(string idCommercialCompany, string idCommercialUser)
        {
            List<string> idPublishers = (await PublisherRepository.GetByCommercialCompanyId(idCommercialCompany, idCommercialUser))
                .Select(p => p.Id).ToList();

            return await Context.Sites.Where(s => idPublishers.Contains(s.IdPublisher)).ToListAsync();
        }

        public async Task<Site> GetByDomainName(string domainName)
        {
            return await Context.Sites.FirstOrDefaultAsync(s => s.Domain == domainName);
        }

        /// <summary>
        /// Each list of the filter applies only when it holds at least one id; the lists combine
        /// with AND.
        /// </summary>
        public async Task<List<Site>> GetByFilter(SiteFilter filter)
        {
            IQueryable<Site> sites = Context.Sites;

            if (filter.IdSites != null && filter.IdSites.Count > 0)
            {
                sites = sites.Where(s => filter.IdSites.Contains(s.Id));
            }
            if (filter.IdPublishers != null && filter.IdPublishers.Count > 0)
            {
                sites = sites.Where(s => filter.IdPublishers.Contains(s.IdPublisher));
            }
            if (filter.IdCommercials != null && filter.IdCommercials.Count > 0)
            {
                sites = sites.Where(s => Context.Publishers.Any(p => p.Id == s.IdPublisher && filter.IdCommercials.Contains(p.IdCommercial)));
            }
            if (filter.IdSiteStatus != null && filter.IdSiteStatus.Count > 0)
            {
                sites = sites.Where(s => filter.IdSiteStatus.Contains(s.IdSiteStatus));
            }

            return await sites.ToListAsync();
        }

        /// <summary>
        /// Null when the site does not exist or the commercial user is not assigned to its
        /// publisher.
        /// </summary>
        public async Task<Site> GetByIdAndCommercialUserId(string id, string idCommercialUser)
        {
            Site site = await GetById(id);
            if (site != null && await PublisherRepository.HaveCommercialUser(site.IdPublisher, idCommercialUser))
            {
                return site;
            }

            return null;
        }

        public async Task<Site> GetById(string id, string idUser)
        {
            return await (from s in Context.Sites
                          join p in Context.Publishers on s.IdPublisher equals p.Id
                          join uc in Context.UserCompanies on p.IdCompany equals uc.IdCompany
                          where s.Id == id && uc.IdUser == idUser
                          select s).FirstOrDefaultAsync();
        }

        /// <summary>
        /// The first site whose domain contains the given text.
        /// </summary>
        public async Task<Site> GetByPartialDomainName(string domain)
        {
            return await Context.Sites.FirstOrDefaultAsync(s => s.Domain.Contains(domain));
        }

        public async Task<List<Site>> GetByPublisherId(string idPublisher)
        {
            return await Context.Sites.Where(s => s.IdPublisher == idPublisher).ToListAsync();
        }

        /// <summary>
        /// The sites of the company's publisher, when the user belongs to that company.
        /// </summary>
        public async Task<List<Site>> GetByUserIdAndCompanyId(string idUser, string idCompany)
        {
            return await (from s in Context.Sites
                          join p in Context.Publishers on s.IdPublisher equals p.Id
                          join uc in Context.UserCompanies on p.IdCompany equals uc.IdCompany
                          where p.IdCompany == idCompany && uc.IdUser == idUser
                          select s).ToListAsync();
        }

        public async Task<bool> UserHaveSite(string idUser, string idSite)
        {
            if (await GetById(idSite, idUser) != null)
            {
                return true;
            }

            Site site = await GetById(idSite);
            return site != null && await PublisherRepository.HaveCommercialUser(site.IdPublisher, idUser);
        }
    }
}
