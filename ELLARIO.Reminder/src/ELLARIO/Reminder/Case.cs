/*
 * Upper-cases the first character of text; null or empty text comes back unchanged.
 */
using System;

namespace ELLARIO.Reminder
{
  public class Case
  {
    public static string SentenceCase(string text)
    {
      if (string.IsNullOrEmpty(text))
        return text;

      return text.Substring(0, 1).ToUpper() + text.Substring(1, text.Length - 1);
    }
  }
}
