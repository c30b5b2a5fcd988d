/*
 * Joins a base path with any number of segments, and can optionally create each directory level on
 * disk.
 */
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

		public static string Combine(string basePath, params string[] subPaths)
		{
			string path = basePath;
			foreach (string subPath in subPaths)
			{
				// Path.Combine discards everything before a rooted segment, so a rooted later
				// segment replaces the path built so far.
				path = Path.Combine(path, subPath);
			}
			return path;
		}

		public static string Combine(bool create, string basePath, params string[] subPaths)
		{
			string result;
			if (!create)
			{
				result = Combine(basePath, subPaths);
			}
			else
			{
				string path = basePath;
				// Only the base must already exist. Each level below it is created in turn, and a
				// level where a file already exists is skipped.
				if (!Directory.Exists(basePath)) throw new FileNotFoundException("The basepath does not exist", basePath);
				foreach (string subPath in subPaths)
				{
					path = Path.Combine(path, subPath);
					if (!File.Exists(path)) Directory.CreateDirectory(path);
				}
				result = path;
			}
			return result;
		}
	}
}
