using System;

namespace ELLARIO.Utility;

public class Numbers
{
    /// <summary>
    /// 	Takes the specified value and returns a human readable version with a data suffix
    /// </summary>
    /// <param name = "bytes">The value to be formatted.</param>
    /// <returns></returns>
    public static string GetBytes(long bytes)
    {
        // Convert.ToUInt64 throws OverflowException for negative input, so sizes below zero are
        // not formatted.
        return GetBytes(Convert.ToUInt64(bytes));
    }

    /// <summary>
    /// 	Takes the specified value and returns a human readable version with a data suffix
    /// </summary>
    /// <param name = "bytes">The value to be formatted.</param>
    /// <returns></returns>
    public static string GetBytes(ulong bytes)
    {
        // type counts how many times size was divided by 1024 and selects the suffix below.
        int type = 0;
        string suffix = "bytes";
        double size = bytes;

        // Stops after five divisions, so type can reach 5 (PB). Exactly 1024 is not divided: 1024
        // gives "1,024.00 bytes", 2048 gives "2.00 KB".
        while (size > 1024 && type <= 4)
        {
            type++;
            size /= 1024;
        }

        switch (type)
        {
            case 0:
                suffix = "bytes";
                break;
            case 1:
                suffix = "KB";
                break;
            case 2:
                suffix = "MB";
                break;
            case 3:
                suffix = "GB";
                break;
            case 4:
                suffix = "TB";
                break;
            case 5:
                suffix = "PB";
                break;
        }

        return string.Format("{0:N2} {1}", size, suffix);
    }

    /// <summary>
    /// Switches unit once the value would show more than three digits, e.g. 1000 gives "0.98" +
    /// separator + "KB", and 999 stays "999 bytes".
    /// </summary>
    public static string FormatBytes(double numBytes, string separator)
    {
        if (numBytes <= 999)
            return numBytes.ToString("0") + " bytes";

        if (numBytes <= 999 * 1024)
            return ThreeNonZeroDigits(numBytes / 1024) + separator + "KB";

        if (numBytes <= 999 * 1024 * 1024)
            return ThreeNonZeroDigits(numBytes / (1024 * 1024d)) + separator + "MB";

        // From here on the bounds use a double factor so the products do not overflow int
        // arithmetic.
        if (numBytes <= 999 * 1024 * 1024 * 1024.0)
            return ThreeNonZeroDigits(numBytes / (1024 * 1024 * 1024d)) + separator + "GB";

        if (numBytes <= 999 * 1024 * 1024 * 1024.0 * 1024)
            return ThreeNonZeroDigits(numBytes / (1024 * 1024 * 1024 * 1024d)) + separator + "TB";

        if (numBytes <= 999 * 1024 * 1024 * 1024.0 * 1024 * 1024)
            return ThreeNonZeroDigits(numBytes / (1024 * 1024 * 1024d * 1024 * 1024)) + separator + "PB";

        if (numBytes <= 999 * 1024 * 1024 * 1024.0 * 1024 * 1024 * 1024)
            return ThreeNonZeroDigits(numBytes / (1024 * 1024 * 1024d * 1024 * 1024 * 1024)) + separator + "EB";

        if (numBytes <= 999 * 1024 * 1024 * 1024.0 * 1024 * 1024 * 1024 * 1024)
            return ThreeNonZeroDigits(numBytes / (1024 * 1024 * 1024d * 1024 * 1024 * 1024 * 1024)) + separator + "ZB";

        return ThreeNonZeroDigits(numBytes / (1024 * 1024d * 1024 * 1024 * 1024 * 1024 * 1024 * 1024)) + separator + "YB";
    }



    /// <summary>
    /// Keeps about three significant digits: 123.4 gives "123", 12.34 gives "12.3", 1.234 gives
    /// "1.23".
    /// </summary>
    private static string ThreeNonZeroDigits(double value)
    {
        try
        {
            if (value >= 100)
                return value.ToString("N0");

            if (value >= 10)
                return value.ToString("0.0");

            return value.ToString("0.00");
        }
        catch
        {
        }
        return "0";
    }
}
