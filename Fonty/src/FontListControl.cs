/*
 * Lists font faces in a data grid bound, through bndSamples, to one FontSampleCollection. The
 * faces come from the system fonts folder, a chosen folder with or without its subfolders, or a
 * FontBag file. Folder loads run on a BackgroundWorker: DoWork opens each font file with
 * SharpFont, builds samples, and posts each one to the UI thread, where AddSampleInternal adds it
 * and starts background rendering; RunWorkerCompleted then sorts, recounts the filters and
 * rebuilds the page links. Back/forward history (_nav and two context menus) and the
 * sibling-folder menus all work from _currentFolder and are saved in Settings. Setup runs in this
 * order: the constructor, then EndInit (whose FontBrowsingMode assignment creates _samples), then
 * OnShown on first visibility, then LoadFontsAsync.
 */
using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;

using SharpFont;

using ELLARIO.Utility.WinForms;
using ELLARIO.Utility.WinForms.Extensions;
using ELLARIO.Utility.IOUtility;
using ELLARIO.Utility.Extensions;

using WeifenLuo.WinFormsUI.Docking;

using Cyotek.Windows.Forms;
using Cyotek.Windows.Forms.ToolStripControllerHosts;

using ELLARIO.Resources;

using ELLARIO.Fonty.Controls;

namespace ELLARIO.Fonty
{
    public partial class FontListControl : UserControl, ISupportInitialize
    {
        /// <summary>
        /// Backing values for the four visibility properties. The setters apply them at once where
        /// they can, and OnShown applies them again when the control first becomes visible.
        /// </summary>
        private bool _collectionToolstripVisible;
        private bool _browserToolstripVisible;
        private bool _filtersVisible;
        private bool _pageLinksVisible;
        /// <summary>
        /// In dgvFonts_CellMouseMove, the cursor must be within this many pixels of the grid's top
        /// edge to reveal the click-drag tool strip.
        /// </summary>
        private const int AUTO_HIDE_TOOLBAR_SENSITIVITY = 2;

