/*
 * Runs a tray-style reminder app as a single instance and turns command-line arguments into
 * calendar events. Main hooks a process-wide exception handler, claims the single-instance key
 * and, if it is first, builds the App and runs it until something calls Shutdown explicitly. On
 * startup the first instance does its one-time setup in RunOnce: dialog defaults, registry startup
 * tasks, loading the shared event manager, checking reminders and showing the main window.
 * Arguments from startup and from later launches both go through Run. Run needs the static
 * _eventManager, so RunOnce has to finish before any arguments are handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Shell;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Windows.Threading;
using System.Diagnostics;
using System.Runtime.Remoting;
using TaskDialogInterop;

namespace ELLARIO.Reminder
{
	public partial class App : Application, ISingleInstanceApp
	{
		private const string Unique = "ELLARIO.Reminder_DEBUG";

		/// <summary>
		/// Set by Main just before the app runs so OnStartup does the one-time setup once, then
		/// cleared.
		/// </summary>
		private static bool _isFirstInstance;

		private static ICalEventManager _eventManager;

		[STAThread]
		public static void Main()
		{
			// Hooked before the single-instance check so exceptions thrown there are also passed
			// to LogException.
			AppDomain.CurrentDomain.UnhandledException += Application_UnhandledException;
			bool isFirstInstance = false;
			try
			{
				// If this throws, isFirstInstance stays false, so Main shows the message and
				// returns without starting the app.
				isFirstInstance = SingleInstance<App>.InitializeAsFirstInstance(Unique);
			}
			catch (RemotingException ex)
			{
				TaskDialogInterop.TaskDialog.ShowMessage(null, "The application could not be started: \r\n" + ex.Message, "Calendar Reminder", TaskDialogInterop.TaskDialogButtons.OK);
			}
			if (isFirstInstance)
			{
				try
				{
					var application = new App();
					// With OnExplicitShutdown, closing the main window does not end the process.
					application.ShutdownMode = ShutdownMode.OnExplicitShutdown;
					application.InitializeComponent();
					_isFirstInstance = true;
					// Blocks until the application shuts down, so cleanup runs only afterwards.
					application.Run();

					// Allow single instance code to perform cleanup operations
					SingleInstance<App>.Cleanup();
				}
				catch (Exception ex)
				{
					MessageBox.Show("An error occurred: \n\n" + ex.Message, "Calendar Error", MessageBoxButton.OK, MessageBoxImage.Error);
				}
			}
		}

		/// <summary>
		/// Passes arguments handed to this instance through the same Run path used for startup
		/// arguments.
		/// </summary>
		public bool SignalExternalCommandLineArgs(IList<string> args)
		{
			Run(args);

			return true;
		}
		
		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			AllowExitOnException = false;

			if (_isFirstInstance)
			{
				Logger.Log("Starting first instance");
				RunOnce();
				_isFirstInstance = false;
			}
			
			// Makes index 0 the app location so the layout is always location, title, start
			// seconds, sound. For example, the three arguments "Test", "90", "a.wav" become four
			// entries and can be parsed.
			List<string> args = new List<string>(e.Args);
			string appLocation = Assembly.GetExecutingAssembly().Location;
			if (!args.Contains(appLocation))
				args.Insert(0, appLocation);
			Run(args);
		}

		protected void RunOnce()
		{
			SetupDefaultTaskDialog();

			Startup.StartupTasks startup = new Startup.StartupTasks();
			startup.RunRegistryStartupTasks();

			// Load has to come before CheckReminders so the checks see the stored events.
			_eventManager = ICalEventManager.Get();
			_eventManager.Load();
			_eventManager.CheckReminders();

			// create main window
			MainWindow window = new MainWindow();
			window.Show();
			
		}
		
		protected void Run(IList<string> args)
		{
			try
			{
				if (args.Count > 0)
					Logger.LogStringParams("Received args:", args);
				else
					Logger.Log("No args to process");

				ICalEvent evt = null;
				// Only exactly four arguments are parsed. Any other count, or a failed parse, adds
				// nothing beyond the log line.
				if (args.Count == 4 && ICalEvent.TryParse(args[1], args[2], args[3], out evt))
				{
					_eventManager.Add(evt);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("An error occurred: \n\n" + ex.Message, "Calendar Error", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		private void SetupDefaultTaskDialog()
		{
			TaskDialogInterop.TaskDialogOptions defaultTaskDialogOptions = new TaskDialogInterop.TaskDialogOptions();
			defaultTaskDialogOptions.AllowDialogCancellation = true;
			// Sets the defaults before any task dialog is shown, so every later dialog uses this
			// icon, title and cancel behaviour.
			Stream iconStream = GetResourceStream(new Uri("pack://application:,,,/Resources/calendar-clock.ico")).Stream;
			defaultTaskDialogOptions.CustomMainIcon = new Icon(iconStream);
			defaultTaskDialogOptions.Title = "Reminder";
			TaskDialogInterop.TaskDialogOptions.Default = defaultTaskDialogOptions;
		}

		/// <summary>
		/// Builds four arguments for an event 90 seconds from now, with the start given in whole
		/// Unix seconds. It converts those seconds back to local time and asserts the result is
		/// within 3 seconds of the intended time.
		/// </summary>
		protected string[] GetDebugArgs()
		{
			TimeSpan secondsAdded = new TimeSpan(0, 0, 1, 30);
			DateTime testTime = DateTime.Now;
			testTime = testTime.ToUniversalTime();
			DateTime addedTime = testTime.AddSeconds(secondsAdded.TotalSeconds);
			DateTime epoch = new DateTime(1970, 01, 01, 00, 00, 00, DateTimeKind.Utc);
			string testTimeAsInt = Math.Floor(addedTime.Subtract(epoch).TotalSeconds).ToString();
			// test conversion
			testTime = epoch.AddSeconds(long.Parse(testTimeAsInt));
			DateTime secondCheckedTime = testTime.ToLocalTime();
			testTime = addedTime.ToLocalTime();
			Debug.Assert(testTime.Subtract(secondCheckedTime).TotalSeconds < 3, "Time conversion was not correct");
			
			string[] args = { "dummy for app location", "Test", testTimeAsInt, @"C:\Windows\Media\Windows Notify.wav" };
			return args;
		}
		
		/// <summary>
		/// Logs the exception, then shows the exception-reporter dialog. Failures inside reporting
		/// go only to debug output, so the handler itself does not throw.
		/// </summary>
		private static void LogException(Exception ex)
		{
			try
			{
				Logger.Log(ex.Message, ex);
				ExceptionReporting.ExceptionReporter reporter = new ExceptionReporting.ExceptionReporter();
				reporter.Config.ContactEmail = "support@calendar-reminder.example";

				reporter.Config.AppName = "Calendar Reminder";
				reporter.Config.CompanyName = "";

				// Add additional email information, if needed.
				reporter.Config.EmailReportAddress = reporter.Config.ContactEmail;
				reporter.Config.MailMethod = ExceptionReporting.Core.ExceptionReportInfo.EmailMethod.SMTP;

				// Can change dialog to a simple look and feel if desired.
				reporter.Config.ShowFlatButtons = false;
				reporter.Config.ShowFullDetail = false;

				reporter.Show(ex);
			}
			catch (Exception ex1)
			{
				System.Diagnostics.Debug.WriteLine("Exception: " + ex1.Message);
			}
		}

		public bool AllowExitOnException { get; set; }

		private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			LogException(e.Exception);
			// Marking the exception handled keeps the dispatcher, and so the app, running after it
			// is reported.
			e.Handled = true;
		}

		private static void Application_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
		{
			LogException((Exception)e.ExceptionObject);
		}

		private static void CurrentDomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
		{
			LogException((Exception)e.ExceptionObject);
		}




	}
}
