using System;
using System.Diagnostics;

namespace ALDANIX.Testing.Helpers
{
	public static class Utilities
	{       
        /// <summary>
        /// This method uses TimeSpan.FromMilliseconds() and the stock format string.
        /// </summary>
        public static string FormatElapsedTime(Stopwatch sw)
        {
            // ElapsedMilliseconds is whole milliseconds, so any finer part is lost here.
            return FormatElapsedTime(TimeSpan.FromMilliseconds(sw.ElapsedMilliseconds));
        }

        /// <summary>
        /// This method uses TimeSpan.FromMilliseconds() and ToString() for formatting.
        /// </summary>
        public static string FormatElapsedTime(Stopwatch sw, string format)
		{
            return FormatElapsedTime(TimeSpan.FromMilliseconds(sw.ElapsedMilliseconds), format);
        }

        /// <summary>
        /// This method uses TimeSpan.ToString() for formatting.
        /// </summary>
        public static string FormatElapsedTime(TimeSpan t, string format)
		{
            // A null or empty format falls back to the stock pattern.
            if (String.IsNullOrEmpty(format))
                return FormatElapsedTime(t);
		
			return t.ToString(format);
        }

        /// <summary>
        /// This method uses the stock format string.
        /// </summary>
        public static string FormatElapsedTime(TimeSpan t)
        {
            // Only the Hours component is shown, so whole days are dropped. 25 hours prints as
            // 01h.
            return string.Format("{0:D2}h:{1:D2}m:{2:D2}s:{3:D3}ms", t.Hours, t.Minutes, t.Seconds, t.Milliseconds);
        }

        public static string ConvertBytesToReadableFormat(long bytes)
        {
            string result = string.Empty;
            int order = 0;
            double number;

            do
            {
                order++;
                // Loop until the next power of 1024 leaves a whole part of zero. For 1536 bytes,
                // 1024^1 gives 1.5 and 1024^2 gives about 0.0015, so order stops at 2.
                number = bytes / Math.Pow(1024, order);
            }
            while (Math.Truncate(number) != 0);

            // Step back to the last power that still gave a whole part, then divide again. 1536
            // becomes 1.50 kb. Below 1024 bytes, including 0, order ends at 0 and the size is
            // shown in bytes.
            order--;
            number = bytes / Math.Pow(1024, order);

            switch(order)
            {
                case 0:
                    result = string.Format("{0:0.00} b", number);
                    break;
                case 1:
                    result = string.Format("{0:0.00} kb", number);
                    break;
                case 2:
                    result = string.Format("{0:0.00} Mb", number);
                    break;
                case 3:
                    result = string.Format("{0:0.00} Gb", number);
                    break;
                case 4:
                    result = string.Format("{0:0.00} Tb", number);
                    break;
                case 5:
                    result = string.Format("{0:0.00} Pb", number);
                    break;
                case 6:
                    result = string.Format("{0:0.00} Eb", number);
                    break;
                case 7:
                    result = string.Format("{0:0.00} Zb", number);
                    break;
                case 8:
                    result = string.Format("{0:0.00} Yb", number);
                    break;
            }
            
            return result;
        }

	}
}