        [System.ComponentModel.DefaultValue(FontBrowsingModes.SystemFonts)]
        public FontBrowsingModes FontBrowsingMode
        {
            // The enum is read straight from the combo index, so the combo's items must stay in
            // enum order: System fonts, Folder, Folder and subfolders, FontBag. With no item
            // selected, the getter yields (FontBrowsingModes)-1.
            get { return (FontBrowsingModes)cboSourceType.SelectedIndex; }
            // An unchanged mode is ignored. Otherwise the collection is made to exist before
            // OnFontBrowsingModeChanged selects the combo index and, once the control has been
            // shown, reconfigures the controls for the new source.
            set { if (cboSourceType.SelectedIndex == (int)value) return; GuardSamples(); OnFontBrowsingModeChanged(value); }

        }
        [System.ComponentModel.DefaultValue(false)]
        public bool CollectionToolstripVisible
        {
            get { return _collectionToolstripVisible; }
            // The value is stored even when the strip does not exist yet, so OnShown can still
            // apply it.
            set { _collectionToolstripVisible = value; if (tsCollection == null) return; tsCollection.Visible = value; }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool BrowserToolstripVisible
        {
            get { return _browserToolstripVisible; }
            set { _browserToolstripVisible = value; if (tsBrowser == null) return; tsBrowser.Visible = value; }
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool FiltersVisible
        {
            get { return _filtersVisible; }
            // ShowFilterPanel collapses or restores the top split pane that holds the tab control.
            set { _filtersVisible = value; ShowFilterPanel(value); }
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool PageLinksVisible
        {
            get { return _pageLinksVisible; }
            // ShowPageLinks only records the flag again once the grid and page buttons exist; no
            // control is changed.
            set { _pageLinksVisible = value; ShowPageLinks(value); }
        }

        /// <summary>
        /// The one sample list behind bndSamples and the grid, created lazily by GuardSamples. Its
        /// Filter decides which samples count and show, while All yields the unfiltered set for
        /// totals and saving.
        /// </summary>
        private FontSampleCollection _samples;
        /// <summary>
        /// Folder history, read from Settings in ReloadNavigationButtons. ctxNavBack and
        /// ctxNavForward mirror its back and forward lists, with the nearest folder at index 0.
        /// </summary>
        private NavigationList _nav;
        /// <summary>
        /// False while a folder load runs, so udSize_ValueChanged ignores size changes.
        /// LoadFontsAsync, the worker's completion and OpenFontBag set it back to true.
        /// </summary>
        private bool _started = false;
        /// <summary>
        /// Set once by OnShown. Until then, a mode change only selects the combo index.
        /// </summary>
        private bool _shown = false;
        /// <summary>
        /// Starts with an empty handler, so raising the event never needs a null check.
        /// </summary>
        public event EventHandler FontsLoaded = (object o, EventArgs e) => { };
        const int FONT_COUNT_LIMIT = -1;
        /// <summary>
        /// Set by AbortLoadingFonts and polled by the worker before each file, each sample and each
        /// installed font. DoWork clears it when it starts, and completion clears it again.
        /// </summary>
        bool _abortingLoadFonts = false;
        /// <summary>
        /// Created on the first load of an existing folder and reused afterwards. LoadFonts returns
        /// at once while it is busy.
        /// </summary>
        BackgroundWorker _bgwLoadFonts;

        [System.ComponentModel.Browsable(false)]
        public FontSample SelectedFont { get { return dgvFonts.SelectedCells[0].OwningRow.DataBoundItem as FontSample; } }

        [System.ComponentModel.Browsable(false)]
        public FontSampleCollection SelectedFaces { get { return GetSelectedFontSamples(); } }
        /// <summary>
        /// Given to each new sample without render errors in AddSampleInternal; samples with errors
        /// get SampleErrorForeColor instead.
        /// </summary>
        public Color SampleForeColor { get; set; }
        public Color SampleBackColor
        {
            // The grid's default cell background doubles as the sample background, so the getter
            // reads it back from there.
            get { return dgvFonts.DefaultCellStyle.BackColor; }
            // Transparent is stored in the grid as White. If setting the button's Color raises
            // ColorChanged, that handler calls this setter again with the same value, and the
            // inequality check stops the cycle there.
            set { dgvFonts.DefaultCellStyle.BackColor = value == Color.Transparent ? Color.White : value; if (btnSampleBackColor.Color != value) btnSampleBackColor.Color = value; }
        }
        public Color SampleErrorForeColor { get; set; }
        public Color CharErrorBackColor { get; set; }

        /// <summary>
        /// The application's default settings instance; every Settings.Save here writes all of it.
        /// </summary>
        internal ELLARIO.Fonty.Properties.Settings Settings { get { return ELLARIO.Fonty.Properties.Settings.Default; } }
        /// <summary>
        /// This may be null, which is why LoadFonts, GetFontCountMessage and the selection handler
        /// check it.
        /// </summary>
        private static Shell Shell { get { return Program.Shell; } }

        /// <summary>
        /// Only a FontBag can have unsaved changes. In the folder and system modes, the
        /// collection's dirty flag is ignored.
        /// </summary>
        public bool Dirty { get { if (FontBrowsingMode != FontBrowsingModes.FontBag || _samples == null) return false; return _samples.Dirty; } }


        /// <summary>
        /// SetGridStyle clears this so that the next Paint runs AdjustAutoColumnWidth exactly once.
        /// </summary>
        private bool _firstPaintDone = false;
        /// <summary>
        /// Index of the highlighted page link, set by UpdatePagingButtons. The previous and next
        /// page buttons step from it.
        /// </summary>
        private int _currentPageIndex = 0;
        /// <summary>
        /// The folder chosen the last time a folder mode was entered. It is the last fallback when
        /// there is no current folder and no recent folders.
        /// </summary>
        private string _selectedFolder;
        /// <summary>
        /// The folder whose fonts are listed. GetFolder compares against it to skip reloads,
        /// EnumerateFolders takes its siblings, and file drops copy or move into it.
        /// </summary>
        private string _currentFolder = null;
        /// <summary>
        /// Each flag records that the right button went down on that button, so its history or
        /// sibling menu opens only when the release happens on the same button.
        /// </summary>
        private bool _btnBackRightMouseDown = false;
        private bool _btnForwardRightMouseDown = false;
        private bool _btnPrevRightMouseDown = false;
        private bool _btnNextRightMouseDown = false;
        /// <summary>
        /// Parent of _currentFolder, set by EnumerateFolders.
        /// </summary>
        private string _currentParent;
        /// <summary>
        /// The seven filter toggles. SetFilterTags copies each one's text into its Tag, so counts
        /// can be appended to the text without piling up.
        /// </summary>
        private List<CheckBox> FilterButtons;
        /// <summary>
        /// Per-button counts: the totals are taken over all samples, and the current counts over
        /// the samples the filter lets through.
        /// </summary>
        private Dictionary<CheckBox, int> _filterTotalCounts;
        private Dictionary<CheckBox, int> _filterCurrentCounts;
        /// <summary>
        /// The flag set UpdateFilters builds from the checkboxes; the rows themselves are filtered
        /// by predicates.
        /// </summary>
        private Filters _filter;
        /// <summary>
        /// Debounce timer for re-rendering samples after text, size or casing changes. It is
        /// created on first use.
        /// </summary>
        private Timer _tmrReload = null;
        /// <summary>
        /// Hit-test result from the last mouse-down. A row index of -1 means the column header,
        /// which the double-click handler uses to auto-size that column.
        /// </summary>
        private int _clickedRowIndex;
        private int _clickedColIndex;
        /// <summary>
        /// Drop-target row during an internal drag. -99 means no marker is drawn, because
        /// CellPainting ignores values below -1. DoDrop sets it to -1 while handling a drop.
        /// </summary>
        private int _mouseOverRowIndex = -99;
        /// <summary>
        /// Split-pane height and minimum size saved by ShowFilterPanel, so a hidden filter panel
        /// can be restored.
        /// </summary>
        private int _originalPanel1Height;
        private int _minPanelHeight;
        /// <summary>
        /// The bag last opened or saved. AddSampleInternal appends each new sample to it, and Save
        /// rebuilds its font list from the samples.
        /// </summary>
        private FontBag _lastFontBag;
        private string _lastSaved;
        /// <summary>
        /// Visible and total row heights from the last page-link build. AddPagingLinks returns
        /// early while both stay the same.
        /// </summary>
        private int _pagingPrevVisibleHeight = 0;
        private int _pagingPrevTotalHeight = 0;
        /// <summary>
        /// Resize debounce timer. Each resize restarts it, so the page links are rebuilt 500 ms
        /// after the last one.
        /// </summary>
        private Timer _tmrAfterResize = new Timer();
        /// <summary>
        /// Recent FontBag files, shown in btnOpen's drop-down. Choosing one opens it through
        /// MRU_ItemClicked.
        /// </summary>
        public MostRecentlyUsedListComboBox mruFontBags { get; set; }

        /// <summary>
        /// Hides the click-drag tool strip once the cursor has left it; created on first use.
        /// </summary>
        private Timer tmrToolStripHide = null;

        public FontListControl()
        {
            // Every control used below is created here, so this call has to come first.
            InitializeComponent();
            // Mono mend: a SplitContainer keeps the SplitterDistance it worked out while it was too
            // small (a pane not yet laid out), with the font grid above its top edge; the collapsed
            // filter panel takes the Hide button's height again when the size changes.
            splitContainer1.SizeChanged += (sender, e) => { if (btnHide.Tag is bool shown && !shown) splitContainer1.SplitterDistance = btnHide.Height; };

            // The status strip stays hidden; status text goes through Shell instead.
            lblStatus.Text = "";
            statusStrip1.Visible = false;

            btnRefresh.Image = ELLARIO.Resources.Icons.Icons16.Refresh;
            btnBack.Image = ELLARIO.Resources.Icons.Icons16.SimpleArrowLeft;
            btnForward.Image = ELLARIO.Resources.Icons.Icons16.SimpleArrowRight;
            // A blank image stands for the unchecked state, and btnIncludeSubfolders_Click swaps
            // in a checkmark when it is checked.
            btnIncludeSubfolders.Image = RenderStatusImages.Blank;

            SetToolbarButtonImage(btnClear, ELLARIO.Resources.Icons.Icons16.Clear);
            SetToolbarButtonImage(btnOpen, ELLARIO.Resources.Icons.Icons16.Open);
            SetToolbarButtonImage(btnSave, ELLARIO.Resources.Icons.Icons16.Save);
            btnSaveAs.Image = ELLARIO.Resources.Icons.Icons16.Save;

            dgvFonts.AutoGenerateColumns = false;
            btnSave.Enabled = false;
            // Checking Smart raises CheckStateChanged, which routes through UpdateClickDragMode
            // and sets the grid's ClickDragMode to Smart.
            btnClickDrag_Smart.Checked = true;

            mruFontBags = new MostRecentlyUsedListComboBox(10, btnOpen.DropDown);
            mruFontBags.ItemClicked += new EventHandler(MRU_ItemClicked);
            // The recent bags are restored from their serialized form in Settings.
            mruFontBags.Deserialize(Settings.MostRecentlyUsedFontBags);

            // This must run before UpdateFilters first writes counts into the checkbox texts,
            // because those texts are built from the Tags.
            SetFilterTags();

            // Recent folders are restored into the folder box. ItemsChanged then writes any change
            // back to Settings.
            cboFontFolder.Deserialize(Settings.MostRecentlyUsedFolders);
            cboFontFolder.ItemClicked += new EventHandler(cboFontFolder_ItemClicked);
            cboFontFolder.ItemsChanged += new EventHandler(cboFontFolder_ItemsChanged);

            _mouseOverRowIndex = -99;
            // Wheel events reaching the control itself resize the samples with Ctrl or Alt, and
            // scroll sideways with Shift.
            this.MouseWheel += new MouseEventHandler(FontListControl_MouseWheel);
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// True until EndInit finishes, so the handlers for size, color and subfolder changes do
        /// not reload fonts during setup.
        /// </summary>
        private bool _initializing = true;
        /// <summary>
        /// Rebuilds both history menus from Settings. Folders that no longer exist are dropped from
        /// the history and the menus, and if the saved current folder is gone, the nearest existing
        /// neighbour becomes current.
        /// </summary>
        private void ReloadNavigationButtons()
        {
            ctxNavBack.Items.Clear();
            ctxNavForward.Items.Clear();

            if (Settings.NavigationHistory.HasData())
            {
                _nav = NavigationList.Deserialize(Settings.NavigationHistory);

                int i = 0;
                // The index advances only when an entry is kept, because RemoveAt shifts the later
                // entries down.
                while (i < _nav.BackItems.Count)
                {
                    string itemText = _nav.BackItems[i];
                    if (!Directory.Exists(itemText))
                    {
                        _nav.BackItems.RemoveAt(i);
                    }
                    else
                    {
                        ToolStripMenuItem item = new ToolStripMenuItem(itemText, null, nav_Click);
                        ctxNavBack.Items.Add(item);
                        ++i;
                    }
                }

                i = 0;
                while (i < _nav.ForwardItems.Count)
                {
                    string itemText = _nav.ForwardItems[i];
                    if (!Directory.Exists(itemText))
                    {
                        _nav.ForwardItems.RemoveAt(i);
                    }
                    else
                    {
                        ToolStripMenuItem item = new ToolStripMenuItem(itemText, null, nav_Click);
                        ctxNavForward.Items.Add(item);
                        ++i;
                    }
                }

                // A current folder that no longer exists is replaced by the nearest back entry, or
                // else by the nearest forward one, or the history is left with no current folder.
                if (_nav.CurrentItem.HasData())
                {
                    if (!Directory.Exists(_nav.CurrentItem))
                    {
                        if (_nav.BackItems.Count > 0)
                        {
                            // After one step back, the first forward entry and the first back menu
                            // item are removed, so neither menu lists the missing folder or the
                            // folder that has just become current.
                            _nav.GoBack(1);
                            _nav.ForwardItems.RemoveAt(0);
                            ctxNavBack.Items.RemoveAt(0);
                        }
                        else if (_nav.ForwardItems.Count > 0)
                        {
                            _nav.GoForward(1);
                            _nav.BackItems.RemoveAt(0);
                            ctxNavForward.Items.RemoveAt(0);
                        }
                        else
                        {
                            // A position of -1 leaves no current item, so the check below skips
                            // setting the folder box.
                            _nav.CurrentPosition = -1;
                        }
                    }
                }

                if (_nav.CurrentItem.HasData())
                {
                    _currentFolder = _nav.CurrentItem;
                    cboFontFolder.Text = _nav.CurrentItem;
                }
            }
            else
            {
                _nav = new NavigationList();
            }

            // The buttons follow the menus' item counts rather than _nav.
            btnBack.Enabled = ctxNavBack.Items.Count > 0;
            btnForward.Enabled = ctxNavForward.Items.Count > 0;
        }

        /// <summary>
        /// Gives a color button an empty custom-color set, a 10-column Office 2010 palette, its
        /// starting color and a usage hint appended to its tooltip.
        /// </summary>
        private void SetColorButton(ToolStripColorPickerSplitButton btn, Color selectedColor)
        {
            btn.Host.CustomColors = new ColorCollection();
            btn.Host.Columns = 10;
            btn.Host.Palette = Cyotek.Windows.Forms.ColorPalette.Office2010;
            btn.Color = selectedColor;
            btn.ToolTipText += " Click the main button to define a custom color or click the dropdown to select a predefined or custom color.";
        }

        void FontListControl_MouseWheel(object sender, MouseEventArgs e)
        {
            // With Ctrl or Alt held, each wheel notch changes the sample size by one step, within
            // the size box's range, instead of scrolling.
            if (Control.ModifierKeys.HasAnyFlag(Keys.Control, Keys.Alt))
            {
                // Each notch moves the size by one step. With Delta 120, a scroll delta of 120 and
                // Increment 1, the size goes from 24 to 25; with Delta -240 it goes to 22. The
                // result is clamped to the box's range of 1 to 200.
                udSize.Value = Math.Max(udSize.Minimum, Math.Min(udSize.Maximum, udSize.Value + udSize.Increment * e.Delta / SystemInformation.MouseWheelScrollDelta));
            }
            else if (Control.ModifierKeys.HasFlag(Keys.Shift))
            {
                // horizontal scrolling
                int position = dgvFonts.HorizontalScrollingOffset + e.Delta;
                // The offset moves by Delta pixels and is kept between 0 and the scroll bar's
                // maximum. For example, an offset of 50 with Delta -120 gives -70, which is
                // clamped to 0.
                dgvFonts.HorizontalScrollingOffset = Math.Max(0, Math.Min(dgvFonts.HorizontalScrollBar.Maximum, position));
            }
        }

        void cboFontFolder_ItemsChanged(object sender, EventArgs e)
        {
            // Recent folders are saved as soon as the list changes.
            Settings.MostRecentlyUsedFolders = cboFontFolder.Serialize();
            Settings.Save();
        }

        void cboFontFolder_ItemClicked(object sender, EventArgs e)
        {

            // GetFolder returns null for the folder already shown or for a folder that does not
            // exist.
            string folder = GetFolder(false);
            // When the box text equals the picked item, the folder is loaded as a new history
            // entry. Otherwise the history steps back by the item's position plus one.
            if (cboFontFolder.Text == (string)cboFontFolder.SelectedItem)
            {
                LoadFolder(folder, true);
            }
            else
            {
                _nav.GoBack(cboFontFolder.SelectedIndex + 1);
                LoadFolder(folder, false);
            }
        }

        private void MRU_ItemClicked(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            // The clicked recent-bag item carries the file path in its Tag.
            OpenFontBag((string)item.Tag);
        }

        /// <summary>
        /// Shows only the image on a tool strip item, without text.
        /// </summary>
        private void SetToolbarButtonImage(ToolStripItem button, Image image)
        {
            button.Image = image;
            button.DisplayStyle = ToolStripItemDisplayStyle.Image;
        }

        /// <summary>
        /// ISupportInitialize: the designer host calls BeginInit before it assigns properties and
        /// EndInit after.
        /// </summary>
        public void BeginInit()
        {
            SetPropertiesBeforeCreate();
        }

        public void EndInit()
        {
            SetPropertiesAfterCreate();
            // The FontBrowsingMode assignment in SetPropertiesAfterCreate goes through
            // GuardSamples and creates _samples, so it can be marked clean here. After that,
            // _initializing lets later changes reload fonts.
            _samples.ClearDirty();
            _initializing = false;
        }
        private void SetPropertiesBeforeCreate()
        {
        }

        private void SetPropertiesAfterCreate()
        {
            // Before the control is shown, this only selects the combo index. Setting the index in
            // code does not raise SelectionChangeCommitted.
            FontBrowsingMode = FontBrowsingModes.SystemFonts;

            CollectionToolstripVisible = false;
            BrowserToolstripVisible = false;
            FiltersVisible = true;
            PageLinksVisible = true;

            SampleForeColor = Settings.SampleForeColor;
            // Setting the background also moves the matching color button to the saved color.
            SampleBackColor = Settings.SampleBackColor;
            SampleErrorForeColor = Settings.SampleErrorForeColor;
            CharErrorBackColor = Settings.CharErrorBackColor;

            // SetColorButton assigns each color again. Any ColorChanged this raises finds
            // _initializing still true, so nothing reloads.
            SetColorButton(btnSampleForeColor, SampleForeColor);
            SetColorButton(btnSampleBackColor, SampleBackColor);
            SetColorButton(btnSampleErrorForeColor, SampleErrorForeColor);
            SetColorButton(btnCharErrorBackColor, CharErrorBackColor);

            txtSampleText.Text = Settings.SampleText;

            // Each special sample string is a name and text pair: the name is displayed, and the
            // text becomes the sample.
            foreach (KeyValuePair<string, string> item in new SpecialSampleStrings())
            {
                cboSpecialSampleStrings.Items.Add(item);
            }

            cboSpecialSampleStrings.DisplayMember = "Key";
            cboSpecialSampleStrings.ValueMember = "Value";

            // The case combo is filled from the Casing enum and preselects the saved value. Other
            // code casts SelectedIndex to Casing, so the items have to stay in enum order.
            ELLARIO.Utility.WinForms.EnumUtility.EnumLib.FillListControl(typeof(Casing), cboSampleCase, Settings.SampleCasing);

            ReloadNavigationButtons();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Runs OnShown once, on the first change to visible that does not happen during
            // disposal.
            if (!_shown && Visible && !Disposing)
                OnShown();
        }

        protected void OnShown()
        {
            // Show() without Application.DoEvents() doesn't immediately display the control.
            // This hangs on the progress bar for a couple seconds, which is bad user
            // feedback

            Application.DoEvents();

            // The stored visibility settings are applied now that the control is on screen.
            tsBrowser.Visible = BrowserToolstripVisible;
            tsCollection.Visible = CollectionToolstripVisible;

            ShowFilterPanel(FiltersVisible);
            ShowPageLinks(PageLinksVisible);

            _shown = true;
        }

        public void LoadFontsAsync()
        {
            // The combo is brought in line with the mode property before loading.
            cboSourceType.SelectedIndex = (int)FontBrowsingMode;
            if (FontBrowsingMode == FontBrowsingModes.SystemFonts)
            {
                // The system mode loads the fonts folder at once and locks the folder box, since
                // that folder cannot be changed there.
                SelectSystemFontFolder(true);
                cboFontFolder.Enabled = false;
            }

            if (cboFontFolder != null && !cboFontFolder.IsDisposed)
            {
                cboFontFolder.SelectionLength = 0;
                cboFontFolder.Select();
            }

            // Marks the control started, so later size changes reload.
            _started = true;
        }

        private void OnFontsLoaded()
        {
            FontsLoaded(this, EventArgs.Empty);
            GetSelectedFontSamples();
        }

        private void dgvFonts_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridViewColumn column = dgvFonts.Columns[e.ColumnIndex];
            // The column header's current sort glyph decides the sort direction.
            SortOrder currentSortGlyph = column.HeaderCell.SortGlyphDirection;
            // The grid's automatic sort has already turned the glyph to the new direction, which is
            // applied here; a column with no glyph sorts descending.
            if (currentSortGlyph == SortOrder.None) currentSortGlyph = SortOrder.Descending;

            string sortDirection = "";
            if (currentSortGlyph == SortOrder.Ascending)
            {
                sortDirection = "ASC";
            }
            else
            {
                sortDirection = "DESC";
            }

            // The sort key is the column's bound property. For example, a descending click on
            // Family Name gives the sort "Name DESC".
            string sortCriteria = dgvFonts.Columns[e.ColumnIndex].DataPropertyName;
            bndSamples.Sort = "{0} {1}".T(sortCriteria, sortDirection);

            // Row order has changed, so the page links are asked for again.
            AddPagingLinks();
        }

        /// <summary>
        /// Creates the collection on first use, binds it through bndSamples to the grid and
        /// initializes paging, filter counts and grid style. Later calls do nothing.
        /// </summary>
        private void GuardSamples()
        {
            if (_samples == null)
            {
                _samples = new FontSampleCollection();
                _samples.DirtyChanged += _samples_DirtyChanged;
                bndSamples.DataSource = _samples;
                dgvFonts.DataSource = bndSamples;
                AddPagingLinks();
                ShowPage(0);
                GetFilterCountTotals();
                UpdateFilters();
                SetGridStyle();
            }
        }

        void _samples_DirtyChanged(object sender, EventArgs e)
        {
            // The Save button follows the collection's dirty flag.
            if (_samples.Dirty)
                btnSave.Enabled = true;
            else
                btnSave.Enabled = false;
        }

        private void LoadFonts()
        {
            // Combo index 2 is "Folder and subfolders". The pattern ".*" and the folder box text
            // are passed on as the file filter and the folder.
            bool includeSubDirs = cboSourceType.SelectedIndex == 2;
            string folder = cboFontFolder.Text;
            LoadFonts(folder, ".*", includeSubDirs);
        }

        /// <summary>
        /// Immutable bundle passed to the worker as its argument and handed back as its result, so
        /// the completion handler knows the mode and can stop the stopwatch.
        /// </summary>
        private class FontLoaderSettings
        {
            public string Folder { get; private set; }
            public bool IncludeSubDirectories { get; private set; }
            public string FilenameRegexPattern { get; private set; }
            public Stopwatch Stopwatch { get; private set; }
            public FontBrowsingModes Mode { get; private set; }

            public FontLoaderSettings(FontBrowsingModes mode, string folder, bool includeSubDirs, string filenameRegexPattern, Stopwatch stopwatch)
            {
                Mode = mode;
                Folder = folder;
                IncludeSubDirectories = includeSubDirs;
                FilenameRegexPattern = filenameRegexPattern;
                Stopwatch = stopwatch;
            }
        }

        private class FontLoaderProgress
        {
            public FontSample Sample { get; private set; }
            public int Count { get; private set; }

            public FontLoaderProgress(int count, FontSample sample)
            {
                Count = count;
                Sample = sample;
            }
        }

        private void LoadFonts(string folder, string filenameRegexPattern, bool includeSubDirs)
        {
            // Nothing loads without the shell, because progress and messages go through it.
            if (Shell == null) return;
            // A load already running (a mode change and its button both ask for one) is not
            // started twice: the worker would throw.
            if (_bgwLoadFonts != null && _bgwLoadFonts.IsBusy) return;

            // Size changes are ignored until the load completes.
            _started = false;

            // The top pane is disabled with a wait cursor until RunWorkerCompleted turns it back
            // on.
            splitContainer1.Panel1.Cursor = Cursors.WaitCursor;
            splitContainer1.Panel1.Enabled = false;

            Shell.Wait("Loading fonts");

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            GuardSamples();

            pnlPageLinks.Controls.Clear();
            // Clearing the binding source empties the list behind it before new rows arrive.
            bndSamples.Clear();

            dgvFonts.Refresh();
            // While rows arrive, the grid sizes columns from all cells. Each column is set to
            // NotSet, so it follows that grid-wide mode, with a minimum width of 2.
            dgvFonts.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;

            if (dgvFonts.Columns.Count > 0)
            {
                DataGridViewColumn column = dgvFonts.Columns[0];
                column.MinimumWidth = 2;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            }

            foreach (DataGridViewColumn column in dgvFonts.Columns)
            {
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                column.MinimumWidth = 2;
            }

            // The worker starts only for an existing folder.
            if (Directory.Exists(folder))
            {
                if (_bgwLoadFonts == null)
                {
                    _bgwLoadFonts = new BackgroundWorker();
                    _bgwLoadFonts.DoWork += _bgwLoadFonts_DoWork;
                    _bgwLoadFonts.RunWorkerCompleted += _bgwLoadFonts_RunWorkerCompleted;
                    _bgwLoadFonts.WorkerSupportsCancellation = true;
                }

                // The mode is read from the combo now and travels with the settings, so the worker
                // does not depend on later changes to it.
                FontLoaderSettings settings = new FontLoaderSettings((FontBrowsingModes)cboSourceType.SelectedIndex, folder, includeSubDirs, filenameRegexPattern, stopwatch);

                _bgwLoadFonts.RunWorkerAsync(settings);
            }
        }


        /// <summary>
        /// Runs on the worker thread. Rows are added through InvokeIfNeeded so the bound collection is
        /// changed on the UI thread.
        /// </summary>
        void _bgwLoadFonts_DoWork(object sender, DoWorkEventArgs e)
        {
            FontLoaderSettings settings = e.Argument as FontLoaderSettings;

            int count = 0;
            // Size and sample text are read once for the whole run, and an empty text is passed on
            // as null.
            int size = (int)udSize.Value;
            // The shared fallback renderer is given the run's point size.
            FallbackFontRenderer fontRenderer = FallbackFontRenderer.Get();
            fontRenderer.PointSize = size;
            string sampleText = txtSampleText.Text == "" ? null : txtSampleText.Text;

            // A SharpFont library for this run; every face opened in the loop comes from it.
            Library library = new Library();

            // Counts samples per lower-case file extension.
            Dictionary<string, int> fileTypeCount = new Dictionary<string, int>();

            _abortingLoadFonts = false;

            try
            {
                Shell.Debug("FreeType version: " + Shell.FontLibrary.Version + "\n");

                HashSet<string> fontFileExtensions = FontFile.FontFileExtensions;
                DirectoryInfo dirInfo = new DirectoryInfo(settings.Folder);
                SearchOption searchOption = settings.IncludeSubDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                // The extension method lists files that match the pattern and the font extension
                // set, in the top folder only or in all subfolders.
                List<FileInfo> files = dirInfo.GetFiles(settings.FilenameRegexPattern, fontFileExtensions, searchOption).ToList();

                // An empty folder returns here, except in system mode: the installed fonts are
                // still listed below.
                if (files.Count == 0)
                {
                    Shell.Wait("No font files were found.");
                    if (settings.Mode != FontBrowsingModes.SystemFonts) return;
                }

                int index = 0;
                Shell.Wait("Loading {0} font files", files.Count);
                Shell.InvokeIfNeeded(() => Shell.SetProgress(0, files.Count));
                Application.DoEvents();

                foreach (FileSystemInfo file in files)
                {
                    // An abort stops the loop before the next file, and the inner loop also checks
                    // before each sample.
                    if (_abortingLoadFonts) break;
                    FileInfo fileInfo = file as FileInfo;
                    if (fileInfo == null) continue;
                    if (!fontFileExtensions.Contains(fileInfo.Extension)) continue;

                    // Files ending in .fon are skipped here.
                    if (fileInfo.Extension == ".fon") continue;

                    try
                    {
                        // One sample per face in the file, so a collection file can add several
                        // rows.
                        List<FontSample> fontSamples = GetFaceSamples(library, fileInfo, size, sampleText);
                        foreach (FontSample sample in fontSamples)
                        {
                            if (_abortingLoadFonts) break;
                            // The sample is added on the UI thread. count is its position in load
                            // order, which ProcessSample uses to decide whether the new row is on
                            // screen.
                            this.InvokeIfNeeded(() => _bgwLoadFonts_ProcessSample(count, sample));

                            string extension = fileInfo.Extension.ToLowerInvariant();
                            if (!fileTypeCount.ContainsKey(extension))
                                fileTypeCount.Add(extension, 1);
                            else
                                fileTypeCount[extension]++;
                            count++;
                        }


                    }
                    catch (Exception ex)
                    {
                        // When building samples fails, face 0 is opened again to make a single
                        // error sample. It shows the error image and color, and its tooltip and
                        // stack-trace view carry the exception. If that also fails, only a debug
                        // line is written.
                        try
                        {
                            using (Face face = library.NewFace(fileInfo.FullName, 0))
                            {
                                FontSample sample = new FontSample(face, fileInfo);
                                ELLARIO.Utility.Diagnostics.Error error = new ELLARIO.Utility.Diagnostics.Error(ELLARIO.Utility.Diagnostics.Severity.Debug, sample, ex);
                                sample.RenderErrors.Add(error);
                                sample.RenderStatus = RenderStatusImages.Error;
                                sample.ForeColor = SampleErrorForeColor;
                                this.InvokeIfNeeded(() => _bgwLoadFonts_ProcessSample(count, sample));
                                count++;
                            }
                        }
                        catch
                        {
                            Shell.Debug("Failed to process " + fileInfo.Name + ": {0}\n{1}".T(ex.Message, ex.StackTrace));
                        }
                    }

                    // Progress advances once per file, whatever the file produced.
                    Shell.SetProgress(index++);
                }

                // This runs only when the file loop ends without an exception; the catches below
                // log and continue.
                Shell.UnWait();
            }
            catch (FreeTypeException ex)
            {
                // After either catch, control still reaches the installed-fonts step and the
                // result assignment.
                Shell.Debug(ex.Error.ToString());
            }
            catch (Exception ex)
            {
                Shell.Debug("Exception: {0}\n{1}".T(ex.Message, ex.StackTrace));
            }

            // The system mode also lists installed families that none of the folder's files
            // provided.
            if (settings.Mode == FontBrowsingModes.SystemFonts)
            {
                InstalledFonts installedFonts = InstalledFonts.Get();
                foreach (FontBagFont font in installedFonts.Fonts)
                {
                    if (_abortingLoadFonts) break;

                    // Families already loaded from font files are skipped. The list is read on the UI
                    // thread, after the samples posted there are added, as it changes only there.
                    if ((bool)this.Invoke(new Func<bool>(() => _samples.Contains(font.FamilyName)))) continue;

                    // A GDI+ font is built only to detect substitution. A different resolved name
                    // means GDI+ fell back to another family, and a different style means that
                    // style is missing; both cases are skipped.
                    System.Drawing.Font f = new System.Drawing.Font(font.FamilyName, size, FontStyleConverter.ToFontStyle(font.Style));

                    // NOTE: Bad font substitution!
                    if (f.Name != f.OriginalFontName) continue;
                    if (f.Style != FontStyleConverter.ToFontStyle(font.Style)) continue;

                    // These samples are made from a family name and style, without a file.
                    FontSample sample = new FontSample(font.FamilyName, font.Style, size, sampleText);

                    sample.AlwaysUseReplacementFont = Settings.AlwaysUseReplacementFont;
                    sample.HighlightErrorCharacters = Settings.HighlightErrorCharacters;
                    sample.Antialias = Settings.Antialias;
                    sample.Casing = (Casing)cboSampleCase.SelectedIndex;

                    this.InvokeIfNeeded(() => _bgwLoadFonts_ProcessSample(count, sample));
                    count++;
                }
            }

            // The settings come back as the result even after logged errors, so the stopwatch can
            // be stopped.
            e.Result = settings;
        }

        void _bgwLoadFonts_ProcessSample(int count, FontSample sample)
        {
            if (sample != null)
            {
                // Runs on the UI thread. The sample is added first, then the grid is restyled and
                // repainted only when the row at the sample's load position is on screen, so rows
                // off screen cost no repaint.
                AddSampleInternal(sample);

                if (dgvFonts.RowCount > count && dgvFonts.Rows[count].Displayed)
                {
                    SetGridStyle();
                    dgvFonts.Refresh();
                }
            }
        }

        void _bgwLoadFonts_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            FontLoaderSettings settings = e.Result as FontLoaderSettings;

            // Sorting, filter counts and paging come first, so the finish message counts the final
            // list.
            OnAfterAddingSamples();

            // The settings are null when no result came back; only the general unwait is done
            // then.
            if (settings != null)
            {
                settings.Stopwatch.Stop();
            }

            lblStatus.Text = "";
            Shell.UnWait();

            if (settings != null)
            {
                string finishMessage = GetFontCountMessage(_samples.Count, settings.Stopwatch.ElapsedMilliseconds);
                // The count message is passed to the shell together with 3000.
                Shell.UnWait(3000, finishMessage);
            }
            else
            {
                Shell.UnWait();

            }

            // The progress display is cleared with a 2000 delay, and the pane is enabled again.
            Shell.ClearProgressDelayed(2000);
            splitContainer1.Panel1.Cursor = Cursors.Default;
            splitContainer1.Panel1.Enabled = true;
            _started = true;
            _abortingLoadFonts = false;
        }

        private List<FontSample> GetFaceSamples(Library library, FileInfo fi, float pointSize, string text)
        {
            return GetFaceSamples_Background(library, fi, pointSize, text);
        }

        /// <summary>
        /// Opens face 0 to learn how many faces the file holds. A single-face file uses that face
        /// directly, while a collection opens each index on its own; for a .ttc with three faces,
        /// faces 0, 1 and 2 are opened in turn. A face that fails is logged, and the rest still
        /// load.
        /// </summary>
        private List<FontSample> GetFaceSamples_Background(Library library, FileInfo fi, float pointSize, string text)
        {
            List<FontSample> list = new List<FontSample>();

            using (Face face = library.NewFace(fi.FullName, 0))
            {
                for (int i = 0; i < face.FaceCount; i++)
                {
                    try
                    {
                        if (face.FaceCount == 1)
                        {
                            FontSample sample = new FontSample(face, fi, pointSize, text);
                            sample.Antialias = Settings.Antialias;
                            sample.HighlightErrorCharacters = Settings.HighlightErrorCharacters;
                            sample.AlwaysUseReplacementFont = Settings.AlwaysUseReplacementFont;
                            list.Add(sample);
                        }
                        else
                        {
                            using (Face indexFace = library.NewFace(fi.FullName, i))
                            {
                                FontSample sample = new FontSample(indexFace, fi, pointSize, text);
                                sample.Antialias = Settings.Antialias;
                                sample.HighlightErrorCharacters = Settings.HighlightErrorCharacters;
                                sample.AlwaysUseReplacementFont = Settings.AlwaysUseReplacementFont;
                                list.Add(sample);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failure is written to the shell's debug output, naming the family of
                        // face 0 and the exception message.
                        Shell.InvokeIfNeeded<string>(false, (str) => Shell.Debug("Failed to write " + face.FamilyName + " (" + ex.Message + ")")); // this can be important stuff
                    }
                }

                face.Dispose();

            }
            return list;
        }

        /// <summary>
        /// Returns an empty text when the shell is gone. Otherwise the count comes from the
        /// collection's unfiltered total. For example, 12 faces in 1530 ms give "Loaded 12 font
        /// faces in 1.530 s", and 1 gives the singular "font face".
        /// </summary>
        private string GetFontCountMessage(int count, long elapsedMilliseconds)
        {
            if (Shell == null) return ""; // happens when closing

            string message = "No font faces were found.";
            if (_samples.UnfilteredCount > 0)
                message = "Loaded {0} {1} in {2:F3} s".T(_samples.UnfilteredCount, _samples.UnfilteredCount == 1 ? "font face" : "font faces", elapsedMilliseconds / 1000f);

            Shell.Debug(message);

            return message;
        }

        /// <summary>
        /// Applies the current settings, case choice and colors to a new sample before adding it;
        /// samples with render errors get the error color. When a bag is open, the sample is
        /// appended to that bag too. Rendering then runs in the background, and its completion
        /// widens the sample column.
        /// </summary>
        private void AddSampleInternal(FontSample sample)
        {
            sample.Antialias = Settings.Antialias;
            sample.AlwaysUseReplacementFont = Settings.AlwaysUseReplacementFont;
            sample.HighlightErrorCharacters = Settings.HighlightErrorCharacters;
            sample.Casing = (Casing)cboSampleCase.SelectedIndex;
            sample.ForeColor = sample.RenderErrors.Count == 0 ? SampleForeColor : SampleErrorForeColor;
            sample.BackColor = SampleBackColor;
            sample.CharErrorBackColor = Settings.CharErrorBackColor;
            sample.SampleErrorForeColor = Settings.SampleErrorForeColor;

            _samples.Add(sample);

            if (_lastFontBag != null)
                _lastFontBag.Fonts.Add(new FontBagFont(sample));

            sample.RenderingCompleted += sample_RenderingCompleted;
            sample.RenderInBackground();
        }

        private void OnAfterAddingSamples()
        {
            // Sorts by display name, restyles, recounts the totals, reapplies the filters, moves
            // to the first row, rebuilds the page links and returns to the page shown before.
            bndSamples.Sort = "DisplayName";
            SetGridStyle();
            GetFilterCountTotals();
            UpdateFilters();
            bndSamples.MoveFirst();
            AddPagingLinks();
            ShowPage(_currentPageIndex);

            // The status text counts all loaded faces, filtered or not.
            lblFontCount.Text = "{0} fonts in folder".T(_samples.UnfilteredCount);
        }

        void sample_RenderingCompleted(object sender, EventArgs e)
        {
            FontSample sample = sender as FontSample;
            if (sample == null) return;
            // The image width is known only after rendering, and the sample column grows to fit
            // it.
            if (sample.Image == null) return;
            CheckColumnWidth(sample.Image.Width);
        }

        /// <summary>
        /// Turns on auto-sizing for header height, columns (without headers) and displayed rows,
        /// and recomputes heights from row 0 down to the end.
        /// </summary>
        private void SetGridStyle()
        {
            if (!(dgvFonts.Columns.Count > 0)) return;
            dgvFonts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvFonts.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
            dgvFonts.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;

            if (dgvFonts.RowCount > 0)
            {
                dgvFonts.UpdateRowHeightInfo(0, true);
            }

            // The next Paint turns the auto-sized widths into fixed ones.
            _firstPaintDone = false;
        }

        private void dgvFonts_Paint(object sender, PaintEventArgs e)
        {
            // Runs once after each SetGridStyle.
            if (_firstPaintDone) return;
            AdjustAutoColumnWidth();
            _firstPaintDone = true;
        }

        /// <summary>
        /// The image column's minimum width only grows. An image 300 pixels wide with 3 pixels of
        /// padding on each side needs 306, and a current minimum of 400 stays at 400.
        /// </summary>
        public void CheckColumnWidth(int width)
        {
            if (!(dgvFonts.Columns.Count > 0)) return;

            DataGridViewImageColumn col = ColumnImage;
            width += col.DefaultCellStyle.Padding.Horizontal;
            col.MinimumWidth = Math.Max(width, col.MinimumWidth);
        }

        private void AdjustAutoColumnWidth()
        {
            // Setting it to AllCellsExceptHeader expands the column too far out of proportion to the image
            // DefaultCellStyle's NullValue property needs to be NULL.. but that only applies to Autosizing
            // which is slow as a dog when all cells are selected.

            // Setup column widths and minimum sizes so they are all roughly equal
            foreach (DataGridViewColumn column in dgvFonts.Columns)
            {
                // The minimum is raised to the auto-sized width, auto-sizing is turned off so that
                // width stays, and then the minimum is lowered to 5 so the user can still narrow
                // the column.
                column.MinimumWidth = column.Width;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                column.MinimumWidth = 5;
            }

            // The status column gets a fixed 25 pixels, and the sample column keeps at least 100.
            ColumnRenderStatus.Width = 25;

            DataGridViewImageColumn imageCol = ColumnImage;
            imageCol.MinimumWidth = imageCol.Width;
            imageCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            imageCol.MinimumWidth = 100;

        }

        /// <summary>
        /// Splits the rows into pages one visible grid height tall and adds one link per page to
        /// the page panel.
        /// </summary>
        private void AddPagingLinks()
        {
            // The usable height leaves room for a horizontal scroll bar.
            int height = dgvFonts.ClientRectangle.Height - SystemInformation.HorizontalScrollBarHeight;
            int lastRowIndex = dgvFonts.RowCount - 1;
            int totalHeight = 0;
            // This sum, which leaves out the last row, only serves to notice a change since the
            // last build.
            for (int i = 0; i < lastRowIndex; i++) totalHeight += dgvFonts.Rows[i].Height;

            if (height == _pagingPrevVisibleHeight && totalHeight == _pagingPrevTotalHeight)
            {
                // Assume size has not changed enough to affect the paging links
                return;
            }

            _pagingPrevVisibleHeight = height;
            _pagingPrevTotalHeight = totalHeight;

            pnlPageLinks.Controls.Clear();

            if (_samples == null) return;
            if (_samples.Count == 0) return;

            // The first page also holds the column header, so its height counts against that page.
            int totalRowHeight = dgvFonts.ColumnHeadersHeight;

            string startText = "";
            string endText = "";
            int startIndex = 0;

            pnlPageLinks.SuspendLayout();

            // For example, with a usable height of 300, a 20-pixel header and 100-pixel rows: rows
            // 0 and 1 reach 220; row 2 would make 320, so it closes a link for rows 0 to 1 and
            // starts a page at row 2 with 100.
            foreach (DataGridViewRow row in dgvFonts.Rows)
            {
                FontSample sample = row.DataBoundItem as FontSample;
                if (!startText.HasData()) startText = sample.DisplayName;

                totalRowHeight += row.Height;
                if (totalRowHeight < height)
                {
                    // page height
                    endText = sample.Name;
                    // When the last row still fits, the open page gets its link.
                    if (row.Index == lastRowIndex)
                    {
                        AddPageLink("{0}-{1}", startText, endText, startIndex);
                    }
                }
                else
                {
                    // When the last row is what overflows, it is added to the page being closed,
                    // so the link runs to the last row.
                    if (row.Index == lastRowIndex)
                    {
                        endText = sample.Name;
                        AddPageLink("{0}-{1}", startText, endText, startIndex);
                    }
                    else
                    {
                        AddPageLink("{0}-{1}", startText, endText, startIndex);
                    }

                    // The row that overflowed starts the next page. Its height starts the new sum,
                    // and its name starts the new label.
                    startIndex = row.Index;
                    totalRowHeight = row.Height;
                    startText = sample.DisplayName;
                    endText = "";
                }
            }

            pnlPageLinks.ResumeLayout();
        }

        /// <summary>
        /// The tooltip shows the full start and end names, and the link shows their first three
        /// characters. "Arial" to "Arno" reads "Ari-Arn", while "Arial" to "Arial Black" reads just
        /// "Ari". The Tag holds the page's first row, which a click scrolls to.
        /// </summary>
        private void AddPageLink(string format, string startText, string endText, int tag)
        {
            LinkLabel link = new LinkLabel();
            link.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            pnlPageLinks.Controls.Add(link);

            tt.SetToolTip(link, "{0} --- {1}".T(startText, endText));

            startText = startText.TrySubstring(0, 3);
            endText = endText.TrySubstring(0, 3);

            if (startText == endText)
                link.Text = startText;
            else
                link.Text = format.T(startText, endText);

            link.Tag = tag;
            link.AutoSize = true;
            link.Click += (object sender, EventArgs e) => { ShowPage(sender as LinkLabel); };
        }

        private void btnPrevPage_Click(object sender, EventArgs e)
        {
            // The buttons step from the highlighted link. An index outside the links falls back to
            // page 0.
            ShowPage(_currentPageIndex - 1);
        }

        private void btnNextPage_Click(object sender, EventArgs e)
        {
            ShowPage(_currentPageIndex + 1);
        }

        /// <summary>
        /// Does nothing when there are no links, and shows page 0 for an index outside them.
        /// </summary>
        private void ShowPage(int pageIndex)
        {
            int count = pnlPageLinks.Controls.Count;
            if (count == 0) return;
            if (pageIndex >= 0 && (count - 1) >= pageIndex)
                ShowPage(pnlPageLinks.Controls[pageIndex] as LinkLabel);
            else
            {
                ShowPage(0);
            }
        }

        private void ShowPage(LinkLabel lnk)
        {
            // A negative tag scrolls to the last row, and any other tag scrolls to its row. The
            // highlight is updated in both cases.
            int index = (int)lnk.Tag;
            if (index >= 0)
            {
                dgvFonts.FirstDisplayedScrollingRowIndex = index;
            }
            else
            {
                dgvFonts.FirstDisplayedScrollingRowIndex = dgvFonts.RowCount - 1;
            }

            UpdatePagingButtons();
        }

        /// <summary>
        /// Highlights the page link nearest the view: the last link whose start row is at or before
        /// the middle row. With row 40 first and 10 rows shown, the middle is 44, so among tags 0,
        /// 12, 24, 36 and 48 the link tagged 36 wins. A view that reaches the end picks the last
        /// link.
        /// </summary>
        void UpdatePagingButtons()
        {
            int first = dgvFonts.FirstDisplayedScrollingRowIndex;
            int displayCount = dgvFonts.DisplayedRowCount(false);
            int end = first + displayCount;
            int middle = first + (displayCount / 2) - 1;
            int count = pnlPageLinks.Controls.Count;
            int targetLinkIndex = 0;
            LinkLabel link = null;

            pnlPageLinks.SuspendLayout();
            foreach (object ctrl in pnlPageLinks.Controls)
            {
                link = ctrl as LinkLabel;
                int index = (int)link.Tag;
                int controlIndex = pnlPageLinks.Controls.IndexOf(link);

                if (index <= middle)
                {
                    targetLinkIndex = controlIndex;
                }

                // Every link is first reset to underlined, and only the chosen one is drawn
                // without an underline.
                link.LinkBehavior = LinkBehavior.AlwaysUnderline;
            }

            bool isLastPage = first + displayCount >= dgvFonts.RowCount;
            if (isLastPage)
            {
                targetLinkIndex = pnlPageLinks.Controls.Count - 1;
            }

            if (targetLinkIndex >= 0 && targetLinkIndex < pnlPageLinks.Controls.Count)
            {
                link = pnlPageLinks.Controls[targetLinkIndex] as LinkLabel;
                link.LinkBehavior = LinkBehavior.NeverUnderline;
            }

            pnlPageLinks.ResumeLayout();

            _currentPageIndex = targetLinkIndex;
            // Previous is enabled only when the first row is not shown, and next only when the
            // last row is not.
            btnPrevPage.Enabled = first > 0;
            btnNextPage.Enabled = !isLastPage;
        }

        private void dgvFonts_Resize(object sender, EventArgs e)
        {
            try
            {
                // Minimized windows are skipped, and any exception here, such as the shell not
                // existing, is ignored.
                if (Program.Shell.WindowState == FormWindowState.Minimized) return;

                _tmrAfterResize.Stop();
                _tmrAfterResize.Interval = 500;
                // Removing the handler before adding it keeps a single subscription however many
                // resizes come in.
                _tmrAfterResize.Tick -= _tmrAfterResize_Tick;
                _tmrAfterResize.Tick += _tmrAfterResize_Tick;
                _tmrAfterResize.Start();
            }
            catch
            {
            }
        }
        void _tmrAfterResize_Tick(object sender, EventArgs e)
        {
            _tmrAfterResize.Stop();
            AddPagingLinks();
        }

        private void dgvFonts_Scroll(object sender, ScrollEventArgs e)
        {
            if (e.ScrollOrientation == ScrollOrientation.VerticalScroll)
            {
                // Horizontal scrolling leaves the highlighted page link unchanged.
                UpdatePagingButtons();
            }
        }

        /// <summary>
        /// Applies the current text, size, case and rendering settings to every sample in binding
        /// order. Rows on screen are rendered at once; the others render in the background.
        /// </summary>
        private void ReloadFonts()
        {
            // The first column keeps at least 100 pixels while the samples re-render.
            if(dgvFonts.Columns.Count > 0)
                dgvFonts.Columns[0].MinimumWidth = 100;

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            Shell.Debug("Starting reload");

            string sampleText = null;
            int pointSize = (int)udSize.Value;
            if (!string.IsNullOrEmpty(txtSampleText.Text)) sampleText = txtSampleText.Text;
            foreach (object item in bndSamples)
            {
                // The binding source and the grid list rows in the same order, so this index is
                // also the grid row.
                int index = bndSamples.IndexOf(item);
                FontSample sample = item as FontSample;
                sample.Text = sampleText;
                sample.PointSize = pointSize;
                sample.Casing = (Casing)cboSampleCase.SelectedIndex;
                sample.Antialias = Settings.Antialias;
                sample.AlwaysUseReplacementFont = Settings.AlwaysUseReplacementFont;
                sample.HighlightErrorCharacters = Settings.HighlightErrorCharacters;

                if (dgvFonts.Rows[index].Displayed)
                {
                    // render immediately
                    sample.Render(true);
                }
                else
                {
                    // render in background
                    sample.RenderInBackground();
                }
            }

            dgvFonts.Refresh();
            SetGridStyle();

            stopwatch.Stop();
            Shell.Debug("Reloaded in {0:F3} s", stopwatch.ElapsedMilliseconds / 1000f);
        }

        public static void OnFaceDestroyed(IntPtr face)
        {
        }

        /// <summary>
        /// Fewer than three fonts need no confirmation. For five fonts, the question reads "Are you
        /// sure you want to open in Windows Font Viewer 5 fonts?".
        /// </summary>
        private bool ConfirmIfNeeded(FontList samples, string action)
        {
            if (samples.Count < 3) return true;
            string message = "Are you sure you want to {0} {1} fonts?".T(action, samples.Count);
            DialogResult result = MessageBox.Show(message, "Confirm {0}".T(action), MessageBoxButtons.OKCancel);
            return result == DialogResult.OK;
        }

        private void mnuInstall_Click(object sender, EventArgs e)
        {
            CallFontCommand("install");
        }

        private void mnuUninstall_Click(object sender, EventArgs e)
        {
            CallFontCommand("uninstall");
        }

        private void mnuActivate_Click(object sender, EventArgs e)
        {
            CallFontCommand("activate");
        }

        private void mnuDeactivate_Click(object sender, EventArgs e)
        {
            CallFontCommand("deactivate");
        }

        /// <summary>
        /// Looks for the installer next to the application's executable. When it is missing, it
        /// shows a notice and returns null.
        /// </summary>
        internal static string GuardInstaller()
        {
            string baseFolder = Path.GetDirectoryName(Application.ExecutablePath);
            string installerFilename = "Fonty.FontInstaller.exe";
            string installerPath = Path.Combine(baseFolder, installerFilename);
            if (!File.Exists(installerPath))
            {
                Dialog.ShowInfo("The font installer was not found.", "{0} was not found in the Fonty's installation folder.".T(installerFilename));
                return null;
            }
            return installerPath;
        }

        /// <summary>
        /// Sends the installer command for the selected fonts, then invalidates the selected rows
        /// so the changed status is redrawn.
        /// </summary>
        private void CallFontCommand(string command)
        {
            FontList samples = GetSelectedSamples();

            if (samples.Count == 0) return;

            if (samples.Count == 1)
            {
                // A single sample is still wrapped in a list by AddOrRemoveFont.
                AddOrRemoveFont(command, samples[0]);
            }
            else
            {
                AddOrRemoveFonts(command, samples);
            }

            foreach (DataGridViewRow row in dgvFonts.SelectedRows)
            {
                dgvFonts.InvalidateRow(row.Index);
            }
        }

        private void AddOrRemoveFont(string command, FontSample sample)
        {
            FontList samples = new FontList();
            samples.Add(sample);
            AddOrRemoveFonts(command, samples);
        }

        /// <summary>
        /// Saves the fonts to a temporary .fontbag, runs the installer elevated on it, and on
        /// success updates the samples' status; in the system mode, samples are also added to or
        /// removed from the list.
        /// </summary>
        private void AddOrRemoveFonts(string command, FontList fonts)
        {
            string installerPath = GuardInstaller();
            if (installerPath == null) return;

            FontBag fontBag = new FontBag(fonts);
            fontBag.FontFileHandling = FontFileHandling.Absolute; // FontFileHandling.Copy - don't use Copy or Move for installer
            // or else exception: System.FormatException: A value was invalid. Index (base 0): 16 --- The value: '../../../../../Windows/Fonts/ARLRDBD.TTF' is not valid
            //             at System.IO.Path.GetDirectoryName(String path)
            //            at ELLARIO.Fonty.FontBag.ExportRelativePath(FontBagFont font, DirectoryInfo fontDir, DirectoryInfo bagDir)

            string tempPath = "{0}.fontbag".T(Path.GetTempFileName());
            // The save returns null on failure, which is reported here.
            FileInfo fi = fontBag.Save(new FileInfo(tempPath), null, null, 0);
            if (fi == null)
            {
                Dialog.ShowError("The fonts could not be saved.", "Attempted to use temporary file: {0}".T(tempPath));
                return;
            }

            // Statuses change only when the installer exits with 0.
            if (RunInstaller(installerPath, command, fi.FullName))
            {
                foreach (FontSample sample in fonts)
                {
                    if (command == "install")
                    {
                        if (FontBrowsingMode == FontBrowsingModes.SystemFonts)
                            _samples.Add(sample);
                        sample.Status = FontStatus.Installed;
                    }

                    if (command == "activate")
                    {
                        if (FontBrowsingMode == FontBrowsingModes.SystemFonts)
                            _samples.Add(sample);
                        sample.Status = FontStatus.Activated;
                    }

                    if (command == "deactivate" || command == "uninstall")
                    {
                        sample.Status = FontStatus.None;
                        if (FontBrowsingMode == FontBrowsingModes.SystemFonts)
                            _samples.Remove(sample);
                    }

                }
            }
        }


        /// <summary>
        /// Runs the font installer on the fonts of a .fontbag file; true when it exits with 0.
        /// </summary>
        internal static bool RunInstaller(string installerPath, string command, string fontBagFile)
        {
            // For example, "-install" followed by the quoted bag path. The "runas" verb needs
            // UseShellExecute and asks Windows for elevation. The UI thread then waits for the
            // installer to exit. If the elevation prompt is declined, Process.Start throws, and
            // nothing here catches it.
            ProcessStartInfo psi = new ProcessStartInfo(installerPath);
            Process process = new Process();
            process.StartInfo = psi;
            psi.Arguments = "-{0} \"{1}\"".T(command, fontBagFile);
            psi.UseShellExecute = true;
            psi.Verb = "runas";
            process.Start();
            process.WaitForExit();
            return process.ExitCode == 0;
        }

        /// <summary>
        /// Each selected font file is opened with its registered shell handler, after a
        /// confirmation for three or more.
        /// </summary>
        public void OpenInWindowsViewer()
        {
            FontList samples = GetSelectedSamples();
            if (!ConfirmIfNeeded(samples, "open in Windows Font Viewer")) return;

            foreach (FontSample sample in samples)
            {
                Process.Start(sample.FileName);
            }
        }

        private void dgvFonts_DoubleClick(object sender, EventArgs e)
        {
            // The grid passes mouse arguments here. Only a double-click on a cell opens the fonts,
            // and only when the first selected row has a bound sample.
            MouseEventArgs args = e as MouseEventArgs;
            System.Windows.Forms.DataGridView.HitTestInfo info = dgvFonts.HitTest(args.X, args.Y);
            if (info.Type == DataGridViewHitTestType.Cell)
            {
                object item = dgvFonts.SelectedRows[0].DataBoundItem;
                if (item != null)
                    mnuOpenInWindowsViewer_Click(null, null);
            }
        }

        private void mnuOpenInWindowsViewer_Click(object sender, EventArgs e)
        {
            OpenInWindowsViewer();
        }

        /// <summary>
        /// Starts Explorer once for each selected font whose file exists, and selects the file
        /// there.
        /// </summary>
        private void mnuShowInFolder_Click(object sender, EventArgs e)
        {
            FontList samples = GetSelectedSamples();

            foreach (FontSample sample in samples)
            {
                string filename = sample.FileName;
                if (!File.Exists(filename))
                {
                    continue;
                }

                string windir = Environment.GetEnvironmentVariable("windir");
                ProcessStartInfo startInfo = new ProcessStartInfo(System.IO.Path.Combine(windir, "explorer.exe"));
                FileInfo fileInfo = new FileInfo(filename);
                DirectoryInfo fontsDirInfo = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Fonts));

                // For files in the system fonts folder, versions before 6.2 (Windows 8) select the
                // file; later ones only open the folder.
                if (fileInfo.Directory.FullName == fontsDirInfo.FullName)
                {
                    // Special case for win xp and 7: select itself
                    // Special case for win 8: open the folder without selecting itself
                    OperatingSystem os = Environment.OSVersion;

                    if (os.Version < new Version("6.2"))
                    {
                        startInfo.Arguments = "/select,\"" + filename + "\"";
                    }
                    else
                    {
                        startInfo.Arguments = "/e,\"" + fontsDirInfo.FullName + "\"";
                    }
                }
                else
                {
                    startInfo.Arguments = "/select,\"" + filename + "\"";
                }

                startInfo.WindowStyle = ProcessWindowStyle.Normal;
                startInfo.WorkingDirectory = windir;
                Process.Start(startInfo);
            }
        }

        /// <summary>
        /// Prefers the picked item over the typed text. Returns null for the folder already shown
        /// (unless forced) or a missing folder, and otherwise the path with the casing
        /// GetProperCase gives it.
        /// </summary>
        private string GetFolder(bool force)
        {
            string folder = "";
            if (cboFontFolder.SelectedItem == null)
            {
                folder = cboFontFolder.Text;
            }
            else
            {
                folder = cboFontFolder.SelectedItem.ToString();
            }

            if (!force && folder == _currentFolder) return null;
            if (!Directory.Exists(folder)) return null;

            DirectoryInfo di = new DirectoryInfo(folder);
            return di.GetProperCase();
        }

        private void LoadSelectedFolder(bool force)
        {
            string folder = GetFolder(force);
            if (string.IsNullOrEmpty(folder)) return;
            LoadFolder(folder, false);
        }

        /// <summary>
        /// A new history entry pushes the previous folder to the top of the back menu and clears
        /// the forward menu. Then the folder becomes current, joins the recent list and is put in
        /// the box, and the history is saved. Siblings are enumerated and fonts loaded last,
        /// because both read the current folder or the box text.
        /// </summary>
        private void LoadFolder(string folder, bool newNavLocation)
        {
            if (newNavLocation)
            {
                _nav.AddNew(folder);
                // _currentFolder still holds the previous folder at this point.
                ToolStripMenuItem item = new ToolStripMenuItem(_currentFolder, null, nav_Click);
                ctxNavBack.Items.Insert(0, item);
                ctxNavForward.Items.Clear();
                btnBack.Enabled = ctxNavBack.Items.Count > 0;
                btnForward.Enabled = ctxNavForward.Items.Count > 0;
            }

            _currentFolder = folder;
            // Adding to the recent list raises ItemsChanged, which saves that list too.
            cboFontFolder.Add(folder);
            cboFontFolder.Text = folder;
            Settings.NavigationHistory = _nav.Serialize();
            Settings.Save();

            EnumerateFolders();
            LoadFonts();

            cboFontFolder.Focus();
        }

        public void SelectSystemFontFolder(bool loadFolder)
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            // Windows always has its fonts folder; a user's own one (~/.fonts under Mono) may not
            // exist yet.
            Directory.CreateDirectory(folder);
            DirectoryInfo di = new DirectoryInfo(folder);
            cboFontFolder.Text = di.GetProperCase();
            // Without loading, only the box text is set.
            if (loadFolder)
                LoadFolder(cboFontFolder.Text, false);
        }

        private void HideBrowsingButtons()
        {
            ShowBrowsingButtons(false);
        }

        private void ShowBrowsingButtons()
        {
            ShowBrowsingButtons(true);
        }

        /// <summary>
        /// Back, forward and sibling buttons show or hide together; the refresh button is handled
        /// separately.
        /// </summary>
        private void ShowBrowsingButtons(bool show)
        {
            btnBack.Visible = show;
            btnForward.Visible = show;
            btnNextFolder.Visible = show;
            btnPrevFolder.Visible = show;
        }

        /// <summary>
        /// Reconfigures the control for a source. The system mode shows the fonts folder read-only
        /// and loads it. The folder modes pick a folder and either put it in the box or reload it.
        /// The FontBag mode empties the list and shows the collection tool strip instead of
        /// navigation.
        /// </summary>
        private void OnFontBrowsingModeChanged(FontBrowsingModes value)
        {
            cboSourceType.SelectedIndex = (int)value;

            // Avoid running this prior to shown since it makes the first visible tab
            // the one showing, 90% of the time.

            if (!_shown) return;

            GuardSamples();

            DirectoryInfo di;
            DockContent dc;

            switch ((FontBrowsingModes)cboSourceType.SelectedIndex)
            {
                case FontBrowsingModes.SystemFonts:
                    dc = Parent as DockContent;
                    if (dc != null) dc.Icon = FontyIcons.Fonty;

                    BrowserToolstripVisible = true;
                    CollectionToolstripVisible = false;
                    ShowBrowsingButtons();
                    cboFontFolder.Visible = true;
                    cboFontFolder.Enabled = false;
                    cboFontFolder.SelectedIndex = -1;
                    SelectSystemFontFolder(true);
                    break;

                case FontBrowsingModes.Folder:
                case FontBrowsingModes.FolderAndSubfolders:
                    dc = Parent as DockContent;
                    if (dc != null) dc.Icon = FontyIcons.Fonty;

                    ReloadNavigationButtons();
                    // The folder comes from the current folder, else the first recent folder, else
                    // the user's documents folder when none was chosen before, else the previously
                    // chosen one.
                    if (_currentFolder != null)
                    {
                        di = new DirectoryInfo(_currentFolder);
                    }
                    else if (cboFontFolder.Items.Count > 0)
                    {
                        di = new DirectoryInfo((string)cboFontFolder.Items[0]);
                    }
                    else if (_selectedFolder == null)
                    {
                        di = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                    }
                    else di = new DirectoryInfo(_selectedFolder);

                    ShowBrowsingButtons();
                    cboFontFolder.Visible = true;
                    cboFontFolder.Enabled = true;
                    _selectedFolder = di.GetProperCase();
                    // When the box text has to change, the folder is only put in the box. When the
                    // text already matches, the folder is reloaded.
                    if (cboFontFolder.Text != _selectedFolder)
                    {
                        cboFontFolder.Text = _selectedFolder;
                        cboFontFolder.Focus();
                    }
                    else
                    {
                        LoadSelectedFolder(true);
                        cboFontFolder.Focus();
                    }
                    break;

                case FontBrowsingModes.FontBag:
                    GuardSamples();
                    // Entering bag mode starts from an empty, clean list.
                    _samples.Clear();

                    dc = Parent as DockContent;
                    if (dc != null) dc.Icon = FontyIcons.FontBag;

                    HideBrowsingButtons();
                    cboFontFolder.Visible = false;
                    BrowserToolstripVisible = false;
                    CollectionToolstripVisible = true;
                    AddPagingLinks();
                    UpdateFilters();
                    _samples.Dirty = false;
                    if (Shell != null) Shell.SetStatus("");
                    break;
            }

            // Refresh is available only where a folder box is shown.
            btnRefresh.Visible = cboFontFolder.Visible;
        }

        private void cboSourceType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectionChangeCommitted is raised only by the user, so changing the index in code
            // never lands here.
            OnFontBrowsingModeChanged((FontBrowsingModes)cboSourceType.SelectedIndex);
        }

