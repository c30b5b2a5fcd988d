/*
 * Decides when to look for a newer release and hands the check to AutoUpdateForm, pointing it at a
 * folder under a fixed root URL. CheckForApplicationUpdates is the quiet path driven by the
 * schedule in the settings. CheckForApplicationUpdatesNow forces a check with user feedback and
 * turns any exception into a message box. Both paths record today's date in the saved settings
 * before contacting the server.
 */
using System;
using System.Windows.Forms;
using ELLARIO.Utility.ApplicationUtility;
using ELLARIO.Utility.WinForms.ApplicationUtility;
using Properties = ELLARIO.Fonty.Properties;

namespace ELLARIO.Fonty
{
  class AutoUpdateChecker
  {
    public static bool RunningInDevMode = true;
    const string REMOTE_ROOT = "https://www.updates.example/updates/";
    const string REMOTE_FOLDER = "Fonty";
    const string CHANGELOG_FILENAME = "_changelog.txt";
    const string VERSION_INFO_FILENAME = "_update.txt";

    public static Properties.Settings _settings = Properties.Settings.Default;

    public static void CheckForApplicationUpdates()
    {
      // A zero date means no check was ever recorded; setting it to today measures the frequency
      // from today rather than from year one.
      if (_settings.LastCheckedForUpdate == new DateTime(0))
      {
        _settings.LastCheckedForUpdate = DateTime.Today;
      }
      var freq = _settings.CheckForUpdateFrequency;
      if (AutoUpdateForm.TimeToCheckForUpdate(freq, _settings.LastCheckedForUpdate))
      {
        DoCheck(false);
      }
    }

    private static void DoCheck(bool withFeedback)
    {
      // The date is saved before the check runs, so a check that fails still counts toward the
      // schedule.
      _settings.LastCheckedForUpdate = DateTime.Today;
      _settings.Save();
      string remoteFolder;
      if (RunningInDevMode)
      {
        remoteFolder = REMOTE_FOLDER;
        AutoUpdateForm.ChangelogFileName = CHANGELOG_FILENAME;
        AutoUpdateForm.VersionInfoFileName = VERSION_INFO_FILENAME;
      }
      else
      {
        remoteFolder = REMOTE_FOLDER;
        AutoUpdateForm.VersionInfoFileName = VERSION_INFO_FILENAME;
      }
      AutoUpdateForm.Owner = Program.Shell;
      // Exceptions are asked to propagate; only the Now path catches them.
      AutoUpdateForm.ThrowExceptions = true;
      if (withFeedback)
      {
        AutoUpdateForm.CheckForUpdateWithUserFeedback(REMOTE_ROOT + remoteFolder);
      }
      else
      {
        AutoUpdateForm.CheckForUpdate(Program.Shell, REMOTE_ROOT + remoteFolder);
      }
    }

    public static void CheckForApplicationUpdatesNow()
    {
      try
      {
        DoCheck(true);
      }
      catch (Exception e)
      {
        MessageBox.Show("The operation failed: " + Environment.NewLine +
          Environment.NewLine + e.Message);
      }
    }

  }
}
