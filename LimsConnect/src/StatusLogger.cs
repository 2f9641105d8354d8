/*
 * Writes a run's status log as timestamped lines to a file under LogManager.LogPath and can mirror
 * messages to Slack. The constructor or StartNew fixes the working file name, and LogEvent and
 * LogError append to that file. LogError also marks the run as failed. FinishLog then prunes
 * earlier result files, appends an end line, copies the working file to a result name chosen by
 * HasError, and deletes the working file. Slack settings are read from a JSON file beside the
 * executable and cached for all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ALDANIX.Business;
using ALDANIX.Business.Settings;

namespace LimsConnect
{
    public class StatusLogger
    {
        /// <summary>
        /// Static cache, shared by every instance, filled on first access through Settings.
        /// </summary>
        private static SyncSettings _settings; 

        private string StatusFileLocation
        {
            get { return Path.Combine(LogManager.LogPath, StatusFileName); }
        }

        private string StatusFileName
        {
            get;
            set;
        }

        private static string settingsPath
        {
            get
            {
                return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LimsConnect.Settings.Json");
            }
        }

        private static SyncSettings Settings
        {
            get
            {
                // If the load yields null, the cache stays empty and the next access tries to load
                // again.
                if (_settings == null)
                {
                    _settings = ALDANIX.Business.FileCache.LoadFromFile<ALDANIX.Business.Settings.SyncSettings>(settingsPath);
                }
                return _settings;
            }
        }

        private static string ChannelName
        {
            get
            {
                return Settings.SlackChannelName;
            }
        }

        /// <summary>
        /// Switches to a fixed working file name and clears HasError, so the next FinishLog names
        /// its result by this run's errors only.
        /// </summary>
        public void StartNew()
        {
            this.StatusFileName = "ProcessingNOW.log";
            HasError = false;
        }

        public StatusLogger(string fileName, string clientName = "unknown")
        {
            StatusFileName = fileName;
        }

        /// <summary>
        /// Set by LogError and read by FinishLog to choose between the Success and ERROR result
        /// names.
        /// </summary>
        public Boolean HasError { get; set; }

        public void LogEvent(string message, bool reportToSlack = false)
        {
            string logMessage = string.Format(
                "{0}  -  {1}"
                , System.DateTime.Now.ToString("HH:mm:ss.fff")
                , message);
            // AppendAllLines creates the file when it is missing, so the first entry of a run
            // starts the log.
            System.IO.File.AppendAllLines(this.StatusFileLocation, new List<string>() { logMessage });

            if (reportToSlack)
            {
                AddToSlack(message);
            }
        }

        /// <summary>
        /// Unlike LogEvent, errors go to Slack unless the caller opts out.
        /// </summary>
        public void LogError(string message, bool reportToSlack = true)
        {
            List<string> items = new List<string>();
            items.Add("********************ERROR***************************");
            items.Add(string.Format("{0}  -  {1}"
                , DateTime.Now.ToString("HH:mm:ss.fff")
                , message));
            items.Add("****************************************************");
            // Stays true until StartNew resets it, so one error makes the whole run's result an
            // ERROR file.
            HasError = true;
            System.IO.File.AppendAllLines(this.StatusFileLocation, items);

            if (reportToSlack)
            {
                AddToSlack(message);
            }
        }

        /// <summary>
        /// Any exception, including a failure to load settings or to reach the hook, is caught here
        /// so Slack problems never reach the logging caller.
        /// </summary>
        public static void AddToSlack(string postMessage)
        {
            try
            {
                if (!Settings.SlackPostable)
                {
                    return;
                }
                LimsConnect.Slack.SlackClient client = new Slack.SlackClient(Settings.SlackHook);
                string name = Settings.CoreLocation;
                // The header shows SlackUserName when it is set and otherwise falls back to
                // CoreLocation.
                if (!string.IsNullOrEmpty(Settings.SlackUserName))
                {
                    name = Settings.SlackUserName;
                }

                // Example: name Lab1 and message Sync done give a quoted line with Lab1 as inline
                // code, followed by Sync done in a code block.
                string message = string.Format("> `{0}` \n ```{1}```"
                    , name
                    , postMessage);
                // SlackUserName is passed unchanged as the username even when it is empty.
                client.PostMessage(message, Settings.SlackUserName, Settings.SlackChannelName);
            }
            catch(Exception) 
            { 
                /*nothing we can do if this fails*/
            }
        }

        public void FinishLog()
        {
            // Earlier result files are removed before this run's result is written.
            this.CleanUpLogs();
            string name = System.DateTime.Now.ToShortDateString().Replace("/", "_").Replace(":", "-");
            name = string.Format("{0} ({1})", name, System.DateTime.Now.ToShortTimeString().Replace(" / ", "_").Replace(":", " - "));
            string outputName = "SyncService.CurrentLog";
            // An error result carries a ddMMMyy HHmm stamp and ends in .ERROR.txt, so each error
            // run gets its own name, while every success reuses SyncService.CurrentLog.Success.
            if (this.HasError)
            {
                outputName = string.Format("{0}.{1}.ERROR.txt", outputName, System.DateTime.Now.ToString("ddMMMyy HHmm"));
            }
            else
            {
                outputName = string.Format("{0}.Success", outputName);
            }

            string logMessage = string.Format(
                "{0}  -  Process Ended...."
                , DateTime.Now.ToString("HH:mm:ss.fff"));
            System.IO.File.AppendAllLines(this.StatusFileLocation, new List<string>() { logMessage });

            string outputFile = System.IO.Path.Combine(LogManager.LogPath, outputName);
            // An existing result file is deleted. If it is locked, counter prefixes are tried in
            // turn, (1) - name, then (2) - name, until a name that does not exist is found.
            if (File.Exists(outputFile))
            {
                try
                {
                    File.Delete(outputFile);
                }
                catch
                { //file is in use, prefix a counter
                    int i = 1;
                    while (File.Exists(outputFile))
                    {
                        string newName = string.Format("({0}) - {1}", i, outputName);
                        outputFile = Path.Combine(LogManager.LogPath, newName);
                        i++;
                    }
                }
            }
            // File.Copy does not overwrite, so it relies on the step above to leave outputFile
            // free.
            File.Copy(this.StatusFileLocation, outputFile);

            try
            {
                // A failed delete is ignored; a later run using the same file name would then
                // append to the old content.
                File.Delete(this.StatusFileLocation);
            }
            catch
            {
            }
        }

        private void CleanUpLogs()
        {
            // Result files of both kinds are deleted, and a file in use is simply skipped.
            foreach (string file in System.IO.Directory.GetFiles(LogManager.LogPath, "*.Success"))
            {
                try
                {
                    File.Delete(file);
                }
                catch
                { //this will fail if the file is in use
                }
            }

            foreach (string file in System.IO.Directory.GetFiles(LogManager.LogPath, "*.ERROR"))
            {
                try
                {
                    File.Delete(file);
                }
                catch
                { //this will fail if the file is in use
                }
            }
        }
    }
}
