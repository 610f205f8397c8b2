/*
 * Creates, updates, reads and deletes user-company records, checking input before it reaches the
 * repository and raising ServiceException with status 400 on bad input. Create and Update each
 * check existence by id and then share the private Save. Save maps the request to the entity,
 * persists it and maps the returned entity back. A second key, the user id plus company id pair,
 * is handled by the asynchronous Exist and Delete overloads.
 */
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class UserCompanyService : IUserCompanyService
    {
        private IUserCompanyRepository UserCompanyRepository { get; }
        private IMapper Mapper { get; set; }

        public UserCompanyService(IUserCompanyRepository userCompanyRepository, IMapper mapper)
        {
            this.UserCompanyRepository = userCompanyRepository;
            this.Mapper = mapper;
        }

        /// <summary>
        /// This is the persistence step shared by Create and Update. The result is mapped from the
        /// entity the repository returns, not from the incoming request.
        /// </summary>
        private async Task<UserCompanyDTO.Result> Save(UserCompanyDTO.Request userCompanyDTO)
        {
            if(userCompanyDTO != null)
            {
                UserCompany userCompany = Mapper.Map<UserCompany>(userCompanyDTO);
                userCompany = await this.UserCompanyRepository.Save(userCompany);
                return Mapper.Map<UserCompanyDTO.Result>(userCompany);
            }
            else
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        public async Task<UserCompanyDTO.Result> Create(UserCompanyDTO.Request userCompanyDTORequest)
        {
            if (userCompanyDTORequest != null)
            {
                // The id-based Exist is called synchronously, unlike the two-id overload. A
                // request whose id is already stored is rejected with ALREADY_EXIST before
                // anything is saved.
                var fonund = this.UserCompanyRepository.Exist(userCompanyDTORequest.Id);
                if (fonund)
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                return await this.Save(userCompanyDTORequest);
            }
            else
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        public async Task<UserCompanyDTO.Result> Update(UserCompanyDTO.Request userCompanyDTO)
        {
            if (userCompanyDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // Update never inserts. An unknown id gives NOT_FOUND, still with status 400, before
            // Save runs.
            bool fonund = this.UserCompanyRepository.Exist(userCompanyDTO.Id);
            if (!fonund)
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            return await this.Save(userCompanyDTO);
        }

        /// <summary>
        /// Existence is checked before deleting, so a missing id yields NOT_FOUND instead of
        /// reaching the repository.
        /// </summary>
        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            if (!this.UserCompanyRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await this.UserCompanyRepository.Delete(id);
        }

        /// <summary>
        /// A null or empty id throws, but an unknown id returns null, unlike Update and the
        /// single-id Delete.
        /// </summary>
        public async Task<UserCompanyDTO.Result> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            UserCompany userCompany = await this.UserCompanyRepository.GetById(id);

            if (userCompany != null)
            {
                return Mapper.Map<UserCompanyDTO.Result>(userCompany);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A null repository result is passed on as null rather than as an empty list.
        /// </summary>
        public async Task<List<UserCompanyDTO.Result>> GetAll()
        {
            List<UserCompany> userCompanies = await UserCompanyRepository.GetAll();
            if (userCompanies != null)
            {
                return Mapper.Map<List<UserCompanyDTO.Result>>(userCompanies);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Both ids are required, and either one null or empty throws ID_IS_EMPTY.
        /// </summary>
        public async Task<bool> Exist(string idUser, string idCompany)
        {
            if (string.IsNullOrEmpty(idUser) || string.IsNullOrEmpty(idCompany))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            return await this.UserCompanyRepository.Exist(idUser, idCompany);
        }

        /// <summary>
        /// Unlike the single-id Delete, this overload does not check existence first, so a missing
        /// pair goes straight to the repository.
        /// </summary>
        public async Task Delete(string idUser, string idCompany)
        {
            if (string.IsNullOrEmpty(idUser) || string.IsNullOrEmpty(idCompany))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            await this.UserCompanyRepository.Delete(idUser, idCompany);
        }
    }
}
