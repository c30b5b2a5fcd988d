/*
 * Subject that keeps its registered observers in an ArrayList and forwards each Notify call to
 * every one of them in registration order.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace ELLARIO.Utility.DesignPatterns
{
	public class ObserverCollection : ISubject
	{
		// The internal ArrayList with the references to the observers
		private ArrayList observers;

		public event ISubject.NotificationHandler NotifyEvent;

		public ObserverCollection()
		{
			observers = new ArrayList();
		}

		public void Register(IObserver observer)
		{
			this.observers.Add(observer);
		}

		public void Unregister(IObserver observer)
		{
			// Remove drops only the first matching entry, and removing an observer that was never
			// registered does nothing.
			this.observers.Remove(observer);
		}

		public void Notify(object realSubject)
		{
			// Registering or unregistering from inside an observer's Notify changes the list
			// mid-enumeration and throws InvalidOperationException.
			foreach (IObserver observer in this.observers)
			{
				observer.Notify(realSubject);
			}
		}
	}
}
