using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using System.IO;

using CV = System.Configuration;

using ELLARIO.Utility.ApplicationUtility;

namespace ELLARIO.Utility.WinForms.Settings
{
    /// <summary>
    /// ComplexSettingsProvider derives from System.Configuration.SettingsProvider and implements IApplicationSettingProvider.
    /// ComplexSettingProvider allows developers to store and use strongly typed settings. A
    /// stongly typed setting is a setting that is associated with a Type. The Type may be the base Type, System.String; a System.Object supported
    /// Type (DateTime, for example); or a user defined Type. Other than the type of the setting, no additional work is required to make use of
    /// the <seealso cref="ComplexSettingsProvider"/> class.
    /// </summary>
    [ComVisible( false )]
    public class ComplexSettingsProvider : SettingsProvider, IApplicationSettingsProvider
    {
        #region Private Consts

        /// <summary>
        /// Used as the provider name when Initialize receives a null or empty name.
        /// </summary>
        private const string PROVIDER_NAME = "UserAppSettingsProvider";
        private const string CONFIG_EXTENSION = ".config";
        private const string CONFIG_USER = "user" + CONFIG_EXTENSION;
        private const string ERR_SCOPE_INVALID =
			 "The setting: {0}, has an invalid scope.";
        /// <summary>
        /// Limit, in bytes, on the in-memory settings held by SyncNameValueCollection; 1048576 is 1
        /// MB.
        /// </summary>
        private const int SIZE_LIMIT = 1048576; // 1MB

        #endregion //Private Consts

        #region Private Vars

        private object _lockTarget = new object();
        private string _providerAppName;
        private SyncNameValueCollection _userAppSettings;
        private string _protectionProviderName;
        private string _previousVersionPath;
        /// <summary>
        /// Name of the ClientSettingsSection that holds XML-serialized values. GetPropertyValues
        /// replaces it with a non-empty SettingsKey from the context.
        /// </summary>
        private string rootsection = "general";
        /// <summary>
        /// Name of the placeholder SettingElement that GetConfiguration creates inside rootsection.
        /// </summary>
        private string rootitem = "settings";
        private string _groupName = "";
        private string _settingsKey = "";

        #endregion // private members

        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexSettingsProvider"/> class.
        /// </summary>
        public ComplexSettingsProvider()
        {
            // Uses the executing assembly, which is this library, rather than the entry
            // application, unless ApplicationName is set later.
            _providerAppName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            _protectionProviderName = String.Empty;
            _previousVersionPath = String.Empty;
        }
        #endregion // Ctor

        #region Public Members

        /// <summary>
        /// Gets or sets the name of the currently running application that store and retrieve application settings. 
        /// </summary>
        /// <value></value>
        /// <returns>The name of the current application that is using this settings provider.</returns>
        public override string ApplicationName
        {
            get
            {
				// _providerAppName is set in the constructor and the setter ignores null or empty
				// values, so this fallback applies only if the assembly name itself is null.
				if ( _providerAppName == null )
					return ELLARIO.Utility.ApplicationUtility.ApplicationInfo.ProductName;
				else
					return _providerAppName;
            }
            set
            {
                if ( !String.IsNullOrEmpty( value ) )
                {
                    _providerAppName = value;
                }
            }
        }

        #region Public Methods

        #region GetConfiguration()
        /// <summary>
        /// Gets the local user configuration file.
        /// </summary>
        /// <returns></returns>
        public System.Configuration.Configuration GetConfiguration()
        {
			System.Configuration.ExeConfigurationFileMap fileMap = GetConfigurationFileMap();
            return GetConfiguration( fileMap );
        }
        #endregion // GetConfiguration

        #region GetConfigurationFileMap
        /// <summary>
        /// Gets the configuration file map.
        /// </summary>
        /// <returns></returns>
        public static System.Configuration.ExeConfigurationFileMap GetConfigurationFileMap()
        {
			System.Configuration.ExeConfigurationFileMap fileMap = new System.Configuration.ExeConfigurationFileMap();
			// All user settings live in one "user.config" under the per-user local application
			// data folder.
			fileMap.ExeConfigFilename = Path.Combine( ApplicationInfo.LocalUserAppDataPath, CONFIG_USER );
            return fileMap;
        }
        #endregion // GetConfigurationFileMap

        #region GetPreviousVersion
        /// <summary>
        /// Gets the value of the setting from the previous version.
        /// </summary>
        /// <param name="context">Describes the current usage context for a published application settings collection.</param>
        /// <param name="property">Information about a settings property.</param>
        /// <returns>The value of the setting from the previous version.</returns>
        public SettingsPropertyValue GetPreviousVersion( SettingsContext context, SettingsProperty property )
        {
            SettingsPropertyValue propVal = null;

            // Returns null when there is no previous version folder to read from.
            if( CanResolvePreviousVersion() )
            {
                propVal = GetValue( property );
            }

            return propVal;
        }
        #endregion // GetPreviousVersion

        #region GetPropertyValues(SettingsContext c, SettingsPropertyCollection settingProps)
        /// <summary>
        /// Returns the settings property values from the user's configuration file, if it exsists, or from the application's configuration file.
        /// </summary>
        /// <param name="context">Describes the current usage context for a published application settings collection.</param>
        /// <param name="collection">Defines a collection that contains the configuration setting properties.</param>
        /// <returns> A settings property value collection that contains individual settings property values for the specified collection.</returns>
        public override SettingsPropertyValueCollection GetPropertyValues( SettingsContext context, SettingsPropertyCollection collection )
        {
			// Clears the cache so the next lookup reads the user file again and does not use stale
			// values.
			_userAppSettings = null;

			// Both names stay empty, and GetUserAppSettings ignores them anyway. Grouping is done
			// only through rootsection.
			var groupName = "";
			var sectionName = "";

			if (context.ContainsKey("SettingsKey"))
			{
				// This also sets the XML section used by every later load and save on this
				// provider instance. An empty key leaves the earlier section name in place.
				_settingsKey = context["SettingsKey"].ToString();
				if (!String.IsNullOrEmpty(_settingsKey))
					rootsection = _settingsKey;
			}

			if ( context.ContainsKey( "GroupName" ) )
				_groupName = context["GroupName"].ToString();

            // go through and overwrite the default values with our values from the users
            // *.config file
            return GetValues( groupName, sectionName, collection );            
        }
        #endregion // GetPropertyValues(SettingsContext c, SettingsPropertyCollection settingProps)

