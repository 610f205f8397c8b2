/*
 * Contract for a parameterless, synchronous startup step with no return value.
 */
namespace Biding.Database.Repository.Initialization
{
    public interface IFormatInitialization
    {
        void Initialize();
    }
}
