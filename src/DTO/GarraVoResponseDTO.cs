namespace Biding.Database.DTO
{
    /// <summary>
    /// Body of a partner API answer that is not the expected list; no field of it is read.
    /// </summary>
    public class GarraVoResponseDTO
    {
    }
}
