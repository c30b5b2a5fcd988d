/*
 * Provides enum attributes and a converter. EnumDefaultAttribute stores an int on an enum.
 * EnumDefaultValueAttribute builds a DefaultValueAttribute from a value's type and text.
 * EnumDescriptionConverter maps enum members to and from the text of their DescriptionAttribute,
 * using the member name when a member has none. Its static lookups search the enum's public fields
 * by reflection. The converter overrides send strings and enum values through these lookups, and
 * GetStandardValues lists the members for a property grid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Collections;
using System.Text;

namespace ELLARIO.Utility.EnumUtility
{
    #region Enumerations
    /// <summary>
    /// The attribute may sit on an enum only, once, and is not inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum, Inherited = false, AllowMultiple = false)]
    public sealed class EnumDefaultAttribute : Attribute
    {
        private int m_Value;

        public EnumDefaultAttribute(int value)
        {
            Value = value;
        }

        public int Value
        {
            get { return m_Value; }
            private set { m_Value = value; }
        }

    }
    #endregion

    #region Default attribute with predefined attribute
    /// <summary>
    /// The value's runtime type and its ToString text go to the base constructor, which converts
    /// the text back to that type. An enum member is therefore stored through its name, and a null
    /// value throws.
    /// </summary>
    public class EnumDefaultValueAttribute : DefaultValueAttribute
    {
        public EnumDefaultValueAttribute(object value)
            : base(value.GetType(), value.ToString())
        {
        }
    }
    #endregion


    /// <summary>
    /// Facilitates conversion from Enumeration Value to Description String, using DescriptionAttribute.
    /// <remarks>
    /// <para>To use a Enumeration with this converter, use the <code>TypeConverter</code> attribute on the Enumeration.</para>
    /// <para>Override the GetStandardValues() method to change behavior.</para>
    /// </remarks>
    /// </summary>
    public class EnumDescriptionConverter : EnumConverter
    {
        /// <summary>
        /// The enum type this converter works for. The lookups and GetStandardValues reflect over
        /// it.
        /// </summary>
        protected Type _enumType = null;

        public EnumDescriptionConverter(Type type)
            : base(type)
        {
            _enumType = type;
        }

        #region methods
        public static string GetEnumDescription(Enum value)
        {
            // A combined flags value or an undefined number gives a text such as "Read, Write" or
            // "5". That text names no field, so the method returns null.
            FieldInfo fi = value.GetType().GetField(value.ToString());

            if (fi == null)
                return null;

            DescriptionAttribute[] attributes =
                (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // The first DescriptionAttribute's text is used when there is one; otherwise the
            // member name is returned.
            return ((attributes.Length != 0) ? attributes[0].Description : value.ToString());
        }

        // This is the procedure you call to retrieve an Enumeration value's description
        public static string GetEnumDescription(Type enumType, string name)
        {

            string description = "";
            // An exact field-name match, so "Blue" finds the member, but "2" or "blue" do not.
            FieldInfo fi = enumType.GetField(name);
            if ((fi == null))
            {
                string[] Names = System.Enum.GetNames(enumType);
                int index = System.Array.IndexOf(Names, name);
                if (index >= 0)
                {
                    fi = enumType.GetField(name);
                }
            }

            //// if the input is the Enumeration then get the description
            if ((fi == null))
            {
                // Text that is not a field name is parsed as a number or a list of names. With
                // Blue = 2, "2" becomes "Blue" and is looked up again. Text that parses to nothing
                // throws ArgumentException.
                name = System.Enum.Parse(enumType, name).ToString();
                fi = enumType.GetField(name);
                // An undefined number or combined flags name no single member: the text stands.
                if (fi == null)
                    return name;
            }

            DescriptionAttribute[] attributes =
                (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);


            description = ((attributes.Length != 0) ? attributes[0].Description : name);
            return description;
        }

        public static object GetEnumValue(Type enumType, string description)
        {
            // The enum's public fields include the instance field holding the underlying value as
            // well as the member fields.
            FieldInfo[] fields = enumType.GetFields();

            //// Find the field with the description
            ///
            foreach (FieldInfo field in fields)
            {
                DescriptionAttribute[] attributes =
                    (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);

                // Fields are checked in order, and the first field whose description or name
                // equals the text wins. With [Description("Dark blue")] Navy, both "Dark blue" and
                // "Navy" return Navy.
                if (attributes.Length != 0)
                {
                    if (attributes[0].Description == description)
                    {
                        // For a static field the target argument is ignored, so passing the name
                        // still reads the member's value.
                        return field.GetValue(field.Name);
                    }
                }

                if (field.Name == description)
                {
                    return field.GetValue(field.Name);
                }


            }
            // When no field matches, Enum.Parse still accepts numbers and comma lists and throws
            // ArgumentException on anything else.
            return Enum.Parse(enumType, description);
        }
        #endregion
        #region overrides

        //// Type converter operators
        ///
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {

            //// Enum to String
            ///
            if (value is Enum && destinationType == typeof(string))
            {

                // A combined flags value gives null here, as GetEnumDescription shows.
                return GetEnumDescription((Enum)value);

            }
            else if (value is string && destinationType == typeof(string))
            {
                //// Got String to String
                return GetEnumDescription(_enumType, value.ToString());
            }
            else if (destinationType == typeof(System.Enum))
            {
                // Even when the destination is Enum, the result is the description string, not an
                // enum value.
                return GetEnumDescription(_enumType, value.ToString());
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Accepts a description or a member name, so both the display text and the plain
                // name convert back to the value.
                return GetEnumValue(_enumType, value.ToString());
            }
            else if (value is System.Enum)
            {
                // The enum's name is looked up again under this converter's type, which returns
                // its description text.
                return GetEnumDescription(_enumType, value.ToString());
            }
            return base.ConvertFrom(context, culture, value);

        }

        //// For Standard Values ( PropertyGrid )
        ///
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Returning true lets a property grid offer the list from GetStandardValues as a
            // dropdown.
            return true;
        }
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ArrayList results = new ArrayList();

            FieldInfo[] fields = _enumType.GetFields();

            //// Name Value pair
            ///
            foreach (FieldInfo field in fields)
            {
                // Only fields of the enum's own type are members; this drops the instance field
                // holding the underlying value.
                if (field.FieldType == _enumType)
                {
                    DescriptionAttribute[] attributes =
                        (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);

                    if (attributes.Length != 0)
                    {
                        // Both branches add the member's value, so every member is listed in field
                        // order whether or not it has a description.
                        results.Add(field.GetValue(field.Name));
                    }
                    else
                    {
                        results.Add(field.GetValue(field.Name));
                    }

                }

            }
            return new TypeConverter.StandardValuesCollection(results);
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return base.CanConvertTo(context, destinationType);
        }
        #endregion

        /// <summary>
        /// Compares the value's text with the names of public static members, case-sensitively. A
        /// match returns its description, or an empty string if it has none. No match returns the
        /// value's text, and any exception, such as a null value, returns null.
        /// </summary>
        public static string GetEnumValueDescription(Type t, object value)
        {
            try
            {
                string svalue = value.ToString();
                MemberInfo[] members =
                    t.GetMembers(BindingFlags.Public | BindingFlags.Static);
                foreach (MemberInfo member in members)
                {
                    if (string.Compare(value.ToString(), member.Name, false) == 0)
                    {
                        object[] attributes = member.GetCustomAttributes(typeof(DescriptionAttribute), false);
                        System.Text.StringBuilder sb = new StringBuilder();
                        if (attributes != null)
                        {
                            foreach (DescriptionAttribute d in attributes)
                            {
                                sb.AppendFormat("{0}", d.Description);
                            }
                        }
                        return sb.ToString();
                    }
                }

                return svalue;

            }
            catch (Exception)
            {
            }
            return null;
        }



    }



}
