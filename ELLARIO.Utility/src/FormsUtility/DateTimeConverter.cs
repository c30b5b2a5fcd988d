/*
 * Type converter that lets a property grid or designer turn text into DateTime values. It also
 * displays DateTime values in a fixed month/day/year, 12-hour form.
 */
using System;
using System.Drawing.Design;
using System.Globalization;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Permissions;

namespace ELLARIO.Utility.FormsUtility
{
	public class DateTimeConverter : TypeConverter
	{
		[DebuggerNonUserCode]
		public DateTimeConverter()
		{
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			bool result;
			if (sourceType == typeof(string))
			{
				result = true;
			}
			else
			{
				result = base.CanConvertFrom(context, sourceType);
			}
			return result;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			object result;
			if (value is string)
			{
				// Parses with the current thread culture rather than the culture argument; text
				// that isn't a date throws FormatException.
				result = DateTime.Parse((string)value);
			}
			else
			{
				if (value is DateTime)
				{
					DateTime dateTime = (DateTime)value;
					result = dateTime.ToString("M/d/yyyy h:mm:ss tt");
				}
				else
				{
					result = base.ConvertFrom(context, culture, value);
				}
			}
			return result;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			object result;
			if (value is DateTime)
			{
				// destinationType is ignored here. Month, day and hour have no leading zeros, and
				// the date separator and AM/PM marker follow the current culture.
				result = ((DateTime)value).ToString("M/d/yyyy h:mm:ss tt");
			}
			else
			{
				result = base.ConvertTo(context, culture, value, destinationType);
			}
			return result;
		}
	}
}
