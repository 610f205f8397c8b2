/*
 * Manages publisher sites and their ads.txt content. Create and Update check existence and pass to
 * Save, which resolves the publisher from the company when none is given. Save then persists the
 * site and, in that order, calls the sellers.json line generation, the bidder-site link generation
 * and the ads.txt check. Delete removes bidder-site links before the site itself, and only when
 * the repository allows deletion. UpdateAllAdsTxtContent is a bulk pass: it builds a reference
 * ads.txt from a manager line, the site's reseller line and the content configured on bidders and
 * advertisers, then writes it into empty sites or merges missing lines into validated ones.
 */
using AutoMapper;
using Biding.Database.ApplicationException;

using Biding.Database.Models;
using Biding.Database.Repository;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using AdministratorRequest = Biding.Database.DTO.SiteDTO.Request.Administrator;
using AdministratorResult = Biding.Database.DTO.SiteDTO.Result.Administrator;

namespace Biding.Database.Service
{
    public class SiteService : ISiteService, IService<AdministratorRequest, AdministratorResult>
    {
        private readonly ISellersSellerJSONRepository SellersSellerJsonRepository;
        private readonly ISiteRepository SiteRepository;
        private readonly IPublisherRepository PublisherRepository;
        private readonly ICompanyRepository CompanyRepository;
        private readonly IBidderSiteRepository BidderSiteRepository;
        private readonly IBidderRepository BidderRepository;
        private readonly IAdvertiserRepository AdvertiserRepository;
        private readonly IMapper Mapper;

        public SiteService(ISiteRepository siteRepository, IMapper mapper, IPublisherRepository publisherRepository, ICompanyRepository companyRepository, 
            IBidderSiteRepository bidderSiteRepository, IBidderRepository bidderRepository, IAdvertiserRepository advertiserRepository, ISellersSellerJSONRepository sellersSellerJsonRepository)
        {
            SiteRepository = siteRepository;
            PublisherRepository = publisherRepository;
            CompanyRepository = companyRepository;
            BidderSiteRepository = bidderSiteRepository;
            BidderRepository = bidderRepository;
            AdvertiserRepository = advertiserRepository;
            Mapper = mapper;
            SellersSellerJsonRepository = sellersSellerJsonRepository;
        }

        /// <summary>
        /// The publisher link is derived rather than required. When the mapped site has no
        /// IdPublisher, the publisher found for siteDTO.IdCompany is used, and if there is none
        /// PUBLISHER_NOT_FOUND is thrown before anything is written.
        /// </summary>
        private async Task<AdministratorResult> Save(AdministratorRequest siteDTO)
        {
            if(siteDTO != null)
            {
                var dbSite = Mapper.Map<Site>(siteDTO);

                #region set site values
                if (String.IsNullOrEmpty(dbSite.IdPublisher))
                {
                    var dbPublisher = await PublisherRepository.GetByCompanyId(siteDTO.IdCompany);

                    if(dbPublisher != null)
                    {
                        dbSite.IdPublisher = dbPublisher.Id;
                    }
                    else
                    {
                        throw new ServiceException(ErrorCodes.PUBLISHER_NOT_FOUND);
                    }
                }
                #endregion

                // The three follow-up calls use the saved entity and its Id, so they must run
                // after the repository Save. They run on every create and every update.
                dbSite = await SiteRepository.Save(dbSite);
                await SellersSellerJsonRepository.GenerateLineForASite(dbSite);
                await BidderSiteRepository.GenerateForASite(dbSite.Id);
                await CheckAdsTxt(dbSite.Id);

                return Mapper.Map<AdministratorResult>(dbSite);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL);

        }

        /// <summary>
        /// A TagRefreshDelaySeconds of 0 is replaced by 30 before saving. Create refuses an Id that
        /// already exists but does not clear it, so the Id reaches Save as sent.
        /// </summary>
        public async Task<AdministratorResult> Create(AdministratorRequest siteDTO)
        {
            if (siteDTO != null)
            {

                if(siteDTO.TagRefreshDelaySeconds == 0)
                {
                    siteDTO.TagRefreshDelaySeconds = 30;
                }

                if (SiteRepository.Exist(siteDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST);
                }

                return await Save(siteDTO);
            }
            
            throw new ServiceException(ErrorCodes.PARAMETER_NULL);
        }

        /// <summary>
        /// Requires an existing Id and goes through the same Save, so an update may also fill in
        /// IdPublisher and runs the sellers.json, bidder-site and ads.txt steps again.
        /// </summary>
        public async Task<AdministratorResult> Update(AdministratorRequest siteDTO)
        {
            
            

            if (siteDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL);
            }

            if (!SiteRepository.Exist(siteDTO.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND);
            }

            return await Save(siteDTO);
        }

