namespace Biding.Database.Models.Dtos
{
    /// <summary>
    /// Kind of a commercial record. Commercial is 0, the value a new row gets by default.
    /// </summary>
    public enum RecordType
    {
        Commercial = 0
    }
}
