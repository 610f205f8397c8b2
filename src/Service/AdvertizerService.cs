/*
 * Manages advertisers, each linked to a company record, for administrator requests. Create and
 * Update first check the repository for the id, then delegate to the private Save. With an empty
 * Id, Save stores the company first and then an advertiser linked to it through IdCompany.
 * Otherwise it reloads the stored advertiser, saves the company under that advertiser's stored
 * company id, and copies only the margin and ads.txt fields from the request. Delete proceeds only
 * when the repository's CanDelete allows it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using static Biding.Database.DTO.AdvertiserDTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class AdvertizerService : IAdvertizerService,
        IService<AdvertiserDTO.Request.Administrator, AdvertiserDTO.Result.Administrator>
    {
        private readonly IMapper Mapper;

        public AdvertizerService(IAdvertiserRepository advertiserRepository, ICompanyRepository companyRepository,
            IMapper mapper)
        {
            this.AdvertiserRepository = advertiserRepository;
            this.CompanyRepository = companyRepository;
            this.Mapper = mapper;
        }

        private IAdvertiserRepository AdvertiserRepository { get; }
        private ICompanyRepository CompanyRepository { get; }

        /// <summary>
        /// Both the company and the advertiser are mapped from the one request. Which branch runs
        /// depends only on whether the request Id is empty.
        /// </summary>
        private async Task<AdvertiserDTO.Result.Administrator> Save(
            AdvertiserDTO.Request.Administrator advertiserDTO)
        {
            if (advertiserDTO != null)
            {
                var company = this.Mapper.Map<Company>(advertiserDTO.Company);
                var advertiser = this.Mapper.Map<Advertiser>(advertiserDTO);

                if (string.IsNullOrEmpty(advertiserDTO.Id))
                {
                    company.Id = "";
                    // The company is saved first because the advertiser needs the company's
                    // generated id in IdCompany. The advertiser is saved only when the company
                    // came back with an id.
                    company = await this.CompanyRepository.Save(company);
                    if (company != null && !string.IsNullOrEmpty(company.Id))
                    {
                        advertiser.IdCompany = company.Id;
                        advertiser = await this.AdvertiserRepository.Save(advertiser);
                    }

                    if (company == null || advertiser == null)
                    {
                        throw new ServiceException(ErrorCodes.CREATE_FAILED,
                            StatusCodes.Status500InternalServerError);
                    }
                }
                else
                {
                    // Only MargePercentage and AdsTxtContent are taken from the request; every
                    // other advertiser field keeps its stored value. The company id is forced to
                    // the stored IdCompany, so an update cannot re-link the advertiser to a
                    // different company. The advertiser is saved only if the company save returns
                    // non-null.
                    var advertiserToUpdate = await this.AdvertiserRepository.GetById(advertiser.Id);
                    company.Id = advertiserToUpdate.IdCompany;
                    advertiserToUpdate.MargePercentage = advertiserDTO.MargePercentage;
                    advertiserToUpdate.AdsTxtContent = advertiserDTO.AdsTxtContent;
                    company = await this.CompanyRepository.Save(company);
                    if (company != null)
                    {
                        advertiser = await this.AdvertiserRepository.Save(advertiserToUpdate);
                    }

                    if (company == null || advertiser == null)
                    {
                        throw new ServiceException(ErrorCodes.UPDATE_FAILED,
                            StatusCodes.Status500InternalServerError);
                    }
                }

                return this.Mapper.Map<AdvertiserDTO.Result.Administrator>(advertiser);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<AdvertiserDTO.Result.Administrator> Create(
            AdvertiserDTO.Request.Administrator advertiserDTO)
        {
            if (advertiserDTO != null)
            {
                // The Id is cleared only after the existence check, so Save always takes its
                // creation branch and the repository assigns the new ids.
                var exist = this.AdvertiserRepository.Exist(advertiserDTO.Id);
                if (!exist)
                {
                    advertiserDTO.Id = "";
                    return await this.Save(advertiserDTO);
                }

                throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<AdvertiserDTO.Result.Administrator> Update(
            AdvertiserDTO.Request.Administrator advertiserDTO)
        {
            if (advertiserDTO != null)
            {
                // Only an id the repository reports as existing reaches Save, where the non-empty
                // Id selects the update branch. A null result is turned into SAVE_FAILED.
                var exist = this.AdvertiserRepository.Exist(advertiserDTO.Id);
                if (exist)
                {
                    var result = await this.Save(advertiserDTO);
                    if (result == null)
                    {
                        throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                    }
                    
                    return result;
                }

                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// An unknown id gives 404. An advertiser the repository reports as not deletable gives
        /// CANT_DELETE with 400, and the delete is not attempted.
        /// </summary>
        public async Task Delete(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var exist = this.AdvertiserRepository.Exist(id);
                if (!exist)
                {
                    throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
                }

                var canDelete = await this.AdvertiserRepository.CanDelete(id);
                if (canDelete)
                {
                    await this.AdvertiserRepository.Delete(id);
                }
                else
                {
                    throw new ServiceException(ErrorCodes.CANT_DELETE, StatusCodes.Status400BadRequest);
                }
            }
            else
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
        }

        public async Task<AdvertiserDTO.Result.Administrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            // The repository result is mapped without a null check, unlike Get in the
            // adjustment-percentage service.
            var advertiser = await this.AdvertiserRepository.GetById(id);

            return this.Mapper.Map<AdvertiserDTO.Result.Administrator>(advertiser);
        }

        public async Task<List<AdvertiserDTO.Result.Administrator>> GetAll()
        {
            var advertisers = await this.AdvertiserRepository.GetAll();
            return this.Mapper.Map<List<AdvertiserDTO.Result.Administrator>>(advertisers);
        }
        
        /// <summary>
        /// companyId is passed to the repository without validation.
        /// </summary>
        public async Task<AdvertiserDTO.Result.Administrator> GetByCompanyId(string companyId)
        {
            var advertiser = await this.AdvertiserRepository.GetByCompanyId(companyId);
            return this.Mapper.Map<AdvertiserDTO.Result.Administrator>(advertiser);
        }
    }
}
