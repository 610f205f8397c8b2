namespace Biding.Database.DTO
{
    public class GarraVoCategoryDTO
    {
        /// <summary>
        /// Both properties have public setters so that mapping and deserialization can populate
        /// them.
        /// </summary>
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
