/*
 * Serves partner format names from an in-memory list of sixteen entries taken from static members
 * of the interface. The existence check, the lookups by id and the lookup by partial name all scan
 * that list in order, so no call reaches a database or needs setup beyond construction.
 */
using Biding.Database.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Partner format names are the fixed list of static entries of
    /// IGarraVoFormatNameRepository, built in the constructor, with no database behind them.
    /// </summary>
    public class GarraVoFormatNameRepository : IGarraVoFormatNameRepository
    {
        /// <summary>
        /// Each repository instance builds its own list in the constructor. The order of the
        /// entries decides which one GetByPartialName returns first.
        /// </summary>
        private readonly List<GarraVoFormatName> GarraVoFormatNameList;

        public GarraVoFormatNameRepository()
        {
            GarraVoFormatNameList = new List<GarraVoFormatName>()
            {
                IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNER,
                IGarraVoFormatNameRepository.GarraVoFormatNamePAVEHAUT,
                IGarraVoFormatNameRepository.GarraVoFormatNameGRANDANGLE,
                IGarraVoFormatNameRepository.GarraVoFormatNameSKYSCRAPER,
                IGarraVoFormatNameRepository.GarraVoFormatNameHABILLAGE,
                IGarraVoFormatNameRepository.GarraVoFormatNameFOOTEROUSLIDEIN,
                IGarraVoFormatNameRepository.GarraVoFormatNameINTEXT,
                IGarraVoFormatNameRepository.GarraVoFormatNameMOBILE,
                IGarraVoFormatNameRepository.GarraVoFormatNameRECOCONTENU,
                IGarraVoFormatNameRepository.GarraVoFormatNamePAVEBAS,
                IGarraVoFormatNameRepository.GarraVoFormatNameMEGASKYSCRAPPER,
                IGarraVoFormatNameRepository.GarraVoFormatNamePAVEMILIEU,
                IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNERBAS,
                IGarraVoFormatNameRepository.GarraVoFormatNameINIMAGE,
                IGarraVoFormatNameRepository.GarraVoFormatNameBILLBOARD,
                IGarraVoFormatNameRepository.GarraVoFormatNamePOP
            };
        }

        /// <summary>
        /// Compares ids with ordinal string equality, so a null id matches only an entry whose Id
        /// is also null.
        /// </summary>
        public bool Exist(string id)
        {
            return GarraVoFormatNameList.Where(fn => fn.Id == id).Any();
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so a caller that adds or removes items
        /// changes what later lookups on this instance see. There is no await, so the task is
        /// already complete when returned.
        /// </summary>
        public async Task<List<GarraVoFormatName>> GetAll()
        {
            return GarraVoFormatNameList;
        }

        public async Task<GarraVoFormatName> GetById(string id)
        {
            // Returns null when the id matches no entry.
            return GarraVoFormatNameList.FirstOrDefault(fn => fn.Id == id);
        }

        /// <summary>
        /// Returns the first entry, in list order, whose Name contains the given text.
        /// </summary>
        public async Task<GarraVoFormatName> GetByPartialName(string name)
        {
            // Contains is an ordinal, case-sensitive match. An empty name matches the first entry,
            // and a null name throws ArgumentNullException. When the text occurs in several names,
            // such as a short name inside a longer one, the earlier entry wins.
            return GarraVoFormatNameList.FirstOrDefault(fn => fn.Name.Contains(name));
        }
    }
}
