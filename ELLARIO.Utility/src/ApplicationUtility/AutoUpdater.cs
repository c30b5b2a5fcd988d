namespace ELLARIO.Utility.ApplicationUtility
{
	using System;
	using System.Net;
	using System.Threading;
	using System.ComponentModel;
	using System.IO;
	using ELLARIO.Utility;

	/// <summary>
	/// Provides auto-update functionality via http.
	/// It can check for updates (versions) and download them automatically.
	/// </summary>
	/// <experimental/>
	public class AutoUpdater
	{
		/// <summary>
		/// The default name of the remote (server) file containing version and change information.
		/// </summary>
		private const string DEFAULT_REMOTE_INFO_FILENAME = "update.dat";
		/// <summary>
		/// The default name of the remote (server) file containing changelog information.
		/// </summary>
		private const string DEFAULT_REMOTE_CHANGELOG_FILENAME = "changelog.txt";
		/// <summary>
		/// The default timeout for connecting to the remote host
		/// </summary>
		private const int DEFAULT_TIMEOUT = 30000;

		#region Variables
		//path to remote server folder for updates
		private static string _remoteFolderUrl = null;
		//name of the file that contains update info
		private static string _remoteInfoFileName = DEFAULT_REMOTE_INFO_FILENAME;
		//name of the file that contains changelog information
		private static string _remoteChangelogFileName = DEFAULT_REMOTE_CHANGELOG_FILENAME;
		//name of local folder for updates
		private static string _updaterLocalPath = Path.GetTempPath();
		//the web proxy for auto updater
		private static IWebProxy _proxy = null;
		//timeout, in milliseconds, for the remote operations
		private static int _timeout = DEFAULT_TIMEOUT;
		//Title of the downloader window. Defaults to Application name (product name).
		private static string _titleText = string.Format("{0} Update", ApplicationInfo.ProductName);
		/// <summary>
		/// The credentials are kept in static fields as plain strings.
		/// </summary>
		private static String _username = null;
		private static String _password = null;
		private static bool _throwExceptions;
		#endregion

		/// <summary>
		/// Handler for the <see cref="UpdateButtonClicked"/> event.
		/// </summary>
		public delegate void UpdateButtonClickedEventHandler();

		/// <summary>
		/// Occurs when the update button is clicked.
		/// </summary>
		public event UpdateButtonClickedEventHandler UpdateButtonClicked;

		/// <summary>
		/// Occurs when the download status of the updater changes.
		/// </summary>
		public event EventHandler<EventArgs<AutoUpdaterDownloadStatus>> AutoUpdaterStatusChanged;

		#region Properties
		/// <summary>
		/// The URL of the folder that contains the version information file and downloadable updater files.
		/// </summary>
		[Description("The URL of the folder that contains the version information file and downloadable updater files.")]
		public static string RemoteFolderUrl
		{
			// Null until a caller sets it; nothing in this class supplies a default folder URL.
			get { return _remoteFolderUrl; }
			set { _remoteFolderUrl = value; }
		}

		/// <summary>
		/// The name of the file that contains the version information.
		/// </summary>
		[Description("The name of the file that contains the version information.")]
		[DefaultValue(DEFAULT_REMOTE_INFO_FILENAME)]
		public static string VersionInfoFileName
		{
			get { return _remoteInfoFileName; }
			set { _remoteInfoFileName = value; }
		}

		/// <summary>
		/// Gets or sets the filename of the remote changelog file (i.e. "changelog.txt").
		/// </summary>
		[Description("The name of the file that contains changelog information.")]
		[DefaultValue(DEFAULT_REMOTE_CHANGELOG_FILENAME)]
		public static string ChangelogFileName
		{
			get { return _remoteChangelogFileName; }
			set { _remoteChangelogFileName = value; }
		}

		/// <summary>
		/// The full path to the folder that will be used as the destination for the updater files.
		/// </summary>
		[Description("The full path to the folder that will be used as the destination for the updater files.")]
		public static string LocalFolderPath
		{
			get { return _updaterLocalPath; }
			set { _updaterLocalPath = value; }
		}

		/// <summary>
		/// Set the proxy used by the autoupdater.
		/// </summary>
		[Description("Set the proxy used by the autoupdater.")]
		public static IWebProxy Proxy
		{
			get {
				// Falls back lazily to the system default proxy, so setting Proxy to null makes
				// the next read return the default again.
				if (_proxy == null)
					_proxy = WebRequest.DefaultWebProxy;
				return _proxy;
			}
			set { _proxy = value; }
		}

		/// <summary>
		/// Gets or sets the timeout, in milliseconds, for the remote operations
		/// </summary>
		[Description("Gets or sets the timeout, in milliseconds, for the remote operations")]
		[DefaultValue(DEFAULT_TIMEOUT)]
		public static int Timeout
		{
			// The value is in milliseconds; the default 30000 means 30 seconds.
			get { return _timeout; }
			set { _timeout = value; }
		}

		/// <summary>
		/// Gets or sets the text that appears on the title bar of the download dialog and any message boxes that might be displayed.
		/// </summary>
		[Description("Gets or sets the text that appears on the title bar of the download dialog and any message boxes that might be displayed.")]
		public static string TitleText
		{
			// Built once when the class is first used, so a ProductName set after that is not
			// reflected here unless TitleText is set again.
			get { return _titleText; }
			set { _titleText = value; }
		}

		/// <summary>
		/// the username used to connect with the proxy. 
		/// If a username is needed the value should have the form DOMAIN\UserName 
		/// </summary>
		public static String UserName
		{ 
			get{return _username;}
			set{_username = value;}
		}
		/// <summary>
		/// the password used to connect with the proxy
		/// </summary>
		public static String Password
		{ 
			get{return _password;}
			set{_password = value;}
		}

		public static bool ThrowExceptions
		{
			// Defaults to false, because the backing field is never initialised.
			get { return _throwExceptions; }
			set { _throwExceptions = value; }
		}

		#endregion
	}
}
