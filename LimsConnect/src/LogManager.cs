/*
 * Writes timestamped log lines to daily per-type files in a Logs folder beside the application,
 * and mails batched log text through an HTTP email endpoint. Each LogError or LogEvent call
 * appends to its file, then adds the line to a shared in-memory cache; each error also starts a
 * background send that drains the cache into one message. A failed send puts the text back and
 * adds to a fail count; once that count reaches ErrorEmailFailAfter, the cache is cleared instead
 * of filled and no more mail goes out. Setup supplies the settings that both the limit and the
 * mail use.
 */
using ALDANIX.Business;
using System;
using System.Collections.Generic;
using System.IO;
using System.Timers;
using System.Threading.Tasks;
using ALDANIX.Business.Settings;
using System.Net.Http;
using System.Text;

namespace LimsConnect
{
    public static class LogManager
    {
        #region Local Variables

        /// <summary>
        /// Guards the file append so concurrent callers do not interleave writes.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// Guards _emailCache, which is touched both by logging threads and by background send
        /// tasks.
        /// </summary>
        private static object cacheLock = new object();
        private static int _failCounter = 0;
        /// <summary>
        /// While sends are still attempted, every logged line, event or error, waits here until an
        /// error triggers a send, so events are sent along with the next error.
        /// </summary>
        private static List<string> _emailCache = new List<string>();
        #endregion

        private static SyncSettings _settings { get; set; }


        /// <summary>
        /// This is recomputed on every access, so logging switches to a new file when the date
        /// changes.
        /// </summary>
        private static string _logFileName { get { return DateTime.Now.ToString("yyyy-MM-dd") + ".log"; } }
        public static string LogPath { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs"); } }

        #region Setup
        /// <summary>
        /// Runs once, before first use of the class, so the Logs folder exists before any append.
        /// </summary>
        static LogManager()
        {
            if (!Directory.Exists(LogPath))
            {
                Directory.CreateDirectory(LogPath);
            }
        }

        public static void Setup(SyncSettings settings)
        {
            _settings = settings;
        }

        #endregion

        #region Log Methods - Write to the log file

        /// <summary>
        /// Logs an string object to the log file (string object version)
        /// </summary>
        /// <param name="str"></param>
        public static void LogError(string str)
        {
            LogIt(str, LogType.Error);
        }

        public static void LogEvent(string str)
        {
            LogIt(str, LogType.Event);
        }

        /// <summary>
        /// Logs an exception to the log file (Exception object version)
        /// </summary>
        /// <param name="ex"></param>
        public static void LogError(Exception ex)
        {
            LogIt(ex.ToString(), LogType.Error);
        }
        #endregion

        private static void LogIt(string logText, LogType logType)
        {
            string goodText = $@"{DateTime.Now.ToString("ddMMMyy HHmm")}{Environment.NewLine} {logText}{Environment.NewLine}";

            lock (locker)
            {
                // This gives separate daily files per type, such as Error_ and Event_ files for
                // the same date.
                File.AppendAllText($@"{LogPath}\{logType}_{_logFileName}", goodText);
            }

            lock (cacheLock)
            {
                // Before Setup, _settings is null, so every line is cached. After, for example, a
                // limit of 3 and three failed sends, 3 <= 3 holds and the cache is emptied on each
                // call.
                if (_settings != null && Convert.ToInt32(_settings.ErrorEmailFailAfter) <= _failCounter)
                {
                    _emailCache.Clear();
                }
                else
                {
                    _emailCache.Add(goodText);
                }
            }


            if (logType == LogType.Error)
            {
                // This is fire-and-forget, so the log call returns without waiting for the mail.
                Task.Run(() => 
                {
                    return SendEmailLogs();
                });
            }
        }


        private enum LogType
        {
            Error,
            Event,
            Info
        }

        private static async Task SendEmailLogs()
        {
            var cache = new List<string>();

            var finalText = string.Empty;

            var failedToSend = false;

            // The same limit as in LogIt; once it is reached, a send does nothing.
            if (Convert.ToInt32(_settings.ErrorEmailFailAfter) <= _failCounter)
            {
                return;
            }


            lock (cacheLock)
            {
                foreach (var ca in _emailCache)
                {
                    cache.Add(ca);

                    finalText += ($@"{ca}{Environment.NewLine}");
                }

                // The cache is copied and cleared in one locked step, so lines logged during the
                // send wait for the next one.
                _emailCache.Clear();
            }

            using (HttpClient client = new HttpClient())
            {
                var mailObject = new
                {
                    Subject = $@"LimsConnect ({_settings.CoreLocation})",
                    ToEmail = _settings.ErrorEmail,
                    htmlbody = finalText.Replace(Environment.NewLine, "<br />"),
                };


                var data = FileCache.SerializeJson(mailObject);

                var content = new StringContent(data, Encoding.UTF8, "application/json");



                try
                {
                    var response =  await client.PostAsync(new Uri($@"{_settings.ExtensionServiceEndpoint}/email"), content);

                    if (!response.IsSuccessStatusCode)
                    {
                        failedToSend = true;
                    }
                }
                catch
                {
                    failedToSend = true;
                }

                if (failedToSend)
                {
                    // Nothing in this class resets the counter, so once the limit is reached,
                    // sending stops for the life of the process.
                    _failCounter = _failCounter + 1;

                    lock (cacheLock)
                    {
                        // The failed text is appended after any lines logged during the send, so
                        // the next mail may not be in time order.
                        foreach (var text in cache)
                        {
                            _emailCache.Add(text);
                        }
                    }
                }
            }
        }
    }
}