        #region GetUserAppSettings
        /// <summary>
        /// Retrieves the name-value collection of user application settings based on Group and Section.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="sectionName">Name of the section.</param>
        /// <returns></returns>
        public NameValueCollection GetUserAppSettings( string groupName, string sectionName )
        {
            // if privateSGSCollection hasn't been initiallized
            // initiallize it
            if ( _userAppSettings == null )
            {
                LoadUserAppSettings();
            }
            // After the first load the cached collection is returned until GetPropertyValues
            // resets it.
            return _userAppSettings;
        }
        #endregion // GetUserAppSettings

        #region GetUserSetting
        /// <summary>
        /// Gets the user setting based on Group, Section and Setting.
        /// </summary>
        /// <param name="grpName"></param>
        /// <param name="sectName"></param>
        /// <param name="settName"></param>
        /// <returns></returns>
        private string GetUserSetting( string grpName, string sectName, string settName )
        {
            // the string that we going to return
            string val = null;
            // go get the users settings that are in the user config file
            NameValueCollection usrAppSetColl = GetUserAppSettings( grpName, sectName );

            // Skips the lookup on an empty collection. A missing name also gives null, which makes
            // the caller fall back to the app config.
            if ( usrAppSetColl.Count > 0 )
            {
                val = usrAppSetColl[ settName ];
            }

            return val;
        }
        #endregion // GetUserSetting

        #region GetUserSettings
        /// <summary>
        /// Gets the user settings from the configuration files.
        /// </summary>
        /// <param name="configFile"></param>
        /// <returns></returns>
        private NameValueCollection GetUserSettings( string configFile )
        {
			System.Configuration.ExeConfigurationFileMap fileMap = GetConfigurationFileMap();
            // Redirects the map to another file, such as the previous version's user.config, while
            // keeping the same load logic.
            fileMap.ExeConfigFilename = configFile;
            
            // use our custom really simple and fast thing that i wrote
            SyncNameValueCollection sgsc = new SyncNameValueCollection( new NameValueCollection() );

            lock( _lockTarget )
            {
                // String settings are added first and XML settings second. Because Add appends, a
                // name found in both places returns a comma-joined value.
                LoadStringSettings( fileMap, ref sgsc );
                LoadXmlSettings( fileMap, sgsc );
            }
            return sgsc;
        }
        #endregion // GetUserSettings

        #region GetValue(SettingsProperty settingProp)
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="settingProp">The setting prop.</param>
        /// <returns></returns>
        private SettingsPropertyValue GetValue( SettingsProperty settingProp )
        {
            SettingsPropertyValue val = null;
            // get all the 'user settings' from the users config file
            // this will be all settings with a Scope of User
            NameValueCollection usrSetColl = GetUserSettings( _previousVersionPath );
            // check to see if this setting exists in the collection
            string setting = usrSetColl[ settingProp.Name ];

            if ( setting != null )
            {
                // Only user-scoped settings are carried over. Other settings give null, as if they
                // were not found.
                if ( IsUserScopedSetting( settingProp ) )
                {
                    val = new SettingsPropertyValue( settingProp );
                    // Marking the value as not deserialized makes the settings base deserialize
                    // SerializedValue when it is first read.
                    val.Deserialized = false;
                    val.SerializedValue = setting;
                }
            }

            return val;
        }
        #endregion // GetValue(SettingsProperty settingProp)

        #region GetValues(string groupName, string sectionName, SettingsPropertyCollection properties)
        /// <summary>
        /// Returns the properties collection from the provider.
        /// </summary>
        /// <param name="grpName">Name of the group.</param>
        /// <param name="sectName">Name of the section.</param>
        /// <param name="settingProperties">The setting properties.</param>
        /// <returns>Values from the saved settings collection.</returns>
        private SettingsPropertyValueCollection GetValues( string grpName, string sectName, SettingsPropertyCollection settingProperties )
        {
            // loop setting collection that holds all of the settings
            string usrValArr = null;
            // create a setting values collection with 0 members
            SettingsPropertyValueCollection valueCollection = new SettingsPropertyValueCollection();

            // create a local copy of the past setting
            // for easy access within this method and avoid the 
            // memory hit that would come from creating the settingvalue off each 
            // invokation of this method
            SettingsPropertyValue prop = null;
            bool userScoped = false;
            bool applicationScoped = false;

            // Every property gets an entry in the result. Those with no stored value keep their
            // declared default.
            foreach ( SettingsProperty setting in settingProperties )
            {
                prop = new SettingsPropertyValue( setting );
                userScoped = IsUserScopedSetting( setting );
                applicationScoped = IsApplicationScopedSetting( setting );

                // a setting cannot be both user and application scoped
                if ( applicationScoped && userScoped )
                {
                    throw new ConfigurationErrorsException( String.Format( CultureInfo.InvariantCulture, ERR_SCOPE_INVALID, setting.Name ) );
                }

                // What scope is this setting
                if ( userScoped )
                {
                    // the setting is USER scope, need to see if it was serialized

                    // get the asked for setting from the users config file
                    usrValArr = GetUserSetting( grpName, sectName, setting.Name );

                    // if it exist, pack it up and ship it out
                    if ( usrValArr == null )
                    {
                        // We didn't find it in the user's config, so load from the app config
                        usrValArr = ConfigurationManager.AppSettings[setting.Name];
                    }
                }
                else
                {
                    // The setting is APPLICATION scope, load from the app config
                    usrValArr = ConfigurationManager.AppSettings[setting.Name];
                }

                // When neither source has a value, the property keeps its default from the
                // settings attribute.
                if ( usrValArr != null )
                {
                    prop.Deserialized = false;
                    prop.SerializedValue = usrValArr;
                }

                valueCollection.Add( prop );
            }
            return valueCollection;
        }

        #endregion // GetValues(string groupName, string sectionName, SettingsPropertyCollection properties)

