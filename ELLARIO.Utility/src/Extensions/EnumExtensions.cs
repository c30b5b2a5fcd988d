/*
 * Bit-flag helpers that convert enum values to Int32 and combine them with AND, OR and NOT. Has
 * and Is swallow conversion errors and return false, while Set, Add and Remove wrap them in
 * ArgumentException. HasAnyFlag uses Enum.HasFlag instead.
 */
using System;
using System.Linq;

namespace ELLARIO.Utility.Extensions;

public static class EnumExtensions
{
    public static bool Has<T>(this System.Enum @this, T value)
    {
        try
        {
            // True when every bit of value is also set in this, e.g. 6 with value 4 is true and 6
            // with value 1 is false; a value of 0 always gives true.
            return (Convert.ToInt32(@this) & Convert.ToInt32(value)) == Convert.ToInt32(value);
        }
        catch
        {
            return false;
        }
    }

    public static bool Is<T>(this System.Enum @this, T value)
    {
        try
        {
            return Convert.ToInt32(@this) == Convert.ToInt32(value);
        }
        catch
        {
            return false;
        }
    }

    public static T Set<T>(this T @this, int bit)
        where T : struct, IConvertible
    {
        try
        {
            // Sets bit number bit, e.g. bit 2 on 1 gives 5. Unboxing the int to T only succeeds
            // when T's underlying type is int; otherwise it throws and is rewrapped.
            return (T)(object)(Convert.ToInt32(@this) | (1 << bit));
        }
        catch (Exception ex)
        {
            throw new ArgumentException(string.Format(
                    "Could not append value from enumerated type",
                    typeof(T).Name),
                ex);
        }
    }

    public static T Add<T>(this System.Enum @this, T value)
    {
        try
        {
            // ORs both values, e.g. 1 with 4 gives 5; the same int-unboxing limit applies to T.
            return (T)(object)(Convert.ToInt32(@this) | Convert.ToInt32(value));
        }
        catch (Exception ex)
        {
            throw new ArgumentException(
                string.Format(
                    "Could not append value from enumerated type '{0}'.",
                    typeof(T).Name
                ), ex);
        }
    }
    public static T Remove<T>(this System.Enum @this, System.Enum value)
        where T : struct, IConvertible
    {
        try
        {
            int valInt = Convert.ToInt32(@this);
            int removeInt = Convert.ToInt32(value);
            // Clears value's bits from this, e.g. 7 with 2 removed gives 5.
            object result = valInt & (~removeInt);
            return (T)result;
        }
        catch (Exception ex)
        {
            throw new ArgumentException(
                string.Format(
                    "Could not remove value from enumerated type '{0}'.",
                    typeof(T).Name
                ), ex);
        }

    }

    public static bool HasAnyFlag(this System.Enum @this, params System.Enum[] flags)
    {
        for (int i = 0; i < flags.Length; i++)
        {
            // Enum.HasFlag throws when a flag is of a different enum type, and that exception is
            // not caught here.
            if (@this.HasFlag(flags[i]))
                return true;
        }

        return false;
    }

}
