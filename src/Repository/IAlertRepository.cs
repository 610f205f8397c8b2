/*
 * Declares alert queries keyed by code and entity, and exposes four alert templates. Each
 * template's Code separates one kind of warning from another, and its NameEntity names the entity
 * type concerned.
 */
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IAlertRepository : IRepository<Alert>
    {
        /// <summary>
        /// Expression-bodied properties: each read builds a new Alert, so setting IdEntity on one
        /// copy leaves later reads untouched. NameEntity is the bare type name, here "Bidder".
        /// </summary>
        public static Alert BIDDER_BRUT_WITHOUT_MARGE => new Alert { Id = "", Code = "7b7d4300-165b-4d16-9785-08e2689e9cb9", Message = "Attention, le bidder bide en brut et n'a aucune marge de paramétrée", IdEntity = "", NameEntity = typeof(Bidder).Name };
        public static Alert FORMAT_WITHOUT_DEMO_SIZES => new Alert { Id = "", Code = "afca65c0-d6d3-4c23-946a-fbf70e7b7b44", Message = "Attention, un format est utilisé en mode démo mais n'a pas de dimensions paramétrées", IdEntity = "", NameEntity = typeof(Format).Name };
        public static Alert ADUNIT_PARSE_ERROR => new Alert { Id = "", Code = "aa33aff7-f6a4-4ced-a233-daf76aede733", Message = "Un paramètre Prebid dans un tag est invalide", IdEntity = "", NameEntity = typeof(BidderParam).Name };
        public static Alert BIDDERPARAM_MISSING_ON_SITEFORMAT => new Alert { Id = "", Code = "00ad82ff-4610-4f04-834a-7dddcfcf9d73", Message = "Un tag à un paramètre bidder manquant", IdEntity = "", NameEntity = typeof(SiteFormat).Name };

        /// <summary>
        /// Code, idEntity and nameEntity match the three fields the templates above fill, so a
        /// filled template's values can be passed straight in.
        /// </summary>
        Task<bool> ExistByCodeAndIdEntityAndNameEntity(string code, string idEntity, string nameEntity);
        Task<Alert> GetByCodeAndIdEntityAndNameEntity(string code, string idEntity, string nameEntity);
        Task DeleteMessage(string message);
        Task<List<Alert>> GetByEntityIds(List<string> entityIds);
        Task DeleteByCode(string code);
        Task<List<Alert>> GetByCodes(List<string> codes);
    }

}