        #region Initialize
        /// <summary>
        /// Initializes the provider.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="config"></param>
        public override void Initialize( string name, NameValueCollection config )
        {
            if ( String.IsNullOrEmpty( name ) )
            {
                base.Initialize( PROVIDER_NAME, config );
            }
            else
            {
                base.Initialize( name, config );
            }
        }
        #endregion Initialize

        #region Reset
        /// <summary>
        /// Flushes the named application's group information to storage.
        /// </summary>
        /// <param name="context">Describes the current usage context for a published application settings collection.</param>
        public void Reset( SettingsContext context )
        {
            // The protection provider is read from the context before the defaults are written
            // back.
            ResolveProtectionProvider( context );
            ResetDefaults();
        }
        #endregion Reset

        #region SetPropertyValues
        /// <summary>
        /// Sets the property values to an application settings collection.
        /// </summary>
        /// <param name="context">Describes the current usage context for a published application settings collection.</param>
        /// <param name="collection">The value of a settings property.</param>
        public override void SetPropertyValues( SettingsContext context, SettingsPropertyValueCollection collection )
        {
            // Resolved again on every save, so a context without a string "ProtectionProvider"
            // turns protection off for this save.
            ResolveProtectionProvider( context );
            SaveValues( collection );
        }
        #endregion SetProperyValues

        #region Upgrade
        /// <summary>
        /// Upgrades the application settings to the last settings not overwritten.
        /// </summary>
        /// <param name="context">Describes the current usage context for a published application settings collection.</param>
        /// <param name="properties">Defines a collection that contains the configuration setting properties.</param>
        public void Upgrade( SettingsContext context, SettingsPropertyCollection properties )
        {
            if( CanResolvePreviousVersion() )
            {
                // Returns null when the previous file is empty or no properties were passed, and
                // then nothing is saved.
                SettingsPropertyValueCollection oldAppValueCollection = GetUpgradeValues( properties );

                if( oldAppValueCollection != null )
                {
                    // save the old values
                    SetPropertyValues( context, oldAppValueCollection );
                }
            }
        }
        #endregion

        #endregion // Public Methods

        #region Private Methods

        #region CanResolvePreviousVersion
        /// <summary>
        /// Determines if the previous version can be resolved..
        /// </summary>
        /// <returns>True if the previous version can be resolved.</returns>
        private bool CanResolvePreviousVersion()
        {
            bool success = false;

            // A null path marks an earlier failed lookup, and it is never searched again. An empty
            // path means it has not been searched yet.
            if( _previousVersionPath != null )
            {
                // the existance of a path will be set in the upgrade method
                // so we can make a check first since that method will simply return
                // if we are coming from get property values
                if( _previousVersionPath.Length == 0 )
                {
                    _previousVersionPath = GetPreviousVersionPath();
                }

                success = _previousVersionPath != null;
            }

            return success;
        }
        #endregion // CanResolvePreviousVersion

        #region ContainsType
        /// <summary>
        /// Determines whether or not the collection contains an item of given type.
        /// </summary>
        /// <param name="collection">The collection to search.</param>
        /// <param name="objectType">The type of object to look for.</param>
        /// <returns></returns>
        private bool ContainsType( ICollection collection, Type objectType )
        {
            bool val = false;

            foreach( object obj in collection )
            {
                // Requires the exact type, so attributes derived from objectType do not match.
                if( obj.GetType().Equals( objectType ) )
                {
                    val = true;
                    break;
                }
            }

            return val;
        }
        #endregion // ContainsType

        #region GetConfiguration(System.Configuration.ExeConfigurationFileMap fileMap)
        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <param name="fileMap">The file map.</param>
        /// <returns></returns>
        private Configuration GetConfiguration( System.Configuration.ExeConfigurationFileMap fileMap )
        {
            Configuration config = null;

            // get the users copy of the application configuration xml
            config = ConfigurationManager.OpenMappedExeConfiguration( fileMap, ConfigurationUserLevel.None );

            // if it doesn't exsist, create the sections that we need
            if ( !config.HasFile )
            {
                config.AppSettings.Settings.Add( "version", ApplicationInfo.ProductVersion.ToString() );
                config.Save();
            }

            bool configSectionsChanged = false;

            if ( config.HasFile )
            {
                // pull out the root element called 'general', the name of the 'section'
                // will be in a name/value pair within this config file, defining the exe/config for
                // your application
                var section = (ClientSettingsSection)config.Sections[ rootsection ];

                if ( section == null )
                {
                    section = new ClientSettingsSection();
                    // The section and the placeholder element are created once, and the file is
                    // saved only when something was added.
                    config.Sections.Add( rootsection, section );
                    configSectionsChanged = true;
                }

                // pull out the setting named by rootitem
                var setting = section.Settings.Get( rootitem );

                // did it exist, if not, create it
                if ( setting == null )
                {
                    setting = new SettingElement( rootitem, SettingsSerializeAs.Xml );
                    section.Settings.Add( setting );
                    configSectionsChanged = true;
                }

                // does the section, in our case 'value', exist in this document
                if ( setting.Value.ValueXml == null )
                {
                    // create it and append it to the document
                    setting.Value.ValueXml = new XmlDocument().CreateElement( "value" );
                    configSectionsChanged = true;
                }

                if ( configSectionsChanged )
                    config.Save();
            }

            return config;
        }
        #endregion // GetConfiguration(System.Configuration.ExeConfigurationFileMap fileMap)

