/*
 * AutoMapper resolver that fetches a site's visitors number entry through the service by
 * IdGarraVoVisitorsNumber. It blocks on the async Get, so each mapped site with that id set costs
 * one service call during mapping.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;
using System;

namespace Biding.Database.DTO.AutomapperProfiles
{
    /// <summary>
    /// Resolves the visitors number entry of a site for the administrator view from the site's
    /// IdGarraVoVisitorsNumber.
    /// </summary>
    public class SiteGarraVoVisitorsNumberResolverAdministrator : IValueResolver<Site, SiteDTO.Result.Administrator, GarraVoVisitorsNumberDTO>
    {
        IGarraVoVisitorsNumberService GarraVoVisitorsNumberService;
        public SiteGarraVoVisitorsNumberResolverAdministrator(IGarraVoVisitorsNumberService garraVoVisitorsNumberService)
        {
            GarraVoVisitorsNumberService = garraVoVisitorsNumberService;
        }

        public GarraVoVisitorsNumberDTO Resolve(Site source, SiteDTO.Result.Administrator destination, GarraVoVisitorsNumberDTO destMember, ResolutionContext context)
        {
            GarraVoVisitorsNumberDTO GarraVoVisitorsNumber = null;

            // A null source or an empty IdGarraVoVisitorsNumber yields null without touching the
            // service. The destMember passed in is never used, so any existing value is replaced.
            if (source != null && !String.IsNullOrEmpty(source.IdGarraVoVisitorsNumber))
            {
                // Result waits synchronously, and a failed lookup is raised as an
                // AggregateException from the mapping call.
                GarraVoVisitorsNumber = GarraVoVisitorsNumberService.Get(source.IdGarraVoVisitorsNumber).Result;
            }

            return GarraVoVisitorsNumber;
        }
    }
}
