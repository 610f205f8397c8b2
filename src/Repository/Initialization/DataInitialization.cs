namespace Biding.Database.Repository.Initialization
{
    /// <summary>
    /// Seeds the base reference data that is stored: the single Parameter row with its fixed Id
    /// (IParameterRepository.InitParameter, which leaves an existing row untouched). Company types,
    /// site statuses and site prospect statuses are static lists served by their repositories and
    /// are not stored, so there is nothing to seed for them.
    /// </summary>
    public class DataInitialization : IDataInitialization
    {
        private readonly IParameterRepository ParameterRepository;
        public DataInitialization(IParameterRepository parameterRepository)
        {
            ParameterRepository = parameterRepository;
        }
        public void Initialize()
        {
            ParameterRepository.InitParameter().Wait();
        }
    }
}
