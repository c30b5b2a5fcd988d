namespace ELLARIO.Utility.Extensions
{
    public static class LongExtensions
    {
        /// <summary>
        /// Determines if the BASE given is within the identified tolerance plus or minus the compareTo
        /// </summary>
        public static bool IsWithin(this long _base, long compareTo, long tolerance)
        {
            if (_base + tolerance >= compareTo && _base <= compareTo + tolerance)
            {
                return true;
            }
            return false;
        }

    }
}