        /// <summary>
        /// The delete happens only if SiteRepository.CanBeDelete agrees. Otherwise CANT_DELETE is
        /// raised with a 401 status code, the only ServiceException in this class given an explicit
        /// status.
        /// </summary>
        public async Task Delete(string id)
        {
            if (String.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY);
            }

            if (!SiteRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND);
            }

            //delete all bidderSite

            if(await SiteRepository.CanBeDelete(id))
            {
                // Links are deleted first, so if the site delete then fails, the site remains
                // without links rather than links remaining without a site.
                await BidderSiteRepository.DeleteForASite(id);
                await SiteRepository.Delete(id);
            }
            else
            {
                throw new ServiceException(ErrorCodes.CANT_DELETE, StatusCodes.Status401Unauthorized);
            }
        }

        /// <summary>
        /// An unknown id returns null instead of throwing, unlike Update and Delete, which use
        /// NOT_FOUND.
        /// </summary>
        public async Task<AdministratorResult> Get(string id)
        {
            if (String.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY);
            }

            var dbSite = await SiteRepository.GetById(id);

            if(dbSite != null)
            {
                return Mapper.Map<AdministratorResult>(dbSite);
            }

            return null;
        }

        public async Task<List<AdministratorResult>> GetAll()
        {
            var dbSites = await SiteRepository.GetAll();

            if(dbSites != null)
            {
                return Mapper.Map<List<AdministratorResult>>(dbSites);
            }

            return null;
        }

        /// <summary>
        /// Returns null only when the repository returns null; an empty list is mapped and returned
        /// as is.
        /// </summary>
        public async Task<List<AdministratorResult>> GetByPublisherId(string idPublisher)
        {
            if (String.IsNullOrEmpty(idPublisher))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY);
            }

            var dbSites = await SiteRepository.GetByPublisherId(idPublisher);

            if (dbSites != null)
            {
                return Mapper.Map<List<AdministratorResult>>(dbSites);
            }

            return null;
        }

        public async Task<bool> DomainNameExist(string domainName)
        {
            return await SiteRepository.DomainExist(domainName);
        }

        /// <summary>
        /// There is no null check, so a domain with no site is mapped as whatever the repository
        /// returns.
        /// </summary>
        public async Task<AdministratorResult> GetByDomainName(string domainName)
        {
            var item = await SiteRepository.GetByDomainName(domainName);
            return Mapper.Map<AdministratorResult>(item);
        }

        public async Task<List<AdministratorResult>> GetAllForAdsplusImport()
        {
            var sites = await SiteRepository.GetAllForAdsplusImport();

            return Mapper.Map<List<AdministratorResult>>(sites);
        }

        /// <summary>
        /// Returns null, not an empty list, when nothing matches. For example, a filter matching 0
        /// sites gives null, and one matching 2 sites gives a list of 2.
        /// </summary>
        public async Task<List<AdministratorResult>> GetByFilter(SiteFilter filter)
        {

            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL);
            }


            var items = await SiteRepository.GetByFilter(filter);

            if (items != null && items.Count > 0)
            {
                return Mapper.Map<List<AdministratorResult>>(items);
            }
            return null;
        }

        /// <summary>
        /// Public, and also called by Save and by the bulk ads.txt pass, so every path that writes
        /// a site runs the same repository check.
        /// </summary>
        public async Task CheckAdsTxt(string idSite)
        {
            await SiteRepository.CheckAdsTxt(idSite);
        }

        /// <summary>
        /// Nothing is touched when the configured bidder and advertiser text is blank. Otherwise
        /// every site is visited, saved and checked, even if its content did not change. An
        /// exception stops the loop and is rethrown, and sites already saved keep their new
        /// content.
        /// </summary>
        public async Task UpdateAllAdsTxtContent()
        {

            try
            {
                var adsTxtParameters = await _GetAllAdsTxtContentConfigured();


                if (!String.IsNullOrWhiteSpace(adsTxtParameters))
                {
                    var dbSites = await SiteRepository.GetAll();

                    foreach (var site in dbSites)
                    {

                        // The reference text is the fixed manager line, then the reseller line,
                        // then the configured lines. The reseller line may be empty, which leaves
                        // a blank line.
                        var resellerLine = await GetResellerLineByIdSite(site);
                        var allAdsTxt = "managerdomain=adsmanager.example" + "\n" + resellerLine + "\n" + adsTxtParameters;

                        // A site with no ads.txt yet receives the whole reference text, whatever
                        // its status.
                        if (string.IsNullOrEmpty(site.AdsTxtContent))
                        {
                            site.AdsTxtContent = allAdsTxt;
                        }
                        else
                        {
                            // Non-empty content is merged only for sites in the validated status;
                            // other sites keep their text apart from the blank-line cleanup below.
                            // The merge walks the reference line by line and appends a line only
                            // when no equivalent exists. Because site.AdsTxtContent is reread for
                            // each line, a line appended earlier in this loop also blocks a later
                            // duplicate within the reference text.
                            if (site.IdSiteStatus == ISiteStatusRepository.SiteStatusValide.Id)
                            {
                                using (var reader = new StringReader(allAdsTxt))
                                {
                                    string line;
                                    while ((line = reader.ReadLine()) != null)
                                    {
                                        // An OWNERDOMAIN line counts as present if the site has
                                        // any OWNERDOMAIN line at all, whatever its value. The
                                        // reference line must also have non-blank text before an
                                        // '='.
                                        if (line.Contains("OWNERDOMAIN"))
                                        {
                                            var fields = line.Split("=");
                                            if (fields.Length > 1 && !String.IsNullOrWhiteSpace(fields[0]))
                                            {
                                                var list = new List<string>();
                                                using (var readerBdd = new StringReader(site.AdsTxtContent))
                                                {
                                                    string lineBdd;

                                                    while ((lineBdd = readerBdd.ReadLine()) != null)
                                                    {
                                                        if (lineBdd.Contains("OWNERDOMAIN"))
                                                        {
                                                            list.Add(lineBdd);
                                                        }
                                                    }
                                                }

                                                if (list.Count == 0)
                                                {
                                                    if (string.IsNullOrEmpty(site.AdsTxtContent))
                                                    {
                                                        site.AdsTxtContent = line;
                                                    }
                                                    else
                                                    {
                                                        site.AdsTxtContent = site.AdsTxtContent + "\n" + line;
                                                    }
                                                }
                                            }

                                        }
                                        else
                                        if (line.Contains("managerdomain=adsmanager.example"))
                                        {
                                            // Presence is a substring test, so a site line with
                                            // extra text around the manager entry still counts and
                                            // blocks the append.
                                            var list = new List<string>();
                                            using (var readerBdd = new StringReader(site.AdsTxtContent))
                                            {
                                                string lineBdd;

                                                while ((lineBdd = readerBdd.ReadLine()) != null)
                                                {
                                                    if (lineBdd.Contains("managerdomain=adsmanager.example"))
                                                    {
                                                        list.Add(lineBdd);
                                                    }
                                                }
                                            }

                                            if (list.Count == 0)
                                            {
                                                if (string.IsNullOrEmpty(site.AdsTxtContent))
                                                {
                                                    site.AdsTxtContent = line;
                                                }
                                                else
                                                {
                                                    site.AdsTxtContent = site.AdsTxtContent + "\n" + line;
                                                }
                                            }

                                        }
                                        else
                                        if (line.Contains("adsmanager.example,"))
                                        {
                                            // Any site line containing the manager domain followed
                                            // by a comma counts as the reseller line. A site that
                                            // already has one therefore keeps it, even if its
                                            // seller id differs from the current one.
                                            var list = new List<string>();
                                            using (var readerBdd = new StringReader(site.AdsTxtContent))
                                            {
                                                string lineBdd;

                                                while ((lineBdd = readerBdd.ReadLine()) != null)
                                                {
                                                    if (lineBdd.Contains("adsmanager.example,"))
                                                    {
                                                        list.Add(lineBdd);
                                                    }
                                                }
                                            }

                                            if (list.Count == 0)
                                            {
                                                if (string.IsNullOrEmpty(site.AdsTxtContent))
                                                {
                                                    site.AdsTxtContent = line;
                                                }
                                                else
                                                {
                                                    site.AdsTxtContent = site.AdsTxtContent + "\n" + line;
                                                }
                                            }

                                        }
                                        else if (!line.Contains("#") && !line.Contains("OWNERDOMAIN"))
                                        {
                                            // Remaining lines without '#' are treated as records
                                            // of domain, account id and relationship. A record
                                            // needs at least three comma-separated fields and a
                                            // non-blank first field, so an empty line left by a
                                            // missing reseller line splits into one field and is
                                            // skipped.
                                            var fields = line.Split(",");
                                            if (fields.Length > 2 && !String.IsNullOrWhiteSpace(fields[0]))
                                            {
                                                var list = new List<string>();
                                                using (var readerBdd = new StringReader(site.AdsTxtContent))
                                                {
                                                    string lineBdd;

                                                    while ((lineBdd = readerBdd.ReadLine()) != null)
                                                    {
                                                        if (!lineBdd.Contains("#") && !lineBdd.Contains("OWNERDOMAIN"))
                                                        {
                                                            var fieldsBdd = lineBdd.Split(",");
                                                            if (fieldsBdd.Length > 2 && !String.IsNullOrWhiteSpace(fieldsBdd[0]))
                                                            {
                                                                // A record counts as a duplicate when the first
                                                                // field matches case-insensitively and the second
                                                                // and third match exactly after trimming; any
                                                                // further field is ignored. For example, reference
                                                                // 'Ex, 42, DIRECT' matches site 'ex,42,DIRECT,abc'
                                                                // but not 'ex,42,RESELLER'.
                                                                if (String.Equals(fields[0].Trim(), fieldsBdd[0].Trim(), StringComparison.OrdinalIgnoreCase) && fields[1].Trim() == fieldsBdd[1].Trim() && fields[2].Trim() == fieldsBdd[2].Trim())
                                                                {
                                                                    list.Add(lineBdd);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                if (list.Count == 0)
                                                {
                                                    if (string.IsNullOrEmpty(site.AdsTxtContent))
                                                    {
                                                        site.AdsTxtContent = line;
                                                    }
                                                    else
                                                    {
                                                        site.AdsTxtContent = site.AdsTxtContent + "\n" + line;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }

                        }

                        // Removes blank lines left by an empty reseller line or by the joins. It
                        // is a single Replace pass, so three newlines in a row become two.
                        site.AdsTxtContent = site.AdsTxtContent.Replace("\n\n", "\n");
                        // Saving through the repository rather than through Save means the
                        // sellers.json and bidder-site steps are not run; only the ads.txt check
                        // follows.
                        await SiteRepository.Save(site);
                        await CheckAdsTxt(site.Id);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Bidder content comes first, then advertiser content, joined by one newline. If bidders
        /// contribute nothing, the advertiser text is used alone; if both are empty, the result is
        /// an empty string. Non-empty bidder text followed by empty advertiser text ends in a
        /// newline.
        /// </summary>
        private async Task<string> _GetAllAdsTxtContentConfigured()
        {
            var adsTxtParameters = await _GetAllBiddersAdsTxtContent();

            if (String.IsNullOrEmpty(adsTxtParameters))
            {
                adsTxtParameters = await _GetAllAdvertisersAdsTxtContent();
            }
            else
            {
                adsTxtParameters = adsTxtParameters + "\n" + await _GetAllAdvertisersAdsTxtContent();
            }

            return adsTxtParameters;
        }

        private async Task<string> GetResellerLineByIdSite(Site site)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(site.Domain))
                {
                    var uri = new Uri(site.Domain);

                    var sellerDomains = new List<string>() { uri.Host };
                    var item = await SellersSellerJsonRepository.GetByFilter(new SellersSellerJSONFilter { SellerDomains = sellerDomains });

                    var dbLineSellerJS = item?.FirstOrDefault();
                    if (dbLineSellerJS != null && !string.IsNullOrWhiteSpace(dbLineSellerJS.SellerId))
                    {
                        return "adsmanager.example," + dbLineSellerJS?.SellerId + ",DIRECT";
                    }
                }

                return "";

            }
            catch (Exception)
            {
                return "";

            }

        }

        /// <summary>
        /// Only active bidders with non-empty content contribute, in repository order, separated by
        /// single newlines with no leading or trailing separator.
        /// </summary>
        private async Task<string> _GetAllBiddersAdsTxtContent()
        {
            var adsTxtParameters = "";
            var dbBidders = await BidderRepository.GetAll();

            if (dbBidders != null && dbBidders.Count > 0)
            {
                foreach (var bidder in dbBidders)
                {
                    if (bidder.active)
                    {
                        if (!string.IsNullOrEmpty(bidder.AdsTxtContent))
                        {
                            if (string.IsNullOrEmpty(adsTxtParameters))
                            {
                                adsTxtParameters = bidder.AdsTxtContent;
                            }
                            else
                            {
                                adsTxtParameters = adsTxtParameters + "\n" + bidder.AdsTxtContent;
                            }
                        }
                    }
                }
            }

            return adsTxtParameters;
        }

        /// <summary>
        /// There is no active flag here: every advertiser with non-empty content contributes,
        /// joined the same way as the bidder text.
        /// </summary>
        private async Task<string> _GetAllAdvertisersAdsTxtContent()
        {
            var adsTxtParameters = "";
            var dbAdvertisers = await AdvertiserRepository.GetAll();

            if (dbAdvertisers != null && dbAdvertisers.Count > 0)
            {
                foreach (var advertiser in dbAdvertisers)
                {
                    if (!string.IsNullOrEmpty(advertiser.AdsTxtContent))
                        if (!string.IsNullOrEmpty(advertiser.AdsTxtContent))
                        {
                            if (string.IsNullOrEmpty(adsTxtParameters))
                            {
                                adsTxtParameters = advertiser.AdsTxtContent;
                            }
                            else
                            {
                                adsTxtParameters = adsTxtParameters + "\n" + advertiser.AdsTxtContent;
                            }
                        }
                }
            }

            return adsTxtParameters;
        }
    }
}
