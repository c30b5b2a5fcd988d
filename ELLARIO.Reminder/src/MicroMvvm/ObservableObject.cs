/*
 * Base for model objects whose property setters raise PropertyChanged through a
 * PropertyChangeHelper. Subscriptions are stored in the helper, and setters call SetValue.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using ActiveSharp.PropertyMapping;

namespace MicroMvvm
{
	[Serializable]
	public abstract class ObservableObject : INotifyPropertyChanged
	{
		/// <summary>
		/// Excluded from serialization, so subscribed handlers are not serialized with the object.
		/// </summary>
		[NonSerialized]
		private PropertyChangeHelper _propertyChangeHelper = new PropertyChangeHelper();

		protected ObservableObject()
		{
		}

		/// <summary>
		/// Deserializing runs no field initializer, so the helper is made here.
		/// </summary>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			_propertyChangeHelper = new PropertyChangeHelper();
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			add { _propertyChangeHelper.Add(value); }
			remove { _propertyChangeHelper.Remove(value); }
		}

		/// <summary>
		/// Hands the field, the new value and this object as sender to the helper, which stores the
		/// value and raises notifications.
		/// </summary>
		protected void SetValue<T>(ref T field, T value)
		{
			_propertyChangeHelper.SetValue(this, ref field, value);
		}
	}
}
