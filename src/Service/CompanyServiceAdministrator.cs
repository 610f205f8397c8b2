/*
 * Creates, updates, deletes and reads companies through ICompanyRepository for administrators,
 * mapping between request DTOs, the Company model and Administrator result DTOs with AutoMapper.
 * It also reports whether a company acts as a publisher, advertiser or bidder by asking the
 * matching repository for a record tied to the company Id. Validation failures raise
 * ServiceException with an error code, and every one thrown in this class uses status 400.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using static Biding.Database.DTO.CompanyDTO.Result;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class CompanyServiceAdministrator : ICompanyService, IService<DTO.CompanyDTO.Request.Administrator, DTO.CompanyDTO.Result.Administrator>
    {
        private readonly IPublisherRepository PublisherRepository;
        private readonly IAdvertiserRepository AdvertiserRepository;
        private readonly IBidderRepository BidderRepository;
        private IMapper Mapper;


        private ICompanyRepository CompanyRepository;

        public CompanyServiceAdministrator(ICompanyRepository companyRepository, IMapper mapper, IPublisherRepository publisherRepository, IAdvertiserRepository advertiserRepository, IBidderRepository bidderRepository)
        {
            CompanyRepository = companyRepository;
            this.Mapper = mapper;
            this.PublisherRepository = publisherRepository;
            this.AdvertiserRepository = advertiserRepository;
            this.BidderRepository = bidderRepository;
        }

        private async Task<DTO.CompanyDTO.Result.Administrator> Save(DTO.CompanyDTO.Request.Administrator companyDTORequest)
        {
            if (companyDTORequest != null)
            {
                Models.Company company = Mapper.Map<Models.Company>(companyDTORequest);
                Models.Company res = await CompanyRepository.Save(company);
                return Mapper.Map<DTO.CompanyDTO.Result.Administrator>(res);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Existence is checked on the request Id as sent. Unlike CommercialService.Create, the Id
        /// is not cleared, so it reaches the repository unchanged.
        /// </summary>
        public async Task<DTO.CompanyDTO.Result.Administrator> Create(DTO.CompanyDTO.Request.Administrator companyDTORequest)
        {
            if (companyDTORequest != null)
            {
                if (CompanyRepository.Exist(companyDTORequest.Id))
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);

                Models.Company company = Mapper.Map<Models.Company>(companyDTORequest);
                Models.Company res = await CompanyRepository.Save(company);
                return Mapper.Map<DTO.CompanyDTO.Result.Administrator>(res);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// An unknown Id is reported as NOT_FOUND with status 400 rather than 404. The whole mapped
        /// request is then saved through the same repository Save that Create uses.
        /// </summary>
        public async Task<DTO.CompanyDTO.Result.Administrator> Update(DTO.CompanyDTO.Request.Administrator companyDTORequest)
        {
            if (companyDTORequest == null)
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);

            if (!CompanyRepository.Exist(companyDTORequest.Id))
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);

            Models.Company company = Mapper.Map<Models.Company>(companyDTORequest);
            Models.Company res = await CompanyRepository.Save(company);
            return Mapper.Map<DTO.CompanyDTO.Result.Administrator>(res);
        }

        /// <summary>
        /// The empty-id check runs before the existence check, and both run before the repository
        /// Delete is awaited.
        /// </summary>
        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);

            if (!CompanyRepository.Exist(id))
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);

            await CompanyRepository.Delete(id);
        }

        /// <summary>
        /// A null result from the repository is returned as null without going through the mapper.
        /// </summary>
        public async Task<DTO.CompanyDTO.Result.Administrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);

            Models.Company res = await CompanyRepository.GetById(id);

            if (res != null)
                return Mapper.Map<DTO.CompanyDTO.Result.Administrator>(res);

            return null;
        }

        /// <summary>
        /// A null list from the repository is passed through as null, while an empty list maps to
        /// an empty DTO list.
        /// </summary>
        public async Task<List<DTO.CompanyDTO.Result.Administrator>> GetAll()
        {
            List<Models.Company> res = await CompanyRepository.GetAll();

            if (res != null)
                return Mapper.Map<List<DTO.CompanyDTO.Result.Administrator>>(res);

            return null;
        }

        /// <summary>
        /// Applies the same null handling as GetAll to the result of the repository's
        /// GetCompaniesOthers.
        /// </summary>
        public async Task<List<DTO.CompanyDTO.Result.Administrator>> GetCompaniesOthers()
        {
            List<Models.Company> companies = await CompanyRepository.GetCompaniesOthers();

            if (companies != null)
                return Mapper.Map<List<DTO.CompanyDTO.Result.Administrator>>(companies);

            return null;
        }

        /// <summary>
        /// A company counts as a publisher when PublisherRepository finds a record for its Id. No
        /// empty-id check is made before the lookup.
        /// </summary>
        public async Task<bool> IsPublisher(string Id)
        {
            Models.Publisher publisher = await PublisherRepository.GetByCompanyId(Id);
            if (publisher != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when AdvertiserRepository finds a record for the company Id.
        /// </summary>
        public async Task<bool> IsAdvertiser(string id)
        {
            Models.Advertiser advertiser = await AdvertiserRepository.GetByCompanyId(id);
            if (advertiser != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when BidderRepository finds a record for the company Id.
        /// </summary>
        public async Task<bool> IsBidder(string id)
        {
            Models.Bidder bidder = await BidderRepository.GetByCompanyId(id);
            if (bidder != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An empty user id is rejected. Otherwise the repository's list of companies for that user
        /// is mapped, and a null list is left to the mapper.
        /// </summary>
        public async Task<List<DTO.CompanyDTO.Result.Administrator>> GetByUserId(string idUser)
        {
            if (string.IsNullOrEmpty(idUser))
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status400BadRequest);
            
            List<Models.Company> res = await CompanyRepository.GetByUserId(idUser);

            return Mapper.Map<List<DTO.CompanyDTO.Result.Administrator>>(res);
        }
    }
}
