using System.Configuration;

namespace ELLARIO.Reminder.Properties
{
	/// <summary>
	/// The program's settings, with their defaults.
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		public static Settings Default { get; } = (Settings)Synchronized(new Settings());

		/// <summary>
		/// The snooze times offered, comma-separated, in the words TimeParser reads.
		/// </summary>
		[ApplicationScopedSetting]
		[DefaultSettingValue("5 minutes, 10 minutes, 15 minutes, 30 minutes, 1 hour, 2 hours, 4 hours, 1 day, 0 minutes before")]
		public string SnoozeOptions
		{
			get { return (string)this["SnoozeOptions"]; }
		}
	}

	/// <summary>
	/// The program's settings as the rest of the program reads them.
	/// </summary>
	public class SettingsManager
	{
		private static readonly SettingsManager _instance = new SettingsManager();

		public static SettingsManager Get()
		{
			return _instance;
		}

		public string SnoozeOptions
		{
			get { return Settings.Default.SnoozeOptions; }
		}
	}
}
