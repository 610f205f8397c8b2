/*
 * Manages commercial records together with the company each one belongs to, and returns
 * Administrator result DTOs. Create and Update check existence through ICommercialRepository and
 * then share the private Save. Save writes the company first and the commercial second, so the
 * commercial can carry the company's Id. Reads map repository models straight to DTOs with
 * AutoMapper. Errors surface as ServiceException values that carry an error code and an HTTP
 * status.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using static Biding.Database.DTO.CommercialDTO.Request;
using static Biding.Database.DTO.CommercialDTO.Result;
using Biding.Database.Models;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Commercial = Biding.Database.Models.Commercial;

namespace Biding.Database.Service
{
    public class CommercialService : ICommercialService, IService<DTO.CommercialDTO.Request.Administrator, DTO.CommercialDTO.Result.Administrator>
    {
        private IMapper Mapper;
    
        public CommercialService(ICommercialRepository commercialRepository, ICompanyRepository companyRepository, IMapper mapper)
        {
            this.CommercialRepository = commercialRepository;
            this.CompanyRepository = companyRepository;
            Mapper = mapper;
        }

        private ICommercialRepository CommercialRepository { get; }
        private ICompanyRepository CompanyRepository { get; }

        /// <summary>
        /// An empty Id selects the create branch and any other Id selects the update branch. Create
        /// blanks the Id before calling, so that choice is made here.
        /// </summary>
        private async Task<DTO.CommercialDTO.Result.Administrator> Save(DTO.CommercialDTO.Request.Administrator commercialDTO)
        {
            if (commercialDTO != null)
            {
                Company company = Mapper.Map<Company>(commercialDTO.Company);
                Commercial commercial = Mapper.Map<Commercial>(commercialDTO);
                if (string.IsNullOrEmpty(commercialDTO.Id))
                {
                    // Clearing the company Id drops any Id the mapping carried over. The
                    // commercial is saved only after the company comes back with a non-empty Id,
                    // which becomes its IdCompany.
                    company.Id = "";
                    company = await CompanyRepository.Save(company);
                    if(company != null
                        && !string.IsNullOrEmpty(company.Id))
                    {
                        commercial.IdCompany = company.Id;
                        commercial = await CommercialRepository.Save(commercial);
                    }   
                    if (company == null || commercial == null)
                        throw new ServiceException(ErrorCodes.CREATE_FAILED, StatusCodes.Status500InternalServerError);
                }
                else
                {
                    // Update loads the stored commercial and keeps its IdCompany, so a request
                    // cannot move a commercial to another company. Of the request's commercial
                    // fields, only Active is copied onto the stored record.
                    Commercial commercialToUpdate = await CommercialRepository.GetById(commercial.Id);
                    company.Id = commercialToUpdate.IdCompany;
                    commercialToUpdate.Active = commercial.Active;
                    // The company is saved under the stored company Id, so the request's company
                    // fields are written to that same company. The commercial is written only when
                    // this save returns a company.
                    company = await CompanyRepository.Save(company);
                    if (company != null)
                    {
                        commercial = await CommercialRepository.Save(commercialToUpdate);
                    }
                    if (company == null || commercial == null)
                        throw new ServiceException(ErrorCodes.UPDATE_FAILED, StatusCodes.Status500InternalServerError);
                }

                // On the update path this maps the record returned by the repository's save of the
                // stored commercial, not the incoming request.
                return Mapper.Map<DTO.CommercialDTO.Result.Administrator>(commercial);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Any Id the caller sent is first checked against existing records, then cleared so that
        /// Save takes its create branch. An Id already in use gives ALREADY_EXIST with status 400.
        /// </summary>
        public async Task<DTO.CommercialDTO.Result.Administrator> Create(DTO.CommercialDTO.Request.Administrator commercialDTORequest)
        {
            if (commercialDTORequest != null)
            {
                if (!CommercialRepository.Exist(commercialDTORequest.Id))
                {
                    commercialDTORequest.Id = "";
                    return await Save(commercialDTORequest);
                }
                else
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// The Id must already exist, otherwise NOT_FOUND with status 404. A non-empty existing Id
        /// makes Save take its update branch.
        /// </summary>
        public async Task<DTO.CommercialDTO.Result.Administrator> Update(DTO.CommercialDTO.Request.Administrator commercialDTO)
        {
            if (commercialDTO != null)
            {
                if (CommercialRepository.Exist(commercialDTO.Id))
                {
                    return await Save(commercialDTO);
                }
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Checks run in order: an empty id gives PARAMETER_NULL with 400, then an unknown id gives
        /// NOT_FOUND with 404. Only the commercial is deleted here; the linked company is not
        /// touched.
        /// </summary>
        public async Task Delete(string id)
        {
            if(!string.IsNullOrEmpty(id))
            {
                if(CommercialRepository.Exist(id))
                {
                    await CommercialRepository.Delete(id);
                }
                else
                    throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status404NotFound);
            }
            else
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// An id with no stored record reaches the mapper as null, so the result then follows the
        /// mapper's null handling.
        /// </summary>
        public async Task<DTO.CommercialDTO.Result.Administrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);

            Commercial res = await CommercialRepository.GetById(id);

            return Mapper.Map<DTO.CommercialDTO.Result.Administrator>(res);
        }

        public async Task<List<DTO.CommercialDTO.Result.Administrator>> GetAll()
        {
            List<Commercial> commercialList = await CommercialRepository.GetAll();

            return Mapper.Map<List<DTO.CommercialDTO.Result.Administrator>>(commercialList);
        }

        /// <summary>
        /// Unlike Get, there is no empty-id guard, and companyId is passed to the repository as
        /// given.
        /// </summary>
        public async Task<DTO.CommercialDTO.Result.Administrator> GetByCompanyId(string companyId)
        {
            Commercial commercial = await CommercialRepository.GetByCompanyId(companyId);
            return Mapper.Map<DTO.CommercialDTO.Result.Administrator>(commercial);
        }

        /// <summary>
        /// There is no empty-id guard here either. A missing record is handed to the mapper as
        /// null.
        /// </summary>
        public async Task<DTO.CommercialDTO.Result.Administrator> GetByIdPublisher(string idPublisher)
        {
            Commercial commercial = await CommercialRepository.GetByIdPublisher(idPublisher);
            return Mapper.Map<DTO.CommercialDTO.Result.Administrator>(commercial);
        }
    }
}
