/*
 * Administrative create, read, update and delete operations for bidder-site links, using
 * AutoMapper to convert request DTOs into BidderSite entities and entities into result DTOs.
 * Create and Update first check existence through the bidder-site repository and then share the
 * private Save, which stamps a timestamp, requires site and bidder ids, persists the entity and
 * regenerates missing bidder parameter alerts for each format of the saved site. Read methods pass
 * a null repository result through as null. Bad input is reported by throwing ServiceException
 * with an error code and an HTTP status code.
 */
using AutoMapper;
using static Biding.Database.DTO.BidderSiteDTO.Request;
using Result = Biding.Database.DTO.BidderSiteDTO.Result;
using Biding.Database.Models;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Service
{


    public class BidderSiteServiceAdministrator : IBidderSiteServiceAdministrator, IService<Administrator, Result.Administrator>
    {
        private readonly IMapper Mapper;
        private readonly IBidderSiteRepository BidderSiteRepository;
        private readonly IParameterRepository ParameterRepository;
        private readonly IPublisherRepository PublisherRepository;
        private readonly ISiteRepository SiteRepository;
        private readonly ISiteFormatRepository SiteFormatRepository;
        public BidderSiteServiceAdministrator(IBidderSiteRepository bidderSiteRepository, IPublisherRepository publisherRepository, IParameterRepository parameterRepository, ISiteRepository siteRepository, ISiteFormatRepository siteFormatRepository, IMapper mapper)
        {
            this.BidderSiteRepository = bidderSiteRepository;
            this.PublisherRepository = publisherRepository;
            this.ParameterRepository = parameterRepository;
            this.SiteRepository = siteRepository;
            this.SiteFormatRepository = siteFormatRepository;
            this.Mapper = mapper;

        }

        /// <summary>
        /// An empty Id marks a new record, which gets CreationDate; any other Id gets
        /// ModificationDate instead. The site and bidder checks run on the mapped entity before any
        /// repository write, so a missing IdSite or IdBidder throws NotFound with nothing
        /// persisted.
        /// </summary>
        private async Task<Result.Administrator> Save(Administrator bidderSiteDTO)
        {
            if (bidderSiteDTO != null)
            {
                var bidderSite = this.Mapper.Map<BidderSite>(bidderSiteDTO);
                if (string.IsNullOrEmpty(bidderSite.Id))
                {
                    bidderSite.CreationDate = System.DateTime.UtcNow;
                }
                else
                {
                    bidderSite.ModificationDate = System.DateTime.UtcNow;
                }
                if (string.IsNullOrEmpty(bidderSite.IdSite))
                {
                    throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.SITE_NOT_FOUND, (int)System.Net.HttpStatusCode.NotFound);
                }
                if (string.IsNullOrEmpty(bidderSite.IdBidder))
                {
                    throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.BIDDER_NOT_FOUND, (int)System.Net.HttpStatusCode.NotFound);
                }

                // The repository's returned entity replaces the local one, so the site lookup and
                // the final mapping use the saved values.
                bidderSite = await this.BidderSiteRepository.Save(bidderSite);
                // Alerts are regenerated for every format of the saved site, one awaited call at a
                // time; a null or empty format list skips this step.
                List<SiteFormat> siteFormats = await this.SiteFormatRepository.GetBySiteId(bidderSite.IdSite);
                if (siteFormats != null && siteFormats.Any())
                {
                    foreach (SiteFormat siteFormat in siteFormats)
                    {
                        await this.SiteFormatRepository.GenerateMissingBidderParamsAlertsBySiteFormatId(siteFormat.Id);
                    }
                }
                return this.Mapper.Map<Result.Administrator>(bidderSite);

            }
            throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, (int)System.Net.HttpStatusCode.BadRequest);
        }
        public async Task<Result.Administrator> Create(Administrator bidderSiteDTO)
        {
            if (bidderSiteDTO != null)
            {
                // Exist is called synchronously; if the incoming Id is already stored, creation is
                // refused with ALREADY_EXIST.
                var exist = this.BidderSiteRepository.Exist(bidderSiteDTO.Id);
                if (exist)
                {
                    throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ALREADY_EXIST, (int)System.Net.HttpStatusCode.BadRequest);
                }
                else
                {
                    // Clearing the Id makes Save treat the record as new: for example, a request
                    // with unused Id "x" has its Id set to "", so Save stamps CreationDate rather
                    // than ModificationDate.
                    bidderSiteDTO.Id = "";
                    return await this.Save(bidderSiteDTO);
                }
            }
            throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, (int)System.Net.HttpStatusCode.BadRequest);
        }

        public async Task<Result.Administrator> Update(Administrator bidderSiteDTO)
        {
            if (bidderSiteDTO != null)
            {
                // An unknown Id is rejected with NOT_FOUND but a BadRequest status. Because the Id
                // of an existing record is not empty, Save stamps ModificationDate.
                var exist = this.BidderSiteRepository.Exist(bidderSiteDTO.Id);
                if (!exist)
                {
                    throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, (int)System.Net.HttpStatusCode.BadRequest);
                }
                else
                {
                    return await this.Save(bidderSiteDTO);
                }
            }
            throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, (int)System.Net.HttpStatusCode.BadRequest);
        }

        public async Task Delete(string id)
        {
            // A null or empty id fails with ID_IS_EMPTY before the repository is queried; an
            // unknown id fails with NOT_FOUND, so only existing records reach the repository
            // Delete.
            if (string.IsNullOrEmpty(id))
            {
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, (int)System.Net.HttpStatusCode.BadRequest);
            }
            else
            {
                var exist = this.BidderSiteRepository.Exist(id);
                if (!exist)
                {
                    throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, (int)System.Net.HttpStatusCode.BadRequest);
                }
                else
                {
                    await this.BidderSiteRepository.Delete(id);
                }
            }
        }

        /// <summary>
        /// Unlike Update and Delete, a missing record is not an error here: the caller gets null
        /// and must check for it.
        /// </summary>
        public async Task<Result.Administrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, (int)System.Net.HttpStatusCode.BadRequest);
            }
            else
            {
                var bidderSite = await this.BidderSiteRepository.GetById(id);
                if (bidderSite != null)
                {
                    return this.Mapper.Map<Result.Administrator>(bidderSite);
                }
                return null;
            }
        }

        /// <summary>
        /// No filtering is applied; an empty repository list maps to an empty result list, while a
        /// null repository result is returned as null.
        /// </summary>
        public async Task<List<Result.Administrator>> GetAll()
        {
            var bidderSites = await this.BidderSiteRepository.GetAll();
            if (bidderSites != null)
            {
                return this.Mapper.Map<List<Result.Administrator>>(bidderSites);
            }
            return null;
        }
        public async Task<List<Result.Administrator>> GetByIdSite(string idSite)
        {
            // An empty site id is reported as NOT_EXIST, not ID_IS_EMPTY as in Get and Delete;
            // callers matching on error codes must expect this.
            if (string.IsNullOrEmpty(idSite))
            {
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.NOT_EXIST, (int)System.Net.HttpStatusCode.BadRequest);
            }
            else
            {
                var bidderSites = await this.BidderSiteRepository.GetByIdSite(idSite);
                if (bidderSites != null)
                {
                    return this.Mapper.Map<List<Result.Administrator>>(bidderSites);
                }
                return null;
            }
        }
        public async Task<List<Result.Administrator>> GetByIdBidder(string idBidder)
        {
            // As with GetByIdSite, an empty bidder id throws NOT_EXIST, a null repository result
            // gives null, and any other list, empty included, is mapped item by item.
            if (string.IsNullOrEmpty(idBidder))
            {
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.NOT_EXIST, (int)System.Net.HttpStatusCode.BadRequest);
            }
            else
            {
                var bidderSites = await this.BidderSiteRepository.GetByIdBidder(idBidder);
                if (bidderSites != null)
                {
                    return this.Mapper.Map<List<Result.Administrator>>(bidderSites);
                }
                return null;
            }
        }
    }
}
