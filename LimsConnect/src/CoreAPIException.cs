/*
 * Defines the exception type that CoreConnector uses to wrap each failed Core server call, keeping
 * the original error as the inner exception.
 */
using System;

namespace LimsConnect
{
    public class CoreAPIException : Exception
    {
        /// <inheritdoc />
        public CoreAPIException()
        {
        }

        /// <inheritdoc />
        public CoreAPIException(string message) : base(message)
        {
        }

        /// <inheritdoc />
        public CoreAPIException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
