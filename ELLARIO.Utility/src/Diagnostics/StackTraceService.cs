/*
 * Turns call stacks and exception stack text into lines built from templates whose placeholders
 * are names such as {filename} or {line}. The constructors rewrite each name to its argument
 * position before storing a template. One shared instance, made on the first Get or replaced by
 * the three-argument constructor, supplies the templates for the static methods. GetStackTrace
 * lists live frames that have file names. ParseStackTrace reads exception stack text line by line
 * with a regular expression. GetInnerExceptions walks an exception chain and adds type, message,
 * Data entries and the parsed trace for each exception.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;

namespace ELLARIO.Utility.Diagnostics
{
    public class StackTraceService
    {

        #region members

        /// <summary>
        /// Static and shared by all calls: the file of the first captured frame, found once and
        /// then used to leave out every frame from that same file.
        /// </summary>
        private static string _currentFileName = "";

        /// <summary>
        /// Each brace holds an argument name and, after the comma, a field width as in composite
        /// formatting. The names become positions only once the constructors rewrite them.
        /// </summary>
        private const string STACK_ITEM_FORMAT = "{filename,23} ({line,4},{col,3}):   {method}";
        private const string EXCEPTION_STACK_ITEM_FORMAT = "{filename,27} ({line,4}):   {module}.{method}";
        private const string DATA_ITEM_FORMAT = "{name,34}: {value}";

        public virtual string CurrentFileName { get; private set; }

        public virtual string DataItemFormat { get; }
        public virtual string StackItemFormat { get; }
        public virtual string ExceptionStackItemFormat { get; }

        /// <summary>
        /// Static methods read their templates from this field, so whichever instance was stored
        /// last decides the output for all callers.
        /// </summary>
        private static StackTraceService _instance;
        #endregion

        #region constructors

        /// <summary>
        /// This constructor does not store itself in _instance; only Get does that when the field
        /// is still empty.
        /// </summary>
        public StackTraceService()
        {
            DataItemFormat = RewriteDataItemFormatString(DATA_ITEM_FORMAT);
            StackItemFormat = RewriteStackFormatString(STACK_ITEM_FORMAT);
            ExceptionStackItemFormat = RewriteStackFormatString(EXCEPTION_STACK_ITEM_FORMAT);
        }

        public StackTraceService(string dataItemFormat, string stackItemFormat, string exceptionStackItemFormat)
        {
            DataItemFormat = RewriteDataItemFormatString(dataItemFormat);
            StackItemFormat = RewriteStackFormatString(stackItemFormat);
            ExceptionStackItemFormat = RewriteStackFormatString(exceptionStackItemFormat);
            // Building an instance with custom templates replaces the shared one, so later static
            // calls use these templates.
            _instance = this;
        }

        #endregion

        #region methods
        public static StackTraceService Get()
        {
            if (_instance == null)
            {
                _instance = new StackTraceService();
            }
            return _instance;
        }

        public static string GetStackTrace()
        {
            StackTraceService sts = Get();
            return GetStackTrace(sts.StackItemFormat);
        }

        public static string GetStackTrace(string format)
        {
            // A limit of -1 never equals the count of written frames, so every frame is listed. An
            // offset of 2 skips frame 0, which is the three-argument overload, and frame 1, which
            // is this method.
            return GetStackTrace(format, -1, 2);
        }

        public static string GetStackTrace(string format, int nFramesToReturn)
        {
            return GetStackTrace(format, nFramesToReturn, 2);
        }

        public static string GetStackTrace(string format, int nFramesToReturn, int nFrameOffset)
        {
            // Passing true captures file, line and column data. Frames from code without debug
            // symbols have no file name and are skipped below.
            StackTrace st = new StackTrace(true);
            return GetStackTrace(st, format, nFramesToReturn, nFrameOffset);
        }

        private static string GetStackTrace(StackTrace st, string format, int nFramesToReturn, int nFrameOffset)
        {
            int i;
            int nFramesReturned;

            StringBuilder sb = new StringBuilder();
            nFramesReturned = 0;

            //// The first frame identifies this file
            ///

            try
            {
                // Frame 0 belongs to this file, so its name marks the frames to leave out. If it
                // has no file name, the field stays empty and the lookup is tried again on the
                // next call.
                if (string.IsNullOrEmpty(_currentFileName))
                {
                    StackFrame sf = st.GetFrame(0);
                    _currentFileName = sf.GetFileName();
                }
            }
            catch
            {
            }


            for (i = nFrameOffset; i <= st.FrameCount - 1; ++i)
            {
                StackFrame sf = st.GetFrame(i);

                // Frames without a file name are not written and do not count toward the limit.
                if (sf.GetFileName() == null)
                {
                    //// Just skip without a file name
                    ///
                }
                else
                {
                    //// Skip frames from this file
                    ///
                    if (sf.GetFileName() == _currentFileName)
                        continue;

                    if (sb.Length > 0)
                        sb.AppendLine();

                    // The arguments go in the order filename, module, method, line, column,
                    // matching positions 0 to 4 of the rewritten template. A live frame gives no
                    // module, so a placeholder text fills that slot.
                    sb.AppendFormat(format, Path.GetFileName(sf.GetFileName()),
                        "module_dummy",
                        sf.GetMethod().ToString(),
                        sf.GetFileLineNumber().ToString(),
                        sf.GetFileColumnNumber().ToString());

                    ++nFramesReturned;
                    // Only written frames are counted. With a limit of 3, the text holds the first
                    // three frames from other files that have file names; a limit of 0 or less
                    // lists them all.
                    if (nFramesReturned == nFramesToReturn)
                    {
                        return sb.ToString();
                    }
                }
            }
            return sb.ToString();
        }

        public string GetInnerExceptions(Exception ex)
        {
            // The templates come from the shared instance that Get returns, not from this object's
            // own properties.
            StackTraceService sts = Get();

            string dataItemFormat = sts.DataItemFormat;
            string exceptionStackItemFormat = sts.ExceptionStackItemFormat;

            StringBuilder sb = new StringBuilder();
            // The chain is walked from the outermost exception inward. Each exception starts a new
            // block, separated from the previous block by a line break.
            while (ex != null)
            {
                if (sb.Length > 0)
                    sb.AppendLine();

                //// Append the exception out
                sb.AppendLine(string.Format(dataItemFormat, ex.GetType().ToString(), ex.Message));

                //// Append any data attached to the exception
                foreach (DictionaryEntry de in ex.Data)
                {
                    // A null key or value is written as "Nothing".
                    string strKey = "Nothing";
                    //// Be safe since key is an object
                    if (de.Key != null) strKey = de.Key.ToString();

                    string strValue = "Nothing";
                    //// Be safe since value is an object
                    if (de.Value != null) strValue = de.Value.ToString();

                    sb.AppendLine(string.Format(dataItemFormat, strKey, strValue));
                }

                string strStackTrace = ParseStackTrace(exceptionStackItemFormat, ex.StackTrace);
                // Text with no matching lines gives an empty result and adds nothing here.
                if (!string.IsNullOrEmpty(strStackTrace))
                    sb.Append(strStackTrace);

                ex = ex.InnerException;
            }

            return sb.ToString();
        }

        public static string ParseStackTrace(Exception ex)
        {
            StackTraceService sts = Get();
            return ParseStackTrace(sts.ExceptionStackItemFormat, ex.StackTrace);
        }

        public static string ParseStackTrace(string format, string stacktrace)
        {
            StringBuilder sb = new StringBuilder();
            string restring =
                @"\W+ at (?<module>.*[.].*)[.](?<method>.*) in .*[\\|/](?<filename>.*):line (?<line>\d+)";
            if (stacktrace == null) return "(no stacktrace found)";

            // Each platform newline becomes one '\r' so that a single-character split gives one
            // piece per stack line.
            stacktrace = stacktrace.Replace(Environment.NewLine, "\r");
            List<string> shards = new List<string>(stacktrace.Split('\r'));
            foreach (string shard in shards)
            {
                Match m = Regex.Match(shard, restring);

                if (m.Success)
                {
                    string module = m.Groups["module"].Value;
                    string method = m.Groups["method"].Value;
                    string filename = m.Groups["filename"].Value;
                    string line = m.Groups["line"].Value;

                    if (sb.Length > 0)
                        sb.AppendLine();

                    // The exception text holds no column, so a placeholder text fills position 4.
                    sb.AppendFormat(string.Format(format,
                        filename,
                        module,
                        method,
                        line,
                        "col_dummy"));
                }
            }
            return sb.ToString();

        }
        #endregion

        #region private methods

        private static string RewriteStackFormatString(string format)
        {
            // These positions follow the argument order that both GetStackTrace and
            // ParseStackTrace pass to the template.
            format = RewriteString(format, "filename", 0);
            format = RewriteString(format, "module", 1);
            format = RewriteString(format, "method", 2);
            format = RewriteString(format, "line", 3);
            format = RewriteString(format, "col", 4);
            return format;
        }

        private static string RewriteDataItemFormatString(string format)
        {
            format = RewriteString(format, "name", 0);
            format = RewriteString(format, "value", 1);
            return format;
        }

        private static string RewriteString(string format, string name, int replacement)
        {
            return Formats.FormatRewriter.Replace(format, name, replacement.ToString());
        }
        #endregion

    }

}