        /// <summary>
        /// Jumps to a folder chosen from the back or forward menu. The current folder and every
        /// entry nearer than the chosen one move to the top of the other menu. For example, with
        /// back [B,C,D], current A and an empty forward, choosing C (index 1) leaves back [D] and
        /// forward [B,A], steps the history back 2 and loads C.
        /// </summary>
        private void nav_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            ToolStrip owner = item.Owner;
            int index = owner.Items.IndexOf(item);

            // NOTE: The item chosen from the context menu must be removed from the owning context menu
            // but it must also be moved to the previous navigation context menu.

            if (owner == ctxNavBack)
            {
                // The current folder is not pushed again if it already tops the other menu.
                if (ctxNavForward.Items.Count == 0 || (ctxNavForward.Items.Count > 0 && ctxNavForward.Items[0].Text != _currentFolder))
                {
                    item = new ToolStripMenuItem(_currentFolder, null, nav_Click);
                    ctxNavForward.Items.Insert(0, item);
                }

                int count = owner.Items.Count - 1;
                int limit = index + 1;
                for (int i = 0; i + 1 < limit; i++)
                {
                    item = owner.Items[0];
                    owner.Items.RemoveAt(0);
                    ctxNavForward.Items.Insert(0, item);
                }

                item = owner.Items[0];
                owner.Items.RemoveAt(0);
                _nav.GoBack(index + 1);

                LoadFolder(item.Text, false);
            }
            else
            {

                if (ctxNavBack.Items.Count == 0 || (ctxNavBack.Items.Count > 0 && ctxNavBack.Items[0].Text != _currentFolder))
                {
                    item = new ToolStripMenuItem(_currentFolder, null, nav_Click);
                    ctxNavBack.Items.Insert(0, item);
                }

                int count = owner.Items.Count - 1;
                int limit = index + 1;
                for (int i = 0; i + 1 < limit; i++)
                {
                    item = owner.Items[0];
                    owner.Items.RemoveAt(0);
                    ctxNavBack.Items.Insert(0, item);
                }

                item = owner.Items[0];
                owner.Items.RemoveAt(0);
                _nav.GoForward(index + 1);

                LoadFolder(item.Text, false);
            }

