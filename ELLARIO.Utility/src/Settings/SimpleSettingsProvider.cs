using ELLARIO.Utility.ApplicationUtility;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ELLARIO.Utility.Settings
{
	/// <summary>
	/// Keeps user-scoped settings in user.config under the local user data folder. Defaults come
	/// from the application's appSettings, and values can be upgraded from the nearest earlier
	/// version's folder.
	/// </summary>
	[ComVisible(false)]
	public class SimpleSettingsProvider : SettingsProvider, IApplicationSettingsProvider
	{
		
		private string _providerAppName;
		private SyncNameValueCollection _userAppSettings;
		private string _protectionProviderName;
		private object _lockTarget;
		private string _previousVersionPath;
		
		//Name of this Provider implementation
		private const string PROVIDER_NAME = "UserAppSettingsProvider";
		//Extension for user application configuration files
		private const string CONFIG_EXTENSION = ".config";
		//Name of user application configuration file
		private const string CONFIG_USER = "user.config";
		//Error messages
		private const string ERR_SCOPE_INVALID = "The setting: {0}, has an invalid scope.";
		//Maximum size in bytes of the configuration file
		private const int SIZE_LIMIT = 1048576;
		
		public SimpleSettingsProvider()
		{
			this._lockTarget = new object();
			// Defaults to the name of the assembly that contains this provider.
			this._providerAppName = Assembly.GetExecutingAssembly().GetName().Name;
			this._protectionProviderName = string.Empty;
			this._previousVersionPath = string.Empty;
		}
		
		//Gets or sets the name of the currently running application.
		//When overridden in a derived class, gets or sets the name of the currently running application.
		public override string ApplicationName
		{
			get
			{
				return _providerAppName;
			}
			set
			{
				// Null or empty names are ignored, and the current name is kept.
				if (!String.IsNullOrEmpty(value))
					_providerAppName = value;
			}
		}
		
		/// <summary>
		/// A null _previousVersionPath means no earlier version was found, and an empty one means
		/// nobody has looked yet. The search runs at most once, unless it returned an empty string.
		/// </summary>
		private bool CanResolvePreviousVersion()
		{
			bool retValue = false;
			
			if (_previousVersionPath != null) {
				if (_previousVersionPath.Length == 0)
					_previousVersionPath = GetPreviousVersionPath();
				
				retValue = _previousVersionPath != null;
			}
			
			return retValue;
		}
		
		//Indicates whether the specified attribute type is included in the collection
		private bool ContainsType(ICollection collection, Type objectType)
		{
			bool retValue = false;
			
			foreach (object attribute in collection) {
				// Only an exact type match counts. Attributes derived from objectType aren't
				// counted.
				if (attribute.GetType().Equals(objectType)) {
					retValue = true;
					break;
				}
			}
			
			return retValue;
		}
		
		//Gets the file system configuration data for the current user and application.
		public Configuration GetConfiguration()
		{
			ExeConfigurationFileMap fileMap = GetConfigurationFileMap();
			return GetConfiguration(fileMap);
		}
		
		//Gets the configuration data using the specified file system path and user-level intent.
		private Configuration GetConfiguration(ExeConfigurationFileMap fileMap)
		{
			return ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
		}
		
		//Gets the path to the user configuration file.
		private ExeConfigurationFileMap GetConfigurationFileMap()
		{
			ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
			// The file sits directly in the per-user, per-version data folder. Its parent holds
			// one folder per version.
			fileMap.ExeConfigFilename = Path.Combine(ApplicationInfo.LocalUserAppDataPath, CONFIG_USER);
			return fileMap;
		}
		
		//Gets the configuration path from a previous release of the application.
		private string GetPreviousVersionPath()
		{
			Version currentVersion = null;
			string previousVersionConfigPath = null;
			
			currentVersion = new Version(ApplicationInfo.ProductVersion);
			
			if (!IsFirstRelease(currentVersion)) {
				Version lastVersion = null;
				DirectoryInfo userConfigDir = null;
				
				userConfigDir = Directory.GetParent(ApplicationInfo.LocalUserAppDataPath);
				
				if (userConfigDir.Exists) {
					DirectoryInfo[] userSubDirs = userConfigDir.GetDirectories();
					
					// The current version's own folder is one of the subfolders, so an earlier
					// version's folder can only exist if there are at least two.
					if (userSubDirs.Length > 1) {
						Version userDirVersion = null;
						
						foreach (DirectoryInfo dir in userSubDirs) {
							userDirVersion = GetVersion(dir.Name);
							
							if (userDirVersion != null)
								if (userDirVersion < currentVersion)
									if (lastVersion == null || userDirVersion > lastVersion)
										lastVersion = userDirVersion;
						}
					}
				}
				
				//Check up if previous version config file exists and put into property
				if (lastVersion != null)
					previousVersionConfigPath = Path.Combine(Path.Combine(userConfigDir.FullName, lastVersion.ToString()), CONFIG_USER);
			}
			
			return previousVersionConfigPath;
		}
		
		//Gets the collection of setting values from a previous version of the application.
		private SettingsPropertyValueCollection GetUpgradeValues(SettingsPropertyCollection properties)
		{
			SettingsPropertyValue propVal = null;
			NameValueCollection upgradeSettingCollection = GetUserSettings(_previousVersionPath);
			SettingsPropertyValueCollection retValue = null;
			
			// Returns null when there is nothing to carry over. Upgrade then writes nothing.
			if (upgradeSettingCollection.Count > 0 && properties.Count > 0) {
				string upgradeValue = null;
				retValue = new SettingsPropertyValueCollection();
				
				if (_userAppSettings == null)
					LoadUserAppSettings();
				
				foreach (SettingsProperty prop in properties) {
					if (IsUserScopedSetting(prop))
						if (!ContainsType(prop.Attributes.Values, typeof(NoSettingsVersionUpgradeAttribute))) {
							upgradeValue = upgradeSettingCollection[prop.Name];
							
							if (upgradeValue != null) {
								// Also updates the cache, so the values passed to SaveValues
								// and the cache agree.
								if (_userAppSettings[prop.Name] == null)
									_userAppSettings.Add(prop.Name, upgradeValue);
								else {
									_userAppSettings[prop.Name] = upgradeValue;
								}
								
								propVal = new SettingsPropertyValue(prop);
								propVal.Deserialized = false;
								propVal.SerializedValue = upgradeValue;
								// Marked dirty so SaveValues writes them to the current
								// user.config.
								propVal.IsDirty = true;
								retValue.Add(propVal);
							}
						}
				}
			}
			
			return retValue;
		}
		
		//Gets the setting values from the configuration file
		private AppSettingsSection GetUserAppSettingsSection()
		{
			ExeConfigurationFileMap fileMap = GetConfigurationFileMap();
			return GetUserAppSettingsSection(fileMap);
		}
		
		//Gets the setting values from the configuration file using the specified file system path and user-level intent
		private AppSettingsSection GetUserAppSettingsSection(ExeConfigurationFileMap fileMap)
		{
			Configuration config = GetConfiguration(fileMap);
			
			if (config != null)
				return config.AppSettings;
			else
				return null;
		}
		
		//Gets the user-scope application settings collection
		public NameValueCollection GetUserAppSettings()
		{
			if (_userAppSettings == null)
				LoadUserAppSettings();
			
			return _userAppSettings;
		}
		
		//Gets the value of the specified user setting
		private string GetUserSetting(string settingName)
		{
			NameValueCollection userSettings = null;
			string retValue = null;
			
			userSettings = GetUserAppSettings();
			
			if (userSettings.Count > 0)
				retValue = userSettings[settingName];
			
			return retValue;
		}
		
		//Gets the user settings from the specified configuration file.
		private NameValueCollection GetUserSettings(string configFile)
		{
			ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
			fileMap.ExeConfigFilename = configFile;
			NameValueCollection loadedSettings = new NameValueCollection();
			AppSettingsSection appSet = null;
			
			// Shared with saves, so the file isn't read while another call writes it.
			lock (_lockTarget) {
				appSet = GetUserAppSettingsSection(fileMap);
				
				if (appSet != null) {
					if (appSet.Settings.Count > 0) {
						foreach (KeyValueConfigurationElement setting in appSet.Settings) {
							loadedSettings.Add(setting.Key, setting.Value);
						}
					}
				}
				
				return loadedSettings;
			}
		}
		
		//Gets the value of the specified settings property
		private SettingsPropertyValue GetValue(SettingsProperty settingProp)
		{
			SettingsPropertyValue retValue = null;
			// Reads the earlier file every time this is called. Only user-scoped settings yield a
			// value.
			NameValueCollection prevVersionConfig = GetUserSettings(_previousVersionPath);
			string settingInfo = prevVersionConfig[settingProp.Name];
			
			if (settingInfo != null) {
				if (IsUserScopedSetting(settingProp)) {
					retValue = new SettingsPropertyValue(settingProp);
					retValue.Deserialized = false;
					retValue.SerializedValue = settingInfo;
				}
			}
			
			return retValue;
		}
		
		//Gets the collection of values from the user configuration file
		private SettingsPropertyValueCollection GetValues(SettingsPropertyCollection collection)
		{
			bool isAppScoped = false;
			SettingsPropertyValueCollection retValue = new SettingsPropertyValueCollection();
			SettingsPropertyValue propValue = null;
			bool isUserScoped = false;
			string settingInfo = null;
			//gets settings from Common and Machine configuration files
			foreach (SettingsProperty setProp in collection) {
				propValue = new SettingsPropertyValue(setProp);
				isUserScoped = IsUserScopedSetting(setProp);
				isAppScoped = IsApplicationScopedSetting(setProp);
				
				// A setting that carries both scope attributes is rejected.
				if (isAppScoped && isUserScoped) {
					throw new ConfigurationErrorsException(string.Format(CultureInfo.InvariantCulture, ERR_SCOPE_INVALID, setProp.Name));
				}
				
				// A user-scoped setting falls back to the application's appSettings when
				// user.config lacks it. Application-scoped settings are read only from the
				// application's appSettings.
				if (isUserScoped) {
					settingInfo = GetUserSetting(setProp.Name);
					if (settingInfo == null)
						settingInfo = ConfigurationManager.AppSettings[setProp.Name];
				} else {
					settingInfo = ConfigurationManager.AppSettings[setProp.Name];
				}
				
				// When no value is found, SerializedValue is left unset so the property's
				// default value applies.
				if (settingInfo != null) {
					propValue.Deserialized = false;
					propValue.SerializedValue = settingInfo;
				}
				
				retValue.Add(propValue);
			}
			
			return retValue;
		}
		
		//Converts the specified string representation of a version number to its System.Version equivalent.
		private Version GetVersion(string versionString)
		{
			Version newVersion = null;
			
			try {
				// Returns null for any string that doesn't parse as a version.
				newVersion = new Version(versionString);
			} catch (ArgumentException) {
			} catch (FormatException) {
			} catch (OverflowException) {
			}
			
			return newVersion;
		}
		
		//Indicates whether the specified settings property is an application-scoped setting.
		private bool IsApplicationScopedSetting(SettingsProperty settingProp)
		{
			return ContainsType(settingProp.Attributes.Values, typeof(ApplicationScopedSettingAttribute));
		}
		
		//Indicates whether the current version of the application is the first release or not.
		private bool IsFirstRelease(Version currentVersion)
		{
			return currentVersion == (new Version("0.0.0.0")) || currentVersion == (new Version("1.0.0.0"));
		}
		
		//Indicates whether the specified settings property is a user-scoped setting.
		private bool IsUserScopedSetting(SettingsProperty settingProp)
		{
			return ContainsType(settingProp.Attributes.Values, typeof(UserScopedSettingAttribute));
		}
		
		//Loads the user-scope application settings
		private void LoadUserAppSettings()
		{
			_userAppSettings = new SyncNameValueCollection(new NameValueCollection());
			AppSettingsSection appSet = null;
			
			lock (_lockTarget) {
				appSet = GetUserAppSettingsSection();
				
				if (appSet != null) {
					if (appSet.Settings.Count > 0) {
						foreach (KeyValueConfigurationElement element in appSet.Settings) {
							_userAppSettings.Add(element.Key, element.Value);
						}
					}
				}
			}
		}
		
		//Copies keys from the domain defaults collection into our collection
		private void ResetDefaults()
		{
			// The cache is loaded first when no value has been read yet.
			if (GetUserAppSettings() != null) {
				if (_userAppSettings.Count > 0) {
					bool dirty = false;
					string settingValue = null;
					string[] setKeys = _userAppSettings.AllKeys;
					
					foreach (string setKey in setKeys) {
						// Keys in the application's appSettings take that value. Other user keys
						// are removed, so their defaults apply.
						settingValue = ConfigurationManager.AppSettings[setKey];
						
						if (settingValue != null) {
							_userAppSettings[setKey] = settingValue;
						} else {
							_userAppSettings.Remove(setKey);
						}
						dirty = true;
					}
					
					if (dirty)
						SaveUserSettings();
				}
			}
		}
		
		//Resolves the name of the protection provider
		private void ResolveProtectionProvider(SettingsContext context)
		{
			_protectionProviderName = string.Empty;
			
			// Only a string value counts. Any other value leaves the name empty, which means no
			// protection.
			if (context["ProtectionProvider"] is string)
				_protectionProviderName = Conversions.ToString(context["ProtectionProvider"]);
		}
		
		//Saves the user configuration
		private void SaveValues(SettingsPropertyValueCollection collection)
		{
			bool dirty = false;
			string propVal = null;
			SettingsProperty prop = null;
			
			foreach (SettingsPropertyValue val in collection) {
				if (val.IsDirty) {
					prop = val.Property;
					
					if (IsUserScopedSetting(prop)) {
						// Removing the key lets the default, or the application's appSettings
						// value, apply on the next load.
						if (val.UsingDefaultValue) {
							_userAppSettings.Remove(val.Name);
						} else {
							// A null serialized value is stored as an empty string.
							propVal = val.SerializedValue == null ? string.Empty : Conversions.ToString(val.SerializedValue);
							if (_userAppSettings.Get(val.Name) == null)
								_userAppSettings.Add(val.Name, propVal);
							else {
								_userAppSettings[val.Name] = propVal;
							}
						}
						
						// Only user-scoped values are cleared and saved. Application-scoped
						// values are never written here.
						val.IsDirty = false;
						dirty = true;
					}
				}
			}
			
			if (dirty)
				SaveUserSettings();
		}
		
		//Saves the user application configuration file
		private void SaveUserSettings()
		{
			Configuration config = GetConfiguration();
			
			if (config != null) {
				AppSettingsSection appSec = null;
				
				// Shares _lockTarget with the loads, so a save can't interleave with reading the
				// file.
				lock (_lockTarget) {
					appSec = config.AppSettings;
					// The section is cleared and rewritten from the cache, so the file always
					// mirrors _userAppSettings. Keys removed from the cache disappear from the
					// file.
					appSec.Settings.Clear();
					
					string[] setKeys = _userAppSettings.AllKeys;
					
					foreach (string setKey in setKeys) {
						appSec.Settings.Add(new KeyValueConfigurationElement(setKey, ((NameValueCollection)_userAppSettings)[setKey]));
					}
					
					// The section is only protected when a provider name was supplied and the
					// section isn't protected already. Once protected, it stays protected on later
					// saves.
					if (!appSec.SectionInformation.IsProtected && _protectionProviderName.Length > 0) {
						appSec.SectionInformation.ProtectSection(_protectionProviderName);
					}
					
					// ForceSave makes sure the section is written even when the configuration
					// system sees no change.
					appSec.SectionInformation.ForceSave = true;
					config.Save();
				}
			}
		}
		
		//Returns the previous version of the settings for the application.
		public SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty property)
		{
			SettingsPropertyValue retValue = null;
			
			if (CanResolvePreviousVersion())
				retValue = GetValue(property);
			
			return retValue;
		}
		
		//Returns the collection of setting property values for the specified application instance and settings property group.
		public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
		{
			// Drops the cached user values so every read goes back to user.config, which picks up
			// changes saved by other instances.
			_userAppSettings = null;
			return GetValues(collection);
		}
		
		//Initializes the provider
		public override void Initialize(string name, NameValueCollection config)
		{
			// Falls back to PROVIDER_NAME when no name is given.
			if (String.IsNullOrEmpty(name))
				base.Initialize(PROVIDER_NAME, config);
			else
				base.Initialize(name, config);
		}
		
		//Resets the application settings for the specified application to their default values.
		public void Reset(SettingsContext context)
		{
			ResolveProtectionProvider(context);
			ResetDefaults();
		}
		
		//Sets the values of the specified group of property settings for the specified application instance and settings property group.
		public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
		{
			ResolveProtectionProvider(context);
			SaveValues(collection);
		}
		
		//Upgrades the application settings for the specified application.
		public void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
		{
			SettingsPropertyValueCollection upgradeValues = null;
			
			if (CanResolvePreviousVersion()) {
				upgradeValues = GetUpgradeValues(properties);
				
				if (upgradeValues != null)
					SetPropertyValues(context, upgradeValues);
			}
		}
		
		
		/// <summary>
		/// Wraps a NameValueCollection so that every access locks on the wrapped collection's
		/// SyncRoot. It also keeps a running byte count that caps the stored data at SIZE_LIMIT.
		/// </summary>
		[ComVisible(false)]
		private class SyncNameValueCollection : NameValueCollection
		{
			
			private NameValueCollection _wrappedCollection;
			private object _root;
			private int _currentDataSize;
			
			public SyncNameValueCollection(NameValueCollection collectionToWrap)
			{
				_wrappedCollection = collectionToWrap;
				_root = ((ICollection)collectionToWrap).SyncRoot;
			}
			
			//Returns a string array that contains all the keys in the collection.
			public override string[] AllKeys
			{
				get
				{
					lock (_root) {
						return _wrappedCollection.AllKeys;
					}
				}
			}
			
			//Gets the number of key/value pairs contained in the collection.
			public override int Count
			{
				get
				{
					lock (_root) {
						return _wrappedCollection.Count;
					}
				}
			}
			
			public object this[int index]
			{
				get
				{
					lock (_root) {
						return _wrappedCollection[index];
					}
				}
			}
			
			public new object this[string name]
			{
				get
				{
					lock (_root) {
						return _wrappedCollection[name];
					}
				}
				// Null names and values are rejected. Writes go through the size cap like Add.
				set
				{
					if (name == null || value == null)
						throw new ArgumentNullException();
					
					lock (_root) {
						ResolveAddOrReplace(name, value.ToString());
					}
				}
			}
			
			//Gets the keys for the collection.
			public override NameObjectCollectionBase.KeysCollection Keys
			{
				get
				{
					lock (_root) {
						return _wrappedCollection.Keys;
					}
				}
			}
			
			/// <summary>
			/// The size is counted at two bytes per character. Adding "Theme" = "Dark" costs 5*2 +
			/// 4*2 = 18 bytes. Once the total reaches SIZE_LIMIT (1048576), no further add is
			/// accepted. A refused pair is dropped without an error.
			/// </summary>
			private bool AllowAdd(string name, string value)
			{
				bool retValue = false;
				int datasize = 0;
				
				if (_currentDataSize < SIZE_LIMIT) {
					// factor out the appearance of the existing pair if there is one
					if (_wrappedCollection.Get(name) == null)
						datasize = checked(name.Length * 2);
					else {
						datasize = 2;
					}
					
					datasize = checked(datasize + value.Length * 2);
					
					if (checked(_currentDataSize + datasize) <= SIZE_LIMIT) {
						_currentDataSize = checked(_currentDataSize + datasize);
						retValue = true;
					}
				}
				
				return retValue;
			}
			
			private void ResolveAddOrReplace(string name, string value)
			{
				string existingValue = _wrappedCollection.Get(name);
				int sizeDecrFromExistData;
				int newDataSize;
				
				if (existingValue == null) {
					if (AllowAdd(name, value))
						_wrappedCollection.Add(name, value);
				} else {
					// For a replace, the old value's bytes are removed before the new ones are
					// added. At a total of 100 with a 10-character old value and a 4-character new
					// one, the total becomes 100 - 20 + 8 = 88. If the new total would pass
					// SIZE_LIMIT, the old value stays.
					sizeDecrFromExistData = _currentDataSize;
					sizeDecrFromExistData = checked(sizeDecrFromExistData - existingValue.Length * 2);
					newDataSize = checked(sizeDecrFromExistData + value.Length * 2);
					
					if (newDataSize <= SIZE_LIMIT) {
						_wrappedCollection.Set(name, value);
						_currentDataSize = newDataSize;
					}
				}
			}
			
			/// <summary>
			/// Adding a whole collection isn't supported and always throws.
			/// </summary>
			public new void Add(NameValueCollection c)
			{
				throw new NotImplementedException("This member is not available in the current implementation.");
			}
			
			//Adds an entry with the specified name and value to the collection.
			public void Add(string name, string value)
			{
				// Adding to an existing key appends another value to it instead of replacing the
				// old one.
				if (name == null || value == null)
					throw new ArgumentNullException();
				
				lock (_root) {
					if (AllowAdd(name, value))
						_wrappedCollection.Add(name, value);
				}
			}
			
			//Clears all keys and values from the collection.
			public override void Clear()
			{
				lock (_root) {
					_wrappedCollection.Clear();
					_currentDataSize = 0;
				}
			}
			
			//Copies the collection to a compatible one-dimensional System.Array, starting at the specified index of the target array.
			public void CopyTo(Array dest, int index)
			{
				lock (_root) {
					_wrappedCollection.CopyTo(dest, index);
				}
			}
			
			//Gets all the values associated with the specified index of the collection.
			public override string Get(int index)
			{
				lock (_root) {
					return _wrappedCollection.Get(index);
				}
			}
			
			//Gets all the values associated with the specified key from the collection.
			public override string Get(string name)
			{
				lock (_root) {
					return _wrappedCollection.Get(name);
				}
			}
			
			//Returns an enumerator that can iterate through the collection.
			public override IEnumerator GetEnumerator()
			{
				lock (_root) {
					return _wrappedCollection.GetEnumerator();
				}
			}
			
			//Gets the key at the specified index of the collection.
			public override string GetKey(int index)
			{
				lock (_root) {
					return _wrappedCollection.GetKey(index);
				}
			}
			
			//Gets the values at the specified index of the collection.
			public override string[] GetValues(int index)
			{
				lock (_root) {
					return _wrappedCollection.GetValues(index);
				}
			}
			
			//Gets the values associated with the specified key from the collection.
			public override string[] GetValues(string name)
			{
				lock (_root) {
					return _wrappedCollection.GetValues(name);
				}
			}
			
			//Gets a value indicating if the collection contains keys that are not null.
			public bool HasKeys()
			{
				lock (_root) {
					return _wrappedCollection.HasKeys();
				}
			}
			
			//Removes the value with the specified key from the collection.
			public override void Remove(string name)
			{
				string existingValue = null;
				
				if (name == null)
					throw new ArgumentNullException();
				
				lock (_root) {
					existingValue = _wrappedCollection.Get(name);
					
					if (existingValue != null) {
						_wrappedCollection.Remove(name);
						// The name and the value are both subtracted, which is how a new pair was
						// counted when it was added.
						_currentDataSize = checked(_currentDataSize - name.Length * 2);
						_currentDataSize = checked(_currentDataSize - existingValue.Length * 2);
					}
				}
			}
			
			//Sets the value of an entry in the collection.
			public override void Set(string name, string value)
			{
				if (name == null || value == null)
					throw new ArgumentNullException();
				
				lock (_root) {
					ResolveAddOrReplace(name, value);
				}
			}
		}
	}
}
