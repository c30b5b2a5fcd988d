/*
 * Converts between ColorEnum values, their Description texts and System.Drawing.Color, building on
 * EnumDescriptionConverter. Strings are looked up as descriptions or names and become enum values,
 * and enum values become description text in both directions. A Color becomes text: ConvertFrom
 * returns its ToString form, and ConvertTo returns its Name whatever the destination type.
 * Anything else goes to the base converter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace ELLARIO.Utility.EnumUtility
{
    public class ColorEnumConverter : EnumDescriptionConverter
    {
        public ColorEnumConverter()
            : base(typeof(ColorEnum))
        {
        }


        #region overrides
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                return GetEnumValue(_enumType, (string)value);
            }
            else if (value is Color)
            {
                // ToString gives the bracketed form, so Color.Red gives "Color [Red]", while
                // ConvertTo below gives just "Red".
                return ((Color)value).ToString();
            }
            else if (value is Enum)
            {
                return GetEnumDescription((Enum)value);
            }
            return base.ConvertFrom(context, culture, value);

        }



        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is Enum && destinationType == typeof(string))
            {
                return GetEnumDescription((Enum)value);
            }
            else if (value is Color)
            {
                // This branch ignores destinationType, so it returns a string even when another
                // type was asked for.
                return ((Color)value).Name;
            }
            else if (value is string && destinationType == typeof(string))
            {
                return GetEnumDescription(_enumType, (string)value);
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

        }
        #endregion overrides




    }

}
