using Microsoft.VisualBasic.CompilerServices;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace ELLARIO.Utility.Paths
{
	public class PathUtility
	{
  [DebuggerNonUserCode]
  public PathUtility()
  {
  }

		/// <summary>
		/// A rooted sub-path replaces everything combined before it, as Path.Combine does.
		/// </summary>
		public static string Combine(string basePath, params string[] subPaths)
		{
			string text = basePath;
			string[] array = subPaths;
			for (int i = 0; i < array.Length; i++)
			{
				string text2 = array[i];
				text = Path.Combine(text, text2);
			}
			return text;
		}

		/// <summary>
		/// Needs basePath to exist already, and then creates each level in turn. A level that
		/// exists as a file is skipped, so every sub-path is treated as a folder.
		/// </summary>
		public static string Combine(bool create, string basePath, params string[] subPaths)
		{
			object result;
			if (!create)
			{
				result = Combine(basePath, subPaths);
			}
			else
			{
				string text = basePath;
				bool flag = !Directory.Exists(basePath);
				if (flag) throw new FileNotFoundException("The basepath does not exist", basePath);
				string[] array = subPaths;
				int i = 0;
				while (i < array.Length)
				{
					string text2 = array[i];
					text = Path.Combine(text, text2);
					flag = !File.Exists(text);
					if (flag) Directory.CreateDirectory(text);
					i++;
				}
				result = text;
			}
			return (string)result;
		}
	}
}
