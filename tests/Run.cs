using System;
using System.Diagnostics;
using System.IO;

namespace ELLARIO.Tests
{
	/// <summary>
	/// Starts a built program under Mono as a user would, with its own registry folder (Mono
	/// emulates the registry) and HOME, and waits for it.
	/// </summary>
	static class Run
	{
		public static readonly string BinPath = Path.GetDirectoryName(typeof(Run).Assembly.Location);

		/// <summary>
		/// The emulated machine registry that this test process and the programs it starts share
		/// (tests/run sets it before the runtime reads it).
		/// </summary>
		public static readonly string RegistryPath = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");

		public static System.Diagnostics.Process Start(string exe, string arguments, string home = null, string folder = null)
		{
			var si = new ProcessStartInfo("mono", "\"" + Path.Combine(BinPath, exe) + "\" " + arguments)
			{
				UseShellExecute = false,
				WorkingDirectory = folder ?? BinPath,
			};
			si.EnvironmentVariables["MONO_REGISTRY_PATH"] = RegistryPath;
			if (home != null) si.EnvironmentVariables["HOME"] = home;
			return System.Diagnostics.Process.Start(si);
		}

		public static string NewFolder()
		{
			var path = Path.Combine(Path.GetTempPath(), "ellario-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>
		/// Runs the program to its end; a message window it shows with the given title is answered
		/// with Enter.
		/// </summary>
		public static int Program(string exe, string arguments, string home = null, string dialogTitle = null, int timeoutMs = 60000)
		{
			using (var p = Start(exe, arguments, home))
			{
				var watch = Stopwatch.StartNew();
				while (!p.WaitForExit(1500))
				{
					if (watch.ElapsedMilliseconds > timeoutMs) { p.Kill(); throw new TimeoutException(exe + " did not end"); }
					if (dialogTitle != null)
						System.Diagnostics.Process.Start(new ProcessStartInfo("xdotool", "search --name \"^" + dialogTitle.Replace(".", "\\.") + "$\" key --window %@ Return") { UseShellExecute = false, RedirectStandardError = true })?.WaitForExit();
				}
				return p.ExitCode;
			}
		}
	}
}
