using System.Configuration;
using System.Windows.Forms;
using System.Drawing;

namespace ELLARIO.Utility.WinForms.Settings
{
    /// <summary>
    /// Defines a forms size, location, and window state.
    /// </summary>
    public class FormSettingsElement : ConfigurationElement
    {
        #region .Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="FormSettingsElement"/> class.
        /// </summary>
        public FormSettingsElement()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormSettingsElement"/> class.
        /// </summary>
        /// <param name="newName">The name of the form.</param>
        public FormSettingsElement( string newName )
        {
            this.Name = newName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormSettingsElement"/> class.
        /// </summary>
        /// <param name="form">The form internally referenced by the element.</param>
        public FormSettingsElement( Form form )
        {
            // The full type name is the key, so all instances of one form class share a single
            // saved placement.
            this.Name = form.GetType().FullName;
            // A minimized or maximized form keeps its normal placement in RestoreBounds.
            this.Size = form.WindowState == FormWindowState.Normal ? form.Size : form.RestoreBounds.Size;
            this.Location = form.WindowState == FormWindowState.Normal ? form.Location : form.RestoreBounds.Location;
            this.WindowState = form.WindowState;
        }
        #endregion //.Ctor

        #region Properties

        #region Name
        /// <summary>
        /// Indicates the name of the form.
        /// </summary>
        [ConfigurationProperty( "name", IsRequired = true, IsKey = true )]
        public string Name
        {
            get { return ( string )this["name"]; }
            set { this["name"] = value; }
        }
        #endregion //Name

        #region ElementPresent
        /// <summary>
        /// Determines if there are any saved settings to be used for the current
        /// settings element.
        /// </summary>
        /// <returns>True if there is any settings to be used.</returns>
        public bool ElementPresent()
        {
            // Both the size and location defaults are "0,0", which count as empty. A saved window
            // at 0,0 with size 0,0 is treated as having no settings.
            return( !this.Size.IsEmpty || !this.Location.IsEmpty );
        }
        #endregion //ElementPresent

        #region Upgrade
        /// <summary>
        /// Saves the main settings to be upgraded in the latter version.
        /// </summary>
        /// <param name="element">The element to be upgrated.</param>
        public void Upgrade( FormSettingsElement element )
        {
            // Copies the placement but keeps this element's own Name.
            this.Size = element.Size;
            this.Location = element.Location;
            this.WindowState = element.WindowState;
        }
        #endregion //Upgrade

        #region Window State
        /// <summary>
        /// Indicates the window state of the form.
        /// </summary>
        [ConfigurationProperty( "state", IsRequired = false, DefaultValue = FormWindowState.Normal )]
        public FormWindowState WindowState
        {
            get { return ( FormWindowState )this["state"]; }
            set { this["state"] = value; }
        }
        #endregion //Window State

        #region Size
        /// <summary>
        /// Indicates the size of the form.
        /// </summary>
        [ConfigurationProperty( "size", DefaultValue = "0,0" )]
        public Size Size
        {
            get { return ( Size )this["size"]; }
            set { this["size"] = value; }
        }
        #endregion //Size

        #region Location
        /// <summary>
        /// Indicates the location of the form.
        /// </summary>
        [ConfigurationProperty( "location", DefaultValue="0,0")]
        public Point Location
        {
            get { return ( Point )this["location"]; }
            set { this["location"] = value; }
        }
        #endregion //Location

        #endregion //Properties

    }
}
