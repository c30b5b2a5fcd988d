// Stand-in for the DynamicTypeDescriptor library (not served): the calls the font details window
// makes. An installed descriptor lists the object's properties in a collection that may be
// changed without touching the type's own.
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DynamicTypeDescriptor
{
	public class TypeDescriptor : CustomTypeDescriptor
	{
		private static readonly ConditionalWeakTable<object, TypeDescriptor> _installed = new ConditionalWeakTable<object, TypeDescriptor>();
		private readonly object _instance;

		private TypeDescriptor(object instance)
			: base(System.ComponentModel.TypeDescriptor.GetProvider(instance).GetTypeDescriptor(instance))
		{
			_instance = instance;
		}

		public static void InstallTypeDescriptor(object instance)
		{
			_installed.GetValue(instance, o => new TypeDescriptor(o));
		}

		/// <summary>The installed descriptor; null for an object that has none.</summary>
		public static TypeDescriptor GetTypeDescriptor(object instance)
		{
			_installed.TryGetValue(instance, out TypeDescriptor descriptor);
			return descriptor;
		}

		public override PropertyDescriptorCollection GetProperties()
		{
			return new PropertyDescriptorCollection(base.GetProperties().Cast<PropertyDescriptor>().ToArray());
		}

		/// <summary>The site of the object when it is a sited component.</summary>
		public ISite GetSite()
		{
			return (_instance as IComponent)?.Site;
		}
	}
}
