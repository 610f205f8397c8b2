/*
 * Declares lookups for partner format names and holds sixteen fixed entries. The interface stands
 * apart from IRepository and declares its own GetAll, GetById and Exist. Exist is the only
 * synchronous member.
 */
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IGarraVoFormatNameRepository
    {
        #region Static

        /// <summary>
        /// Partner format names. Id is the local key and is not contiguous; IdGarraVo is the
        /// partner's own identifier.
        /// </summary>
        public static GarraVoFormatName GarraVoFormatNameMEGABANNER = new GarraVoFormatName { Id = "1", Name = "MEGABANNER", IdGarraVo = "26322" };
        /// <summary>
        /// Id values are strings, so ordinal ordering puts "11" before "2"; sorting by number needs
        /// the Ids parsed to int first.
        /// </summary>
        public static GarraVoFormatName GarraVoFormatNamePAVEHAUT = new GarraVoFormatName { Id = "2", Name = "PAVE HAUT", IdGarraVo = "26300" };
        public static GarraVoFormatName GarraVoFormatNameGRANDANGLE = new GarraVoFormatName { Id = "3", Name = "GRAND ANGLE", IdGarraVo = "26323" };
        public static GarraVoFormatName GarraVoFormatNameSKYSCRAPER = new GarraVoFormatName { Id = "4", Name = "SKYSCRAPER", IdGarraVo = "26324" };
        /// <summary>
        /// Entries without IdGarraVo leave it unset, so code that sends the partner id must
        /// handle its absence.
        /// </summary>
        public static GarraVoFormatName GarraVoFormatNameHABILLAGE = new GarraVoFormatName { Id = "5", Name = "HABILLAGE" };
        /// <summary>
        /// Name keeps mixed case here, "FOOTER ou SLIDE-IN", so an ordinal comparison with "FOOTER
        /// OU SLIDE-IN" does not match.
        /// </summary>
        public static GarraVoFormatName GarraVoFormatNameFOOTEROUSLIDEIN = new GarraVoFormatName { Id = "6", Name = "FOOTER ou SLIDE-IN", IdGarraVo = "26328" };
        /// <summary>
        /// Six entries carry no IdGarraVo: HABILLAGE, IN TEXT, MOBILE, RECO CONTENUS, PAVE MILIEU
        /// and POP.
        /// </summary>
        public static GarraVoFormatName GarraVoFormatNameINTEXT = new GarraVoFormatName { Id = "11", Name = "IN TEXT" };
        public static GarraVoFormatName GarraVoFormatNameMOBILE = new GarraVoFormatName { Id = "15", Name = "MOBILE" };
        public static GarraVoFormatName GarraVoFormatNameRECOCONTENU = new GarraVoFormatName { Id = "16", Name = "RECO CONTENUS" };
        public static GarraVoFormatName GarraVoFormatNamePAVEBAS = new GarraVoFormatName { Id = "19", Name = "PAVE BAS", IdGarraVo = "26711" };
        public static GarraVoFormatName GarraVoFormatNameMEGASKYSCRAPPER = new GarraVoFormatName { Id = "20", Name = "MEGASKYSCRAPER", IdGarraVo = "26706" };
        public static GarraVoFormatName GarraVoFormatNamePAVEMILIEU = new GarraVoFormatName { Id = "26", Name = "PAVE MILIEU" };
        public static GarraVoFormatName GarraVoFormatNameMEGABANNERBAS = new GarraVoFormatName { Id = "28", Name = "MEGABANNER BAS", IdGarraVo = "30012" };
        public static GarraVoFormatName GarraVoFormatNameINIMAGE = new GarraVoFormatName { Id = "30", Name = "IN-IMAGE", IdGarraVo = "30013" };
        public static GarraVoFormatName GarraVoFormatNameBILLBOARD = new GarraVoFormatName { Id = "31", Name = "BILLBOARD", IdGarraVo = "39287" };
        public static GarraVoFormatName GarraVoFormatNamePOP = new GarraVoFormatName { Id = "39", Name = "POP" };

        #endregion

        Task<List<GarraVoFormatName>> GetAll();

        Task<GarraVoFormatName> GetById(string id);

        bool Exist(string id);

        /// <summary>
        /// Returns a single GarraVoFormatName. When several names share the fragment, such as
        /// "PAVE" in PAVE HAUT, PAVE BAS and PAVE MILIEU, only one comes back.
        /// </summary>
        Task<GarraVoFormatName> GetByPartialName(string name);
    }
}
