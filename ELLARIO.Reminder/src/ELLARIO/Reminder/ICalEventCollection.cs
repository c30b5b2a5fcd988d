/*
 * Plain list of ICalEvent, adding only a parameterless constructor.
 */
using System.Collections.Generic;

namespace ELLARIO.Reminder
{
	public class ICalEventCollection : List<ICalEvent>
	{
		public ICalEventCollection() { }
	}
}
