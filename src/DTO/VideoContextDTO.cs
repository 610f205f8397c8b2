namespace Biding.Database.DTO
{
    /// <summary>
    /// Video context lookup by name.
    /// </summary>
    public class VideoContextDTO
    {
        public class Request : DTO
        {
            public string Name { get; set; }
        }

        public class Result : DTO
        {
            public string Name { get; set; }
        }
    }
}