        #region GetPreviousVersionPath
        /// <summary>
        /// Gets the path of the previous version of the settings.
        /// </summary>
        /// <returns>The path to the previous version of the settings.</returns>
        private string GetPreviousVersionPath()
        {
            string path = null;
            // Throws if ProductVersion is not a valid version string.
            Version currentVersion = new Version( ApplicationInfo.ProductVersion );

            // if the current version is the initial version, no need to do anything
            // because we will not have anything that we could upgrade from
            if( !IsFirstRelease( currentVersion ) )
            {
                // create the directory that we are going to store the users
                // saved settings in, currentuser.config
                Version previousVersion = null;

                // note that here we are pulling the user data from the parent directory.
                // that is because this methodcall expects the verssioned directory name. So we need to
                // step up one so that we can pull all directorys and get the proper highest version
                // number below the current version
                DirectoryInfo dir = Directory.GetParent(ApplicationInfo.LocalUserAppDataPath);
                if( dir.Exists )
                {
                    // get all the subdirs
                    DirectoryInfo[] subDirs = dir.GetDirectories();
                    // A single subfolder can only be the current version's own folder, so there is
                    // nothing older to pick.
                    if( subDirs.Length > 1 )
                    {
                        Version version = null;
                        // go through and find all versionable folders and find the 
                        // largest folder number less than the current value
                        foreach( DirectoryInfo subDir in subDirs )
                        {
                            version = GetVersion( subDir.Name );

                            if( version != null )
                            {
                                // only versions less then the current versino are valid previous versions
                                if( version < currentVersion )
                                {
                                    // check to see if this version is greater then the version we are
                                    // considering as the previous version
                                    if( previousVersion == null || version > previousVersion )
                                    {
                                        previousVersion = version;
                                    }
                                }
                            }
                        }
                    }
                }

                if ( previousVersion != null )
                {
                    // The path is built even if that folder has no user.config. Loading it later
                    // then creates the file with default sections.
                    path = Path.Combine( Path.Combine( dir.FullName, previousVersion.ToString() ), CONFIG_USER );
                }
            }

            return path;
        }
        #endregion // GetPreviousVersionPath

        #region GetUpgradeValues
        /// <summary>
        /// Gets the upgrade values from the previous versions settings structure.
        /// </summary>
        /// <param name="properties">The properties to check against.</param>
        /// <returns>Collection of values from the previous version settings.</returns>
        private SettingsPropertyValueCollection GetUpgradeValues( SettingsPropertyCollection properties )
        {
            SettingsPropertyValueCollection value = null;
            SettingsPropertyValue propVal = null;
            NameValueCollection previousSettings = GetUserSettings( _previousVersionPath );

            if( previousSettings.Count > 0 && properties.Count > 0 )
            {
                string s = null;
                value = new SettingsPropertyValueCollection();

                // load the new _userAppSettings with the old values
                if( _userAppSettings == null )
                {
                    // Old values are merged into the live cache, so later saves write them to the
                    // current file.
                    _userAppSettings = new SyncNameValueCollection( new NameValueCollection() );
                }

                foreach( SettingsProperty property in properties )
                {
                    // If the setting is not user scoped, do nothing.
                    if ( IsUserScopedSetting( property ) )
                    {
                        // Do not upgrade if the NoSettingsUpgradeAttribute is 
                        // associated with the setting.
                        if ( this.ContainsType( property.Attributes.Values, typeof( NoSettingsVersionUpgradeAttribute ) ) )
                        {
                            // nothing to do.
                            continue;
                        }
                        else
                        {
                            // Check the App.Config or UserApp.Config
                            s = previousSettings[property.Name];
                            // setting was not found, go to the next
                            if( s != null )
                            {
                                // is it in the collection
                                if( _userAppSettings[property.Name] == null )
                                {
                                    _userAppSettings.Add( property.Name, s );
                                }
                                else
                                {
                                    _userAppSettings[property.Name] = s;
                                }

                                propVal = new SettingsPropertyValue( property );
                                propVal.Deserialized = false;
                                propVal.SerializedValue = s;
                                // Marked dirty so that SetPropertyValues writes the value into the
                                // current user file.
                                propVal.IsDirty = true;

                                value.Add( propVal );
                            }
                        }
                    }
                }
            }

            return value;
        }
        #endregion // GetUpgradeValues

        #region GetUserAppSettingsSection
        /// <summary>
        /// Gets the collection of user application settings.
        /// </summary>
        /// <returns>The collection of user application settings.</returns>
        private AppSettingsSection GetUserAppSettingsSection()
        {
			System.Configuration.ExeConfigurationFileMap fileMap = GetConfigurationFileMap();
            return GetUserAppSettingsSection( fileMap );
        }
        #endregion // GetUserAppSettingsSection

        #region GetUserAppSettingsSection(System.Configuration.ExeConfigurationFileMap fileMap)
        /// <summary>
        /// Gets the collection of user application settings.
        /// </summary>
		/// <param name="fileMap"></param>
        /// <returns>The collection of user application settings.</returns>
        private AppSettingsSection GetUserAppSettingsSection( System.Configuration.ExeConfigurationFileMap fileMap )
        {
            Configuration config = GetConfiguration( fileMap );

            if ( config != null )
            {
                return config.AppSettings;
            }

            return null;
        }
        #endregion // GetUserAppSettingsSection(System.Configuration.ExeConfigurationFileMap fileMap)

        #region GetVersion
        /// <summary>
        /// Gets the Version of the string.
        /// </summary>
        private Version GetVersion( string versionString )
        {
            Version version = null;

            // Folder names that do not parse as versions give null and are skipped.
            try
            {
                version = new Version( versionString );
            }
            catch ( ArgumentException )
            {
                // If the version is not a folder that can be converted to a version.
            }
            catch ( FormatException )
            {
                // If the folder is not a folder that can be converted to a version.
            }
            catch ( OverflowException )
            {
                // If the folder is not a version.
            }

            return version;
        }
        #endregion // GetVersion

        #region IsApplicationScopedSetting
        /// <summary>
        /// Returns true if the setting is application scope.
        /// </summary>
        /// <param name="settingProp">A configuration setting with configuration information.</param>
        /// <returns>True if the setting is App scoped setting.</returns>
        private bool IsApplicationScopedSetting( SettingsProperty settingProp )
        {
            return( this.ContainsType( settingProp.Attributes.Values, typeof( ApplicationScopedSettingAttribute ) ) );
        }
        #endregion IsApplicationScopedSetting

        #region IsFirstRelease
        /// <summary>
        /// Determines whether this instance is the first release being used.
        /// </summary>
        /// <param name="currentVersion">The current version.</param>
        /// <returns>
        ///   <c>True</c> if this instance is the first release being used; otherwise, <c>false</c>.
        /// </returns>
        private bool IsFirstRelease( Version currentVersion )
        {
            // represents the condition where no version has been assigned
            // to the dll and the default has been kept
            Version defaultAssemblyVersion = new Version("0.0.0.0");

            // a well understood intial version number we are using
            // as representing the the first release of an application
            Version initialVersion = new Version("1.0.0.0");

            // both are checked since asmbly info could have been left assigned to default
            // or an inital build is using the standard release number of 1.0.0.0
            return currentVersion == defaultAssemblyVersion || currentVersion == initialVersion;
        }
        #endregion // IsFirstRelease

