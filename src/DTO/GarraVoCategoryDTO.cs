namespace Biding.Database.DTO
{
    public class GarraVoCategoryDTO
    {
        /// <summary>
        /// Both properties are get-only with no constructor, so they always stay null unless set by
        /// reflection.
        /// </summary>
        public string Id { get; }

        public string Name { get; }
    }
}
