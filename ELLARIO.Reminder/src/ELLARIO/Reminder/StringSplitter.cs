/*
 * Thin helpers over string.Split that drop empty entries by default, so blank lines and doubled
 * separators vanish unless a caller passes other options.
 */
using System;

namespace ELLARIO.Reminder
{
	class StringSplitter
	{
		public static string[] SplitLines(string text)
		{
			return SplitLines(text, StringSplitOptions.RemoveEmptyEntries);
		}
		
		public static string[] SplitLines(string text, StringSplitOptions options)
		{
			// CRLF is listed before a bare LF, so a Windows line break counts as one separator and
			// leaves no stray carriage return.
			return text.Split(new string[] { "\r\n" , "\n"}, options);
		}

		public static string[] Split(string text, string splitter)
		{
			return Split(text, splitter, StringSplitOptions.RemoveEmptyEntries);
		}

		public static string[] Split(string text, string splitter, StringSplitOptions options)
		{
			return text.Split(new string[] {splitter}, options);
		}

		public static string[] Split(string text, params string[] splitters)
		{
			return Split(text, splitters, StringSplitOptions.RemoveEmptyEntries);
		}
		public static string[] Split(string text, string[] splitters, StringSplitOptions options)
		{
			return text.Split(splitters, options);
		}

	}
}
