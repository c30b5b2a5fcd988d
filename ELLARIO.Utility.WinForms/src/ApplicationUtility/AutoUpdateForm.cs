/*
 * Checks a remote folder for a newer release of the running program, downloads the updater file it
 * names and runs it, while a small form shows progress and a collapsible changelog. A static
 * CheckForUpdate… call stores the folder URL and creates the form. Showing the form, or calling
 * its Shown handler directly when no feedback is wanted, starts a background worker that fetches
 * the info file and compares its "version|file" text with Application.ProductVersion. If the
 * remote version is newer and the user agrees, the form's WebClient downloads the file into
 * LocalFolderPath while a timer watches for stalls, and the Upgrade button starts the file and
 * exits the application. Settings, credentials, proxy, owner form, the current form and the
 * _checking and _closing flags are static and shared by every check, and progress is reported
 * through the static AutoUpdaterStatusChanged event.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.ComponentModel;
using System.Configuration;
using ELLARIO.Utility.ApplicationUtility;
using ELLARIO.Utility.WinForms.Extensions;

namespace ELLARIO.Utility.WinForms.ApplicationUtility
{
	public class AutoUpdateForm : Form
	{
		/// <summary>
		/// Download lifecycle for the updater file. StartDownload_OnIdle moves to Downloading; the
		/// progress handler or the completion handler moves to Done, which stops the stall timer
		/// and freezes the progress labels.
		/// </summary>
		private enum DownloaderStates
		{
			Idle = 0,
			Downloading,
			Done
		}
		private delegate void UpdateDelegate();

		private const string DEFAULT_REMOTE_INFO_FILENAME    = "update.dat";
		private const string DEFAULT_REMOTE_CHANGELOG_FILENAME = "changelog.txt";
		/// <summary>
		/// These settings are static, so a value set before one check also applies to every later
		/// check in the process.
		/// </summary>
		private static string _remoteInfoFileName      = DEFAULT_REMOTE_INFO_FILENAME;
		private static string _remoteChangelogFileName = DEFAULT_REMOTE_CHANGELOG_FILENAME;
		/// <summary>
		/// Null means "use the temp folder"; LocalFolderPath and UpdaterLocalPath resolve it
		/// lazily.
		/// </summary>
		private static string _updaterLocalPath         = null;
		/// <summary>
		/// Milliseconds. The info check, the changelog fetch and the updater download each use it
		/// as their timer interval.
		/// </summary>
		private const  int    DEFAULT_TIMEOUT = 5000;
		private static int    _timeout = DEFAULT_TIMEOUT;
		/// <summary>
		/// Computed once, when the type is first used; ShowMessage falls back to it when a caller
		/// passes an empty title.
		/// </summary>
		private static string _titleText = string.Format("{0} Update", ApplicationInfo.ProductName);
		/// <summary>
		/// Only the WithUserFeedback entry points set this to true, and nothing shown resets it, so
		/// once set it stays set for later checks in the process.
		/// </summary>
		private static bool   _showUserFeedback;

		private static string _remoteFolderUrl;

		[Description("The URL of the folder that contains the version information file and downloadable updater files.")]
		public static string RemoteFolderUrl
		{
			get { return _remoteFolderUrl;     }
			set { _remoteFolderUrl = value; }
		}
		[Description("The name of the file that contains the version information.")]
		[DefaultValue(typeof(string), DEFAULT_REMOTE_INFO_FILENAME)]
		public static string VersionInfoFileName
		{
			get { return _remoteInfoFileName;     }
			set { _remoteInfoFileName = value; }
		}

		[Description("The name of the file that contains changelog information.")]
		[DefaultValue(typeof(string), DEFAULT_REMOTE_CHANGELOG_FILENAME)]
		public static string ChangelogFileName
		{
			get { return _remoteChangelogFileName; }
			set { _remoteChangelogFileName = value;}
		}
		/// <summary>
		/// While a debugger is attached, the temp-folder default is not cached, so this can return
		/// null; LocalFolderPath then supplies the temp path itself.
		/// </summary>
		private static string UpdaterLocalPath
		{
			get 
			{
				if(!Debugger.IsAttached)
				{
					if(_updaterLocalPath == null)
					{
						_updaterLocalPath = Path.GetTempPath();
					}
				}
				return _updaterLocalPath;
			}
		}

		[Description("The full path to the folder that will be used as the destination for the updater files.")]
		public static string LocalFolderPath
		{
			// Never returns null: a folder set here wins, otherwise the temp folder is used.
			get { return UpdaterLocalPath ?? Path.GetTempPath(); }
			set { _updaterLocalPath = value; }
		}

		[Description("Set the proxy used by the autoupdater.")]
		public static IWebProxy Proxy
		{
			get
			{
				// The first read falls back to the system default proxy and caches it, so a later
				// SetProxy or setter call replaces it for subsequent requests.
				if(_proxy == null)
				{
					_proxy = WebRequest.DefaultWebProxy;
				}
				return _proxy;
			}
			set 
			{
				_proxy = value;
			}
		}

		/// <summary>
		/// Shared by the info-file request and the updater download. Each completion handler
		/// unsubscribes itself so the next use of the client does not fire the earlier handler.
		/// </summary>
		private WebClient _webClient = new WebClient();
		/// <summary>
		/// Stall timer for the updater download. The progress handler restarts it on every chunk,
		/// so it measures silence rather than total download time.
		/// </summary>
		private Timer _tmrDownloadUpdater = new Timer();

		[Description("Gets or sets the timeout, in milliseconds, for the remote operations")]
		[DefaultValue(DEFAULT_TIMEOUT)]
		public static int Timeout
		{
			get { return _timeout; }
			set { _timeout = value; }
		}

		[Description("Gets or sets the text that appears on the title bar of the download dialog and any message boxes that might be displayed.")]
		public static string TitleText
		{
			get { return _titleText; }
			set { _titleText = value;}
		}

		/// <summary>
		/// Full destination path of the updater, built in StartDownload_OnIdle and later started by
		/// btnUpdate_Click.
		/// </summary>
		private string _updaterLocalFullFileName;
		private string _updateInfoUrl;
		/// <summary>
		/// Both values come from ParseInfoFile; they stay unset if the info file is empty or cannot
		/// be parsed.
		/// </summary>
		private Version _updateVersion;
		private string _updateFileName;
		/// <summary>
		/// A thread timer: the info check starts it on a background worker, which has no message loop.
		/// </summary>
		private static System.Timers.Timer _tmrDownloadInfo;

		/// <summary>
		/// Class event. Always raised, even if no user feedback is displayed.
		/// </summary>
		public static event EventHandler<EventArgs<AutoUpdaterMessage>> AutoUpdaterStatusChanged = (sn, ea) => { };

		public event EventHandler UpdateButtonClicked = (c, e) => { };

		/// <summary>
		/// Stored as given; GetCredentials builds a new NetworkCredential from these values for
		/// every request.
		/// </summary>
		public static string UserName
		{
			get { return _username; }
			set { _username = value; }
		}
		private static string _username;
		public static string Password
		{
			get { return _password; }
			set { _password = value; }
		}
		private static string _password;
		/// <summary>
		/// Parent for message boxes and for the form when it is shown. StartDownload invokes
		/// through it, so a hidden-form check needs it set before a download starts.
		/// </summary>
		public static Form Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}
		private static Form _owner;
		public static bool ThrowExceptions
		{
			get { return _throwExceptions; }
			set { _throwExceptions = value; }
		}
		private static bool _throwExceptions;

		/// <summary>
		/// Designer minimum heights recorded in Form_Load, so ExpandPanel can restore them after it
		/// zeroes them.
		/// </summary>
		private int _txtChangelogMinimumHeight;
		private int _topPanelMinimumHeight;
		private bool _changelogLoaded;
		/// <summary>
		/// Grows, never shrinks: UpdateUi_Main raises it to at least _progress, and the download
		/// handler sets it to the total byte count.
		/// </summary>
		private int _progressMaximum = 100;
		/// <summary>
		/// A new timer is created on every LoadChangelog call; its tick only writes a timeout
		/// message into the changelog box.
		/// </summary>
		private Timer _changelogTimer;
		/// <summary>
		/// Toggled at the end of each ExpandPanel call. Form_Load makes the first call, so the
		/// first header click takes the shrinking branch.
		/// </summary>
		private bool _expanded;
		private int _expandedHeight;

		/// <summary>
		/// Event wiring happens here rather than in the designer code; the staging label values are
		/// what UpdateUi copies into the controls on its first call.
		/// </summary>
		public AutoUpdateForm()
		{
			InitializeComponent();
			FormClosing += AutoUpdateForm_FormClosing;
			Shown += frm_Shown;
			Load += Form_Load;
			_title = string.Format("{0} Update", ApplicationInfo.ProductName);
			_labela = "Checking for updates...";
			_labelb = "";
		}

		#region Event logic

		/// <summary>
		/// Listeners can receive Closed twice, once from here and once from the Close override,
		/// which raises it too.
		/// </summary>
		private void AutoUpdateForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			OnAutoUpdaterStatusChanged("Autoupdater is closing.", AutoUpdaterDownloadStatus.Closed);
		}

		#endregion

		#region Collapsible region stuff
		/// <summary>
		/// The minimum heights must be read before the first ExpandPanel call, because that call
		/// replaces txtChangelog's minimum size. Layout exceptions are swallowed, so a failure
		/// leaves the designer layout in place.
		/// </summary>
		void Form_Load(object sender, EventArgs e)
		{
			try
			{
				_txtChangelogMinimumHeight = txtChangelog.MinimumSize.Height;
				_topPanelMinimumHeight = TopPanel.MinimumSize.Height;
				TopPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
				ExpandPanel();
			}
			catch(Exception){}
		}
		/// <summary>
		/// The changelog is fetched until one fetch succeeds; after that, clicks only toggle the
		/// panel.
		/// </summary>
		void lblHeader_Click(object sender, EventArgs e)
		{
			if(!_changelogLoaded)
				LoadChangelog();
			ExpandPanel();
		}
		/// <summary>
		/// Resizes the form so the changelog panel collapses to its header or grows back, keeping
		/// the top and bottom panels in place. In both branches the form's minimum height is the
		/// sum of the three panels' minimum heights plus the non-client height. With the designer
		/// values in the collapsing branch that is 100 + 23 + 74 = 197 plus the frame height.
		/// </summary>
		void ExpandPanel()
		{
			try
			{
				if(_expanded)
				{
					//Before expanding
					_expandedHeight = CollapsiblePanel.Height - HeaderPanel.Height;
					// The text box's minimum must be cleared first; otherwise it would hold the
					// panel above header height when the panel shrinks.
					txtChangelog.MinimumSize = new Size(0,0);
					CollapsiblePanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
					CollapsiblePanel.MinimumSize = new Size(0, HeaderPanel.Height);
					CollapsiblePanel.Height = HeaderPanel.Height;
					TopPanel.MinimumSize = new Size(0, _topPanelMinimumHeight);

					//The container formwill only expand to the pont of this bottom panel minsize
					//set it to be smaller by the amount the compressible panel will go up
					//1. calculate amount that the form must be modified
					//2. First set the form Minsize to the new size. (Not done, yet since it should be the same)
					//3. Change it back to where it was
					MinimumSize = new Size(0, TopPanel.MinimumSize.Height 
										+ CollapsiblePanel.MinimumSize.Height 
										+ BottomPanel.MinimumSize.Height
										+ (this.Size.Height - this.ClientSize.Height));

					Height -= _expandedHeight; //BUT only because our ClientSize doesn't change until AFTER THIS, the form will relocate the bottom panel
					//WITHOUT our help (because its anchor is set to bottom)
					CollapsiblePanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
					TopPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				}
				else
				{
					//Before compressing
					TopPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
					// Freezes the top panel at its current height, so the extra form height goes
					// to the changelog panel instead.
					TopPanel.MinimumSize = new Size(0, TopPanel.Height);
					// Restores the height remembered at the last collapse. For example, if the
					// panel had been 151 with a 23 header, _expandedHeight is 128 and the panel
					// returns to 151.
					CollapsiblePanel.Height = _expandedHeight + HeaderPanel.Height;
					// With designer values this is 50 + 23 = 73, so the expanded panel can never
					// hide the text box completely.
					CollapsiblePanel.MinimumSize = new Size(0,_txtChangelogMinimumHeight + HeaderPanel.Height);
					CollapsiblePanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;

					//This allows the form to grow.
					//When the form grows, it will make room for the CollapsiblePanel
					//and the BottomPanel (because it has an anchor to the bottom, it will appear to have
					//stayed put visually
					Height += _expandedHeight;
					txtChangelog.Visible = true;
					txtChangelog.MinimumSize = new Size(0, _txtChangelogMinimumHeight);
					CollapsiblePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
					MinimumSize = new Size(0, TopPanel.MinimumSize.Height 
										+ CollapsiblePanel.MinimumSize.Height 
										+ BottomPanel.MinimumSize.Height
										+ (this.Size.Height - this.ClientSize.Height)); 
					//After expanding we don't need special layout considerations, because the form will expand and
					//retain its position after the panel expands, due to the anchors that are set on that panel
				}
				// Not reached if a layout call throws, so a failed toggle leaves the state
				// unchanged and the next click retries the same branch.
				_expanded = !_expanded;
			}
			catch (Exception){}
		}
		void lblHeader_MouseEnter(object sender, EventArgs e)
		{
			lblHeader.ForeColor = System.Drawing.SystemColors.HotTrack;
		}
		void lblHeader_MouseLeave(object sender, EventArgs e)
		{
			lblHeader.ForeColor = System.Drawing.SystemColors.ControlText;
		}
		/// <summary>
		/// Uses its own WebClient rather than _webClient, so fetching the changelog does not
		/// disturb the info request or the download.
		/// </summary>
		private void LoadChangelog()
		{
			try
			{
				txtChangelog.Text = "Downloading changelog...";
				string tmp = UrlCombine(_remoteFolderUrl, _remoteChangelogFileName);
				var clClient = new WebClient();
				clClient.OpenReadCompleted += Changelog_OpenReadCompleted;
				clClient.Credentials = GetCredentials();
				clClient.Proxy = Proxy;
				clClient.OpenReadAsync(new Uri(tmp));
				_changelogTimer = new Timer();
				// The timer does not cancel the request; when it fires first, it only replaces the
				// placeholder text with a timeout message.
				_changelogTimer.Interval = Timeout;
				_changelogTimer.Start();
				_changelogTimer.Tick += _changelogTimer_Tick;
			}
			catch(Exception){}
		}
		/// <summary>
		/// Stops the timer and unhooks itself, so the timeout text is written once per
		/// LoadChangelog call.
		/// </summary>
		private void _changelogTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				if(_changelogTimer!=null)
				{
					_changelogTimer.Stop();
					_changelogTimer.Tick -= _changelogTimer_Tick;
				}
			}
			catch(Exception){}
		

			txtChangelog.Text = "The request timed out before receiving a response.";
		}

		/// <summary>
		/// Stops the timeout timer before looking at the result, so a cancelled or failed fetch
		/// leaves the placeholder text rather than the timeout message, and _changelogLoaded stays
		/// false.
		/// </summary>
		void Changelog_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
		{
			try
			{
				((WebClient)sender).OpenReadCompleted -= Changelog_OpenReadCompleted;
				_changelogTimer.Stop();
			}
			catch(Exception){}
			if(e.Cancelled) return;
			if(e.Error != null) return;
			try
			{
				string val = "";
				using (var rdr = new StreamReader(e.Result))
				{
					val = rdr.ReadToEnd();
				}
				//The download probably has \n as the line ending, but winforms wants \r\n so replace those
				val = val.Replace("\n","\r\n");
				txtChangelog.Text = val;
				// Only set on success, so the next header click fetches the changelog again after
				// a failure.
				_changelogLoaded = true;
			}
			catch(Exception)
			{
				// A failure while reading the response closes the whole update form, not just the
				// changelog.
				Close();
			}
		}
		#endregion

		#region Automatic update stuff

		#region Public members
		/// <summary>
		/// Raises the AutoUpdaterStatusChanged event if it is defined. Here for convenience.
		/// </summary>
		/// <param name="text">The display text.</param>
		/// <param name="status">The status of the component.</param>
		public static void OnAutoUpdaterStatusChanged(string text, AutoUpdaterDownloadStatus status)
		{
			// Sender is null because the event is static. The event is initialised with an empty
			// handler, so the null check only matters if it is set to null elsewhere.
			var ar = new AutoUpdaterMessage(text, status);
			var e = new EventArgs<AutoUpdaterMessage>(ar);
			if(AutoUpdaterStatusChanged!=null)
			{
				AutoUpdaterStatusChanged(null, e);
			}
		}
		/// <summary>
		/// Sets a proxy to use when connecting. If this is not set, the one returned by WebRequest.DefaultWebProxy will be used.
		/// </summary>
		/// <param name="proxyAddress">The proxy address.</param>
		/// <param name="proxyBypassOnLocal">Don't use the proxy for local addresses?</param>
		/// <param name="proxyUserName">The login to use for the proxy.</param>
		/// <param name="proxyPassword">The password to use for the proxy.</param>
		/// <param name="proxyDomain">The domain.</param>
		public static void SetProxy(string proxyAddress, bool proxyBypassOnLocal, string proxyUserName, string proxyPassword, string proxyDomain)
		{
			// Builds a new WebProxy with no bypass list. Later requests pick it up because each
			// one reads the Proxy property.
			var proxyCredentials = new NetworkCredential(proxyUserName, proxyPassword, proxyDomain);
			Proxy = new WebProxy(proxyAddress, proxyBypassOnLocal, null, proxyCredentials);
		}
		/// <summary>
		/// Sets the credentials to get through the web server that hosts the update files.
		/// </summary>
		/// <param name="user">The username.</param>
		/// <param name="pass">The password.</param>
		public static void SetCredentials(string user, string pass)
		{
			_username = user;
			_password = pass;
		}
		private static ICredentials GetCredentials()
		{
			// Null user name and password are passed through unchanged when SetCredentials was
			// never called.
			return new NetworkCredential(_username, _password);
		}
		/// <summary>
		/// Begins the check for update.
		/// </summary>
		/// <param name="form">The form to use as the parent for an offscreen form.</param>
		/// <param name="remoteFolderUrl">The URL for the update folder.</param>
		public static void CheckForUpdate(Form form, string remoteFolderUrl)
		{
			// Only this overload sets Owner; the others keep whatever owner an earlier call
			// stored.
			Owner = form;		
			OnAutoUpdaterStatusChanged(MESSAGE_INITIALIZING, AutoUpdaterDownloadStatus.Started);
			CheckForUpdateCommon(remoteFolderUrl);
		}
		public static void CheckForUpdate(string remoteFolderUrl, string userName, string password)
		{
			OnAutoUpdaterStatusChanged(MESSAGE_INITIALIZING, AutoUpdaterDownloadStatus.Started);
			SetCredentials(userName, password);
			CheckForUpdateCommon(remoteFolderUrl);
		}
		public static void CheckForUpdateWithUserFeedback(string remoteFolderUrl)
		{
			OnAutoUpdaterStatusChanged(MESSAGE_INITIALIZING, AutoUpdaterDownloadStatus.Started);
			// Sets the flag before CheckForUpdateCommon runs, which decides from it whether the
			// form is shown at all.
			_showUserFeedback = true;
			CheckForUpdateCommon(remoteFolderUrl);
		}
		public static void CheckForUpdateWithUserFeedback(string remoteFolderUrl, string username, string password)
		{
			OnAutoUpdaterStatusChanged(MESSAGE_INITIALIZING, AutoUpdaterDownloadStatus.Started);
			_showUserFeedback = true;
			SetCredentials(username, password);
			CheckForUpdateCommon(remoteFolderUrl);
		}
		#endregion

		private const string MESSAGE_INITIALIZING = "The autoupdater is initializing.";
		private const string MESSAGE_DOWNLOAD_CANCELLED = "The download was cancelled.";
		/// <summary>
		/// Resetting _checking and _closing here lets a new check run after an earlier one was
		/// cancelled. _frm is replaced on every call, so ShowMessage and later calls refer to the
		/// newest form.
		/// </summary>
		private static void CheckForUpdateCommon(string remoteFolderUrl)
		{
			_remoteFolderUrl = remoteFolderUrl;
			_checking = true;
			_closing = false;
			_frm = new AutoUpdateForm();
			if(_showUserFeedback)
			{
				if(_owner != null)
				{
					_frm.Show(_owner);
				}
				else
				{
					_frm.Show();
				}
			}
			else
			{
				// Without feedback the form stays hidden and the check starts at once;
				// StartDownload shows it later only if a download is confirmed.
				_frm.frm_Shown(null, null);
			}
		}

		/// <summary>
		/// The most recent form created by CheckForUpdateCommon; ShowMessage uses it as the message
		/// box owner while it is visible.
		/// </summary>
		private static AutoUpdateForm _frm;
		/// <summary>
		/// Staging values written from any thread; UpdateUi_Main copies them into the controls, so
		/// set these first and then call UpdateUi.
		/// </summary>
		private string _title;
		private string _labela;
		private string _labelb;
		private int _progress;
		private bool _btnUpdateVisible;

		/// <summary>
		/// Set only by the Cancel button. Completion handlers, timers and StartDownload_OnIdle
		/// check it to stop showing dialogs or continuing after the user cancelled.
		/// </summary>
		private static bool _closing;
		private DownloaderStates _state;
		/// <summary>
		/// Reused: frm_Shown creates it for the check, and StartDownload replaces it for the wait
		/// after showing a hidden form.
		/// </summary>
		private static BackgroundWorker _bgw;
		/// <summary>
		/// This is the event that starts it all, when the form shows up.
		/// </summary>
		private void frm_Shown(object sender, EventArgs e)
		{
			// StartDownload clears _checking before it shows a hidden form, so the Shown event
			// that showing raises does not start a second check.
			if(_checking)
			{
				OnAutoUpdaterStatusChanged("The autoupdater has been initialized.", AutoUpdaterDownloadStatus.Running);
				_bgw = new BackgroundWorker();
				_bgw.DoWork += StartChecking;
				_bgw.RunWorkerAsync();
			}
		}

		private static IWebProxy _proxy;
		#region Methods for checking and downloading the update
		/// <summary>
		/// Progress values can exceed the bar's maximum, so the maximum is raised first. For
		/// example, with a maximum of 100 and _progress of 150, the maximum becomes 150 before
		/// Value is set. Exceptions are reported as Error status with the bar's values rather than
		/// thrown.
		/// </summary>
		private void UpdateUi_Main()
		{
			try
			{
				Text = _title;
				Label1.Text = _labela;
				Label2.Text = _labelb;
				if(_progress > 0) ProgressBar1.Visible = true;

				lock(new object())
				{
					_progressMaximum = Math.Max(_progress, _progressMaximum);
					ProgressBar1.Maximum = _progressMaximum;
					ProgressBar1.Value = _progress;
				}

				btnUpdate.Visible = _btnUpdateVisible;
				// Pumps messages so the new text and bar paint while work continues in the same
				// call chain.
				Application.DoEvents();
			}
			catch(Exception ex)
			{
				string tmp = string.Format("progress = {0}-{1}-{2}", ProgressBar1.Minimum,
																		ProgressBar1.Value,
																		ProgressBar1.Maximum);
				OnAutoUpdaterStatusChanged("UpdateUI: " + tmp + ex.Message, AutoUpdaterDownloadStatus.Error);
			}
		}
		private void UpdateUi()
		{
			// All control updates go through InvokeIfNeeded, because the staging fields are
			// written from worker and timer threads.
			this.InvokeIfNeeded(()=>
			{
				UpdateUi_Main();
			}, true);
		}
		/// <summary>
		/// Starts the downloading of the info file.
		/// </summary>
		private void StartChecking(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			// Runs on the background worker. It only starts the asynchronous request and the
			// timeout timer; the result arrives in Info_OpenReadCompleted.
			_state = DownloaderStates.Idle;
			try
			{
				OnAutoUpdaterStatusChanged("The autoupdater is checking for updates.", AutoUpdaterDownloadStatus.Checking);
				_title = string.Format("{0} Update", ApplicationInfo.ProductName);
				_labela = "Checking for updates...";
				_labelb = "";
				UpdateUi();
				// UrlCombine throws when the folder URL is null; the catch below reports that as
				// an Error status.
				_updateInfoUrl = UrlCombine(_remoteFolderUrl, _remoteInfoFileName);
				OnAutoUpdaterStatusChanged("Getting web proxy.", AutoUpdaterDownloadStatus.Checking);
				_webClient.Proxy = Proxy;
				OnAutoUpdaterStatusChanged("Getting credentials.", AutoUpdaterDownloadStatus.Checking);
				_webClient.Credentials = GetCredentials();
				OnAutoUpdaterStatusChanged("Setting timeout for update info file download.", AutoUpdaterDownloadStatus.Checking);
				// A new timer is created for every check, replacing the static reference; the
				// completion handler stops it and unhooks it.
				_tmrDownloadInfo = new System.Timers.Timer();
				_tmrDownloadInfo.Interval = Timeout;
				_tmrDownloadInfo.Elapsed += _tmrDownloadInfo_Tick;
				_tmrDownloadInfo.Start();
                
				OnAutoUpdaterStatusChanged("Downloading update info file.", AutoUpdaterDownloadStatus.Checking);
				// Hooked before OpenReadAsync so a fast response cannot complete without the
				// handler.
				_webClient.OpenReadCompleted += Info_OpenReadCompleted;
				_webClient.OpenReadAsync(new Uri(_updateInfoUrl));
			}
			catch(Exception ex)
			{
				OnAutoUpdaterStatusChanged("StartChecking: " + ex.Message, AutoUpdaterDownloadStatus.Error);
			}
		}

		private static bool _tmrDownloadInfo_Tick_timeoutErrorDisplayed = false;
		/// <summary>
		/// Runs on a thread-pool thread. It does not cancel the request, so Info_OpenReadCompleted
		/// can still run afterwards and act on a late response.
		/// </summary>
		static void _tmrDownloadInfo_Tick(object sender, EventArgs e)
		{
			try
			{
				if(_tmrDownloadInfo != null)
				{
					_tmrDownloadInfo.Stop();
					_tmrDownloadInfo.Elapsed -= _tmrDownloadInfo_Tick;
				}
			}
			catch(Exception){}
			string message = "The autoupdate request timed out before receiving a response";

			// The static flag is never reset, so the timeout warning appears at most once per
			// process, while the TimedOutCheck status is raised on every timeout.
			if(_showUserFeedback  &  ! (_closing || _tmrDownloadInfo_Tick_timeoutErrorDisplayed))
			{
				_tmrDownloadInfo_Tick_timeoutErrorDisplayed = true;
				ShowWarning(message, "");
			}
			OnAutoUpdaterStatusChanged(message, AutoUpdaterDownloadStatus.TimedOutCheck);
		}

		/// <summary>
		/// Fires when the info file has downloaded. Makes the determination to update.
		/// </summary>
		void Info_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
		{
			// Unhooking first keeps this handler from firing again when the same WebClient later
			// completes another OpenRead.
			_webClient.OpenReadCompleted -= Info_OpenReadCompleted;
			_tmrDownloadInfo.Stop();
			_tmrDownloadInfo.Elapsed -= _tmrDownloadInfo_Tick;

			string st = "";
			if(e.Cancelled)
			{
				OnAutoUpdaterStatusChanged(MESSAGE_DOWNLOAD_CANCELLED, AutoUpdaterDownloadStatus.DownloadCancelled);
			}
			else if(e.Error != null) 
			{
				st = "An error occurred with the download: \n\n" + e.Error.Message;
				// A text match on the error message; for a 404 the folder and file are appended so
				// the user can see which URL was requested.
				if(st.Contains("404"))
				{
					st += "\nFolder:\t" + AutoUpdateForm.RemoteFolderUrl;
					st += "\nFile:\t" + _remoteInfoFileName;
				}
				OnAutoUpdaterStatusChanged(st, AutoUpdaterDownloadStatus.CheckError);
				if(_showUserFeedback & !_closing) 
				{
					ShowInformation(st, "");
				}
			}
			else //No error
			{
				try
				{
					//Parse information file
					string val = "";
					using(var rdr = new StreamReader(e.Result))
					{
						val = rdr.ReadToEnd();
					}
					ParseInfoFile(val);
					Version currentVersion = new Version(Application.ProductVersion);
                    if (_updateVersion > currentVersion)
					{
						_labela = "An update is available.";
						_labelb = "";
						UpdateUi();
						OnAutoUpdaterStatusChanged("Requesting confirmation from user to download the udpate.", AutoUpdaterDownloadStatus.AwaitConfirm);
						// Blocks on a Yes/No message box; only Yes starts the download.
						if(ConfirmDownload(_updateVersion))
						{
							st = "Initializing the download of the updater.";
							_labelb = st;
							UpdateUi();
							StartDownload();
						}
						else //The user canceled the download
						{
							_labelb = MESSAGE_DOWNLOAD_CANCELLED;
							UpdateUi();
							OnAutoUpdaterStatusChanged(MESSAGE_DOWNLOAD_CANCELLED, AutoUpdaterDownloadStatus.DownloadCancelled);
							// The form is closed after a refusal, after "no update" and after a
							// parse or compare failure, so only an accepted update keeps it open.
							Close();
						}
					}
					else //No new version exists
					{
						st = string.Format("You already have the latest version ({0}).", currentVersion);
						_labela = st;
						_labelb = "";
						UpdateUi();
						if(_showUserFeedback & !_closing)
						{
							ShowInformation(st, "");
						}
						OnAutoUpdaterStatusChanged(st, AutoUpdaterDownloadStatus.NoUpdateFound);
						Close();
					}
				}
				catch(Exception ex)
				{
					OnAutoUpdaterStatusChanged(ex.Message, AutoUpdaterDownloadStatus.Error);
					Close();
				}
			}
		}
        
		private void ParseInfoFile(string contents)
		{
			if(string.IsNullOrEmpty(contents)) return;
			try
			{
				//should be 1.0.x.x|asdf.exe
				string[] chunks = contents.Split('|');
				_updateVersion = new Version(chunks[0]);
				_updateFileName = chunks[1].Trim();
			}
			catch(Exception ex)
			{
				OnAutoUpdaterStatusChanged("Could not parse the info file: " + ex.Message, AutoUpdaterDownloadStatus.Error);
			}
		}
		/// <summary>
		/// The dialog title is the form's current Text, which UpdateUi set from _title during the
		/// check.
		/// </summary>
		private bool ConfirmDownload(Version availableVersion)
		{
			DialogResult dr = DialogResult.None;
			string msg = null;
			msg = string.Format("An update is available. \r\nDo you want to download version {0}?\r\n\r\n", availableVersion.ToString());
			string str = "An upgrade program will be downloaded in the background \r\nand then executed when download is complete.\r\nYou may be asked to confirm the execution of the upgrade \r\nprogram when it starts.";
			msg += str;
			string title = this.Text;
			dr = ShowInformation(msg, title, MessageBoxButtons.YesNo);
			return dr == DialogResult.Yes;
		}
		/// <summary>
		/// Convert.ToInt32 throws OverflowException for more than int.MaxValue received bytes. Once
		/// the state is Done, only the bar moves and the labels keep their last text.
		/// </summary>
		private void UpdateProgress(long received, long total)
		{
			_progress = Convert.ToInt32(received);
			if(_state != DownloaderStates.Done)
			{
				_labela = "Downloading the updater...";
				_labelb = string.Format("Downloaded {0} of {1}", FormatBytes(received), FormatBytes(total));
			}
			UpdateUi();
		}

		private void StartDownload()
		{
			OnAutoUpdaterStatusChanged("Starting the download",AutoUpdaterDownloadStatus.Preparing);
			// Cleared before any Show call, so the Shown event raised by showing the form no
			// longer restarts the check.
			_checking = false;
			if(!Visible)
			{
				// Shows the form on the owner's thread. This throws if Owner was never set,
				// because the form is hidden only on paths without user feedback.
				_owner.Invoke(new EventHandler(ShowAbove));

				//We must wait for the form to be shown. Usually this is instantaneous, but if there are more
				//forms to be shown after this one, they will need to show first.
				_bgw = new BackgroundWorker();
				_bgw.DoWork += StartDownload_OnIdle;
				_bgw.RunWorkerAsync();
			}
			else
			{
				// The form is already visible, so the download starts at once on the current
				// thread.
				StartDownload_OnIdle(null,null);
			}
        }
		/// <summary>
		/// The form is shown in front of the owner, which stays its parent in the window order.
		/// </summary>
		private void ShowAbove(object sender, EventArgs e)
		{
			Show(_owner);
		}

		/// <summary>
		/// Reached either directly or from a worker. The -= is harmless when this handler was not
		/// subscribed, and it stops a reused worker from running it twice.
		/// </summary>
		private void StartDownload_OnIdle(object sender, EventArgs e)
		{
			_bgw.DoWork -= StartDownload_OnIdle;
			_state = DownloaderStates.Downloading;
			_labela = "Starting the download...";
			_labelb = "";
			UpdateUi();

			// Refuses names containing invalid file name characters or "." and "..", so
			// Path.Combine below keeps the file directly inside LocalFolderPath.
			if(!IsPlainFileName(_updateFileName))
			{
				OnAutoUpdaterStatusChanged("Start download: the updater file name in the info file is not a plain file name.", AutoUpdaterDownloadStatus.Error);
				return;
			}

			_updaterLocalFullFileName = Path.Combine(LocalFolderPath, _updateFileName);

			// Stops here when the user cancelled while the form was being shown or the name was
			// being checked.
			if(_closing) return;

			//Check for an old download in the local directory
			try
			{
				// An existing file can be reused: Cancel closes the form, No skips the download
				// and offers the existing file, and Yes falls through to download it again over
				// the old one.
				if(File.Exists(_updaterLocalFullFileName))
				{
					string s = "You have downloaded this version before.\\nDo you want to redownload the file?";
					DialogResult answer = DialogResult.None;
					answer = ShowQuestion(s.Replace("\\n", "\r\n"),"Redownload file?", MessageBoxButtons.YesNoCancel);
					if(answer == DialogResult.Cancel)
					{
						Close();
						return;
					}
					if(answer == DialogResult.No)
					{
						ConfirmStartUpdate();
						return;
					}

				}
			}
			catch(Exception ex)
			{
				OnAutoUpdaterStatusChanged("Start download (1): " + ex.Message, AutoUpdaterDownloadStatus.Error);
			}

			try
			{
				if(_closing) return;
				// Hooked on every attempt; the completion handler unhooks both, so a Retry through
				// StartDownload does not double them.
				_webClient.DownloadProgressChanged += UpdaterDownload_ProgressChanged;
				_webClient.DownloadFileCompleted += Updater_DownloadFileCompleted;
				_tmrDownloadUpdater.Tick += _tmrDownloadUpdater_Tick;
				_tmrDownloadUpdater.Interval = Timeout;
				// The interval is the same Timeout used for the info check. The timer is restarted
				// on every progress report.
				_tmrDownloadUpdater.Start();
				// A value above zero makes UpdateUi_Main reveal the progress bar before the first
				// byte arrives.
				_progress = 1;
				UpdateUi();
				string tmp = UrlCombine(_remoteFolderUrl, _updateFileName);

				// Downloads straight to the destination file, so a failed or cancelled download
				// can leave a partial file that the existing-file prompt finds next time.
				_webClient.DownloadFileAsync(new Uri(tmp), _updaterLocalFullFileName);
			}
			catch(Exception ex)
			{
				OnAutoUpdaterStatusChanged("Start download (2): " + ex.Message, AutoUpdaterDownloadStatus.Error);
			}
		}

		/// <summary>
		/// Unhooks itself on its first tick, so later ticks of the still-running timer do nothing
		/// until StartDownload_OnIdle hooks it again.
		/// </summary>
		void _tmrDownloadUpdater_Tick(object sender, EventArgs e)
		{
			try
			{
			if(_tmrDownloadUpdater != null)
			{
				_tmrDownloadUpdater.Tick -= _tmrDownloadUpdater_Tick;
			}
			}
			catch(Exception ex)
			{
				OnAutoUpdaterStatusChanged("Download Updater Timer: " + ex.Message, AutoUpdaterDownloadStatus.Error);
			}
			// A tick after the download finished only stops the timer; any other state means no
			// progress report arrived within Timeout.
			if(_state == DownloaderStates.Done)
			{
				_tmrDownloadUpdater.Stop();
			}
			else
			{
				string res = "The download request timed out before " + "receiving a response";
				_labela = res;
				_labelb = "";
				UpdateUi();
				if(_showUserFeedback & !_closing)
				{
					ShowWarning(res, "");
				}
				OnAutoUpdaterStatusChanged(res, AutoUpdaterDownloadStatus.TimedOutUpdate);
			}
		}

		/// <summary>
		/// Each report restarts the stall timer. With Timeout at 5000, a download that takes a
		/// minute but reports a chunk every second never times out.
		/// </summary>
		private void UpdaterDownload_ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			// Reaching the total marks the download Done even before the completion event, which
			// stops the stall timer and freezes the labels.
			if(e.BytesReceived >= e.TotalBytesToReceive)
			{
				_state = DownloaderStates.Done;
			}
			if(_state != DownloaderStates.Done)
			{
				_tmrDownloadUpdater.Stop(); //Stop it
				_tmrDownloadUpdater.Start(); //Reset it and start it again
			}
			// Widens the bar to the total byte count. For example, a 2,000,000-byte file sets the
			// maximum to 2,000,000 instead of 100.
			if(ProgressBar1.Value < e.TotalBytesToReceive)
			{
				_progressMaximum = Convert.ToInt32(e.TotalBytesToReceive);
				UpdateUi();
			}
			UpdateProgress(e.BytesReceived, e.TotalBytesToReceive);
		}

		private void Updater_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			// Set first, so a stall timer tick that is still pending stops the timer instead of
			// reporting a timeout.
			_state = DownloaderStates.Done;
			Application.DoEvents();
			try
			{
			// Unhooked so that a Retry, which hooks them again in StartDownload_OnIdle, leaves
			// exactly one subscription.
			_webClient.DownloadProgressChanged -= UpdaterDownload_ProgressChanged;
			_webClient.DownloadFileCompleted -= Updater_DownloadFileCompleted;
			}
			catch(Exception){}
			if(!e.Cancelled && e.Error == null)
			{
				// Fills the bar to its maximum on success, even if the last progress report fell
				// short.
				UpdateProgress(_progressMaximum, _progressMaximum);
				OnAutoUpdaterStatusChanged("Download completed", AutoUpdaterDownloadStatus.Completed);
			}
			// After Cancel the Completed status has still been raised, but no dialogs appear and
			// the updater is not offered.
			if(_closing) return;
			//Handle results
			if(e.Cancelled)
			{
				OnAutoUpdaterStatusChanged(MESSAGE_DOWNLOAD_CANCELLED, AutoUpdaterDownloadStatus.DownloadCancelled);
			}
			else if(e.Error != null) 
			{
				string s = "An error occurred while attempting to download the file.";
				OnAutoUpdaterStatusChanged(s, AutoUpdaterDownloadStatus.DownloadError);
				_labela = s;
				_labelb = e.Error.Message;
				UpdateUi();
				DialogResult dlg = DialogResult.None;
				// Retry runs the whole StartDownload path again, including the existing-file
				// prompt for the partial file.
				dlg = ShowQuestion(s + "\r\n\r\n" + e.Error.Message, "", MessageBoxButtons.RetryCancel);
				if(dlg == DialogResult.Cancel)
				{
					Close();
				}
				else
				{
					StartDownload();
				}
			}
			else
			{
				ConfirmStartUpdate();
			}
		}

		/// <summary>
		/// Reached after a fresh download or when the user keeps an earlier file; it only reveals
		/// the Upgrade button, and the user must click it to run the updater.
		/// </summary>
		private void ConfirmStartUpdate()
		{
			try
			{
				_labela = "The updater is ready.";
				_labelb = "Click " + btnUpdate.Text + 
					" to update the " + ApplicationInfo.ProductName + " program. " + 
					"The program will be closed for the update process and restarted after the update is complete.";
				_btnUpdateVisible = true;
				UpdateUi();
			}
			catch(Exception ex)
			{
				string s = "An error occurred while trying to run the updater.";
				_labela = s;
				_labelb = "";
				UpdateUi();
				OnAutoUpdaterStatusChanged(s + ": " + ex.Message, AutoUpdaterDownloadStatus.Error);
			}
		}

		/// <summary>
		/// Runs the updater and closes the program.
		/// </summary>
		private void btnUpdate_Click(object sender, EventArgs e)
		{
			string s = "Starting the updater...";
			_labela = s;
			_labelb = "The " + ApplicationInfo.ProductName + " program will be closed. A confirmation may be displayed, asking you to verify that you want to run the updater.";
			UpdateUi();
			// Command-line switches handed to the downloaded file.
			string startup_configuration = "/sp /verysilent /norestart"; 
			
			try
			{
				OnAutoUpdaterStatusChanged(s, AutoUpdaterDownloadStatus.Starting);
				Process proc = null;
				// Process.Start returns once the process is launched. HasExited is checked right
				// away, so only a process that has already ended with a positive code counts as a
				// failure.
				proc = Process.Start(_updaterLocalFullFileName,startup_configuration);
				if(proc.HasExited && proc.ExitCode > 0)
				{
					//Inno Setup exit codes
					string exitCodeMessage = "";
					// Codes 1 to 6 have messages; any other positive code gives an empty message
					// after "The updater was not able to run."
					switch(proc.ExitCode)
					{
						case 0:
							exitCodeMessage = "Setup was successfully run to completion.";
							break;

						case 1:
							exitCodeMessage = "Setup failed to initialize.";
							break;

						case 2:
							exitCodeMessage = "The user clicked Cancel in the wizard before the actual installation started, or chose 'No' on the opening 'This will install...' message box.";
							break;

						case 3:
							exitCodeMessage = "A fatal error occurred while preparing to move to the next installation phase (for example, from displaying the pre-installation wizard pages to the actual installation process). This should never happen except under the most unusual of circumstances, such as running out of memory or Windows resources.";
							break;

						case 4:
							exitCodeMessage = "A fatal error occurred during the actual installation process. ";
							break;

						case 5:
							exitCodeMessage = "The user clicked Cancel during the actual installation process, or chose Abort at an Abort-Retry-Ignore box. ";
							break;

						case 6:
							exitCodeMessage = "The Setup process was forcefully terminated by the debugger (Run | Terminate was used in the IDE). ";
							break;
					}
					OnAutoUpdaterStatusChanged(s, AutoUpdaterDownloadStatus.StartError);
					ShowWarning("The updater was not able to run.\r\n" + exitCodeMessage,"");
				}
				else
				{
					OnAutoUpdaterStatusChanged("The application is restarting.", AutoUpdaterDownloadStatus.Exiting);
					// Exits the application while the updater keeps running, presumably so the
					// program's files are not in use during the update.
					Application.Exit();
				}
			}
			catch(Exception ex)
			{
				string msg = "An error occurred while trying to run the updater.";
				_labela = msg;
				_labelb = ex.Message;
				UpdateUi();
				OnAutoUpdaterStatusChanged(msg + ": " + ex.Message, AutoUpdaterDownloadStatus.Error);
			}
		}
		/// <summary>
		/// Closes the auto update form.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			// _closing must be set before Close, because Close and any pending callbacks check it
			// to avoid further dialogs.
			OnAutoUpdaterStatusChanged("The Cancel button was pressed.", AutoUpdaterDownloadStatus.Cancelled);
			_checking = false;
			_closing = true;
			Close();
			// After Dispose the form cannot be shown again; the next check creates a new one in
			// CheckForUpdateCommon.
			Dispose();
		}
		#endregion

		/// <summary>
		/// Static and true initially; CheckForUpdateCommon sets it, while StartDownload and Cancel
		/// clear it.
		/// </summary>
		private static bool _checking = true;
		#endregion

		#region Misc
		/// <summary>
		/// Path separators are among the invalid file name characters, so a name that passes names
		/// a single file and not a path.
		/// </summary>
		private static bool IsPlainFileName(string name)
		{
			return !string.IsNullOrEmpty(name)
				&& name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
				&& name != "." && name != "..";
		}
		/// <summary>
		/// Adds one "/" when the folder URL lacks it, so "…/updates" and "update.dat" become
		/// "…/updates/update.dat". A null folder URL throws NullReferenceException.
		/// </summary>
		private static string UrlCombine(string path1, string path2)
		{
			if(!path1.EndsWith("/")) path1 += "/";
			return path1 + path2;
		}
		/// <summary>
		/// Uses 1024-based units with the thresholds at 999 of each unit. For example, 999 gives
		/// "999 bytes", 1536 gives 1536 / 1024 = 1.5, shown as "1.50KB", and 1000 gives "0.98KB".
		/// </summary>
		private static string FormatBytes(double numBytes)
		{
			return FormatBytes(numBytes, "");
		}
		private static string FormatBytes(double numBytes, string separator)
		{
			if(numBytes <= 999)
			{
				return numBytes.ToString("0") + " bytes";
			}
			else if(numBytes <= 999L * 1024L)
			{
				// A value between 999 and 1024 bytes lands here and shows as less than one unit,
				// as in 0.98KB.
				return ThreeNonZeroDigits(numBytes / 1024.0) + separator + "KB";
			}
			else if(numBytes <= 999L * 1024 * 1024)
			{
				return ThreeNonZeroDigits(numBytes / (1024.0*1024.0)) + separator + "MB";
			}
			else if(numBytes <= 999L * 1024 * 1024 * 1024)
			{
				return ThreeNonZeroDigits(numBytes / (1024.0*1024.0*1024.0)) + separator + "GB";
			}
			else if(numBytes <= 999L * 1024 * 1024 * 1024 * 1024)
			{
				return ThreeNonZeroDigits(numBytes / (1024.0*1024.0*1024.0*1024.0)) + separator + "TB";
			}
			else if(numBytes <= 999L * 1024 * 1024 * 1024 * 1024 * 1024)
			{
				return ThreeNonZeroDigits(numBytes / (1024.0*1024.0*1024.0*1024.0*1024.0)) + separator + "PB";
			}
			else if(numBytes <= 999.0 * 1024 * 1024 * 1024 * 1024 * 1024 * 1024)
			{
				return ThreeNonZeroDigits(numBytes / (1024.0*1024.0*1024.0*1024.0*1024.0*1024.0)) + separator + "EB";
			}
			else if(numBytes <= 999.0 * 1024 * 1024 * 1024 * 1024 * 1024 * 1024 * 1024)
			{
				return ThreeNonZeroDigits(numBytes / (1024.0*1024.0*1024.0*1024.0*1024.0*1024.0*1024.0)) + separator + "ZB"; 
			}
			else
			{
				return ThreeNonZeroDigits(numBytes / (1024.0*1024.0*1024.0*1024.0*1024.0*1024.0*1024.0*1024.0)) + separator + "YB"; 
			}        
		}
		/// <summary>
		/// Keeps about three significant digits: 123.4 gives "123", 12.34 gives "12.3" and 1.234
		/// gives "1.23". Values too large for Int32 make Convert throw, and the catch returns "0".
		/// </summary>
		private static string ThreeNonZeroDigits(double value)
		{
			try
			{
				if(value >= 100)
				{
					//No digits after the decimal.
					return Convert.ToInt32(value).ToString();
				}
				else if(value >= 10)
				{
					//One digit after the decimal.
					return value.ToString("0.0");
				}
				else
				{
					//Two digits after the decimal.
					return value.ToString("0.00");
				}
			}
			catch(Exception){}
			return "0";
		}
		#endregion


		#region Everything related to formatting messages, asking yes/no questions and displaying warnings
		/// <summary>
		/// The ShowWarning, ShowQuestion and ShowInformation wrappers differ only in the icon and
		/// the default buttons they pass to ShowMessage.
		/// </summary>
		private static DialogResult ShowWarning(string msg, string title = "",
										 MessageBoxButtons buttons = MessageBoxButtons.OK,
										 MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
            {
                return ShowMessage(msg, title, buttons, MessageBoxIcon.Exclamation, defaultButton);
            }
            
            private static DialogResult ShowQuestion(string msg, string title = "",
											  MessageBoxButtons buttons = MessageBoxButtons.YesNoCancel,
											  MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
            {
                return ShowMessage(msg, title, buttons, MessageBoxIcon.Question, defaultButton);
            }
            
            private static DialogResult ShowInformation(string msg, string title = "", 
												  MessageBoxButtons buttons = MessageBoxButtons.OK,
												  MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
            {
                return ShowMessage(msg, title, buttons, MessageBoxIcon.Asterisk, defaultButton);
            }
            
            /// <summary>
            /// Picks the owner form and shows the box on that form's thread when the caller is on
            /// another thread. Workers and timers can therefore ask the user questions and get the
            /// answer back synchronously.
            /// </summary>
            private static DialogResult ShowMessage(string msg, string title, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
            {
                Form modal = null;
                // The update form owns the box while it is visible; otherwise the application's
                // owner form does, which may be null.
                if(_frm != null && _frm.Visible)
                    modal = _frm;
                else
                    modal = _owner;
                if(string.IsNullOrEmpty(title)) title = TitleText;
                // The array order (owner, text, title, buttons, icon, default button) is the order
                // ShowMessageInvoked unpacks; the two must change together.
                object[] data = new object[]{modal, msg, title, buttons, icon, defaultButton};
                msg = msg.Replace("\\n","\r\n");
                if(modal != null && modal.InvokeRequired)
                {
                    var ea = new EventArgsResult<object[], DialogResult>(data);
                    ea.Result = DialogResult.None;
                    modal.Invoke(new Action(() =>
                    {
                        ShowMessageInvoked(null, ea);
                    }));

                    // Invoke waits for the delegate, so Result is normally set already; the loop
                    // only pumps messages while it still reads None.
                    while(ea.Result == DialogResult.None)
                    {
                        Application.DoEvents();
                    }

                    return ea.Result;
                }
                else
                {
                    return MessageBox.Show(modal, msg, title, buttons, icon);
                }
            }

		//Generic type of message box display. 
		private static void ShowMessageInvoked(object sender, EventArgsResult<object[], DialogResult> ea)
		{
			// Unpacks by position, so this order must match the array built in ShowMessage.
			object[] vals = (object[])ea.Data;
			var modal = (Form)vals[0];
			string msg = (string)vals[1];
			string title = (string)vals[2];
			MessageBoxButtons buttons = (MessageBoxButtons)vals[3];
			MessageBoxIcon icon = (MessageBoxIcon)vals[4];
			MessageBoxDefaultButton defaultButton = (MessageBoxDefaultButton)vals[5];
			ea.Result = MessageBox.Show(modal, msg, title, buttons, icon);
		}
		#endregion

		#region "Helpers"
		/// <summary>
		/// Due when the last check plus the interval is at or before now. For example, with Daily,
		/// a check made 25 hours ago gives true and one made 23 hours ago gives false.
		/// </summary>
		public static bool TimeToCheckForUpdate(UpdateFrequency frequency, DateTime lastChecked)
		{
			DateTime nextcheckDate = default(DateTime);
			TimeSpan frequencyVal = default(TimeSpan);
			// Always and Never return at once. Any other value leaves the interval at zero, so it
			// is due whenever lastChecked is not in the future.
			switch(frequency)
			{    
				case UpdateFrequency.Always:
					return true;
				case UpdateFrequency.Never:
					return false;
				case UpdateFrequency.Daily:
					frequencyVal = new TimeSpan(24,0,0); // 24 hours
					break;
				case UpdateFrequency.Weekly:
					frequencyVal = new TimeSpan(7 * 24, 0, 0); //168
					break;
				case UpdateFrequency.Monthly:
					// Monthly is a fixed 30 days, not a calendar month.
					frequencyVal = new TimeSpan(30 * 24, 0, 0); // 30 days
					break;
			}
			nextcheckDate = lastChecked + frequencyVal;
			if(nextcheckDate <= DateTime.Now)
			{
				return true;
			}
			return false;
		}
		#endregion
		#region Messy stuff, needed for functionality
		/// <summary>
		/// Protects this form against being orphaned in the alt+tab box, which would happen otherwise
		/// because there are multiple transparent overlapping forms in use.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// Adds the no-activate extended window style to what the base form requests, so
				// showing the form does not take activation from the current foreground window.
				cp.ExStyle = Convert.ToInt32(cp.ExStyle) | Convert.ToInt32(WS_EX.NoActivate);
				return cp;
			}
		}
		[Flags()]
		private enum WS_EX : uint
		{
			NoActivate = 0x8000000  //from WinUser.h
		}

		private void @out(string msg, object param)
		{}

		/// <summary>
		/// Callable from worker and timer threads: off the UI thread it posts the close
		/// asynchronously, so the Closed status below can be raised before the form has actually
		/// closed.
		/// </summary>
		protected void Close()
		{
			if(this.InvokeRequired)
			{
				this.BeginInvoke(new Action(() =>
				{
					base.Close();
				}));
			}
			else
			{
				base.Close();
			}			
			OnAutoUpdaterStatusChanged("Autoupdater is closing.", AutoUpdaterDownloadStatus.Closed);
		}
		#endregion

		#region Designer
		internal System.Windows.Forms.Label Label2;
		internal System.Windows.Forms.Panel TopPanel;
		internal System.Windows.Forms.Panel BottomPanel;
		internal System.Windows.Forms.ProgressBar ProgressBar1;
		internal System.Windows.Forms.Button btnUpdate;
		internal System.Windows.Forms.Button btnCancel;
		internal System.Windows.Forms.TextBox txtChangelog;
		internal System.Windows.Forms.Panel CollapsiblePanel;
		internal System.Windows.Forms.Panel HeaderPanel;
		internal System.Windows.Forms.Label lblHeader;
		internal System.Windows.Forms.Label Label1;

		private System.ComponentModel.IContainer components = null;

		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			try
			{
				// Only components created by the designer container are disposed here; _webClient
				// and the timers are not part of it.
				if(disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// TopPanel holds the two status labels; BottomPanel is docked at the bottom with the
		/// progress bar and the Upgrade and Cancel buttons, both hidden or shown by the code;
		/// CollapsiblePanel holds the clickable header docked at the top and the changelog box
		/// filling the rest. The minimum heights set here (100, 74, 50) and the 23-pixel header are
		/// the values ExpandPanel calculates with.
		/// </summary>
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.Label2 = new System.Windows.Forms.Label();
			this.TopPanel = new System.Windows.Forms.Panel();
			this.Label1 = new System.Windows.Forms.Label();
			this.BottomPanel = new System.Windows.Forms.Panel();
			this.ProgressBar1 = new System.Windows.Forms.ProgressBar();
			this.btnUpdate = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.txtChangelog = new System.Windows.Forms.TextBox();
			this.CollapsiblePanel = new System.Windows.Forms.Panel();
			this.HeaderPanel = new System.Windows.Forms.Panel();
			this.lblHeader = new System.Windows.Forms.Label();
			this.TopPanel.SuspendLayout();
			this.BottomPanel.SuspendLayout();
			this.CollapsiblePanel.SuspendLayout();
			this.HeaderPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// Label2
			// 
			this.Label2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.Label2.BackColor = System.Drawing.SystemColors.Control;
			this.Label2.Location = new System.Drawing.Point(12, 47);
			this.Label2.MinimumSize = new System.Drawing.Size(0, 33);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(310, 46);
			this.Label2.TabIndex = 3;
			this.Label2.Text = "Label2";
			// 
			// TopPanel
			// 
			this.TopPanel.Controls.Add(this.Label1);
			this.TopPanel.Controls.Add(this.Label2);
			this.TopPanel.Location = new System.Drawing.Point(0, 0);
			this.TopPanel.MinimumSize = new System.Drawing.Size(0, 100);
			this.TopPanel.Name = "TopPanel";
			this.TopPanel.Size = new System.Drawing.Size(334, 100);
			this.TopPanel.TabIndex = 14;
			// 
			// Label1
			// 
			this.Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Label1.Location = new System.Drawing.Point(12, 14);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(310, 33);
			this.Label1.TabIndex = 4;
			this.Label1.Text = "Label1";
			// 
			// BottomPanel
			// 
			this.BottomPanel.Controls.Add(this.ProgressBar1);
			this.BottomPanel.Controls.Add(this.btnUpdate);
			this.BottomPanel.Controls.Add(this.btnCancel);
			this.BottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.BottomPanel.Location = new System.Drawing.Point(0, 260);
			this.BottomPanel.MinimumSize = new System.Drawing.Size(0, 74);
			this.BottomPanel.Name = "BottomPanel";
			this.BottomPanel.Size = new System.Drawing.Size(334, 74);
			this.BottomPanel.TabIndex = 15;
			// 
			// ProgressBar1
			// 
			this.ProgressBar1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.ProgressBar1.Location = new System.Drawing.Point(12, 8);
			this.ProgressBar1.Name = "ProgressBar1";
			this.ProgressBar1.Size = new System.Drawing.Size(310, 23);
			this.ProgressBar1.TabIndex = 13;
			this.ProgressBar1.Visible = false;
			// 
			// btnUpdate
			// 
			this.btnUpdate.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnUpdate.Location = new System.Drawing.Point(166, 41);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Size = new System.Drawing.Size(75, 23);
			this.btnUpdate.TabIndex = 15;
			this.btnUpdate.Text = "Upgrade";
			this.btnUpdate.UseVisualStyleBackColor = true;
			this.btnUpdate.Visible = false;
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this.btnCancel.Location = new System.Drawing.Point(247, 41);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 14;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// txtChangelog
			// 
			this.txtChangelog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtChangelog.Location = new System.Drawing.Point(0, 23);
			this.txtChangelog.MinimumSize = new System.Drawing.Size(4, 50);
			this.txtChangelog.Multiline = true;
			this.txtChangelog.Name = "txtChangelog";
			this.txtChangelog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtChangelog.Size = new System.Drawing.Size(310, 128);
			this.txtChangelog.TabIndex = 16;
			// 
			// CollapsiblePanel
			// 
			this.CollapsiblePanel.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.CollapsiblePanel.Controls.Add(this.txtChangelog);
			this.CollapsiblePanel.Controls.Add(this.HeaderPanel);
			this.CollapsiblePanel.Location = new System.Drawing.Point(12, 103);
			this.CollapsiblePanel.Name = "CollapsiblePanel";
			this.CollapsiblePanel.Size = new System.Drawing.Size(310, 151);
			this.CollapsiblePanel.TabIndex = 16;
			// 
			// HeaderPanel
			// 
			this.HeaderPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.HeaderPanel.Controls.Add(this.lblHeader);
			this.HeaderPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.HeaderPanel.Location = new System.Drawing.Point(0, 0);
			this.HeaderPanel.Name = "HeaderPanel";
			this.HeaderPanel.Size = new System.Drawing.Size(310, 23);
			this.HeaderPanel.TabIndex = 17;
			// 
			// lblHeader
			// 
			this.lblHeader.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this.lblHeader.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblHeader.Location = new System.Drawing.Point(0, 0);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(308, 21);
			this.lblHeader.TabIndex = 0;
			this.lblHeader.Text = "Changelog (click to show)";
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblHeader.Click += new System.EventHandler(this.lblHeader_Click);
			this.lblHeader.MouseEnter += new System.EventHandler(this.lblHeader_MouseEnter);
			this.lblHeader.MouseLeave += new System.EventHandler(this.lblHeader_MouseLeave);
			// 
			// AutoUpdateForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(334, 334);
			this.Controls.Add(this.CollapsiblePanel);
			this.Controls.Add(this.BottomPanel);
			this.Controls.Add(this.TopPanel);
			this.Name = "AutoUpdateForm";
			this.Text = "Form2";
			this.TopPanel.ResumeLayout(false);
			this.BottomPanel.ResumeLayout(false);
			this.CollapsiblePanel.ResumeLayout(false);
			this.CollapsiblePanel.PerformLayout();
			this.HeaderPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
