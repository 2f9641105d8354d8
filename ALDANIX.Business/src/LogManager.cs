/*
 * Implements ILogger by writing entries to files in a Logs folder under the configured cache
 * location and, when enabled, posting the same entries to the Slack webhook set in SlackSettings.
 * Each public log call posts to Slack first and then writes the file. Messages and events append
 * one line to a per-day file under a static lock, while each error goes to its own file, named
 * down to the second, through FileCache. Slack text passes from the per-kind methods, which check
 * Enabled and a per-kind flag, through PostMessage(string), which builds a Payload, to the private
 * overload that sends it. Failures in the daily-file appends and in the HTTP post are caught and
 * dropped.
 */
using ALDANIX.Business;
using ALDANIX.Business.Exceptions;
using ALDANIX.Business.Interfaces;
using ALDANIX.Business.Settings;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
namespace ALDANIX.Business
{
    public class LogManager : ILogger
    {
        /// <summary>
        /// Read only by LogLocation, on every access, so the log path is never cached.
        /// </summary>
        private CoreSettings ServiceSettings { get; set; }
        /// <summary>
        /// Public and settable; every Slack method reads it at call time, so replacing it changes
        /// later posts.
        /// </summary>
        public SlackSettings Settings { get; set; }

        string LogLocation
        {
            get
            {
                // Collapses doubled backslashes after any leading network-share prefix, so a
                // CacheLocation ending in a backslash still yields a single separator before "Logs".
                string location = ServiceSettings.CacheLocation + "\\Logs";

                if (location.Contains("\\\\"))
                {
                    string prefix = location.StartsWith("\\\\") ? "\\\\" : string.Empty;
                    // Example: a CacheLocation of \\host\share\ gives \\host\share\\Logs. The
                    // leading "\\" is held aside, the rest becomes host\share\Logs, and the result
                    // is \\host\share\Logs.
                    location = prefix + location.Substring(prefix.Length).Replace("\\\\", "\\");
                }

                return location;
            }
        }


        private readonly Encoding _encoding = new UTF8Encoding();
        /// <summary>
        /// SlackSettings is read once here; replacing it on the settings object later has no effect
        /// unless Settings is reassigned.
        /// </summary>
        public LogManager(CoreSettings settings)
        {
            ServiceSettings = settings;
            Settings = settings.SlackSettings;
        }

        public void LogError(Exception ex)
        {
            // ErrorLogInfo.Fill builds the record; PostError then sends it to Slack and to its own
            // file.
            PostError(ErrorLogInfo.Fill(ex));
        }

        public void LogError(string str)
        {
            PostError(ErrorLogInfo.Fill(str));
        }

        public void LogMessage(string str)
        {
            // The Slack post runs before the lock and outside the try, so the HTTP call does not
            // hold Locker. PostMessage swallows its own failures.
            LogMessageToSlack(str);

            // One file per local calendar day. The month is the abbreviated month name in the
            // current culture, so file names differ between cultures.
            string fileName = "Messages.CORE." + DateTime.Now.ToString("yyyy_MMM_dd") + ".log";

            // The prefix holds only the long date form of today, with no time of day.
            string message = "** " + DateTime.Now.ToLongDateString() + "   -   " + str;

            List<string> fileInfo = new List<string>
            {
                message
            };

            // Locker is static, so appends from every LogManager instance in the process to the
            // same daily file do not interleave.
            lock (Locker)
            {
                try
                {
                    if (!Directory.Exists(LogLocation))
                    {
                        Directory.CreateDirectory(LogLocation);
                    }

                    // AppendAllLines creates the file if it is missing and appends the line
                    // followed by a newline.
                    File.AppendAllLines(LogLocation + "\\" + fileName, fileInfo);
                }
                catch
                {
                    // eat
                }
            }
        }

        public void PostError(ErrorLogInfo log)
        {
            // The name includes hours, minutes and seconds, so each error normally gets its own
            // file. Two errors in the same second share one path, and FileCache.DumpToFile decides
            // what happens then.
            string fileName = "ERROR.CORE." + DateTime.Now.ToString("yyyy_MMM_dd HHmmss") + ".log";

            string fullPath = LogLocation + "\\" + fileName;

            // Posted before the file dump and without Locker; the Slack text is log.LogString().
            LogErrorToSlack(log.LogString());

            FileCache.DumpToFile(fullPath, log);

        }

        /// <summary>
        /// Same flow as LogMessage, with the Events file prefix and the PostEvents flag deciding
        /// whether Slack gets the text.
        /// </summary>
        public void LogEvent(string str)
        {
            LogEventToSlack(str);

            string fileName = "Events.CORE." + DateTime.Now.ToString("yyyy_MMM_dd") + ".log";

            string message = "** " + DateTime.Now.ToLongDateString() + "   -   " + str;

            List<string> fileInfo = new List<string>();

            fileInfo.Add(message);

            lock (Locker)
            {
                try
                {

                    if (!Directory.Exists(LogLocation))
                    {
                        Directory.CreateDirectory(LogLocation);
                    }

                    File.AppendAllLines(LogLocation + "\\" + fileName, fileInfo);

                }
                catch
                {
                    // eat
                }
            }

        }