        #region IsUserScopedSetting
        /// <summary>
        /// Returns true if the setting is user scope.
        /// </summary>
        /// <param name="settingProp">A configuration setting with configuration information.</param>
        /// <returns>True if the setting is user scoped setting.</returns>
        private bool IsUserScopedSetting( SettingsProperty settingProp )
        {
            return ( this.ContainsType( settingProp.Attributes.Values, typeof( UserScopedSettingAttribute ) ) );
        }
        #endregion IsUserScopedSetting

        #region LoadUserAppSettings
        /// <summary>
        /// Loads the user application settings.
        /// </summary>
        private void LoadUserAppSettings()
        {
            // if the _userAppSettings hasn't already been loaded
            if ( _userAppSettings == null )
            {
                // initialize the _userAppSettings object
                _userAppSettings = new SyncNameValueCollection( new NameValueCollection() );
            }

            lock( _lockTarget )
            {
                // load setting with simple strings first
                LoadStringSettings();
                // load xml serialized settings
                LoadXmlSettings();
            }
        }
        #endregion // LoadUserAppSettings

        #region LoadStringSettings

        /// <summary>
        /// Loads the string settings.
        /// </summary>
        /// <param name="filemap">The configuration file map.</param>
        /// <param name="userAppSettings">The user app settings.</param>
		private void LoadStringSettings( System.Configuration.ExeConfigurationFileMap filemap, ref SyncNameValueCollection userAppSettings )
        {
			System.Configuration.AppSettingsSection appSettings = GetUserAppSettingsSection( filemap );
            LoadStringSettings( appSettings, userAppSettings );
        }

        /// <summary>
        /// Loads the string settings.
        /// </summary>
        private void LoadStringSettings()
        {
			System.Configuration.AppSettingsSection appSettings = GetUserAppSettingsSection();
            LoadStringSettings( appSettings, _userAppSettings );
        }
        /// <summary>
        /// Loads the string settings.
        /// </summary>
        /// <param name="appSettings">The app settings.</param>
        /// <param name="userAppSettings">The user app settings.</param>
        private void LoadStringSettings( AppSettingsSection appSettings, SyncNameValueCollection userAppSettings )
        {
                // check to see if the appsettings section existed
                if ( appSettings != null && appSettings.Settings.Count > 0 )
                {
                    // append the appsettings in this element to the 
                    // SyncNameValueCollection that we are building up
                    foreach( KeyValueConfigurationElement keyVal in appSettings.Settings)
                    {
                        userAppSettings.Add( keyVal.Key, keyVal.Value );
                    }
            }
        }
        #endregion // LoadStringSettings

        #region LoadXmlSettings
        /// <summary>
        /// Loads the XML settings.
        /// </summary>
        private void LoadXmlSettings()
        {
            LoadXmlSettings( GetConfiguration(), _userAppSettings );
        }

		private void LoadXmlSettings( System.Configuration.ExeConfigurationFileMap filemap, SyncNameValueCollection userAppSettings )
		{
			LoadXmlSettings( GetConfiguration( filemap ), userAppSettings );
		}
		/// <summary>
		/// Loads the XML settings.
		/// </summary>
		/// <param name="config"></param>
		/// <param name="userAppSettings"></param>
        private void LoadXmlSettings( Configuration config, SyncNameValueCollection userAppSettings )
        {
            // open the section created above up
            ClientSettingsSection cnf = config.Sections[ rootsection ] as ClientSettingsSection;

			// Throws if rootsection is missing from the file. GetConfiguration normally creates it
			// first.
			foreach ( SettingElement element in cnf.Settings )
            {
                // all values for this section only exist in the 'xmlvalue' element
                // all setting is name/value pairs
				userAppSettings.Add( element.Name, element.Value.ValueXml.InnerXml );
            }
        }
        #endregion // LoadXmlSettings

        #region ResetDefaults
        /// <summary>
        /// Resets the defaults.
        /// </summary>
        private void ResetDefaults()
        {
            // prevent a round trip when the settings haven't been loaded yet
            if ( _userAppSettings != null && _userAppSettings.Count > 0 )
            {
                bool changed = false;
                string deflt = null;
                string[] keys = _userAppSettings.AllKeys;

                foreach ( string key in keys )
                {
                    // Only keys with a value in the application's appSettings are reset. Others
                    // keep their user value.
                    deflt = ConfigurationManager.AppSettings[key];
                    if ( deflt != null )
                    {
                        _userAppSettings[key] = deflt;
                        changed = true;
                    }
                }

                if (changed)
                {
                    // A null collection makes SaveUserSettings write the cached values.
                    this.SaveUserSettings( null );
                }
            }
        }
        #endregion // ResetDefaults

        #region ResolveProtectionProvider
        /// <summary>
        /// Resolves the protection provider by looking to see if it was defined
        /// in the setting context.
        /// </summary>
        /// <param name="context">Describes the current usage context for a published application settings collection.</param>
        private void ResolveProtectionProvider( SettingsContext context )
        {
            _protectionProviderName = String.Empty;

            // by pulling this off the context, the 
            // used can provide thier own 
            // protection provider
            if( context[ "ProtectionProvider" ] is String )
            {
                _protectionProviderName = Convert.ToString( context[ "ProtectionProvider" ] );
            }
        }
        #endregion // ResolveProtectionProvider

