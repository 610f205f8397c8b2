/*
 * Async contract for a parameterless tag refresh that returns no value.
 */
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    public interface IChildServerService
    {
        Task RefreshTags();
    }
}
