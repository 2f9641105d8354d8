/*
 * Hosts the sync Processor in a small window. On load it starts processing at once when an
 * "autorun" file sits beside the executable; otherwise it shows the Start button. A
 * FileSystemWatcher on the executable's folder listens for writes, and a write to kill.now stops
 * the Processor and exits, with killTimer as a second exit after 30 seconds. The sync buttons run
 * Processor.DoSyncProcess on the UI thread, and closing the form posts a notice through
 * StatusLogger.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace LimsConnect
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            // Watching starts in the constructor, after InitializeComponent, so killTimer already
            // exists when the first change event arrives.
            StartWatching();
        }
        
        /// <summary>
        /// Monitor the directory for changes.
        /// </summary>
        private void StartWatching()
        {
            try
            {
                FileSystemWatcher watcher = new FileSystemWatcher();
                watcher.Path = Path.GetDirectoryName(Application.ExecutablePath);

                // With only LastWrite in the filter, Changed is raised when a file's last-write
                // time changes, so kill.now has to be written to in order to be seen.
                watcher.NotifyFilter = NotifyFilters.LastWrite;
                watcher.Filter = "*.*";
                watcher.Changed += new FileSystemEventHandler(OnChanged);
                watcher.SynchronizingObject = this;

                // Begin watching.
                watcher.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                // Setup failures are logged and the form still opens, just without the kill.now
                // watch.
                LogManager.LogError(ex.ToString());
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            try {
                FileVersionInfo versionData = FileVersionInfo.GetVersionInfo( Assembly.GetExecutingAssembly().Location );
                this.Text = string.Format( "LimsConnect v{0}", versionData.FileVersion );

                // Only the presence of the autorun file is checked, not its contents. Calling
                // button1_Click with null arguments starts processing just as a click would, and
                // button1 stays hidden.
                if (File.Exists(Path.GetDirectoryName(Application.ExecutablePath) + "\\autorun"))
                {
                    this.button1_Click( null, null );
                }
                else
                {
                    button1.Visible = true;
                } 
            } catch (Exception ex) {
                LogManager.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Null until button1_Click runs. button2_Click and button3_Click use it directly, while
        /// OnChanged uses ?. because kill.now can arrive before it exists.
        /// </summary>
        private Processor _processor;
        private void button1_Click(object sender, EventArgs e)
        {
            try {
                // Buttons are disabled first so Start cannot be pressed twice. If creating or
                // starting the Processor throws, the error is logged and the buttons stay
                // disabled.
                EnableDisableAllButtons(false);

                FileVersionInfo versionData = FileVersionInfo.GetVersionInfo( Assembly.GetExecutingAssembly().Location );
                this.label1.Text = string.Format( "LimsConnect v{0} Running...", versionData.FileVersion );
                this.label2.Text = string.Format( "Running from {0}", AppDomain.CurrentDomain.BaseDirectory );
                _processor = new Processor();
                _processor.Start();
            } catch (Exception ex) {
                LogManager.LogError(ex.ToString());
            }
        }

        private void EnableDisableAllButtons(bool isEnabled)
        {
            // Covers button1 to button4; button5 is left as it is.
            button2.Enabled = isEnabled;
            button3.Enabled = isEnabled;
            button1.Enabled = isEnabled;
            button4.Enabled = isEnabled;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // The only difference from button3_Click is this marker file, written with fixed text
            // when absent and not removed here. The same DoSyncProcess call follows.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.DoFullSynchronization.json");

            if (!File.Exists(path))
            {
                File.WriteAllText(path, "Do Full Now!");
            }

            EnableDisableAllButtons(false);

            // Runs synchronously on the UI thread; the buttons are enabled again only when
            // DoSyncProcess returns normally.
            _processor.DoSyncProcess();

            EnableDisableAllButtons(true);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            EnableDisableAllButtons(false);

            _processor.DoSyncProcess();
            
            EnableDisableAllButtons(true);
        }

        private void button4_Click(object sender, EventArgs e)
        {
            MessageBox.Show("This was Commented out!  Please check the code for details.");
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            // The name check ignores case. The handler is marshalled to the UI thread through
            // the watcher's synchronizing object.
            if (e.Name.ToLower() == "kill.now")
            {
                try
                {
                    // The timer is armed before Stop, so killTimer_Tick calls Application.Exit
                    // again 30 seconds later if the message loop is still running. The finally
                    // runs Exit even when Stop throws.
                    killTimer.Interval = 30000;
                    killTimer.Enabled = true;
                    _processor?.Stop();
                }
                finally
                {
                    Application.Exit();
                }
            }
        }

        private void button5_Click(object sender, EventArgs e)
        {
            var paths = new List<string>();
            paths.Add( @"C:\quaroMex Consulting\ALDANIX.Data.aims.tn\Reporting" );
            paths.Add( @"C:\quaroMex Consulting\ALDANIX.Data.aims.tx\Reporting" );
            paths.Add( @"C:\quaroMex Consulting\ALDANIX.Data.aims.md\Reporting" );
            paths.Add( @"C:\quaroMex Consulting\ALDANIX.Data.aims.wa\Reporting" );
            paths.Add( @"C:\quaroMex Consulting\ALDANIX.Data.aims.wi\Reporting" );

            foreach (var path in paths)
            {
                // Only top-level files are listed, so files already moved into subfolders are not
                // visited again. A missing folder throws, and nothing here catches it.
                var files = Directory.GetFiles(path);
                foreach (var file in files)
                {
                    var fileName = Path.GetFileName(file);
                    // The folder name is the part of the file name before the first '-'. For
                    // example "A100-2.pdf" moves to Reporting\A100\A100-2.pdf, and a name with no
                    // '-' uses its whole base name.
                    var split = Path.GetFileNameWithoutExtension(file).Split('-');

                    var fileDir = split[0];

                    var dir = Path.Combine(path, fileDir);

                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    // File.Move throws if the target file already exists, which ends the run at
                    // that file.
                    File.Move(file, Path.Combine(dir, fileName));
                }
            }
        }

        private void killTimer_Tick(object sender, EventArgs e)
        {
            // Only runs after OnChanged has enabled the timer.
            Application.Exit();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs each time the form closes, whether from the user or from Application.Exit.
            StatusLogger.AddToSlack("LimsConnect Has Exited!!!!");
        }
    }
}
