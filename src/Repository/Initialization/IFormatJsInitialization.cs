/*
 * Contract for a synchronous initialization step that takes and returns nothing.
 */
namespace Biding.Database.Repository.Initialization
{
    public interface IFormatJsInitialization
    {
        void Initialize();
    }
}
