/*
 * Appends timestamped lines to text files in a Logs folder under the application base directory,
 * which the constructor creates if needed. Each entry type has its own file named
 * {type}_{LogFileName}, where the type is Error or Event, so one Logger writes to several files.
 * Appends go through a per-instance lock. DeleteLog and CompleteLog act only on the Event file and
 * ignore any failure.
 */
using System;
using System.IO;
using ALDANIX.Business;

namespace ALDANIX.ZalnoDex
{
    public class Logger
    {
        private enum LogType
        {
            Error,
            Event,
            Info
        }
        object FileStorage;
        string LogFileName { get; set; }

        public string LogPath
        {
            get
            {
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            }
        }

        public string LogFilePath
        {
            get
            {
                return Path.Combine(LogPath, LogFileName);
            }
        }
        object locker = new object();

        public Logger(string logName, bool addDateToFileName = true)
        {
            if (!Directory.Exists(LogPath))
                Directory.CreateDirectory(LogPath);
            // With the date added, the name has the form logName.yyyy - MM - dd.log, with spaces
            // around the hyphens. The date is fixed at construction, so a long-lived instance
            // keeps writing to the same file.
            if (addDateToFileName)
                LogFileName = $"{logName}.{DateTime.Now.ToString("yyyy - MM - dd")}.log";
            else
                LogFileName = $"{logName}.log";
        }

        public void LogError(string str)
        {
            LogIt(str, LogType.Error);
        }

        public void LogEvent(string str)
        {
            LogIt(str, LogType.Event);
        }
        public void LogError(Exception ex)
        {
            LogIt(ex.ToString(), LogType.Error);
        }

        private void LogIt(string logText, LogType logType)
        {
            string logStr = $"[{DateTime.Now.ToString("ddMMMyy HHmm")}] = {logText}{Environment.NewLine}";
            // The lock object belongs to this instance, so two Logger instances for the same name
            // do not serialize against each other.
            lock (locker)
            { 
                File.AppendAllText($@"{LogPath}\{logType}_{LogFileName}", logStr);
            }
        }
        public void SaveObject(object obj, string key)
        {
            // Writes the object to {key}.ErrorGettingbatch in the Logs folder.
            FileCache.DumpToFile(Path.Combine(LogPath, $"{key}.ErrorGettingbatch"), obj);
        }

        public void DeleteLog()
        {
            try
            {
                File.Delete($@"{LogPath}\Event_{LogFileName}");
            }
            catch 
            {

            }
        }
        /// <summary>
        /// For some reason we have too many of these lets move them to their own place.
        /// </summary>
        public void CompleteLog()
        {
            try
            {
                // Renames the Event file to Completed_ plus the same name. If the source is
                // missing or the target already exists, the move throws and the error is silently
                // ignored.
                File.Move($@"{LogPath}\Event_{LogFileName}", $@"{LogPath}\Completed_{LogFileName}");
            }
            catch
            {

            }
        }
    }
}
