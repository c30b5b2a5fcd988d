/*
 * Copies or moves files into one directory through the Visual Basic FileSystem routines with their
 * dialogs. The List and FileInfo overloads flatten their input to a string array and end in
 * CopyMoveFiles. CopyMoveFiles starts one thread per file and does not join them. Each thread
 * increments a shared counter after its own operation succeeds and swallows any exception.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.VisualBasic.FileIO;

namespace ELLARIO.Utility.IOUtility;

public class FileCopier
{
    public static int MoveFiles(DirectoryInfo di, string[] files)
    {
        return CopyMoveFiles(false, di, files);
    }

    public static int MoveFiles(DirectoryInfo di, List<string> files)
    {
        string[] fileArray = files.ToArray();
        return MoveFiles(di, fileArray);
    }

    public static int MoveFiles(DirectoryInfo di, List<FileInfo> files)
    {
        List<string> fileList = new List<string>();
        foreach (FileInfo file in files)
        {
            fileList.Add(file.FullName);
        }
        return MoveFiles(di, fileList);
    }

    public static int CopyFiles(DirectoryInfo di, string[] files)
    {
        return CopyMoveFiles(true, di, files);
    }

    public static int CopyFiles(DirectoryInfo di, List<string> files)
    {
        string[] fileArray = files.ToArray();
        return CopyFiles(di, fileArray);
    }

    public static int CopyFiles(DirectoryInfo di, List<FileInfo> files)
    {
        List<string> fileList = new List<string>();
        foreach (FileInfo file in files)
        {
            fileList.Add(file.FullName);
        }
        return CopyFiles(di, fileList);
    }

    private static int CopyMoveFiles(bool copy, DirectoryInfo di, string[] files)
    {
        int count = 0;

        foreach (string file in files)
        {
            FileInfo fi = new FileInfo(file);
            // The target keeps only the source file name, so files with the same name from
            // different folders map to the same target.
            string newFile = System.IO.Path.Combine(di.FullName, fi.Name);

            // file and newFile are declared inside the loop body, so each thread captures its own
            // pair.
            Thread thd = new Thread(() =>
            {
                try
                {
                    if (copy)
                    {
                        // AllDialogs shows the shell progress and error dialogs. If the user
                        // cancels, an exception is raised, which the empty catch below swallows.
                        FileSystem.CopyFile(file, newFile, UIOption.AllDialogs);
                    }
                    else
                    {
                        FileSystem.MoveFile(file, newFile, UIOption.AllDialogs);
                    }

                    count++;
                }
                catch 
                {
                    
                }
            }
            );

            thd.Start();
        }
        return count;
    }
}
