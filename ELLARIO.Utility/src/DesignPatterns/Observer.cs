/*
 * Observer whose Notify does nothing, so registering it produces no visible effect.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System;
using System.Security.Permissions;

namespace ELLARIO.Utility.DesignPatterns
{
	public class Observer : IObserver
	{
		[DebuggerNonUserCode]
		public Observer()
		{
		}

		public void Notify(object sender)
		{
		}
	}
}
