/*
 * Exception type with the usual three constructors: empty, with a message, and with a message plus
 * inner exception.
 */
using System;

namespace ALDANIX.Business.Exceptions
{
    public class ReportCreationException : Exception
    {
        public ReportCreationException() { }

        public ReportCreationException(string message) : base(message) { }

        public ReportCreationException(string message, Exception inner) : base(message, inner) { }
    }
}
