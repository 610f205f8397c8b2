namespace Biding.Database.Repository.Initialization
{
    /// <summary>
    /// Format reference data: the format types, format diffusions and video contexts are the static
    /// lists of IFormatTypeRepository, IFormatDiffusionRepository and IVideoContextRepository,
    /// served by their repositories and not stored (their models are NotMapped), so there is no
    /// row to write. Format scripts are seeded by FormatJsInitialization.
    /// </summary>
    public class FormatInitialization : IFormatInitialization
    {
        public void Initialize()
        {
        }
    }
}
