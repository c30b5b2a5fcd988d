#region Using Directives

using ELLARIO.Utility;
using ELLARIO.Utility.ApplicationUtility;
using ELLARIO.Utility.WinForms.ApplicationUtility;
using ELLARIO.Fonty.Common;


using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;

#endregion

namespace ELLARIO.Fonty
{
	static class Program
	{
		public static bool RunningInDebugMode { get { return Debugger.IsAttached; } }

		public static Shell Shell { get { return Common.Program.Shell as Shell; } private set { Common.Program.Shell = value; } }
		

		[STAThread]
		static void Main(string[] args)
		{
			ELLARIOExceptionReporting.SetUpExceptionHandlers();
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			Common.Program.SetLogFilename("Fonty.xml");
			Log.Initialize();
			Log.AddXmlFileTarget("Fonty.xml");
			Log.Info("Starting version {0}", ApplicationInfo.ProductVersion);

			try
			{
				Application.Idle += Application_Idle;
				
				// The joined arguments, each with spaces quoted, are registered so a restart after a
				// crash or update gets the same command line back.
				string commandLine = String.Join(" ", args.Select(a => a.Contains(" ") ? "\"" + a + "\"" : a));
				RestartManager.RegisterForApplicationRestart(commandLine, 0);

				MouseWheelFilter.Apply();

				Shell = new Shell();
				// The crash report hides and restores this window, and learns from it whether the
				// program is closing.
				ELLARIOExceptionReporting.MainForm = Shell;
				Console.WriteLine("CloseSplash");
				Application.Run(Shell);
			}
			catch (Exception e)
			{
				Log.FatalException("Application is exiting: " + e.Message, e);
				ELLARIOExceptionReporting.ReportException(e, true);
			}
		}

		static void Application_Idle(object sender, EventArgs e)
		{
			// Idle can fire before the shell has finished loading; the handler stays attached
			// until then.
			if (!Shell.IsLoadCompleted)
				return;
			// Detaching first makes the update check run once per session, even though Idle keeps
			// firing.
			Application.Idle -= Application_Idle;
			NauUpdater nu = new NauUpdater();
			// The check starts only after loading completes, so it never holds up startup.
			nu.CheckForApplicationUpdates(false);
		}
	}
}
