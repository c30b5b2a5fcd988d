using System;
using System.Windows;
using System.Windows.Controls;
using NAppUpdate.Framework;
using NAppUpdate.Framework.Common;
using NAppUpdate.Framework.Sources;

namespace ELLARIO.Reminder
{
	/// <summary>
	/// Checks for updates through the updater Fonty uses; updates found are downloaded at once and
	/// installed when the program closes. The feed's address is the appSettings key
	/// "NAppUpdate.FeedUrl" of ELLARIO.Reminder.exe.config.
	/// </summary>
	public class Updater
	{
		private static readonly Updater _instance = new Updater();

		public static Updater Get()
		{
			return _instance;
		}

		/// <summary>
		/// True once updates are downloaded and wait to be installed.
		/// </summary>
		public static bool UpdateOnClose
		{
			get { return UpdateManager.Instance.State == UpdateProcessState.Prepared; }
		}

		public void CheckForUpdates()
		{
			UpdateManager manager = UpdateManager.Instance;
			try
			{
				manager.UpdateSource = new SimpleWebSource(null);
				manager.CheckForUpdates();
			}
			catch (NAppUpdateException ex)
			{
				Logger.Log("Could not check for updates: {0}", ex.Message);
				MessageBox.Show("Could not check for updates.", "Calendar Reminder");
				return;
			}

			if (manager.UpdatesAvailable == 0)
			{
				MessageBox.Show("Your software is up to date.", "Calendar Reminder");
				return;
			}
			manager.BeginPrepareUpdates(result => Logger.Log("Updates prepared: {0}", manager.State), null);
			MessageBox.Show("Updates are being downloaded; they are installed when the program closes.", "Calendar Reminder");
		}
	}

	/// <summary>
	/// Shows that the prepared updates are being installed, and installs them.
	/// </summary>
	public class UpdateWindow : Window
	{
		public UpdateWindow()
		{
			Title = "Calendar Reminder";
			Width = 300;
			Height = 100;
			WindowStartupLocation = WindowStartupLocation.CenterScreen;
			Content = new TextBlock { Text = "Installing updates...", Margin = new Thickness(12) };
		}

		public bool? ShowDialog(bool install)
		{
			if (install)
			{
				ContentRendered += (sender, e) =>
				{
					UpdateManager.Instance.ApplyUpdates(false, true, false);
					Close();
				};
			}
			return ShowDialog();
		}
	}
}
