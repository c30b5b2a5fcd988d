/*
 * Hosts the program's windows in one docking panel and shows busy and progress state in a status
 * strip. Start-up creates the shared FreeType library and font service, opens the first .fontbag
 * named on the command line, and restores the rendering options from saved settings. Wait and
 * UnWait calls pair up through a first-in, first-out queue of status messages. Timed UnWait calls
 * go through a second queue driven by a single timer, so delayed messages show one after another.
 * Menu handlers open dock windows, save rendering options at once, snapshot the system fonts
 * folder into a bag, or pass a bag to the installer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ELLARIO.Fonty.Common;
using ELLARIO.Utility;
using ELLARIO.Utility.ApplicationUtility;
using ELLARIO.Utility.Extensions;
using ELLARIO.Utility.WinForms.ApplicationUtility;
using ELLARIO.Utility.WinForms.Extensions;
using SharpFont;
using WeifenLuo.WinFormsUI.Docking;
using System.Drawing;
using System.IO;
using ELLARIO.Fonty.Properties;

namespace ELLARIO.Fonty
{
	public class Shell : ShellForm
	{
		#region Fields (16) 

		/// <summary>
		/// Status messages of Wait calls that no UnWait has consumed yet, oldest first; null until
		/// the first Wait, and the wait cursor stays on while it holds entries.
		/// </summary>
		private Queue<string> wait;
		/// <summary>
		/// Single timer that steps through _unwaitQueue; its interval is reset to each message's
		/// delay before it is started.
		/// </summary>
		private Timer _tmrUnwait;
		/// <summary>
		/// Timed unwait messages; the head is the one currently shown, and it is removed only when
		/// the timer ticks past it.
		/// </summary>
		private Queue<DelayedMessage> _unwaitQueue;
		/// <summary>
		/// Guards _unwaitQueue; Monitor locks are reentrant, so UnwaitAdvance can call UnWait while
		/// holding it on the same thread.
		/// </summary>
		private object _unwaitLock = new object();
		private IContainer components = null;
		private ToolStripContainer toolStripContainer1;
		private MenuStrip menuStrip1;
		private ToolStripMenuItem mnuWindows;
		private ToolStripMenuItem mnuWindow_DetailedProperties;
		private ToolStripMenuItem mnuWindows_Log;
		private ToolStripMenuItem mnuWindow_Collection;
		private ToolStripMenuItem mnuFloatWindows;
		private ToolStripMenuItem helpToolStripMenuItem;
		private ToolStripMenuItem mnuEmailLogFile;
		private ToolStripMenuItem mnuAbout;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem mnuShowChangelog;
		private ToolStripMenuItem mnuShowToDo;
		private StatusStrip status;
		private ToolStripStatusLabel lblStatus;
		private ToolStripStatusLabel lblVersion;
		private ToolStripProgressBar prgStatus;
		private ToolStripMenuItem mnuShowDetailedLog;
		private ToolStripStatusLabel lblSelected;
		private ToolStripMenuItem mnuCheckForUpdates;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripMenuItem mnuTools;
		private ToolStripMenuItem mnuTools_SaveSnapshot;
		private ToolStripMenuItem mnu_ToolsRestoreSnapshot;
		public DockPanel MainDockPanel;

		private ToolStripMenuItem renderingToolStripMenuItem;
		#endregion Fields 

		#region Properties (21) 

		/// <summary>
		/// Shared FreeType library, created once in the constructor before any window can open a
		/// face with it.
		/// </summary>
		public static SharpFont.Library FontLibrary { get; set; }

		public static FontService FontService { get; set; }

		public static LogView Log { get; set; }

		public FontListView Mgr { get; set; }

		public FontDetailsView Details { get; set; }
		public FontListView FontBag { get; set; }
		public Home Home { get; set; }
		public RTFDocument About { get; set; }
		public RTFDocument Todo { get; set; }
		public RTFDocument Changelog { get; set; }
		public RTFDocument DetailedLog { get; set; }

		/// <summary>
		/// Reads and writes go straight to the application's default settings instance.
		/// </summary>
		internal Settings Settings
		{
			get { return Settings.Default; }
		}

		/// <summary>
		/// Full paths of existing .fontbag files from the command line; only the first is opened at
		/// start-up.
		/// </summary>
		public List<string> Files { get; set; }

		public bool IsLoadCompleted { get; private set; }

		#endregion Properties 

		#region Events (1) 

		/// <summary>
		/// Starts with an empty handler so raising it never meets a null delegate.
		/// </summary>
		public event EventHandler LoadCompleted = (e, g) => { };

		#endregion Events 
		ToolStripMenuItem chkHighlightErrorCharacters;
		ToolStripMenuItem chkAlwaysUseReplacementFont;
		ToolStripMenuItem btnSelectReplacementFont;
		ToolStripMenuItem chkAntialias;

		/// <summary>
		/// One timed status message; Delay is in milliseconds because it becomes a timer interval.
		/// </summary>
		private class DelayedMessage {
			public int Delay { get; set; }
			public string Message { get; set; }

			public DelayedMessage(int delay, string msg) {
				this.Delay = delay;
				this.Message = msg;
			}
		}

		#region Constructors (1) 

		public Shell()
		{
			// Runs before anything else in start-up.
			NavigationList.Test();

			// Library and service are static and are created before InitializeComponent, so every
			// view built afterwards can use them.
			FontLibrary = new Library();
			FontService = new FontService();

			InitializeComponent();
			this.Icon = FontyIcons.Fonty;
			this.Text = Application.ProductName;
			this.IsMdiContainer = true;
			lblStatus.Text = "";
			lblSelected.Text = "";

			_tmrUnwait = new Timer();
			_tmrUnwait.Tick += _tmrUnwait_Tick;
			_unwaitQueue = new Queue<DelayedMessage>();


			// Apply the same VisualStudio2012 theme to the panel as the example application.
			MainDockPanel.Theme = new VS2012LightTheme();
			// The log view must exist before ShowHome and ParseArgs, because Wait and UnWait write
			// to it.
			Log = new LogView();
			MainDockPanel.Theme.Apply(this.MainDockPanel);
			ShowHome();
			ParseArgs();
			// With two bag files on the command line, only Files[0] is opened.
			if (Files.Count > 0) {
				ShowFontList(Files[0]);
			}

			// These run after InitializeComponent. Where a saved value differs from the designer
			// default, the CheckedChanged handler fires and writes the same value back.
			chkAlwaysUseReplacementFont.Checked = Settings.AlwaysUseReplacementFont;
			chkHighlightErrorCharacters.Checked = Settings.HighlightErrorCharacters;
			chkAntialias.Checked = Settings.Antialias;
			UpdateReplacementFont(Settings.ReplacementFont);
		}

		private void ParseArgs()
		{
			var args = Environment.GetCommandLineArgs();
			Files = new List<string>();
			// Keeps only arguments that name an existing file with a .fontbag extension. The
			// executable path that GetCommandLineArgs puts first is dropped by the extension test.
			foreach (var arg in args)
			{
				// The lowercased copy is used only for comparisons, so ".FONTBAG" matches while
				// the stored path keeps its case.
				string filename = arg.ToLower();
				if (filename == Application.StartupPath.ToLower()) continue;
				if (!File.Exists(arg)) continue;
				if (Path.GetExtension(filename) == ".fontbag") Files.Add(Path.GetFullPath(arg));
			}
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Lets pending paint and layout messages run before listeners hear that loading is
			// complete.
			Application.DoEvents();
			IsLoadCompleted = true;
			OnLoadCompleted();
		}

		protected void OnLoadCompleted()
		{
			LoadCompleted(this, EventArgs.Empty);
		}

		#endregion Constructors 

		#region Methods (59) 

		// Public Methods (16) 

		public static Shell Get()
		{
			return Program.Shell;
		}

		[System.Diagnostics.DebuggerStepThrough]
		protected override void WndProc(ref Message msg)
		{
			// The base handler runs first, so normal message processing is unchanged; only a
			// restart request adds the shutdown below.
			base.WndProc(ref msg);

			if (RestartManager.RestartMessageReceived(ref msg))
			{
				// Closing the window to force the dispose methods to execute. 
				this.Close();
				Application.ExitThread();
				Application.Exit();
				msg.Result = new IntPtr(0);
			}


		}

		private void Shell_Load(object sender, EventArgs e)
		{
			SetStatus("");
			lblVersion.Text = "Fonty v{0}".T(ApplicationInfo.ProductVersion);
		}

		public void Debug(string fmt, params object[] args)
		{
			Log.Debug(fmt, args);
		}

		public void SetStatus(string msg)
		{
			lblStatus.Text = msg;
		}

		/// <summary>
		/// The status is set at most once. While timed unwaits are queued, the tick restarts the
		/// timer and tries again after another delay. After writing the text, the handler detaches
		/// itself.
		/// </summary>
		public void SetDelayedStatus(int delay, string msg)
		{
			var tmr = new Timer();
			tmr.Interval = delay;
			EventHandler handler = null;
			handler = (s, e) =>
			{
				lock (_unwaitLock)
				{
					// Don't set the status until any additional unwaits are done.
					if (_unwaitQueue.Count > 0)
					{
						tmr.Start();
						return;
					}
				}

				lblStatus.Text = msg;

				tmr.Tick -= handler;
			};
			tmr.Tick += handler;
			tmr.Start();
		}

		public void SetSelectionStatus(string msg)
		{
			lblSelected.Text = msg;
		}

		/// <summary>
		/// Calls from other threads are marshalled with a blocking Invoke, so the queue is only
		/// touched on the UI thread. The message is formatted here and a null fmt queues a null
		/// entry. DoEvents repaints the status before the caller starts its long work.
		/// </summary>
		public void Wait(string fmt, params object[] args)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new Action(() =>
				{
					Wait(fmt, args);
				}));
				return;
			}

			if (wait == null) wait = new Queue<string>();

			string msg = null;
			if (fmt != null) msg = fmt.T(args);
			wait.Enqueue(msg);

			this.Cursor = Cursors.WaitCursor;
			SetStatus(msg);
			Log.Debug(msg);
			Application.DoEvents();
		}

		public void UnWait(string fmt, params object[] args)
		{
			UnWait(false, fmt, args);
		}

		/// <summary>
		/// Ends one Wait and shows replacementMsg, or else the message of the Wait it consumes. For
		/// example, after Wait("Loading") and Wait("Scanning"), UnWait(null) dequeues "Loading" and
		/// shows it, and the cursor stays busy because one entry remains.
		/// </summary>
		public void UnWait(bool ignoreUnwaits, string fmt, params object[] args)
		{
			if (this.InvokeRequired) { this.Invoke(new Action(() => UnWait(ignoreUnwaits, fmt, args))); return; }

			// ignoreUnwaits is true only for calls from the timed path. Other calls made while
			// timed messages are pending push their message onto the wait queue and return without
			// changing the status.
			if (!ignoreUnwaits)
			{
				lock (_unwaitLock)
				{
					// Don't set the status until any additional unwaits are done.
					if (_unwaitQueue.Count > 0)
					{
						// Adjust when the next unwait should happen.
						if (fmt == null) wait.Enqueue(null);
						else wait.Enqueue(fmt.T(args));
						return;
					}
				}
			}

			// Pop off the first one if there's more than one.
			string msg = null;
			if (wait != null && wait.Count > 0)
			{
				if (wait.Count > 1) msg = wait.Peek();
				if (wait.Count > 0) msg = wait.Dequeue();
			}
			string replacementMsg = fmt == null ? null : fmt.T(args);

			// The explicit message wins over the queued one; with neither, the status is cleared.
			SetStatus(replacementMsg ?? msg ?? "");
			Debug("Finished. {0}", lblStatus.Text);
			// The default cursor comes back only when every Wait has been matched.
			if (wait == null || wait.Count == 0) this.Cursor = Cursors.Default;
			else
			{
				Log.Debug("Still waiting for {0} waits. Next: {1}".T(wait.Count, replacementMsg));
			}
			Application.DoEvents();
		}

		void _tmrUnwait_Tick(object sender, EventArgs e)
		{
			UnwaitAdvance();
		}

		/// <summary>
		/// Timer tick path. It drops the message whose delay has just run out and shows the next
		/// one with its own delay. For example, UnWait(500,"A") then UnWait(300,"B") shows A at
		/// once, B after 500 ms, and after 300 more ms a plain UnWait() ends the sequence. Each
		/// shown message also consumes one Wait entry.
		/// </summary>
		void UnwaitAdvance()
		{
			_tmrUnwait.Stop();
			lock (_unwaitLock)
			{
				// Get rid of the most recently processed advancement.
				if (_unwaitQueue.Count > 0) _unwaitQueue.Dequeue();

				// Update the status as early as possible.
				if (_unwaitQueue.Count > 0)
				{
					var msg = _unwaitQueue.Peek();
					UnWait(true, msg.Message);
					Log.Debug("Still waiting for {0} unwaits. Next: {1}".T(_unwaitQueue.Count, msg));
					_tmrUnwait.Interval = msg.Delay;
					_tmrUnwait.Start();
				}
				else
				{
					UnWait();
				}
			}
		}

		/// <summary>
		/// Queues a timed message. Only the first one in an idle queue is shown at once and starts
		/// the timer; later ones wait for UnwaitAdvance to reach them.
		/// </summary>
		public void UnWait(int delay, string fmt, params object[] args)
		{
			var msg = new DelayedMessage(delay, fmt.T(args));
			lock (_unwaitLock)
			{
				_unwaitQueue.Enqueue(msg);
				if (_unwaitQueue.Count == 1)
				{
					UnWait(true, msg.Message);
					_tmrUnwait.Interval = msg.Delay;
					_tmrUnwait.Start();
				}
			}
		}

		/// <summary>
		/// Resolves to the (string, params object[]) overload with a null argument array.
		/// </summary>
		public void UnWait(string msg)
		{
			UnWait(msg, null);
		}

		public void UnWait()
		{
			UnWait(null);
		}

		public void SetProgress(int value, int max)
		{
			// Runs on the UI thread. The strip gets a layout pass the first time the bar appears,
			// so the other labels give up room for it.
			this.InvokeIfNeeded(() =>
			{
				// Value is clamped to both the old and the new maximum before Maximum changes. This
				// keeps Value inside the range while the maximum shrinks, for example from 100 down
				// to 10 with value 5, or grows, for example from 10 up to 100 with value 50.
				prgStatus.Value = Math.Min(prgStatus.Maximum, Math.Min(max, value));
				prgStatus.Maximum = max;
				// Value is assigned again after Maximum so that it lands on its final position.
				prgStatus.Value = value;
				if (!prgStatus.Visible)
				{
					prgStatus.Visible = true;
					status.PerformLayout();
					Application.DoEvents();
				}
			});
		}

		/// <summary>
		/// Keeps the current Maximum, so value must already lie within it.
		/// </summary>
		public void SetProgress(int value)
		{
			this.InvokeIfNeeded(() =>
			{
				prgStatus.Value = value;
				if (!prgStatus.Visible)
				{
					prgStatus.Visible = true;
					Application.DoEvents();
				}
			});
		}

		/// <summary>
		/// Hides the bar once after delay milliseconds; the handler detaches itself after its first
		/// run.
		/// </summary>
		public void ClearProgressDelayed(int delay)
		{
			var tmr = new Timer();
			tmr.Interval = delay;
			EventHandler handler = null;
			handler = (s, e) =>
			{
				prgStatus.Visible = false;
				tmr.Tick -= handler;
			};
			tmr.Tick += handler;
			tmr.Start();
		}

		// Private Methods (13) 

		private void dockPanel1_ContentAdded(object sender, DockContentEventArgs e)
		{
			// Every added dock content gets the same 16-pixel icon, converted from a bitmap
			// through an icon handle.
			var icon = ELLARIO.Resources.Icons.Icons16.Clear;
			var hIcon = icon.GetHicon();
			var myIcon = Icon.FromHandle(hIcon);
			e.Content.DockHandler.Form.Icon = myIcon;
			// Moving the status strip to the back of the z-order makes WinForms dock it first, so
			// it keeps the bottom edge below the fill container.
			status.SendToBack();
		}

		private void dockPanel1_ContentRemoved(object sender, DockContentEventArgs e)
		{
		}

		private void mnuWindow_DetailedProperties_CheckStateChanged(object sender, EventArgs e)
		{
			if (mnuWindow_DetailedProperties.CheckState == CheckState.Checked)
			{
				ShowDetailedProperties();
			}
			else
			{
				if (this.Details != null) this.Details.Hide();
			}
		}

		public void ShowDetailedProperties()
		{
			// The view is created once and reused. It is filled with the manager's current
			// selection when there is one.
			if (this.Details == null) this.Details = new FontDetailsView();
			Details.Show(MainDockPanel, DockState.DockLeft);
			if (this.Mgr != null && this.Mgr.SelectedFaces != null)
			{
				Details.SetObjects(Mgr.SelectedFaces);
			}
		}

		private void mnuWindows_Log_CheckStateChanged(object sender, EventArgs e)
		{
			if (mnuWindows_Log.CheckState == CheckState.Checked)
			{
				Log.Show(MainDockPanel, DockState.DockBottom);
			}
			else
			{
				Log.Hide();
			}
		}

		private void mnuWindow_Collection_CheckStateChanged(object sender, EventArgs e)
		{
			if (mnuWindow_Collection.CheckState == CheckState.Checked)
			{
				if (this.FontBag == null) this.FontBag = new FontListView();
				// Floats the bag window beside the shell's right edge at 200 by 200 pixels.
				this.FontBag.Show(this.MainDockPanel, new Rectangle(Right, Top, 200, 200));
			}
			else
			{
				if (this.FontBag != null) this.FontBag.Hide();
			}
		}

		private void mnuFloatWindows_Click(object sender, EventArgs e)
		{
			// The font manager is put back as a document; every other document moves to the right
			// auto-hide strip.
			foreach (IDockContent doc in MainDockPanel.Documents)
			{
				var dock = (DockContent)doc;
				if (dock == Mgr) Mgr.DockState = DockState.Document;
				else dock.DockState = DockState.DockRightAutoHide;
			}
		}

		private void mnuEmailLogFile_Click(object sender, EventArgs e)
		{
			// Stops with an error dialog when there is no log file to attach. Otherwise it opens
			// the user's mail client with a prepared message.
			if (!File.Exists(ELLARIO.Fonty.Common.Program.LogFile))
			{
				Dialog.ShowError("The log file was not found.", ELLARIO.Fonty.Common.Program.LogFile);
				return;
			}
			var msg = new BizArk.Core.Email.Message();
			msg.Attachments.Add(ELLARIO.Fonty.Common.Program.LogFile);
			msg.To = new BizArk.Core.Email.EmailAddressList(BizArk.Core.Email.EmailAddressType.To) { new BizArk.Core.Email.EmailAddress() { Address = "developer@mail.example" } };
			msg.Subject = "[{0}] Log file".T(this.ProductName);
			msg.Body = "\r\n\r\nThe log file is attached.\r\nPlease add any comments in this area.\r\n\r\n";
			msg.ShowMailClientAsync();
		}

		private void mnuAbout_Click(object sender, EventArgs e)
		{
			ShowAbout();
		}

		private void mnuShowChangelog_Click(object sender, EventArgs e)
		{
			ShowChangelog();
		}

		private void mnuShowToDo_Click(object sender, EventArgs e)
		{
			ShowTodo();
		}

		internal void ShowFontManager(FontBrowsingModes mode)
		{
			// A closed manager is disposed, so it is rebuilt, and its FormClosed handler brings
			// the home page back.
			if (Mgr == null || Mgr.IsDisposed)
			{
				Mgr = new FontListView();
				Mgr.FormClosed += Mgr_FormClosed;
			}
			Mgr.Show(MainDockPanel, DockState.Document);
			Mgr.FontBrowsingMode = mode;
			Mgr.Icon = FontyIcons.FontBag;

			// With a null name, the bag window goes to the right auto-hide strip and no file is
			// opened.
			ShowFontList(null);

			// The manager is activated after the bag is shown, so it stays the front document
			// while its fonts load asynchronously.
			Mgr.Activate();
			Mgr.Focus();

			Mgr.LoadFontsAsync (mode);
		}

		void Mgr_FormClosed(object sender, FormClosedEventArgs e)
		{
			ShowHome();
		}
		
		private void ShowHome(){
			if (this.Home == null)
			{
				this.Home = new Home();
				this.Home.Show(MainDockPanel, DockState.Document);
			}
			else
			{
				this.Home.Show(MainDockPanel, DockState.Document);
			}
			this.Home.Icon = FontyIcons.FontBag;
			// The home page cannot be closed, so the dock panel always has a document to fall back
			// to.
			this.Home.CloseButton = false;
			this.Home.CloseButtonVisible = false;
		}

		private void ShowFontList(string filename)
		{
			var state = filename.HasData() ? DockState.Document : DockState.DockRightAutoHide;
			// A closed FontBag window is disposed, so a new one is made.
			if (this.FontBag == null || this.FontBag.IsDisposed)
			{
				this.FontBag = new FontListView();
				this.FontBag.Show(MainDockPanel, state);
			}
			else
			{
				this.FontBag.Show(MainDockPanel, state);
			}
			this.FontBag.FontBrowsingMode = FontBrowsingModes.FontBag;
			// When auto-hidden, the slide-out width equals the bag window's minimum width.
			if (state != DockState.Document) this.FontBag.AutoHidePortion = this.FontBag.MinimumSize.Width;
			this.FontBag.Icon = FontyIcons.FontBag;
			if (filename.HasData()) this.FontBag.OpenFontBag(filename);
		}

		private void ShowAbout()
		{
			if (About == null || About.IsDisposed)
			{
				var file = GetInstalledFile("about.xml");
				var formatter = new AboutRichTextBoxFormatter(file);
				About = new RTFDocument(file, formatter);
				About.LoadFile();
			}
			About.Show(MainDockPanel, DockState.Document);
			About.Icon = FontyIcons.Fonty;
		}

		private void ShowTodo()
		{
			if (Todo == null || Todo.IsDisposed)
			{
				var file = GetInstalledFile("todo.txt");
				Todo = new RTFDocument(file, new ChangelogRichTextBoxFormatter(file));
				Todo.Text = "ToDo";
				Todo.LoadFile();
			}
			Todo.Show(MainDockPanel, DockState.Document);
			Todo.Icon = FontyIcons.Fonty;
		}

		private void ShowChangelog()
		{
			if (Changelog == null || Changelog.IsDisposed)
			{
				var file = GetInstalledFile("_changelog.txt");
				Changelog = new RTFDocument(file, new ChangelogRichTextBoxFormatter(file));
				Changelog.Text = "Changelog";
				Changelog.LoadFile();
			}
			Changelog.Show(MainDockPanel, DockState.Document);
			Changelog.Icon = FontyIcons.Fonty;
		}

		public RTFDocument OpenTextWindow(string caption)
		{
			var win = new RTFDocument();
			win.TabText = caption;
			win.Show(MainDockPanel, DockState.Document);
			return win;
		}

		private string GetInstalledFile(string filename)
		{
			return Path.Combine(ApplicationInfo.StartupPath, filename);
		}

		private void mnuShowDetailedLog_Click(object sender, EventArgs e)
		{
			// Loads the log file as it is when first opened; later entries appear only after this
			// window is closed and reopened.
			if (DetailedLog == null || DetailedLog.IsDisposed)
			{
				var file = ELLARIO.Fonty.Common.Program.LogFile;
				DetailedLog = new RTFDocument(file, new ChangelogRichTextBoxFormatter(file));
				DetailedLog.Text = "Detailed Log";
				DetailedLog.LoadFile();
			}
			DetailedLog.Show(MainDockPanel, DockState.Document);
			DetailedLog.Icon = FontyIcons.Fonty;
		}

		private void Shell_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this.FontBag != null)
			{
				// SafeClose may set e.Cancel, which keeps the shell open.
				this.FontBag.SafeClose(e);
				if (e.Cancel) return;
			}
		}

		private void mnuCheckForUpdates_Click(object sender, EventArgs e)
		{
			var nUpdate = new NauUpdater();
			nUpdate.CheckForApplicationUpdates(true);
		}

		/// <summary>
		/// Writes the font files of the system fonts folder to a .fontbag file the user names, each
		/// copied next to the bag file, so that a restore has them.
		/// </summary>
		private void mnuTools_SaveSnapshot_Click(object sender, EventArgs e)
		{
			var dialog = new SaveFileDialog { Filter = "FontBag Files (*.fontbag)|*.fontbag", DefaultExt = ".fontbag", Title = "Save system snapshot" };
			if (dialog.ShowDialog() != DialogResult.OK) return;
			var file = new FileInfo(dialog.FileName);
			var snapshot = new FontBag { FontFileHandling = FontFileHandling.Copy };
			var fonts = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Fonts));
			// A missing fonts folder yields an empty bag instead of an exception.
			foreach (FileInfo fontFile in fonts.Exists ? fonts.GetFiles() : new FileInfo[0])
			{
				if (!FontFile.FontFileExtensions.Contains(fontFile.Extension)) continue;
				try
				{
					// Family and style are read from the font, as the font list reads them.
					using (Face face = FontLibrary.NewFace(fontFile.FullName, 0))
						snapshot.Add(new FontSample(face, fontFile));
				}
				catch (FreeTypeException)
				{
					// A file that FreeType cannot open is skipped and is neither copied nor added.
					continue;
				}
				// Existing files next to the bag are overwritten.
				File.Copy(fontFile.FullName, Path.Combine(file.DirectoryName, fontFile.Name), true);
				// The last entry in the bag gets the bare file name, which points to the copy
				// saved beside the bag file.
				snapshot.Fonts.Last().FileName = fontFile.Name;
			}
			snapshot.Save(file, file.Directory, null, 0);
		}

		/// <summary>
		/// Installs the fonts of a snapshot through the font installer, as the Install command does.
		/// </summary>
		private void mnu_ToolsRestoreSnapshot_Click(object sender, EventArgs e)
		{
			var dialog = new OpenFileDialog { Filter = "FontBag Files (*.fontbag)|*.fontbag", Title = "Restore system snapshot" };
			if (dialog.ShowDialog() != DialogResult.OK) return;
			string installer = FontListControl.GuardInstaller();
			// A null installer path stops the restore without running anything.
			if (installer != null) FontListControl.RunInstaller(installer, "install", dialog.FileName);
		}

		void chkHighlightErrorCharacters_CheckedChanged(object sender, EventArgs e)
		{
			// Each rendering toggle is saved as soon as it changes.
			Settings.HighlightErrorCharacters = chkHighlightErrorCharacters.Checked;
			Settings.Save();
		}

		private void chkAlwaysUseReplacementFont_CheckedChanged(object sender, EventArgs e)
		{
			Settings.AlwaysUseReplacementFont = chkAlwaysUseReplacementFont.Checked;
			Settings.Save();
		}
		
		private void chkAntialias_CheckedChanged(object sender, EventArgs e)
		{
			Settings.Antialias = chkAntialias.Checked;
			Settings.Save();
		}

		private void btnSelectReplacementFont_Click(object sender, EventArgs e)
		{
			var dlg = new OpenFileDialog();
			dlg.Title = "Select Character Error Replacement Font";
			dlg.Filter = FontService.SupportedFormats.GetFileExtensionFilter();
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// The label is updated before the path is saved. Errors are caught inside
				// UpdateReplacementFont, so the path is saved even when the font cannot be read.
				UpdateReplacementFont(dlg.FileName);
				Settings.ReplacementFont = dlg.FileName;
				Settings.Save();
			}
		}
		
		private void UpdateReplacementFont(string fontFile)
		{
			// An empty path or a missing file leaves the renderer and the label as they were.
			if (!fontFile.HasData()) return;
			var fi = new FileInfo(fontFile);
			if (!fi.Exists) return;

			try
			{
				// The fallback renderer is switched first. The face is then opened only to read a
				// display name for the menu label.
				FallbackFontRenderer.SetFont(fontFile);
				using (var f = new SharpFont.Face(Shell.FontLibrary, fontFile))
				{
					var ff = new FontSample(f, fi);
					btnSelectReplacementFont.Text = "Select replacement font ({0})...".T(ff.GetSafeName());
				}
			}
			catch { }
		}

		protected override void Dispose(bool disposing)
		{
			// Only designer components are disposed here; the dock windows are not touched by this
			// method.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the menus, the dock panel inside the container's content panel, and the status
		/// strip. Error-character highlighting starts checked, and the progress bar starts hidden
		/// until SetProgress shows it.
		/// </summary>
		private void InitializeComponent()
		{
			this.MainDockPanel = new DockPanel();
			this.toolStripContainer1 = new ToolStripContainer();
			this.menuStrip1 = new MenuStrip();
			this.mnuTools = new ToolStripMenuItem();
			this.mnuTools_SaveSnapshot = new ToolStripMenuItem();
			this.mnu_ToolsRestoreSnapshot = new ToolStripMenuItem();
			this.renderingToolStripMenuItem = new ToolStripMenuItem();
			this.chkHighlightErrorCharacters = new ToolStripMenuItem();
			this.chkAlwaysUseReplacementFont = new ToolStripMenuItem();
			this.btnSelectReplacementFont = new ToolStripMenuItem();
			this.chkAntialias = new ToolStripMenuItem();
			this.mnuWindows = new ToolStripMenuItem();
			this.mnuWindow_Collection = new ToolStripMenuItem();
			this.mnuWindow_DetailedProperties = new ToolStripMenuItem();
			this.mnuWindows_Log = new ToolStripMenuItem();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.mnuFloatWindows = new ToolStripMenuItem();
			this.helpToolStripMenuItem = new ToolStripMenuItem();
			this.mnuCheckForUpdates = new ToolStripMenuItem();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this.mnuEmailLogFile = new ToolStripMenuItem();
			this.mnuShowDetailedLog = new ToolStripMenuItem();
			this.toolStripSeparator3 = new ToolStripSeparator();
			this.mnuAbout = new ToolStripMenuItem();
			this.mnuShowChangelog = new ToolStripMenuItem();
			this.mnuShowToDo = new ToolStripMenuItem();
			this.status = new StatusStrip();
			this.prgStatus = new ToolStripProgressBar();
			this.lblStatus = new ToolStripStatusLabel();
			this.lblSelected = new ToolStripStatusLabel();
			this.lblVersion = new ToolStripStatusLabel();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.status.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainDockPanel
			// 
			this.MainDockPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.MainDockPanel.Dock = DockStyle.Fill;
			this.MainDockPanel.DockBottomPortion = 100D;
			this.MainDockPanel.DocumentStyle = DocumentStyle.DockingWindow;
			this.MainDockPanel.Location = new Point(0, 0);
			this.MainDockPanel.Name = "MainDockPanel";
			this.MainDockPanel.ShowDocumentIcon = true;
			this.MainDockPanel.Size = new Size(684, 587);
			this.MainDockPanel.TabIndex = 0;
			this.MainDockPanel.ContentAdded += new EventHandler<DockContentEventArgs>(this.dockPanel1_ContentAdded);
			this.MainDockPanel.ContentRemoved += new EventHandler<DockContentEventArgs>(this.dockPanel1_ContentRemoved);
			// 
			// toolStripContainer1
			// 
			this.toolStripContainer1.ContentPanel.AutoScroll = true;
			this.toolStripContainer1.ContentPanel.Controls.Add(this.MainDockPanel);
			this.toolStripContainer1.ContentPanel.Size = new Size(684, 587);
			this.toolStripContainer1.Dock = DockStyle.Fill;
			this.toolStripContainer1.Location = new Point(0, 0);
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.toolStripContainer1.Size = new Size(684, 611);
			this.toolStripContainer1.TabIndex = 2;
			this.toolStripContainer1.Text = "toolStripContainer1";
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.menuStrip1);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Dock = DockStyle.None;
			this.menuStrip1.Items.AddRange(new ToolStripItem[] {
				this.mnuTools,
				this.renderingToolStripMenuItem,
				this.mnuWindows,
				this.helpToolStripMenuItem});
			this.menuStrip1.Location = new Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new Size(684, 24);
			this.menuStrip1.TabIndex = 0;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// mnuTools
			// 
			this.mnuTools.DropDownItems.AddRange(new ToolStripItem[] {
				this.mnuTools_SaveSnapshot,
				this.mnu_ToolsRestoreSnapshot});
			this.mnuTools.Name = "mnuTools";
			this.mnuTools.Size = new Size(47, 20);
			this.mnuTools.Text = "Tools";
			// 
			// mnuTools_SaveSnapshot
			// 
			this.mnuTools_SaveSnapshot.Name = "mnuTools_SaveSnapshot";
			this.mnuTools_SaveSnapshot.Size = new Size(204, 22);
			this.mnuTools_SaveSnapshot.Text = "Save system snapshot";
			this.mnuTools_SaveSnapshot.Click += new EventHandler(this.mnuTools_SaveSnapshot_Click);
			// 
			// mnu_ToolsRestoreSnapshot
			// 
			this.mnu_ToolsRestoreSnapshot.Name = "mnu_ToolsRestoreSnapshot";
			this.mnu_ToolsRestoreSnapshot.Size = new Size(204, 22);
			this.mnu_ToolsRestoreSnapshot.Text = "Restore system snapshot";
			this.mnu_ToolsRestoreSnapshot.Click += new EventHandler(this.mnu_ToolsRestoreSnapshot_Click);
			// 
			// renderingToolStripMenuItem
			// 
			this.renderingToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.chkHighlightErrorCharacters,
				this.chkAlwaysUseReplacementFont,
				this.btnSelectReplacementFont,
				this.chkAntialias});
			this.renderingToolStripMenuItem.Name = "renderingToolStripMenuItem";
			this.renderingToolStripMenuItem.Size = new Size(73, 20);
			this.renderingToolStripMenuItem.Text = "Rendering";
			// 
			// chkHighlightErrorCharacters
			// 
			this.chkHighlightErrorCharacters.Checked = true;
			this.chkHighlightErrorCharacters.CheckOnClick = true;
			this.chkHighlightErrorCharacters.CheckState = CheckState.Checked;
			this.chkHighlightErrorCharacters.Name = "chkHighlightErrorCharacters";
			this.chkHighlightErrorCharacters.Size = new Size(298, 22);
			this.chkHighlightErrorCharacters.Text = "Highlight error characters";
			this.chkHighlightErrorCharacters.CheckedChanged += new EventHandler(this.chkHighlightErrorCharacters_CheckedChanged);
			// 
			// chkAlwaysUseReplacementFont
			// 
			this.chkAlwaysUseReplacementFont.CheckOnClick = true;
			this.chkAlwaysUseReplacementFont.Name = "chkAlwaysUseReplacementFont";
			this.chkAlwaysUseReplacementFont.Size = new Size(298, 22);
			this.chkAlwaysUseReplacementFont.Text = "Use replacement font instead of null glyph";
			this.chkAlwaysUseReplacementFont.CheckedChanged += new EventHandler(this.chkAlwaysUseReplacementFont_CheckedChanged);
			// 
			// btnSelectReplacementFont
			// 
			this.btnSelectReplacementFont.Name = "btnSelectReplacementFont";
			this.btnSelectReplacementFont.Size = new Size(298, 22);
			this.btnSelectReplacementFont.Text = "Select replacement font...";
			this.btnSelectReplacementFont.Click += new EventHandler(this.btnSelectReplacementFont_Click);
			// 
			// chkAntialias
			// 
			this.chkAntialias.CheckOnClick = true;
			this.chkAntialias.Name = "chkAntialias";
			this.chkAntialias.Size = new Size(298, 22);
			this.chkAntialias.Text = "Antialias";
			this.chkAntialias.CheckedChanged += new EventHandler(this.chkAntialias_CheckedChanged);
			// 
			// mnuWindows
			// 
			this.mnuWindows.DropDownItems.AddRange(new ToolStripItem[] {
				this.mnuWindow_Collection,
				this.mnuWindow_DetailedProperties,
				this.mnuWindows_Log,
				this.toolStripSeparator1,
				this.mnuFloatWindows});
			this.mnuWindows.Name = "mnuWindows";
			this.mnuWindows.Size = new Size(68, 20);
			this.mnuWindows.Text = "Windows";
			// 
			// mnuWindow_Collection
			// 
			this.mnuWindow_Collection.CheckOnClick = true;
			this.mnuWindow_Collection.Name = "mnuWindow_Collection";
			this.mnuWindow_Collection.Size = new Size(198, 22);
			this.mnuWindow_Collection.Text = "FontBag";
			this.mnuWindow_Collection.CheckStateChanged += new EventHandler(this.mnuWindow_Collection_CheckStateChanged);
			// 
			// mnuWindow_DetailedProperties
			// 
			this.mnuWindow_DetailedProperties.CheckOnClick = true;
			this.mnuWindow_DetailedProperties.Name = "mnuWindow_DetailedProperties";
			this.mnuWindow_DetailedProperties.Size = new Size(198, 22);
			this.mnuWindow_DetailedProperties.Text = "Detailed font properties";
			this.mnuWindow_DetailedProperties.CheckStateChanged += new EventHandler(this.mnuWindow_DetailedProperties_CheckStateChanged);
			// 
			// mnuWindows_Log
			// 
			this.mnuWindows_Log.CheckOnClick = true;
			this.mnuWindows_Log.Name = "mnuWindows_Log";
			this.mnuWindows_Log.Size = new Size(198, 22);
			this.mnuWindows_Log.Text = "Log";
			this.mnuWindows_Log.CheckStateChanged += new EventHandler(this.mnuWindows_Log_CheckStateChanged);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new Size(195, 6);
			// 
			// mnuFloatWindows
			// 
			this.mnuFloatWindows.Name = "mnuFloatWindows";
			this.mnuFloatWindows.Size = new Size(198, 22);
			this.mnuFloatWindows.Text = "Float windows";
			this.mnuFloatWindows.Click += new EventHandler(this.mnuFloatWindows_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.mnuCheckForUpdates,
				this.toolStripSeparator2,
				this.mnuEmailLogFile,
				this.mnuShowDetailedLog,
				this.toolStripSeparator3,
				this.mnuAbout,
				this.mnuShowChangelog,
				this.mnuShowToDo});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new Size(44, 20);
			this.helpToolStripMenuItem.Text = "Help";
			// 
			// mnuCheckForUpdates
			// 
			this.mnuCheckForUpdates.Name = "mnuCheckForUpdates";
			this.mnuCheckForUpdates.Size = new Size(211, 22);
			this.mnuCheckForUpdates.Text = "Check for updates";
			this.mnuCheckForUpdates.Click += new EventHandler(this.mnuCheckForUpdates_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new Size(208, 6);
			// 
			// mnuEmailLogFile
			// 
			this.mnuEmailLogFile.Name = "mnuEmailLogFile";
			this.mnuEmailLogFile.Size = new Size(211, 22);
			this.mnuEmailLogFile.Text = "Email log file to developer";
			this.mnuEmailLogFile.Click += new EventHandler(this.mnuEmailLogFile_Click);
			// 
			// mnuShowDetailedLog
			// 
			this.mnuShowDetailedLog.Name = "mnuShowDetailedLog";
			this.mnuShowDetailedLog.Size = new Size(211, 22);
			this.mnuShowDetailedLog.Text = "View detailed log";
			this.mnuShowDetailedLog.Click += new EventHandler(this.mnuShowDetailedLog_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new Size(208, 6);
			// 
			// mnuAbout
			// 
			this.mnuAbout.Name = "mnuAbout";
			this.mnuAbout.Size = new Size(211, 22);
			this.mnuAbout.Text = "About";
			this.mnuAbout.Click += new EventHandler(this.mnuAbout_Click);
			// 
			// mnuShowChangelog
			// 
			this.mnuShowChangelog.Name = "mnuShowChangelog";
			this.mnuShowChangelog.Size = new Size(211, 22);
			this.mnuShowChangelog.Text = "Changelog";
			this.mnuShowChangelog.Click += new EventHandler(this.mnuShowChangelog_Click);
			// 
			// mnuShowToDo
			// 
			this.mnuShowToDo.Name = "mnuShowToDo";
			this.mnuShowToDo.Size = new Size(211, 22);
			this.mnuShowToDo.Text = "Development todo list";
			this.mnuShowToDo.Click += new EventHandler(this.mnuShowToDo_Click);
			// 
			// status
			// 
			this.status.AutoSize = false;
			this.status.GripStyle = ToolStripGripStyle.Visible;
			this.status.Items.AddRange(new ToolStripItem[] {
				this.prgStatus,
				this.lblStatus,
				this.lblSelected,
				this.lblVersion});
			this.status.Location = new Point(0, 589);
			this.status.Name = "status";
			this.status.Size = new Size(684, 22);
			this.status.TabIndex = 3;
			this.status.Text = "statusStrip1";
			// 
			// prgStatus
			// 
			this.prgStatus.Name = "prgStatus";
			this.prgStatus.Size = new Size(100, 16);
			this.prgStatus.Visible = false;
			// 
			// lblStatus
			// 
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new Size(305, 17);
			this.lblStatus.Spring = true;
			this.lblStatus.Text = "lblStatus";
			this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblSelected
			// 
			this.lblSelected.Name = "lblSelected";
			this.lblSelected.Size = new Size(305, 17);
			this.lblSelected.Spring = true;
			this.lblSelected.Text = "lblSelected";
			this.lblSelected.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblVersion
			// 
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new Size(58, 17);
			this.lblVersion.Text = "lblVersion";
			this.lblVersion.TextAlign = ContentAlignment.MiddleRight;
			// 
			// Shell
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(684, 611);
			this.Controls.Add(this.status);
			this.Controls.Add(this.toolStripContainer1);
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "Shell";
			this.Text = "Shell";
			this.FormClosing += new FormClosingEventHandler(this.Shell_FormClosing);
			this.Load += new EventHandler(this.Shell_Load);
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.status.ResumeLayout(false);
			this.status.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion Methods 
	}
}
