/*
 * Extension methods for drag-and-drop handlers: each tests one bit of DragEventArgs.KeyState, so a
 * handler can check a mouse button or modifier key without writing masks.
 */
using System.Windows.Forms;

namespace ELLARIO.Utility.WinForms.Extensions
{
	public static class KeyState
	{
		public static bool LeftMouseButton(this DragEventArgs e)
		{
			return (e.KeyState & 1) != 0;
		}

		public static bool RightMouseButton(this DragEventArgs e)
		{
			return (e.KeyState & 2) != 0;
		}

		public static bool ShiftKey(this DragEventArgs e)
		{
			return (e.KeyState & 4) != 0;
		}

		public static bool ControlKey(this DragEventArgs e)
		{
			return (e.KeyState & 8) != 0;
		}

		/// <summary>
		/// Several flags can be set together, so each check is independent of the others.
		/// </summary>
		public static bool MiddleMouseButton(this DragEventArgs e)
		{
			return (e.KeyState & 0x10) != 0;
		}

		public static bool AltKey(this DragEventArgs e)
		{
			return (e.KeyState & 0x20) != 0;
		}
	}
}
