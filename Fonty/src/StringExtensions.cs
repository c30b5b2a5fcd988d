/*
 * T is shorthand for string.Format; IsNotBlank treats whitespace-only strings as not blank.
 */
namespace ELLARIO.Fonty
{
  public static class StringExtensions
  {
    public static string T(this string format, params object[] args)
    {
      return string.Format(format, args);
    }

    public static bool IsNotBlank(this string self)
    {
      return !string.IsNullOrEmpty(self);
    }
  }
}
