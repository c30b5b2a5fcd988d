/*
 * Ways the font manager can browse fonts. Home passes SystemFonts, Folder and FontBag.
 */
using System.ComponentModel;

namespace ELLARIO.Fonty
{
    public enum FontBrowsingModes
    {
        [Description("System Fonts")]
        SystemFonts = 0,
        Folder = 1,
        [Description("Folders")]
        FolderAndSubfolders = 2,
        FontBag = 3,
    }
}
