namespace Biding.Database.DTO
{
    /// <summary>
    /// Partner tag of one format on one site.
    /// </summary>
    public class GarraVoTagsDTO
    {
        public string Site { get; set; }
        public string Format { get; set; }
        public string Tag { get; set; }

        /// <summary>
        /// Inbound view; it holds no data.
        /// </summary>
        public class Request
        {
        }
    }
}
