/*
 * Seeds GarraVo format name sizes by saving seventeen predefined instances, taken from static
 * members of the repository interface, through the injected repository. Initialize builds the list
 * in a fixed order and saves the entries one at a time. It blocks on each save, so it suits
 * startup code where synchronous waiting is acceptable.
 */
using Biding.Database.Models;
using System.Collections.Generic;

namespace Biding.Database.Repository.Initialization
{
    public class GarraVoFormatNameSizeInitialization : IGarraVoFormatNameSizeInitialization
    {
        private readonly IGarraVoFormatNameSizeRepository GarraVoFormatNameSizeRepository;
        public GarraVoFormatNameSizeInitialization(IGarraVoFormatNameSizeRepository garraVoFormatNameSizeRepository)
        {
            GarraVoFormatNameSizeRepository = garraVoFormatNameSizeRepository;
        }
        public void Initialize()
        {
            // These are the same static instances on every call, so running Initialize twice
            // passes the same objects to Save again; the outcome then depends on Save.
            List<GarraVoFormatNameSize> listGarraVoFormatNameSize = new List<GarraVoFormatNameSize>() {
                    IGarraVoFormatNameSizeRepository.MEGABANNER728X90,
                    IGarraVoFormatNameSizeRepository.MEGABANNER300X100,
                    IGarraVoFormatNameSizeRepository.MEGABANNER320X100,
                    IGarraVoFormatNameSizeRepository.MEGABANNER300X50,
                    IGarraVoFormatNameSizeRepository.PAVEHAUT300X250,
                    IGarraVoFormatNameSizeRepository.GRANDANGLE300X600,
                    IGarraVoFormatNameSizeRepository.SKYSCRAPER120X600,
                    IGarraVoFormatNameSizeRepository.PAVEBAS300X250,
                    IGarraVoFormatNameSizeRepository.MEGASKYSCRAPPER160X600,
                    IGarraVoFormatNameSizeRepository.MEGABANNERBAS728X90,
                    IGarraVoFormatNameSizeRepository.MEGABANNERBAS300X100,
                    IGarraVoFormatNameSizeRepository.MEGABANNERBAS320X100,
                    IGarraVoFormatNameSizeRepository.MEGABANNERBAS320X50,
                    IGarraVoFormatNameSizeRepository.MEGABANNERBAS300X50,
                    IGarraVoFormatNameSizeRepository.BILLBOARD970X250,
                    IGarraVoFormatNameSizeRepository.BILLBOARD728X90,
                    IGarraVoFormatNameSizeRepository.BILLBOARD300X250,
            };
            foreach (GarraVoFormatNameSize size in listGarraVoFormatNameSize)
            {
                // Wait blocks until each save finishes; a failed save throws an
                // AggregateException, and the remaining entries are not saved.
                GarraVoFormatNameSizeRepository.Save(size).Wait();
            }
        }
    }
}
