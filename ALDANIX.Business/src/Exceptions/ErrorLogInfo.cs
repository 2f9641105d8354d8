/*
 * Builds a log record from an exception or a plain message, then renders it as tab-labelled lines
 * ending with a separator. Callers use a Fill overload, may set From and Subject, then call
 * LogString.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALDANIX.Business.Exceptions
{
    /// <summary>
    /// Collects exception or message details for a plain-text log entry.
    /// </summary>
    public class ErrorLogInfo
    {
        /// <summary>
        /// Local server time, not UTC.
        /// </summary>
        public DateTime Stamp { get; set; } = DateTime.Now;
        public string Message { get; set; }
        public string From { get; set; }
        public string Subject { get; set; }
        public string StackTrace { get; set; }
        public string Full { get; set; }
        /// <summary>
        /// Copies Message, StackTrace and the full ToString text; ex must be non-null.
        /// </summary>
        public static ErrorLogInfo Fill(Exception ex)
        {
            return new ErrorLogInfo
            {
                Message = ex.Message,
                StackTrace = ex.StackTrace,
                Full = ex.ToString()
            };
        }
        /// <summary>
        /// With no exception, StackTrace gets "N/A" and Full repeats the message.
        /// </summary>
        public static ErrorLogInfo Fill(string errorMessage)
        {
            return new ErrorLogInfo
            {
                Message = errorMessage,
                StackTrace = "N/A",
                Full = errorMessage
            };
        }
        public string LogString()
        {
            var text = new List<string>();
            text.Add("Stamp: \t " + Stamp.ToString("yyyy-MM-dd HH:mm:ss"));
            // From and Subject are skipped when null or empty; Message and Stack always appear.
            if (!string.IsNullOrEmpty(From)) text.Add("From: \t " + From);
            if (!string.IsNullOrEmpty(Subject)) text.Add("Subject: \t " + Subject);
            text.Add("Message: \t " + Message);
            // The extra "\n" plus the join separator leaves a blank line before Full.
            text.Add("Stack: \t " + StackTrace + "\n");
            // Writes the Full property.
            text.Add("Full: \t " + Full);
            text.Add("=====================================================================");

            return string.Join("\n", text);
        }
    }
}
