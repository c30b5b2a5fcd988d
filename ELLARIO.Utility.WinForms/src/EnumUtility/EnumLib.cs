using System;
using System.Windows.Forms;

namespace ELLARIO.Utility.WinForms.EnumUtility
{
    public class EnumLib
    {
        /// <summary>
        /// Performs setup of an enum combobox using a BindingSource object.
        /// </summary>
        /// <param name="enumType">Enum to convert to position.</param>
        /// <param name="ctl">ListControl able to host a BindingSource the control will be automatically filled with the corresponding keys and values.</param>
        public static void FillListControl(Type enumType, ListControl ctl)
        {
            ctl.DataSource =
                new BindingSource(
                    Utility.EnumUtility.EnumLib.GetEnumAsDictionary(enumType),
                    null);
            // Each dictionary entry shows its Key in the list and yields its Value as
            // SelectedValue.
            ctl.ValueMember = "Value";
            ctl.DisplayMember = "Key";
        }

        /// <summary>
        /// Performs setup of an enum combobox using a BindingSource object.
        /// </summary>
        /// <param name="enumType">Enum to convert to position.</param>
        /// <param name="ctl">ListControl able to host a BindingSource the control will be automatically filled with the corresponding keys and values.</param>
        /// <param name="selection">Default selected value</param>
        public static void FillListControl(Type enumType, ListControl ctl, Enum selection)
        {
            EnumLib.FillListControl(enumType, ctl);
            // SelectedValue is matched against the Value of each entry, so selection must be of
            // the type the dictionary stores as values.
            ctl.SelectedValue = selection;
        }

        /// <summary>
        /// Performs setup of an enum combobox using a BindingSource object.
        /// </summary>
        /// <param name="enumType">Enum to convert to position.</param>
        /// <param name="ctl">ListControl able to host a BindingSource the control will be automatically filled with the corresponding keys and values.</param>
        /// <param name="selection">Default selected value</param>
        public static void FillListControl(Type enumType, ListControl ctl, string selection)
        {
            EnumLib.FillListControl(enumType, ctl);
            // Enum.Parse is case-sensitive. It throws ArgumentException for a name not in enumType
            // and ArgumentNullException for null, after the list has already been filled.
            ctl.SelectedValue = Enum.Parse(enumType, selection);
        }
    }
}
