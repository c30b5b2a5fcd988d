namespace ELLARIO.Fonty
{
    partial class FontListControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FontListControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.mnuContext = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuInstall = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuUninstall = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuActivate = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDeactivate = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDeleteFontFile = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuAddToFontList = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuRemoveFromFontBag = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuOpenInWindowsViewer = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuShowInFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPackageAndEmailZip = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPackageAndEmailFontZip = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuViewStackTrace = new System.Windows.Forms.ToolStripMenuItem();
            this.tsc = new System.Windows.Forms.ToolStripContainer();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblFiller = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblFontCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblShownCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblNotShownCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblSelectedFontName = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.btnHide = new System.Windows.Forms.Button();
            this.cboSourceType = new System.Windows.Forms.ComboBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabNavigation = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.btnNextPage = new System.Windows.Forms.Button();
            this.btnPrevPage = new System.Windows.Forms.Button();
            this.pnlPageLinks = new System.Windows.Forms.FlowLayoutPanel();
            this.lnkPage = new System.Windows.Forms.LinkLabel();
            this.txtFileSearch = new ELLARIO.Utility.WinForms.HelpfulTextBox();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnForward = new System.Windows.Forms.Button();
            this.btnPrevFolder = new System.Windows.Forms.Button();
            this.btnNextFolder = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.tabSample = new System.Windows.Forms.TabPage();
            this.cboSampleCase = new Luminous.Windows.Forms.ComboBox();
            this.cboSpecialSampleStrings = new Luminous.Windows.Forms.ComboBox();
            this.lblSampleText = new System.Windows.Forms.Label();
            this.udSize = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.lblSize = new System.Windows.Forms.Label();
            this.txtSampleText = new System.Windows.Forms.TextBox();
            this.tabFilters = new System.Windows.Forms.TabPage();
            this.txtFilterFontName = new ELLARIO.Utility.WinForms.HelpfulTextBox();
            this.lblFilterFontName = new System.Windows.Forms.Label();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.chkRegular = new System.Windows.Forms.CheckBox();
            this.chkBold = new System.Windows.Forms.CheckBox();
            this.chkItalic = new System.Windows.Forms.CheckBox();
            this.chkBoldItalic = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.chkActivated = new System.Windows.Forms.CheckBox();
            this.chkInstalled = new System.Windows.Forms.CheckBox();
            this.chkUnavailable = new System.Windows.Forms.CheckBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.lblClickDrag = new System.Windows.Forms.ToolStripLabel();
            this.btnClickDrag_DragAndDrop = new System.Windows.Forms.ToolStripButton();
            this.btnClickDrag_MultiSelect = new System.Windows.Forms.ToolStripButton();
            this.btnClickDrag_Smart = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsBrowser = new System.Windows.Forms.ToolStrip();
            this.btnIncludeSubfolders = new System.Windows.Forms.ToolStripButton();
            this.tsSampleSettings = new System.Windows.Forms.ToolStrip();
            this.tsCollection = new System.Windows.Forms.ToolStrip();
            this.btnOpen = new System.Windows.Forms.ToolStripSplitButton();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.btnSaveAs = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnClear = new System.Windows.Forms.ToolStripButton();
            this.bndSamples = new System.Windows.Forms.BindingSource(this.components);
            this.miniToolStrip = new System.Windows.Forms.ToolStrip();
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.ctxNavBack = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxNavForward = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxPrevFolder = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxNextFolder = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.err = new System.Windows.Forms.ErrorProvider(this.components);
            this.cboFontFolder = new MostRecentlyUsedListComboBox();
            this.dgvFonts = new ELLARIO.Fonty.Controls.DataGridView();
            this.ColumnRenderStatus = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColumnImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColumnStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStyle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStyleName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFormat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnSampleForeColor = new Cyotek.Windows.Forms.ToolStripControllerHosts.ToolStripColorPickerSplitButton();
            this.btnSampleBackColor = new Cyotek.Windows.Forms.ToolStripControllerHosts.ToolStripColorPickerSplitButton();
            this.btnSampleErrorForeColor = new Cyotek.Windows.Forms.ToolStripControllerHosts.ToolStripColorPickerSplitButton();
            this.btnCharErrorBackColor = new Cyotek.Windows.Forms.ToolStripControllerHosts.ToolStripColorPickerSplitButton();
            this.mnuViewDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuContext.SuspendLayout();
            this.tsc.BottomToolStripPanel.SuspendLayout();
            this.tsc.ContentPanel.SuspendLayout();
            this.tsc.TopToolStripPanel.SuspendLayout();
            this.tsc.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabNavigation.SuspendLayout();
            this.pnlPageLinks.SuspendLayout();
            this.tabSample.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udSize)).BeginInit();
            this.tabFilters.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.tsBrowser.SuspendLayout();
            this.tsSampleSettings.SuspendLayout();
            this.tsCollection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bndSamples)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.err)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFonts)).BeginInit();
            this.SuspendLayout();
            // 
            // mnuContext
            // 
            this.mnuContext.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuInstall,
            this.mnuUninstall,
            this.mnuActivate,
            this.mnuDeactivate,
            this.mnuDeleteFontFile,
            this.toolStripSeparator1,
            this.mnuAddToFontList,
            this.mnuRemoveFromFontBag,
            this.toolStripSeparator2,
            this.mnuOpenInWindowsViewer,
            this.mnuShowInFolder,
            this.mnuPackageAndEmailZip,
            this.mnuPackageAndEmailFontZip,
            this.toolStripSeparator5,
            this.mnuViewStackTrace,
            this.mnuViewDetails});
            this.mnuContext.Name = "mnuContext";
            this.mnuContext.Size = new System.Drawing.Size(241, 330);
            this.mnuContext.Opening += new System.ComponentModel.CancelEventHandler(this.mnuContext_Opening);
            // 
            // mnuInstall
            // 
            this.mnuInstall.Name = "mnuInstall";
            this.mnuInstall.Size = new System.Drawing.Size(240, 22);
            this.mnuInstall.Text = "Install";
            this.mnuInstall.Click += new System.EventHandler(this.mnuInstall_Click);
            // 
            // mnuUninstall
            // 
            this.mnuUninstall.Name = "mnuUninstall";
            this.mnuUninstall.Size = new System.Drawing.Size(240, 22);
            this.mnuUninstall.Text = "Uninstall";
            this.mnuUninstall.Click += new System.EventHandler(this.mnuUninstall_Click);
            // 
            // mnuActivate
            // 
            this.mnuActivate.Name = "mnuActivate";
            this.mnuActivate.Size = new System.Drawing.Size(240, 22);
            this.mnuActivate.Text = "Activate";
            this.mnuActivate.Click += new System.EventHandler(this.mnuActivate_Click);
            // 
            // mnuDeactivate
            // 
            this.mnuDeactivate.Name = "mnuDeactivate";
            this.mnuDeactivate.Size = new System.Drawing.Size(240, 22);
            this.mnuDeactivate.Text = "Deactivate";
            this.mnuDeactivate.Click += new System.EventHandler(this.mnuDeactivate_Click);
            // 
            // mnuDeleteFontFile
            // 
            this.mnuDeleteFontFile.Name = "mnuDeleteFontFile";
            this.mnuDeleteFontFile.Size = new System.Drawing.Size(240, 22);
            this.mnuDeleteFontFile.Text = "Delete file";
            this.mnuDeleteFontFile.Click += new System.EventHandler(this.mnuDeleteFontFile_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(237, 6);
            // 
            // mnuAddToFontList
            // 
            this.mnuAddToFontList.Name = "mnuAddToFontList";
            this.mnuAddToFontList.Size = new System.Drawing.Size(240, 22);
            this.mnuAddToFontList.Text = "Add to font list";
            this.mnuAddToFontList.Click += new System.EventHandler(this.mnuAddToFontList_Click);
            // 
            // mnuRemoveFromFontBag
            // 
            this.mnuRemoveFromFontBag.Name = "mnuRemoveFromFontBag";
            this.mnuRemoveFromFontBag.Size = new System.Drawing.Size(240, 22);
            this.mnuRemoveFromFontBag.Text = "Remove from FontBag";
            this.mnuRemoveFromFontBag.Click += new System.EventHandler(this.mnuRemoveFromFontBag_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(237, 6);
            // 
            // mnuOpenInWindowsViewer
            // 
            this.mnuOpenInWindowsViewer.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.mnuOpenInWindowsViewer.Name = "mnuOpenInWindowsViewer";
            this.mnuOpenInWindowsViewer.Size = new System.Drawing.Size(240, 22);
            this.mnuOpenInWindowsViewer.Text = "Open in Windows viewer";
            this.mnuOpenInWindowsViewer.Click += new System.EventHandler(this.mnuOpenInWindowsViewer_Click);
            // 
            // mnuShowInFolder
            // 
            this.mnuShowInFolder.Name = "mnuShowInFolder";
            this.mnuShowInFolder.Size = new System.Drawing.Size(240, 22);
            this.mnuShowInFolder.Text = "Show file in folder";
            this.mnuShowInFolder.Click += new System.EventHandler(this.mnuShowInFolder_Click);
            // 
            // mnuPackageAndEmailZip
            // 
            this.mnuPackageAndEmailZip.Name = "mnuPackageAndEmailZip";
            this.mnuPackageAndEmailZip.Size = new System.Drawing.Size(240, 22);
            this.mnuPackageAndEmailZip.Text = "<Package and email (zip) >";
            // 
            // mnuPackageAndEmailFontZip
            // 
            this.mnuPackageAndEmailFontZip.Name = "mnuPackageAndEmailFontZip";
            this.mnuPackageAndEmailFontZip.Size = new System.Drawing.Size(240, 22);
            this.mnuPackageAndEmailFontZip.Text = "<Package and email (fontzip) >";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(237, 6);
            // 
            // mnuViewStackTrace
            // 
            this.mnuViewStackTrace.Name = "mnuViewStackTrace";
            this.mnuViewStackTrace.Size = new System.Drawing.Size(240, 22);
            this.mnuViewStackTrace.Text = "View stacktrace";
            this.mnuViewStackTrace.Click += new System.EventHandler(this.mnuViewStackTrace_Click);
            // 
            // tsc
            // 
            this.tsc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // tsc.BottomToolStripPanel
            // 
            this.tsc.BottomToolStripPanel.Controls.Add(this.statusStrip1);
            // 
            // tsc.ContentPanel
            // 
            this.tsc.ContentPanel.AutoScroll = true;
            this.tsc.ContentPanel.Controls.Add(this.splitContainer1);
            this.tsc.ContentPanel.Size = new System.Drawing.Size(547, 528);
            this.tsc.Location = new System.Drawing.Point(0, 0);
            this.tsc.Name = "tsc";
            this.tsc.Size = new System.Drawing.Size(547, 600);
            this.tsc.TabIndex = 0;
            this.tsc.Text = "toolStripContainer1";
            // 
            // tsc.TopToolStripPanel
            // 
            this.tsc.TopToolStripPanel.Controls.Add(this.tsBrowser);
            this.tsc.TopToolStripPanel.Controls.Add(this.tsSampleSettings);
            this.tsc.TopToolStripPanel.Controls.Add(this.tsCollection);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus,
            this.lblFiller,
            this.lblFontCount,
            this.lblShownCount,
            this.lblNotShownCount,
            this.lblSelectedFontName});
            this.statusStrip1.Location = new System.Drawing.Point(0, 0);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(547, 22);
            this.statusStrip1.TabIndex = 0;
            // 
            // lblStatus
            // 
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(52, 17);
            this.lblStatus.Text = "lblStatus";
            // 
            // lblFiller
            // 
            this.lblFiller.Name = "lblFiller";
            this.lblFiller.Size = new System.Drawing.Size(217, 17);
            this.lblFiller.Spring = true;
            // 
            // lblFontCount
            // 
            this.lblFontCount.Name = "lblFontCount";
            this.lblFontCount.Size = new System.Drawing.Size(90, 17);
            this.lblFontCount.Text = "0 fonts in folder";
            // 
            // lblShownCount
            // 
            this.lblShownCount.Name = "lblShownCount";
            this.lblShownCount.Size = new System.Drawing.Size(51, 17);
            this.lblShownCount.Text = "0 shown";
            // 
            // lblNotShownCount
            // 
            this.lblNotShownCount.Name = "lblNotShownCount";
            this.lblNotShownCount.Size = new System.Drawing.Size(72, 17);
            this.lblNotShownCount.Text = "0 not shown";
            // 
            // lblSelectedFontName
            // 
            this.lblSelectedFontName.Name = "lblSelectedFontName";
            this.lblSelectedFontName.Size = new System.Drawing.Size(50, 17);
            this.lblSelectedFontName.Text = "selected";
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.btnHide);
            this.splitContainer1.Panel1.Controls.Add(this.cboSourceType);
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            this.splitContainer1.Panel1MinSize = 130;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.toolStrip1);
            this.splitContainer1.Panel2.Controls.Add(this.dgvFonts);
            this.splitContainer1.Panel2MinSize = 139;
            this.splitContainer1.Size = new System.Drawing.Size(547, 528);
            this.splitContainer1.SplitterDistance = 130;
            this.splitContainer1.TabIndex = 0;
            // 
            // btnHide
            // 
            this.btnHide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHide.Location = new System.Drawing.Point(456, -2);
            this.btnHide.Name = "btnHide";
            this.btnHide.Size = new System.Drawing.Size(75, 23);
            this.btnHide.TabIndex = 12;
            this.btnHide.Text = "Hide";
            this.btnHide.UseVisualStyleBackColor = true;
            this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
            // 
            // cboSourceType
            // 
            this.cboSourceType.FormattingEnabled = true;
            this.cboSourceType.Items.AddRange(new object[] {
            "System fonts",
            "Folder",
            "Folder and subfolders",
            "FontBag"});
            this.cboSourceType.Location = new System.Drawing.Point(200, -2);
            this.cboSourceType.Name = "cboSourceType";
            this.cboSourceType.Size = new System.Drawing.Size(127, 21);
            this.cboSourceType.TabIndex = 0;
            this.cboSourceType.SelectionChangeCommitted += new System.EventHandler(this.cboSourceType_SelectionChangeCommitted);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabNavigation);
            this.tabControl1.Controls.Add(this.tabSample);
            this.tabControl1.Controls.Add(this.tabFilters);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.MinimumSize = new System.Drawing.Size(345, 110);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(545, 128);
            this.tabControl1.TabIndex = 14;
            // 
            // tabNavigation
            // 
            this.tabNavigation.Controls.Add(this.label1);
            this.tabNavigation.Controls.Add(this.btnNextPage);
            this.tabNavigation.Controls.Add(this.btnPrevPage);
            this.tabNavigation.Controls.Add(this.pnlPageLinks);
            this.tabNavigation.Controls.Add(this.txtFileSearch);
            this.tabNavigation.Controls.Add(this.btnBack);
            this.tabNavigation.Controls.Add(this.btnForward);
            this.tabNavigation.Controls.Add(this.btnPrevFolder);
            this.tabNavigation.Controls.Add(this.btnNextFolder);
            this.tabNavigation.Controls.Add(this.btnRefresh);
            this.tabNavigation.Controls.Add(this.cboFontFolder);
            this.tabNavigation.Location = new System.Drawing.Point(4, 22);
            this.tabNavigation.Name = "tabNavigation";
            this.tabNavigation.Padding = new System.Windows.Forms.Padding(3);
            this.tabNavigation.Size = new System.Drawing.Size(537, 102);
            this.tabNavigation.TabIndex = 0;
            this.tabNavigation.Text = "Navigation";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 22;
            this.label1.Text = "File search";
            // 
            // btnNextPage
            // 
            this.btnNextPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNextPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNextPage.Location = new System.Drawing.Point(491, 59);
            this.btnNextPage.Name = "btnNextPage";
            this.btnNextPage.Size = new System.Drawing.Size(35, 40);
            this.btnNextPage.TabIndex = 21;
            this.btnNextPage.Text = ">";
            this.btnNextPage.UseVisualStyleBackColor = true;
            this.btnNextPage.Click += new System.EventHandler(this.btnNextPage_Click);
            // 
            // btnPrevPage
            // 
            this.btnPrevPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPrevPage.Location = new System.Drawing.Point(8, 59);
            this.btnPrevPage.Name = "btnPrevPage";
            this.btnPrevPage.Size = new System.Drawing.Size(35, 40);
            this.btnPrevPage.TabIndex = 19;
            this.btnPrevPage.Text = "<";
            this.btnPrevPage.UseVisualStyleBackColor = true;
            this.btnPrevPage.Click += new System.EventHandler(this.btnPrevPage_Click);
            // 
            // pnlPageLinks
            // 
            this.pnlPageLinks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlPageLinks.AutoScroll = true;
            this.pnlPageLinks.Controls.Add(this.lnkPage);
            this.pnlPageLinks.Location = new System.Drawing.Point(49, 59);
            this.pnlPageLinks.Name = "pnlPageLinks";
            this.pnlPageLinks.Size = new System.Drawing.Size(436, 40);
            this.pnlPageLinks.TabIndex = 20;
            // 
            // lnkPage
            // 
            this.lnkPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkPage.AutoSize = true;
            this.lnkPage.Location = new System.Drawing.Point(3, 0);
            this.lnkPage.Name = "lnkPage";
            this.lnkPage.Size = new System.Drawing.Size(46, 13);
            this.lnkPage.TabIndex = 8;
            this.lnkPage.TabStop = true;
            this.lnkPage.Text = "lnkPage";
            // 
            // txtFileSearch
            // 
            this.txtFileSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFileSearch.HelpfulText = null;
            this.txtFileSearch.Location = new System.Drawing.Point(93, 33);
            this.txtFileSearch.Name = "txtFileSearch";
            this.txtFileSearch.Size = new System.Drawing.Size(375, 20);
            this.txtFileSearch.TabIndex = 18;
            this.txtFileSearch.TextChanged += new System.EventHandler(this.txtFileSearch_TextChanged);
            // 
            // btnBack
            // 
            this.btnBack.FlatAppearance.BorderSize = 0;
            this.btnBack.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.btnBack.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ButtonShadow;
            this.btnBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBack.Location = new System.Drawing.Point(8, 5);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(23, 23);
            this.btnBack.TabIndex = 13;
            this.tt.SetToolTip(this.btnBack, "Click to go back. RIght click to see history.");
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            this.btnBack.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnBack_MouseDown);
            this.btnBack.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnBack_MouseUp);
            // 
            // btnForward
            // 
            this.btnForward.FlatAppearance.BorderSize = 0;
            this.btnForward.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.btnForward.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ButtonShadow;
            this.btnForward.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnForward.Location = new System.Drawing.Point(36, 5);
            this.btnForward.Name = "btnForward";
            this.btnForward.Size = new System.Drawing.Size(23, 23);
            this.btnForward.TabIndex = 13;
            this.tt.SetToolTip(this.btnForward, "Click to go forward. RIght click to see history.");
            this.btnForward.UseVisualStyleBackColor = true;
            this.btnForward.Click += new System.EventHandler(this.btnForward_Click);
            this.btnForward.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnForward_MouseDown);
            this.btnForward.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnForward_MouseUp);
            // 
            // btnPrevFolder
            // 
            this.btnPrevFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrevFolder.Location = new System.Drawing.Point(474, 5);
            this.btnPrevFolder.Name = "btnPrevFolder";
            this.btnPrevFolder.Size = new System.Drawing.Size(23, 23);
            this.btnPrevFolder.TabIndex = 13;
            this.btnPrevFolder.Text = "<";
            this.tt.SetToolTip(this.btnPrevFolder, "Previous sibling folder");
            this.btnPrevFolder.UseVisualStyleBackColor = true;
            this.btnPrevFolder.Click += new System.EventHandler(this.btnPrevFolder_Click);
            this.btnPrevFolder.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnPrevFolder_MouseDown);
            this.btnPrevFolder.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnPrevFolder_MouseUp);
            // 
            // btnNextFolder
            // 
            this.btnNextFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNextFolder.Location = new System.Drawing.Point(503, 5);
            this.btnNextFolder.Name = "btnNextFolder";
            this.btnNextFolder.Size = new System.Drawing.Size(23, 23);
            this.btnNextFolder.TabIndex = 13;
            this.btnNextFolder.Text = ">";
            this.tt.SetToolTip(this.btnNextFolder, "Next sibling folder");
            this.btnNextFolder.UseVisualStyleBackColor = true;
            this.btnNextFolder.Click += new System.EventHandler(this.btnNextFolder_Click);
            this.btnNextFolder.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnNextFolder_MouseDown);
            this.btnNextFolder.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnNextFolder_MouseUp);
            // 
            // btnRefresh
            // 
            this.btnRefresh.FlatAppearance.BorderSize = 0;
            this.btnRefresh.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.btnRefresh.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ButtonShadow;
            this.btnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRefresh.Location = new System.Drawing.Point(64, 5);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(23, 23);
            this.btnRefresh.TabIndex = 13;
            this.tt.SetToolTip(this.btnRefresh, "Refresh");
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // tabSample
            // 
            this.tabSample.BackColor = System.Drawing.SystemColors.Control;
            this.tabSample.Controls.Add(this.cboSampleCase);
            this.tabSample.Controls.Add(this.cboSpecialSampleStrings);
            this.tabSample.Controls.Add(this.lblSampleText);
            this.tabSample.Controls.Add(this.udSize);
            this.tabSample.Controls.Add(this.label2);
            this.tabSample.Controls.Add(this.lblSize);
            this.tabSample.Controls.Add(this.txtSampleText);
            this.tabSample.Location = new System.Drawing.Point(4, 22);
            this.tabSample.Name = "tabSample";
            this.tabSample.Size = new System.Drawing.Size(537, 102);
            this.tabSample.TabIndex = 2;
            this.tabSample.Text = "Sample";
            // 
            // cboSampleCase
            // 
            this.cboSampleCase.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cboSampleCase.FormattingEnabled = true;
            this.cboSampleCase.Location = new System.Drawing.Point(417, 23);
            this.cboSampleCase.Name = "cboSampleCase";
            this.cboSampleCase.Size = new System.Drawing.Size(110, 21);
            this.cboSampleCase.TabIndex = 19;
            this.cboSampleCase.SelectedIndexChanged += new System.EventHandler(this.cboSampleCase_SelectedIndexChanged);
            // 
            // cboSpecialSampleStrings
            // 
            this.cboSpecialSampleStrings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboSpecialSampleStrings.FormattingEnabled = true;
            this.cboSpecialSampleStrings.Location = new System.Drawing.Point(254, 23);
            this.cboSpecialSampleStrings.Name = "cboSpecialSampleStrings";
            this.cboSpecialSampleStrings.Size = new System.Drawing.Size(157, 21);
            this.cboSpecialSampleStrings.TabIndex = 18;
            this.cboSpecialSampleStrings.SelectionChangeCommitted += new System.EventHandler(this.cboSpecialSampleStrings_SelectionChangeCommitted);
            // 
            // lblSampleText
            // 
            this.lblSampleText.AutoSize = true;
            this.lblSampleText.Location = new System.Drawing.Point(10, 53);
            this.lblSampleText.Name = "lblSampleText";
            this.lblSampleText.Size = new System.Drawing.Size(66, 13);
            this.lblSampleText.TabIndex = 15;
            this.lblSampleText.Text = "Sample Text";
            // 
            // udSize
            // 
            this.udSize.Location = new System.Drawing.Point(94, 23);
            this.udSize.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.udSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udSize.Name = "udSize";
            this.udSize.Size = new System.Drawing.Size(54, 20);
            this.udSize.TabIndex = 14;
            this.udSize.Value = new decimal(new int[] {
            24,
            0,
            0,
            0});
            this.udSize.ValueChanged += new System.EventHandler(this.udSize_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(165, 26);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(85, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Special Samples";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblSize
            // 
            this.lblSize.AutoSize = true;
            this.lblSize.Location = new System.Drawing.Point(10, 25);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(27, 13);
            this.lblSize.TabIndex = 13;
            this.lblSize.Text = "Size";
            // 
            // txtSampleText
            // 
            this.txtSampleText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSampleText.Location = new System.Drawing.Point(94, 50);
            this.txtSampleText.Multiline = true;
            this.txtSampleText.Name = "txtSampleText";
            this.txtSampleText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtSampleText.Size = new System.Drawing.Size(433, 49);
            this.txtSampleText.TabIndex = 16;
            this.txtSampleText.TextChanged += new System.EventHandler(this.txtSampleText_TextChanged);
            this.txtSampleText.Validated += new System.EventHandler(this.txtSampleText_Validated);
            // 
            // tabFilters
            // 
            this.tabFilters.Controls.Add(this.txtFilterFontName);
            this.tabFilters.Controls.Add(this.lblFilterFontName);
            this.tabFilters.Controls.Add(this.flowLayoutPanel2);
            this.tabFilters.Controls.Add(this.flowLayoutPanel1);
            this.tabFilters.Location = new System.Drawing.Point(4, 22);
            this.tabFilters.Name = "tabFilters";
            this.tabFilters.Padding = new System.Windows.Forms.Padding(3);
            this.tabFilters.Size = new System.Drawing.Size(537, 102);
            this.tabFilters.TabIndex = 1;
            this.tabFilters.Text = "Filters";
            // 
            // txtFilterFontName
            // 
            this.txtFilterFontName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilterFontName.HelpfulText = null;
            this.txtFilterFontName.Location = new System.Drawing.Point(93, 8);
            this.txtFilterFontName.Name = "txtFilterFontName";
            this.txtFilterFontName.Size = new System.Drawing.Size(433, 20);
            this.txtFilterFontName.TabIndex = 15;
            this.txtFilterFontName.TextChanged += new System.EventHandler(this.txtFilterFontName_TextChanged);
            // 
            // lblFilterFontName
            // 
            this.lblFilterFontName.AutoSize = true;
            this.lblFilterFontName.Location = new System.Drawing.Point(15, 11);
            this.lblFilterFontName.Name = "lblFilterFontName";
            this.lblFilterFontName.Size = new System.Drawing.Size(72, 13);
            this.lblFilterFontName.TabIndex = 14;
            this.lblFilterFontName.Text = "Filter by name";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel2.Controls.Add(this.chkRegular);
            this.flowLayoutPanel2.Controls.Add(this.chkBold);
            this.flowLayoutPanel2.Controls.Add(this.chkItalic);
            this.flowLayoutPanel2.Controls.Add(this.chkBoldItalic);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(93, 70);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(431, 30);
            this.flowLayoutPanel2.TabIndex = 11;
            // 
            // chkRegular
            // 
            this.chkRegular.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkRegular.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkRegular.AutoSize = true;
            this.chkRegular.Checked = true;
            this.chkRegular.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRegular.Location = new System.Drawing.Point(3, 3);
            this.chkRegular.Name = "chkRegular";
            this.chkRegular.Size = new System.Drawing.Size(54, 23);
            this.chkRegular.TabIndex = 6;
            this.chkRegular.Tag = "Regular";
            this.chkRegular.Text = "Regular";
            this.chkRegular.UseVisualStyleBackColor = true;
            this.chkRegular.CheckedChanged += new System.EventHandler(this.chkRegular_CheckedChanged);
            // 
            // chkBold
            // 
            this.chkBold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkBold.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkBold.AutoSize = true;
            this.chkBold.Checked = true;
            this.chkBold.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBold.Location = new System.Drawing.Point(63, 3);
            this.chkBold.Name = "chkBold";
            this.chkBold.Size = new System.Drawing.Size(38, 23);
            this.chkBold.TabIndex = 7;
            this.chkBold.Tag = "Bold";
            this.chkBold.Text = "Bold";
            this.chkBold.UseVisualStyleBackColor = true;
            this.chkBold.CheckedChanged += new System.EventHandler(this.chkBold_CheckedChanged);
            // 
            // chkItalic
            // 
            this.chkItalic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkItalic.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkItalic.AutoSize = true;
            this.chkItalic.Location = new System.Drawing.Point(107, 3);
            this.chkItalic.Name = "chkItalic";
            this.chkItalic.Size = new System.Drawing.Size(39, 23);
            this.chkItalic.TabIndex = 8;
            this.chkItalic.Tag = "Italic";
            this.chkItalic.Text = "Italic";
            this.chkItalic.UseVisualStyleBackColor = true;
            this.chkItalic.CheckedChanged += new System.EventHandler(this.chkItalic_CheckedChanged);
            // 
            // chkBoldItalic
            // 
            this.chkBoldItalic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkBoldItalic.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkBoldItalic.AutoSize = true;
            this.chkBoldItalic.Location = new System.Drawing.Point(152, 3);
            this.chkBoldItalic.Name = "chkBoldItalic";
            this.chkBoldItalic.Size = new System.Drawing.Size(63, 23);
            this.chkBoldItalic.TabIndex = 9;
            this.chkBoldItalic.Tag = "Bold, Italic";
            this.chkBoldItalic.Text = "Bold,Italic";
            this.chkBoldItalic.UseVisualStyleBackColor = true;
            this.chkBoldItalic.CheckedChanged += new System.EventHandler(this.chkBoldItalic_CheckedChanged);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this.chkActivated);
            this.flowLayoutPanel1.Controls.Add(this.chkInstalled);
            this.flowLayoutPanel1.Controls.Add(this.chkUnavailable);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(93, 34);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(431, 30);
            this.flowLayoutPanel1.TabIndex = 10;
            // 
            // chkActivated
            // 
            this.chkActivated.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkActivated.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkActivated.AutoSize = true;
            this.chkActivated.Checked = true;
            this.chkActivated.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkActivated.Location = new System.Drawing.Point(3, 3);
            this.chkActivated.Name = "chkActivated";
            this.chkActivated.Size = new System.Drawing.Size(47, 23);
            this.chkActivated.TabIndex = 4;
            this.chkActivated.Tag = "Active";
            this.chkActivated.Text = "Active";
            this.chkActivated.UseVisualStyleBackColor = true;
            this.chkActivated.CheckedChanged += new System.EventHandler(this.chkInstalled_CheckedChanged);
            // 
            // chkInstalled
            // 
            this.chkInstalled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkInstalled.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkInstalled.AutoSize = true;
            this.chkInstalled.Checked = true;
            this.chkInstalled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkInstalled.Location = new System.Drawing.Point(56, 3);
            this.chkInstalled.Name = "chkInstalled";
            this.chkInstalled.Size = new System.Drawing.Size(56, 23);
            this.chkInstalled.TabIndex = 4;
            this.chkInstalled.Tag = "Installed";
            this.chkInstalled.Text = "Installed";
            this.chkInstalled.UseVisualStyleBackColor = true;
            this.chkInstalled.CheckedChanged += new System.EventHandler(this.chkInstalled_CheckedChanged);
            // 
            // chkUnavailable
            // 
            this.chkUnavailable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkUnavailable.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkUnavailable.AutoSize = true;
            this.chkUnavailable.Checked = true;
            this.chkUnavailable.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUnavailable.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkUnavailable.Location = new System.Drawing.Point(118, 3);
            this.chkUnavailable.Name = "chkUnavailable";
            this.chkUnavailable.Size = new System.Drawing.Size(79, 23);
            this.chkUnavailable.TabIndex = 5;
            this.chkUnavailable.Tag = "Not available";
            this.chkUnavailable.Text = "Not available";
            this.chkUnavailable.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkUnavailable.UseVisualStyleBackColor = true;
            this.chkUnavailable.CheckedChanged += new System.EventHandler(this.chkNotInstalled_CheckedChanged);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblClickDrag,
            this.btnClickDrag_DragAndDrop,
            this.btnClickDrag_MultiSelect,
            this.btnClickDrag_Smart,
            this.toolStripSeparator4});
            this.toolStrip1.Location = new System.Drawing.Point(14, 49);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(517, 25);
            this.toolStrip1.Stretch = true;
            this.toolStrip1.TabIndex = 4;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStrip1.Visible = false;
            this.toolStrip1.MouseLeave += new System.EventHandler(this.toolStrip1_MouseLeave);
            this.toolStrip1.MouseHover += new System.EventHandler(this.toolStrip1_MouseHover);
            // 
            // lblClickDrag
            // 
            this.lblClickDrag.Name = "lblClickDrag";
            this.lblClickDrag.Size = new System.Drawing.Size(102, 22);
            this.lblClickDrag.Text = "Click-drag iniates:";
            // 
            // btnClickDrag_DragAndDrop
            // 
            this.btnClickDrag_DragAndDrop.CheckOnClick = true;
            this.btnClickDrag_DragAndDrop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnClickDrag_DragAndDrop.Image = ((System.Drawing.Image)(resources.GetObject("btnClickDrag_DragAndDrop.Image")));
            this.btnClickDrag_DragAndDrop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClickDrag_DragAndDrop.Name = "btnClickDrag_DragAndDrop";
            this.btnClickDrag_DragAndDrop.Size = new System.Drawing.Size(75, 22);
            this.btnClickDrag_DragAndDrop.Text = "Drag'n'Drop";
            this.btnClickDrag_DragAndDrop.CheckStateChanged += new System.EventHandler(this.btnClickDrag_DragAndDrop_CheckStateChanged);
            // 
            // btnClickDrag_MultiSelect
            // 
            this.btnClickDrag_MultiSelect.CheckOnClick = true;
            this.btnClickDrag_MultiSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnClickDrag_MultiSelect.Image = ((System.Drawing.Image)(resources.GetObject("btnClickDrag_MultiSelect.Image")));
            this.btnClickDrag_MultiSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClickDrag_MultiSelect.Name = "btnClickDrag_MultiSelect";
            this.btnClickDrag_MultiSelect.Size = new System.Drawing.Size(74, 22);
            this.btnClickDrag_MultiSelect.Text = "Multi-select";
            this.btnClickDrag_MultiSelect.CheckStateChanged += new System.EventHandler(this.btnClickDrag_MultiSelect_CheckStateChanged);
            // 
            // btnClickDrag_Smart
            // 
            this.btnClickDrag_Smart.CheckOnClick = true;
            this.btnClickDrag_Smart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnClickDrag_Smart.Image = ((System.Drawing.Image)(resources.GetObject("btnClickDrag_Smart.Image")));
            this.btnClickDrag_Smart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClickDrag_Smart.Name = "btnClickDrag_Smart";
            this.btnClickDrag_Smart.Size = new System.Drawing.Size(42, 22);
            this.btnClickDrag_Smart.Text = "Smart";
            this.btnClickDrag_Smart.ToolTipText = "Click on selected item begins drag'n'drop, otherwise begins selection window.";
            this.btnClickDrag_Smart.CheckStateChanged += new System.EventHandler(this.btnClickDrag_Smart_CheckStateChanged);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // tsBrowser
            // 
            this.tsBrowser.Dock = System.Windows.Forms.DockStyle.None;
            this.tsBrowser.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnIncludeSubfolders});
            this.tsBrowser.Location = new System.Drawing.Point(3, 0);
            this.tsBrowser.Name = "tsBrowser";
            this.tsBrowser.Size = new System.Drawing.Size(136, 25);
            this.tsBrowser.TabIndex = 1;
            // 
            // btnIncludeSubfolders
            // 
            this.btnIncludeSubfolders.CheckOnClick = true;
            this.btnIncludeSubfolders.Image = ((System.Drawing.Image)(resources.GetObject("btnIncludeSubfolders.Image")));
            this.btnIncludeSubfolders.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnIncludeSubfolders.Name = "btnIncludeSubfolders";
            this.btnIncludeSubfolders.Size = new System.Drawing.Size(124, 22);
            this.btnIncludeSubfolders.Text = "Include subfolders";
            this.btnIncludeSubfolders.Click += new System.EventHandler(this.btnIncludeSubfolders_Click);
            // 
            // tsSampleSettings
            // 
            this.tsSampleSettings.Dock = System.Windows.Forms.DockStyle.None;
            this.tsSampleSettings.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSampleForeColor,
            this.btnSampleBackColor,
            this.btnSampleErrorForeColor,
            this.btnCharErrorBackColor});
            this.tsSampleSettings.Location = new System.Drawing.Point(139, 0);
            this.tsSampleSettings.Name = "tsSampleSettings";
            this.tsSampleSettings.Size = new System.Drawing.Size(342, 25);
            this.tsSampleSettings.TabIndex = 2;
            // 
            // tsCollection
            // 
            this.tsCollection.Dock = System.Windows.Forms.DockStyle.None;
            this.tsCollection.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnOpen,
            this.btnSave,
            this.btnSaveAs,
            this.toolStripSeparator3,
            this.btnClear});
            this.tsCollection.Location = new System.Drawing.Point(3, 25);
            this.tsCollection.Name = "tsCollection";
            this.tsCollection.Size = new System.Drawing.Size(258, 25);
            this.tsCollection.TabIndex = 0;
            // 
            // btnOpen
            // 
            this.btnOpen.Image = ((System.Drawing.Image)(resources.GetObject("btnOpen.Image")));
            this.btnOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(68, 22);
            this.btnOpen.Text = "Open";
            this.btnOpen.ButtonClick += new System.EventHandler(this.btnOpen_ButtonClick);
            // 
            // btnSave
            // 
            this.btnSave.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.Image")));
            this.btnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(51, 22);
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnSaveAs
            // 
            this.btnSaveAs.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveAs.Image")));
            this.btnSaveAs.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSaveAs.Name = "btnSaveAs";
            this.btnSaveAs.Size = new System.Drawing.Size(67, 22);
            this.btnSaveAs.Text = "Save As";
            this.btnSaveAs.Click += new System.EventHandler(this.btnSaveAs_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // btnClear
            // 
            this.btnClear.Image = ((System.Drawing.Image)(resources.GetObject("btnClear.Image")));
            this.btnClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(54, 22);
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // miniToolStrip
            // 
            this.miniToolStrip.AutoSize = false;
            this.miniToolStrip.CanOverflow = false;
            this.miniToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.miniToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.miniToolStrip.Location = new System.Drawing.Point(32, 3);
            this.miniToolStrip.Name = "miniToolStrip";
            this.miniToolStrip.Size = new System.Drawing.Size(317, 25);
            this.miniToolStrip.TabIndex = 4;
            // 
            // ctxNavBack
            // 
            this.ctxNavBack.Name = "ctxNavBack";
            this.ctxNavBack.ShowImageMargin = false;
            this.ctxNavBack.Size = new System.Drawing.Size(36, 4);
            // 
            // ctxNavForward
            // 
            this.ctxNavForward.Name = "ctxNavForward";
            this.ctxNavForward.ShowImageMargin = false;
            this.ctxNavForward.Size = new System.Drawing.Size(36, 4);
            // 
            // ctxPrevFolder
            // 
            this.ctxPrevFolder.Name = "ctxPrevFolder";
            this.ctxPrevFolder.ShowImageMargin = false;
            this.ctxPrevFolder.ShowItemToolTips = false;
            this.ctxPrevFolder.Size = new System.Drawing.Size(36, 4);
            // 
            // ctxNextFolder
            // 
            this.ctxNextFolder.Name = "ctxNextFolder";
            this.ctxNextFolder.ShowImageMargin = false;
            this.ctxNextFolder.Size = new System.Drawing.Size(36, 4);
            // 
            // err
            // 
            this.err.ContainerControl = this;
            // 
            // cboFontFolder
            // 
            this.cboFontFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboFontFolder.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboFontFolder.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.cboFontFolder.FormattingEnabled = true;
            this.cboFontFolder.Location = new System.Drawing.Point(93, 6);
            this.cboFontFolder.Name = "cboFontFolder";
            this.cboFontFolder.Separator = '|';
            this.cboFontFolder.Size = new System.Drawing.Size(375, 21);
            this.cboFontFolder.TabIndex = 1;
            this.cboFontFolder.DropDown += new System.EventHandler(this.cboFontFolder_DropDown);
            this.cboFontFolder.TextChanged += new System.EventHandler(this.cboFontFolder_TextChanged);
            // 
            // dgvFonts
            // 
            this.dgvFonts.AllowDrop = true;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvFonts.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvFonts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFonts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnRenderStatus,
            this.ColumnImage,
            this.ColumnStatus,
            this.ColumnName,
            this.ColumnStyle,
            this.colStyleName,
            this.ColumnIndex,
            this.colFormat});
            this.dgvFonts.ContextMenuStrip = this.mnuContext;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvFonts.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvFonts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvFonts.Location = new System.Drawing.Point(0, 0);
            this.dgvFonts.Name = "dgvFonts";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvFonts.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvFonts.RowHeadersVisible = false;
            this.dgvFonts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvFonts.Size = new System.Drawing.Size(545, 392);
            this.dgvFonts.TabIndex = 3;
            this.dgvFonts.DragDropStarted += new System.Windows.Forms.MouseEventHandler(this.dgvFonts_DragDropStarted);
            this.dgvFonts.MultiSelectStarted += new System.Windows.Forms.MouseEventHandler(this.dgvFonts_MultiSelectStarted);
            this.dgvFonts.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvFonts_CellMouseMove);
            this.dgvFonts.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvFonts_CellPainting);
            this.dgvFonts.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.dgvFonts_CellToolTipTextNeeded);
            this.dgvFonts.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvFonts_CellValueNeeded);
            this.dgvFonts.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvFonts_ColumnHeaderMouseClick);
            this.dgvFonts.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dgvFonts_Scroll);
            this.dgvFonts.SelectionChanged += new System.EventHandler(this.dgvFonts_SelectionChanged);
            this.dgvFonts.Click += new System.EventHandler(this.dgvFonts_Click);
            this.dgvFonts.DragDrop += new System.Windows.Forms.DragEventHandler(this.dgvFonts_DragDrop);
            this.dgvFonts.DragOver += new System.Windows.Forms.DragEventHandler(this.dgvFonts_DragOver);
            this.dgvFonts.Paint += new System.Windows.Forms.PaintEventHandler(this.dgvFonts_Paint);
            this.dgvFonts.DoubleClick += new System.EventHandler(this.dgvFonts_DoubleClick);
            this.dgvFonts.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dgvFonts_KeyPress);
            this.dgvFonts.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dgvFonts_KeyUp);
            this.dgvFonts.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dgvFonts_MouseClick);
            this.dgvFonts.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dgvFonts_MouseDoubleClick);
            this.dgvFonts.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvFonts_MouseDown);
            this.dgvFonts.Resize += new System.EventHandler(this.dgvFonts_Resize);
            // 
            // ColumnRenderStatus
            // 
            this.ColumnRenderStatus.DataPropertyName = "RenderStatus";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColumnRenderStatus.DefaultCellStyle = dataGridViewCellStyle4;
            this.ColumnRenderStatus.FillWeight = 25F;
            this.ColumnRenderStatus.HeaderText = "";
            this.ColumnRenderStatus.Name = "ColumnRenderStatus";
            this.ColumnRenderStatus.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.ColumnRenderStatus.Width = 20;
            // 
            // ColumnImage
            // 
            this.ColumnImage.DataPropertyName = "Image";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.BottomLeft;
            dataGridViewCellStyle5.NullValue = null;
            dataGridViewCellStyle5.Padding = new System.Windows.Forms.Padding(3);
            this.ColumnImage.DefaultCellStyle = dataGridViewCellStyle5;
            this.ColumnImage.HeaderText = "Sample";
            this.ColumnImage.Name = "ColumnImage";
            this.ColumnImage.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnStatus
            // 
            this.ColumnStatus.ContextMenuStrip = this.mnuContext;
            this.ColumnStatus.DataPropertyName = "Status";
            this.ColumnStatus.HeaderText = "Status";
            this.ColumnStatus.Name = "ColumnStatus";
            // 
            // ColumnName
            // 
            this.ColumnName.DataPropertyName = "Name";
            this.ColumnName.HeaderText = "Family Name";
            this.ColumnName.Name = "ColumnName";
            // 
            // ColumnStyle
            // 
            this.ColumnStyle.DataPropertyName = "Style";
            this.ColumnStyle.HeaderText = "Style";
            this.ColumnStyle.Name = "ColumnStyle";
            // 
            // colStyleName
            // 
            this.colStyleName.DataPropertyName = "StyleName";
            this.colStyleName.HeaderText = "Style Name";
            this.colStyleName.Name = "colStyleName";
            this.colStyleName.ReadOnly = true;
            // 
            // ColumnIndex
            // 
            this.ColumnIndex.DataPropertyName = "Index";
            this.ColumnIndex.HeaderText = "Index";
            this.ColumnIndex.Name = "ColumnIndex";
            // 
            // colFormat
            // 
            this.colFormat.DataPropertyName = "Format";
            this.colFormat.HeaderText = "Format";
            this.colFormat.Name = "colFormat";
            // 
            // btnSampleForeColor
            // 
            this.btnSampleForeColor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSampleForeColor.Name = "btnSampleForeColor";
            this.btnSampleForeColor.Size = new System.Drawing.Size(94, 22);
            this.btnSampleForeColor.Text = "Sample Color";
            this.btnSampleForeColor.ToolTipText = "Font color";
            this.btnSampleForeColor.ColorChanged += new System.EventHandler(this.btnSampleForeColor_ColorChanged);
            // 
            // btnSampleBackColor
            // 
            this.btnSampleBackColor.Color = System.Drawing.Color.White;
            this.btnSampleBackColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnSampleBackColor.Image = ((System.Drawing.Image)(resources.GetObject("btnSampleBackColor.Image")));
            this.btnSampleBackColor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSampleBackColor.Name = "btnSampleBackColor";
            this.btnSampleBackColor.Size = new System.Drawing.Size(87, 22);
            this.btnSampleBackColor.Text = "Background";
            this.btnSampleBackColor.ToolTipText = "Font background color";
            this.btnSampleBackColor.ColorChanged += new System.EventHandler(this.btnSampleBackColor_ColorChanged);
            // 
            // btnSampleErrorForeColor
            // 
            this.btnSampleErrorForeColor.Color = System.Drawing.Color.DarkGray;
            this.btnSampleErrorForeColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnSampleErrorForeColor.Image = ((System.Drawing.Image)(resources.GetObject("btnSampleErrorForeColor.Image")));
            this.btnSampleErrorForeColor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSampleErrorForeColor.Name = "btnSampleErrorForeColor";
            this.btnSampleErrorForeColor.Size = new System.Drawing.Size(48, 22);
            this.btnSampleErrorForeColor.Text = "Error";
            this.btnSampleErrorForeColor.ToolTipText = "Font error color";
            this.btnSampleErrorForeColor.ColorChanged += new System.EventHandler(this.btnSampleErrorForeColor_ColorChanged);
            // 
            // btnCharErrorBackColor
            // 
            this.btnCharErrorBackColor.Color = System.Drawing.Color.MistyRose;
            this.btnCharErrorBackColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnCharErrorBackColor.Image = ((System.Drawing.Image)(resources.GetObject("btnCharErrorBackColor.Image")));
            this.btnCharErrorBackColor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCharErrorBackColor.Name = "btnCharErrorBackColor";
            this.btnCharErrorBackColor.Size = new System.Drawing.Size(101, 22);
            this.btnCharErrorBackColor.Text = "Error Highlight";
            this.btnCharErrorBackColor.ToolTipText = "Character error highlight color";
            this.btnCharErrorBackColor.ColorChanged += new System.EventHandler(this.btnCharErrorBackColor_ColorChanged);
            // 
            // mnuViewDetails
            // 
            this.mnuViewDetails.Name = "mnuViewDetails";
            this.mnuViewDetails.Size = new System.Drawing.Size(240, 22);
            this.mnuViewDetails.Text = "View details";
            this.mnuViewDetails.Click += new System.EventHandler(this.mnuViewDetails_Click);
            // 
            // FontListControl
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tsc);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "FontListControl";
            this.Size = new System.Drawing.Size(550, 600);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.dgvFonts_DragDrop);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.dgvFonts_DragOver);
            this.mnuContext.ResumeLayout(false);
            this.tsc.BottomToolStripPanel.ResumeLayout(false);
            this.tsc.BottomToolStripPanel.PerformLayout();
            this.tsc.ContentPanel.ResumeLayout(false);
            this.tsc.TopToolStripPanel.ResumeLayout(false);
            this.tsc.TopToolStripPanel.PerformLayout();
            this.tsc.ResumeLayout(false);
            this.tsc.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabNavigation.ResumeLayout(false);
            this.tabNavigation.PerformLayout();
            this.pnlPageLinks.ResumeLayout(false);
            this.pnlPageLinks.PerformLayout();
            this.tabSample.ResumeLayout(false);
            this.tabSample.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udSize)).EndInit();
            this.tabFilters.ResumeLayout(false);
            this.tabFilters.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tsBrowser.ResumeLayout(false);
            this.tsBrowser.PerformLayout();
            this.tsSampleSettings.ResumeLayout(false);
            this.tsSampleSettings.PerformLayout();
            this.tsCollection.ResumeLayout(false);
            this.tsCollection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bndSamples)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.err)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFonts)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ContextMenuStrip mnuContext;
        private System.Windows.Forms.ToolStripMenuItem mnuInstall;
        private System.Windows.Forms.ToolStripMenuItem mnuUninstall;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.CheckBox chkBoldItalic;
        private System.Windows.Forms.CheckBox chkItalic;
        private System.Windows.Forms.CheckBox chkBold;
        private System.Windows.Forms.CheckBox chkRegular;
        private System.Windows.Forms.ToolStripMenuItem mnuActivate;
        private System.Windows.Forms.ToolStripMenuItem mnuDeactivate;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mnuOpenInWindowsViewer;
        private System.Windows.Forms.ToolStripMenuItem mnuShowInFolder;
        private System.Windows.Forms.CheckBox chkInstalled;
        private System.Windows.Forms.CheckBox chkUnavailable;
        private System.Windows.Forms.ComboBox cboSourceType;
        private System.Windows.Forms.ToolStripContainer tsc;
        private System.Windows.Forms.CheckBox chkActivated;
        private System.Windows.Forms.BindingSource bndSamples;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblFontCount;
        private System.Windows.Forms.ToolStripStatusLabel lblNotShownCount;
        private System.Windows.Forms.ToolStripStatusLabel lblShownCount;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.ToolStripStatusLabel lblFiller;
        private System.Windows.Forms.ToolStrip tsCollection;
        private System.Windows.Forms.ToolStripButton btnSave;
        private System.Windows.Forms.ToolStripButton btnSaveAs;
        private System.Windows.Forms.ToolStrip tsBrowser;
        private System.Windows.Forms.ToolStripButton btnIncludeSubfolders;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabNavigation;
        private System.Windows.Forms.TabPage tabFilters;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private ELLARIO.Utility.WinForms.HelpfulTextBox txtFilterFontName;
        private System.Windows.Forms.Label lblFilterFontName;
        private System.Windows.Forms.ToolStripMenuItem mnuPackageAndEmailZip;
        private System.Windows.Forms.ToolStripMenuItem mnuPackageAndEmailFontZip;
        private System.Windows.Forms.Button btnHide;
        private ELLARIO.Fonty.Controls.DataGridView dgvFonts;
        private System.Windows.Forms.ToolStripMenuItem mnuAddToFontList;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSplitButton btnOpen;
        private System.Windows.Forms.ToolStripButton btnClear;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnClickDrag_DragAndDrop;
        private System.Windows.Forms.ToolStrip miniToolStrip;
        private System.Windows.Forms.ToolStripLabel lblClickDrag;
        private System.Windows.Forms.ToolStripButton btnClickDrag_MultiSelect;
        private System.Windows.Forms.ToolStripButton btnClickDrag_Smart;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolTip tt;
        private System.Windows.Forms.Button btnRefresh;
        public MostRecentlyUsedListComboBox cboFontFolder;
        private System.Windows.Forms.ToolStripStatusLabel lblSelectedFontName;
        private System.Windows.Forms.ToolStripMenuItem mnuRemoveFromFontBag;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnForward;
        private System.Windows.Forms.Button btnPrevFolder;
        private System.Windows.Forms.Button btnNextFolder;
        private System.Windows.Forms.ContextMenuStrip ctxNavBack;
        private System.Windows.Forms.ContextMenuStrip ctxNavForward;
        private System.Windows.Forms.ContextMenuStrip ctxPrevFolder;
        private System.Windows.Forms.ContextMenuStrip ctxNextFolder;
        private System.Windows.Forms.ToolStripMenuItem mnuDeleteFontFile;
        private ELLARIO.Utility.WinForms.HelpfulTextBox txtFileSearch;
        private System.Windows.Forms.TabPage tabSample;
        private System.Windows.Forms.Label lblSampleText;
        private System.Windows.Forms.NumericUpDown udSize;
        private System.Windows.Forms.Label lblSize;
        private System.Windows.Forms.TextBox txtSampleText;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.ToolStrip tsSampleSettings;
        private Cyotek.Windows.Forms.ToolStripControllerHosts.ToolStripColorPickerSplitButton btnSampleForeColor;
        private Cyotek.Windows.Forms.ToolStripControllerHosts.ToolStripColorPickerSplitButton btnSampleBackColor;
        private System.Windows.Forms.Button btnNextPage;
        private System.Windows.Forms.Button btnPrevPage;
        private System.Windows.Forms.FlowLayoutPanel pnlPageLinks;
        private System.Windows.Forms.LinkLabel lnkPage;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem mnuViewStackTrace;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ErrorProvider err;
        private Cyotek.Windows.Forms.ToolStripControllerHosts.ToolStripColorPickerSplitButton btnSampleErrorForeColor;
        private Cyotek.Windows.Forms.ToolStripControllerHosts.ToolStripColorPickerSplitButton btnCharErrorBackColor;
        private Luminous.Windows.Forms.ComboBox cboSpecialSampleStrings;
        private System.Windows.Forms.Label label2;
        private Luminous.Windows.Forms.ComboBox cboSampleCase;
        private System.Windows.Forms.DataGridViewImageColumn ColumnRenderStatus;
        private System.Windows.Forms.DataGridViewImageColumn ColumnImage;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStyle;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStyleName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFormat;
        private System.Windows.Forms.ToolStripMenuItem mnuViewDetails;
    }
}
