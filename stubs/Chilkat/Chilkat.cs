// Stand-in for Chilkat's Ssh, SFtp, SFtpDir and SFtpFile (a commercial library that no registry serves),
// with only the members the ZALRIRIX plug-in calls. The work is handed to SSH.NET (Renci.SshNet).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Renci.SshNet;

namespace Chilkat
{
    public class Ssh
    {
        // No unlock code is known to this stand-in; the plug-in ignores the answer.
        public bool UnlockComponent(string unlockCode) => false;
    }

    public class SFtpFile
    {
        public string Filename { get; set; }
    }

    public class SFtpDir
    {
        private readonly List<SFtpFile> entries;
        internal SFtpDir(List<SFtpFile> entries) { this.entries = entries; }
        public int NumFilesAndDirs => entries.Count;
        public SFtpFile GetFileObject(int index) => entries[index];
    }

    public class SFtp : IDisposable
    {
        private string host;
        private int port;
        private SftpClient client;
        private readonly Dictionary<string, string> handles = new Dictionary<string, string>();

        public int ConnectTimeoutMs { get; set; } = 30000;
        public int IdleTimeoutMs { get; set; } = 0;
        public bool LastMethodSuccess { get; private set; }
        public string LastErrorText { get; private set; } = "";

        // Checks that the server answers on the port; the SSH session itself starts at AuthenticatePw,
        // because SSH.NET connects and logs in in one step.
        public bool Connect(string hostname, int port) => Run(() =>
        {
            using (var tcp = new TcpClient())
            {
                if (!tcp.ConnectAsync(hostname, port).Wait(ConnectTimeoutMs)) throw new TimeoutException(string.Format("Connecting to {0}:{1} timed out", hostname, port));
            }
            host = hostname;
            this.port = port;
        });

        public bool AuthenticatePw(string login, string password) => Run(() =>
        {
            if (host == null) throw new InvalidOperationException("Not connected");
            var info = new PasswordConnectionInfo(host, port, login, password) { Timeout = TimeSpan.FromMilliseconds(ConnectTimeoutMs) };
            client = new SftpClient(info);
            if (IdleTimeoutMs > 0) client.OperationTimeout = TimeSpan.FromMilliseconds(IdleTimeoutMs);
            client.Connect();
        });

        /// <summary>
        /// Chilkat starts the SFTP subsystem here. This stub only checks that AuthenticatePw left a
        /// connected SftpClient, since its Connect already opened SFTP.
        /// </summary>
        public bool InitializeSftp() => Run(() =>
        {
            if (client == null || !client.IsConnected) throw new InvalidOperationException("Not authenticated");
        });

        /// <summary>
        /// No remote directory is opened here, unlike Chilkat: the handle is only a local key for
        /// the path.
        /// </summary>
        public string OpenDir(string path)
        {
            string handle = null;
            Run(() =>
            {
                if (!client.GetAttributes(path).IsDirectory) throw new IOException(string.Format("{0} is not a directory", path));
                handle = Guid.NewGuid().ToString("N");
                handles[handle] = path;
            });
            return handle;
        }

        public SFtpDir ReadDir(string handle)
        {
            SFtpDir dir = null;
            Run(() => dir = new SFtpDir(client.ListDirectory(handles[handle])
                .Where(f => f.Name != "." && f.Name != "..")
                .Select(f => new SFtpFile { Filename = f.Name }).ToList()));
            return dir;
        }

        public bool DownloadFileByName(string remoteFilePath, string localFilePath) => Run(() =>
        {
            using (var local = File.Create(localFilePath)) client.DownloadFile(remoteFilePath, local);
        });

        public bool RemoveFile(string filePath) => Run(() => client.DeleteFile(filePath));

        public bool CloseHandle(string handle) => Run(() =>
        {
            if (handle == null || !handles.Remove(handle)) throw new ArgumentException("Unknown handle");
        });

        public void Dispose()
        {
            client?.Dispose();
            client = null;
        }

        private bool Run(Action work)
        {
            try
            {
                work();
                LastErrorText = "";
                LastMethodSuccess = true;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.GetBaseException().Message;
                LastMethodSuccess = false;
            }
            return LastMethodSuccess;
        }
    }
}
