/*
 * Hosts a font list control in a dockable window and routes commands, mode changes, drag-and-drop
 * and close checks to it. The browsing mode is stored here and handed to the control on Load and
 * again on Shown. In FontBag mode, the control's most-recently-used list is loaded from settings
 * and written back on every change. Drag handlers follow whichever dock panel currently holds the
 * view.
 */
#region Using Directives

using ELLARIO.Utility;
using ELLARIO.Utility.EnumUtility;
using ELLARIO.Utility.WinForms;

using WeifenLuo.WinFormsUI.Docking;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace ELLARIO.Fonty
{
	public partial class FontListView : DockContent
	{
		public FontSampleCollection SelectedFaces { get { return fg.SelectedFaces; } }

		FontBrowsingModes _mode;
		MostRecentlyUsedListComboBox _mruFontBags;
		DockPanel _dockPanel;

		[DefaultValue(FontBrowsingModes.SystemFonts)]
		public FontBrowsingModes FontBrowsingMode
		{
			get { return _mode; }
			set
			{
				_mode = value;
				// The window title is the enum value's description, so it follows every mode
				// change.
				this.Text = EnumLib.GetDescription(_mode);
			}
		}

		public FontListView()
		{
			InitializeComponent();
			// Runs after InitializeComponent because the control must exist first.
			fg.Initialize();
		}

		public void OpenFontBag(string filename)
		{
			fg.OpenFontBag(filename);
		}

		public void LoadFontsAsync(FontBrowsingModes mode)
		{
			try
			{
				// Detaching first means repeated calls leave at most one handler subscribed on the
				// list.
				if (_mruFontBags != null)
					_mruFontBags.ItemsChanged -= new EventHandler(_mru_ItemsChanged);
				fg.FontBrowsingMode = _mode;
				
				switch (mode)
				{
					case FontBrowsingModes.SystemFonts:
						fg.SelectSystemFontFolder(true);
						break;

					case FontBrowsingModes.Folder:
					case FontBrowsingModes.FolderAndSubfolders:
						break;

					case FontBrowsingModes.FontBag:
						this.Cursor = Cursors.WaitCursor;
						Properties.Settings settings = Properties.Settings.Default;
						// The window takes the control's own list instance, so the handler below
						// observes the same object the control edits.
						_mruFontBags = fg.mruFontBags;
						_mruFontBags.Deserialize(settings.MostRecentlyUsedFontBags);
						_mruFontBags.ItemsChanged += new EventHandler(_mru_ItemsChanged);

						this.Cursor = Cursors.Default;
						break;
				}
			}
			catch (Exception e)
			{
				Dialog.ShowException("An error occurred while loading fonts", e);
			}
			finally
			{
				// Runs even if loading throws, so the wait cursor never stays set.
				this.Cursor = Cursors.Default;
			}
		}

		public void _mru_ItemsChanged(object sender, EventArgs e)
		{
			MostRecentlyUsedListComboBox mru = sender as MostRecentlyUsedListComboBox;
			Properties.Settings settings = Properties.Settings.Default;
			// Each change is saved immediately, so the list survives a crash.
			settings.MostRecentlyUsedFontBags = mru.Serialize();
			settings.Save();
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			fg.FontBrowsingMode = _mode;
		}

		public void AddSample(FontSample sample)
		{
			fg.AddSample(sample);
		}

		void FontListView_DockStateChanged(object sender, EventArgs e)
		{
		}

		protected override void OnDockStateChanged(EventArgs e)
		{
			base.OnDockStateChanged(e);
			// Only floating counts as undocked; every other dock state keeps the current size.
			bool isDocked = DockState != DockState.Float;

			if (!isDocked)
			{
				((Form)Pane.FloatWindow).Size = new Size(MinimumSize.Width + 10, 
					MinimumSize.Height + 10);
			}
		}

		// make the the drop is possible everywhere on the dockpanel, otherwise we run into strange
		// mouse cursors when dragging over regions on the dockpanel that don't contain items that
		// can accept the drop.
		// Example is trying to drop outside any content, like somewhere on a dockpanel tabbar.

		void FontListView_ParentChanged(object sender, EventArgs e)
		{
			// Handlers move only when the panel actually changes, so the same panel is never
			// subscribed twice.
			if (DockPanel != null && DockPanel != _dockPanel)
			{
				if (_dockPanel != null)
				{
					_dockPanel.DragDrop -= new DragEventHandler(DockPanel_DragDrop);
					_dockPanel.DragOver -= new DragEventHandler(DockPanel_DragOver);
				}
				DockPanel.DragDrop += new DragEventHandler(DockPanel_DragDrop);
				DockPanel.DragOver += new DragEventHandler(DockPanel_DragOver);
				_dockPanel = DockPanel;
			}
		}

		void DockPanel_DragOver(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Move;
		}

		void DockPanel_DragDrop(object sender, DragEventArgs e)
		{
			// The dock panel is passed on as the drop source, while a drop on the tab passes this
			// view instead.
			fg.DoDrop(sender, e);
		}

		void FontListView_DragOverTab(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Move;
		}

		// event for dropping onto tab
		void FontListView_DragDropTab(object sender, DragEventArgs e)
		{
			fg.DoDrop(this, e);
		}

		private void FontListView_VisibleChanged(object sender, EventArgs e)
		{

		}

		private void FontListView_Load(object sender, EventArgs e)
		{
			// Mono raises Shown only for top-level windows, not for docked ones, so the mode is
			// handed on here too (the second time does nothing).
			fg.FontBrowsingMode = _mode;
			// FontBag mode shows the collection toolstrip and hides the browser toolstrip, filters
			// and page links; every other mode does the opposite.
			switch (_mode)
			{
				case FontBrowsingModes.SystemFonts:
					fg.BrowserToolstripVisible = true;
					fg.CollectionToolstripVisible = false;
					fg.FiltersVisible = true;
					fg.PageLinksVisible = true;
					break;
				case FontBrowsingModes.Folder:
				case FontBrowsingModes.FolderAndSubfolders:
					fg.BrowserToolstripVisible = true;
					fg.CollectionToolstripVisible = false;
					fg.FiltersVisible = true;
					fg.PageLinksVisible = true;
					break;
				case FontBrowsingModes.FontBag:
					fg.BrowserToolstripVisible = false;
					fg.CollectionToolstripVisible = true;
					fg.FiltersVisible = false;
					fg.PageLinksVisible = false;
					break;
			}
		}

		public void SafeClose(FormClosingEventArgs e)
		{
			if (fg.Dirty)
			{
				switch (Dialog.ShowQuestionModal("Do you want to close?", 
					"The FontBag has unsaved changes.\n",
					new String[] { "Save changes", "Discard changes", "Cancel closing" }))
				{
					// A result of -1 or the third button ("Cancel closing") keeps the view open.
					case -1:
					case 3:
						e.Cancel = true;
						break;
					case 1:
						// Save
						fg.Save();
						break;

					case 2:
						// Don't save
						break;
				}
			}

			// If nothing is unsaved, this method leaves e.Cancel as it was when the view was asked
			// to close.
			if (!e.Cancel)
			{
				Program.Shell.SetSelectionStatus("");
			}
		}

		private void FontListView_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is set, so a key pressed anywhere in the window stops loading.
			fg.AbortLoadingFonts();
		}
	}
}
