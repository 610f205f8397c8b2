namespace Biding.Database.Service
{
    /// <summary>
    /// Key and Message of one error returned by the EvlaVo API.
    /// </summary>
    public class EvlaVoModelError
    {
        public string Key { get; set; }
        public string Message { get; set; }
    }
}
