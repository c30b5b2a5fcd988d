/*
 * Returns true for null and for an empty string; any other object, including a non-string, gives
 * false.
 */
namespace ELLARIO.Utility.Extensions
{
    public static class ObjectExtensions
    {
        public static bool IsNullOrEmpty(this object item)
        {
            if (item == null)
                return true;
            string str = item as string;
            return str != null && str.IsNullOrEmpty();
        }

    }

}
