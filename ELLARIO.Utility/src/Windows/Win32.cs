/*
 * Declares GetWindowLong with the style index and the vertical and horizontal scroll-bar style
 * bits, so a window's style can be read and those bits masked.
 */
using System;
using System.Runtime.InteropServices;

namespace ELLARIO.Utility.Windows;

public class Win32
{
    // Style constants
    public const int GWL_STYLE = -16;

    public const int WS_VSCROLL = 0x00200000;
    public const int WS_HSCROLL = 0x00100000;

    // Methods
    [DllImport("user32.dll", SetLastError = true)]
    public static extern int GetWindowLong(IntPtr hWnd, int nIndex);
}
