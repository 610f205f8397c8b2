namespace Biding.Database.ApplicationException
{
    using System;

    /// <summary>
    /// Commun Critical Exception Level.
    /// </summary>
    [Serializable]
    public class CriticalException : CommonException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CriticalException"/> class.
        /// </summary>
        public CriticalException()
        {
        }

        /// <summary>
        /// Gets StatusCode integer.
        /// </summary>
        public int StatusCode { get; }

        /// <summary>
        /// Gets  ErrorCode object.
        /// </summary>
        public new ErrorCode ErrorCode { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CriticalException"/> class.
        /// </summary>
        /// <param name="errorCode">Error Code.</param>
        /// <param name="statusCode">Status Code.</param>
        public CriticalException(ErrorCode errorCode, int statusCode)
            : base(errorCode)
        {
            // StatusCode is set only by this constructor; every other constructor leaves it at 0,
            // so callers reading it must treat 0 as "not supplied".
            this.StatusCode = statusCode;
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CriticalException"/> class.
        /// </summary>
        /// <param name="errorCode">Error Code.</param>
        public CriticalException(ErrorCode errorCode)
            : base(errorCode)
        {
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CriticalException"/> class.
        /// </summary>
        /// <param name="msg">Message.</param>
        public CriticalException(string msg)
            : base(msg)
        {
        }
    }
}
