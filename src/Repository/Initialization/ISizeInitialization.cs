/*
 * Contract for a parameterless, synchronous seeding step that returns nothing.
 */
namespace Biding.Database.Repository.Initialization
{
    public interface ISizeInitialization
    {
        void Initialize();
    }
}
