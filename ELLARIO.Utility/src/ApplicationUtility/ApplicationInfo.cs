namespace ELLARIO.Utility.ApplicationUtility
{
    using System;
    using System.Reflection;
    using Microsoft.Win32;
    using ELLARIO.Utility;
    using ELLARIO.Utility.IOUtility;

    /// <summary>
    /// Provides handy static methods and properties to get at various paths and attributes of
    /// the application. Some of the attributes (like ProductVersion) are derived
    /// from the assembly information (specifically, the AssemblyVersion attribute).
    /// Most of the rest are derived from some combination of machine and user name,
    /// company name, and product name, and are available as either Microsoft paths or
    /// <see cref="Microsoft.Win32.RegistryKey"/> objects.
    /// </summary>
    public class ApplicationInfo
    {
        // must be static for protection against multiple instantiations
        private static string _productName = null;

        /// <summary>
        /// The application's base directory, which for a normal executable is the folder it was
        /// started from.
        /// </summary>
        public static string StartupPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static string CommonAppDataPath
        {
            get { return GetVersionedPath(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)); }
        }

        public static RegistryKey CommonAppDataRegistry
        {
            get
            {
                // Same company\product\version shape as GetVersionedPath, so registry keys and
                // data folders change together when the version changes.
                string registryPath = string.Format(@"{0}\{1}\{2}", CompanyName, ProductName, ProductVersion);
                // CreateSubKey opens the key if it exists or creates it, so every read of this
                // property returns a fresh key the caller must dispose; creating under
                // LocalMachine usually needs elevated rights.
                return Registry.LocalMachine.CreateSubKey(@"SOFTWARE\" + registryPath);
            }
        }

        public static string UserAppDataPath
        {
            get { return GetVersionedPath(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)); }
        }

        public static RegistryKey UserAppDataRegistry
        {
            get
            {
                string registryPath = string.Format(@"{0}\{1}\{2}", CompanyName, ProductName, ProductVersion);
                // Same key path as CommonAppDataRegistry, but under the current user's hive, which
                // normal users can write to.
                return Registry.CurrentUser.CreateSubKey(@"SOFTWARE\" + registryPath);
            }
        }

        public static string LocalUserAppDataPath
        {
            get { return GetVersionedPath(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)); }
        }

        /// <summary>
        /// Gets the file path of the executable file that started the application.
        /// </summary>
        public static string ExecutablePath
        {
            get { return GetAssembly().Location; }
        }

        /// <summary>
        /// Gets the version of the current application assembly (read from <see cref="AssemblyInfo"/>).
        /// </summary>
        public static string ProductVersion
        {
            get { return GetAssembly().GetName().Version.ToString(); }
        }

        /// <summary>
        /// Gets the name of the company of the current application assembly (read from <see cref="AssemblyInfo"/>).
        /// </summary>
        public static string CompanyName
        {
            get
            {
                Assembly assy = GetAssembly();

                // Throws IndexOutOfRangeException when the assembly has no
                // AssemblyCompanyAttribute, and every path and key built from CompanyName depends
                // on it.
                object[] atts = assy.GetCustomAttributes(typeof(AssemblyCompanyAttribute), true);
                return ((AssemblyCompanyAttribute)atts[0]).Company;
            }
        }

        /// <summary>
        /// Gets or sets the name of the current application assembly (or defaulting to the assembly file name).
        /// </summary>
        public static string ProductName
        {
            get
            {
                // A value set through the setter wins over the assembly name for every later path
                // and key, so set it before the first path or key is built.
                if (_productName != null) return _productName;
                return GetAssembly().GetName().Name;
            }
            set { _productName = value; }
        }

        /// <summary>
        /// Prefers the entry assembly; GetEntryAssembly returns null when the code is hosted from
        /// unmanaged code, and the fallbacks cover that case.
        /// </summary>
        public static Assembly GetAssembly()
        {
            Assembly ret = Assembly.GetEntryAssembly();

            // When this fallback is used, GetCallingAssembly sees GetAssembly's immediate caller,
            // so which assembly is returned depends on which member made the call.
            if (ret == null) ret = Assembly.GetCallingAssembly();
            if (ret == null) ret = Assembly.GetExecutingAssembly();
            return ret;
        }

        /// <summary>
        /// Combines a base path with all the "company-product-version" subpaths.
        /// </summary>
        /// <param name="basePath">The base path to use as the root.</param>
        /// <returns>The root path concatenated with the subpaths.</returns>
        public static string GetVersionedPath(string basePath)
        {
            return PathUtility.Combine(true, basePath, CompanyName, ProductName, ProductVersion);
        }

        /// <summary>
        /// Combines a base path with all the "company-product" subpaths.
        /// </summary>
        /// <param name="basePath">The base path to use as the root.</param>
        /// <returns>The root path concatenated with the subpaths.</returns>
        public static string GetProductPath(string basePath)
        {
            return PathUtility.Combine(true, basePath, CompanyName, ProductName);
        }

        /// <summary>
        /// Combines a system-defined path (<see cref="Environment.SpecialFolder"/>) with all
        /// the "company-product" subpaths.
        /// </summary>
        /// <param name="basePath">The enum representing a base path to use as the root.</param>
        /// <returns>The root path concatenated with the subpaths.</returns>
        public static string GetProductPath(Environment.SpecialFolder basePath)
        {
            return GetProductPath(Environment.GetFolderPath(basePath));
        }

        /// <summary>
        /// Combines a path passed in as an object with all the "company-product" subpaths.
        /// </summary>
        /// <param name="basePath">The base path to use as the root.</param>
        /// <returns>The root path concatenated with the subpaths.</returns>
        public string GetProductPath(object basePath)
        {
            // Only the string form of the object is used, so any object whose ToString yields a
            // path works here.
            return GetProductPath(basePath.ToString());
        }
    }
}
