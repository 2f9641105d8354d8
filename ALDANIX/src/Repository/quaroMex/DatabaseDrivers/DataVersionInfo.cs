/*
 * Holds version metadata and implements ILogger by appending timestamped lines to its in-memory
 * Log list. Every logging method ends in the private LogIt, which prefixes each line with one
 * [ddMMMyy HH:mm:ss] stamp followed by tab, space, tab. LogError wraps the message in asterisk
 * banner lines, so one error adds five entries.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ALDANIX.Business;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using ALDANIX.Business.Interfaces;


namespace ALDANIX.Repository.quaroMex.DatabaseDrivers
{
	public class DataVersionInfo: ILogger
	{

		public string CoreVersion { get; set; }

		public DateTime Stamp { get; set; }

		public string Hash { get; set; }

		public string Json { get; set; }



		public void LogError(string message)
		{
			var msgs = new List<string>
			{
				"****************************************************",
				"****ERROR*************ERROR****************ERROR****",
				"****************************************************",
				message,
				"****************************************************"
			};

			LogIt(msgs);

		}
		public void LogError(Exception ex)
		{
			LogError(ex.ToString());
		}
		public void LogEvent(string message)
		{
			var msgs = new List<string>
			{
				message
			};
			LogIt(msgs);
		}

		private void LogIt(List<string> messages)
		{
			string logdate = String.Format("[{0}]\t \t", DateTime.Now.ToString("ddMMMyy HH:mm:ss"));

			foreach (string m in messages)
			{
				Log.Add(string.Format("{0}{1}", logdate, m));
			}

		}

		public void LogMessage(string message)
		{
			LogEvent(message);
		}

		/// <summary>
		/// Appends the arguments serialized as JSON. If serialization throws the arguments are
		/// dropped, and the finally block logs the message in either case.
		/// </summary>
		public void LogError(string message, Dictionary<string, object> argsPassedIn)
		{
			try
			{
				var args = JSON.Serialize(argsPassedIn);
				message += string.Format("\n\n Arguments: \n {0}", args);
			}
			catch { } // if we have an issue with serialization just throw out the detail
			finally
			{
				LogError(message);
			}
		}

		public List<string> PropertyNames { get; set; } = new List<string>();

		public List<string> Log { get; set; } = new List<string>();
        
    }
}
