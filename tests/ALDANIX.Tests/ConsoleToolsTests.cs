/*
 * Tests two console programs by calling their Main methods directly. One rewrites the apiRoot
 * assignment in a JavaScript file passed with -c and -f. The other starts the script path it is
 * given; its Main is reached by reflection because it is not public.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace ALDANIX.Tests
{
    public class ConsoleToolsTests
    {
        /// <summary>
        /// Each call makes a new folder under the system temp path, named with a dash-free GUID, so
        /// tests never share files; the folders are not removed afterwards.
        /// </summary>
        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "aldanix-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void WebsiteConfig_RewritesApiRootAndKeepsTheRest()
        {
            string file = Path.Combine(TempDir(), "config.js");
            File.WriteAllText(file, "var x = 1;\nwindow.apiRoot=\"http://old.host/api\";\nvar y = 2;\n");

            ALDANIX.Website.Config.Program.Main(new[] { "-c", "http://127.0.0.1:5100", "-f", file });

            Assert.Equal("var x = 1;\nwindow.apiRoot=\"http://127.0.0.1:5100\";\nvar y = 2;\n", File.ReadAllText(file));
        }

        [Fact]
        public void WebsiteConfig_FileWithoutMarkerStaysUnchanged()
        {
            string file = Path.Combine(TempDir(), "config.js");
            File.WriteAllText(file, "var root = \"http://old.host\";\n");

            ALDANIX.Website.Config.Program.Main(new[] { "-c", "http://127.0.0.1:5100", "-f", file });

            Assert.Equal("var root = \"http://old.host\";\n", File.ReadAllText(file));
        }

        [Fact]
        public void AppLoader_RunsTheScriptItIsGiven()
        {
            string dir = TempDir();
            string script = Path.Combine(dir, "run.sh");
            string output = Path.Combine(dir, "ran.txt");
            File.WriteAllText(script, "#!/bin/sh\necho loaded > '" + output + "'\n");
            // The script is written without the execute bit, so chmod must finish before the
            // loader starts it; this needs a Unix host with sh.
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();

            Type program = Assembly.Load("ALDANIX.App.Loader").GetType("ALDANIX.App.Loader.Program");
            program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new[] { script } });

            // The script may still be running when Main returns, so the test polls up to 100 times
            // at 100 ms, about ten seconds, for the output file.
            for (int i = 0; i < 100 && !File.Exists(output); i++)
                Thread.Sleep(100);
            Assert.Equal("loaded", File.ReadAllText(output).Trim());
        }
    }
}
