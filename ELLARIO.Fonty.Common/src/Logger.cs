/*
 * Wraps one NLog logger named "ApplicationLogger" and adds call-stack and exception-chain text to
 * log events. Initialize installs an empty configuration, and AddXmlFileTarget then adds a
 * size-archived file target with a rule that catches every level; Initialize has to run first
 * because the target is added to the configuration it creates. The plain level methods forward
 * straight to NLog. The Line, Stack and Frames variants put the formatted call stack into the
 * "stack" event property, and the Exception variants put the formatted inner-exception chain into
 * "exception-stack". Stack and data templates name their placeholders, such as {filename,23}; on
 * first use FormatRewriter turns these into composite-format indices, and the results are cached
 * in static fields.
 */
using NLog;
using NLog.Config;
using NLog.Targets;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ELLARIO.Fonty
{
  /// <summary>
  /// This class uses NLog.
  /// Stacktrace routines are specific to .NET version 3.5
  /// </summary>
  public class Log
  {
    /// <summary>
    /// Used both to fetch the logger and as the logger name of each hand-built LogEventInfo.
    /// </summary>
    const string APPLICATION_LOG = "ApplicationLogger";

    static readonly LogLevel DEFAULT_DEBUG_LEVEL = LogLevel.Debug;

    /// <summary>
    /// Named placeholders are rewritten to indices before use, and their alignment widths are kept,
    /// e.g. "{filename,23} ({line,4},{col,3}):   {method}" becomes "{0,23} ({3,4},{4,3}):   {2}".
    /// </summary>
    const string STACK_ITEM_FORMAT = "{filename,23} ({line,4},{col,3}):   {method}";  ///< stacktrace format for current method
    const string EXCEPTION_STACK_ITEM_FORMAT = "{filename,27} ({line,4}):   {module}.{method}";  ///< stacktrace format for exception

    const string DATA_ITEM_FORMAT = "{name,34}: {value}";

    /// <summary>
    /// An empty value means "not yet rewritten"; the Guard methods fill these on first use and
    /// reuse them after that.
    /// </summary>
    static string _dataItemFormat = "";
    static string _stackItemFormat = "";
    static string _exceptionStackItemFormat = "";

    /// <summary>
    /// File name of the stack frame that builds traces, captured once; frames from that file are
    /// dropped, so the logging methods themselves do not show up in traces.
    /// </summary>
    static string _currentFileName = "";

    /// <summary>
    /// Stays null until Initialize runs; AddXmlFileTarget adds its target and rule to this object.
    /// </summary>
    static LoggingConfiguration _config;


    public static Logger Logger
    {
      get { return LogManager.GetLogger(APPLICATION_LOG); }
    }


    public static void Initialize()
    {
      _config = new LoggingConfiguration();
      // ReconfigExistingLoggers makes loggers that were handed out before this point use the new
      // configuration.
      LogManager.Configuration = _config;
      LogManager.ReconfigExistingLoggers();
    }

    public static void AddXmlFileTarget(string filename)
    {
      NLog.Targets.Wrappers.SplitGroupTarget multiTarget = new NLog.Targets.Wrappers.SplitGroupTarget();
      AddXmlFileTarget(_config, multiTarget, filename);
      LogManager.ReconfigExistingLoggers();
    }

    private static void AddXmlFileTarget(LoggingConfiguration config, NLog.Targets.Wrappers.SplitGroupTarget multitarget, string filename)
    {
      FileTarget target = new FileTarget();

      _config.AddTarget("XmlFileTarget", target);

      // The file name is turned into a full path by Program.GetAppDataPath.
      target.FileName = ELLARIO.Fonty.Common.Program.GetAppDataPath(filename);

      // When the file grows past 32768 bytes it is archived, and no more than 2 archive files are
      // kept.
      target.ArchiveAboveSize = 32768;
      target.MaxArchiveFiles = 2;

      target.Header = "<?xml version=\"1.0\"?>\n<log>";
      // The stack and exception-chain texts of the Stack, Line and Exception methods are written
      // with the message.
      target.Layout = "<item><time>${longdate}</time><level>${level}</level><message>${message}</message><stack>${event-properties:item=stack}${event-properties:item=exception-stack}</stack></item>";

      // "*" with a minimum of Trace sends every level from every logger to this file.
      _config.LoggingRules.Add(new LoggingRule("*", NLog.LogLevel.Trace, target));
    }


    #region LOGGING
    public static void FatalLine(string message)
    {
      // A limit of 1 frame keeps only the nearest caller outside this file; for example, a call
      // from Foo.cs logs only that Foo.cs frame.
      LogStackEvent(NLog.LogLevel.Fatal, message, 1);
    }

    public static void FatalStack(string message)
    {
      // -1 never equals the count of added frames, which is at least 1, so the whole filtered
      // stack is logged.
      LogStackEvent(NLog.LogLevel.Fatal, message);
    }

    public static void FatalException(String msg, Exception ex)
    {
      LogExceptionStackEvent(NLog.LogLevel.Fatal, msg, ex);
    }

    public static void Fatal(string msg)
    {
      Logger.Fatal(msg);
    }

    public static void Fatal(string msg, params object[] args)
    {
      Logger.Fatal(msg, args);
    }

    public static void Fatal<T>(T value)
    {
      Logger.Fatal<T>(value);
    }

    public static void Fatal<T>(string msg, T arg)
    {
      Logger.Fatal<T>(msg, arg);
    }


    public static void ErrorLine(string message)
    {
      LogStackEvent(NLog.LogLevel.Error, message, 1);
    }

    public static void ErrorStack(string message)
    {
      LogStackEvent(NLog.LogLevel.Error, message);
    }

    public static void ErrorException(String msg, Exception ex)
    {
      LogExceptionStackEvent(NLog.LogLevel.Error, msg, ex);
    }

    public static void Error(string msg)
    {
      Logger.Error(msg);
    }

    public static void Error(string msg, params object[] args)
    {
      Logger.Error(msg, args);
    }

    public static void Error<T>(T value)
    {
      Logger.Error<T>(value);
    }

    public static void Error<T>(string msg, T arg)
    {
      Logger.Error<T>(msg, arg);
    }


    public static void WarnLine(string message)
    {
      LogStackEvent(NLog.LogLevel.Warn, message, 1);
    }

    public static void WarnStack(string message)
    {
      LogStackEvent(NLog.LogLevel.Warn, message);
    }

    public static void WarnException(String msg, Exception ex)
    {
      LogExceptionStackEvent(NLog.LogLevel.Warn, msg, ex);
    }

    public static void Warn(string msg)
    {
      Logger.Warn(msg);
    }

    public static void Warn(string msg, params object[] args)
    {
      Logger.Warn(msg, args);
    }

    public static void Warn<T>(T value)
    {
      Logger.Warn<T>(value);
    }

    public static void Warn<T>(string msg, T arg)
    {
      Logger.Warn<T>(msg, arg);
    }


    public static void InfoLine(string message)
    {
      LogStackEvent(NLog.LogLevel.Info, message, 1);
    }

    public static void InfoStack(string message)
    {
      LogStackEvent(NLog.LogLevel.Info, message);
    }

    public static void InfoException(String msg, Exception ex)
    {
      LogExceptionStackEvent(NLog.LogLevel.Info, msg, ex);
    }

    public static void Info(string msg)
    {
      Logger.Info(msg);
    }

    public static void Info(string msg, params object[] args)
    {
      Logger.Info(msg, args);
    }

    public static void Info<T>(T value)
    {
      Logger.Info<T>(value);
    }

    public static void Info<T>(string msg, T arg)
    {
      Logger.Info<T>(msg, arg);
    }


    public static void DebugLine(string message)
    {
      LogStackEvent(NLog.LogLevel.Debug, message, 1);
    }

    /// <summary>
    /// Each Debug overload also writes to System.Diagnostics.Debug, which only produces output in
    /// builds where DEBUG is defined.
    /// </summary>
    public static void Debug(String msg, System.Exception ex)
    {
      Logger.Debug(msg, ex);
      System.Diagnostics.Debug.WriteLine(string.Format("{0}: {1}", msg, ex));
    }

    public static void Debug(string msg)
    {
      Logger.Debug(msg);
      System.Diagnostics.Debug.WriteLine(msg);
    }

    public static void Debug(string msg, params object[] args)
    {
      Logger.Debug(msg, args);
      System.Diagnostics.Debug.WriteLine(string.Format(msg, args));
    }

    public static void Debug<T>(T value)
    {
      Logger.Debug<T>(value);
      System.Diagnostics.Debug.WriteLine(value);
    }

    public static void Debug<T>(string msg, T arg)
    {
      Logger.Debug<T>(msg, arg);
      System.Diagnostics.Debug.WriteLine(string.Format(msg, arg));
    }

    public static void DebugData(string name, object value)
    {
      if (value is string)
      {
        // String values are put in single quotes so empty or blank strings can be seen, e.g.
        // DebugData("path", "") logs "path = '' System.String".
        Log.Debug(name + " = '{0}' {1}", value, value.GetType());
      }
      else
      {
        // The null-conditional operator lets a null value be logged with an empty type, e.g. "obj
        // =  ".
        Log.Debug(name + " = {0} {1}", value, value?.GetType());
      }
    }


    public static void TraceFrame(string message)
    {
      LogStackEvent(NLog.LogLevel.Trace, message, 1);
    }

    public static void TraceFrames(string message)
    {
      // -1 means no frame limit, as in LogStackEvent's two-argument overload.
      LogStackEvent(NLog.LogLevel.Trace, message, -1);
    }

    public static void TraceFrames(int frames, string message, params object[] args)
    {
      // The arguments are formatted here, before the stack is captured, so the event carries the
      // finished text.
      LogStackEvent(NLog.LogLevel.Trace, string.Format(message, args), frames);
    }

    public static void TraceFrames(int frames, string message)
    {
      LogStackEvent(NLog.LogLevel.Trace, message, frames);
    }

    public static void TraceException(String msg, Exception ex)
    {
      LogExceptionStackEvent(NLog.LogLevel.Trace, msg, ex);
    }

    public static void Trace(string msg)
    {
      Logger.Trace(msg);
    }

    public static void Trace(string msg, params object[] args)
    {
      Logger.Trace(msg, args);
    }

    public static void Trace<T>(T value)
    {
      Logger.Trace<T>(value);
    }

    public static void Trace<T>(string msg, T arg)
    {
      Logger.Trace<T>(msg, arg);
    }


    private static void LogExceptionStackEvent(NLog.LogLevel level, string msg, Exception ex)
    {
      GuardExceptionStackItemFormat();

      LogEventInfo evt = new LogEventInfo(level, APPLICATION_LOG, msg);
      evt.Message = "EXCEPTION: " + evt.Message;
      // Walks the chain from the outermost exception inward; see GetInnerExceptions.
      string s = GetInnerExceptions(ex);
      // TrimEnd removes the trailing line break left by AppendLine, so the stack element has no
      // trailing blank line.
      evt.Properties["exception-stack"] = s.TrimEnd();
      Logger.Log(evt);
    }

    private static void LogStackEvent(NLog.LogLevel level, string msg)
    {
      LogStackEvent(level, msg, -1);
    }

    private static void LogStackEvent(NLog.LogLevel level, string msg, int frames)
    {
      GuardStackItemFormat();

      LogEventInfo evt = new LogEventInfo(level, APPLICATION_LOG, msg);
      // Uses offset 2, which skips the two GetStackTrace overloads on the way in; the remaining
      // frames from this file are dropped by the file-name check.
      string s = GetStackTrace(_stackItemFormat, frames);
      evt.Properties["stack"] = s.TrimEnd();
      Logger.Log(evt);
    }

    #endregion


    #region STACKTRACE
    /// <summary>
    /// Return the current stack trace
    /// </summary>
    /// <returns>The stack trace in the standard format</returns>
    public static string GetStackTrace(string format)
    {
      return GetStackTrace(format, -1, 2);
    }

    /// <summary>
    /// Return the current stack trace
    /// </summary>
    /// <param name="format">The output format</param>
    /// <param name="nFramesToReturn">Maximum number of frames to return (5 is a good number)</param>
    /// <returns>The stack trace in the specified format</returns>
    public static string GetStackTrace(string format, int nFramesToReturn)
    {
      return GetStackTrace(format, nFramesToReturn, 2);
    }

    /// <summary>
    /// Return the current stack trace
    /// </summary>
    /// <param name="format">The output format</param>
    /// <returns>The stack trace in the specified format</returns>
    public static string GetStackTrace(string format, int nFramesToReturn, int nFrameOffset)
    {
      // Passing true asks for file and line information; frames without it (no symbols) are
      // skipped later.
      var trace = new StackTrace(true);
      return GetStackTrace(trace, format, nFramesToReturn, nFrameOffset);
    }

    /// <summary>
    /// Returns the standard stack trace data
    /// 0 = filename
    /// 1 = module
    /// 2 = method
    /// 3 = line number
    /// 4 = column number
    /// </summary>
    private static string GetStackTrace(StackTrace st, string format, int nFramesToReturn, int nFrameOffset)
    {
      int nCurrentFrame = 0;
      int nFramesAdded = 0;
      var sb = new StringBuilder();

      nFramesAdded = 0;
      try
      {
        if (string.IsNullOrEmpty(_currentFileName))
        {
          // Frame 0 is the three-argument GetStackTrace, so this records this source file's name.
          StackFrame currentStackFrame = st.GetFrame(0);
          _currentFileName = currentStackFrame.GetFileName();
        }
      }
      catch { }

      // Starts at nFrameOffset; an offset beyond the last frame gives an empty string.
      for (nCurrentFrame = nFrameOffset; nCurrentFrame <= st.FrameCount - 1; nCurrentFrame += 1)
      {
        StackFrame stackFrame = st.GetFrame(nCurrentFrame);

        // ignore anything not in the application files (not in the .cs and .vb files)
        if (stackFrame.GetFileName() == null)
        {
          continue;
        }
        // ignore this file
        if (stackFrame.GetFileName() == _currentFileName)
        {
          continue;
        }

        // Puts a line break between items but not before the first one.
        if (sb.Length > 0)
          sb.AppendLine();
        // Build the stack trace with the user provided format
        // {0} = file name, with the extension and directory information removed
        // {1} = module (not available)
        // {2} = method
        // {3} = line number
        // {4} = column number
        sb.AppendFormat(format,
                        Path.GetFileName(stackFrame.GetFileName()),
                        "module_dummy",
                        stackFrame.GetMethod().ToString(),
                        stackFrame.GetFileLineNumber().ToString(),
                        stackFrame.GetFileColumnNumber().ToString());
        nFramesAdded += 1;
        // Only frames that were written count toward the limit, so 0 or -1 never stops the loop
        // and every kept frame is returned.
        if (nFramesAdded == nFramesToReturn)
        {
          return sb.ToString();
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// Returns the inner exceptions of an exception as a multiline string
    /// </summary>
    /// <param name="ex">exception to examine</param>
    /// <returns>a string containing the messages of the inner exceptions</returns>
    public static string GetInnerExceptions(Exception ex)
    {
      GuardDataItemFormat();
      GuardExceptionStackItemFormat();

      string s;
      var response = new StringBuilder();

      // Outermost exception first, then each InnerException, until one is null.
      for (; ex != null; ex = ex.InnerException)
      {
        if (response.Length > 0)
          response.AppendLine();
        // With "{0,34}: {1}", the exception type is right-aligned in 34 characters and followed by
        // its message.
        response.AppendLine(string.Format(_dataItemFormat, ex.GetType().ToString(), ex.Message));

        foreach (System.Collections.DictionaryEntry entry in ex.Data)
        {
          // A null key or value in ex.Data is shown as "Nothing".
          string key = "Nothing";
          if (entry.Key != null)
            key = entry.Key.ToString();
          string val = "Nothing";
          if (entry.Value != null)
            val = entry.Value.ToString();
          response.AppendLine(string.Format(_dataItemFormat, key, val));
        }

        // An exception that was never thrown has a null StackTrace, which gives "(no stacktrace
        // found)" for that level.
        s = ParseStackTrace(_exceptionStackItemFormat, ex.StackTrace);
        if (!string.IsNullOrEmpty(s))
          response.Append(s);
      }
      return response.ToString();
    }

    /// <summary>
    /// Returns the parsed string of the exception stack in the current format settings
    /// </summary>
    /// <param name="format">The format.</param>
    /// <param name="stacktrace">The exception stacktrace</param>
    /// <returns>The stacktrace translated to the current format rules</returns>
    public static string ParseStackTrace(string format, string stacktrace)
    {
      var sb = new StringBuilder();
      var strPattern = "\\W+ at (?<module>.*[.].*)[.](?<method>.*) in .*[\\\\|/](?<filename>.*):line (?<line>\\d+)";

      if (stacktrace == null)
        return "(no stacktrace found)";

      // Newlines are changed to "\r" so that a single-character split gives one line per entry.
      stacktrace = stacktrace.Replace(Environment.NewLine, "\r");

      var lines = new List<string>(stacktrace.Split('\r'));

      foreach (string line in lines)
      {
        Match m = Regex.Match(line, strPattern);
        if (m.Success)
        {
          string p_module = m.Groups["module"].Value;
          string p_method = m.Groups["method"].Value;
          string p_filename = m.Groups["filename"].Value;
          string p_line = m.Groups["line"].Value;

          if (sb.Length > 0)
            sb.AppendLine();
          // Argument order matches the indices made by RewriteStackFormatString; the column number
          // is not in the exception text, so "col_dummy" fills {4}.
          sb.AppendFormat(string.Format(format, p_filename, p_module, p_method, p_line, "col_dummy"));
        }
      }

      return sb.ToString();
    }

    private static void GuardDataItemFormat()
    {
      // The rewrite happens once; after that the cached string is reused.
      if (string.IsNullOrEmpty(_dataItemFormat))
      {
        _dataItemFormat = RewriteDataItemFormatString(DATA_ITEM_FORMAT);
      }
    }

    private static void GuardStackItemFormat()
    {
      if (string.IsNullOrEmpty(_stackItemFormat))
      {
        _stackItemFormat = RewriteStackFormatString(STACK_ITEM_FORMAT);
      }
    }

    private static void GuardExceptionStackItemFormat()
    {
      if (string.IsNullOrEmpty(_exceptionStackItemFormat))
      {
        _exceptionStackItemFormat = RewriteStackFormatString(EXCEPTION_STACK_ITEM_FORMAT);
      }
    }

    private static string RewriteStackFormatString(string format)
    {
      format = RewriteString(format, "filename", 0);
      format = RewriteString(format, "module", 1);
      format = RewriteString(format, "method", 2);
      format = RewriteString(format, "line", 3);
      format = RewriteString(format, "col", 4);
      return format;
    }

    private static string RewriteLogFormatString(string format)
    {
      format = RewriteString(format, "timestamp", 0);
      format = RewriteString(format, "category", 1);
      format = RewriteString(format, "message", 2);
      return format;
    }

    private static string RewriteDataItemFormatString(string format)
    {
      // "{name,34}: {value}" becomes "{0,34}: {1}".
      format = RewriteString(format, "name", 0);
      format = RewriteString(format, "value", 1);
      return format;
    }

    private static string RewriteString(string format, string name, int replacement)
    {
      return FormatRewriter.Replace(format, name, replacement.ToString());
    }

    #endregion
  }

  /// <summary>
  /// Rewrites every "{name...}" placeholder with a given name so that it uses a replacement text,
  /// keeping the rest of the template as it is.
  /// </summary>
  public class FormatRewriter
  {
    /// <summary>
    /// A MatchEvaluator receives only the Match, so the name and replacement of the current Replace
    /// call are passed to Replacer through these fields.
    /// </summary>
    private static string _find;
    private static string _replace;

    /// <summary>
    /// The lazy pattern makes each placeholder of the name its own match, so all are rewritten.
    /// The name must follow "{" directly, so "line" does not match inside "{filename".
    /// </summary>
    public static string Replace(string input, string find, string replacement)
    {
      // captures the text before and after the placeholder with the given name, e.g. {name,34}
      string pattern = "(?<pre>.*?{)(?<find>name)(?<post>[:,]{0,1}.*?})".Replace("name", find);
      // These have to be set before Regex.Replace calls Replacer.
      _find = find;
      _replace = replacement;

      string output = input;

      Regex myRegex = new Regex(pattern);
      Match match = myRegex.Match(input);
      // If nothing matches, the input is returned unchanged.
      if (match.Success)
      {

        output = Regex.Replace(input, pattern, new MatchEvaluator(Replacer));
      }

      return output;
    }

    private static string Replacer(Match match)
    {
      // The find group equals _find, so this swaps the name for the replacement. For example,
      // rewriting "line" in "{0,23} ({line,4}" gives pre "{0,23} ({", find "line" and post ",4}",
      // which yields "{0,23} ({3,4}".
      return match.Groups["pre"].Value
        + Regex.Replace(_find, match.Groups["find"].Value, _replace)
        + match.Groups["post"].Value;
    }
  }
}
