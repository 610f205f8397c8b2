/*
 * Gives commercial users read access to companies, each result mapped to the Commercial result
 * DTO. They can fetch a company they belong to, the companies linked to a user, or a company by
 * Id. Create, Update, Delete and GetAll from the generic IService contract throw
 * NotSupportedException, so only the read paths do work.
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
    public class CompanyServiceCommercial : ICompanyServiceCommercial, IService<DTO.CompanyDTO.Request.Commercial, DTO.CompanyDTO.Result.Commercial>
    {
        private ICompanyRepository CompanyRepository;
        private readonly IMapper Mapper;

        public CompanyServiceCommercial(ICompanyRepository companyRepository, IMapper mapper)
        {
            CompanyRepository = companyRepository;
            this.Mapper = mapper;
        }

        /// <summary>
        /// GetAll is called only as a null check: a null repository list makes the method return
        /// null. Otherwise HaveUser gates the lookup, and a user outside the company gets
        /// USER_NOT_IN_COMPANY with status 401.
        /// </summary>
        public async Task<DTO.CompanyDTO.Result.Commercial> GetByIdAndUserId(string idCompany, string idUser)
        {
            if (await CompanyRepository.GetAll() != null)
            {
                if (await CompanyRepository.HaveUser(idCompany, idUser))
                {
                    Models.Company res = await CompanyRepository.GetByIdAndUserId(idCompany, idUser);
                    return Mapper.Map<DTO.CompanyDTO.Result.Commercial>(res);
                }
                else
                    throw new ServiceException(ErrorCodes.USER_NOT_IN_COMPANY, StatusCodes.Status401Unauthorized);
            }
            return null;
        }

        /// <summary>
        /// An empty user id is rejected with 400. Otherwise the repository's list is mapped, and a
        /// null list is left to the mapper.
        /// </summary>
        public async Task<List<DTO.CompanyDTO.Result.Commercial>> GetByUserId(string idUser)
        {
            if (string.IsNullOrEmpty(idUser))
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status400BadRequest);
           
            List<Models.Company> res = await CompanyRepository.GetByUserId(idUser);

            return Mapper.Map<List<DTO.CompanyDTO.Result.Commercial>>(res);
        }

        /// <summary>
        /// Create, Update, Delete and GetAll all throw NotSupportedException, so callers going
        /// through IService must not rely on them here.
        /// </summary>
        public Task<Commercial> Create(DTO.CompanyDTO.Request.Commercial dto)
        {
            throw new System.NotSupportedException();
        }

        public Task<Commercial> Update(DTO.CompanyDTO.Request.Commercial dto)
        {
            throw new System.NotSupportedException();
        }

        public Task Delete(string id)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Unlike GetByIdAndUserId, no membership check is made. An unknown id reaches the mapper
        /// as null.
        /// </summary>
        public async Task<Commercial> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);

            Models.Company res = await CompanyRepository.GetById(id);

            return Mapper.Map<DTO.CompanyDTO.Result.Commercial>(res);
        }

        public Task<List<Commercial>> GetAll()
        {
            throw new System.NotSupportedException();
        }
    }
}
