/*
 * Adds a DTO-based Save beside the inherited one and async conversions between Rib and RibDTO.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using System;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IRibRepository : IRepository<Rib>, IDisposable
    {
        Task<RibDTO> Save(RibDTO rib);
        Task<Rib> RibDTOToRib(RibDTO ribDTO);
        Task<RibDTO> RibToRibDTO(Rib rib);
    }
}
