/*
 * Sends mouse-wheel messages to the window under the cursor instead of the one with focus, once
 * Apply has installed the filter for the whole application. While a modifier key is held, the
 * message is left to normal routing.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ELLARIO.Utility.Extensions;

namespace ELLARIO.Fonty
{
  public class MouseWheelFilter : IMessageFilter
  {
    [DllImport("user32.dll")]
    static extern IntPtr WindowFromPoint(Point pt);
    [DllImport("user32.dll")]
    static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

    public static void Apply()
    {
      Application.AddMessageFilter(new MouseWheelFilter());
    }

    [DebuggerStepThrough]
    public bool PreFilterMessage(ref Message m)
    {
      if (m.Msg == 0x20a)
      {
        // WM_MOUSEWHEEL, find the control at screen position m.LParam
        var pos = new Point((short)(m.LParam.ToInt32() & 0xffff), m.LParam.ToInt32() >> 16);
        var hWnd = WindowFromPoint(pos);


        var c = Control.FromHandle(hWnd);

        // Skips forwarding when the cursor is over the window that already receives the message,
        // or over a window with no matching WinForms control.
        if (hWnd != IntPtr.Zero && hWnd != m.HWnd && c != null)
        {
          if (Control.ModifierKeys.HasAnyFlag(Keys.Control, Keys.Shift, Keys.Alt))
          {
            // don't scroll :-/
          }
          else
          {
            SendMessage(hWnd, m.Msg, m.WParam, m.LParam);
            // Returning true swallows the original message, so its first target doesn't also
            // handle it.
            return true;
          }
        }
      }
      return false;
    }
  }
}
