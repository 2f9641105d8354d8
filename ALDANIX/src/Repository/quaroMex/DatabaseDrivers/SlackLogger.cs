using System;
using System.Collections.Generic;
using ALDANIX.Business;
using ALDANIX.Business.Interfaces;
using ALDANIX.Business.Settings;
using ALDANIX.Core.Config;

namespace ALDANIX.Repository.quaroMex.DatabaseDrivers
{
    /// <summary>
    /// Logger that sends each line to the Slack hook of the settings; a failed post is ignored so
    /// logging never stops the work.
    /// </summary>
    public class SlackLogger : ILogger
    {
        private SlackService Slack { get; set; }

        public SlackLogger(SlackSettings settings)
        {
            Slack = new SlackService(settings);
        }

        public void LogError(string message) => Post($"ERR: {message}");

        public void LogError(Exception ex) => LogError(ex.ToString());

        public void LogEvent(string message) => Post($"EVT: {message}");

        public void LogMessage(string message) => Post($"MSG: {message}");

        public void LogError(string message, Dictionary<string, object> argsPassedIn)
        {
            LogError($"{message}\n\n Arguments: \n {JSON.Serialize(argsPassedIn)}");
        }

        private void Post(string message)
        {
            try
            {
                Slack.PostMessage(message, "");
            }
            catch
            {
                //ignore the error in case we're offline
            }
        }
    }
}
