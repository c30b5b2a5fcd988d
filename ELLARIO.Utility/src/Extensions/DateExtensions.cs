/*
 * Tests whether two DateTime values lie within a tolerance of each other in either direction, with
 * both bounds inclusive.
 */
using System;

namespace ELLARIO.Utility.Extensions;

public static class DateExtensions
{
    /// <summary>
    /// The tolerance's Ticks are read as a duration, so new DateTime(0).AddMinutes(5) means five
    /// minutes.
    /// </summary>
    public static bool IsWithin(this DateTime @base, DateTime compareTo, DateTime tolerance)
    {
        var tol = TimeSpan.FromTicks(tolerance.Ticks);

        if (@base + tol >= compareTo && @base <= compareTo + tol)
        {
            return true;
        }

        return false;
    }
    
    public static bool IsWithin(this DateTime @base, DateTime compareTo, TimeSpan tolerance)
    {
        if (@base + tolerance >= compareTo && @base <= compareTo + tolerance)
        {
            return true;
        }

        return false;
    }

}
