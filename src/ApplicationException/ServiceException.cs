namespace Biding.Database.ApplicationException
{
    using System;

    /// <summary>
    /// Commun Critical Exception Level.
    /// </summary>
    [Serializable]
    public class ServiceException : CommonException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceException"/> class.
        /// </summary>
        public ServiceException()
        {
        }

        /// <summary>
        /// Gets StatusCode integer.
        /// </summary>
        public int StatusCode { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceException"/> class.
        /// </summary>
        /// <param name="errorCode">Error Code.</param>
        /// <param name="statusCode">Status Code.</param>
        public ServiceException(ErrorCode errorCode, int statusCode)
            : base(errorCode)
        {
            // As in CriticalException, only this constructor sets StatusCode. The parameterless
            // constructor leaves StatusCode at 0 and ErrorCode null, so a handler turning this
            // into a response needs a fallback for both.
            this.StatusCode = statusCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceException"/> class.
        /// </summary>
        /// <param name="errorCode">Error Code.</param>
        public ServiceException(ErrorCode errorCode)
            : base(errorCode)
        {
        }
    }
}
