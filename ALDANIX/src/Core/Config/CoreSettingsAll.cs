/*
 * The shape of AppSettings.Json: the core settings plus a name-to-string map of repositories.
 */
using System.Collections.Generic;
using ALDANIX.Business.Settings;

namespace ALDANIX.Core.Config
{
    public class CoreSettingsAll
    {
        public CoreSettings CoreSettings { get; set; }
        public Dictionary<string, string> Repositories { get; set; }
    }
}
