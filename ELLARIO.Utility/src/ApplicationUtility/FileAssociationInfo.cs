/*
 * Plain data holder for a file-extension association: the extension, its file type key in the
 * registry, and an icon given as a path plus an index.
 */
using System.Diagnostics;

namespace ELLARIO.Utility.ApplicationUtility
{
	// Information about a file extension association
	public class FileAssociationInfo
	{
		/// <summary>
		/// The backing fields are hidden from the debugger's variable view; the properties below
		/// expose them with no checks.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _Extension;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _FileTypeKey;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _IconPath;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _IconIndex = -1;

		public string Extension
		{
			[DebuggerNonUserCode]
			get
			{
				return _Extension;
			}

			[DebuggerNonUserCode]
			set
			{
				_Extension = value;
			}
		}

		public string FileTypeKey
		{
			[DebuggerNonUserCode]
			get
			{
				return _FileTypeKey;
			}

			[DebuggerNonUserCode]
			set
			{
				_FileTypeKey = value;
			}
		}

		public string IconPath
		{
			[DebuggerNonUserCode]
			get
			{
				return _IconPath;
			}

			[DebuggerNonUserCode]
			set
			{
				_IconPath = value;
			}
		}

		public int IconIndex
		{
			[DebuggerNonUserCode]
			get
			{
				return _IconIndex;
			}

			[DebuggerNonUserCode]
			set
			{
				_IconIndex = value;
			}
		}
	}
}
