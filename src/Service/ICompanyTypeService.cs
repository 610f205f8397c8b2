using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Company types; the write methods are not supported.
    /// </summary>
    public interface ICompanyTypeService
    {
        Task<DTO.CompanyTypeDTO> Create(DTO.CompanyTypeDTO dto);
        Task<DTO.CompanyTypeDTO> Update(DTO.CompanyTypeDTO dto);
        Task Delete(string id);
        Task<DTO.CompanyTypeDTO> Get(string id);
        Task<List<DTO.CompanyTypeDTO>> GetAll();
    }
}
