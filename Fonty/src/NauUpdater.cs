/*
 * Connects the application to the NAppUpdate framework's singleton UpdateManager and walks the
 * user through checking, preparing and applying an update with modal dialogs. The constructor
 * configures the manager and must run before any check. CheckForApplicationUpdates applies the
 * saved frequency setting and hands off to DoCheck, which asks the user and starts asynchronous
 * preparation. OnPrepareUpdatesCompleted then asks again before applying. Every entry point
 * returns at once when Program.RunningInDebugMode is set.
 */
using System;
using System.Linq;
using NAppUpdate.Framework;
using NAppUpdate.Framework.Sources;
using ELLARIO.Fonty.Properties;
using ELLARIO.Utility.ApplicationUtility;
using ELLARIO.Utility.WinForms.ApplicationUtility;
using System.IO;
using System.Windows.Forms;
using NAppUpdate.Framework.Common;
using NAppUpdate.Framework.Tasks;

namespace ELLARIO.Fonty
{
    public class NauUpdater
    {
        const string update_url = "https://www.updates-host.example/updates/Fonty/files/_updates.xml";
        /// <summary>
        /// Static, so it is shared by all instances; it supplies the check frequency and the last
        /// check time.
        /// </summary>
        static Settings _settings = Settings.Default;

        public NauUpdater()
        {
            // don't check for updates when running from within VS debugger.
            if (Program.RunningInDebugMode)
                return;

            try
            {
                // The configuration goes onto the shared instance, so it holds for every later use
                // of UpdateManager.Instance in this class, including DoCheck and the completion
                // callback.
                var um = UpdateManager.Instance;
                um.Config.UpdateProcessName = Path.GetFileName(Application.ExecutablePath);
                um.Config.UpdateExecutableName = "FontyUpdates.exe";
                um.UpdateSource = new SimpleWebSource(update_url);
                um.Config.TempFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    @"Fonty\Updates");
                // The manager's cleanup runs before the progress handler is attached and before
                // ReinstateIfRestarted is called.
                um.CleanUp();
                um.ReportProgress += new ReportProgressDelegate(updManager_ReportProgress);
                um.ReinstateIfRestarted();
            }
            catch (Exception exc)
            {
                // Configuration failures are shown to the user rather than propagating out of the
                // constructor.
                Dialog.ShowExceptionModal("Could not check for updates:\n" + exc.Message, exc);
            }
        }

        void updManager_ReportProgress(UpdateProgressInfo currentStatus)
        {
            PopulateUpdateDetails();
        }

        public void CheckForApplicationUpdates(bool withFeedback)
        {
            // don't check for updates when running from within VS debugger.
            if (Program.RunningInDebugMode)
                return;

            UpdateFrequency freq = _settings.CheckForUpdateFrequency;
            // The check runs only when the stored frequency and last-check time say it is due.
            // Otherwise nothing is shown, even when feedback was requested.
            if (AutoUpdateForm.TimeToCheckForUpdate(freq, _settings.LastCheckedForUpdate))
            {
                DoCheck(withFeedback);
            }
        }

        public void DoCheck(bool withFeedback)
        {
            if (Program.RunningInDebugMode)
                return;

            // The dialogs below must run on the Shell's UI thread. A call from another thread
            // re-posts itself there and returns, and the re-posted call then passes this test.
            if (Program.Shell.InvokeRequired)
            {
                Program.Shell.BeginInvoke((MethodInvoker)(() =>
                {
                    DoCheck(withFeedback);
                }), null);
                return;
            }

            var um = UpdateManager.Instance;
            um.CleanUp();

            try
            {
                um.CheckForUpdates();
            }
            catch (Exception exc)
            {
                if (exc is NAppUpdateException)
                {
                    // No updates are available.
                    // This isn't even a warning.
                }
                else
                    // oops
                    MessageBox.Show(exc.ToString());
                // Both branches stop here, so no availability dialog follows a failed check.
                return;
            }
                          
            // withFeedback controls only the up-to-date message; the updates-available question is
            // shown either way.
            if (um.UpdatesAvailable == 0)
            {
                // There are no updates to download or anything to update.
                if (withFeedback)
                    Dialog.ShowInfoModal("Your software is up to date", "");
            }
            else
            {
                string details = "";
                int total = 0;
                // Builds a newline-separated list. Descriptions are added while total is 0 through
                // 20, so at most 21 appear. With 25 tasks, 21 descriptions are listed and the
                // count line added below carries 25.
                foreach (IUpdateTask task in um.Tasks)
                {
                    if (details.Length > 0)
                        details += Environment.NewLine;
                    if (total <= 20)
                        details += task.Description;
                    total += 1;
                }
                if (total > 20)
                    details += "\n...({0} total)...".T(total);

                int response = Dialog.ShowQuestionModal(
                    "Updates are available", details,
                    "Start updating", "Some other time");

                // Only a response of 1 starts preparation. It runs asynchronously and reports back
                // through OnPrepareUpdatesCompleted.
                if (response == 1)
                    um.BeginPrepareUpdates(OnPrepareUpdatesCompleted, null);
            }
        }

        void PopulateUpdateDetails()
        {
        }

        void OnPrepareUpdatesCompleted(IAsyncResult asyncResult)
        {
            // EndInvoke raises any exception from the preparation, which ends the flow with a
            // message.
            try { ((UpdateProcessAsyncResult)asyncResult).EndInvoke(); }
            catch(Exception ec) {
                Dialog.ShowInfoModal("Preparation of the updates failed:\n" + ec.Message, ec.ToString());
                return;
            }

            var um = UpdateManager.Instance;
            // A preparation that finished without throwing is still checked for the Prepared state
            // before installation is offered.
            if (um.State != UpdateProcessState.Prepared)
            {
                // The preparation failed somehow.
                Dialog.ShowInfoModal("Preparation of the updates failed.", "The updater is not ready to install updates.");
            }
            else
            {
                int response = Dialog.ShowQuestionModal(
                    "The update is ready to install.", "",
                    "Install now", "I'm not ready yet");
                // Any answer other than 1 returns without applying the update.
                if (response != 1)
                    return;

                try
                {
                    // Failures while applying are shown as a message instead of escaping the
                    // callback.
                    um.ApplyUpdates(true, false, true);
                }
                catch (Exception exc2)
                {
                    Dialog.ShowInfoModal("An error occurred while installing updates.", exc2.Message);
                }
            }
        }
    }
}
