using System.ComponentModel;
using System.Resources;

namespace ELLARIO.Utility.My.Resources
{
	/// <summary>
	/// The strongly-typed access to the library's string resources (My/Resources.resx).
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal static class Resources
	{
		private static ResourceManager _resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (_resourceManager == null)
					_resourceManager = new ResourceManager("ELLARIO.Utility.My.Resources.Resources", typeof(Resources).Assembly);
				return _resourceManager;
			}
		}
	}
}
