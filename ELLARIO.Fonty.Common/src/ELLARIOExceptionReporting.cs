using ELLARIO.Utility;

using ExceptionReporting;
using ExceptionReporting.Core;

using NLog;

using SharpFont;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

using ApplicationInfo = ELLARIO.Utility.ApplicationUtility.ApplicationInfo;

namespace ELLARIO.Fonty
{
  /// <summary>
  /// Installs the global handlers and runs the crash flow: capture and hide the windows, show the
  /// report, then either restore the windows or end the UI thread.
  /// </summary>
  public class ELLARIOExceptionReporting
  {
    // NOTE: Email contains phase: "Please describe what you were doing when the error occurred in the area below."
    const string EMAIL_REPORT_ADDRESS = "support@fonty-tools.example";
    const string EMAIL_BODY_TOP = "Please describe what you were doing when the error occurred in the area below.";
    // NOTE: Contact message contains phase: "Please send me this report with the log so I can improve this software."
    const string CONTACT_MESSAGE_TOP = "Please send me this report with the log so I can improve this software.\r\nIt would be helpful if you can describe what you were doing when the error happened.";
    const string CONTACT_EMAIL = "support@fonty-tools.example";
    const string CONTACT_URL = "http://www.fonty-tools.example";
    const string CONTACT_PHONE = "";
    const string CONTACT_FAX = "";
    const string CONTACT_COMPANY = "";

    static ShellForm _mainForm;

    /// <summary>
    /// Set by the application once the shell exists. While it is null, no screenshots are taken,
    /// the report runs on its own thread and the UI thread is ended afterwards.
    /// </summary>
    public static ShellForm MainForm
    {
      get { return _mainForm; }
      set { _mainForm = value; }
    }


    public static void SetUpExceptionHandlers()
    {
      // Sends UI-thread exceptions to Application.ThreadException instead of the default dialog.
      // Windows Forms throws here if a control already exists, so this must run before the first
      // form is created.
      Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException, true);

      // add hook to handle exceptions thrown from other AppDomains
      AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(AppDomainUnhandledException);

      // add hook to handle exceptions thrown from within the UI thread
      Application.ThreadException += new ThreadExceptionEventHandler(ApplicationThreadException);
    }


    private static void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
    {
    }


