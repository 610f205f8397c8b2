/*
 * Fixes the allowed sizes for each ad format as hard-coded link records, exposed as public static
 * fields on the repository interface so callers can use them without a database read. Each record
 * carries its own fixed Id, plus the Id of a format-name constant from
 * IGarraVoFormatNameRepository and the Id of a size constant from ISizeRepository. Reading those
 * fields during initialization runs those interfaces' static initializers first, so the copied Ids
 * are read after their owners are set up. One size can serve several formats: 728x90 is linked to
 * MEGABANNER, MEGABANNERBAS and BILLBOARD, and 300x250 to PAVEHAUT, PAVEBAS and BILLBOARD, each
 * link with its own Id.
 */
using Biding.Database.Models;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Besides the generic IRepository contract for the link entity, the interface holds seventeen
    /// link constants, grouped by format in the regions below.
    /// </summary>
    public interface IGarraVoFormatNameSizeRepository : IRepository<GarraVoFormatNameSize>
    {
        #region Format Megabanner
        /// <summary>
        /// MEGABANNER has four sizes; 728x90, 300x100 and 320x100 reappear under MEGABANNERBAS,
        /// which also adds 320x50.
        /// </summary>
        public static GarraVoFormatNameSize MEGABANNER728X90 = new() { Id = "6abae525-bfe8-4b8a-8ece-6a54b435083e", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNER.Id, IdSize = ISizeRepository.Size728X90.Id };
        public static GarraVoFormatNameSize MEGABANNER300X100 = new() { Id = "92031e54-e8fd-4def-aaac-dbb74fd06a1b", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNER.Id, IdSize = ISizeRepository.Size300X100.Id };
        public static GarraVoFormatNameSize MEGABANNER320X100 = new() { Id = "8ec45731-9cef-49b3-8a20-118f854ff303", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNER.Id, IdSize = ISizeRepository.Size320X100.Id };
        public static GarraVoFormatNameSize MEGABANNER300X50 = new() { Id = "55f70eba-6bf8-470e-8494-91b782d5867c", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNER.Id, IdSize = ISizeRepository.Size300X50.Id };
        #endregion

        #region Format Pavé Haut
        /// <summary>
        /// Single-size formats each get one link; PAVEHAUT and PAVEBAS both point at the 300x250
        /// size but remain separate records through their own Ids.
        /// </summary>
        public static GarraVoFormatNameSize PAVEHAUT300X250 = new() { Id = "3f38f56f-e695-4626-a325-86c71fad270f", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNamePAVEHAUT.Id, IdSize = ISizeRepository.Size300X250.Id };
        #endregion

        #region Format GrandAngle
        public static GarraVoFormatNameSize GRANDANGLE300X600 = new() { Id = "622a4738-fbda-4997-ab20-f0c1786d6fde", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameGRANDANGLE.Id, IdSize = ISizeRepository.Size300X600.Id };
        #endregion

        #region Format Skyscraper
        public static GarraVoFormatNameSize SKYSCRAPER120X600 = new() { Id = "01bc70f8-64d0-4b7f-9135-e6cde534ac62", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameSKYSCRAPER.Id, IdSize = ISizeRepository.Size120X600.Id };
        #endregion

        #region Format PaveBas
        public static GarraVoFormatNameSize PAVEBAS300X250 = new() { Id = "e9e63e53-fb9e-4aec-bd7b-a6595346ec60", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNamePAVEBAS.Id, IdSize = ISizeRepository.Size300X250.Id };
        #endregion

        #region Format Megaskyscraper
        /// <summary>
        /// Code that looks up this link must use the MEGASKYSCRAPPER spelling shared by this field
        /// and the format-name constant it references.
        /// </summary>
        public static GarraVoFormatNameSize MEGASKYSCRAPPER160X600 = new() { Id = "474ed8a9-05d9-47f6-950e-f01fcfb544ba", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameMEGASKYSCRAPPER.Id, IdSize = ISizeRepository.Size160X600.Id };
        #endregion

        #region Format Megabannerbas
        /// <summary>
        /// At five sizes, this is the largest group here, and it includes both 320x50 and 300x50.
        /// </summary>
        public static GarraVoFormatNameSize MEGABANNERBAS728X90 = new() { Id = "1df81e03-da36-479a-99d7-2b2dc8720788", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNERBAS.Id, IdSize = ISizeRepository.Size728X90.Id };
        public static GarraVoFormatNameSize MEGABANNERBAS300X100 = new() { Id = "01a159b6-b86f-4c57-aba0-acf015f2c0de", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNERBAS.Id, IdSize = ISizeRepository.Size300X100.Id };
        public static GarraVoFormatNameSize MEGABANNERBAS320X100 = new() { Id = "f4514c96-a952-4b0d-98b5-2249d68f02b4", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNERBAS.Id, IdSize = ISizeRepository.Size320X100.Id };
        public static GarraVoFormatNameSize MEGABANNERBAS320X50 = new() { Id = "d66607eb-dcfa-4a1a-b11b-61e0d8728526", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNERBAS.Id, IdSize = ISizeRepository.Size320X50.Id };
        public static GarraVoFormatNameSize MEGABANNERBAS300X50 = new() { Id = "2768312b-0810-45d7-858e-4c80d23743df", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameMEGABANNERBAS.Id, IdSize = ISizeRepository.Size300X50.Id };
        #endregion

        #region Format Billboard
        /// <summary>
        /// BILLBOARD reuses size Ids also linked to MEGABANNER (728x90) and to PAVEHAUT/PAVEBAS
        /// (300x250), so a size Id alone does not identify one format.
        /// </summary>
        public static GarraVoFormatNameSize BILLBOARD970X250 = new() { Id = "09fc60e5-318d-4dc5-9229-006677225f6a", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameBILLBOARD.Id, IdSize = ISizeRepository.Size970X250.Id };
        public static GarraVoFormatNameSize BILLBOARD728X90 = new() { Id = "01684e39-73db-4d7e-88ba-cfc92dd30367", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameBILLBOARD.Id, IdSize = ISizeRepository.Size728X90.Id };
        public static GarraVoFormatNameSize BILLBOARD300X250 = new() { Id = "d69b4b23-a6c5-4c49-90a8-6ef6c7d8b6f7", IdGarraVoFormatName = IGarraVoFormatNameRepository.GarraVoFormatNameBILLBOARD.Id, IdSize = ISizeRepository.Size300X250.Id };
        #endregion
    }
}
