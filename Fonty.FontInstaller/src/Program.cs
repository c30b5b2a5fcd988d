/*
 * Entry point for the font installer executable. It sets up exception reporting, visual styles and
 * XML file logging, then strips the executable path from the command line and keeps the remaining
 * arguments in Args. It echoes them and a CloseSplash line to standard output, then runs a
 * FontInstaller form as the shared Common shell. Any exception escaping startup or the message
 * loop is logged as fatal and reported.
 */
using ELLARIO.Fonty.Common;
using ELLARIO.Utility;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace ELLARIO.Fonty.FontInstaller
{
    public class Program
    {
        /// <summary>
        /// Arguments without the leading executable path, set once in Main before the form is
        /// created, so they can be read while it runs.
        /// </summary>
        public static List<string> Args { get; private set; }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main(string[] stringArgs)
        {
            ELLARIOExceptionReporting.SetUpExceptionHandlers();

            Application.SetCompatibleTextRenderingDefault(false);
            Application.EnableVisualStyles();

            // The same file name is passed here and to the XML log target below.
            global::ELLARIO.Fonty.Common.Program.SetLogFilename("Fonty.Installer.xml");
            Log.Initialize();
            Log.AddXmlFileTarget("Fonty.Installer.xml");

            Log.Info("Starting version {0}", ApplicationUtility.ApplicationInfo.ProductVersion);

            try
            {
                Args = RemoveExeArg(stringArgs);

                foreach (string s in Args) Console.WriteLine(s);

                Console.WriteLine("CloseSplash");
                FontInstaller fontInstaller = new FontInstaller();
                // Assigned before Application.Run so the shell is already set while the form's
                // message loop runs.
                global::ELLARIO.Fonty.Common.Program.Shell = fontInstaller;
                Application.Run(fontInstaller);

            }
            catch (Exception ex)
            {
                Log.FatalException("Application is exiting: " + ex.Message, ex);
                // The true flag passed here marks the failure as terminating, the same flag the
                // unhandled-exception handler forwards from IsTerminating.
                ELLARIOExceptionReporting.ReportException(ex, true);
            }
        }

        /// <summary>
        /// Copies the arguments into a new list and drops the first one only when it exactly equals
        /// the entry assembly's location. For example, the entry assembly's path followed by
        /// "install" becomes just "install". An empty array gives an empty list.
        /// </summary>
        private static List<string> RemoveExeArg(string[] args)
        {
            List<string> list = new List<string>(args);

            if (args.Length >= 1)
            {
                string exePath = Assembly.GetEntryAssembly().Location;
                if (args[0] == exePath)
                {
                    list.RemoveAt(0);
                }
            }

            return list;
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The as cast yields null when the thrown object is not an Exception.
            Exception ex = e.ExceptionObject as Exception;
            ELLARIOExceptionReporting.ReportException(ex, e.IsTerminating);
        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ELLARIOExceptionReporting.ReportException(e.Exception, false);
        }
    }
}
