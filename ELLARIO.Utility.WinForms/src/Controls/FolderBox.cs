/*
 * A composite folder picker: a text box with file-system autocompletion, a browse button that
 * opens a FolderBrowserDialog, and drag-and-drop of folders, all feeding the Folder property.
 * Setting Folder stores the full path, shows a shortened copy in the text box and raises
 * PropertyChanged and FolderChanged. Each text change then re-checks the stored path and turns the
 * text red when it is not an existing directory. While the text box has focus, the host form's
 * accept and cancel buttons are detached, and Return and Escape are kept out of command-key
 * handling. A hover tooltip shows the full path or a not-found notice.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ELLARIO.Utility.Extensions;
using System.Runtime.CompilerServices;
using System.IO;
using ELLARIO.Resources.Icons;

namespace ELLARIO.Utility.WinForms.Controls
{
    public class FolderBox : UserControl, INotifyPropertyChanged
    {

        #region Properties

        const string CATEGORY = "Folder";

        /// <summary>
        /// Created on first access, so a caller can supply its own dialog through the setter
        /// beforehand; once created it is kept, so its SelectedPath carries over from one opening
        /// to the next.
        /// </summary>
        private FolderBrowserDialog _folderBrowserDialog;
        [Browsable(false)]
        public FolderBrowserDialog FolderBrowserDialog
        {
            get
            {
                if (_folderBrowserDialog == null) 
                    _folderBrowserDialog = new FolderBrowserDialog();
                
                return _folderBrowserDialog;
            }
            set { _folderBrowserDialog = value; }
        }

        const string FIELD_FOLDER = "Folder";
        private string _folder = "";
        [Browsable(true)]
        [Category(CATEGORY)]
        [Bindable(true)]
        [DefaultValue("")]
        [Description("The path of the selected folder or initial folder.")]
        public string Folder
        {
            get { return _folder; }
            set
            {
                // _folder is assigned before the text box is written because writing
                // txtFolder.Text fires _OnTextChanged, which checks _folder for existence; a null
                // value skips the display update but still raises both change events.
                _folder = value;
                if (value != null)
                {
                    txtFolder.Text = CompactString (value);
                }
                OnPropertyChanged(FIELD_FOLDER);
                OnFolderChanged(EventArgs.Empty);
            }
        }

        [Category(CATEGORY)]
        [DefaultValue(typeof(Color), "Window")]
        public Color TextBackColor
        {
            // There is no backing field, so the color lives only on the inner text box.
            get { return txtFolder.BackColor; }
            set
            {
                txtFolder.BackColor = value;
                OnPropertyChanged("TextBackColor");
            }
        }

        public TextBox TextBox
        {
            get { return txtFolder; }
        }

        bool _updatingText = false;
        [Browsable(true)]
        [Category(CATEGORY)]
        [Bindable(true)]
        [Description("Get or set the text of the folder entry box."
            + " This does not auto-compact the text within the textbox."
            + " To auto-compact the text, use the Folder property.")]
        public override string Text
        {
            get { return txtFolder.Text; }
            set
            {
                txtFolder.Text = value;
                // Guards against reentry: if a PropertyChanged handler sets Text again, the nested
                // set still updates the box but raises no second notification.
                if (_updatingText == false)
                {
                    _updatingText = true;
                    OnPropertyChanged("Text");
                    _updatingText = false;
                }
            }
        }

        string _helpfulText = "";

        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        [Bindable(true)]
        [Description("Gets or sets the cue banner text, the gray text when nothing has been entered.")]
        public string HelpfulText
        {
            get { return this._helpfulText; }
            set
            {
                _helpfulText = value;
                // Forwarded to the inner HelpfulTextBox; the field only keeps the value for the
                // getter.
                txtFolder.HelpfulText = value;
                OnPropertyChanged("HelpfulText");
            }
        }

        /// <summary>
        /// When false, UpdateExistence leaves the text color alone and UpdateToolTip skips the
        /// not-found notice.
        /// </summary>
        bool _checkPath = true;

        [Browsable(true)]
        [Category(CATEGORY)]
        [Bindable(true)]
        [DefaultValue(true)]
        [Description("Get or set the type of path checking performed.")]
        public bool CheckPath
        {
            get { return _checkPath; }
            set { _checkPath = value; OnPropertyChanged("CheckPath"); }
        }

        [Browsable(false)]
        public Button OpenFolderButton
        {
            get { return btnOpen; }
        }

        bool _openFolderButtonVisible = true;
        [Browsable(true)]
        [Category(CATEGORY)]
        [Bindable(true)]
        [DefaultValue(true)]
        [Description("Gets or sets the visibility of the OpenFolderButton. ")]
        public bool OpenFolderButtonVisible
        {
            get { return _openFolderButtonVisible; }
            set
            {
                _openFolderButtonVisible = value;
            
                // UpdateLayout applies the visibility and, when the button is shown, resizes the
                // text box to end at it.
                UpdateLayout();
            }
        }

        bool _allowDrop = true;
        [DefaultValue(true)]
        public override bool AllowDrop
        {
            get { return _allowDrop; }
            set
            {
                // Kept in a field with a default of true and also passed to the base so the
                // control's own drag events are enabled.
                _allowDrop = value;
                base.AllowDrop = value;
            }
        }
        #endregion

        #region Events

        #region TextChanged
        public delegate void TextChangedEventHandler(object sender, EventArgs e);

        public event TextChangedEventHandler TextChanged;
        #endregion
        #region TextValidated
        public delegate void TextValidatedEventHandler(object sender, EventArgs e);

        public event TextValidatedEventHandler TextValidated;
        #endregion
        #region PropertyChanged
        private object eventLock = new object();

        /// <summary>
        /// Starts with an empty handler so the field is non-null from construction; subscribers
        /// added through INotifyPropertyChanged, such as data binding, go through the locked
        /// accessors below into the same field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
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
        #region OpenFolderSelected
        public delegate void OpenFolderSelectedEventHandler(object sender, EventArgs e);

        public event OpenFolderSelectedEventHandler OpenFolderSelected;
        #endregion
        #region FolderChanged
        public delegate void FolderChangedEventHandler(object sender, EventArgs e);

        public event FolderChangedEventHandler FolderChanged;
        #endregion
        #endregion

        public FolderBox()
        {
            // These cover drops on the control's own surface; drops on the text box reach the same
            // logic through txtFolder_DragEnter and txtFolder_DragDrop.
            this.DragDrop += new DragEventHandler(FolderPanel_DragDrop);
            this.DragEnter += new DragEventHandler(FolderPanel_DragEnter);

            // This call is required by the designer.
            InitializeComponent();

            // Add any initialization after the InitializeComponent() call.
  
          
            btnOpen.Image = Icons16.Open;
            btnSelectFolder.Image = Icons16.Open;
            btnOpen.Text = "";
            btnSelectFolder.Text = "";

            // Syncs the button with the field's default before the first layout pass.
            btnOpen.Visible = _openFolderButtonVisible;
            UpdateLayout();

            // The control has not been added to a form while its constructor runs, so frm is
            // normally null here; the Enter handler repeats the lookup once it is on a form.
            Form frm = this.FindForm();
            if (frm != null)
            {
                _acceptButton = frm.AcceptButton as Button;
                _cancelButton = frm.CancelButton as Button;
            }
            // Falls back to the sender's form when FindForm on this control returns null, then
            // detaches the form's default buttons so Return and Escape typed in the box do not
            // click them.
            txtFolder.Enter += delegate(object o, EventArgs args)
            {
                frm = this.FindForm();
                if (frm == null && o is Control)
                {
                    frm = ((Control) o).FindForm();
                }
                if (frm != null)
                {
                    // The form's buttons are saved here, where the form is known, for Leave.
                    _acceptButton = frm.AcceptButton as Button;
                    _cancelButton = frm.CancelButton as Button;
                    frm.AcceptButton = null;
                    frm.CancelButton = null;
                 
                }
                
            };
            // Reattaches whatever Enter saved; if Enter found no form, the fields still hold what
            // the constructor captured, possibly null.
            txtFolder.Leave += delegate(object o, EventArgs args)
            {
                frm = this.FindForm();
                if (frm == null && o is Control)
                {
                    frm = ((Control) o).FindForm();
                }
                if (frm != null)
                {
                    // Restores the buttons saved on Enter.
                    frm.AcceptButton = _acceptButton;
                    frm.CancelButton = _cancelButton;

                }
            };
                
            
       
        }

        /// <summary>
        /// Hold the host form's default buttons between the text box's Enter and Leave.
        /// </summary>
        private Button _acceptButton;
        private Button _cancelButton;

        /// <summary>
        /// Color.Empty marks that nothing has been saved yet; UpdateExistence saves the control's
        /// ForeColor the first time it turns the text red.
        /// </summary>
        Color _originalForeColor = Color.Empty;


        private void btnOpen_Click(object sender, EventArgs e)
        {
            ShowOpenFolderDialog();
        }

        public System.Windows.Forms.DialogResult ShowOpenFolderDialog()
        {
            // The starting path prefers the dialog's last selection, then the stored Folder, then
            // the typed text: with no earlier selection and Folder empty, typed text C:\Temp
            // becomes the initial path.
            string folder = this.FolderBrowserDialog.SelectedPath;
            if (string.IsNullOrEmpty(folder)) folder = _folder;
            if (string.IsNullOrEmpty(folder) && !string.IsNullOrEmpty(txtFolder.Text)) folder = txtFolder.Text;
            FolderBrowserDialog.SelectedPath = folder;
            Invalidate();
            DialogResult result = this.FolderBrowserDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                // Folder takes the chosen path, shows it shortened and raises its change events.
                Folder = this.FolderBrowserDialog.SelectedPath;
                // Validation of the child controls runs here, so the text box's Validated event,
                // and with it TextValidated, can fire before OpenFolderSelected.
                this.ValidateChildren();
                OnOpenFolderSelected(EventArgs.Empty);
            }
            this.Invalidate();
            return result;
        }
        private void OnOpenFolderSelected(EventArgs e)
        {
            if (OpenFolderSelected != null)   
            {
                OpenFolderSelected(this, e);
            }
        }

        /// <summary>
        /// Fits the path to the text box's current client width in its font, PathEllipsis
        /// shortening inner path segments; the shortened text is computed only when Folder is set,
        /// not when the box is resized.
        /// </summary>
        protected string CompactString(string text)
        {
            return CompactString(text, txtFolder.ClientSize.Width, txtFolder.Font,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.PathEllipsis);
        }
        /// <summary>
        /// Create a compacted string using the MeasureText method.
        /// </summary>
        /// <remarks>
        /// http://msdn.microsoft.com/en-us/library/3dthc5td.aspx
        /// </remarks>
        protected static string CompactString(string text, int width, Font font,
                TextFormatFlags formatflags)
        {
            // ModifyString makes MeasureText write the shortened text into the string it measures,
            // so a separate copy takes that rewrite and the caller's string stays intact.
            string result = string.Copy(text);
            TextRenderer.MeasureText(result, font, new Size(width, 0),
                formatflags | TextFormatFlags.ModifyString);
            return result;
        }

        /// <summary>
        /// Swaps the shortened display for the full stored path so the user edits the real value.
        /// </summary>
        protected void txtFolder_Enter(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Folder))
            {
                txtFolder.Text = Folder;
            }
        }

        private void txtFolder_Validated(object sender, EventArgs e)
        {
     
        }

        int _count = 0;
        /// <summary>
        /// Every change to the box, typed or written by Folder, re-checks the stored _folder rather
        /// than the typed text, then forwards the text box as sender to TextChanged subscribers.
        /// </summary>
        protected void _OnTextChanged(object sender, EventArgs e)
        {
            _count++;
            UpdateExistence(_folder);

            if (TextChanged != null)
            {
                TextChanged(sender, e);
            }

        }
 
        protected void _OnValidated(object sender, EventArgs e)
        {
            if (TextValidated != null)
            {
                TextValidated(sender, e);
            }
        }

        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        protected void OnFolderChanged(EventArgs e)
        {
            if (FolderChanged != null)
            {
                FolderChanged(this, e);
            }
        }

        private void FolderPanel_DragEnter(object sender, DragEventArgs e)
        {
            // The drag is accepted as Copy when at least one item is an existing directory, e.g. a
            // file and a folder together; files alone, or data that is not a file drop, give None.
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.None;
            }
            else
            {
                bool isFolder = false;
                string[] items = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (string item in items)
                {
                    if (Directory.Exists(item))
                    {
                        e.Effect = DragDropEffects.Copy;
                        isFolder = true;
                        break;
                    }
                }
                if (!isFolder) e.Effect = DragDropEffects.None;
            }

        }

        private void FolderPanel_DragDrop(object sender, DragEventArgs e)
        {
            // Each existing directory among the items is applied in order, so when several folders
            // are dropped the last one ends as Folder; the text box then gets the full path in
            // place of the shortened one Folder wrote.
            string[] items = (string[])e.Data.GetData(DataFormats.FileDrop);
            foreach (string item in items)
            {
                if (Directory.Exists(item))
                {
                    e.Effect = DragDropEffects.Move;
                    Folder = item;
                    txtFolder.Text = item;
                    this.ValidateChildren();
                    OnPropertyChanged("Text");
                    OnPropertyChanged("Folder");
                }
            }
        }

        /// <summary>
        /// Raises this control's DragEnter for outside subscribers, then applies the folder check
        /// that sets the effect.
        /// </summary>
        private void txtFolder_DragEnter(object sender, DragEventArgs e)
        {
            OnDragEnter(e);
            FolderPanel_DragEnter(sender, e);
        }
        /// <summary>
        /// Raises this control's DragDrop for outside subscribers, then applies the dropped folder.
        /// </summary>
        private void txtFolder_DragDrop(object sender, DragEventArgs e)
        {
            OnDragDrop(e);
            FolderPanel_DragDrop(sender, e);
        }
  
        /// <summary>
        /// Return and Escape are reported as unhandled without passing them to the base, so neither
        /// this control nor its parents consume them here as command keys.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Return:
                    return false;
                case Keys.Escape:
                    return false;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void txtFolder_MouseHover(object sender, EventArgs e)
        {
            UpdateToolTip();
        }

        private void UpdateExistence(string folder)
        {
            if (!CheckPath) return;
            
            bool isFolder = false;

            isFolder = Directory.Exists(folder);

           

            // A missing path, including null or empty, turns the text red; the control's ForeColor
            // is saved once and restored when the path exists again, and if no color was ever
            // saved the current color stays.
            if (!isFolder)
            {
                if (_originalForeColor == Color.Empty)
                    _originalForeColor = this.ForeColor;
                txtFolder.ForeColor = Color.Red;
            }
            else
            {
                if (_originalForeColor != Color.Empty)
                {
                    txtFolder.ForeColor = _originalForeColor;
             
                }
            }
        }

        private void UpdateToolTip()
        {
            string tip = "";
            // The full path is shown only when the box displays something else, such as the
            // shortened form; with CheckPath on, a missing non-empty Folder replaces that with a
            // not-found message, and otherwise the tip is empty.
            if (txtFolder.Text != Folder)
            {
                tip = Folder;
            }
            if (CheckPath)
            {
                if (!string.IsNullOrEmpty(Folder) && !Directory.Exists (Folder))
                {
                    tip = "Folder not found: \n" + Folder;
                }
            }
            else
            {
            }
            // T comes from ELLARIO.Utility.Extensions and is applied to the finished tooltip text.
            ToolTip1.SetToolTip(txtFolder, tip.T());
        }

        /// <summary>
        /// With the button shown, it is pinned against the right padding and the text box stretched
        /// to meet it: width 260, no padding and a 22-wide button give Left 238 and a text box 238
        /// wide. When hidden, the text box width is left as it was.
        /// </summary>
        public void UpdateLayout()
        {
            btnOpen.Visible = _openFolderButtonVisible;
            if (_openFolderButtonVisible)
            {
                btnOpen.Left = this.Width - this.Padding.Right - btnOpen.Width;
                txtFolder.Width = btnOpen.Left - txtFolder.Left - txtFolder.Padding.Right;
            }

        }

        #region BORIN

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The container holds the tooltip created in InitializeComponent.
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtFolder = new HelpfulTextBox();
            this.btnOpen = new System.Windows.Forms.Button();
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnSelectFolder = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.txtFolder.AllowDrop = true;
            this.txtFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.txtFolder.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtFolder.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.txtFolder.HelpfulText = null;
            this.txtFolder.Location = new System.Drawing.Point(0, 0);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.Size = new System.Drawing.Size(204, 20);
            this.txtFolder.TabIndex = 0;
            this.txtFolder.DragDrop += new System.Windows.Forms.DragEventHandler(this.txtFolder_DragDrop);
            this.txtFolder.DragEnter += new System.Windows.Forms.DragEventHandler(this.txtFolder_DragEnter);
            this.txtFolder.TextChanged += new System.EventHandler(this._OnTextChanged);
            this.txtFolder.Validated += new System.EventHandler(this._OnValidated);
            this.txtFolder.MouseHover += new System.EventHandler(this.txtFolder_MouseHover);
            this.btnOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right));
            this.btnOpen.FlatAppearance.BorderSize = 0;
            this.btnOpen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOpen.Location = new System.Drawing.Point(238, -2);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(22, 22);
            this.btnOpen.TabIndex = 1;
            this.btnOpen.Text = "...";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            this.btnSelectFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right));
            this.btnSelectFolder.FlatAppearance.BorderSize = 0;
            this.btnSelectFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSelectFolder.Location = new System.Drawing.Point(238, -2);
            this.btnSelectFolder.Name = "btnSelectFolder";
            this.btnSelectFolder.Size = new System.Drawing.Size(22, 22);
            this.btnSelectFolder.TabIndex = 3;
            this.btnSelectFolder.Text = "...";
            this.btnSelectFolder.UseVisualStyleBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.txtFolder);
            this.Controls.Add(this.btnSelectFolder);
            this.Name = "FolderBox";
            this.Size = new System.Drawing.Size(260, 20);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The inner entry box that Folder, Text, TextBackColor and HelpfulText read or write.
        /// </summary>
        internal HelpfulTextBox txtFolder;

        internal System.Windows.Forms.Button btnOpen;
        internal System.Windows.Forms.ToolTip ToolTip1;
        internal System.Windows.Forms.Button btnSelectFolder;
        #endregion
    }

}
