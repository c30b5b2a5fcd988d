/*
 * Configuration section holding a default collection of per-form elements. The collection is
 * declared through a static property collection, so the elements sit directly inside the section
 * with no wrapping tag.
 */
using System.Configuration;
using System.Windows.Forms;

namespace ELLARIO.Utility.WinForms.Settings
{
	public class FormSettingsSection : ConfigurationSection
	{
		#region Declarations

		private static ConfigurationPropertyCollection _properties;
		private static ConfigurationProperty _formSettings;

		#endregion Declarations

		#region Initialization

		static FormSettingsSection()
		{
			_formSettings = new ConfigurationProperty("", typeof(FormSettingsCollection), null, ConfigurationPropertyOptions.IsDefaultCollection);

			_properties = new ConfigurationPropertyCollection();
			_properties.Add(_formSettings);
		}

		#endregion Initialization

		#region Properties

		public new ConfigurationPropertyCollection Properties
		{
			get { return _properties; }
		}

		[ConfigurationProperty("", IsRequired = false, IsKey = false, IsDefaultCollection = true)]
		public FormSettingsCollection FormSettings
		{
			get { return (FormSettingsCollection)this[""]; }
			set { this[_formSettings] = value; }
		}

		[ConfigurationProperty("name")]
		public string Name
		{
			// Always returns the fixed name, whatever the file holds.
			get { return "formSettings"; }
		}

		/// <summary>
		/// Looks the element up by the form type's full name, not by the form's Name property.
		/// </summary>
		public FormSettingsElement GetElement(Form form)
		{
			string name = form.GetType().FullName;
			return FormSettings[name];
		}

		#endregion Properties
	}
}
