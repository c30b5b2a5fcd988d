using System;
using System.Windows.Forms;
using System.Drawing;

namespace ELLARIO.Utility.WinForms.Extensions
{
    /// <summary>
    /// Helpers for controls used from worker threads, and for finding the innermost nested control
    /// at a position.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Performs an Invoke if needed by comparing Control.InvokeRequired
        /// </summary>
        /// <param name="invokedAction">The method that needs to be invoked if needed</param>
        public static void InvokeIfNeeded(this Control ctrl, Action invokedAction)
        {
            // Defaults to asynchronous marshalling, so a call from a worker thread returns before
            // the action has run.
            InvokeIfNeeded(ctrl, invokedAction, false);
        }

        /// <summary>
        /// Performs an Invoke if needed by comparing Control.InvokeRequired
        /// </summary>
        /// <param name="invokedAction">The method that needs to be invoked if needed</param>
        /// <param name="forceSynchronous">If forced, a Synchronous invoke will occur in all cases</param>
        public static void InvokeIfNeeded(this Control ctrl, Action invokedAction, bool forceSynchronous)
        {
            if (ctrl == null)
                throw new ArgumentNullException("ctrl");

            // The marshalled delegate calls this method again on the UI thread, so the handle and
            // disposal checks below run there and not on the calling thread.
            if (ctrl.InvokeRequired)
            {
                if (forceSynchronous)
                {
                    // Invoke blocks the caller until the action has run on the UI thread, and
                    // rethrows the action's exceptions to the caller.
                    ctrl.Invoke((Action)delegate { ctrl.InvokeIfNeeded(invokedAction, forceSynchronous); });
                }
                else
                {
                    // BeginInvoke returns at once; exceptions from the action are raised on the UI
                    // thread, not here.
                    ctrl.BeginInvoke((Action)delegate { ctrl.InvokeIfNeeded(invokedAction, forceSynchronous); });
                }
            }
            else
            {
                // InvokeRequired is false when the control has no handle, even on a worker thread,
                // so the action is dropped here rather than run on the wrong thread.
                if (!ctrl.IsHandleCreated)
                    return;

                if (ctrl.IsDisposed)
                {
                    throw new ObjectDisposedException("The control is already disposed.");
                }

                invokedAction();
            }
        }

        /// <summary>
        /// Performs an Invoke if needed by comparing Control.InvokeRequired
        /// </summary>
        /// <param name="forceSynchronous">If forced, a Synchronous invoke will occur in all cases</param>
        /// <param name="invokedAction">The method that needs to be invoked if needed</param>
        public static void InvokeIfNeeded<T>(this Control ctrl, bool forceSynchronous, Action<T> invokedAction)
        {
            if (ctrl == null)
                throw new ArgumentNullException("ctrl");

            if (ctrl.InvokeRequired)
            {
                if (forceSynchronous)
                {
                    ctrl.Invoke((Action)delegate { ctrl.InvokeIfNeeded(forceSynchronous, invokedAction); });
                }
                else
                {
                    ctrl.BeginInvoke((Action)delegate { ctrl.InvokeIfNeeded(forceSynchronous, invokedAction); });
                }
            }
            else
            {
                if (!ctrl.IsHandleCreated)
                    return;

                if (ctrl.IsDisposed)
                {
                    throw new ObjectDisposedException("The control is already disposed.");
                }

                // The caller gives no argument, so the action gets its type's default.
                invokedAction(default(T));
            }
        }

        /// <summary>
        /// Performs an Invoke if needed by comparing Control.InvokeRequired
        /// </summary>
        /// <param name="forceSynchronous">If forced, a Synchronous invoke will occur in all cases</param>
        /// <param name="invokedAction">The method that needs to be invoked if needed</param>
        public static void InvokeIfNeeded<T1, T2>(this Control ctrl, bool forceSynchronous, Action<T1, T2> invokedAction)
        {
            if (ctrl == null)
                throw new ArgumentNullException("ctrl");

            if (ctrl.InvokeRequired)
            {
                if (forceSynchronous)
                {
                    ctrl.Invoke((Action)delegate { ctrl.InvokeIfNeeded(forceSynchronous, invokedAction); });
                }
                else
                {
                    ctrl.BeginInvoke((Action)delegate { ctrl.InvokeIfNeeded(forceSynchronous, invokedAction); });
                }
            }
            else
            {
                if (!ctrl.IsHandleCreated)
                    return;

                if (ctrl.IsDisposed)
                {
                    throw new ObjectDisposedException("The control is already disposed.");
                }

                invokedAction(default(T1), default(T2));
            }
        }


        /// <summary>
        /// Provides a more reliable method of determining whether the control is available for use or not
        /// </summary>
        public static bool IsConstructed(this System.Windows.Forms.Control control)
        {
            // Disposing is true while Dispose is running, before IsDisposed turns true. A null
            // control gives false instead of an exception.
            if (control == null || control.IsDisposed || control.Disposing)
                return false;
            return true;
        }

        /// <summary>
        /// Finds a control by its location within another
        /// </summary>
        /// <param name="container">Container control to reference</param>
        /// <param name="clientPoint">Point to test</param>
        public static Control FindControlAtPoint(this Control container, Point clientPoint)
        {
            Control found = null;
            // Controls are searched in collection order, where index 0 is front-most in z-order,
            // so the top visible child wins.
            foreach (Control control in container.Controls)
            {
                if (control.Visible && control.Bounds.Contains(clientPoint))
                {
                    // Bounds is in the container's client coordinates; subtracting Left and Top
                    // moves the point into the child's coordinates for the next level. Example:
                    // point (50, 40) over a child at (30, 10) becomes (20, 30).
                    found = FindControlAtPoint(control, new Point(clientPoint.X - control.Left, clientPoint.Y - control.Top));

                    if (found == null)
                    {
                        // No deeper child was hit, so this child is the innermost control at the
                        // point.
                        return control;
                    }
                    else
                    {
                        return found;
                    }
                }
            }
            // Also null when the point is inside the container but over no visible child.
            return null;
        }

        /// <summary>
        /// Finds the control (including charts and controls without mouse input) under the cursor for the control
        /// </summary>
        public static Control FindControlAtCursor(this Control ctl)
        {
            Point clientPoint = ctl.PointToClient(Cursor.Position);
            if (ctl.ClientRectangle.Contains(clientPoint))
            {
                return ctl.FindControlAtPoint(clientPoint);
            }
            return null;
        }

        /// <summary>
        /// Returns all visible <see cref="System.Windows.Forms.ScrollBars"/> for the control.
        /// </summary>
        public static ScrollBars GetVisibleScrollbars(this Control ctl)
        {
            // Reading Handle creates the window if it does not exist yet, so call this on the
            // control's UI thread.
            int wndStyle = Utility.Windows.Win32.GetWindowLong(ctl.Handle, Utility.Windows.Win32.GWL_STYLE);
            bool vertical = (wndStyle & Utility.Windows.Win32.WS_VSCROLL) != 0;
            bool horizontal = (wndStyle & Utility.Windows.Win32.WS_HSCROLL) != 0;

            // Both bars set gives Both.
            if (vertical) return horizontal ? ScrollBars.Both : ScrollBars.Vertical;
            else return horizontal ? ScrollBars.Horizontal : ScrollBars.None;
        }
    }
}
