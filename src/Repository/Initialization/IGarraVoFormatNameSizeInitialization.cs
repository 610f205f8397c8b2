namespace Biding.Database.Repository.Initialization
{
    /// <summary>
    /// Startup seeding contract for the GarraVo format-name-to-size data; Initialize is
    /// synchronous and returns nothing.
    /// </summary>
    public interface IGarraVoFormatNameSizeInitialization
    {
        void Initialize();
    }
}
