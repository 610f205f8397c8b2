/*
 * Holds the ids reached from one ad display through its site format, site, publisher, commercial,
 * bidder and advertiser, plus each party's margin percentage, as GetJoinIdsByAdDisplayId fills
 * them.
 */
namespace Biding.Database.Repository
{
    public class AdDisplayExternalIds
    {
        public string IdAdDisplay;
        public string IdSiteFormat;
        public string IdSite;
        public string IdPublisher;
        public string IdBidder;
        public string IdCommercial;
        public string IdAdvertiser;

        public decimal PublisherMargePercentage;
        public decimal CommercialMargePercentage;
        public decimal AdvertiserMargePercentage;
        public decimal BidderMargePercentage;
    }
}
