using Microsoft.Win32;
using ELLARIO.Utility.ApplicationUtility;

namespace ELLARIO.Reminder.Startup
{
	/// <summary>
	/// Registry work done at every start.
	/// </summary>
	public class StartupTasks
	{
		public const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";

		/// <summary>
		/// Records where the program is installed under the Uninstall key, by its product name, which
		/// is where the calendar launcher looks for it.
		/// </summary>
		public void RunRegistryStartupTasks()
		{
			using (RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
			using (RegistryKey key = hive.CreateSubKey(UninstallKey + @"\" + ApplicationInfo.ProductName))
			{
				key.SetValue("DisplayName", "Calendar Reminder");
				key.SetValue("InstallLocation", ApplicationInfo.StartupPath.TrimEnd('\\', '/'));
				key.Flush();
			}
		}
	}
}
