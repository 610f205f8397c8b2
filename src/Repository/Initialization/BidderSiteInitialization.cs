/*
 * Makes sure every site is linked to every bidder by loading all sites and all bidders, then
 * saving a new active BidderSite for each pair that has no link yet. Each repository task is
 * waited on at once, so the whole run is synchronous. Links that already exist are left as they
 * are, including their Active flag, so a rerun only adds links for sites or bidders that are new.
 */
using Biding.Database.Models;
using System.Collections.Generic;

namespace Biding.Database.Repository.Initialization
{
    public class BidderSiteInitialization : IBidderSiteInitialization
    {
        private readonly ISiteRepository SiteRepository;
        private readonly IBidderRepository BidderRepository;
        private readonly IBidderSiteRepository BidderSiteRepository;

        public BidderSiteInitialization(
            ISiteRepository siteRepository,
            IBidderRepository bidderRepository,
            IBidderSiteRepository bidderSiteRepository
            )
        {
            this.SiteRepository = siteRepository;
            this.BidderRepository = bidderRepository;
            this.BidderSiteRepository = bidderSiteRepository;
        }

        public void Initialize()
        {
            List<Site> sites = this.SiteRepository.GetAll().Result;
            List<Bidder> bidders = this.BidderRepository.GetAll().Result;

            foreach (Site site in sites)
            {
                foreach (Bidder bidder in bidders)
                {
                    // A null lookup means the pair has no link yet. Skipping existing pairs keeps
                    // the method safe to call more than once; for example, 3 sites and 4 bidders
                    // give at most 12 saves in total.
                    if (this.BidderSiteRepository.GetBySiteAndBidder(site.Id, bidder.Id).Result == null)
                    {
                        BidderSite bidderSite = new BidderSite
                        {
                            IdSite = site.Id,
                            IdBidder = bidder.Id,
                            Active = true
                        };
                        // Each save is waited on before the next pair is checked.
                        this.BidderSiteRepository.Save(bidderSite).Wait();
                    }
                }
            }
        }
    }
}
