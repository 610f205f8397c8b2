namespace Biding.Database.Models
{
    /// <summary>
    /// Format name with an Id and IdGarraVo code.
    /// </summary>
    public class GarraVoFormatName
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string IdGarraVo { get; set; }
    }
}
