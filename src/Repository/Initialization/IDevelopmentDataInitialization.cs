/*
 * Contract for a synchronous seeding step that takes no arguments and returns nothing.
 */
namespace Biding.Database.Repository.Initialization
{
    public interface IDevelopmentDataInitialization
    {
        void Initialize();
    }
}
