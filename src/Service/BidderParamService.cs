/*
 * Manages bidder parameters for administrators: it checks arguments and existence, maps request
 * DTOs to the stored model and maps results back to administrator DTOs. Create and Update share
 * the private Save and differ only in whether the id must already exist. Delete first clears the
 * format links that reference the parameter, through the format-bidder-parameter repository, and
 * then removes the parameter itself. The lookup methods reject empty ids and otherwise hand the
 * repository's list straight to the mapper.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class BidderParamService : IBidderParamService
    {

        private readonly IMapper Mapper;
        /// <summary>
        /// Holds the links between formats and bidder parameters; it is used only when a parameter
        /// is deleted.
        /// </summary>
        private readonly IFormatBidderParamRepository FormatBidderParamRepository;
        private readonly ISiteFormatRepository SiteFormatRepository;
        public BidderParamService(IBidderParamRepository bidderParamRepository, IFormatBidderParamRepository formatBidderParamRepository, 
            ISiteFormatRepository siteFormatRepository, IMapper mapper)
        {
            BidderParamRepository = bidderParamRepository;
            FormatBidderParamRepository = formatBidderParamRepository;
            SiteFormatRepository = siteFormatRepository;
            Mapper = mapper;
        }

        /// <summary>
        /// Set once in the constructor; every read and write of bidder parameters goes through it.
        /// </summary>
        private IBidderParamRepository BidderParamRepository { get; }

        /// <summary>
        /// Maps the request DTO to the model, saves it, and maps the saved object back, so the
        /// result reflects what the repository stored rather than the request. There is no
        /// existence check here; Create and Update make it.
        /// </summary>
        private async Task<BidderParamDTO.Result.Administrator> Save(BidderParamDTO.Request.Administrator bidderParamDTO)
        {
            if (bidderParamDTO != null)
            {
                var bidderParam = Mapper.Map<BidderParam>(bidderParamDTO);
                bidderParam = await BidderParamRepository.Save(bidderParam);

                return Mapper.Map<BidderParamDTO.Result.Administrator>(bidderParam);
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<BidderParamDTO.Result.Administrator> Create(BidderParamDTO.Request.Administrator bidderParamDTO)
        {
            if (bidderParamDTO != null)
            {
                // A parameter with a known id is refused with ALREADY_EXIST, so Create never
                // overwrites.
                if (BidderParamRepository.Exist(bidderParamDTO.Id))
                    throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                else
                {
                    return await Save(bidderParamDTO);
                }
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<BidderParamDTO.Result.Administrator> Update(BidderParamDTO.Request.Administrator bidderParamDTO)
        {
            if (bidderParamDTO != null)
            {
                // An id that isn't stored gives NOT_FOUND with status 400, so Update never creates
                // a record.
                if (BidderParamRepository.Exist(bidderParamDTO.Id))
                {
                    return await Save(bidderParamDTO);
                }
                else
                {
                    throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
                }
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task Delete(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                if (BidderParamRepository.Exist(id))
                {
                    // Links from formats to this parameter are removed one by one first, so no
                    // link is left pointing at a parameter that no longer exists. A null or empty
                    // list skips straight to deleting the parameter.
                    var formats =  await FormatBidderParamRepository.GetByBidderParamId(id);
                    if (formats != null && formats.Any())
                    {
                        foreach (var format in formats)
                        {
                            await FormatBidderParamRepository.Delete(format.Id);
                        }
                    }
                    // Runs only after every link delete has completed, since each one is awaited
                    // in turn.
                    await BidderParamRepository.Delete(id);
                }
                else
                {
                    throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
                }
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
        }

        public async Task<BidderParamDTO.Result.Administrator> Get(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var bidderParam = await BidderParamRepository.GetById(id);
                // An unknown id returns null instead of throwing.
                return bidderParam != null ? Mapper.Map<BidderParamDTO.Result.Administrator>(bidderParam) : null;
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
        }

        public async Task<List<BidderParamDTO.Result.Administrator>> GetAll()
        {
            var bidderParams = await BidderParamRepository.GetAll();
            // A null list from the repository is returned as null, not as an empty list.
            return bidderParams != null ? Mapper.Map<List<BidderParamDTO.Result.Administrator>>(bidderParams) : null;
        }

        public async Task<List<BidderParamDTO.Result.Administrator>> GetByPublisherId(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var bidderParams =  await BidderParamRepository.GetByPublisherId(id);
                // Unlike GetAll, the repository's result is mapped without a null check.
                return Mapper.Map<List<BidderParamDTO.Result.Administrator>>(bidderParams);
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
        }

        public async Task<List<BidderParamDTO.Result.Administrator>> GetByFormatId(string idFormat)
        {
            if (!string.IsNullOrEmpty(idFormat))
            {
                var bidderParams = await BidderParamRepository.GetByFormatId(idFormat);
                return Mapper.Map<List<BidderParamDTO.Result.Administrator>>(bidderParams);
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Same empty-id guard as GetByFormatId; the selection of parameters is left entirely to
        /// the repository.
        /// </summary>
        public async Task<List<BidderParamDTO.Result.Administrator>> GetBidderParamsNotInFormat(string idFormat)
        {
            if (!string.IsNullOrEmpty(idFormat))
            {
                var bidderParams = await BidderParamRepository.GetBidderParamsNotInFormat(idFormat);
                return Mapper.Map<List<BidderParamDTO.Result.Administrator>>(bidderParams);
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
        }

        public async Task<List<BidderParamDTO.Result.Administrator>> GetAllWithInactivesBySiteFormatId(string idSiteFormat)
        {
            // Rejects an empty site-format id with ID_IS_EMPTY before any query is made.
            if (!string.IsNullOrEmpty(idSiteFormat))
            {
                var bidderParams = await BidderParamRepository.GetAllWithInactivesBySiteFormatId(idSiteFormat);
                return Mapper.Map<List<BidderParamDTO.Result.Administrator>>(bidderParams);
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
        }

        public async Task<List<BidderParamDTO.Result.Administrator>> GetAllWithInactivesByFilter(BidderParamFilter filter)
        {
            // The filter is passed on without a null check, unlike the other lookups here, which
            // validate their argument.
            var bidderParams = await BidderParamRepository.GetAllWithInactivesByFilter(filter);
            return Mapper.Map<List<BidderParamDTO.Result.Administrator>>(bidderParams);
        }
    }
}
