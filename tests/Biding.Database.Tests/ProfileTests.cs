/*
 * Checks the AutoMapper setup taken from the test database scope, in two passes. First, every
 * source and destination pair in Needed must have a type map. Then each registered map is
 * validated on its own, and its configuration errors are filtered. Maps into the model namespace
 * may leave members unset. Maps out of a model may leave unset only the names LeftOut lists for
 * that source type. Every other error is collected, and the test fails once with the whole list.
 */
using AutoMapper;
using AutoMapper.Internal;
using Biding.Database.DTO;
using Biding.Database.Models;
using Xunit;

namespace Biding.Database.Tests
{
    public class ProfileTests
    {
        /// <summary>
        /// Several LeftOut entries share this array. The filter compares plain strings, so these
        /// must match the unmapped property names AutoMapper reports exactly.
        /// </summary>
        private static readonly string[] Dates = { "CreationDate", "ModificationDate" };

        // Model -> DTO maps that leave members out on purpose, by source model.
        private static readonly Dictionary<Type, string[]> LeftOut = new()
        {
            // Identity and partner models have no creation and modification dates.
            [typeof(User)] = Dates,
            [typeof(Role)] = Dates,
            [typeof(GarraVoFormatName)] = Dates,
            // Request views carry the nested company; the record holds only IdCompany.
            [typeof(Bidder)] = new[] { "Company" },
            [typeof(Publisher)] = new[] { "Company" },
            // Figures the statistics services compute after mapping.
            [typeof(DisplayStat)] = new[] { "PublisherTotalCPMNetDollars", "PublisherTotalCPMNetEuros", "PublisherECPMDollars", "PublisherECPMEuros", "RevenuDollars", "RevenuEuros", "regroupCount" },
            // Values or linked records the record does not hold.
            [typeof(AdDisplay)] = new[] { "UnitPrice" },
            [typeof(AggregatedAdDisplay)] = new[] { "BidderName", "ECpmDollars", "ECpmEuros", "RevenuEuros", "RevenuDollars" },
            [typeof(BidderParam)] = new[] { "DemandType", "Height", "Width", "IdSiteFormat" },
            [typeof(FormatBidderParam)] = new[] { "BidderParam" },
            [typeof(SellerJSON)] = new[] { "Sellers", "Identifiers" },
            [typeof(Site)] = new[] { "Active" },
        };

        // Maps that the services call, which the profiles must declare.
        private static readonly (Type Source, Type Destination)[] Needed =
        {
            (typeof(SiteDTO.Request.Publisher), typeof(Site)),
            (typeof(SiteDTO.Request.Administrator), typeof(Site)),
            (typeof(Site), typeof(SiteDTO.Result.Publisher)),
            (typeof(Site), typeof(SiteDTO.Result.Commercial)),
            (typeof(Site), typeof(SiteDTO.Result.Administrator)),
            (typeof(SiteFormatDTO.Request.Publisher), typeof(SiteFormat)),
            (typeof(SiteFormatDTO.Request.Commercial), typeof(SiteFormat)),
            (typeof(SiteFormatDTO.Request.Administrator), typeof(SiteFormat)),
            (typeof(SiteFormat), typeof(SiteFormatDTO.Result.Publisher)),
            (typeof(SiteFormat), typeof(SiteFormatDTO.Result.Commercial)),
            (typeof(SiteFormat), typeof(SiteFormatDTO.Result.Administrator)),
            (typeof(AdvertiserDTO.Request.Administrator), typeof(Advertiser)),
            (typeof(Advertiser), typeof(AdvertiserDTO.Result.Administrator)),
            (typeof(AdvertiserAdjustementPercentageDTO.Request.Administrator), typeof(AdvertiserAdjustementPercentage)),
            (typeof(AdvertiserAdjustementPercentage), typeof(AdvertiserAdjustementPercentageDTO.Result.Administrator)),
        };

        [Fact]
        public void Issue4_ProfilesAreValidAndDeclareTheMapsServicesUse()
        {
            using var scope = TestDatabase.Scope();
            // Internal() exposes the global configuration, which provides the type map lookup, the
            // list of all maps and the per-map validation used below.
            var configuration = scope.Get<IMapper>().ConfigurationProvider.Internal();

            // FindTypeMapFor returns null when no map is declared for a pair, so a single missing
            // pair in Needed fails this assertion.
            Assert.DoesNotContain(Needed, p => configuration.FindTypeMapFor(p.Source, p.Destination) == null);

            var failures = new List<string>();
            // Each map is validated separately, so one bad map does not stop the rest from being
            // checked. Failures are gathered instead of thrown.
            foreach (var map in configuration.GetAllTypeMaps())
            {
                try
                {
                    configuration.AssertConfigurationIsValid(map);
                }
                catch (AutoMapperConfigurationException e)
                {
                    // Errors can be null, which gives an empty list. An exception with no unmapped
                    // names is then always recorded as a failure below.
                    var unmapped = e.Errors?.SelectMany(x => x.UnmappedPropertyNames).ToList() ?? new List<string>();
                    // Maps into a model fill what the DTO carries; the services set the rest.
                    var intoModel = map.DestinationType.Namespace == typeof(Site).Namespace;
                    // && binds tighter than ||, so the error is kept in two cases: there are no
                    // unmapped names, or the map leads out of the model namespace and its source
                    // is absent from LeftOut or has a name outside its list. Example: a Bidder map
                    // missing only Company passes; if it also missed Name, Except would leave Name
                    // and the map would fail.
                    if (unmapped.Count == 0 || !intoModel && (!LeftOut.TryGetValue(map.SourceType, out var allowed) || unmapped.Except(allowed).Any()))
                    {
                        failures.Add(map.SourceType.Name + " -> " + map.DestinationType.FullName + ": " + e.Message);
                    }
                }
            }
            // A single assertion at the end shows every failing map with its message.
            Assert.Empty(failures);
        }
    }
}
