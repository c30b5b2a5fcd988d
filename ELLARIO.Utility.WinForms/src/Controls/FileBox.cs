/*
 * Implements a file-path picker: a text box that shows a path shortened with a path ellipsis,
 * buttons that open an open or save dialog, and drag-and-drop of files. The full path lives in
 * Filename, while the text box often holds only a compacted display form. Dialog results, drops
 * and edited text all reach txtFile_Validated through ValidateChildren; it picks the real path,
 * re-compacts the display, stores Filename and raises the change notifications. The
 * _validateDialog flag carries state from the dialog methods to that handler. While the text box
 * has focus, the form's accept and cancel buttons are taken away and restored on leave, and
 * existence checks colour the text red and feed the tooltip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELLARIO.Utility.Extensions;

namespace ELLARIO.Utility.WinForms.Controls
{
    [DefaultBindingProperty("Text")]
    public partial class FileBox : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Set by the dialog methods just before ValidateChildren; txtFile_Validated reads it to
        /// take the path from a dialog and then clears it, so it is true only across that one
        /// validation.
        /// </summary>
        private bool _validateDialog;
        /// <summary>
        /// Backing fields for the dialogs, null until the OpenFileDialog or SaveFileDialog property
        /// is first read, so go through those properties.
        /// </summary>
        private OpenFileDialog _dlgOpen;
        private SaveFileDialog _dlgSave;
        /// <summary>
        /// Property name reported in PropertyChanged for Filename; it must match the Filename
        /// property name for binding to pick the change up.
        /// </summary>
        const string FIELD_FILENAME = "Filename";
        /// <summary>
        /// Re-entrancy guard for the Text setter: while a PropertyChanged("Text") notification
        /// runs, a nested set from a handler updates the text box but raises no second
        /// notification.
        /// </summary>
        bool _updatingText = false;
        /// <summary>
        /// Hold the form's accept and cancel buttons while the text box has focus, so the Leave
        /// handler can put them back.
        /// </summary>
        private Button _acceptButton;
        private Button _cancelButton;

        /// <summary>
        /// Stays default(Color) until the first missing-file check records a colour to restore;
        /// UpdateExistence uses default(Color) as the "nothing saved yet" marker.
        /// </summary>
        private Color _originalForeColor;
        private int _count = 0;

        #region PropertyChanged event
        object eventLock = new object();

        /// <summary>
        /// Initialised with an empty delegate so OnPropertyChanged can invoke it without a null
        /// check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        /// <summary>
        /// Adds and removes handlers on the public event above under eventLock, so subscribers
        /// through INotifyPropertyChanged and direct subscribers share one invocation list.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                lock (eventLock)
                {
                    PropertyChanged += value;
                }
            }
            remove
            {
                lock (eventLock)
                {
                    PropertyChanged -= value;
                }
            }
        }
        #endregion

        #region TextChanged event
        [Browsable(true)]
        public event TextChangedEventHandler TextChanged = delegate { };
        #endregion 

        #region TextValidated event
        public event TextValidatedEventHandler TextValidated = delegate { };
        #endregion 

        #region SaveFileSelected event
        public event SaveFileSelectedEventHandler SaveFileSelected = delegate { };
        #endregion 

        #region OpenFileSelected event
        public event OpenFileSelectedEventHandler OpenFileSelected = delegate { };
        #endregion 

        #region FileNameChanged event
        /// <summary>
        /// Raised from the Filename setter on every assignment, including an unchanged or null
        /// value.
        /// </summary>
        public event FileNameChangedEventHandler FileNameChanged = delegate { };
        #endregion 

        #region Filename property
        private string _filename = "";
        [Description("The path and filename of the selected file or initial file."),
        Bindable(true),
        Browsable(true),
        Category("File"),
        DefaultValue("")]
        public virtual string Filename
        {
            get { return _filename; }
            set
            {
                // The backing field is assigned before the text box: setting txtFile.Text fires
                // _OnTextChanged, which checks existence against _filename, so the new path must
                // already be stored.
                _filename = value;
                // With a null value or in multi-line mode the text box is left as it is; otherwise
                // it shows the path shortened to the box width, so Text and Filename can differ.
                if (value != null && !this.MultiLine)
                {
                    txtFile.Text = CompactString(value);
                }
                OnPropertyChanged(FIELD_FILENAME);
                OnFileNameChanged(EventArgs.Empty);
            }
        }
        #endregion

        #region OpenFileDialog Property
        [Browsable(false)]
        public virtual OpenFileDialog OpenFileDialog
        {
            get
            {
                // Created on first read, so Filter and InitialFolder can touch this at any time;
                // after a null set, the next read creates a fresh dialog.
                if (_dlgOpen == null) _dlgOpen = new OpenFileDialog();
                return _dlgOpen;
            }
            set
            {
                _dlgOpen = value;
            }
        }
        #endregion
        #region SaveFileDialog Property
        [Browsable(false)]
        public virtual SaveFileDialog SaveFileDialog
        {
            get
            {
                if (_dlgSave == null) _dlgSave = new SaveFileDialog();
                return _dlgSave;
            }
            set
            {
                _dlgSave = value;
            }
        }
        #endregion

        #region Filter property
        private string _filter = "All Files|*.*";
        [Description("Set the filter in the format 'Some File|*.ext1; *.ext2|All Files|*.*'")]
        [Category("File")]
        [DefaultValue("All Files|*.*")]
        public virtual string Filter 
        {
            get { return _filter; }
            set 
            {
                _filter = value;
                // Only the open dialog receives the filter; the same string also decides which
                // dropped files FilePanel_DragEnter and FilePanel_DragDrop accept.
                this.OpenFileDialog.Filter = value;
                OnPropertyChanged("Filter");
            }
        }
        #endregion
        #region InitialFolder property
        [Description("Get or set the initial directory of the dialog.")]
        [Category("File")]
        [DefaultValue(Environment.SpecialFolder.Desktop)]
        public virtual string InitialFolder
        {
            // No backing field: the value lives in the open dialog, and ShowOpenFileDialog
            // overwrites it with the current file's directory whenever a name is known.
            get { return this.OpenFileDialog.InitialDirectory; }
            set
            {
                this.OpenFileDialog.InitialDirectory = value;
                OnPropertyChanged("InitialFolder");
            }
        }
        #endregion
        #region TextBackColor property
        [Category("File")]
        [DefaultValue(typeof(Color), "Window")]
        public Color TextBackColor
        {
            get { return this.txtFile.BackColor; }
            set
            {
                this.txtFile.BackColor = value;
                OnPropertyChanged("TextBackColor");
            }
        }
        #endregion

        #region TextBox property
        /// <summary>
        /// Exposes the inner text box itself, so changes made through it bypass the Filename and
        /// notification logic here.
        /// </summary>
        public TextBox TextBox
        {
            get { return txtFile; }
        }
        #endregion 

        #region CheckPath property
        private bool _checkPath = true;
        [Description("Get or set the type of path checking performed."),
        Bindable(true),
        Browsable(true),
        Category("File"),
        DefaultValue(true)]
        public bool CheckPath
        {
            get { return _checkPath; }
            set
            {
                // When false, UpdateExistence leaves the text colour alone and UpdateToolTip never
                // shows the not-found message.
                _checkPath = value;
                OnPropertyChanged("CheckPath");
            }
        }
        #endregion

        #region OpenFileButton property
        [Browsable(false)]
        public Button OpenFileButton
        {
            get { return btnOpen; }
        }
        #endregion
        #region OpenFileButtonVisible property
        private bool _openFileButtonVisible = true;
        [Description("Gets or sets the visibility of the OpenFileButton. "),
        Bindable(true),
        Browsable(true),
        Category("File"),
        DefaultValue(true)]
        public bool OpenFileButtonVisible
        {
            get { return _openFileButtonVisible; }
            set { 
                // Stored first because UpdateLayout reads the fields, not the buttons, to choose
                // the arrangement.
                _openFileButtonVisible = value;
                this.UpdateLayout();
            }
        }
        #endregion
        #region SaveFileButtonVisible property
        private bool _saveFileButtonVisible = true;
        [Description("Gets or sets the visibility of the SaveFileButton. "),
        Bindable(true),
        Browsable(true),
        Category("File"),
        DefaultValue(true)]
        public virtual bool SaveFileButtonVisible
        {
            get { return _saveFileButtonVisible; }
            set {
                _saveFileButtonVisible = value;
                this.UpdateLayout();
            }
        }
        #endregion

        #region Text property
        [Description("Get or set the text of the filename entry box. This does not auto-compact the text within the textbox. To auto-compact the text, use the Filename property."),
        Bindable(true),
        Browsable(true),
        Category("File")]
        public override string Text {
            get { return this.txtFile.Text; }
            set
            {
                // Written straight to the text box without compacting; the write also fires
                // _OnTextChanged.
                this.txtFile.Text = value;
                if (!_updatingText)
                {
                    _updatingText = true;
                    OnPropertyChanged("Text");
                    _updatingText = false;
                }
            }
        }
        #endregion

        #region HelpfulText property
        private string _helpfulText = "";
        [Description("Gets or sets the cue banner text, the gray text when nothing has been entered."),
        Bindable(true),
        Browsable(true),
        Category("Appearance"),
        DefaultValue("")]
        public string HelpfulText
        {
            get { return _helpfulText; }
            set
            {
                // Kept here as well as passed to the text box, so the getter returns the last
                // value set through this property.
                _helpfulText = value;
                txtFile.HelpfulText = value;
                OnPropertyChanged("HelpfulText");
            }
        }
        #endregion

        #region AllowDrop property
        private bool _allowDrop = true;
        [DefaultValue(true)]
        public override bool AllowDrop
        {
            get { return _allowDrop; }
            set
            {
                // Applied to the control and to the inner text box, so drops are accepted over
                // either one.
                _allowDrop = value;
                base.AllowDrop = value;
                txtFile.AllowDrop = value;
            }
        }
        #endregion

        #region MultiLine property
        [Description("Controls whether the text of the edit control can span more than one line."),
        Bindable(true),
        Browsable(true),
        Category("Behavior"),
        DefaultValue(false)]
        public bool MultiLine
        {
            get
            {
                // No field: the text box holds the setting; when true, Filename, the dialogs and
                // validation skip compacting and leave the text as is.
                return this.txtFile.Multiline;
            }
            set
            {
                this.txtFile.Multiline = value;
            }
        }
        #endregion

        #region Public members (methods, events)


        #region Constructors
        public FileBox()
        {

            // Drag events on the control are hooked before InitializeComponent; the designer wires
            // the text box's own drag handlers, which also raise these control events.
            this.DragDrop += new DragEventHandler(this.FilePanel_DragDrop);
            this.DragEnter += new DragEventHandler(this.FilePanel_DragEnter);

            InitializeComponent();

            //Make it so that it will drag and drop onto the textbox too
            txtFile.DragDrop += new DragEventHandler(FilePanel_DragDrop);
            txtFile.DragEnter += new DragEventHandler(FilePanel_DragEnter);
            
            // Hooked after InitializeComponent so txtFile exists; every text change rechecks the
            // stored Filename and re-raises as this control's TextChanged.
            txtFile.TextChanged += _OnTextChanged;


            btnOpen.Image = ELLARIO.Resources.Icons.Icons16.Open;
            btnSave.Image = ELLARIO.Resources.Icons.Icons16.Save;
            btnSelectFolder.Image = ELLARIO.Resources.Icons.Icons16.Open;

            btnOpen.Text = "";
            btnSave.Text = "";
            btnSelectFolder.Text = "";

            // btnOpen and btnSelectFolder share a location in InitializeComponent; this keeps
            // btnOpen above the folder button where they overlap.
            btnOpen.BringToFront();

            btnOpen.Visible = _openFileButtonVisible;
            btnSave.Visible = _saveFileButtonVisible;

            txtFile.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.UpdateLayout();

            // Finds a form only if one is already reachable; the Enter handler reads the buttons
            // again on each focus, overwriting what is stored here.
            var frm = this.FindForm();
            if (frm != null)
            {
                // The casts need the form's AcceptButton and CancelButton, when set, to be Button
                // instances; a null stays null.
                _acceptButton = (Button)frm.AcceptButton;
                _cancelButton = (Button)frm.CancelButton;
            }

            // Clearing the form's accept and cancel buttons while the text box has focus keeps
            // Enter and Escape typed there from clicking a form button.
            txtFile.Enter += (o, args) =>
                                 {
                                     frm = this.FindForm();
                                     // Falls back to the sender's form when this control's lookup
                                     // finds none.
                                     if (frm == null && o is Control) frm = ((Control)o).FindForm();
                                     if (frm != null)
                                     {
                                         // Saved here, where the form is known, for Leave.
                                         _acceptButton = (Button)frm.AcceptButton;
                                         _cancelButton = (Button)frm.CancelButton;
                                         frm.AcceptButton = null;
                                         frm.CancelButton = null;
                                     }
                                 };
            // Puts back the buttons stored in _acceptButton and _cancelButton on Enter.
            txtFile.Leave += (o, args) =>
                             {
                                 frm = this.FindForm();
                                 if (frm == null && o is Control) frm = ((Control)o).FindForm();
                                 if (frm != null)
                                 {
                                     // Writes back the buttons saved on Enter, including null when
                                     // the form had none.
                                     frm.AcceptButton = _acceptButton;
                                     frm.CancelButton = _cancelButton;
                                 }
                             };

        }
        #endregion 

        private void btnOpen_Click(object sender, EventArgs e)
        {
            this.ShowOpenFileDialog();
        }

        public virtual DialogResult ShowOpenFileDialog()
        {
            OpenFileDialog.AutoUpgradeEnabled = true;
            OpenFileDialog.ShowHelp = false;

            // Seed order: the dialog's own last FileName, then Filename, then the raw text, taking
            // the first non-empty one.
            string fileName = OpenFileDialog.FileName;
            if (string.IsNullOrEmpty(fileName)) fileName = Filename;
            if (string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(txtFile.Text)) fileName = txtFile.Text;
            if (!string.IsNullOrEmpty(fileName))
            {
                // Example: seed "C:\data\in\a.csv" gives initial directory "C:\data\in\", the
                // trailing separator being appended here.
                OpenFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName) + "\\";
            }

            OpenFileDialog.FileName = fileName;
            Invalidate();

            // Blocks until closed; on Cancel only the seeded FileName and InitialDirectory have
            // changed, and the seeded name stays in the dialog for the next call.
            var dlgResult = OpenFileDialog.ShowDialog();
            if (dlgResult == DialogResult.OK)
            {
                if (!this.txtFile.Multiline)
                {
                    // Shows the compacted choice at once; txtFile_Validated then stores the full
                    // path.
                    txtFile.Text = CompactString(
                    OpenFileDialog.FileName,
                    txtFile.ClientSize.Width,
                    txtFile.Font,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.PathEllipsis);
                }
                // Must be set before ValidateChildren, which raises txtFile's Validated event; the
                // handler then takes the full path from OpenFileDialog.FileName rather than the
                // compacted text.
                this._validateDialog = true;
                this.ValidateChildren();
                // Raised after validation, so handlers already see the new Filename.
                OnOpenFileSelected(EventArgs.Empty);
            }
            this.Invalidate();
            return dlgResult;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            this.ShowSaveFileDialog();
        }

        public DialogResult ShowSaveFileDialog()
        {
            SaveFileDialog.AutoUpgradeEnabled = true;
            SaveFileDialog.ShowHelp = false;

            // Same seeding as ShowOpenFileDialog, starting from the save dialog's own FileName.
            string fileName = SaveFileDialog.FileName;
            if (string.IsNullOrEmpty(fileName)) fileName = Filename;
            if (string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(txtFile.Text)) fileName = txtFile.Text;
            if (!string.IsNullOrEmpty(fileName))
            {
                SaveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName) + "\\";
            }

            SaveFileDialog.FileName = fileName;

            var dlgResult = SaveFileDialog.ShowDialog();
            if (dlgResult == DialogResult.OK)
            {
                if (!this.txtFile.Multiline)
                {
                    txtFile.Text = CompactString(
                     SaveFileDialog.FileName,
                     txtFile.ClientSize.Width,
                     txtFile.Font,
                     TextFormatFlags.EndEllipsis | TextFormatFlags.PathEllipsis);
                }
                // Same ordering as the open path: the flag must be set before ValidateChildren so
                // Validated uses SaveFileDialog.FileName; a name left in the open dialog by a
                // cancelled open is cleared, or it would win.
                this.OpenFileDialog.FileName = "";
                this._validateDialog = true;
                this.ValidateChildren();
                OnSaveFileSelected(EventArgs.Empty);
            }
            // On Cancel the seeded name stays in the save dialog.
            return dlgResult;
        }

        private void OnOpenFileSelected(EventArgs e)
        {
            this.OpenFileSelected(this, e);
        }
        private void OnSaveFileSelected(EventArgs e)
        {
            this.SaveFileSelected(this, e);
        }
        #endregion 

        #region Protected methods and attributes (internal)

        /// <summary>
        /// Shortens to the text box's current client width and font, so the result depends on the
        /// box size at call time; a later resize does not recompact.
        /// </summary>
        protected string CompactString (string text)
        {
            return CompactString(
                text, 
                txtFile.ClientSize.Width,
                txtFile.Font,
                TextFormatFlags.EndEllipsis | TextFormatFlags.PathEllipsis);
        }
        protected static string CompactString(string text, 
            int width, 
            Font font, 
            TextFormatFlags formatflags)
        {
            // TextFormatFlags.ModifyString makes MeasureText write the shortened text into the
            // string passed in, so a private copy keeps the caller's string unchanged.
            string result = string.Copy(text);
            // Only the modified copy is kept; the measured size is discarded. Example:
            // "C:\work\projects\reports\q1.xlsx" in a narrow box may come back as
            // "C:\work\...\q1.xlsx", the path ellipsis keeping the file name.
            TextRenderer.MeasureText(result,
                font,
                new Size(width, 0),
                formatflags | TextFormatFlags.ModifyString);
            return result;
        }



        /// <summary>
        /// Puts the full path back into the text box when Filename is set; InitializeComponent
        /// wires it to btnSave.Enter.
        /// </summary>
        protected void txtFile_Enter(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(Filename))
            {
                txtFile.Text = Filename;
            }
        }
        private void txtFile_Validated(object sender, System.EventArgs e)
        {
            // Without the dialog flag the path is whatever the text box holds, typed or dropped.
            string filename = txtFile.Text;
            if (_validateDialog)
            {
                // The open dialog's name takes priority over the save dialog's; both are cleared
                // afterwards so a later validation of typed text picks up no stale dialog name.
                if (!String.IsNullOrEmpty(OpenFileDialog.FileName))
                {
                    filename = OpenFileDialog.FileName;
                }
                else if (!String.IsNullOrEmpty(SaveFileDialog.FileName))
                {
                    filename = SaveFileDialog.FileName;
                }
                this.OpenFileDialog.FileName = "";
                this.SaveFileDialog.FileName = "";
                _validateDialog = false;
            }

            if (!this.txtFile.Multiline)
                txtFile.Text = CompactString(filename);

            // Assigning Filename also raises PropertyChanged for Filename and FileNameChanged; the
            // calls below report Text and Filename again.
            Filename = filename;

            OnPropertyChanged("Text");
            OnPropertyChanged(FIELD_FILENAME);
            // Existence is checked before the repaint and tooltip refresh, so colour and tooltip
            // both reflect the new path.
            UpdateExistence(filename);
            this.Invalidate();
            UpdateToolTip();
        }
        protected void _OnTextChanged(object sender, System.EventArgs e)
        {
            _count++;
            // Checks the stored Filename, not the new text, so typing alone does not change the
            // colour until validation stores the path.
            UpdateExistence(this._filename);
            TextChanged(sender, e);
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        protected void OnFileNameChanged(EventArgs e)
        {
            FileNameChanged(this, e);
        }

        private void FilePanel_DragEnter(System.Object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Rejects anything that is not a file-drop list, such as plain text.
            if (e.Data.GetDataPresent(DataFormats.FileDrop) == false)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Accepts when any file matches: with Filter "Text|*.txt" and files "a.doc", "b.TXT",
            // the second gives ".TXT", "*.txt" is found, and the effect becomes Copy.
            bool ok = false;
            string[] s = (string[])e.Data.GetData(DataFormats.FileDrop);
            foreach (string sFile in s)
            {
                string ext = System.IO.Path.GetExtension(sFile);
                // Case-insensitive substring test against the whole filter string, descriptions
                // included; when the IsNullOrEmpty check passes, every file is accepted.
                if (this.Filter.IsNullOrEmpty() || Filter.ToLower().Contains("*" + ext.ToLower()))
                {
                    e.Effect = DragDropEffects.Copy;
                    ok = true; // found one
                    break;
                }
            }

            if (!ok) e.Effect = DragDropEffects.None;
        }

        private void FilePanel_DragDrop(System.Object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Each matching file is applied in turn, so with several matches the last one ends up
            // as Filename.
            string[] s = (string[])e.Data.GetData(DataFormats.FileDrop);
            foreach (string sFile in s)
            {
                string ext = System.IO.Path.GetExtension(sFile);
                if (this.Filter.IsNullOrEmpty() || Filter.ToLower().Contains("*" + ext.ToLower()))
                {
                    e.Effect = DragDropEffects.Move;
                    // Setting Filename compacts the text; the full path is then written back so
                    // the Validated handler, with the dialog flag clear, reads the full path from
                    // the text box during ValidateChildren, recompacts it and stores it.
                    Filename = sFile;
                    txtFile.Text = sFile;
                    this.ValidateChildren();
                    OnPropertyChanged("Text");
                    OnPropertyChanged(FIELD_FILENAME);
                }
            }
        }
        private void txtFile_DragEnter(object sender, DragEventArgs e)
        {
            // Raises this control's own DragEnter so handlers attached to the FileBox also see
            // drags over the text box, then applies the filter check to set the effect.
            this.OnDragEnter(e);
            this.FilePanel_DragEnter(sender,e);
        }
        private void txtFile_DragDrop(object sender, DragEventArgs e)
        {
            // Same pattern as txtFile_DragEnter: outside DragDrop handlers run first, then the
            // filter-based drop.
            this.OnDragDrop(e);
            this.FilePanel_DragDrop(sender, e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter and Escape return false without calling base.ProcessCmdKey, so parent
            // command-key handling is skipped for them and they continue through normal key
            // processing.
            switch (keyData)
            {
                case Keys.Enter:
                    return false;
                case Keys.Escape:
                    return false;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void txtFile_MouseHover(object sender, System.EventArgs e)
        {
            UpdateToolTip();
        }
        #endregion 

        #region Private methods and attributes (internal)

        private void UpdateExistence(string filename)
        {
            // Returns early when checking is off or the name is empty; the colour then stays as it
            // was.
            if (!this.CheckPath) return;
            if (filename.IsNullOrEmpty()) return;

            var exists = false;
            
            exists = new System.IO.FileInfo(filename).ExistsOnPath();

            if (!exists)
            {
                // The colour to restore is taken from this control's ForeColor the first time a
                // file is missing.
                if (_originalForeColor == default(Color)) _originalForeColor = this.ForeColor;
                txtFile.ForeColor = Color.Red;
            }
            else
            {
                // If no colour was saved yet, the text keeps whatever colour it has.
                if (_originalForeColor != default(Color))
                {
                    txtFile.ForeColor = _originalForeColor;
                }
            }
        }
        private void UpdateToolTip()
        {
            var title = "";
            // When the box shows a compacted or edited form, the tooltip carries the full
            // Filename; when they are equal the title stays empty.
            if (txtFile.Text != Filename)
            {
                title = Filename;
            }

            if (this.CheckPath)
            {
                if (!String.IsNullOrEmpty(Filename))
                {
                    // Uses File.Exists on Filename, while the red colour comes from
                    // UpdateExistence; a missing file replaces any title with the not-found
                    // message.
                    if (!System.IO.File.Exists(Filename))
                    {
                        title = "File not found: \n" + Filename;
                    }
                }
            }
            ToolTip1.SetToolTip(this.txtFile, title.T());
        }
        /// <summary>
        /// Places the visible buttons flush right and stretches the text box up to the leftmost
        /// one; afterwards the right anchors on the buttons and the left-right anchor on the text
        /// box keep the gaps when the control resizes.
        /// </summary>
        public void UpdateLayout()
        {
            btnSave.Visible = _saveFileButtonVisible;
            btnOpen.Visible = _openFileButtonVisible;

            // Example with Width 260, Padding.Right 0, 22-pixel buttons and txtFile.Left 0:
            // btnSave.Left = 238, btnOpen.Left = 216, txtFile.Width = 216.
            if (_openFileButtonVisible && _saveFileButtonVisible)
            {
                btnSave.Left = this.Width - this.Padding.Right - (btnSave.Width);
                btnOpen.Left = btnSave.Left - (btnOpen.Width);
                txtFile.Width = btnOpen.Left - txtFile.Left;
            }
            else if (!_openFileButtonVisible && _saveFileButtonVisible)
            {
                btnSave.Left = this.Width - this.Padding.Right - (btnSave.Width);
                txtFile.Width = btnSave.Left - txtFile.Left;
            }
            else if (_openFileButtonVisible && !_saveFileButtonVisible)
            {
                btnOpen.Left = this.Width - this.Padding.Right - (btnOpen.Width);
                txtFile.Width = btnOpen.Left - txtFile.Left;
            }
            else if (!_openFileButtonVisible && !_saveFileButtonVisible)
            {
                // With both hidden the text box runs to the right padding; no branch moves
                // btnSelectFolder.
                txtFile.Width = this.Width - this.Padding.Right - txtFile.Left;
            }
        }
        #endregion 

        #region Delegates
        /// <summary>
        /// Plain (sender, EventArgs) signatures shared by the control's custom events.
        /// </summary>
        public delegate void TextChangedEventHandler(object sender, System.EventArgs e);
        public delegate void TextValidatedEventHandler(object sender, System.EventArgs e);

        public delegate void SaveFileSelectedEventHandler(object sender, System.EventArgs e);
        public delegate void OpenFileSelectedEventHandler(object sender, System.EventArgs e);


        public delegate void FileNameChangedEventHandler(object sender, System.EventArgs e);
        #endregion 
    }
}
