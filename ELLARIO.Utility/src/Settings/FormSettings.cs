/*
 * Defines a custom configuration section that stores window size and position per form in a .NET
 * configuration file. FormSettingsElement holds a required name plus a size and location.
 * FormSettingsElementCollection keys those elements by name and reads them as child `form` tags.
 * FormSettingsSection exposes the collection as its default collection, so the `form` tags sit
 * directly inside the section element. Callers go from the section to FormSettings, then look an
 * element up by name or index; the configuration system builds the elements through
 * CreateNewElement while parsing.
 */
using System;
using System.Configuration;
using System.Drawing;

namespace ELLARIO.Utility.Settings
{
    public class FormSettingsElement : ConfigurationElement
    {
        private static ConfigurationPropertyCollection _properties;

        private static ConfigurationProperty _name;
        private static ConfigurationProperty _size;
        private static ConfigurationProperty _location;

        public FormSettingsElement()
            : base()
        {
        }

        static FormSettingsElement()
        {
            _name = new ConfigurationProperty("name", typeof(String), null, ConfigurationPropertyOptions.IsRequired);
            // Size and location default to zero width and height and the origin point, matching
            // the string defaults on the attributes below.
            _size = new ConfigurationProperty("size", typeof(Size), new System.Drawing.Size(0, 0));
            _location = new ConfigurationProperty("location", typeof(Point), new Point(0, 0));

            _properties = new ConfigurationPropertyCollection();
            _properties.Add(_name);
            _properties.Add(_size);
            _properties.Add(_location);
        }

        /// <summary>
        /// IsKey marks Name as the element's identity, and GetElementKey in the collection returns
        /// it, so each form name should appear once.
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public String Name
        {
            get
            {
                return (String)this["name"];
            }
            set
            {
                this["name"] = value;
            }
        }

        /// <summary>
        /// The "0,0" default is a string that the Size type converter parses into an empty Size
        /// when the attribute is absent.
        /// </summary>
        [ConfigurationProperty("size", DefaultValue = "0,0")]
        public Size Size
        {
            get
            {
                return (Size)this["size"];
            }
            set
            {
                this["size"] = value;
            }
        }

        [ConfigurationProperty("location", DefaultValue = "0,0")]
        public Point Location
        {
            get
            {
                return (Point)this["location"];
            }
            set
            {
                this["location"] = value;
            }
        }
    }

    public class FormSettingsElementCollection : ConfigurationElementCollection
    {
        #region Constructors

        public FormSettingsElementCollection()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// BasicMap collections are written as plain elements named by ElementName, not through
        /// add, remove or clear directives.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        protected override string ElementName
        {
            get
            {
                return "form";
            }
        }

        public new string AddElementName
        {
            get
            {
                return base.AddElementName;
            }
            set
            {
                base.AddElementName = value;
            }
        }

        public new string ClearElementName
        {
            get
            {
                return base.ClearElementName;
            }
            set
            {
                base.ClearElementName = value;
            }
        }

        public new string RemoveElementName
        {
            get
            {
                return base.RemoveElementName;
            }
        }

        public new int Count
        {
            get
            {
                return base.Count;
            }
        }

        public FormSettingsElement this[int index]
        {
            get
            {
                return (FormSettingsElement)BaseGet(index);
            }
            // The setter removes any element at the index before inserting at that same index, so
            // the other elements keep their positions; replacing index 1 in a three-element
            // collection leaves the count at 3.
            set
            {
                if (BaseGet(index) != null)
                    BaseRemoveAt(index);
                this.BaseAdd(index, value);
            }
        }

        /// <summary>
        /// Looks the element up by its Name key and returns null when no element has that name.
        /// </summary>
        new public FormSettingsElement this[string Name]
        {
            get
            {
                return (FormSettingsElement)BaseGet(Name);
            }
        }

        #endregion

        #region Public Methods

        public int IndexOf(FormSettingsElement element)
        {
            return BaseIndexOf(element);
        }

        public void Add(FormSettingsElement element)
        {
            BaseAdd(element);
        }
        /// <summary>
        /// Passing false means adding an element whose name is already present does not throw.
        /// </summary>
        protected override void BaseAdd(ConfigurationElement element)
        {
            BaseAdd(element, false);
        }

        /// <summary>
        /// Elements not found in the collection are ignored; a found element is then removed by its
        /// Name key, not by reference.
        /// </summary>
        public void Remove(FormSettingsElement element)
        {
            if (BaseIndexOf(element) >= 0)
                BaseRemove(element.Name);
        }

        public void RemoveAt(int index)
        {
            BaseRemoveAt(index);
        }

        public void Remove(String name)
        {
            BaseRemove(name);
        }

        public void Clear()
        {
            BaseClear();
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new FormSettingsElement();
        }

        /// <summary>
        /// The configuration system calls this overload with the XML tag name, and the new element
        /// takes that tag name as its Name.
        /// </summary>
        protected override ConfigurationElement CreateNewElement(string elementName)
        {
            FormSettingsElement e = new FormSettingsElement();
            e.Name = elementName;
            return e;
        }

        /// <summary>
        /// The key is the Name string, so two elements with the same name resolve to a single
        /// entry.
        /// </summary>
        protected override Object GetElementKey(ConfigurationElement element)
        {
            return ((FormSettingsElement)element).Name;
        }
        #endregion
    }

    public class FormSettingsSection : ConfigurationSection
    {
        private static ConfigurationPropertyCollection _properties;

        /// <summary>
        /// Built once in the static constructor and shared by every section instance; the getter
        /// and setter below index the base store with this descriptor.
        /// </summary>
        private static readonly ConfigurationProperty _formSettings;

        public FormSettingsSection()
            : base()
        {
        }

        static FormSettingsSection()
        {
            _formSettings = new ConfigurationProperty("forms", typeof(FormSettingsElementCollection), null, ConfigurationPropertyOptions.IsDefaultCollection);
            _properties = new ConfigurationPropertyCollection();
            _properties.Add(_formSettings);
        }

        /// <summary>
        /// Returns the shared collection, which describes only the forms collection.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            get
            {
                return _properties;
            }
        }

        [ConfigurationProperty("forms", IsDefaultCollection = true)]
        [ConfigurationCollection(typeof(FormSettingsElementCollection), AddItemName = "form")]
        public FormSettingsElementCollection FormSettings
        {
            get
            {
                return (FormSettingsElementCollection)base[_formSettings];
            }
            set
            {
                base[_formSettings] = value;
            }
        }

        /// <summary>
        /// The getter returns a fixed string and never reads a value from the configuration file.
        /// </summary>
        [ConfigurationProperty("name")]
        public String Name
        {
            get
            {
                return "FormSettingsSection";
            }
        }
    }
}
