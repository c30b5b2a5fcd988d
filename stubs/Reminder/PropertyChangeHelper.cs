// Stand-in for ActiveSharp's PropertyChangeHelper (not served), which finds the changed property
// from the field passed by ref. Here the change is raised for all properties (an empty name).
using System.Collections.Generic;
using System.ComponentModel;

namespace ActiveSharp.PropertyMapping
{
	public class PropertyChangeHelper
	{
		private PropertyChangedEventHandler _handlers;

		public void Add(PropertyChangedEventHandler handler)
		{
			_handlers += handler;
		}

		public void Remove(PropertyChangedEventHandler handler)
		{
			_handlers -= handler;
		}

		public void SetValue<T>(object sender, ref T field, T value)
		{
			if (EqualityComparer<T>.Default.Equals(field, value)) return;
			field = value;
			_handlers?.Invoke(sender, new PropertyChangedEventArgs(string.Empty));
		}
	}
}
