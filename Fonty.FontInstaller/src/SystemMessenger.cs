/*
 * Tells every top-level window that the set of installed fonts has changed by broadcasting
 * WM_FONTCHANGE through user32. The caller can either wait for delivery with SendMessage or queue
 * the message with PostMessage. When PostMessage reports failure, a Win32Exception is thrown.
 */
using System;
using System.Runtime.InteropServices;

namespace ELLARIO.Fonty.FontInstaller
{
    public enum WindowsMessages : uint
    {
        /// <summary>
        /// Standard Windows message identifier for a change in system font resources.
        /// </summary>
        WM_FONTCHANGE = 0x001D
    }

    public class SystemMessenger
    {
        #region Broadcast FontChanged message

        // Send a message to all top level windows.
        private static IntPtr HWND_BROADCAST = new IntPtr(0xffff);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int SendMessage(IntPtr hWnd, WindowsMessages wMsg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32")]
        static extern bool PostMessage(IntPtr hWnd, WindowsMessages wMsg, IntPtr wparam, IntPtr lparam);

        /// <summary>
        /// When async is false, the call blocks until the broadcast has been sent. When it is true,
        /// the message is only queued and any failure surfaces as an exception.
        /// </summary>
        public static void BroadcastFontChange(bool async)
        {
            if (!async)
                SendMessage(HWND_BROADCAST, WindowsMessages.WM_FONTCHANGE, IntPtr.Zero, IntPtr.Zero);
            else
                PostMessageSafe(HWND_BROADCAST, WindowsMessages.WM_FONTCHANGE, IntPtr.Zero, IntPtr.Zero);
        }

        public static void PostMessageSafe(IntPtr hWnd, WindowsMessages msg, IntPtr wParam, IntPtr lParam)
        {
            // PostMessage returns false when the message could not be queued.
            bool success = PostMessage(hWnd, msg, wParam, lParam);
            if (!success)
            {
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        #endregion
    }
}
