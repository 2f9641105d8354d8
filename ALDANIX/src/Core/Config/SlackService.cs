using System.Collections.Specialized;
using System.Net;
using ALDANIX.Business;
using ALDANIX.Business.Settings;

namespace ALDANIX.Core.Config
{
    /// <summary>
    /// Posts a message to the Slack hook of the settings; with no settings, no hook or Enabled off
    /// it does nothing.
    /// </summary>
    public class SlackService
    {
        private SlackSettings Settings { get; set; }

        public SlackService(SlackSettings settings)
        {
            Settings = settings;
        }

        public void PostMessage(string text, string channel)
        {
            if (Settings == null || Settings.Hook == null || !Settings.Enabled)
                return;

            var payload = new LogManager.Payload() { Channel = channel, Username = Settings.ClientName, Text = text };

            // Sent as a form field named "payload" holding the JSON, as the hook expects.
            using (WebClient client = new WebClient())
            {
                NameValueCollection data = new NameValueCollection();
                data["payload"] = FileCache.Serialize(payload);
                client.UploadValues(Settings.Hook, "POST", data);
            }
        }
    }
}
