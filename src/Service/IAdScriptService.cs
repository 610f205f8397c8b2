using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Builds the JavaScript ad script served for a site format.
    /// </summary>
    public interface IAdScriptService
    {
        Task<byte[]> GetAdScriptBySiteFormatId(string id);
    }
}
