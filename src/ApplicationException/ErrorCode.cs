namespace Biding.Database.ApplicationException
{
    /// <summary>
    /// Error Code.
    /// </summary>
    public class ErrorCode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorCode"/> class.
        /// </summary>
        /// <param name="code">Code.</param>
        /// <param name="message">Message.</param>
        public ErrorCode(string code, string message)
        {
            // No validation: null or empty code and message are stored as given and are readable
            // only through the getters.
            this.Code = code;
            // Message is what CommonException passes to the base Exception, so it becomes the
            // exception's Message text.
            this.Message = message;
        }

        /// <summary>
        /// Gets Code string.
        /// </summary>
        public string Code { get; }

        /// <summary>
        /// gets Message string.
        /// </summary>
        public string Message { get; }
    }
}
