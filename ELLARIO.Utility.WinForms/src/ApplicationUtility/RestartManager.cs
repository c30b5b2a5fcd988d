using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ELLARIO.Utility.WinForms.ApplicationUtility
{
	/// <summary>
	/// Windows' application restart: the program registers the command line it wants back, and
	/// is asked to close when Windows (an installer or an update) restarts it.
	/// </summary>
	public static class RestartManager
	{
		private const int WM_QUERYENDSESSION = 0x0011;
		private const int WM_ENDSESSION = 0x0016;
		private const int ENDSESSION_CLOSEAPP = 0x1;

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		private static extern int RegisterApplicationRestart(string pwzCommandline, int dwFlags);

		/// <summary>
		/// Registers the command line that Windows starts the program with after a restart. Flags
		/// are the RESTART_NO_* values of the Windows API (0: restart in every case).
		/// </summary>
		public static void RegisterForApplicationRestart(string commandLine, int flags)
		{
			RegisterApplicationRestart(commandLine, flags);
		}

		/// <summary>
		/// True for the message with which Windows asks the program to close so it can be
		/// restarted.
		/// </summary>
		public static bool RestartMessageReceived(ref Message msg)
		{
			return (msg.Msg == WM_QUERYENDSESSION || msg.Msg == WM_ENDSESSION)
				&& (msg.LParam.ToInt64() & ENDSESSION_CLOSEAPP) != 0;
		}
	}
}
