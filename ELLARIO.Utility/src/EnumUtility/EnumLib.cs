/*
 * Lists an enum's members together with their Description texts, either as a DataTable with
 * numeric ID, name and description columns or as a dictionary keyed by description. Both take the
 * text from EnumDescriptionConverter.GetEnumDescription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace ELLARIO.Utility.EnumUtility
{
    public class EnumLib
    {
        public static string GetDescription(Enum value)
        {
            return EnumDescriptionConverter.GetEnumDescription(value);
        }

        public static DataTable GetEnumAsDataTable(Type EnumType)
        {
            DataTable t = new DataTable();
            t.Columns.Add(new DataColumn("EnumID", typeof(Int32)));
            t.Columns.Add(new DataColumn("Enum", typeof(String)));
            t.Columns.Add(new DataColumn("Description", typeof(String)));
            // Each value is unboxed as Int32, so the enum's underlying type must be int; an enum
            // based on byte or long throws InvalidCastException here.
            foreach (Int32 enm in Enum.GetValues(EnumType))
            {
                Enum enumValue = (Enum)Enum.ToObject(EnumType, enm);
                t.Rows.Add(new object[] { enm, enumValue.ToString(), EnumDescriptionConverter.GetEnumDescription(enumValue) });
            }
            return t;
        }

        public static Dictionary<string, Enum> GetEnumAsDictionary(Type enumType)
        {
            Dictionary<string, Enum> d = new Dictionary<string, Enum>();
            foreach (Enum enm in Enum.GetValues(enumType))
            {
                // Add throws ArgumentException on a repeated key, so two members with the same
                // description, or two names sharing one value, make this method fail.
                d.Add(EnumDescriptionConverter.GetEnumDescription(enm), enm);
            }
            return d;
        }

    }
}
