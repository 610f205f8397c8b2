/*
 * Checks a new-site request against local reference data, then submits it to the remote API's
 * addsite endpoint and returns the API's parsed reply.
 */
using Biding.Database.Models;
using Biding.Database.Repository;
using Biding.Database.DTO;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Biding.Database.ApplicationException;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class GarraVoSiteService: GarraVoAPIService, IGarraVoSiteService, IGarraVoService
    {
        private ISiteCategoryRepository SiteCategoryRepository;
        private ICountryRepository CountryRepository;
        private IGarraVoVisitorsNumberRepository GarraVoVisitorsNumberRepository;
        /// <summary>
        /// The base constructor runs first and creates the HttpClient that Post uses; the three
        /// repositories only serve to validate requests.
        /// </summary>
        public GarraVoSiteService(ISiteCategoryRepository siteCategoryRepository, ICountryRepository countryRepository, IGarraVoVisitorsNumberRepository garraVoVisitorsNumberRepository) {
            SiteCategoryRepository = siteCategoryRepository;
            CountryRepository = countryRepository;
            GarraVoVisitorsNumberRepository = garraVoVisitorsNumberRepository;
        }


        /// <summary >
        /// Create a new site
        /// </ summary >
        /// <param name="request">GarraVoSiteDTO class instance with new datas</param>
        /// <returns>a 'GarraVoResponseDTO' object.</returns>

        public async Task<GarraVoResponseDTO> Create(GarraVoSiteDTO request) {
            // A null request is rejected as a 400 ServiceException before any lookup runs.
            if (request == null)
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            // All three lookups run before any network call, so a request with an unknown
            // category, country code or visitors id never reaches the API; each failure throws a
            // plain Exception with a French message. A category counts only if at least one row
            // matches its external id.
            List<SiteCategory> siteCategory = await SiteCategoryRepository.GetByGarraVoId(request.categoryId);
            if (siteCategory == null || siteCategory.Count == 0)
                throw new Exception("La catégorie n'existe pas");
            if (await CountryRepository.GetByAlpha2ISOCode(request.country) == null)
                throw new Exception("Le code ISO Alpha 2 du pays n'existe pas");
            if (await GarraVoVisitorsNumberRepository.GetById(request.visitorsId) == null)
                throw new Exception("Le visitor number Id n'existe pas");
            string datas = JsonConvert.SerializeObject(request);

            // Post throws ArgumentException on any non-success status, so only a successful reply
            // reaches deserialization.
            HttpResponseMessage httpResponseMessage = await Post("addsite", datas);
            return JsonConvert.DeserializeObject<GarraVoResponseDTO>(await httpResponseMessage.Content.ReadAsStringAsync());
        }
    }
}