        #region SaveValues
        /// <summary>
        /// Saves the values.
        /// </summary>
        /// <param name="collection">The collection to persist.</param>
        private void SaveValues( SettingsPropertyValueCollection collection )
        {
            bool dirty = false;
            // go through and check to see if the settings have been set as
            // dirty, if they have not skip it to improve scale
            SettingsProperty setting = null;
            string val = null;
            foreach( SettingsPropertyValue item in collection )
            {
                // Settings that are not dirty are skipped, so a save with nothing changed never
                // touches the file.
                if( item.IsDirty )
                {
                    // get the local setting so we can obtain the attributes
                    // of it
                    setting = item.Property;
                    
                    // if this setting is set to user scope, store it away
                    if( IsUserScopedSetting( setting ) )
                    {
                        // get the value that we currently have for this item
                        // serialized as a string
                        val = GetSerializedValue( item );
                        // is it in the collection
                        if( _userAppSettings.Get( item.Name ) == null )
                        {
                            _userAppSettings.Add( item.Name, val );
                        }
                        else
                        {
                            _userAppSettings[ item.Name ] = val;
                        }

                        // Dirty is cleared before the file is written. If the write fails, the
                        // value will not be retried on the next save.
                        item.IsDirty = false;
                        dirty = true;
                    }
                }
            }

            // at least one value was dirty
            if ( dirty )
            {
                // save to the user file
                this.SaveUserSettings( collection );
            }
        }
        #endregion // SaveValues

        #region GetStringElement
        /// <summary>
        /// Gets the string element from the provided context.
        /// </summary>
        /// <param name="appSection">The app section.</param>
        /// <param name="prop">The prop.</param>
        /// <returns>Return a configuration element.</returns>
        private KeyValueConfigurationElement GetStringElement( AppSettingsSection appSection, SettingsPropertyValue prop )
        {
            // Do we already have a key value configuration element
            KeyValueConfigurationElement element = appSection.Settings[ prop.Name ];

            string s = null;
            // PropertyValue is used when no serialized form exists, and it is converted with
            // Convert.ToString in the current culture.
            if ( prop.SerializedValue == null )
            {
                s = Convert.ToString( prop.PropertyValue );
            }
            else
            {
                s = prop.SerializedValue.ToString();
            }

            if ( element == null )
            {
                element = new KeyValueConfigurationElement( prop.Name, s );
                appSection.Settings.Add( element );
            }
            else
            {
                element.Value = s;
            }

            return element;
        }
        #endregion // GetStringElement

        #region GetXmlElement
        /// <summary>
        /// Gets the XML element.
        /// </summary>
        /// <param name="clientSection">The client Section.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="prop">The prop to save.</param>
        /// <returns></returns>
        private SettingElement GetXmlElement( ClientSettingsSection clientSection, XmlSerializerNamespaces ns, SettingsPropertyValue prop )
        {
            SettingElement element = clientSection.Settings.Get( prop.Name );

            if ( element == null )
            {
                element = new SettingElement( prop.Name, prop.Property.SerializeAs );
                clientSection.Settings.Add( element );
            }

            // Any previous XML is replaced with a new "value" element, so old content is never
            // merged.
            element.Value.ValueXml = new XmlDocument().CreateElement( "value" );

            if ( prop.Property.SerializeAs == SettingsSerializeAs.String )
            {
                // if the serialized values are null we get the 
                // value from the propertyvalue which is set all the time
                if ( prop.SerializedValue == null )
                {
                    element.Name = prop.Name;
                    element.Value.ValueXml.InnerText = Convert.ToString( prop.PropertyValue );
                }
                else
                {
                    element.Name = prop.Name;
                    element.Value.ValueXml.InnerText = prop.SerializedValue.ToString();
                }
            }
            else
            {
                // did not serialize as string, go the serialization route
                XmlSerializer ser = new XmlSerializer( prop.Property.PropertyType );
                using ( MemoryStream mem = new MemoryStream() )
                {
                    // The empty namespace map keeps xmlns declarations off the serialized root
                    // element.
                    ser.Serialize( mem, prop.PropertyValue, ns );
                    mem.Seek( 0, SeekOrigin.Begin );
                    UTF8Encoding enc = new UTF8Encoding();
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml( enc.GetString( mem.ToArray() ) );
                    // Taking the root's OuterXml drops the XML declaration that the serializer
                    // writes.
                    element.Value.ValueXml.InnerXml = doc.DocumentElement.OuterXml;
                }
            }

            return element;
        }
        #endregion // GetXmlElement

        #region GetSerializedValue
        /// <summary>
        /// Gets the serialized value for the provided setting.
        /// If the setting hasn't been serialized, then it will be serialized before being returned.
        /// </summary>
        /// <param name="settingValue">The setting value.</param>
        /// <returns>The serialized value of type XmlNode.</returns>
        private string GetSerializedValue( SettingsPropertyValue settingValue )
        {
            string valString = null;

            if ( settingValue.Property.SerializeAs == SettingsSerializeAs.String )
            {
                // if the serialized values are null we get the 
                // value from the propertyvalue which is set all the time
                valString = ( settingValue.SerializedValue == null ) ? Convert.ToString( settingValue.PropertyValue ) : Convert.ToString( settingValue.SerializedValue );
                valString = valString.ToString();
            }
            else
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding
                // xsi and xsd declarations.
                ns.Add( "", "" );

                XmlSerializer ser = new XmlSerializer( settingValue.Property.PropertyType );

                using ( MemoryStream mem = new MemoryStream() )
                {
                    ser.Serialize( mem, settingValue.PropertyValue, ns );

                    mem.Seek( 0, SeekOrigin.Begin );
                    UTF8Encoding enc = new UTF8Encoding();
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml( enc.GetString( mem.ToArray() ) );
                    valString = doc.DocumentElement.OuterXml;
                }
            }

            return valString;
        }
        #endregion // GetSerializedValue

