/*
 * Appends timestamped lines to WLCalendarReminder.log in the application's base directory. Every
 * public method builds its text and then goes through the format-based Log. That Log lazily
 * creates the single instance that holds the file path.
 */
using System;
using System.Text;
using System.IO;

namespace ELLARIO.WLCalendarReminder
{
	class Logger
	{
		protected Logger() { }

		private static Logger _instance;
		/// <summary>
		/// The path is set once, on the first call, and reused by every later write.
		/// </summary>
		public static Logger Get()
		{
			if(_instance == null)
			{
				_instance = new Logger();
				string storageRoot = AppDomain.CurrentDomain.BaseDirectory;
				_instance.Filename = Path.Combine(storageRoot, "WLCalendarReminder.log");
			}
			return _instance;
		}

		private string Filename { get; set; }

		public static void Log(string msg)
		{
			// Passing msg as an argument rather than as the format keeps braces inside msg from
			// being read as placeholders.
			Log("{0}", msg);
		}

		public static void Log(string formatMsg, params object[] args)
		{
			var sb = new StringBuilder();
			// The 23-character stamp is padded to 25 so that messages start in the same column.
			sb.AppendFormat("{0,-25}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
			sb.Append(string.Format(formatMsg, args));

			try
			{
				using(StreamWriter sw = File.AppendText(Get().Filename))
				{
					sw.WriteLine(sb.ToString());
					sw.Flush();
				}
			}
			// A log that cannot be written must not keep the reminder from starting.
			catch (IOException) { }
			catch (UnauthorizedAccessException) { }
		}

		public static void LogParams(string msg, params object[] args)
		{
			var stringBuilder = new StringBuilder();
			int count = 0;
			foreach (var o in args)
			{
				// Each argument becomes a line of its index, left-aligned in 30 characters, and
				// its value. TrimEnd drops the last newline.
				stringBuilder.AppendFormat("{0,-30}: {1}\n", count++, o);
			}
			Log(msg + "\n" + stringBuilder.ToString().TrimEnd());
		}

		public static void LogStringParams(string msg, System.Collections.Generic.IEnumerable<string> strings)
		{
			var stringBuilder = new StringBuilder();
			int count = 0;
			foreach (var item in strings)
			{
				// Unlike LogParams, this right-aligns the index in 30 characters.
				stringBuilder.AppendFormat("{0,30}: {1}\n", count++, item);
			}
			Log(msg + "\n" + stringBuilder.ToString().TrimEnd());
		}
	}
}
