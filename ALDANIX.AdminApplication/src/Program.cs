using System;
using System.IO;
using System.Windows.Forms;
using ALDANIX.Business.Settings;
using Newtonsoft.Json;

namespace ALDANIX.AdminApplication
{
    internal static class Program
    {
        /// <summary>
        /// Reads the core's address and user from ALDANIX.AdminApplication.Settings.Json beside the
        /// program, logs in and opens the main window.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            // A failing action (an unreachable core, a missing program) is reported and the window stays.
            Application.ThreadException += (s, e) => MessageBox.Show(e.Exception.Message, "ALDANIX Admin");
            try
            {
                var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ALDANIX.AdminApplication.Settings.Json");
                ALDANIXService.Settings = JsonConvert.DeserializeObject<SyncSettings>(File.ReadAllText(file));
                ALDANIXService.Login();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "ALDANIX Admin");
                return;
            }
            Application.Run(new MainForm());
        }
    }
}