        #region SaveUserSettings
        /// <summary>
        /// Saves the user settings.
        /// </summary>
        /// <param name="collection">The collection of properties to save.</param>
        private void SaveUserSettings( SettingsPropertyValueCollection collection )
        {
			System.Configuration.ExeConfigurationFileMap fileMap = GetConfigurationFileMap();
            Configuration config = GetConfiguration(fileMap);

            if ( config != null )
            {
                lock( _lockTarget )
                {
                    // open the section created above
                    ClientSettingsSection clientSection = config.Sections[rootsection] as ClientSettingsSection;
                    // open the appsettings section
                    AppSettingsSection appSection = config.AppSettings;
                    // RW class to serialize data
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    ns.Add( "", "" );

                    // Only keys that are both cached and in the passed collection are written, and
                    // each value is taken from the collection. Without a collection (a reset) the
                    // cached value is written where the key is kept.
                    foreach ( string key in _userAppSettings.AllKeys )
                    {
                        SettingsPropertyValue value = ( collection == null ) ? null : collection[key];

                        // sanity check
                        if( value == null )
                        {
                            if ( collection == null && appSection.Settings[key] != null )
                                appSection.Settings[key].Value = _userAppSettings.Get( key );
                            else if ( collection == null && clientSection.Settings.Get( key ) != null )
                                clientSection.Settings.Get( key ).Value.ValueXml.InnerXml = _userAppSettings.Get( key );
                            continue;
                        }

                        // check the attributes to determine if it should be serialized
                        // in a CData section. If string, then yes, else handle separate
                        if ( value.Property.SerializeAs == SettingsSerializeAs.String )
                        {
                            // String-serialized settings go into appSettings, and all others go
                            // into the XML section.
                            GetStringElement( appSection, value );
                        }
                        else
                        {
                            GetXmlElement( clientSection, ns, value );
                        }
                    }

                    // enable the protected settings and indicate to save the values
                    if ( !clientSection.SectionInformation.IsProtected && _protectionProviderName.Length > 0 )
                    {
                        clientSection.SectionInformation.ProtectSection( _protectionProviderName );
                    }

                    // ForceSave writes the section even when the configuration system sees no
                    // change.
                    clientSection.SectionInformation.ForceSave = true;

                    if ( !appSection.SectionInformation.IsProtected && _protectionProviderName.Length > 0 )
                    {
                        appSection.SectionInformation.ProtectSection( _protectionProviderName );
                    }

                    appSection.SectionInformation.ForceSave = true;

                    // save the app config file
                    config.Save();
                }
             }
        }
        #endregion // SaveUserSettings

        #endregion // Private methods

        #region SyncNameValueCollection Class

        /// <summary>
        /// Implements a name-value collection.
        /// </summary>
        [ComVisible( false )]
        private class SyncNameValueCollection : NameValueCollection
        {
            private NameValueCollection _wrappedCollection;
            private object _root;
            private int _currentDataSize = 0;

            /// <summary>
            /// Initializes a new instance of the <see cref="SyncNameValueCollection"/> class.
            /// </summary>
            /// <param name="collectionToWrap">The collection to wrap.</param>
            public SyncNameValueCollection( NameValueCollection collectionToWrap )
            {
                _wrappedCollection = collectionToWrap;
                _root = ( ( ICollection )collectionToWrap ).SyncRoot;
            }

            /// <summary>
            /// Gets the keys as string[]
            /// </summary>
            /// <value>All keys.</value>
            public override string[] AllKeys
            {
               get
               {
                  lock( _root )
                  {
                     return _wrappedCollection.AllKeys;
                  }
               }
            }

            /// <summary>
            /// Gets the count of elements in collection.
            /// </summary>
            /// <value>The count.</value>
            public override int Count
            {
               get
               {
                  lock( _root )
                  {
                     return _wrappedCollection.Count;
                  }
               }
            }

            /// <summary>
            /// Gets or sets the value for a name to be stored in the current collection.
            /// </summary>
            /// <value>The value for a name to be stored in the current collection. If there is more than one value stored for the entry, the value is a comma-separated list.</value>
            public object this[string name]
            {
                // This indexer hides the base string indexer, so it is used only when the static
                // type is SyncNameValueCollection. A NameValueCollection reference goes to the
                // base class storage, not the wrapped collection.
                get
                {
                    lock( _root )
                    {
                        return _wrappedCollection[name];
                    }
                }
                set
                {
                    if ( name == null || value == null )
                    {
                        throw new ArgumentNullException();
                    }

                    lock ( _root )
                    {
                        // The value is stored through ToString, so the size cap is measured on the
                        // string form.
                        ResolveAddOrReplace( name, value.ToString() );
                    }
                }
            }

            /// <summary>
            /// Gets an array of collection keys.
            /// </summary>
            /// <value>The keys.</value>
            public override NameObjectCollectionBase.KeysCollection Keys
            {
                get
                {
                    lock ( _root )
                    {
                        return _wrappedCollection.Keys;
                    }
                }
            }

            /// <summary>
            /// Determines whether a value can be added based on existance and size.
            /// </summary>
            /// <param name="name">The name.</param>
            /// <param name="value">The value.</param>
            /// <returns>True if the add is allowed.</returns>
            private bool AllowAdd( string name, string value )
            {
                bool valueAdded = false;
                int keyValueSizeInBytes = 0;

                // Once the running total has reached the limit, no further add is allowed, even
                // one of a single character.
                if ( _currentDataSize < SIZE_LIMIT )
                {
                    if ( _wrappedCollection.Get( name ) == null )
                    {
                        // A new key costs its name, two bytes per character. For example, name
                        // "Theme" with value "Dark" costs 5*2 + 4*2 = 18 bytes.
                        keyValueSizeInBytes = name.Length * 2;
                    }
                    else
                    {
                        // A key that is already present is charged a flat two bytes instead of its
                        // name length, so repeated adds under one key still grow the total.
                        keyValueSizeInBytes = 2;
                    }

                    keyValueSizeInBytes += value.Length * 2;

                    // The check is inclusive, so a value that brings the total to exactly 1048576
                    // bytes is accepted.
                    if ( ( _currentDataSize + keyValueSizeInBytes ) <= SIZE_LIMIT )
                    {
                        _currentDataSize += keyValueSizeInBytes;
                        valueAdded = true;
                    }
                }

                return valueAdded;
            }

