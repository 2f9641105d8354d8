/*
 * Holds the name, timestamp and size of one log file, with no behaviour of its own.
 */
using System;

namespace ALDANIX.Business.Admin
{
    public class LogFileItem
    {
        public string FileName { get; set; }
        public DateTime Stamp { get; set; }
        public long Size { get; set; }
    }
}
