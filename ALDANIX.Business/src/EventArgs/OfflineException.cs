/*
 * Exception type with the usual three constructors: empty, with a message, and with a message plus
 * inner exception.
 */
using System;

namespace ALDANIX.Business.EventArgs
{
    public class OfflineException : Exception
    {
        public OfflineException() { }

        public OfflineException(string message) : base(message) { }

        public OfflineException(string message, Exception inner) : base(message, inner) { }
    }
}
