/*
 * Holds one diagnostic record: severity, message, the object it concerns, an optional exception,
 * formatted stack text and a free Tag. The non-empty constructors stamp local time, and the
 * exception constructors take the exception's message and turn its stack trace into lines through
 * StackTraceService.ParseStackTrace. ToString puts these parts together into one line of text.
 */
using System;
using System.Text;

namespace ELLARIO.Utility.Diagnostics
{
    public class Error
    {
        #region core properties

        public virtual System.Int32 ID { get; set; }

        public virtual System.DateTime Timestamp { get; set; }

        /// <summary>
        /// Severity: required
        /// </summary>
        public virtual Severity Severity { get; set; }

        /// <summary>
        /// Message: required
        /// </summary>
        public virtual System.String Message { get; set; }

        public virtual Exception Exception { get; set; }

        public virtual object SourceObject { get; set; }

        public virtual System.String StackTrace { get; set; }

        public virtual System.Object Tag { get; set; }

        #endregion

        public Error()
        {
        }

        public Error(Severity severity, object sourceObject, string message)
        {
            Severity = severity;
            Message = message;
            SourceObject = sourceObject;
            Timestamp = DateTime.Now;
        }

        public Error(Severity severity, object sourceObject, Exception ex)
            : this(severity, sourceObject, ex.Message)
        {
            // ParseStackTrace uses the exception template of the shared StackTraceService
            // instance. An exception that was never thrown has a null StackTrace, and then the
            // text is "(no stacktrace found)".
            StackTrace = StackTraceService.ParseStackTrace(ex);
        }

        public Error(Severity severity, object sourceObject, Exception ex, string message)
            : this(severity, sourceObject, ex.Message)
        {
            StackTrace = StackTraceService.ParseStackTrace(ex);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("[{0}] ", Severity);

            // Message wins over Exception.Message. The constructors never set Exception, so the
            // fallback is used only when the property is set by hand and Message is null.
            if (Message != null)
            {
                sb.Append(Message);
                sb.Append(" ");
            }
            else if (Exception != null)
            {
                sb.Append(Exception.Message);
                sb.Append(" ");
            }

            if (SourceObject == null)
            {
                // The space after the message plus the leading space here gives two spaces. With
                // message "Disk full" and no source object, the result reads "[<severity>] Disk
                // full  on [null]".
                sb.Append(" on [null]");
            }
            else
            {
                sb.AppendFormat(" on [{0}]", SourceObject);
            }

            if (StackTrace != null)
            {
                // The stack text is added straight after the closing bracket, with no separator.
                sb.Append(StackTrace);
            }

            return sb.ToString();
        }


    }

}
