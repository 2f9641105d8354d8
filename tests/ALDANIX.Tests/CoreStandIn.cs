// Stands in for the ALDANIX core server (ALDANIX.Core), which the code base does not hold:
// a test fixture that runs stubs/CoreServer in process on a free 127.0.0.1 port over a fresh data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json;

namespace ALDANIX.Tests
{
    /// <summary>
    /// new CoreStandIn() or new CoreStandIn(new Dictionary&lt;string, object&gt; { ["Sample"] = new[] { new { Key = "S1", Name = "x" } } })
    /// (values are JSON array text or objects to serialise), or new CoreStandIn(folder =&gt; File.WriteAllText(...)).
    /// Log in as User/Password at Url; the data folder holds &lt;Repo&gt;.json, journals.json, runners.json, outbox.json, outside.log.
    /// </summary>
    public sealed class CoreStandIn : IDisposable
    {
        readonly CoreServer.Server server;

        public string Url { get; }
        public string DataFolder { get; }
        public string User => "sync";
        public string Password => "sync-pass";

        public CoreStandIn() : this((Action<string>)null) { }

        public CoreStandIn(IDictionary<string, object> repositories) : this(folder =>
        {
            foreach (var kv in repositories)
                File.WriteAllText(Path.Combine(folder, kv.Key + ".json"), kv.Value as string ?? JsonConvert.SerializeObject(kv.Value));
        }) { }

        public CoreStandIn(Action<string> seed)
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "corestandin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            var users = Path.Combine(DataFolder, "users.json");
            File.WriteAllText(users, JsonConvert.SerializeObject(new[] { new { UserName = User, Password } }));
            seed?.Invoke(DataFolder);

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Url = $"http://127.0.0.1:{port}";
            server = new CoreServer.Server(Url + "/", DataFolder, users);
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
            try { Directory.Delete(DataFolder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
