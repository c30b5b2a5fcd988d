/*
 * Lazily enumerates the directories and files under a root whose names match one or more search
 * patterns, and can descend into every subdirectory. Each level first yields its own matches,
 * directories before files for each pattern in turn. It then recurses by building a new enumerable
 * for each child directory, so results stream level by level down each branch. A null or missing
 * root yields nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class FileSystemEnumerable : IEnumerable<FileSystemInfo>
{
    private readonly DirectoryInfo _root;
    private readonly IList<string> _patterns;
    private readonly SearchOption _option;

    public FileSystemEnumerable(DirectoryInfo root, string pattern, SearchOption option)
    {
        _root = root;
        // Wraps the single pattern in a list so both constructors share the list-based path.
        _patterns = new List<string>() { pattern };
        _option = option;
    }

    public FileSystemEnumerable(DirectoryInfo root, IList<string> patterns, SearchOption option)
    {
        _root = root;
        _patterns = patterns;
        _option = option;
    }

    public IEnumerator<FileSystemInfo> GetEnumerator()
    {
        if (_root == null || !_root.Exists) yield break;

        IEnumerable<FileSystemInfo> matches = new List<FileSystemInfo>();
        try
        {
            foreach (var pattern in _patterns)
            {
                // A name that matches two patterns is yielded once for each pattern.
                matches = matches
                    .Concat(_root.EnumerateDirectories(pattern, SearchOption.TopDirectoryOnly))
                    .Concat(_root.EnumerateFiles(pattern, SearchOption.TopDirectoryOnly));
            }
        }
        catch (UnauthorizedAccessException)
        {
            yield break;
        }
        catch (PathTooLongException)
        {
            yield break;
        }

        foreach (var file in matches) yield return file;

        if (_option == SearchOption.AllDirectories)
        {
            // Recursion walks every child directory with "*", not the patterns, so matches are
            // also found below directories whose own names don't match.
            foreach (var dir in _root.EnumerateDirectories("*", SearchOption.TopDirectoryOnly))
            {
                var subDir = new FileSystemEnumerable(dir, _patterns, _option);
                foreach (var match in subDir) yield return match;
            }
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
}
