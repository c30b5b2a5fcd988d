using System;
using System.Runtime.InteropServices;

namespace ELLARIO.Utility.ApplicationUtility
{
	/// <summary>
	/// Tells the Windows shell that something it shows has changed.
	/// </summary>
	public static class ShellNotification
	{
		private const int SHCNE_ASSOCCHANGED = 0x08000000;
		private const int SHCNF_IDLIST = 0;

		[DllImport("shell32.dll")]
		private static extern void SHChangeNotify(int wEventId, int uFlags, IntPtr dwItem1, IntPtr dwItem2);

		/// <summary>
		/// Makes the shell reload the file associations, so new icons and open commands show.
		/// </summary>
		public static void NotifyOfChange()
		{
			SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
		}
	}
}
