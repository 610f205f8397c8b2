/*
 * Declares asynchronous administrator operations on site format sizes, using the nested
 * Administrator types of SiteFormatSizeDTO. Besides CRUD, it has a list lookup by site format id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Administrator service for the sizes allowed on a site format.
    /// </summary>
    public interface ISiteFormatSizeService
    {
        Task<DTO.SiteFormatSizeDTO.Result.Administrator> Create(DTO.SiteFormatSizeDTO.Request.Administrator siteFormatSizeDTO);
        Task<DTO.SiteFormatSizeDTO.Result.Administrator> Update(DTO.SiteFormatSizeDTO.Request.Administrator siteFormatSizeDTO);
        Task Delete(string id);
        Task<DTO.SiteFormatSizeDTO.Result.Administrator> Get(string id);
        Task<List<DTO.SiteFormatSizeDTO.Result.Administrator>> GetAll();
        Task<List<DTO.SiteFormatSizeDTO.Result.Administrator>> GetBySiteFormatId(string idSiteFormat);
        /// <summary>
        /// Takes the request DTO and returns a list of EvlaVoModelError.
        /// </summary>
        Task<List<EvlaVoModelError>> GetModelError(DTO.SiteFormatSizeDTO.Request.Administrator siteFormatSizeDTO);
    }
}
