/*
 * Logs the arguments it received and rebuilds them into one command line. It finds the install
 * folder of the first uninstall registry entry whose name contains "reminder", then starts
 * ELLARIO.Reminder.exe there with that command line. If no folder is found, Main returns without
 * starting anything.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using System.Text;
using System.Reflection;

namespace ELLARIO.WLCalendarReminder
{
	class Program
	{
		static void Main(string[] args)
		{
			if (args.Length > 0)
				Logger.LogStringParams("Received args:", args);
			else
				Logger.Log("No args to process");

			string argstring = JoinArgs(args);
			Logger.Log("Sending argstring: {0}", argstring);

			// Null covers both the case where no matching entry exists and any exception during
			// the search.
			string main_exe_path = GetMainExePath();
			if (main_exe_path == null)
				return;

			string exe_file = Path.Combine(main_exe_path, "ELLARIO.Reminder.exe");
			Process proc = new Process();
			proc.StartInfo = new ProcessStartInfo(exe_file, argstring);
			proc.Start();
		}

		/// <summary>
		/// Skips any argument that matches this launcher's own path, ignoring case. The rest are
		/// joined with single spaces, and any argument containing a space is wrapped in quotes, so
		/// {"a","b c"} gives a "b c".
		/// </summary>
		private static string JoinArgs(string[] args)
		{
			var sb = new StringBuilder();
			int count = 0;
			var myself = Assembly.GetEntryAssembly().Location;
			foreach (var a in args)
			{
				// do not add ourselves (the launcher)
				if (a.ToLower() == myself.ToLower())
					continue;

				if (count++ > 0)
					sb.Append(" ");

				if (a.Contains(" "))
					sb.AppendFormat("{0}{1}{0}", "\"", a);
				else
					sb.Append(a);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Builds sample arguments: a label, a Unix time 90 seconds ahead in whole seconds, and a
		/// sound path. The assertion checks that those seconds convert back to local time within 3
		/// seconds.
		/// </summary>
		protected static string[] GetDebugArgs()
		{
			var delta = new TimeSpan(0, 0, 1, 30); // 90 seconds from now
			DateTime utc_time = DateTime.Now.ToUniversalTime().AddSeconds(delta.TotalSeconds);
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			var since_epoch = Math.Floor(utc_time.Subtract(epoch).TotalSeconds).ToString();

			DateTime deep_time = epoch.AddSeconds(long.Parse(since_epoch)).ToLocalTime();

			var time = utc_time.ToLocalTime();
			Debug.Assert(time.Subtract(deep_time).TotalSeconds < 3, "Time conversion was not correct");

			return new string[]
			{
				"Test",
				since_epoch,
				"C:\\Windows\\Media\\Windows Notify.wav",
			};
		}

		public static string GetMainExePath()
		{
			return SearchHive(RegistryHive.LocalMachine, "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall");
		}

		public static string SearchHive(RegistryHive hive, string registry_key)
		{
			try
			{
				// Reads the 64-bit registry view of the given hive.
				using (var hive_key = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
				{
					using (var uninstall_key = hive_key.OpenSubKey(registry_key))
					{
						foreach (string skName in uninstall_key.GetSubKeyNames())
						{
							if (skName.ToLower().Contains("cleaner"))
								Console.WriteLine("Found " + skName);
							if (skName.ToLower().Contains("recorder"))
								Console.WriteLine("Found " + skName);
							if (skName.ToLower().Contains("timer"))
								Console.WriteLine("Found " + skName);

							if (skName.ToLower().Contains("reminder"))
							{
								using (RegistryKey skey = uninstall_key.OpenSubKey(skName))
								{
									// The first matching subkey wins, and the result is null if it
									// has no InstallLocation value.
									return (string) skey.GetValue("InstallLocation");
								}
							}
						}
					}
				}
			}
			catch (Exception) { }

			return null;
		}
	}
}
