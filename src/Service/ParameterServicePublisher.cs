/*
 * Gives publishers read-only access to Parameter records. Records are loaded through
 * IParameterRepository and mapped to Result.Publisher, a separate DTO projection from the
 * administrator one. Get throws ID_IS_EMPTY with status 400 for an empty id and returns null when
 * no record matches. GetAll maps the whole list and passes a null list through as null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Repository;
using Microsoft.AspNetCore.Http;
using Result = Biding.Database.DTO.ParameterDTO.Result;

namespace Biding.Database.Service
{
    public class ParameterServicePublisher : IParameterServicePublisher
    {
        private readonly ISiteFormatRepository SiteFormatRepository;
        private readonly IParameterRepository ParameterRepository;
        private readonly AutoMapper.IMapper Mapper;

        public ParameterServicePublisher(IParameterRepository parameterRepository, ISiteFormatRepository siteFormatRepository, AutoMapper.IMapper mapper)
        {
            ParameterRepository = parameterRepository;
            SiteFormatRepository = siteFormatRepository;
            Mapper = mapper;
        }

        public async Task<Result.Publisher> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            Parameter parameter = await ParameterRepository.GetById(id);
            if (parameter != null)
            {
                return Mapper.Map<Result.Publisher>(parameter);
            }

            return null;
        }

        /// <summary>
        /// There is no filtering here: every parameter the repository returns is mapped to the
        /// publisher projection.
        /// </summary>
        public async Task<List<Result.Publisher>> GetAll()
        {
            List<Parameter> parameterList = await ParameterRepository.GetAll();
            if (parameterList != null)
            {
                return Mapper.Map<List<Result.Publisher>>(parameterList);
            }
            return null;
        }
    }
}
