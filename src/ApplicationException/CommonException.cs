namespace Biding.Database.ApplicationException
{
    using System;

    /// <summary>
    /// Common exception.
    /// </summary>
    public class CommonException : Exception
    {
        /// <summary>
        /// Gets  ErrorCode object.
        /// </summary>
        public ErrorCode ErrorCode { get; }

        /// <summary>
        /// Gets PrivateMessage string.
        /// </summary>
        public string PrivateMessage { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonException"/> class.
        /// </summary>
        protected CommonException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonException"/> class.
        /// </summary>
        /// <param name="errorCode">Error Code.</param>
        public CommonException(ErrorCode errorCode)
            : base(errorCode.Message)
        {
            // The message comes from errorCode.Message, so a null errorCode throws before this
            // line runs. The string-only constructor never sets ErrorCode, leaving it null, so
            // handlers must check for null before reading Code.
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonException"/> class.
        /// </summary>
        /// <param name="msg">Message.</param>
        public CommonException(string msg)
            : base(msg)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonException"/> class.
        /// </summary>
        /// <param name="errorCode">Error Code.</param>
        /// <param name="innerException">Inner exception.</param>
        public CommonException(ErrorCode errorCode, Exception innerException)
            : base(errorCode.Message, innerException)
        {
            this.ErrorCode = errorCode;
        }
    }
}
