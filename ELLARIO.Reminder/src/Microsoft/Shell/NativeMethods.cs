using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.ComponentModel;

namespace Microsoft.Shell
{
	#region Native methods

	/// <summary>
	/// P/Invoke methods
	/// </summary>
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal static class NativeMethods
	{
		/// <summary>
		/// The function parses a Unicode command line string and returns an array of pointers to the command line arguments, along with a count of such arguments, in a way that is similar to the standard C run-time argv and argc values.
		/// </summary>
		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr CommandLineToArgvW([MarshalAs(UnmanagedType.LPWStr)] string cmdLine, out int numArgs);
		/// <summary>
		/// Frees memory allocated by the system for use by a Windows program.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern IntPtr LocalFree(IntPtr hMem);
		/// <summary>
		/// Parses a Unicode command line string and returns an array of pointers to the command line arguments along with a count of such arguments, in a way that is similar to the standard C run-time argv and argc values.
		/// </summary>
		public static string[] CommandLineToArgvW(string cmdLine)
		{
			IntPtr argv = IntPtr.Zero;
			try
			{
				int numArgs = 0;
				argv = CommandLineToArgvW(cmdLine, out numArgs);
				// A zero pointer means parsing failed and there is no array to read.
				if (argv == IntPtr.Zero)
				{
					throw new System.ComponentModel.Win32Exception();
				}
				string[] result = new string[numArgs];

				for (int i = 0; i < numArgs; i++)
				{
					// Each slot in the returned block is one pointer wide, so argument i sits at i
					// times the pointer size: 8 bytes per step in a 64-bit process, 4 in a 32-bit
					// one.
					IntPtr currArg = System.Runtime.InteropServices.Marshal.ReadIntPtr(argv, i * System.Runtime.InteropServices.Marshal.SizeOf(typeof(IntPtr)));
					result[i] = System.Runtime.InteropServices.Marshal.PtrToStringUni(currArg);
				}

				return result;
			}
			finally
			{
				// The strings were copied into managed memory above, so the native array is
				// released on every exit path, including the failure throw.
				LocalFree(argv);
			}
		}

		public delegate IntPtr MessageHandler(WM uMsg, IntPtr wParam, IntPtr lParam, out bool handled);
	} // class NativeMethods

	#endregion // Native methods

} // namespace Microsoft.Shell
