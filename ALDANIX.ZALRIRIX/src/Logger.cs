/*
 * Appends timestamped lines to text files in a Logs folder under the application base directory,
 * one file per log type and name. Nothing is written unless ActivateLogger is true.
 */
using System;
using System.IO;

namespace ALDANIX.ZALRIRIX
{
    public class Logger
    {
        enum LogType { Error, Event, Info }
        #region Variables and Properties
        private string LogFileName { get; set; }
        public string LogPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
        public string LogFilePath => Path.Combine(LogPath, LogFileName);

        private object locker = new object();
        public bool ActivateLogger { get; set; }
        #endregion
        #region Constructor
        public Logger(string logName, bool addDateToFileName = true, bool activateLogger = false)
        {
            if (!Directory.Exists(LogPath)) Directory.CreateDirectory(LogPath);
            // With the date added, the name changes each day, and the pattern keeps the spaces
            // around the dashes.
            if (addDateToFileName) LogFileName = string.Format("{0}.{1}.log", logName, DateTime.Now.ToString("yyyy - MM - dd"));
            else LogFileName = logName + ".log";
            ActivateLogger = activateLogger;
        }
        #endregion

        #region Methods
        public void LogError(string str) => LogIt(str, LogType.Error);
        public void LogEvent(string str) => LogIt(str, LogType.Event);
        public void LogError(Exception ex) => LogIt(ex.ToString(), LogType.Error);

        private void LogIt(string logText, LogType logType)
        {
            if (!ActivateLogger) return;
            // Timestamps go down to the minute only, so lines written in the same minute share a
            // stamp.
            var str = string.Format("[{0}] = {1}{2}", DateTime.Now.ToString("ddMMMyy HHmm"), logText, Environment.NewLine);
            // The lock belongs to this instance, so it only orders writes made through the same
            // Logger.
            lock (locker)
            {
                // The log type prefixes the file name, so errors and events land in separate
                // files, such as Error_ and Event_ files.
                File.AppendAllText(string.Format(@"{0}\{1}_{2}", LogPath, logType, LogFileName), str);
            }
        }
        #endregion
    }
}
