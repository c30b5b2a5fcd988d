/*
 * Extension helpers on arrays: null-or-empty checks, copying an array without one element, and
 * length guards that return true or throw ArgumentException with the caller's message.
 */
namespace ELLARIO.Utility.Extensions;

using System;

public static class ArrayExtensions
{
    public static bool HasData(this Array @base)
    {
        return @base != null && @base.Length > 0;
    }

    public static bool HasData(this string[] @base)
    {
        return @base != null && @base.Length != 0;
    }

    /// <summary>
    /// Builds an array one shorter by copying the block before index and the block after it, so
    /// {a,b,c} with index 1 gives {a,c}. An empty source makes the new length -1 and throws, and an
    /// index outside 0..Length-1 makes Array.Copy throw.
    /// </summary>
    public static string[] RemoveAt(this string[] source, int index)
    {
        string[] dest = new string[source.Length - 1];
        if (index > 0)
            Array.Copy(source, 0, dest, 0, index);

        if (index < source.Length - 1)
            Array.Copy(source, index + 1, dest, index, source.Length - index - 1);

        return dest;
    }

    /// <summary>
    /// Returns true only so it can sit inside a condition; a too-short array throws rather than
    /// returning false.
    /// </summary>
    public static bool EnsureAtLeast(this string[] source, int min, string errorMessage)
    {
        if (source.Length < min)
            throw new ArgumentException(errorMessage);

        return true;
    }

    public static bool EnsureAtMost(this string[] source, int max, string errorMessage)
    {
        if (source.Length > max)
            throw new ArgumentException(errorMessage);

        return true;
    }

    /// <summary>
    /// Same two-block copy as the string overload, for any element type.
    /// </summary>
    public static T[] RemoveAt<T>(this T[] source, int index)
    {
        T[] dest = new T[source.Length - 1];
        if (index > 0)
            Array.Copy(source, 0, dest, 0, index);

        if (index < source.Length - 1)
            Array.Copy(source, index + 1, dest, index, source.Length - index - 1);

        return dest;
    }
}
