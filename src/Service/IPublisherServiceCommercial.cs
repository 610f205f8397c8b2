/*
 * Commercial publisher service that does not extend IService. Its create, update, delete and read
 * members take an extra user id that scopes the operation to that commercial user. Since there is
 * no base interface, the new modifiers hide nothing and these members form the whole contract.
 */
using Biding.Database.DTO;
using static Biding.Database.DTO.PublisherDTO;
using static Biding.Database.DTO.PublisherDTO.Request;
using System.Collections.Generic;
using System.Threading.Tasks;
using Request=Biding.Database.DTO.PublisherDTO.Request.Commercial;
using Result=Biding.Database.DTO.PublisherDTO.Result.Commercial;

namespace Biding.Database.Service
{
    public interface IPublisherServiceCommercial
    {

        new Task<Result> Create(Request publisherDTORequest, string idUser);

        new Task<Result> Update(Request publisherDTO, string idUser);

        new Task Delete(string id, string idUser);

        /// <summary>
        /// Has the same name as the one-argument Get below; overload resolution picks between them
        /// by argument count.
        /// </summary>
        new Task<Result> Get(string id, string idCommercialUser);

        new Task<List<Result>> GetAll(string idCommercialUser);

        Task<Result> GetByCompanyId(string companyId, string idCommercialUser);

        /// <summary>
        /// Lists publishers under a commercial company for the given user.
        /// </summary>
        Task<List<Result>> GetByCommercialCompanyId(string idCommercialCompany, string idCommercialUser);

        /// <summary>
        /// This overload takes no user id.
        /// </summary>
        Task<Result> Get(string id);
    }
}
