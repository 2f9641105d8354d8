/*
 * Holds the channel, username and text of one Slack message, each mapped to its own JSON key.
 */
using Newtonsoft.Json;

namespace LimsConnect.Slack
{
    public class Payload
    {
        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
