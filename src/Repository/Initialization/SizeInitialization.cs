/*
 * Seeds sizes by saving ten predefined Size instances, taken from static members of the size
 * repository interface, one at a time through the injected repository. The order of the list is
 * the order of the saves, and a second run passes the same static objects to Save again.
 */
using Biding.Database.Models;
using System.Collections.Generic;

namespace Biding.Database.Repository.Initialization
{
    public class SizeInitialization: ISizeInitialization
    {
        private readonly ISizeRepository SizeRepository;
        public SizeInitialization(ISizeRepository sizeRepository)
        {
            SizeRepository = sizeRepository;
        }
        public void Initialize()
        {
            List<Size> listSize = new List<Size>() {
                    ISizeRepository.Size120X600,
                    ISizeRepository.Size160X600,
                    ISizeRepository.Size300X100,
                    ISizeRepository.Size300X250,
                    ISizeRepository.Size300X600,
                    ISizeRepository.Size300X50,
                    ISizeRepository.Size320X100,
                    ISizeRepository.Size320X50,
                    ISizeRepository.Size728X90,
                    ISizeRepository.Size970X250,
            };
            foreach (Size size in listSize)
            {
                // Wait blocks on each save; an exception from one save ends the loop and leaves
                // later sizes unsaved.
                SizeRepository.Save(size).Wait();
            }
        }
    }
}
