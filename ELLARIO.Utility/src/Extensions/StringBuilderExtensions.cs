/*
 * Removes the last startFromEnd characters in place and returns the same builder; 2 on "abcde"
 * leaves "abc".
 */
using System.Text;

namespace ELLARIO.Utility.Extensions
{
    public static class StringBuilderExtensions
    {
        public static StringBuilder Remove(this StringBuilder sb, int startFromEnd)
        {
            sb.Remove(sb.Length - startFromEnd, startFromEnd);
            return sb;
        }

    }

}
