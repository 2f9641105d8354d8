/*
 * Launches each command-line argument as its own process, in order, without waiting.
 */
using System.Diagnostics;

namespace ALDANIX.App.Loader
{
    class Program
    {
        static void Main(string[] args)
        {
            foreach (var arg in args)
            {
                // A failing start throws unhandled here, so any later arguments are skipped.
                Process.Start(arg);
            }
        }
    }
}