            /// <summary>
            /// Resolves whether a value shoudl be added or replaced in the collection.
            /// </summary>
            /// <param name="name">The name of the element</param>
            /// <param name="value">The value of the element.</param>
            private void ResolveAddOrReplace( string name, string value )
            {
                // Get returns null both for a missing key and for a key stored with a null value,
                // so both cases go through the add path.
                string currentValue = _wrappedCollection.Get( name );

                // if the item does not currently exist in the collection, see if we can
                // add it.
                if ( currentValue == null )
                {
                    if ( this.AllowAdd( name, value ) )
                    {
                        _wrappedCollection.Add( name, value );
                    }
                }
                else
                {
                    // An item existed in the collection for the given name, meaning 
                    // we need to ensure the setting we are wanting to store does not
                    // exceed our size limit when combined with the current size.
                    int size = this._currentDataSize;
                    // Only the old value's size is subtracted and the new value's size added; the
                    // key's own cost stays in the total. For example, total 100 with old "ab" (4
                    // bytes) and new "abcd" (8 bytes) gives 104.
                    size -= currentValue.Length * 2;

                    int resultSize = size + ( value.Length * 2 );
                    // A replacement that would pass the limit is ignored, and the old value stays.
                    if ( resultSize <= SIZE_LIMIT )
                    {
                        _wrappedCollection.Set( name, value );
                        this._currentDataSize = resultSize;
                    }
                }
            }

            /// <summary>
            /// Adds an entry to the current collection.
            /// </summary>
            /// <param name="c">The c.</param>
            public void Add( NameValueCollection c )
            {
                // Adding a whole collection is not supported by this wrapper and always throws.
                throw new NotImplementedException( "This member is not available in the current implementation." );
            }

            /// <summary>
            /// Adds an entry with the specified name and value to the current collection.
            /// </summary>
            /// <param name="name">The requested name object.</param>
            /// <param name="value">The requested value object.</param>
            public void Add( string name, string value )
            {
                if ( name == null || value == null )
                {
                    throw new ArgumentNullException();
                }

                lock ( _root )
                {
                    if ( this.AllowAdd( name, value ) )
                    {
                        _wrappedCollection.Add( name, value );
                    }
                }
            }

            /// <summary>
            /// Invalidates the cached Array object and removes all key and value entries from the current collection.
            /// </summary>
            public override void Clear()
            {
                lock( _root )
                {
                    _wrappedCollection.Clear();
                    _currentDataSize = 0;
                }
            }

            /// <summary>
            /// Copies the entire collection to a compatible one-dimensional Array instance, starting at the specified index of the target array.
            /// </summary>
            /// <param name="dest">An Array that is the destination of the string values copied from the current collection.</param>
            /// <param name="index">The index in the array specified in dest at which copying begins. </param>
            public void CopyTo( Array dest, int index )
            {
                lock ( _root )
                {
                    _wrappedCollection.CopyTo( dest, index );
                }
            }

            /// <summary>
            /// Gets the values at the specified index of the current collection as a comma-separated list.
            /// </summary>
            /// <param name="index">The zero-based index of the collection.</param>
            /// <returns>A string that holds comma-separated list of the values at the specified index of the current collection.</returns>
            public override string Get( int index )
            {
                lock ( _root )
                {
                    return _wrappedCollection.Get( index );
                }
            }
            /// <summary>
            /// Gets the values stored with the specified name from the current collection as a comma-separated list.
            /// </summary>
            /// <param name="name">The key in the name-value pair of interest.</param>
            /// <returns>A string that holds comma-separated list of the values stored with the specified name.</returns>
            public override string Get( string name )
            {
                lock ( _root )
                {
                    return _wrappedCollection.Get( name );
                }
            }

            /// <summary>
            /// Returns Enumerator
            /// </summary>
            /// <returns>Enumerator</returns>
            public override IEnumerator GetEnumerator()
            {
                // The lock covers only getting the enumerator. Iteration happens outside the lock,
                // so concurrent changes can still invalidate it.
                lock ( _root )
                {
                    return _wrappedCollection.GetEnumerator();
                }
            }
            /// <summary>
            /// Gets the key at the specified index from the current collection.
            /// </summary>
            /// <param name="index">The zero-based index of the collection.</param>
            /// <returns>The key at the specified index of the collection.</returns>
            public override string GetKey( int index )
            {
                lock ( _root )
                {
                    return _wrappedCollection.GetKey( index );
                }
            }

            /// <summary>
            /// Gets the values at the specified index of the current collection.
            /// </summary>
            /// <param name="index">The zero-based index of the collection.</param>
            /// <returns>A string array that contains the values at the specified index of the current collection.</returns>
            public override string[] GetValues( int index )
            {
                lock ( _root )
                {
                    return _wrappedCollection.GetValues( index );
                }
            }
            /// <summary>
            /// Gets the values stored in a specified key/value pair of the current collection.
            /// </summary>
            /// <param name="name">The key in the key/value pair.</param>
            /// <returns>A string array that lists the values stored in the specified key/value pair of the collection.</returns>
            public override string[] GetValues( string name )
            {
                lock ( _root )
                {
                    return _wrappedCollection.GetValues( name );
                }
            }
            /// <summary>
            /// Gets a value indicating whether the current System.Collections.Specialized.NameValueCollection contains entries whose key is not a null reference.
            /// </summary>
            /// <returns>A value indicating if the current System.Collections.Specialized.NameValueCollection instance contains entries whose key is not a null reference.</returns>
            public bool HasKeys()
            {
                lock ( _root )
                {
                    return _wrappedCollection.HasKeys();
                }
            }

            /// <summary>
            /// Removes the entries with the specified name from the current collection.
            /// </summary>
            /// <param name="name">The name of the entry to remove.</param>
            public override void Remove( string name )
            {
                if( name == null )
                {
                    throw new ArgumentNullException();
                }
                lock ( _root )
                {
                    // rebuild the value stored at this name
                    string val = _wrappedCollection.Get( name );
                    if ( val != null )
                    {
                        _wrappedCollection.Remove( name );
                        // update size so new elements can be added
                        _currentDataSize -= ( name.Length * 2 );
                        _currentDataSize -= ( val.Length * 2 );
                    }
                }
            }
            /// <summary>
            /// Sets the value of an entry in the current collection.
            /// </summary>
            /// <param name="name">The key of the entry to set</param>
            /// <param name="value">The new value for the entry</param>
            public override void Set( string name, string value )
            {
                if ( name == null || value == null )
                {
                    throw new ArgumentNullException();
                }

                lock( _root )
                {
                    this.ResolveAddOrReplace( name, value );
                }
            }
        }
        #endregion //#region SyncNameValueCollection Class

        #endregion // Public Members
    }
}
