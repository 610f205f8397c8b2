/*
 * Writes the format scripts that are static members of the script repository into storage at
 * start-up. The example host calls Initialize during preparation, after the migration and the size
 * and format initialisers. Each save blocks on Wait, so the scripts are written one after another.
 */
using Biding.Database.Models;
using System.Collections.Generic;

namespace Biding.Database.Repository.Initialization
{
    /// <summary>
    /// Seeds the thirteen format scripts held as static members of IFormatJsRepository, saving
    /// them one by one in list order; a stored script is updated, a missing one added.
    /// </summary>
    public class FormatJsInitialization : IFormatJsInitialization
    {
        private readonly IFormatJsRepository FormatJsRepository;
        public FormatJsInitialization(IFormatJsRepository formatJsRepository)
        {
            FormatJsRepository = formatJsRepository;
        }
        public void Initialize()
        {
            // A script added to the interface is not seeded until it is also listed here.
            List<FormatJs> listFormatJs = new List<FormatJs>() {
                    IFormatJsRepository.bannerATFBottomOver,
                    IFormatJsRepository.bannerAtfBottomOverOnScrollHide,
                    IFormatJsRepository.bannerAtfBottomOverOnScrollShow,
                    IFormatJsRepository.bannerAtfTopOver,
                    IFormatJsRepository.bannerAtfTopPush,
                    IFormatJsRepository.fixedBloc,
                    IFormatJsRepository.passbackAtfSideLeftOverFixedOnScroll,
                    IFormatJsRepository.passbackAtfSideRightOverFixedOnScroll,
                    IFormatJsRepository.passbackATFSideLeftOverOnScrollShow,
                    IFormatJsRepository.passbackATFSideRightOverOnScrollShow,
                    IFormatJsRepository.cornerDisplay,
                    IFormatJsRepository.instreamVideoQuabevel,
                    IFormatJsRepository.bannerAtfBottomOverFixed,
            };
            foreach (FormatJs formatJs in listFormatJs)
            {
                // Wait wraps any exception from Save in an AggregateException. That ends the loop,
                // so the scripts after the failing one are not attempted.
                FormatJsRepository.Save(formatJs).Wait();
            }
        }
    }
}
