/*
 * Dictionary that maps string names to ObserverCollection instances, with only the behavior it
 * inherits from Dictionary.
 */
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;

namespace ELLARIO.Utility.DesignPatterns
{
	public class ObserverRegistry : Dictionary<string, ObserverCollection>
	{
		// The internal dictionary of observer collections
		private Dictionary<string, ObserverCollection> _registry;

		public ObserverRegistry()
		{
		}
	}
}
