/*
 * Empty abstract base; its type parameter must derive from DTO.DTO.
 */
using Biding.Database.DTO;
using Biding.Database.Repository;

namespace Biding.Database.Service
{
    public abstract class Service<DTOType> where DTOType : DTO.DTO
    {
    }
}
