/*
 * Gives administrators create, read, update and delete operations on Parameter records, following
 * the same map, persist and map-back flow through IParameterRepository and AutoMapper. It adds one
 * side effect: after every successful save, from either Create or Update, it awaits
 * SiteFormatRepository.InitAdUnits before returning. Create rejects an existing Id and Update
 * rejects a missing one, both before Save runs. Delete and Get reject an empty id, Get returns
 * null for an unknown id, and GetAll passes a null list through.
 */
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Request = Biding.Database.DTO.ParameterDTO.Request;
using Result = Biding.Database.DTO.ParameterDTO.Result;

namespace Biding.Database.Service
{
    public class ParameterService : IParameterService
    {
        private readonly ISiteFormatRepository SiteFormatRepository;
        private readonly IParameterRepository ParameterRepository;
        private readonly AutoMapper.IMapper Mapper;

        public ParameterService(IParameterRepository parameterRepository, ISiteFormatRepository siteFormatRepository, AutoMapper.IMapper mapper)
        {
            ParameterRepository = parameterRepository;
            SiteFormatRepository = siteFormatRepository;
            Mapper = mapper;
        }

        /// <summary>
        /// Save is reached from both Create and Update after their existence checks. Its outcome is
        /// either a mapped result, SAVE_FAILED with status 500, or PARAMETER_NULL with status 400.
        /// </summary>
        private async Task<Result.Administrator> Save(Request.Administrator parameterDTO)
        {
            if (parameterDTO != null)
            {
                Parameter parameter = Mapper.Map<Parameter>(parameterDTO);
                parameter = await ParameterRepository.Save(parameter);
                if (parameter != null)
                {
                    // InitAdUnits runs only after the repository returns a non-null parameter, so
                    // a failed save never triggers it. If it throws, the exception reaches the
                    // caller even though the parameter has already been stored.
                    await SiteFormatRepository.InitAdUnits();
                    return Mapper.Map<Result.Administrator>(parameter);
                }
                else
                {
                    throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                }
            }
            else
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        public async Task<Result.Administrator> Create(Request.Administrator parameterDTO)
        {
            if (parameterDTO != null)
            {
                // The duplicate check by Id comes before Save, so an existing parameter is
                // reported as ALREADY_EXIST and InitAdUnits is not called.
                if (ParameterRepository.Exist(parameterDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }

                Result.Administrator paramNewDTO = await Save(parameterDTO);
                if (paramNewDTO != null)
                {
                    return paramNewDTO;
                }
                else
                {
                    throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                }
            }
            else
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        public async Task<Result.Administrator> Update(Request.Administrator parameterDTO)
        {
            if (parameterDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            if (!ParameterRepository.Exist(parameterDTO.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            return await Save(parameterDTO);
        }

        /// <summary>
        /// Delete goes through ParameterRepository alone; InitAdUnits is called only from Save.
        /// </summary>
        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            if (!ParameterRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await ParameterRepository.Delete(id);
        }

        public async Task<Result.Administrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            // An unknown id gives null rather than an exception; only an empty id throws.
            Parameter parameter = await ParameterRepository.GetById(id);
            if (parameter != null)
            {
                return Mapper.Map<Result.Administrator>(parameter);
            }

            return null;
        }

        public async Task<List<Result.Administrator>> GetAll()
        {
            List<Parameter> parameterList = await ParameterRepository.GetAll();
            if (parameterList != null)
            {
                return Mapper.Map<List<Result.Administrator>>(parameterList);
            }
            return null;
        }
    }
}
