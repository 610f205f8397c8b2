/*
 * Contract for a parameterless, synchronous data-seeding step with no result.
 */
using Biding.Database;

namespace Biding.Database.Repository.Initialization
{
    public interface IDataInitialization
    {
        void Initialize();
    }
}
