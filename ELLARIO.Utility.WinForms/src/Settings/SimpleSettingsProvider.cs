/*
 * A settings provider that keeps user-scoped settings as key/value pairs in the appSettings
 * section of a user.config under the local user app-data path, and reads other values from the
 * executable's own appSettings. GetPropertyValues drops the cached user settings and rebuilds all
 * values, trying the user file first and falling back to the exe config. SetPropertyValues moves
 * dirty user-scoped values into the cache and writes the whole section back. Upgrade and
 * GetPreviousVersion find the highest older version folder next to the current one and read values
 * from its file. The cache is a size-capped, locked wrapper around a NameValueCollection, and file
 * access shares one lock object.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Collections.Specialized;
using System.Reflection;
using System.Globalization;
using System.Collections;
using ELLARIO.Utility.ApplicationUtility;
using System.IO;

namespace ELLARIO.Utility.WinForms.Settings
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class SimpleSettingsProvider : SettingsProvider, IApplicationSettingsProvider
	{
		#region Declarations

		/// <summary>
		/// Serializes opening and saving config files across calls on one provider instance.
		/// </summary>
		private object _lockTarget = new object();
		private const string PROVIDER_NAME = "UserAppSettingsProvider";
		private const string CONFIG_EXTENSION = ".config";
		private const string CONFIG_USER = "user.config";
		private const string ERR_SCOPE_INVALID = "The setting: {0}, has an invalid scope.";
		/// <summary>
		/// Cap, in bytes, on cached user data; sizes count two bytes per character, so it allows
		/// about 524,288 characters of keys and values.
		/// </summary>
		private const int SIZE_LIMIT = 1048576;
		private string _providerAppName;
		/// <summary>
		/// Null means not loaded yet; GetUserAppSettings and LoadUserAppSettings fill it on demand.
		/// </summary>
		private SyncNameValueCollection _userAppSettings;
		private string _protectionProviderName;
		/// <summary>
		/// Empty means not resolved yet and null means no previous version exists;
		/// CanResolvePreviousVersion fills it once.
		/// </summary>
		private string _previousVersionPath;

		#endregion Declarations

		#region Initialization

		public SimpleSettingsProvider()
		{
			// GetExecutingAssembly names the assembly holding this class; ApplicationName can
			// replace it.
			_providerAppName = Assembly.GetExecutingAssembly().GetName().Name;
			_protectionProviderName = string.Empty;
			_previousVersionPath = string.Empty;
		}
		#endregion Initialization

		#region Properties

		public override string ApplicationName
		{
			get { return _providerAppName; }
			set
			{
				// Null or empty values are ignored, keeping the earlier name.
				if (!string.IsNullOrEmpty(value))
				{
					_providerAppName = value;
				}
			}
		}

		public static Version CurrentVersion
		{
			// Parsed anew on each access, and throws if ProductVersion is not a valid version
			// string.
			get { return new Version(ApplicationInfo.ProductVersion); }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Resolves the path on the first call and caches it; after a null result it keeps
		/// returning false without searching again.
		/// </summary>
		private bool CanResolvePreviousVersion()
		{
			bool returnValue = false;

			if (_previousVersionPath != null)
			{
				if (_previousVersionPath.Length == 0)
				{
					_previousVersionPath = GetPreviousVersionPath();
				}
				returnValue = _previousVersionPath != null;
			}
			return returnValue;
		}

		/// <summary>
		/// Only an exact type match counts, so an attribute derived from objectType is not found.
		/// </summary>
		private bool ContainsType(ICollection collection, Type objectType)
		{
			bool returnValue = false;

			foreach (object item in collection)
			{
				if (item.GetType().Equals(objectType))
				{
					returnValue = true;
					break;
				}
			}
			return returnValue;
		}

		public System.Configuration.Configuration GetConfiguration()
		{
			ExeConfigurationFileMap fileMap = GetConfigurationFileMap();
			return GetConfiguration(fileMap);
		}

		/// <summary>
		/// Without a resolvable previous version this opens the current user file instead.
		/// </summary>
		public System.Configuration.Configuration GetPreviousConfiguration()
		{
			ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
			if (CanResolvePreviousVersion())
			{
				fileMap.ExeConfigFilename = _previousVersionPath;
			}
			else
			{
				fileMap = GetConfigurationFileMap();
			}
			return GetConfiguration(fileMap);
		}

		private System.Configuration.Configuration GetConfiguration(ExeConfigurationFileMap fileMap)
		{
			// ConfigurationUserLevel.None opens the mapped user.config as if it were the
			// application's main configuration file.
			return ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
		}

		private ExeConfigurationFileMap GetConfigurationFileMap()
		{
			ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
			fileMap.ExeConfigFilename = Path.Combine(ApplicationInfo.LocalUserAppDataPath, CONFIG_USER);
			return fileMap;
		}

		internal string GetPreviousVersionPath()
		{
			string previousVersionPath = null;
			Version previousVersion = null;

			if (!IsFirstRelease(CurrentVersion))
			{
				DirectoryInfo parent = Directory.GetParent(ApplicationInfo.LocalUserAppDataPath);

				if (parent.Exists)
				{
					// Loop through the directories to find the most recent previous version
					DirectoryInfo[] directories = parent.GetDirectories();

					// With one subfolder or none, no search is made and the result stays null.
					if (directories.Length > 1)
					{
						Version version = null;
						foreach (DirectoryInfo directory in directories)
						{
							try
							{
								version = GetVersion(directory.Name);

								if (version != null)
								{
									// Equal or newer folders are skipped, so only strictly older
									// versions compete.
									if (version < CurrentVersion)
									{
										if (previousVersion == null || version > previousVersion)
										{
											previousVersion = version;
										}
									}
								}
							}
							catch { }
						}
					}
				}

				if (previousVersion != null)
				{
					previousVersionPath = Path.Combine(Path.Combine(parent.FullName, previousVersion.ToString()), CONFIG_USER);
				}
			}

			return previousVersionPath;
		}

		/// <summary>
		/// Needs _previousVersionPath already resolved by CanResolvePreviousVersion. Copies each
		/// user-scoped property that lacks NoSettingsVersionUpgradeAttribute and has a value in the
		/// old file into the cache and into the result. Returns null when the old file or the
		/// property list is empty, which Upgrade treats as nothing to do.
		/// </summary>
		private SettingsPropertyValueCollection GetUpgradeValues(SettingsPropertyCollection properties)
		{
			SettingsPropertyValueCollection upgradeValues = null;
			SettingsPropertyValue val2 = null;
			NameValueCollection previousAppSettings = GetUserSettings(_previousVersionPath);
			if ((previousAppSettings.Count > 0) && (properties.Count > 0))
			{
				string str = null;
				upgradeValues = new SettingsPropertyValueCollection();
				if (_userAppSettings == null)
				{
					LoadUserAppSettings();
				}
				foreach (SettingsProperty property in properties)
				{
					if (IsUserScopedSetting(property) && !ContainsType(property.Attributes.Values, typeof(NoSettingsVersionUpgradeAttribute)))
					{
						str = previousAppSettings[property.Name];
						if (str != null)
						{
							if (_userAppSettings[property.Name] == null)
							{
								_userAppSettings.Add(property.Name, str);
							}
							else
							{
								_userAppSettings[property.Name] = str;
							}
							val2 = new SettingsPropertyValue(property);
							val2.Deserialized = false;
							val2.SerializedValue = str;
							// Marked dirty so SaveValues writes it when Upgrade passes the
							// collection to SetPropertyValues.
							val2.IsDirty = true;
							upgradeValues.Add(val2);
						}
					}
				}
			}
			return upgradeValues;
		}

		private AppSettingsSection GetUserAppSettingsSection()
		{
			// we want to start with the app settings file, so
			// get the exe mapping to us
			ExeConfigurationFileMap fileMap = GetConfigurationFileMap();
			return GetUserAppSettingsSection(fileMap);
		}

		private AppSettingsSection GetUserAppSettingsSection(ExeConfigurationFileMap fileMap)
		{
			// open the exe and return the app section
			System.Configuration.Configuration config = GetConfiguration(fileMap);
			if (config != null)
			{
				return config.AppSettings;
			}

			return null;
		}

		/// <summary>
		/// GetPropertyValues sets the cache to null, so each read pass reloads it from disk here.
		/// </summary>
		public NameValueCollection GetUserAppSettings()
		{
			if (_userAppSettings == null)
			{
				LoadUserAppSettings();
			}
			return _userAppSettings;
		}

		/// <summary>
		/// Null both for an absent key and for an empty cache, which GetValues takes as the cue to
		/// use the exe value.
		/// </summary>
		private string GetUserSetting(string settingName)
		{
			string settingValue = null;

			NameValueCollection appSettings = GetUserAppSettings();

			if (appSettings.Count > 0)
			{
				settingValue = appSettings[settingName];
			}

			return settingValue;
		}

		/// <summary>
		/// Opens any config file by path and copies its appSettings into a fresh, uncapped
		/// collection; the cache is not touched.
		/// </summary>
		private NameValueCollection GetUserSettings(string configFile)
		{
			ExeConfigurationFileMap fileMap = GetConfigurationFileMap();
			fileMap.ExeConfigFilename = configFile;

			NameValueCollection settings = new NameValueCollection();

			lock (this._lockTarget)
			{
				AppSettingsSection appSection = GetUserAppSettingsSection(fileMap);

				if ((appSection != null) && (appSection.Settings.Count > 0))
				{
					foreach (KeyValueConfigurationElement keySetting in appSection.Settings)
					{
						settings.Add(keySetting.Key, keySetting.Value);
					}
				}
				return settings;
			}
		}

		/// <summary>
		/// Null when the previous file lacks the property or the property is not user-scoped.
		/// </summary>
		private SettingsPropertyValue GetValue(SettingsProperty settingProp)
		{
			SettingsPropertyValue propVal = null;

			NameValueCollection settings = GetUserSettings(_previousVersionPath);

			string settingValue = settings[settingProp.Name];

			if (settingValue != null)
			{
				if (IsUserScopedSetting(settingProp))
				{
					propVal = new SettingsPropertyValue(settingProp);
					propVal.Deserialized = false;
					propVal.SerializedValue = settingValue;
				}
			}

			return propVal;
		}

		/// <summary>
		/// Builds one value per property, and a property marked both user- and application-scoped
		/// throws. User-scoped properties take the user file value, else the exe appSettings value;
		/// others use only the exe appSettings. With neither source, the value is left unset, so
		/// the property's default applies.
		/// </summary>
		private SettingsPropertyValueCollection GetValues(SettingsPropertyCollection collection)
		{
			string settingValue = null;

			// create new collection of values
			SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();

			// create new collection of settings values
			SettingsPropertyValue value = null;

			bool userSettings = false;
			bool appSettings = false;

			// loop through settings for application
			foreach (SettingsProperty setting in collection)
			{
				value = new SettingsPropertyValue(setting);

				userSettings = IsUserScopedSetting(setting);
				appSettings = IsApplicationScopedSetting(setting);

				if (appSettings && userSettings)
				{
					throw new ConfigurationErrorsException(string.Format(CultureInfo.InvariantCulture, ERR_SCOPE_INVALID, setting.Name));
				}
				// if this is a user setting
				if (userSettings)
				{
					// try to read value from custom configuration
					// file for application
					settingValue = GetUserSetting(setting.Name);

					// if successful read, then move on
					if (settingValue == null)
					{
						// else load default value from executable settings
						settingValue = ConfigurationManager.AppSettings[setting.Name];
					}
				}
				else
				{
					// load value from executable settings
					settingValue = ConfigurationManager.AppSettings[setting.Name];
				}

				if (settingValue != null)
				{
					// Deserialized=false makes SettingsPropertyValue convert SerializedValue when
					// PropertyValue is first read.
					value.Deserialized = false;
					value.SerializedValue = settingValue;
				}

				// add setting value to the collection
				values.Add(value);
			}

			return values;
		}

		/// <summary>
		/// Returns null for any folder name that is not a valid version string, such as 1.x.
		/// </summary>
		private Version GetVersion(string versionString)
		{
			Version version = null;
			try
			{
				version = new Version(versionString);
			}
			catch (ArgumentException)
			{
			}
			catch (FormatException)
			{
			}
			catch (OverflowException)
			{
			}
			return version;
		}

		private bool IsApplicationScopedSetting(SettingsProperty settingProp)
		{
			return ContainsType(settingProp.Attributes.Values, typeof(ApplicationScopedSettingAttribute));
		}

		private bool IsFirstRelease(Version currentVersion)
		{
			Version version0000 = new Version(0, 0, 0, 0);
			Version version1000 = new Version(1, 0, 0, 0);
			return ((currentVersion == version0000) || (currentVersion == version1000));
		}

		private bool IsUserScopedSetting(SettingsProperty settingProp)
		{
			return ContainsType(settingProp.Attributes.Values, typeof(UserScopedSettingAttribute));
		}

		/// <summary>
		/// The cache is replaced before the lock is taken, then filled from the user file; entries
		/// past the size cap are dropped silently by Add.
		/// </summary>
		private void LoadUserAppSettings()
		{
			_userAppSettings = new SyncNameValueCollection(new NameValueCollection());

			lock (this._lockTarget)
			{
				AppSettingsSection appSection = GetUserAppSettingsSection();

				if ((appSection != null) && (appSection.Settings.Count > 0))
				{
					foreach (KeyValueConfigurationElement keySetting in appSection.Settings)
					{
						_userAppSettings.Add(keySetting.Key, keySetting.Value);
					}
				}
			}
		}

		/// <summary>
		/// Every present key counts as a change, so any non-empty cache leads to a full save of the
		/// section.
		/// </summary>
		private void ResetDefaults()
		{
			// The cache is loaded first when no value has been read yet.
			if ((GetUserAppSettings() != null) && (_userAppSettings.Count > 0))
			{
				bool changed = false;

				string defaultValue = null;

				string[] keys = _userAppSettings.AllKeys;
				foreach (string appKey in keys)
				{
					// Keys with a default in the exe config take it. Any others are removed, so
					// their property defaults apply.
					defaultValue = ConfigurationManager.AppSettings[appKey];
					if (defaultValue != null)
					{
						_userAppSettings[appKey] = defaultValue;
					}
					else
					{
						_userAppSettings.Remove(appKey);
					}
					changed = true;
				}

				if (changed)
				{
					SaveUserSettings();
				}
			}
		}

		/// <summary>
		/// Read from the context on each call; a missing or non-string entry leaves the name empty,
		/// so saving does not protect the section.
		/// </summary>
		private void ResolveProtectionProvider(SettingsContext context)
		{
			_protectionProviderName = string.Empty;

			if (context["ProtectionProvider"] is string)
			{
				_protectionProviderName = Convert.ToString(context["ProtectionProvider"]);
			}
		}

		/// <summary>
		/// Handles only dirty, user-scoped values. A value still at its default is removed from the
		/// cache so the file stops storing it, and any other is stored as its serialized string,
		/// with null becoming empty. The file is saved once at the end if anything changed.
		/// Requires the cache to be loaded, as it is after GetPropertyValues.
		/// </summary>
		private void SaveValues(SettingsPropertyValueCollection collection)
		{
			bool dirty = false;
			SettingsProperty setting = null;
			string value = null;

			foreach (SettingsPropertyValue propVal in collection)
			{
				if (propVal.IsDirty)
				{
					setting = propVal.Property;
					if (IsUserScopedSetting(setting))
					{
						if (propVal.UsingDefaultValue)
						{
							_userAppSettings.Remove(propVal.Name);
						}
						else
						{
							value = (propVal.SerializedValue == null ? string.Empty : Convert.ToString(propVal.SerializedValue)).ToString();

							if (_userAppSettings.Get(propVal.Name) == null)
							{
								_userAppSettings.Add(propVal.Name, value);
							}
							else
							{
								_userAppSettings[propVal.Name] = value;
							}
						}

						propVal.IsDirty = false;
						dirty = true;
					}
				}
			}

			if (dirty)
			{
				SaveUserSettings();
			}
		}

		/// <summary>
		/// Clears the appSettings section and refills it with every cached key. It protects the
		/// section with the named provider if one is set and the section is not already protected,
		/// then forces the write.
		/// </summary>
		private void SaveUserSettings()
		{
			System.Configuration.Configuration config = GetConfiguration();

			if (config != null)
			{
				lock (this._lockTarget)
				{
					AppSettingsSection appSection = config.AppSettings;

					appSection.Settings.Clear();

					string[] keys = _userAppSettings.AllKeys;
					foreach (string key in keys)
					{
						appSection.Settings.Add(new KeyValueConfigurationElement(key, (string)_userAppSettings[key]));
					}

					if (!appSection.SectionInformation.IsProtected && _protectionProviderName.Length > 0)
					{
						appSection.SectionInformation.ProtectSection(_protectionProviderName);
					}

					appSection.SectionInformation.ForceSave = true;

					config.Save();
				}
			}
		}

		#endregion Methods
		#region Custom Methods

		/// <summary>
		/// Null when no previous version resolves or its file lacks this user-scoped property.
		/// </summary>
		public SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty property)
		{
			SettingsPropertyValue value = null;
			if (CanResolvePreviousVersion())
			{
				value = GetValue(property);
			}
			return value;
		}

		public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
		{
			// Dropping the cache makes GetValues reload the user file, picking up changes written
			// since the last read.
			_userAppSettings = null;
			return GetValues(collection);
		}

		public override void Initialize(string name, NameValueCollection config)
		{
			// A null or empty name falls back to PROVIDER_NAME, so the provider always has a name.
			if (string.IsNullOrEmpty(name))
			{
				base.Initialize(PROVIDER_NAME, config);
			}
			else
			{
				base.Initialize(name, config);
			}
		}

		public void Reset(SettingsContext context)
		{
			ResolveProtectionProvider(context);
			ResetDefaults();
		}

		public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
		{
			ResolveProtectionProvider(context);
			SaveValues(collection);
		}

		/// <summary>
		/// Does nothing without a previous version or values to copy; otherwise it saves the copied
		/// values through the normal SetPropertyValues path.
		/// </summary>
		public void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
		{
			if (CanResolvePreviousVersion())
			{
				SettingsPropertyValueCollection upgradeValues = GetUpgradeValues(properties);

				if (upgradeValues != null)
				{
					SetPropertyValues(context, upgradeValues);
				}
			}
		}

		#endregion Custom Methods

		#region Private Helper Class Used to Sync Access to NameValueCollection

		/// <summary>
		/// Wraps a NameValueCollection, locks on its SyncRoot around each access, and tracks an
		/// approximate data size of two bytes per character. Adds and replacements that would pass
		/// SIZE_LIMIT are ignored without error.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		private class SyncNameValueCollection : NameValueCollection
		{
			private int _currentDataSize;
			private NameValueCollection _wrappedCollection;
			private object _root;

			public SyncNameValueCollection(NameValueCollection collectionToWrap)
			{
				this._wrappedCollection = collectionToWrap;
				this._root = (collectionToWrap as ICollection).SyncRoot;
			}

			public override string[] AllKeys
			{
				get
				{
					lock (this._root)
					{
						return this._wrappedCollection.AllKeys;
					}
				}
			}

			public override int Count
			{
				get
				{
					lock (this._root)
					{
						return this._wrappedCollection.Count;
					}
				}
			}

			public object this[int index]
			{
				get
				{
					lock (this._root)
					{
						return this._wrappedCollection[index];
					}
				}
			}

			public object this[string name]
			{
				get
				{
					lock (this._root)
					{
						return this._wrappedCollection[name];
					}
				}
				set
				{
					if ((name == null) || (value == null))
					{
						throw new ArgumentNullException();
					}

					lock (this._root)
					{
						ResolveAddOrReplace(name, value.ToString());
					}
				}
			}

			public override NameObjectCollectionBase.KeysCollection Keys
			{
				get
				{
					lock (this._root)
					{
						return this._wrappedCollection.Keys;
					}
				}
			}

			/// <summary>
			/// A new key is charged for its name and value; an existing key is charged 2 bytes plus
			/// the value. The charge is reserved only when it fits. Example: with 1,048,500 used,
			/// name a with value bb costs 2+4=6 and fits, while a 40-character value costs 82 and
			/// is refused.
			/// </summary>
			private bool AllowAdd(string name, string value)
			{
				bool returnValue = false;

				int tempSize = 0;

				if (this._currentDataSize < SIZE_LIMIT)
				{
					if (this._wrappedCollection.Get(name) == null)
					{
						tempSize = name.Length * 2;
					}
					else
					{
						tempSize = 2;
					}

					tempSize += value.Length * 2;

					if ((this._currentDataSize + tempSize) <= SIZE_LIMIT)
					{
						this._currentDataSize += tempSize;
						returnValue = true;
					}
				}

				return returnValue;
			}

			/// <summary>
			/// For an existing key the size becomes the current size minus the old value plus the
			/// new one, so replacing 10 characters with 4 frees 12 bytes. An over-limit replacement
			/// is skipped and the old value is kept.
			/// </summary>
			private void ResolveAddOrReplace(string name, string value)
			{
				string currentValue = this._wrappedCollection.Get(name);

				if (currentValue == null)
				{
					if (AllowAdd(name, value))
					{
						this._wrappedCollection.Add(name, value);
					}
				}
				else
				{
					int tempSize = this._currentDataSize;

					tempSize -= currentValue.Length * 2;

					int desiredSize = tempSize + (value.Length * 2);

					if (desiredSize <= SIZE_LIMIT)
					{
						this._wrappedCollection.Set(name, value);
						this._currentDataSize = desiredSize;
					}
				}
			}

			public void Add(NameValueCollection c)
			{
				throw new NotImplementedException("This member is not available in the current implementation.");
			}

			/// <summary>
			/// Null name or value throws. On an existing key, NameValueCollection.Add appends to
			/// that key's value list rather than replacing it.
			/// </summary>
			public void Add(string name, string value)
			{
				if ((name == null) || (value == null))
				{
					throw new ArgumentNullException();
				}

				lock (this._root)
				{
					if (AllowAdd(name, value))
					{
						this._wrappedCollection.Add(name, value);
					}
				}
			}

			/// <summary>
			/// Resets the size count to zero together with the contents.
			/// </summary>
			public override void Clear()
			{
				lock (this._root)
				{
					this._wrappedCollection.Clear();
					this._currentDataSize = 0;
				}
			}

			public void CopyTo(Array dest, int index)
			{
				lock (this._root)
				{
					this._wrappedCollection.CopyTo(dest, index);
				}
			}

			public override string Get(int index)
			{
				lock (this._root)
				{
					return this._wrappedCollection.Get(index);
				}
			}

			public override string Get(string name)
			{
				lock (this._root)
				{
					return this._wrappedCollection.Get(name);
				}
			}

			public override System.Collections.IEnumerator GetEnumerator()
			{
				lock (this._root)
				{
					return this._wrappedCollection.GetEnumerator();
				}
			}

			public override string GetKey(int index)
			{
				lock (this._root)
				{
					return this._wrappedCollection.GetKey(index);
				}
			}

			public override string[] GetValues(int index)
			{
				lock (this._root)
				{
					return this._wrappedCollection.GetValues(index);
				}
			}

			public override string[] GetValues(string name)
			{
				lock (this._root)
				{
					return this._wrappedCollection.GetValues(name);
				}
			}

			public bool HasKeys()
			{
				lock (this._root)
				{
					return this._wrappedCollection.HasKeys();
				}
			}

			/// <summary>
			/// Sizes are subtracted only when the key exists, so removing a missing key leaves the
			/// count unchanged.
			/// </summary>
			public override void Remove(string name)
			{
				if (name == null)
				{
					throw new ArgumentNullException();
				}

				lock (this._root)
				{
					string currentValue = this._wrappedCollection.Get(name);

					if (currentValue != null)
					{
						this._wrappedCollection.Remove(name);

						this._currentDataSize -= name.Length * 2;
						this._currentDataSize -= currentValue.Length * 2;
					}
				}
			}

			public override void Set(string name, string value)
			{
				if ((name == null) || (value == null))
				{
					throw new ArgumentNullException();
				}

				lock (this._root)
				{
					ResolveAddOrReplace(name, value);
				}
			}
		}

		#endregion
	}
}
