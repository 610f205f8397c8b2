/*
 * Gives read-only access to company types. Get and GetAll map CompanyType models to
 * CompanyTypeDTO, while Create, Update and Delete throw NotSupportedException.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    public class CompanyTypeService : ICompanyTypeService, IService<DTO.CompanyTypeDTO, DTO.CompanyTypeDTO>
    {
        private readonly IMapper Mapper;
        private readonly ICompanyTypeRepository CompanyTypeRepository;

        public CompanyTypeService(IMapper mapper, ICompanyTypeRepository companyTypeRepository)
        {
            Mapper = mapper;
            CompanyTypeRepository = companyTypeRepository;
        }

        public Task<DTO.CompanyTypeDTO> Create(DTO.CompanyTypeDTO dto)
        {
            throw new System.NotSupportedException();
        }

        public Task<DTO.CompanyTypeDTO> Update(DTO.CompanyTypeDTO dto)
        {
            throw new System.NotSupportedException();
        }

        public Task Delete(string id)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// There is no empty-id guard, so any id goes to the repository. A missing type returns
        /// null before the mapper is called.
        /// </summary>
        public async Task<DTO.CompanyTypeDTO> Get(string id)
        {
            Models.CompanyType companyType = await CompanyTypeRepository.GetById(id);

            if(companyType == null)
                return null;

            return Mapper.Map<DTO.CompanyTypeDTO>(companyType);
        }

        /// <summary>
        /// The list is mapped without a null check, so a null repository result is left to the
        /// mapper.
        /// </summary>
        public async Task<List<DTO.CompanyTypeDTO>> GetAll()
        {
            List<Models.CompanyType> res = await CompanyTypeRepository.GetAll();

            return Mapper.Map<List<DTO.CompanyTypeDTO>>(res);
        }
    }
}
