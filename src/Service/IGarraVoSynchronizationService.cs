using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Synchronises partner prebid parameters and tags into local data.
    /// </summary>
    public interface IGarraVoSynchronizationService
    {
        Task SynchronizePrebidId();
        Task SynchronizePrebidIdV2();
        Task SynchronizePrebidIdV3();
        void Dispose();
        Task synchronizeGarraVoTags();
        Task test();
        Task test2();
    }
}
