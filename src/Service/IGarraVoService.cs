namespace Biding.Database.Service
{
    /// <summary>
    /// Marker for the services that call the partner API; it declares no members.
    /// </summary>
    public interface IGarraVoService
    {
    }
}
