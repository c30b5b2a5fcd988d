using System.Configuration;

namespace ELLARIO.Utility.WinForms.Settings
{
    /// <summary>
    /// Adds a collection of <see cref="FormSettingsElement"/> objects.
    /// </summary>
    public class FormSettingsCollection : ConfigurationElementCollection
    {
        #region ElementName
        /// <summary>
        /// The name of the collection element member.
        /// </summary>
        protected override string ElementName
        {
            get { return "form"; }
        }
        #endregion //ElementName

        #region CollectionType
        /// <summary>
        /// The type of collection.
        /// </summary>
        /// <value></value>
        /// <returns>The collection type.</returns>
        public override ConfigurationElementCollectionType CollectionType
        {
            // BasicMap writes items as plain <form> elements, with no add, remove or clear tags.
            get { return ConfigurationElementCollectionType.BasicMap; }
        }
        #endregion //CollectionType

        #region CreateNewElement()
        /// <summary>
        /// Creates a new <see cref="FormSettingsElement"/> object.
        /// </summary>
        /// <returns>A new <see cref="FormSettingsElement"/> object.</returns>
        protected override ConfigurationElement CreateNewElement()
        {
            return new FormSettingsElement();
        }
        #endregion //CreateNewElement()

        #region CreateNewElement(elementName)
        /// <summary>
        /// Creates a new <see cref="FormSettingsElement"/> object.
        /// </summary>
        /// <param name="elementName">The name of the new <see cref="FormSettingsElement"/>.</param>
        /// <returns>A new <see cref="FormSettingsElement"/> object.</returns>
        protected override ConfigurationElement CreateNewElement( string elementName )
        {
            return new FormSettingsElement( elementName );
        }
        #endregion //CreateNewElement(elementName)

        #region GetElementKey
        /// <summary>
        /// Gets the key of the speicified <see cref="FormSettingsElement"/> object.
        /// </summary>
        /// <param name="element">The <see cref="FormSettingsElement"/> object.</param>
        /// <returns>The Name of the specified <see cref="FormSettingsElement"/> object.</returns>
        protected override object GetElementKey( ConfigurationElement element )
        {
            // Elements are keyed by Name, so adding a second element with the same name replaces
            // the first.
            return ( ( FormSettingsElement )element ).Name;
        }
        #endregion //GetElementKey

        #region this[ string key ]
        /// <summary>
        /// The <see cref="FormSettingsElement"/> object at the specified index.
        /// </summary>
        public FormSettingsElement this[ string key ]
        {
            // Returns null when no element has the given key.
            get { return BaseGet( key ) as FormSettingsElement; }
        }
        #endregion //this[ string key ]

        #region Add(element)
        /// <summary>
        /// Adds the specified <see cref="FormSettingsElement"/> object.
        /// </summary>
        /// <param name="element">The <see cref="FormSettingsElement"/> to add.</param>
        public void Add( FormSettingsElement element )
        {
            BaseAdd( element );
        }
        #endregion //Add(element)

    }
}