        #region Slack Functions

        public void LogErrorToSlack(Exception exp)
        {
            if (!Settings.Enabled)
                return;

            if (!Settings.PostErrors)
                return;

            // Builds a quote line with the client name as inline code, then a code block holding
            // ERR:, the exception's Message and its StackTrace.
            string message = "> `" + Settings.ClientName + "` \n ```ERR: \n " + exp.Message + " \n\n Stack: " + exp.StackTrace + "```";

            PostMessage(message);
        }

        /// <summary>
        /// Like the event and message variants, it returns silently when Slack or this kind is
        /// switched off; PostMessage checks Enabled again.
        /// </summary>
        public void LogErrorToSlack(string message)
        {
            if (!Settings.Enabled)
                return;

            if (!Settings.PostErrors)
                return;

            message = "> `" + Settings.ClientName + "` \n ```ERR: " + message + "```";

            PostMessage(message);

        }

        public void LogEventToSlack(string message)
        {
            if (!Settings.Enabled)
                return;

            if (!Settings.PostEvents)
                return;

            message = "> `" + Settings.ClientName + "` \n ```EVT: " + message + "```";

            PostMessage(message);

        }

        public void LogMessageToSlack(string message)
        {
            if (!Settings.Enabled)
                return;

            if (!Settings.PostMessages)
                return;

            message = "> `" + Settings.ClientName + "` \n ```MSG: " + message + "```";

            PostMessage(message);

        }

        /// <summary>
        /// Use when ther is an error but no exception to log
        /// use argsPassedIn for anything worth dumping into the log
        /// </summary>
        /// <param name="message"></param>
        public void LogError(string message, Dictionary<string, object> argsPassedIn)
        {
            // If serialization throws, the empty catch keeps the message unchanged and finally
            // still logs it, without the arguments.
            try
            {
                var args = JSON.Serialize(argsPassedIn);

                message = message + "\n\n Arguments: \n " + args;
            }
            catch
            {
            }
            finally
            {
                LogError(message);
            }
        }

        /// <summary>
        /// Ignores the PostMessages flag that LogMessageToSlack checks, but PostMessage still stops
        /// when Slack is disabled or no hook is set. Nothing is written to file.
        /// </summary>
        public void PostNow(string message)
        {

            message = "> `" + Settings.ClientName + "` \n ```MSG: " + message + "```";

            PostMessage(message);
        }

        /// <summary>
        /// Static, so one lock is shared by all instances for the daily message and event appends.
        /// </summary>
        private static Object Locker = new Object();

        #endregion

        #region Slack Post Handlers

        /// <summary>
        /// Takes text that is already formatted. Each post uses the same fixed channel literal,
        /// with the client name as username.
        /// </summary>
        public void PostMessage(string text)
        {
            if (!Settings.Enabled)
                return;

            var payload = new Payload()
            {
                Channel = "Loggin",
                Username = Settings.ClientName,
                Text = text
            };

            PostMessage(payload);
        }


        private void PostMessage(Payload payload)
        {
            // Stops before any serialization or network work when the hook converts to null or an
            // empty string.
            if (string.IsNullOrEmpty(Convert.ToString(Settings.Hook)))
                return;

            try
            {
                // The JSON is sent as the form field payload in a URL-encoded POST.
                var json = FileCache.Serialize(payload);

                using (WebClient client = new WebClient())
                {
                    NameValueCollection data = new NameValueCollection();

                    data["payload"] = json;

                    // ProxySettings.Json is loaded again on every post. If the load returns null,
                    // the client keeps its default proxy.
                    if (Settings.UseProxySettings)
                    {
                        var proxyConfig = FileCache.LoadFromFile<ProxySettings>("ProxySettings.Json");
                        if (proxyConfig != null)
                        {
                            // Without a user name, the proxy bypasses local addresses. With one,
                            // it sends those credentials and does not bypass local addresses.
                            if (string.IsNullOrEmpty(proxyConfig.UserName))
                            {
                                client.Proxy = new WebProxy(proxyConfig.Url, true);
                            }
                            else
                            {
                                client.Proxy = new WebProxy(proxyConfig.Url, false, null, new NetworkCredential(proxyConfig.UserName, proxyConfig.Password));
                            }
                        }
                    }

                    // UploadValues blocks until the hook replies. Any exception, including a
                    // WebException for an HTTP error status, is dropped by the catch below.
                    var response = client.UploadValues(Settings.Hook, "POST", data);

                    string responseText = _encoding.GetString(response);
                }
            }
            catch
            {
                //eat
            }

        }

        /// <summary>
        /// The JsonProperty attributes give the lowercase field names channel, username and text in
        /// Json.NET output.
        /// </summary>
        public class Payload
        {
            [JsonProperty("channel")]
            public string Channel { get; set; }

            [JsonProperty("username")]
            public string Username { get; set; }

            [JsonProperty("text")]
            public string Text { get; set; }
        }
        #endregion
    }
}
