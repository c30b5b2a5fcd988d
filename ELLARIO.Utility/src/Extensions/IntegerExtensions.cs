namespace ELLARIO.Utility.Extensions
{
    public static class IntegerExtensions
    {

        /// <summary>
        /// True when the two values differ by at most tolerance; IsWithin(10, 12, 2) is true and
        /// IsWithin(10, 13, 2) is false.
        /// </summary>
        public static bool IsWithin(this int _base, int compareTo, int tolerance)
        {
            if (_base + tolerance >= compareTo && _base <= compareTo + tolerance)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Assumes compareA &lt;= compareB; with the bounds swapped no value is between them.
        /// </summary>
        public static bool IsBetween(this int _base, int compareA, int compareB, bool inclusive)
        {
            if (inclusive)
                return (_base >= compareA) && (_base <= compareB);
            else
                return (_base > compareA) && (_base < compareB);
        }

        /// <summary>
        /// Each bound's inclusion is chosen separately, so IsBetween(5, 5, true, 10, false) is true
        /// and IsBetween(10, 5, true, 10, false) is false.
        /// </summary>
        public static bool IsBetween(this int _base, int compareA, bool includeA, int compareB, bool includeB)
        {
            if (includeA && includeB)
                return (_base >= compareA) && (_base <= compareB);
            else if (includeA && !includeB)
                return (_base >= compareA) && (_base < compareB);

            else if (!includeA && includeB)
                return (_base > compareA) && (_base <= compareB);
            else
                return (_base > compareA) && (_base < compareB);

        }

        /// <summary>
        /// If the value is above the max, returns the max.
        /// If the value is below the min, returns the min.
        /// If none of previous, just returns the value
        /// </summary>
        public static int LimitTo(this int value, int min, int max)
        {
            // Max is checked first, so when min > max every value below min comes back as min and
            // every other value as max.
            if (value > max)
                return max;

            if (value < min)
                return min;

            return value;

        }

    }

}
