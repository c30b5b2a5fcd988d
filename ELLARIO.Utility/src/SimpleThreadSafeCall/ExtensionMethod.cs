using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System;

namespace ELLARIO.Utility.SimpleThreadSafeCall
{
	[StandardModule]
	public sealed class ExtensionMethod
	{
		// Simple thread-safe GUI calls
		//http://msdn.microsoft.com/en-us/magazine/gg598922.aspx

		// Use self and Return values
		public static TResult SafeInvoke<T, TResult>(T isi, Func<T, TResult> call) where T : ISynchronizeInvoke
		{
			if (isi.InvokeRequired)
			{
				// Blocks until the UI thread has run the call, so calling this from a thread the
				// UI thread waits on will deadlock.
				return (TResult)isi.EndInvoke(isi.BeginInvoke(call, new object[] { isi }));
			}
			return call(isi);
		}

		// Use self but no return values
		public static void SafeInvoke<T>(T isi, Action<T> call) where T : ISynchronizeInvoke
		{
			if (isi.InvokeRequired)
			{
				// Does not wait, so the call may run after this returns and its exceptions never
				// reach the caller.
				isi.BeginInvoke(call, new object[] { isi });
				return;
			}
			call(isi);
		}
	}
}
