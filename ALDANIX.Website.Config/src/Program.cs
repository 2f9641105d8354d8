/*
 * Rewrites the API root URL inside a JavaScript config file from the command line. Main reads an
 * endpoint (-c) and an optional file name (-f, defaulting to config.js), and calls ParseAndModify
 * only when an endpoint is given, otherwise printing help. ParseAndModify finds an apiRoot
 * assignment, replaces the quoted value after it and writes the whole file back.
 */
using System;

using Microsoft.Extensions.CommandLineUtils;

namespace ALDANIX.Website.Config
{
    public class Program
    {
        public static void Main(string[] args)
        {            
            Console.WriteLine("Dynamic ALDANIX.Website Configuration Utility");
            Console.WriteLine($"(c)2007-{DateTime.Now.Year} Northwind Labs Ltd.");

            // parse the command line
            CommandLineApplication commandLineApplication = new CommandLineApplication(throwOnUnexpectedArg: false);
            CommandOption coreLocation = commandLineApplication.Option("-$|-c |--coreLocation <coreLocation>", "The url endpoint of the ALDANIX.Core", CommandOptionType.SingleValue);
            CommandOption fileName = commandLineApplication.Option("-$|-f |--fileName <fileName>", "The file to modify (config.js default)", CommandOptionType.SingleValue);

            commandLineApplication.HelpOption("-? | -h | --help");
            // The handler returns 0 whether or not the file was changed, so the exit code does not
            // reflect failure.
            commandLineApplication.OnExecute(() =>
            {
                string fn = "config.js";
                if (fileName.HasValue())
                {
                    fn = fileName.Value();
                }
                if (coreLocation.HasValue())
                {
                    ParseAndModify(coreLocation.Value(), fn);
                }
                else
                {
                    commandLineApplication.ShowHelp();
                }
                return 0;
            });
            commandLineApplication.Execute(args);
        }

        /// <summary>
        /// Returns true only when the file exists and one of the assignment patterns is found and
        /// rewritten.
        /// </summary>
        static bool ParseAndModify(string coreLocation, string filename)
        {
            bool success = false;

            Console.WriteLine($"Looking for {filename}...");
            if (System.IO.File.Exists(filename))
            {
                Console.WriteLine($"Found {filename} - modifying ALDANIX.Core endpoint...");
                string contents = System.IO.File.ReadAllText(filename);
                // Three spellings are tried in this order; the first pattern found wins, and only
                // its first occurrence is replaced.
                string replacement = ".apiRoot=\"";
                int pos = contents.IndexOf(replacement, System.StringComparison.Ordinal);
                if (pos == -1)
                {
                    replacement = "apiRoot = \"";
                    pos = contents.IndexOf(replacement, System.StringComparison.Ordinal);
                }
                if (pos == -1)
                {
                    replacement = "window.apiRoot=\"";
                    pos = contents.IndexOf(replacement, System.StringComparison.Ordinal);
                }
                if (pos == -1)
                {
                    Console.WriteLine("Configuration sequence not found.  Halting.");
                    return false;
                }

                string newContent = contents;
                if (pos >= 0)
                {
                    // The kept prefix ends just after the opening quote, so only the old value
                    // between the quotes is dropped.
                    newContent = contents.Substring(0, pos + replacement.Length);
                    string sub = contents.Substring(pos + replacement.Length, contents.Length - pos - replacement.Length);       // the end of the string
                    int closePos = sub.IndexOf("\"", System.StringComparison.Ordinal);
                    newContent = newContent + coreLocation + sub.Substring(closePos, sub.Length - closePos);
                }

                // write out the results
                System.IO.File.WriteAllText(filename, newContent);

                success = true;
            }
            else
            {
                Console.WriteLine($"{filename} not found.  Halting.");
            }

            return success;
        }
    }
}
