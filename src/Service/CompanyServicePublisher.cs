/*
 * Gives publisher users read access to companies, mapped to the Publisher result DTO. Both reads
 * call the repository's queries for active publisher companies of a publisher user. Every IService
 * member, Get included, throws NotSupportedException, so only GetByIdAndUserId and GetByUserId do
 * work.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using static Biding.Database.DTO.CompanyDTO;
using static Biding.Database.DTO.CompanyDTO.Result;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class CompanyServicePublisher : ICompanyServicePublisher, IService<DTO.CompanyDTO.Request.Publisher, DTO.CompanyDTO.Result.Publisher>
    {
        private ICompanyRepository CompanyRepository;
        private readonly IMapper Mapper;

        public CompanyServicePublisher(ICompanyRepository companyRepository, IMapper mapper)
        {
            CompanyRepository = companyRepository;
            this.Mapper = mapper;
        }

         /// <summary>
         /// GetAll serves only as a null check, and a null list returns null. Membership is checked
         /// with the general HaveUser, and a user outside the company gets USER_NOT_IN_COMPANY with
         /// 401. The company itself then comes from the narrower active-publisher query.
         /// </summary>
         public async Task<DTO.CompanyDTO.Result.Publisher> GetByIdAndUserId(string idCompany, string idUser)
        {
            if (await CompanyRepository.GetAll() != null)
            {

                if (await CompanyRepository.HaveUser(idCompany, idUser))
                {
                    Models.Company res = await CompanyRepository.GetActivePublisherCompanyByIdAndPublisherUserId(idCompany, idUser);
                    return Mapper.Map<DTO.CompanyDTO.Result.Publisher>(res);
                }
                else
                    throw new ServiceException(ErrorCodes.USER_NOT_IN_COMPANY, StatusCodes.Status401Unauthorized);
            }
            return null;
        }

        /// <summary>
        /// An empty user id gives USER_ID_EMPTY with 400. The list comes from the active-publisher
        /// query, not the plain GetByUserId that the other company services use.
        /// </summary>
        public async Task<List<DTO.CompanyDTO.Result.Publisher>> GetByUserId(string idUser)
        {
            if (string.IsNullOrEmpty(idUser))
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status400BadRequest);

            List<Models.Company> res = await CompanyRepository.GetActivesPublisherCompaniesByPublisherUserId(idUser);

            return Mapper.Map<List<DTO.CompanyDTO.Result.Publisher>>(res);
        }

        /// <summary>
        /// Create, Update, Delete, Get and GetAll all throw NotSupportedException, so this service
        /// cannot be used through IService.
        /// </summary>
        public Task<Publisher> Create(DTO.CompanyDTO.Request.Publisher dto)
        {
            throw new System.NotSupportedException();
        }

        public Task<Publisher> Update(DTO.CompanyDTO.Request.Publisher dto)
        {
            throw new System.NotSupportedException();
        }


        public Task Delete(string id)
        {
            throw new System.NotSupportedException();
        }

        public Task<Publisher> Get(string id)
        {
            throw new System.NotSupportedException();
        }

        public Task<List<Publisher>> GetAll()
        {
            throw new System.NotSupportedException();
        }
    }
}
