/*
 * Holds font samples as a list, with one untyped Source reference alongside them.
 */
namespace ELLARIO.Fonty
{
    using System.Collections.Generic;


    public class FontList : List<FontSample>
    {
        public object? Source;

        public FontList()
        {
        }
    }
}
