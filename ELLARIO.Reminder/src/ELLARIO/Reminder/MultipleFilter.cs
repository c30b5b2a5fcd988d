using System;
using System.Collections.Generic;
using System.Linq;

namespace ELLARIO.Reminder
{
	/// <summary>
	/// Filters a collection view by several conditions: an item is shown while none of the added
	/// predicates matches it.
	/// </summary>
	public class MultipleFilter
	{
		private readonly List<Predicate<object>> _filters = new List<Predicate<object>>();

		public void AddFilter(Predicate<object> filter)
		{
			_filters.Add(filter);
		}

		public void RemoveFilter(Predicate<object> filter)
		{
			_filters.Remove(filter);
		}

		public bool Filter(object item)
		{
			return !_filters.Any(filter => filter(item));
		}
	}

	public delegate void StatusChangedEventHandler(object sender, EventArgs e);
}
