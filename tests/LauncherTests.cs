/*
 * Runs the WLCalendarReminder launcher end to end against a small program compiled at run time as
 * ELLARIO.Reminder.exe, which writes the arguments it gets into args.txt. The program's folder is
 * written as InstallLocation under the 64-bit machine Uninstall key, which the launcher reads from
 * the emulated registry it shares with this process. The test waits for args.txt, checks the
 * arguments and the launcher's log, and then repeats the launch from a copy whose log path is a
 * folder.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Threading;
using Microsoft.CSharp;
using Microsoft.Win32;
using Xunit;

namespace ELLARIO.Tests
{
	public class LauncherTests
	{
		/// <summary>
		/// A stand-in ELLARIO.Reminder.exe that writes the arguments it was given, one a line,
		/// into args.txt beside itself.
		/// </summary>
		static string MakeRecordingReminder()
		{
			var folder = Run.NewFolder();
			var options = new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(folder, "ELLARIO.Reminder.exe") };
			var result = new CSharpCodeProvider().CompileAssemblyFromSource(options,
				"class P { static void Main(string[] a) { System.IO.File.WriteAllLines(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, \"args.txt\"), a); } }");
			// A compile error would leave no executable, and the launcher would then have nothing
			// to start.
			Assert.False(result.Errors.HasErrors);
			return folder;
		}

		[Fact]
		public void StartsTheReminderFoundInTheRegistryWithTheArguments()
		{
			var install = MakeRecordingReminder();
			using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
				.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\ELLARIO Reminder"))
			{
				key.SetValue("InstallLocation", install);
				key.Flush();
			}

			var launcher = Path.Combine(Run.BinPath, "WLCalendarReminder.exe");
			// Four arguments go in, but only the title, time and sound are expected in args.txt.
			Assert.Equal(0, Run.Program("WLCalendarReminder.exe", "\"My Meeting\" 1800000000 \"C:\\Windows\\Media\\Windows Notify.wav\" \"" + launcher + "\""));

			var recorded = Path.Combine(install, "args.txt");
			// Polls for up to 600 × 100 ms, about a minute, because the launcher may return before
			// the program it started has written the file.
			for (int i = 0; i < 600 && !File.Exists(recorded); i++) Thread.Sleep(100);
			// The file can exist before its lines are all written.
			Thread.Sleep(200);
			Assert.Equal(new[] { "My Meeting", "1800000000", @"C:\Windows\Media\Windows Notify.wav" }, File.ReadAllLines(recorded));
			Assert.Contains("My Meeting", File.ReadAllText(Path.Combine(Run.BinPath, "WLCalendarReminder.log")));

			// A log that cannot be written (here a folder stands in its place) still starts it.
			var unwritable = Run.NewFolder();
			File.Copy(launcher, Path.Combine(unwritable, "WLCalendarReminder.exe"));
			Directory.CreateDirectory(Path.Combine(unwritable, "WLCalendarReminder.log"));
			// Deleting the file keeps the second wait from seeing the first run's output.
			File.Delete(recorded);
			Assert.Equal(0, Run.Program(Path.Combine(unwritable, "WLCalendarReminder.exe"), "Later 1800000000"));
			for (int i = 0; i < 600 && !File.Exists(recorded); i++) Thread.Sleep(100);
			Thread.Sleep(200);
			Assert.Equal(new[] { "Later", "1800000000" }, File.ReadAllLines(recorded));
			Registry.LocalMachine.DeleteSubKeyTree(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\ELLARIO Reminder");
		}
	}
}
