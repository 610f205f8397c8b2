/*
 * Creates, updates, reads and deletes bidders for administrators, keeping each bidder's company,
 * bidder-site rows, margin alert and ad units in step. Create clears the id and Update requires a
 * stored id. Both then run the private Save, which writes the company first, then the bidder,
 * regenerates the bidder's site rows, removes the margin alert once a margin is set and
 * reinitialises ad units. Delete checks CanDelete and removes the bidder's site rows before the
 * bidder. Failures surface as ServiceException with an error code and HTTP status.
 */
using AutoMapper;
using System;
using System.Threading.Tasks;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using Biding.Database.ApplicationException;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class BidderService : IBidderService
    {

        private IMapper Mapper;
        private readonly IBidderSiteRepository BidderSiteRepository;
        private readonly IAlertRepository AlertRepository;
        private readonly ISiteFormatRepository SiteFormatRepository;
        public BidderService(IBidderRepository bidderRepository, ICompanyRepository companyRepository, IBidderParamRepository bidderParamRepository, IAlertRepository alertRepository,
               ISiteFormatRepository siteFormatRepository, IBidderSiteRepository bidderSiteRepository, IMapper mapper)
        {
            Mapper = mapper;
            BidderRepository = bidderRepository;
            CompanyRepository = companyRepository;
            BidderParamRepository = bidderParamRepository;
            AlertRepository = alertRepository;
            SiteFormatRepository = siteFormatRepository;
            BidderSiteRepository = bidderSiteRepository;
        }

        private ICompanyRepository CompanyRepository { get; }
        private IBidderRepository BidderRepository { get; }
        private IBidderParamRepository BidderParamRepository { get; }

        private async Task<BidderDTO.Result.Administrator> Save(BidderDTO.Request.Administrator bidderDTO)
        {
            if (bidderDTO != null)
            {
                // The request carries its company as a nested DTO; it is mapped separately because
                // company and bidder are saved by different repositories.
                var company = Mapper.Map<Company>(bidderDTO.Company);
                var bidder = Mapper.Map<Bidder>(bidderDTO);
                bool newBidder = false;
                // An empty id selects the creation path; Create always clears the id, so a new
                // bidder lands here.
                if (string.IsNullOrEmpty(bidderDTO.Id))
                {
                    newBidder = true;
                    // The company id is cleared so the company is stored as a new record, and its
                    // saved id then becomes the bidder's IdCompany.
                    company.Id = "";
                    company = await CompanyRepository.Save(company);

                    if (company != null && !string.IsNullOrEmpty(company.Id))
                    {
                        bidder.IdCompany = company.Id;
                        bidder = await BidderRepository.Save(bidder);
                    }
                    // CREATE_FAILED with status 500 is raised when the company save returns null
                    // or the bidder save returns null.
                    if (company == null || bidder == null)
                        throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.CREATE_FAILED, StatusCodes.Status500InternalServerError);
                }
                else
                {

                    // Updating loads the stored bidder and copies just six fields onto it, so
                    // every other stored value, IdCompany included, is kept. The company is
                    // rewritten under the stored IdCompany rather than any company id in the
                    // request.
                    var bidderToUpdate = await BidderRepository.GetById(bidder.Id);

                    company.Id = bidderToUpdate.IdCompany;
                    bidderToUpdate.PrebidName = bidder.PrebidName;
                    bidderToUpdate.TagModel = bidder.TagModel;
                    bidderToUpdate.MargePercentage = bidder.MargePercentage;
                    bidderToUpdate.IdAdvertiser = bidder.IdAdvertiser;
                    bidderToUpdate.AdsTxtContent = bidder.AdsTxtContent;
                    bidderToUpdate.active = bidder.active;

                    company = await CompanyRepository.Save(company);
                    // The bidder is saved only if the company save returned a record; otherwise
                    // UPDATE_FAILED with status 500 follows.
                    if (company != null)
                        bidder = await BidderRepository.Save(bidderToUpdate);
                    if (company == null || bidder == null)
                        throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.UPDATE_FAILED, StatusCodes.Status500InternalServerError);
                }
                if (bidder != null)
                {
                    // Bidder-site rows are regenerated on both paths. For a new bidder, a null or
                    // empty result counts as a failed creation, while on update it is accepted.
                    var bidderSites = await BidderSiteRepository.GenerateForABidder(bidder.Id);
                    if (newBidder)
                    {
                        if (bidderSites == null || bidderSites.Count == 0)
                            throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.CREATE_FAILED, StatusCodes.Status500InternalServerError);
                    }
                }

                // A non-zero margin removes any BIDDER_BRUT_WITHOUT_MARGE alert recorded for this
                // bidder. A zero margin leaves such an alert in place, and nothing here creates
                // one.
                if (bidder.MargePercentage != 0)
                {
                    if (await AlertRepository.ExistByCodeAndIdEntityAndNameEntity(IAlertRepository.BIDDER_BRUT_WITHOUT_MARGE.Code, bidder.Id, nameof(Bidder)))
                    {
                        var alert = await AlertRepository.GetByCodeAndIdEntityAndNameEntity(IAlertRepository.BIDDER_BRUT_WITHOUT_MARGE.Code, 
                                                                                                                                    bidder.Id, nameof(Bidder));
                        if (alert != null)
                            await AlertRepository.Delete(alert.Id);
                    }
                }

                // Ad units are reinitialised after every successful create or update, once all the
                // bidder data above is stored.
                await SiteFormatRepository.InitAdUnits();

                return Mapper.Map<BidderDTO.Result.Administrator>(bidder);
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<BidderDTO.Result.Administrator> Create(BidderDTO.Request.Administrator bidderDTO)
        {
            if (bidderDTO != null)
            {
                if (!BidderRepository.Exist(bidderDTO.Id))
                {
                    // Clearing the id forces Save down the creation path, even when the caller
                    // supplied an id that isn't stored yet.
                    bidderDTO.Id = "";
                    return await Save(bidderDTO);
                }
                else
                    throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<BidderDTO.Result.Administrator> Update(BidderDTO.Request.Administrator bidderDTO)
        {
            if (bidderDTO != null)
            {
                if (BidderRepository.Exist(bidderDTO.Id))
                {
                    return await Save(bidderDTO);
                }
                else
                    throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task Delete(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                // The unknown-id case here uses status 404, while the alert and bidder-parameter
                // services use 400 for NOT_FOUND.
                if (BidderRepository.Exist(id))
                {

                        // Deletion is refused with CANT_DELETE when the repository's CanDelete
                        // says no. Otherwise the bidder-site rows go first, so none remain for a
                        // removed bidder.
                        if (await BidderRepository.CanDelete(id))
                        {
                            await BidderSiteRepository.DeleteForABidder(id);
                            await BidderRepository.Delete(id);
                        }
                        else
                            throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.CANT_DELETE, StatusCodes.Status400BadRequest);
                    
                }
                else
                    throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
        }

        public async Task<BidderDTO.Result.Administrator> Get(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var bidder = await BidderRepository.GetById(id);
                // The repository result goes straight to the mapper without a null check.
                return Mapper.Map<BidderDTO.Result.Administrator>(bidder);
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
        }

        public async Task<System.Collections.Generic.List<BidderDTO.Result.Administrator>> GetAll()
        {
            var bidders = await BidderRepository.GetAll();
            return Mapper.Map<System.Collections.Generic.List<BidderDTO.Result.Administrator>>(bidders);
        }

        public async Task<BidderDTO.Result.Administrator> GetByCompanyId(string companyId)
        {
            // The company id is not validated here, unlike in Get.
            var bidder = await BidderRepository.GetByCompanyId(companyId);
            return Mapper.Map<BidderDTO.Result.Administrator>(bidder);
        }

        public async Task<bool> ExistByPrebidName(string prebidName)
        {
            return await BidderRepository.ExistByPrebidName(prebidName);
        }

        public async Task<BidderDTO.Result.Administrator> GetByPrebidName(string prebidName)
        {
            var bidder = await BidderRepository.GetByPrebidName(prebidName);
            return Mapper.Map<BidderDTO.Result.Administrator>(bidder);
        }
        public async Task<BidderDTO.Result.Administrator> GetByPrebidNameAndIdAdvertiser(string prebidName, string idAdvertiser)
        {
            // Both the prebid name and the advertiser id must be non-empty; either one missing
            // gives PARAMETER_NULL with status 400.
            if (string.IsNullOrEmpty(prebidName) || string.IsNullOrEmpty(idAdvertiser))
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            var bidder = await BidderRepository.GetByPrebidNameAndIdAdvertiser(prebidName, idAdvertiser);
            return Mapper.Map<BidderDTO.Result.Administrator>(bidder);
        }
    }
}
