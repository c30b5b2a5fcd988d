/*
 * Loads a ComboBox's items from one separator-delimited string and turns on append-style
 * autocomplete over them, then writes the items back into such a string along with any newly typed
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELLARIO.Utility.Extensions;

namespace ELLARIO.Utility.WinForms.Extensions
{
	public static class ComboBoxExtensions
	{
		public static void LoadAutoComplete(this ComboBox box, string value, ref AutoCompleteStringCollection source, string sourceList, char separator)
		{
			string[] emails = sourceList.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries);
			box.Items.AddRange(emails);
			if (value.IsNotNullOrEmpty())
			{
				// FindStringExact returns -1 when no item matches, which leaves nothing selected.
				box.SelectedIndex = box.FindStringExact(value);
			}

			box.AutoCompleteMode = AutoCompleteMode.Append;
			box.DropDownStyle = ComboBoxStyle.DropDown;
			box.AutoCompleteSource = AutoCompleteSource.ListItems;
		}

		public static void SaveAutoComplete(this ComboBox box, ref string sourceList, char separator)
		{
			// Typed text not yet in the list is added first, so it is kept in the saved string and
			// offered on the next load.
			if (!box.Items.Contains(box.Text))
			{
				box.Items.Add(box.Text);
			}

			string[] emailArray = new string[box.Items.Count + 1];
			box.Items.CopyTo(emailArray, 0);
			sourceList = string.Join(separator.ToString(), emailArray);
		}
	}
}
