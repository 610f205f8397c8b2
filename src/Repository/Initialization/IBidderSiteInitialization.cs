/*
 * Contract for a parameterless, synchronous startup step that returns nothing.
 */
namespace Biding.Database.Repository.Initialization
{
    public interface IBidderSiteInitialization
    {
        void Initialize();
    }
}
