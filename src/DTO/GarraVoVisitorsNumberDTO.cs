namespace Biding.Database.DTO
{
    /// <summary>
    /// Id and name of a partner visitor range.
    /// </summary>
    public class GarraVoVisitorsNumberDTO
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
