using System;
using System.Text;

namespace ELLARIO.Utility.Extensions
{
    /// <summary>
    /// Defines string extensions for C#
    /// </summary>
    public static class StringExtensions
    {

        /// <summary>
        /// Replaces escaped newlines in the string with the environment's newline
        /// </summary>
        /// <param name="text">the original string</param>
        /// <returns>the converted string</returns>
        public static string T(this string text)
        {
            if (text == null)
                return "";
            // Replaces the two-character text backslash-n, not a real newline character.
            return text.Replace("\\n", Environment.NewLine);
        }

        /// <summary>
        /// Replaces escaped newlines in the string with the environment's newline and does
        /// the string formatting with the arguments
        /// </summary>
        /// <param name="text">the original string</param>
        /// <param name="args">the arguments</param>
        /// <returns>the converted string</returns>
        public static string T(this string text, params object[] args)
        {
            if (text == null)
                return "";
            // The replacement happens before formatting, so a "\n" inside an argument value is
            // left as it is.
            return string.Format(text.Replace("\\n", Environment.NewLine), args);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that is substring of this object. If the
        /// text is shorter than the requested substring, the whole text is 
        /// returned instead of raising exception
        /// </summary>
        /// <param name="text">
        /// This is a <see cref="System.String"/>
        /// </param>
        /// <param name="start">
        /// This is a <see cref="System.Int32"/>
        /// </param>
        /// <param name="length">
        /// This is a <see cref="System.Int32"/>
        /// </param>
        /// <returns>
        /// This is a <see cref="System.String"/>
        /// </returns>
        public static string TrySubstring(this string text, int start, int length)
        {
            // Only the end is checked; a start past the text with a length that still fits, or a
            // negative start, still throws. A null text throws too.
            if (text.Length >= (start + length))
                return text.Substring(start, length);
            else
                return text;
        }

        /// <summary>
        /// Returns the trimmed <see cref="System.String"/> if it has data; otherwise
        /// the text is returned unchanged
        /// </summary>
        /// <param name="text">
        /// This is a <see cref="System.String"/>
        /// </param>
        /// <returns>
        /// This is a <see cref="System.String"/>
        /// </returns>
        /// <seealso cref="System.String.Trim()">
        /// </seealso>
        public static string TryTrim(this string text)
        {
            // Whitespace-only text has data here, so it is trimmed to an empty string.
            if (text.HasData())
                return text.Trim();
            return text;

        }

        #region String helpers

        /// <summary>
        /// Keeps empty entries, so "a,,b".Split(",") gives three parts.
        /// </summary>
        public static string[] Split(this string @this, string splitter)
        {
            return @this.Split(new string[] { splitter }, StringSplitOptions.None);
        }

        public static string[] SplitRemoveEmpties(this string @this, string splitter)
        {
            return @this.Split(new string[] { splitter }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static string[] SplitRemoveEmpties(this string @this, char splitter)
        {
            return @this.Split(new char[] { splitter }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Parts whose trimmed text equals removed are blanked, and the re-split then drops them;
        /// "a, x ,b" with removed "x" gives "a" and "b". The parts that stay are not trimmed.
        /// </summary>
        public static string[] SplitRemove(this string @this, string separator, string removed)
        {
            string[] parts = @this.SplitRemoveEmpties(separator);

            for (int i = 0; i <= parts.Length - 1; i++)
            {
                if (parts[i].Trim() == removed)
                    parts[i] = "";
            }

            string joined = string.Join(separator, parts);

            return joined.SplitRemoveEmpties(separator);
        }

        public static string RemoveDelimited(this string @this, string separator, string removed)
        {
            return string.Join(separator, @this.SplitRemove(separator, removed));
        }

        public static bool IsNullOrEmpty(this string @this)
        {
            return string.IsNullOrEmpty(@this);
        }

        public static bool IsNotNullOrEmpty(this string @this)
        {
            return (!string.IsNullOrEmpty(@this));
        }

        public static bool HasData(this string @this)
        {
            return !string.IsNullOrEmpty(@this);
        }

        /// <summary>
        /// An empty oldValue appends newValue to the end; a null oldValue leaves the text
        /// unchanged.
        /// </summary>
        public static string ReplaceEnd(this string @this, string oldValue, string newValue)
        {
            if (oldValue == null) return @this;
            if (!string.IsNullOrEmpty(oldValue) && !@this.EndsWith(oldValue))
                return @this;

            return @this.Substring(0, @this.Length - oldValue.Length) + newValue;
        }

        /// <summary>
        /// An empty oldValue puts newValue in front; the check uses the current culture, as
        /// EndsWith does in ReplaceEnd.
        /// </summary>
        public static string ReplaceStart(this string @this, string oldValue, string newValue)
        {
            if (oldValue == null) return @this;
            if (!string.IsNullOrEmpty(oldValue) && !@this.StartsWith(oldValue))
                return @this;

            return newValue +
                @this.Substring(oldValue.Length, @this.Length - oldValue.Length);
        }

        public static string EnsureStartsWith(this string @this, string value)
        {
            if (@this.StartsWith(value)) return @this;

            return value + @this;
        }

        public static string EnsureEndsWith(this string @this, string value)
        {
            if (@this.EndsWith(value)) return @this;

            return @this + value;
        }

        /// <summary>
        /// Zero or a negative total gives an empty string.
        /// </summary>
        public static string Repeat(this string @this, int total)
        {
            StringBuilder sb = new StringBuilder();
            while (total-- > 0)
            {
                sb.Append(@this);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Empty text throws at Substring(0, 1); only the first character changes.
        /// </summary>
        public static string Capitalize(this string @this)
        {
            return @this.Substring(0, 1).ToUpper() +
                @this.Substring(1, @this.Length - 1);
        }


        #endregion
    }
}