    internal static void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      Exception ex = e.ExceptionObject as Exception;
      // Only the exact type matches, so subclasses are still logged and reported. A matching
      // exception is neither logged nor reported, and if IsTerminating is set the process still
      // ends.
      if (ex.GetType() == typeof(FreeTypeException))
      {
        // FreeTypeException means that the font file is corrupt or has some missing requirement
      }
      else
      {
        Log.FatalException("An application domain exception occurred.", ex);
        ReportException(ex, e.IsTerminating);
      }
    }


    internal static void ApplicationThreadException(object sender, ThreadExceptionEventArgs e)
    {
      Log.FatalException("An application thread exception occurred.", e.Exception);
      // NOTE: ThreadExceptions are continuable, there is no need to exit the application
      ReportException(e.Exception, false);
    }

    public static void ReportException(Exception ex, bool isTerminating)
    {
      // A null exception shows nothing and leaves the windows as they are.
      if (ex == null) return;

      ExceptionReporter reporter = new ExceptionReporter();

      // hide the program so that errors from the wrapped program do not receive focus
      List<Bitmap> screenshots = new List<Bitmap>();
      // A failure while capturing or hiding drops the remaining captures, but the report is still
      // shown.
      try
      {
        if (_mainForm != null)
        {
          // Each window is captured before it is hidden, because the capture reads screen pixels
          // and would otherwise show whatever lies behind it.
          Rectangle bounds = new Rectangle(_mainForm.Location, _mainForm.Size);
          Bitmap image = SCapture.ScreenRectangle(bounds, false);
          screenshots.Add(image);
          foreach (Form form in MainForm.OwnedForms)
          {
            bounds = new Rectangle(form.Location, form.Size);
            image = SCapture.ScreenRectangle(bounds, false);
            screenshots.Add(image);
            if (form.InvokeRequired)
            {
              // Invoke blocks until the form's own thread has hidden it.
              form.Invoke(new HideFormDelegate(HideForm), new object[] { form });
            }
            else
            {
              form.Hide();
            }
          }
        }

        if (MainForm != null)
        {
          if (MainForm.InvokeRequired)
          {
            MainForm.Invoke(new HideFormDelegate(HideForm), new object[] { MainForm });
          }
          else
          {
            MainForm.Hide();
          }
        }
        if (screenshots.Count > 0)
        {
          // All captures are combined into the one image the reporter accepts. Screenshots stay
          // off when nothing was captured.
          reporter.Config.ScreenshotImage = SCapture.ArrangeImages(screenshots);
          reporter.Config.TakeScreenshot = true;
          screenshots.ForEach(screenshot => screenshot.Dispose());
        }
      }
      catch { }
      // Display the ExceptionReporter
      DisplayExceptionReporter(reporter, ex, isTerminating);
      reporter.Config.ScreenshotImage?.Dispose();

      // If the exception is not terminating, the user is presented with the
      // option to continue or close, after reviewing or filing the exception report
      if (!isTerminating)
      {
        // Reached only after the report dialog has closed. ExitThread ends the message loop of the
        // current thread and closes its windows.
        if (MainForm == null)
        {
          Log.Info("The shell window was not found during an exception. The application thread is being force closed.");
          Application.ExitThread();
        }
        else
        {
          if (MainForm.IsClosing)
          {
            Log.Info("The application thread is being forced closed.");
            Application.ExitThread();
          }
          else
          {
            // the thread has not been disposed, so error recovery can be done here
            Dialog.ShowError("A program error has occurred.", "You may continue using the program, but it is recommended that you save your work and restart it.");

            // show the main form
            if (MainForm.InvokeRequired)
            {
              MainForm.Invoke(new ShowFormDelegate(ShowForm), new object[] { MainForm });
            }
            else
            {
              MainForm.Show();
            }

            // show all owned forms
            foreach (Form form in MainForm.OwnedForms)
            {
              if (form.InvokeRequired)
              {
                form.Invoke(new ShowFormDelegate(ShowForm), new object[] { form });
              }
              else
              {
                form.Show();
              }
            }
          }
        }
      }
    }


    private static void ShowForm(Form form)
    {
      form.Show();
    }

    private static void HideForm(Form form)
    {
      form.Hide();
    }


    static void DisplayExceptionReporter(ExceptionReporter reporter, Exception e, bool isTerminating)
    {
      // EMAIL PROBLEM:
      // 1. enable all (6) of InternetSettings -> InternetMailSettings -> *.  all null
      // 2. or disable ConfigTab (no null reference exceptions, but no log files attatchments)
      // 3. smtp authentication failure is not caught
      // NOTE: Disabling ConfigTab is undesirable
      // NOTE: makes it difficult for users to send crash reports with no email client configured
      // NOTE: on Windows 7 enterprise, programs can have no email client configured, especially
      // NOTE: with the requirement for 32 bit MS Office (which defaults to no client when 64 bit
      // NOTE: Office is installed on the same machine.

      // NOTE: Falling back to default email client is undesirable unless SMTP credentials are
      // NOTE: all null (placeholders - OfflineEmailTest) (or placeholder check added to EmailFile)

      // Fill in exception info UI
      ExceptionReportInfo info = reporter.Config;

      info.TitleText = ApplicationInfo.ProductName + " Exception Report";
      info.AppName = ApplicationInfo.ProductName;
      info.AppVersion = ApplicationInfo.ProductVersion;

      info.ContactMessageTop = CONTACT_MESSAGE_TOP;
      info.ContactEmail = CONTACT_EMAIL;
      info.WebUrl = CONTACT_URL;
      info.Phone = CONTACT_PHONE;
      info.Fax = CONTACT_FAX;
      info.CompanyName = CONTACT_COMPANY;

      info.MailMethod = ExceptionReportInfo.EmailMethod.SimpleMAPI;
      info.EmailReportAddress = EMAIL_REPORT_ADDRESS;
      // The blank lines leave room under the header for the user's description.
      info.EmailBodyHeader = EMAIL_BODY_TOP + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine;
      // The exception message goes into the subject, after the product name.
      info.EmailSubject = string.Format("Error report for {0}: {1}", ApplicationInfo.ProductName, e.Message);

      info.ShowFullDetail = false;
      info.ShowLessMoreDetailButton = true;
      info.ShowFlatButtons = false;
      info.ShowContactTab = true;
      info.ShowConfigTab = false;

      try
      {
        // If the log file is missing or its path cannot be resolved, the report is sent without
        // the attachment.
        string logFile = ELLARIO.Fonty.Common.Program.LogFile;
        if (System.IO.File.Exists(logFile))
        {
          info.AddFileAttachment(logFile);
        }
      }
      catch { }

      if (_mainForm == null)
      {
        // This code is executed only when the application thread has experienced a fatal unhandled
        // exception, so there is no shell form reference to use.

        // The exception reporter dialog must be displayed from another thread because otherwise it
        // will not receive any mouse or keyboard events

        // We do not use the shell form here because we need a form that is not owned by the shell
        // because we will be closing the shell after this form has closed. When "attached" to
        // the shell form, both the parent and child forms must be interacted with at the same time.
        ShowSingleThreadReporter(reporter, e);
      }
      else if (_mainForm.InvokeRequired)
      {
        // The calling thread does not own the shell, so the dialog gets its own STA thread instead
        // of being shown here.
        ShowSingleThreadReporter(reporter, e);
      }
      else
      {
        // Show the Exception Reporter UI, thereby channelling user interaction through it
        // When the Exception Report dialog box is closed, user interaction is returned to
        // the shell window.
        reporter.Show(e);
      }
    }

    /// <summary>
    /// Blocks the calling thread until the dialog thread ends. Because it polls every 1000 ms, the
    /// caller resumes up to a second after the dialog closes.
    /// </summary>
    static void ShowSingleThreadReporter(ExceptionReporter reporter, Exception e)
    {
      ExceptionReport report = new ExceptionReport(reporter, e);
      Thread thread = null;
      ThreadStart start = new ThreadStart(report.Show);

      thread = new System.Threading.Thread(start);
      // Windows Forms dialogs need a single-threaded apartment; without it, OLE features such as
      // the clipboard can fail.
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();

      while (thread.IsAlive)
      {
        Thread.Sleep(1000);
      }
    }


    /// <summary>
    /// ThreadStart takes no arguments, so this object carries the reporter and the exception into
    /// Show on the new thread.
    /// </summary>
    class ExceptionReport
    {
      private Exception _exception;
      private ExceptionReporter _reporter;

      public ExceptionReport(ExceptionReporter reporter, Exception e)
      {
        _exception = e;
        _reporter = reporter;
      }

      public void Show()
      {
        _reporter.Show(_exception);
      }

      public Exception Exception
      {
        get { return _exception; }
        set { _exception = value; }
      }

      public ExceptionReporter Reporter
      {
        get { return _reporter; }
        set { _reporter = value; }
      }
    }

    /// <summary>
    /// Control.Invoke needs a delegate; these take the form to hide or show on its owning thread.
    /// </summary>
    private delegate void HideFormDelegate(Form form);
    private delegate void ShowFormDelegate(Form form);
  }
}