            btnBack.Enabled = ctxNavBack.Items.Count > 0;
            btnForward.Enabled = ctxNavForward.Items.Count > 0;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Does nothing when there is no history.
            if (!(ctxNavBack.Items.Count > 0)) return;
            // Mono: a button's Click passes plain EventArgs, which is a left click.
            MouseEventArgs mevt = e as MouseEventArgs ?? new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);

            if (mevt.Button == MouseButtons.Right)
            {
            }
            else if (mevt.Button == MouseButtons.Left)
            {
                // Going back one step is the same as choosing the first entry of the back menu.
                nav_Click(ctxNavBack.Items[0], null);
            }
        }

        private void btnForward_Click(object sender, EventArgs e)
        {
            if (!(ctxNavForward.Items.Count > 0)) return;
            // Mono: a button's Click passes plain EventArgs, which is a left click.
            MouseEventArgs mevt = e as MouseEventArgs ?? new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);

            if (mevt.Button == MouseButtons.Right)
            {
                ctxNavForward.Show(btnBack, new Point(0, btnForward.Height));
            }
            else if (mevt.Button == MouseButtons.Left)
            {
                nav_Click(ctxNavForward.Items[0], null);
            }
        }

        private void btnBack_MouseDown(object sender, MouseEventArgs e)
        {
            // Only records a right press; MouseUp opens the menu.
            if (e.Button == MouseButtons.Right)
            {
                _btnBackRightMouseDown = true;
                return;
            }
        }

        private void btnBack_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && _btnBackRightMouseDown)
            {
                _btnBackRightMouseDown = false;
                // The back menu opens below the button, if it has entries.
                if (ctxNavBack.Items.Count > 0)
                    ctxNavBack.Show(btnBack, new Point(0, btnBack.Height));
                else
                    return;
            }
        }

        private void btnForward_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                _btnForwardRightMouseDown = true;
                return;
            }
        }

        private void btnForward_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && _btnForwardRightMouseDown)
            {
                _btnForwardRightMouseDown = false;
                if (ctxNavForward.Items.Count > 0)
                    ctxNavForward.Show(btnBack, new Point(0, btnBack.Height));
                else
                    return;
            }
        }

        /// <summary>
        /// Fills the sibling menus from the folders that share the current folder's parent.
        /// Siblings before the current folder go into the previous menu, nearest first, and later
        /// ones into the next menu. For example, with A, B, C, D, E and current C, previous is
        /// [B,A] and next is [D,E]. A root folder has no parent, and the menus are left as they
        /// were.
        /// </summary>
        private void EnumerateFolders()
        {
            if (!Directory.Exists(_currentFolder)) return;


            // Find the parent and siblings
            DirectoryInfo parentInfo = Directory.GetParent(_currentFolder);
            if (parentInfo == null) return;

            _currentParent = parentInfo.FullName;

            bool prev = true;
            ctxPrevFolder.Items.Clear();
            ctxNextFolder.Items.Clear();

            foreach (string folder in Directory.EnumerateDirectories(_currentParent))
            {
                // The comparison is an exact string match with the paths
                // Directory.EnumerateDirectories returns.
                if (folder == _currentFolder)
                {
                    prev = false;
                }
                else
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(folder, null, navFolder_Click);
                    if (prev)
                    {
                        ctxPrevFolder.Items.Insert(0, item);
                        // Past 50 entries, the farthest previous sibling is dropped.
                        if (ctxPrevFolder.Items.Count > 50)
                        {
                            ctxPrevFolder.Items.RemoveAt(ctxPrevFolder.Items.Count - 1);
                        }
                    }
                    else if (ctxNextFolder.Items.Count < 50)
                    {
                        ctxNextFolder.Items.Add(item);
                    }
                }
            }

            UpdateFolderButtons();
        }

        private void UpdateFolderButtons()
        {

            if (ctxPrevFolder.Items.Count > 0)
            {
                // Tooltips name the nearest sibling in each direction.
                tt.SetToolTip(btnPrevFolder, "{0}. Right click for more.".T(ctxPrevFolder.Items[0].Text));
                btnPrevFolder.Enabled = true;
            }
            else
            {
                btnPrevFolder.Enabled = false;
            }

            if (ctxNextFolder.Items.Count > 0)
            {
                tt.SetToolTip(btnNextFolder, "{0}. Right click for more.".T(ctxNextFolder.Items[0].Text));
                btnNextFolder.Enabled = true;
            }
            else
            {
                btnNextFolder.Enabled = false;
            }
        }

        /// <summary>
        /// Moves to a sibling as a new history entry. The current folder and the siblings passed
        /// over go to the other menu. With previous [B,A], current C and next [D,E], choosing A
        /// leaves previous empty and next [B,C,D,E]. LoadFolder then enumerates the siblings again.
        /// </summary>
        private void navFolder_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            ToolStrip owner = item.Owner;

            ContextMenuStrip other = owner == ctxPrevFolder ? ctxNextFolder : ctxPrevFolder;
            int index = owner.Items.IndexOf(item);

            item = new ToolStripMenuItem(_currentFolder, null, nav_Click);
            other.Items.Insert(0, item);

            int count = owner.Items.Count - 1;
            int limit = index + 1;
            for (int i = 0; i + 1 < limit; i++)
            {
                item = owner.Items[0];
                owner.Items.RemoveAt(0);
                other.Items.Insert(0, item);
            }

            item = owner.Items[0];
            owner.Items.RemoveAt(0);

            LoadFolder(item.Text, true);

            UpdateFolderButtons();
        }

        private void btnPrevFolder_Click(object sender, EventArgs e)
        {
            // The buttons go to the nearest sibling, which is item 0 of each menu.
            if (!(ctxPrevFolder.Items.Count > 0)) return;
            navFolder_Click(ctxPrevFolder.Items[0], null);
        }

        private void btnNextFolder_Click(object sender, EventArgs e)
        {
            if (!(ctxNextFolder.Items.Count > 0)) return;
            navFolder_Click(ctxNextFolder.Items[0], null);
        }

        private void btnPrevFolder_MouseDown(object sender, MouseEventArgs e)
        {
            // Only records a right press; MouseUp opens the sibling menu.
            if (e.Button == MouseButtons.Right)
            {
                _btnPrevRightMouseDown = true;
                return;
            }
        }

        private void btnPrevFolder_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && _btnPrevRightMouseDown)
            {
                _btnPrevRightMouseDown = false;
                if (ctxPrevFolder.Items.Count > 0)
                    ctxPrevFolder.Show(btnPrevFolder, new Point(0, btnPrevFolder.Height));
                else
                    return;
            }
        }

        private void btnNextFolder_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                _btnNextRightMouseDown = true;
                return;
            }
        }

        private void btnNextFolder_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && _btnNextRightMouseDown)
            {
                _btnNextRightMouseDown = false;
                if (ctxNextFolder.Items.Count > 0)
                    ctxNextFolder.Show(btnNextFolder, new Point(0, btnNextFolder.Height));
                else
                    return;
            }
        }

        private void udSize_ValueChanged(object sender, EventArgs e)
        {
            // Ignored while a load is running or before the control has started.
            if (!_started) return;

            // Below 6, the error icon warns about unreadable output but the size is still used.
            if (udSize.Value < 6)
            {
                err.SetError(udSize, "The size may cause output to be too small to see.");
            }
            else
            {
                err.SetError(udSize, null);
            }

            // Both a debounced re-render and a full folder reload are started.
            if (!_initializing)
            {
                StartReloadTimer();
                LoadFonts();
            }
        }

        /// <summary>
        /// Restarts a 250 ms timer, so a burst of changes produces one re-render. Five keystrokes
        /// 100 ms apart re-render once, 250 ms after the last.
        /// </summary>
        private void StartReloadTimer()
        {
            if (_tmrReload == null)
            {
                _tmrReload = new Timer();
                _tmrReload.Interval = 1000;
                _tmrReload.Tick += tmrReload_Tick;
            }

            _tmrReload.Stop();
            _tmrReload.Interval = 250;
            _tmrReload.Start();

        }

        private void tmrReload_Tick(object sender, EventArgs e)
        {
            // The text saved before casing is forgotten on each reload.
            _uncasedText = null;
            _tmrReload.Stop();
            ReloadFonts();
        }

        private void txtSampleText_TextChanged(object sender, EventArgs e)
        {
            StartReloadTimer();
        }

        private void chkNotInstalled_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFilters();
        }

        private void chkInstalled_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFilters();
        }

        private void chkRegular_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFilters();
        }

        private void chkItalic_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFilters();
        }

        private void chkBold_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFilters();
        }

        private void chkBoldItalic_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFilters();
        }

        private void txtFilterFontName_TextChanged(object sender, EventArgs e)
        {
            UpdateFilters();
        }

        /// <summary>
        /// Copies each toggle's text into its Tag, replacing the Tag the designer set.
        /// UpdateFilterCounts appends counts to that Tag, so "Bold" stays "Bold" rather than
        /// growing on each update.
        /// </summary>
        private void SetFilterTags()
        {
            FilterButtons = new List<CheckBox>()
            {
                chkActivated,
                chkInstalled,
                chkUnavailable,
                chkRegular,
                chkBold,
                chkItalic,
                chkBoldItalic
            };

            foreach (CheckBox checkbox in FilterButtons)
                checkbox.Tag = checkbox.Text;

        }

        private void GetFilterCountTotals()
        {
            if (_filterTotalCounts == null) _filterTotalCounts = new Dictionary<CheckBox, int>();
            // Totals count every sample, ignoring the current filter.
            GetFilterCounts(_filterTotalCounts, _samples.All);
        }

        private void GetFilterCountCurrent()
        {
            if (_filterCurrentCounts == null) _filterCurrentCounts = new Dictionary<CheckBox, int>();
            // Current counts cover only the samples the filter lets through.
            GetFilterCounts(_filterCurrentCounts, _samples);
        }

        private void GetFilterCounts(Dictionary<CheckBox, int> counts, IEnumerable<FontSample> samples)
        {
            counts.Clear();
            // One count per filter button, taken over the samples given.
            counts.Add(chkActivated, samples.AsParallel().Count(x => x.Status == FontStatus.Activated));
            counts.Add(chkInstalled, samples.AsParallel().Count(x => x.Status == FontStatus.Installed));
            counts.Add(chkUnavailable, samples.AsParallel().Count(x => x.Status == FontStatus.None));
            counts.Add(chkRegular, samples.AsParallel().Count(x => x.Style == FontStyleFlags.None));
            counts.Add(chkBold, samples.AsParallel().Count(x => x.Style == FontStyleFlags.Bold));
            counts.Add(chkItalic, samples.AsParallel().Count(x => x.Style == FontStyleFlags.Italic));
            counts.Add(chkBoldItalic, samples.AsParallel().Count(x => x.Style == FontStyleFlags.BoldItalic));
        }

        /// <summary>
        /// Writes "Bold (3/10)" for 3 bold faces shown out of 10. Both count dictionaries must
        /// already be filled; GuardSamples fills the totals before the first update.
        /// </summary>
        private void UpdateFilterCounts()
        {
            foreach (CheckBox checkbox in FilterButtons)
            {
                int currentCount = _filterCurrentCounts[checkbox];
                int totalCount = _filterTotalCounts[checkbox];
                checkbox.Text = "{0} ({1}/{2})".T(checkbox.Tag, currentCount, totalCount);
            }
        }

        /// <summary>
        /// Rebuilds the collection's filter from the toggles and the name box, then refreshes
        /// counts, page links and status labels. Calls from other threads are sent to the UI thread
        /// first.
        /// </summary>
        private void UpdateFilters()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => { UpdateFilters(); }));
                return;
            }

            // The dirty flag is saved before and restored after, so refiltering never changes
            // whether Save is enabled.
            bool dirty = _samples.Dirty;

            Filters filter = Filters.None;

            if (chkRegular.Checked) filter |= FontListControl.Filters.Regular;
            if (chkBold.Checked) filter |= FontListControl.Filters.Bold;
            if (chkItalic.Checked) filter |= FontListControl.Filters.Italic;
            if (chkBoldItalic.Checked) filter |= FontListControl.Filters.BoldItalic;
            if (chkInstalled.Checked) filter |= FontListControl.Filters.Installed;
            if (chkUnavailable.Checked) filter |= FontListControl.Filters.NotInstalled;

            _filter = filter;

            List<string> titleList = new List<string>();

            // The name text is read once here, while the predicates below read the checkboxes each
            // time they run.
            string nameText = txtFilterFontName.Text;

            // Matching ignores case and looks for the text anywhere in the name; a blank box lets
            // every name through.
            Predicate<FontSample> filterFontName = (FontSample s) =>
            {
                // Font Name
                if (StringExtensions.IsNotBlank(nameText)) return s.Name.ToLower().Contains(nameText.ToLower());
                return true;
            };

            // An unchecked style toggle hides exactly that style; other style values always pass.
            Predicate<FontSample> filterFontStyle = (FontSample s) =>
            {
                // Style
                if (!chkRegular.Checked && s.Style == FontStyleFlags.None)
                    return false;

                if (!chkBoldItalic.Checked && s.Style == FontStyleFlags.BoldItalic)
                    return false;

                if (!chkBold.Checked && s.Style == FontStyleFlags.Bold)
                    return false;

                if (!chkItalic.Checked && s.Style == FontStyleFlags.Italic)
                    return false;

                return true;
            };

            // An unchecked status toggle hides Installed, Activated or None (shown as "Not
            // available") samples.
            Predicate<FontSample> filterFontStatus = (FontSample s) =>
            {
                // Status
                if (!chkInstalled.Checked && s.Status == FontStatus.Installed) return false;
                if (!chkActivated.Checked && s.Status == FontStatus.Activated) return false;
                if (!chkUnavailable.Checked && s.Status == FontStatus.None) return false;

                return true;
            };
            // A sample is shown only when all three predicates accept it.
            _samples.Filter = PredicateExtensions.And(filterFontName, filterFontStyle, filterFontStatus);
            GetFilterCountCurrent();
            UpdateFilterCounts();
            AddPagingLinks();

            lblShownCount.Text = "{0} shown".T(_samples.Count);
            lblNotShownCount.Text = "{0} not shown".T(_samples.FilteredCount);

            ShowFilterCounts();

            _samples.Dirty = dirty;
        }

        private void ShowFilterCounts()
        {
            if (Shell != null)
                Shell.SetDelayedStatus(2000, "Showing {0} font faces ({1} hidden/filtered)".T(_samples.Count, _samples.FilteredCount));
        }

        [Flags]
        private enum Filters
        {
            /// <summary>
            /// Single-bit flags that can be combined; Regular and Installed together give 17.
            /// </summary>
            None = 0,
            Regular = 1,
            Bold = 2,
            Italic = 4,
            BoldItalic = 8,
            Installed = 16,
            NotInstalled = 32,
            Hidden = 64
        }

        /// <summary>
        /// Shows each menu action only where it applies to some selected font. One installed,
        /// unactivated font with a file on disk shows Uninstall and Activate but hides Install and
        /// Deactivate. Add and Remove depend only on the mode.
        /// </summary>
        private void mnuContext_Opening(object sender, CancelEventArgs e)
        {
            bool active = false;
            bool inactive = false;
            bool installed = false;
            bool uninstalled = false;
            bool hasFile = false;
            bool hasErrors = false;

            FontSampleCollection selectedSamples = GetSelectedFontSamples();
            foreach (FontSample sample in selectedSamples)
            {
                if (sample.Status == FontStatus.Activated) active = true; else inactive = true;
                if (sample.Status == FontStatus.Installed) installed = true; else uninstalled = true;
                // File actions need at least one selected font whose file exists.
                if (sample.FileName.HasData() && File.Exists(sample.FileName)) hasFile = true;
                if (sample.RenderErrors.Count > 0) hasErrors = true;
            }

            mnuInstall.Visible = uninstalled;
            mnuUninstall.Visible = installed;
            mnuActivate.Visible = inactive;
            mnuDeactivate.Visible = active;
            mnuDeleteFontFile.Visible = hasFile;
            mnuAddToFontList.Visible = FontBrowsingMode != FontBrowsingModes.FontBag;
            mnuRemoveFromFontBag.Visible = FontBrowsingMode == FontBrowsingModes.FontBag;
            toolStripSeparator2.Visible = hasFile;
            mnuOpenInWindowsViewer.Visible = hasFile;
            mnuShowInFolder.Visible = hasFile;
            toolStripSeparator5.Visible = hasErrors;
            mnuViewStackTrace.Visible = hasErrors;
        }

        /// <summary>
        /// Collects the samples of the selected cells. Each row appears once, even though a
        /// full-row selection has many cells per row.
        /// </summary>
        private FontList GetSelectedSamples()
        {
            FontList fonts = new FontList();
            return
                dgvFonts.SelectedCells.Cast<DataGridViewCell>()
                    .AsParallel()
                    .Aggregate(fonts, (fonts1, cell) =>
                    {
                        FontSample sample = cell.OwningRow.DataBoundItem as FontSample;
                        // A row whose sample is gone (the list was just emptied) has none.
                        if (sample != null && !fonts1.Contains(sample))
                            fonts1.Add(sample);
                        return fonts;
                    }
                    );
        }

        /// <summary>
        /// Same as above, but built from the selected rows.
        /// </summary>
        private FontSampleCollection GetSelectedFontSamples()
        {
            FontSampleCollection selectedFontSamples = new FontSampleCollection();
            for (int i = 0; i < dgvFonts.SelectedRows.Count; i++)
            {
                DataGridViewRow row = dgvFonts.SelectedRows[i];
                FontSample sample = row.DataBoundItem as FontSample;
                if (sample != null && !selectedFontSamples.Contains(sample))
                    selectedFontSamples.Add(sample);
            }

            return selectedFontSamples;
        }

        /// <summary>
        /// Builds a bag from the selected fonts that have a file name; fonts without one are logged
        /// and skipped.
        /// </summary>
        private FontBag GetSelectedFonts()
        {
            FontBag fonts = new FontBag();
            return
                dgvFonts.SelectedCells.Cast<DataGridViewCell>()
                    .AsParallel()
                    .Aggregate(fonts, (fonts1, cell) =>
                    {

                        FontSample sample = cell.OwningRow.DataBoundItem as FontSample;
                        if (sample == null) return fonts;
                        if (sample.FileName.IsNotNullOrEmpty())
                        {
                            FontBagFont font = new FontBagFont(sample);
                            if (!fonts1.Contains(font))
                                fonts1.Add(sample);
                        }
                        else
                        {
                            Log.Warn("Font '{0}' does not have an associated filename. Skipping.", sample.ToString());
                        }
                        return fonts;
                    }
                    );
        }

        private void dgvFonts_SelectionChanged(object sender, EventArgs e)
        {
            // Nothing is updated while the grid is empty or has no selection.
            if (dgvFonts.RowCount == 0) return;
            if (dgvFonts.SelectedCells.Count == 0) return;

            FontBag selectedFonts = GetSelectedFonts();

            if (Shell == null) return;
            // The details pane, when there is one, gets the selected samples.
            if (Shell.Details != null) Shell.Details.SetObjects(GetSelectedFontSamples());

            if (selectedFonts.Fonts.Count == 0)
            {
                Shell.SetSelectionStatus("");
            }
            else if (selectedFonts.Fonts.Count == 1)
            {
                // A single font reads, for example, "Arial Bold (arialbd.ttf)": the family, the
                // style unless Regular, and the file name. Several read "3 selected".
                FontBagFont font = selectedFonts.Fonts[0];
                string statusText = font.FamilyName;
                if (font.Style != FontStyleFlags.None) statusText += " {0}".T(font.Style);
                if (font.FileName != null)
                {
                    statusText += " ({0})".T(new FileInfo(font.FileName).Name);
                }
                Shell.SetSelectionStatus(statusText);
            }
            else
            {
                Shell.SetSelectionStatus("{0} selected".T(selectedFonts.Fonts.Count));
            }
        }

        private void dgvFonts_MouseDown(object sender, MouseEventArgs e)
        {
            System.Windows.Forms.DataGridView.HitTestInfo info = dgvFonts.HitTest(e.X, e.Y);
            // Saved for the double-click handler, which needs to know where the press landed.
            _clickedRowIndex = info.RowIndex;
            _clickedColIndex = info.ColumnIndex;
        }

        private void dgvFonts_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A header double-click fits the column to all cells once, then turns auto-sizing off
            // so the user can resize it again.
            if (_clickedRowIndex == -1)
            {
                DataGridViewColumn column = dgvFonts.Columns[_clickedColIndex];
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            }
        }

        private void dgvFonts_DragDropStarted(object sender, MouseEventArgs e)
        {
            FontList samples = GetSelectedSamples();
            // Marking the source lets DoDrop tell a reorder within this grid from fonts dropped
            // from elsewhere.
            samples.Source = sender;
            DragDropEffects result = dgvFonts.DoDragDrop(samples, DragDropEffects.Move);
        }

        private void dgvFonts_MultiSelectStarted(object sender, MouseEventArgs e)
        {
        }

        private void dgvFonts_DragOver(object sender, DragEventArgs e)
        {
            // Dropped files: a .fontbag always moves, and font files move, or copy with Ctrl.
            // Other files leave the effect unchanged.
            string[] objects = (string[])e.Data.GetData(DataFormats.FileDrop);
            DragDropEffects effect = DragDropEffects.Move;
            if (Control.ModifierKeys.HasFlag(Keys.Control))
                effect = DragDropEffects.Copy;

            if (objects != null)
            {
                foreach (string obj in objects)
                {
                    if (Path.GetExtension(obj).ToLower() == ".fontbag")
                        e.Effect = DragDropEffects.Move;
                    else if (FontFile.IsFontFile(obj))
                        e.Effect = effect;
                }
            }
            else
            {
                FontList samples = e.Data.GetData(typeof(FontList)) as FontList;
                if (samples == null) return;

                int index = GetDragEventIndex(e);
                // During an internal drag, the grid is repainted only when the row under the
                // cursor changes, so the red marker follows it.
                if (_mouseOverRowIndex != index)
                {
                    dgvFonts.Invalidate();
                    _mouseOverRowIndex = index;
                }

                e.Effect = DragDropEffects.Move;
            }
        }

        private void dgvFonts_DragDrop(object sender, DragEventArgs e)
        {
            DoDrop(sender, e);
            _mouseOverRowIndex = -99;
            dgvFonts.Invalidate();
        }

        /// <summary>
        /// Converts the screen point to grid coordinates; the result is -1 when no row is under it.
        /// </summary>
        private int GetDragEventIndex(DragEventArgs e)
        {
            Point clientPt = dgvFonts.PointToClient(new Point(e.X, e.Y));
            return dgvFonts.HitTest(clientPt.X, clientPt.Y).RowIndex;
        }

        /// <summary>
        /// Handles drops in this order: a .fontbag opens in bag mode, other files are copied into
        /// the current folder (moved with Shift), a drag from this grid reorders rows, and fonts
        /// from another list are added. Every path needs the Move effect, and the result says
        /// whether the drop was used.
        /// </summary>
        public bool DoDrop(object sender, DragEventArgs e)
        {
            bool handled = false;

            // Done
            _mouseOverRowIndex = -1;

            if (e.Effect != DragDropEffects.Move) return handled;

            string[] objects = (string[])e.Data.GetData(DataFormats.FileDrop);

            if (objects != null)
            {
                foreach (string obj in objects)
                {
                    // Only the first .fontbag is opened, and the rest of the drop is ignored.
                    if (Path.GetExtension(obj) == ".fontbag")
                    {
                        FontBrowsingMode = FontBrowsingModes.FontBag;
                        OpenFontBag(obj);
                        handled = true;
                        return handled;
                    }
                }
            }

            if (objects != null)
            {
                DragDropEffects effect = DragDropEffects.Copy;
                if (Control.ModifierKeys.HasFlag(Keys.Shift)) effect = DragDropEffects.Move;
                DirectoryInfo destInfo = new DirectoryInfo(_currentFolder);
                switch (effect)
                {
                    case DragDropEffects.Move:
                        FileCopier.MoveFiles(destInfo, objects);
                        break;

                    case DragDropEffects.Copy:
                        FileCopier.CopyFiles(destInfo, objects);
                        break;
                }
                handled = true;
                return handled;
            }

            FontList samples = e.Data.GetData(typeof(FontList)) as FontList;
            if (samples == null) return handled;

            // Reordering within this grid.
            if (samples.Source == sender)
            {
                handled = true;


                int count = samples.Count;
                DataGridViewSelectedRowCollection rows = dgvFonts.SelectedRows;
                if (rows.Count == 0) return true;
                int index = rows[0].Index;


                Point clientPt = dgvFonts.PointToClient(new Point(e.X, e.Y));
                int newIndex = GetDragEventIndex(e);
                int insertIndex;

                // A drop below the rows is taken only when the last row is on screen and the point
                // is lower than one row's height.
                if (newIndex < 0)
                {
                    DataGridViewRow firstRow = dgvFonts.Rows[dgvFonts.FirstDisplayedCell.RowIndex];
                    if (clientPt.Y < firstRow.Height)
                    {
                        return true;
                    }

                    int lastRowIndex = firstRow.Index + dgvFonts.DisplayedRowCount(true) - 1;
                    if (lastRowIndex < dgvFonts.Rows.Count - 1)
                    {
                        return true;
                    }
                }

                List<int> indices = new List<int>();
                if (index < newIndex)
                {
                    // Dragging down shifts the target by the moved count. For 10 samples, with 2
                    // rows starting at row 1 dropped on row 6, the target is 6-2=4, limited to
                    // 0..7, so the rows go to 4 and 5. Dragging up uses the target row itself, and
                    // an unchanged position does nothing.
                    insertIndex = (newIndex - count).LimitTo(0, _samples.Count - count - 1);
                }
                else if (index > newIndex)
                {
                    insertIndex = (newIndex).LimitTo(0, _samples.Count - count - 1);
                }
                else
                {
                    return true;
                }

                foreach (DataGridViewRow row in rows)
                {
                    _samples.RemoveAt(row.Index);
                }
                dgvFonts.ClearSelection();
                if (newIndex >= 0)
                {

                    for (int i = 0; i < samples.Count; i++)
                    {
                        _samples.Insert(insertIndex, samples[i]);
                        indices.Add(insertIndex + i);
                    }
                }
                else
                {
                    for (int i = 0; i < samples.Count; i++)
                    {
                        if (clientPt.Y < dgvFonts.Rows[0].Height)
                            continue;

                        // A drop below the rows appends the samples at the end.
                        _samples.Add(samples[i]);
                        indices.Add(dgvFonts.RowCount - 1);
                    }

                }
                // The moved rows end up selected.
                dgvFonts.ClearSelection();
                foreach (int ind in indices)
                    dgvFonts.Rows[ind].Selected = true;

            }
            else
            {
                handled = true;

                // Add
                foreach (FontSample sample in samples)
                {
                    // Fonts from another list are reopened here, and samples already present are
                    // skipped.
                    AddSample(sample);
                }

                OnAfterAddingSamples();


            }
            return handled;
        }

        private void dgvFonts_Click(object sender, EventArgs e)
        {
        }

        private void dgvFonts_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                System.Windows.Forms.DataGridView.HitTestInfo info = dgvFonts.HitTest(e.X, e.Y);
                if (info.Type == DataGridViewHitTestType.None)
                {
                    // A click on empty grid space clears the selection and the current cell.
                    dgvFonts.ClearSelection();
                    dgvFonts.CurrentCell = null;
                }
            }
        }

        /// <summary>
        /// Draws the red insertion marker while the left button drags. Over a row, the line goes
        /// along that row's top edge; below all rows, it goes under the last row.
        /// </summary>
        private void dgvFonts_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (Control.MouseButtons != MouseButtons.Left)
            {
                return;
            }

            if (_mouseOverRowIndex < -1) return;

            Point clientPt = dgvFonts.PointToClient(Control.MousePosition);

            int rowIndex = dgvFonts.HitTest(clientPt.X, clientPt.Y).RowIndex;
            if (rowIndex == -1)
            {
                if (dgvFonts.Rows.Count > 0 && clientPt.Y > dgvFonts.Rows[0].Height && e.RowIndex == dgvFonts.Rows.Count - 1)
                {
                    Pen deco = new Pen(Color.Red, 2);
                    e.Graphics.DrawLine(deco, e.CellBounds.Left, e.CellBounds.Bottom + 1, e.CellBounds.Right, e.CellBounds.Bottom + 1);
                }
            }

            if (e.RowIndex == _mouseOverRowIndex && _mouseOverRowIndex <= dgvFonts.RowCount)
            {
                Pen deco = new Pen(Color.Red, 2);
                e.Graphics.DrawLine(deco, e.CellBounds.Left, e.CellBounds.Top - 1, e.CellBounds.Right, e.CellBounds.Top - 1);
            }
        }

        /// <summary>
        /// Makes a new sample from the dropped sample's file and face index, with the current size
        /// and text, skipping samples already listed. It is rendered synchronously so the column
        /// can be widened at once.
        /// </summary>
        public void AddSample(FontSample sample)
        {
            if (_samples.Contains(sample)) return;

            Face face = Shell.FontLibrary.NewFace(sample.FileName, sample.Index);
            int size = (int)udSize.Value;
            string text = txtSampleText.Text;
            FontSample fontSample = new FontSample(face, new FileInfo(sample.FileName), size, text);

            AddSampleInternal(fontSample);

            fontSample.Render(true);

            CheckColumnWidth(fontSample.Image.Width);
        }

        private void btnHide_Click(object sender, EventArgs e)
        {
            // The Tag holds the panel's visible state as a bool, which ShowFilterPanel sets on its
            // first call.
            ShowFilterPanel(!(bool)btnHide.Tag);
        }

        /// <summary>
        /// The first call records the expanded height and minimum size. Hiding saves the current
        /// height, collapses the pane to the Hide button's height and fixes the splitter; showing
        /// restores both. The constructor's SizeChanged handler keeps a collapsed pane collapsed.
        /// </summary>
        public void ShowFilterPanel(bool show)
        {
            if (btnHide == null) return;
            if (btnHide.Tag == null)
            {
                _originalPanel1Height = splitContainer1.Panel1.Height;
                _minPanelHeight = splitContainer1.Panel1MinSize;
                btnHide.Tag = show;
            }

            if (show)
            {
                splitContainer1.Panel1MinSize = _minPanelHeight;
                splitContainer1.SplitterDistance = _originalPanel1Height;
                splitContainer1.SplitterWidth = 4;
                splitContainer1.IsSplitterFixed = false;
                tabControl1.Show();
                btnHide.Text = "Hide";
            }
            else
            {
                _originalPanel1Height = splitContainer1.Panel1.Height;
                splitContainer1.Panel1MinSize = 0;
                splitContainer1.SplitterDistance = btnHide.Height;
                splitContainer1.IsSplitterFixed = true;
                splitContainer1.SplitterWidth = 1;
                tabControl1.Hide();
                btnHide.Text = "Show";
            }
            btnHide.Tag = show;
        }

        private void ShowPageLinks(bool show)
        {
            if (dgvFonts == null) return;
            if (btnPrevPage == null) return;

            _pageLinksVisible = show;

        }

        private void mnuAddToFontList_Click(object sender, EventArgs e)
        {
            FontList samples = GetSelectedSamples();
            foreach (FontSample fontSample in samples)
            {
                // Selected fonts go to the shell's FontBag.
                Shell.FontBag.AddSample(fontSample);
            }
        }

        private void mnuRemoveFromFontBag_Click(object sender, EventArgs e)
        {
            RemoveSelectedSamples();
        }

        private void btnOpen_ButtonClick(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.AddExtension = true;
            dialog.Filter = "FontBag Files|*.fontbag|All files (*.*)|*.*";
            dialog.DefaultExt = ".fontbag";
            dialog.Multiselect = false;
            dialog.SupportMultiDottedExtensions = true;
            dialog.Title = "Open a FontBag file";
            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                OpenFontBag(dialog.FileName);
            }
        }

        private void mnuOpenFontBag_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            // The recent-bag menu item's text is the file path.
            OpenFontBag((string)item.Text);
        }

        /// <summary>
        /// Asks to save unsaved changes first, then replaces the list with the bag's fonts. The
        /// bag's text and size go into the boxes; the size is clamped to 1..200, so 300 becomes
        /// 200. Each font path is resolved against the bag's folder, and a face is opened only when
        /// the file exists. The bag then becomes the current one and joins the recent list.
        /// </summary>
        public void OpenFontBag(string filename)
        {
            FormClosingEventArgs thisArgs = new FormClosingEventArgs(CloseReason.None, false);
            PromptSaveIfDirtyOnOpen(thisArgs);
            if (thisArgs.Cancel) return;

            // The list is emptied before the bag file is read.
            _samples.Clear();

            FileInfo fontbagInfo = new FileInfo(filename);
            DirectoryInfo bagDirInfo = new DirectoryInfo(Path.GetDirectoryName(filename));
            FontBag fontBag = FontBag.Open(fontbagInfo.FullName);
            if (fontBag == null) return;

            string text = fontBag.SampleText;
            txtSampleText.Text = text;

            int size = fontBag.PointSize;
            udSize.Value = Math.Max(udSize.Minimum, Math.Min(udSize.Maximum, size));

            int count = 0;
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            foreach (FontBagFont font in fontBag.Fonts)
            {
                font.SetAbsoluteFrom(bagDirInfo, font.FileName);
                Face face = null;
                if (File.Exists(font.FileName))
                    face = Shell.FontLibrary.NewFace(font.FileName, font.Index);
                FontSample sample = new FontSample(face, new FileInfo(font.FileName), size, text);
                AddSampleInternal(sample);
                // Rendered synchronously, so the image width is known for the column.
                sample.Render(true);
                CheckColumnWidth(sample.Image.Width);
                count++;
            }

            // Only logs the count message here.
            GetFontCountMessage(count, stopwatch.ElapsedMilliseconds);


            _lastSaved = filename;
            _lastFontBag = fontBag;
            btnSave.Enabled = true;
            mruFontBags.Add(filename);
            Settings.MostRecentlyUsedFontBags = mruFontBags.Serialize();
            Settings.Save();
            foreach (string mruName in mruFontBags.Items)
            {
                ToolStripMenuItem recentItem = new ToolStripMenuItem(mruName, null, mnuOpenFontBag_Click);
                btnOpen.DropDownItems.Insert(0, recentItem);
            }
            // A freshly opened bag counts as unchanged.
            _samples.ClearDirty();
            _started = true;
        }

        public void PromptSaveIfDirtyOnOpen(FormClosingEventArgs e)
        {
            if (Dirty)
            {
                // The dialog result maps as follows: 1 saves, 2 discards, and 3 or -1 (the dialog
                // closed) cancel the open.
                switch (Dialog.ShowQuestionModal("Do you want to save first?", "The existing FontBag has unsaved changes.\n", "Save changes", "Discard changes", "Cancel opening"))
                {
                    case -1: e.Cancel = true; break;
                    case 1: Save(); break;
                    case 2: break;
                    case 3: e.Cancel = true; break;
                }
            }
        }

        private void btnSaveAs_Click(object sender, EventArgs e)
        {
            SaveAs(null);
        }

        /// <summary>
        /// With no bag given, asks for a file name and path handling (Move preselected) and builds
        /// a bag from the samples. Each font path is then rewritten: Copy copies the file into the
        /// bag's folder and keeps only its name, Absolute makes the path absolute against that
        /// folder, Move makes it relative to it, and Leave keeps it. For example, Copy of
        /// D:\src\a.ttf for E:\bags\x.fontbag copies the file to E:\bags and stores "a.ttf".
        /// </summary>
        private void SaveAs(FontBag fontbag)
        {
            if (fontbag == null)
            {
                SaveFontBagDialog dialog = new SaveFontBagDialog();
                dialog.AddExtension = true;
                dialog.Filter = "FontBag Files (*.fontbag)|*.fontbag|All files (*.*)|*.*";
                dialog.DefaultExt = ".fontbag";
                dialog.Title = "Save a FontBag file";
                dialog.FontFileHandling = Fonty.FontFileHandling.Move;
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    fontbag = new FontBag(_samples);
                    fontbag.Filename = dialog.FileName;
                    fontbag.FontFileHandling = dialog.FontFileHandling;
                    mruFontBags.Add(dialog.FileName);
                    Settings.MostRecentlyUsedFontBags = mruFontBags.Serialize();
                    Settings.Save();
                }
                else
                {
                    return;
                }
            }

            string filename = fontbag.Filename;
            FileInfo fileInfo = new FileInfo(filename);
            DirectoryInfo bagDirInfo = new DirectoryInfo(Path.GetDirectoryName(filename));

            if (fontbag.Fonts != null)
            {
                foreach (FontBagFont font in fontbag.Fonts)
                {
                    switch (fontbag.FontFileHandling)
                    {
                        case FontFileHandling.Copy:
                            List<string> files = new List<string>();
                            files.Add(font.FileName);
                            font.FileName = Path.GetFileName(font.FileName);
                            Log.Info("Copying from : {0}", bagDirInfo.FullName);
                            Log.Info("Copying files: {0}", files);
                            FileCopier.CopyFiles(bagDirInfo, files.ToArray());
                            break;
                        case FontFileHandling.Absolute:
                            font.SetAbsoluteFrom(bagDirInfo, font.FileName);
                            break;
                        case FontFileHandling.Move:
                            font.SetRelativeTo(bagDirInfo);
                            break;
                        case FontFileHandling.Leave:
                            break;
                    }
                }
            }

            Log.Info("Saving FontBag: {0}", filename);
            // A failed save leaves the last path, the current bag and the dirty flag as they were.
            if (fontbag.Save(fileInfo, bagDirInfo, txtSampleText.Text, (int)udSize.Value) == null) return;
            _lastSaved = filename;
            _lastFontBag = fontbag;
            _samples.ClearDirty();

            btnSave.Enabled = true;
            mruFontBags.Add(filename);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Save();
        }

        public void Save()
        {
            // The bag's fonts are the list's samples: Remove and Clear change only the samples.
            if (_lastFontBag != null) _lastFontBag.Fonts = _samples.All.Select(s => new FontBagFont(s)).ToList();
            // Without a current bag, SaveAs asks for a file name.
            SaveAs(_lastFontBag);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Empties the list and forgets the saved path; the current bag object is kept.
            _samples.Clear();
            _lastSaved = null;
            btnSave.Enabled = false;
        }

        private void toolStrip1_MouseHover(object sender, EventArgs e)
        {
            // Hovering over or leaving the strip starts the hide countdown. ResetMouseEventArgs
            // lets MouseHover fire again.
            if (toolStrip1.Visible) HideToolstrip();
            ResetMouseEventArgs();
        }

        private void toolStrip1_MouseLeave(object sender, EventArgs e)
        {
            if (toolStrip1.Visible) HideToolstrip();
            ResetMouseEventArgs();
        }

        private void dgvFonts_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            Point pt = dgvFonts.PointToClient(Cursor.Position);

            // Reveals the strip when the cursor touches the top edge, and starts hiding it once
            // the cursor is below the strip.
            if (pt.Y <= AUTO_HIDE_TOOLBAR_SENSITIVITY)
                ShowToolstrip();
            else if (pt.Y > toolStrip1.Height)
                HideToolstrip();
            ResetMouseEventArgs();
        }

        private void ShowToolstrip()
        {
            Control originalParent = toolStrip1.Parent;

            FitWithin(dgvFonts, toolStrip1);

            toolStrip1.Visible = true;

        }

        /// <summary>
        /// Places the control inside the grid, 1 pixel from the top-left corner, as wide as the
        /// client area minus the vertical scroll bar. A client width of 545 with a 17-pixel scroll
        /// bar gives 526.
        /// </summary>
        private void FitWithin(ELLARIO.Fonty.Controls.DataGridView dgv, Control fittedControl)
        {
            fittedControl.Parent = dgv;
            fittedControl.Left = 1;
            fittedControl.Top = 1;
            int verticalScrollBarWidth = dgv.VerticalScrollBar.Visible ? dgv.VerticalScrollBar.Width : 0;
            fittedControl.Width = dgv.ClientSize.Width - 2 - verticalScrollBarWidth;
        }

        /// <summary>
        /// Positions the strip again and (re)starts a 1.5 s countdown. The tick hides the strip
        /// only when the cursor is no longer in the strip's band.
        /// </summary>
        private void HideToolstrip()
        {
            if (tmrToolStripHide == null)
            {
                tmrToolStripHide = new Timer();
                tmrToolStripHide.Tick += tmrToolstipHide_Tick;
            }

            FitWithin(dgvFonts, toolStrip1);

            tmrToolStripHide.Interval = 1500; // ms
            tmrToolStripHide.Enabled = true;
        }

        private void tmrToolstipHide_Tick(object sender, EventArgs e)
        {
            // While the cursor stays within the strip's height, the countdown restarts instead of
            // hiding.
            if (dgvFonts.PointToClient(Cursor.Position).Y.IsBetween(0, toolStrip1.Height, true))
            {
                HideToolstrip();
            }
            else
            {
                toolStrip1.Visible = false;
                tmrToolStripHide.Enabled = false;
            }
        }

        private void btnClickDrag_DragAndDrop_CheckStateChanged(object sender, EventArgs e)
        {
            UpdateClickDragMode(sender);
        }

        bool _updatingClickDragMode = false;
        /// <summary>
        /// Makes the three click-drag buttons behave as radio buttons. Changing Checked raises
        /// CheckStateChanged, which re-enters here, so the flag stops the recursion. Clicking the
        /// checked button checks it again, so one mode always stays selected.
        /// </summary>
        private void UpdateClickDragMode(object sender)
        {
            if (_updatingClickDragMode) return;
            _updatingClickDragMode = true;

            ToolStripButton clickedButton = sender as ToolStripButton;
            btnClickDrag_DragAndDrop.Checked = false;
            btnClickDrag_MultiSelect.Checked = false;
            btnClickDrag_Smart.Checked = false;
            clickedButton.Checked = true;

            if (btnClickDrag_DragAndDrop.Checked)
            {
                dgvFonts.ClickDragMode = ClickDragModes.DragAndDrop;
            }
            else if (btnClickDrag_MultiSelect.Checked)
            {
                dgvFonts.ClickDragMode = ClickDragModes.MultiSelect;
            }
            else
            {
                dgvFonts.ClickDragMode = ClickDragModes.Smart;
            }

            _updatingClickDragMode = false;
        }

        private void btnClickDrag_MultiSelect_CheckStateChanged(object sender, EventArgs e)
        {
            UpdateClickDragMode(sender);
        }

        private void btnClickDrag_Smart_CheckStateChanged(object sender, EventArgs e)
        {
            UpdateClickDragMode(sender);
        }

        /// <summary>
        /// For column 0 the sample is rendered and its image supplied; any other column gets a
        /// "column,row" text such as "3,7".
        /// </summary>
        private void dgvFonts_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            FontSample sample = _samples[e.RowIndex];

            if (e.ColumnIndex == 0)
            {
                sample.Render(false);
                e.Value = sample.Image;
            }
            else
            {
                e.Value = "{0},{1}".T(e.ColumnIndex, e.RowIndex);
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Clears the list and forces a reload of the folder in the box; any exception is
            // ignored.
            try
            {
                _samples.Clear();
                LoadSelectedFolder(true);
            }
            catch
            { }
        }

        private void dgvFonts_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void dgvFonts_KeyUp(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects all rows, and Delete, when rows are selected, goes to
            // RemoveOrDeleteSelectedSamples.
            if (e.Modifiers == Keys.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.A:
                        dgvFonts.SelectAll();
                        e.Handled = true;
                        break;
                }
            }
            else
            {
                switch (e.KeyCode)
                {
                    case Keys.Delete:
                        if (dgvFonts.SelectedRows.Count == 0) return;
                        RemoveOrDeleteSelectedSamples();
                        e.Handled = true;
                        break;
                }
            }
        }


        private void RemoveOrDeleteSelectedSamples()
        {
        }

        /// <summary>
        /// Removes the selected fonts from the list only, after a confirmation such as "Do you want
        /// to remove 3 fonts from this list?". Answer 1 means Remove.
        /// </summary>
        private void RemoveSelectedSamples()
        {

            int count = dgvFonts.SelectedRows.Count;
            if (count == 0) return;

            string message = "Do you want to remove {0} font{1} from this list?".T(count, count == 1 ? "" : "s");
            if (Dialog.ShowQuestionModal(message, "", "Remove", "Keep") == 1)
            {
                foreach (FontSample sample in GetSelectedSamples())
                {
                    _samples.Remove(sample);
                }
            }
        }

        /// <summary>
        /// Deletes the selected font files, either permanently (answer 1) or to the Recycle Bin
        /// (answer 2), and removes them from the list. Answers 3 and -1 cancel.
        /// </summary>
        private void DeleteSelectedSamples()
        {
            FontList samples = GetSelectedSamples();
            int count = samples.Count;
            if (count == 0) return;
            string message;
            if (count == 1)
                message = new FileInfo(samples[0].FileName).Name;
            else
                message = "{0} font files".T(count);

            int answer = Dialog.ShowQuestionModal("Delete {0}?".T(message), "Are you sure you want to delete {0}?".T(message), "Delete permanently", "Send to Recycle Bin", "Cancel");

            if (answer == -1 || answer == 3) return;

            int deletedCount = 0;
            string exceptionMessage = "";
            foreach (FontSample sample in samples)
            {
                try
                {
                    string filename = sample.FileName;
                    if (!File.Exists(filename))
                    {
                        continue;
                    }

                    if (answer == 1) File.Delete(filename);
                    if (answer == 2) Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(filename, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                    // A file counts as deleted only when it is gone afterwards. A file already
                    // missing is skipped without counting, so it is reported among those not
                    // deleted.
                    if (!File.Exists(filename))
                    {
                        deletedCount++;
                        _samples.Remove(sample);
                    }
                }
                catch(Exception e)
                {
                    // Only the last exception message is kept for the report.
                    exceptionMessage = e.Message;
                }
            }

            if (deletedCount != samples.Count)
            {
                if (samples.Count == 1)
                {
                    Dialog.ShowError("The font file could not be deleted", "{0}\n{1}".T(samples[0].FileName, exceptionMessage));
                }
                else
                {
                    Dialog.ShowError("Not all of the selected font files could be deleted", 
                    "{0} of {1} font files could not be deleted.".T(samples.Count - deletedCount, samples.Count));
                }
            }
        }

        private void dgvFonts_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            // Header cells get no tooltip. Column 0 lists the sample's render errors, one per
            // line.
            if (e.RowIndex < 0) return;
            switch (e.ColumnIndex)
            {
                case 0:
                    FontSample sample = _samples[e.RowIndex];
                    if (sample.RenderErrors.Count > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (ELLARIO.Utility.Diagnostics.Error error in sample.RenderErrors)
                        {
                            sb.AppendLine(error.Message);
                        }
                        e.ToolTipText = sb.ToString();
                    }
                    else
                        e.ToolTipText = "";
                    break;
                default:
                    e.ToolTipText = "";
                    break;
            }
        }

        private void cboFontFolder_TextChanged(object sender, EventArgs e)
        {
            // Only the first text seeds the current folder and the history; later edits in the box
            // load nothing.
            if (_currentFolder == null)
            {
                _currentFolder = cboFontFolder.Text;
                _nav.AddNew(_currentFolder);
            }
        }

        private void mnuDeleteFontFile_Click(object sender, EventArgs e)
        {
            DeleteSelectedSamples();
        }

        private void btnSampleForeColor_ColorChanged(object sender, EventArgs e)
        {
            Color selectedColor = btnSampleForeColor.Color;

            // The fore color is saved, and all fonts are reloaded unless setup is still running.
            SampleForeColor = btnSampleForeColor.Color;
            Settings.SampleForeColor = SampleForeColor;
            Settings.Save();

            if (!_initializing) LoadFonts();
        }

        private void btnSampleBackColor_ColorChanged(object sender, EventArgs e)
        {
            Color selectedColor = btnSampleBackColor.Color;

            // The background is saved and added to the palettes without a reload, since it is
            // drawn by the grid.
            SampleBackColor = selectedColor;
            Settings.SampleBackColor = selectedColor;
            Settings.Save();

            UpdateColorPalettes(selectedColor);
        }

        private void btnSampleErrorForeColor_ColorChanged(object sender, EventArgs e)
        {
            Color selectedColor = btnSampleErrorForeColor.Color;

            SampleErrorForeColor = selectedColor;
            // The error color also goes to the shared fallback renderer.
            FallbackFontRenderer.SetForeColor(selectedColor);
            Settings.SampleErrorForeColor = selectedColor;
            Settings.Save();

            UpdateColorPalettes(selectedColor);
        }


        private void btnCharErrorBackColor_ColorChanged(object sender, EventArgs e)
        {
            Color selectedColor = btnCharErrorBackColor.Color;

            CharErrorBackColor = selectedColor;
            Settings.CharErrorBackColor = selectedColor;
            Settings.Save();

            UpdateColorPalettes(selectedColor);
        }

        /// <summary>
        /// Adds the color once to each of the four buttons' custom colors, so any picker can reuse
        /// it.
        /// </summary>
        private void UpdateColorPalettes(Color color)
        {
            List<ToolStripColorPickerSplitButton> buttons = new List<ToolStripColorPickerSplitButton>();
            buttons.Add(btnSampleForeColor);
            buttons.Add(btnSampleBackColor);
            buttons.Add(btnSampleErrorForeColor);
            buttons.Add(btnCharErrorBackColor);

            foreach (ToolStripColorPickerSplitButton button in buttons)
            {
                if (button.Host.CustomColors.Contains(color))
                {
                    continue;
                }

                button.Host.CustomColors.Add(color);
            }
        }

        private bool _loadingSubfoldersInDropDown = false;
        /// <summary>
        /// The sample text from before casing was applied. Choosing "uncased" puts it back, and the
        /// reload timer's tick clears it.
        /// </summary>
        private string _uncasedText = null;

        /// <summary>
        /// Replaces the box's items with the subfolders of the typed folder, if that folder exists.
        /// </summary>
        private void cboFontFolder_DropDown(object sender, EventArgs e)
        {
            if (!Directory.Exists(cboFontFolder.Text)) return;
            _loadingSubfoldersInDropDown = true;
            cboFontFolder.Items.Clear();
            string[] folders = Directory.EnumerateDirectories(cboFontFolder.Text).ToArray();
            cboFontFolder.Items.AddRange(folders);
            _loadingSubfoldersInDropDown = false;
        }

        private void btnIncludeSubfolders_Click(object sender, EventArgs e)
        {
            // Switching the mode may already start a load, and LoadFonts returns while the worker
            // is busy, so only one load runs.
            if (btnIncludeSubfolders.Checked)
            {
                FontBrowsingMode = FontBrowsingModes.FolderAndSubfolders;
                btnIncludeSubfolders.Image = ELLARIO.Resources.Icons.Icons64.Checkmark;
            }
            else
            {
                FontBrowsingMode = FontBrowsingModes.Folder;
                btnIncludeSubfolders.Image = RenderStatusImages.Blank;
            }

            if (!_initializing) LoadFonts();
        }

        private void mnuViewStackTrace_Click(object sender, EventArgs e)
        {
            // Uses the first selected row and writes each render error's severity, timestamp,
            // message and stack trace into a new text window.
            FontSample sample = dgvFonts.SelectedRows[0].DataBoundItem as FontSample;

            RTFDocument doc = Shell.OpenTextWindow(sample.Name);
            RichTextBoxFormatter formatter = doc.Formatter;
            formatter.AppendBold("Stacktrace for {0}\n", sample.Name);
            formatter.AppendLine();
            formatter.SetMonospace();
            foreach (ELLARIO.Utility.Diagnostics.Error error in sample.RenderErrors)
            {
                formatter.Append("Severity : ").AppendBold("{0}\n", error.Severity);
                formatter.Append("Timestamp: ").AppendBold("{0}\n", error.Timestamp);
                formatter.Append("{0}\n", error.Message);
                // A character the font lacks is an error with no stack trace.
                if (error.StackTrace != null) formatter.AppendLine(error.StackTrace);
                formatter.AppendLine();
            }
        }

        private void txtFileSearch_TextChanged(object sender, EventArgs e)
        {
            // Every keystroke reloads the current folder and its subfolders, with the search text
            // used as the file-name pattern.
            LoadFonts(_currentFolder, txtFileSearch.Text, true);
            Shell.Debug("Searched for {0}".T(txtFileSearch.Text));
        }

        private void txtSampleText_Validated(object sender, EventArgs e)
        {
            // The sample text is saved only when the box is validated, not on each keystroke.
            Settings.SampleText = txtSampleText.Text;
            Settings.Save();
        }

        private void cboSpecialSampleStrings_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The chosen entry's text becomes the sample, and then the current casing is applied
            // to it.
            KeyValuePair<string, string> item = (KeyValuePair<string, string>)cboSpecialSampleStrings.SelectedItem;
            txtSampleText.Text = item.Value;
            ApplyCasing();
        }

        private void cboSampleCase_SelectedIndexChanged(object sender, EventArgs e)
        {
            ApplyCasing();
        }

        /// <summary>
        /// Applies the chosen casing to the sample text, saves the choice and re-renders. With
        /// "Hello" and lower case, "Hello" is kept aside and the box shows "hello"; "uncased" puts
        /// the kept text back while it is still set.
        /// </summary>
        public void ApplyCasing()
        {
            switch (cboSampleCase.SelectedIndex)
            {
                case 0: // uncased
                    if (_uncasedText != null)
                        txtSampleText.Text = _uncasedText;
                    break;
                case 1: // lower
                    if (_uncasedText == null)
                        _uncasedText = txtSampleText.Text;
                    txtSampleText.Text = txtSampleText.Text.ToLower();
                    break;
                case 2: // upper
                    if (_uncasedText == null)
                        _uncasedText = txtSampleText.Text;
                    txtSampleText.Text = txtSampleText.Text.ToUpper();
                    break;
            }

            // The selected value is either a name and enum pair or the enum itself; both are
            // stored as the saved casing.
            object value = cboSampleCase.SelectedValue;
            if (value.GetType() == typeof(KeyValuePair<string, Enum>))
            {
                KeyValuePair<string, Enum> pair = (KeyValuePair<string, Enum>)value;
                Settings.SampleCasing = (Casing)pair.Value;
            }
            else
            {
                Settings.SampleCasing = (Casing)value;
            }

            ReloadFonts();
        }

        public void AbortLoadingFonts()
        {
            // Only sets the flag; the worker stops at its next check.
            _abortingLoadFonts = true;
        }

        private void mnuViewDetails_Click(object sender, EventArgs e)
        {
            Shell.ShowDetailedProperties();
        }
    }
}
