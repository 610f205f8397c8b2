namespace Biding.Database.DTO
{
    /// <summary>
    /// Site sent to the partner API; the property names are the JSON keys it receives.
    /// </summary>
    public class GarraVoSiteDTO
    {
        public string categoryId { get; set; }
        /// <summary>
        /// ISO alpha-2 country code.
        /// </summary>
        public string country { get; set; }
        public string visitorsId { get; set; }
    }
}
