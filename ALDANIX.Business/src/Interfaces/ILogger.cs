/*
 * Logging contract: errors as text, as an exception, or as text with named arguments, plus event
 * and message logging.
 */
using System;
using System.Collections.Generic;

namespace ALDANIX.Business.Interfaces
{
    public interface ILogger
    {
        void LogError(string message);

        void LogError(System.Exception ex);

        void LogEvent(string message);

        void LogMessage(string message);

        void LogError(string message, Dictionary<string, object> argsPassedIn);
    }
}
