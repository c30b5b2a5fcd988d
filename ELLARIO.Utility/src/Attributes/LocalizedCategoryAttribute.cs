/*
 * Property-grid category attribute whose display text is looked up in the assembly's resources by
 * name.
 */
using ELLARIO.Utility.My;
using System.ComponentModel;

namespace ELLARIO.Utility.Attributes
{
	internal sealed class LocalizedCategoryAttribute : CategoryAttribute
	{
		public LocalizedCategoryAttribute(string resourceName) : base(My.Resources.Resources.ResourceManager.GetString(resourceName))
		{
		}
	}
}
