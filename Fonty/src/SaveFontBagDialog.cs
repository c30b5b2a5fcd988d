/*
 * Extends a file-save dialog with radio buttons that choose how a saved font bag refers to its
 * font files: linked by absolute or relative path, copied next to it, or embedded. The
 * FontFileHandling property reads and writes the radio buttons. The remaining properties pass
 * straight through to the base dialog's FileDlg settings. The chosen value is also kept in a field
 * so it can be reapplied when the system dialog is prepared.
 */
using System.ComponentModel;
using System.Windows.Forms;
using FileDialogExtenders;
using ELLARIO.Utility;

namespace ELLARIO.Fonty
{
    public partial class SaveFontBagDialog : FileDialogControlBase
    {
        /// <summary>
        /// Holds the last value passed to SetFontFileHandling; OnPrepareMSDialog reapplies it to
        /// the buttons.
        /// </summary>
        FontFileHandling _fontFileHandling;

        [Browsable(true)]
        [DefaultValue(FontFileHandling.LinkToFontsAbsolute)]
        public FontFileHandling FontFileHandling
        {
            get { return GetFontFileHandling(); }
            set { SetFontFileHandling(value); }
        }

        public SaveFontBagDialog()
        {
            InitializeComponent();

            // The embedding option is visible but the user cannot pick it; it can still be
            // selected through the property.
            rdoEmbedFonts.Enabled = false;

            // Allows the user to name a file that does not exist yet.
            FileDlgCheckFileExists = false;
            FileDlgOkCaption = "Save";
        }

        protected override void OnPrepareMSDialog()
        {
            base.OnPrepareMSDialog();
            // Custom sidebar places are set only on Windows versions before Windows 7.
            if (WindowsVersion.Base < WindowsVersions.Windows7)
            {
                FileDialogPlaces.SetPlaces(MSDialog, new object[] {
    @"C:\", (int)Places.MyComputer, (int)Places.Favorites,
    (int)Places.Printers, (int)Places.Fonts });
            }

            // This seems to be required for some reason. I guess the checkboxes
            // need to be setup after the controls have all been properly initialized.
            SetFontFileHandling(_fontFileHandling);
        }

        public bool AddExtension
        {
            get { return FileDlgAddExtension; }
            set { FileDlgAddExtension = value; }
        }

        public string Filter
        {
            get { return FileDlgFilter; }
            set { FileDlgFilter = value; }
        }

        public int FilterIndex
        {
            get { return FileDlgFilterIndex; }
            set { FileDlgFilterIndex = value; }
        }

        public string DefaultExt
        {
            get { return FileDlgDefaultExt; }
            set { FileDlgDefaultExt = value; }
        }

        public string Title
        {
            get { return FileDlgCaption; }
            set { FileDlgCaption = value; }
        }

        public string FileName
        {
            get { return FileDlgFileName; }
            set { FileDlgFileName = value; }
        }



        private FontFileHandling GetFontFileHandling()
        {
            // Buttons are tested in this order. If none is checked, the result falls through to
            // EmbedFontFilesIntoBagFile.
            if (rdoLinkToFontsAbsolute.Checked)
                return FontFileHandling.LinkToFontsAbsolute;
            else if (rdoLinkToFontsRelative.Checked)
                return FontFileHandling.LinkToFontsRelative;
            else if (rdoCopyFonts.Checked)
                return FontFileHandling.CopyFontsNextToBagFile;
            else
                return FontFileHandling.EmbedFontFilesIntoBagFile;
        }

        private void SetFontFileHandling(FontFileHandling value)
        {
            // Checking one radio button clears the others in the same container, so only the
            // matching button ends up checked. A value with no case checks nothing but is still
            // stored.
            switch (value)
            {
                case FontFileHandling.LinkToFontsAbsolute:
                    rdoLinkToFontsAbsolute.Checked = true;
                    break;
                case FontFileHandling.LinkToFontsRelative:
                    rdoLinkToFontsRelative.Checked = true;
                    break;
                case FontFileHandling.CopyFontsNextToBagFile:
                    rdoCopyFonts.Checked = true;
                    break;
                case FontFileHandling.EmbedFontFilesIntoBagFile:
                    rdoEmbedFonts.Checked = true;
                    break;
            }
            _fontFileHandling = value;
        }
    }
}
