namespace ELLARIO.Fonty.Common
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    using ELLARIO.Utility.IOUtility;

    /// <summary>
    /// What both Fonty programs (Fonty and its font installer) share: their main window and their
    /// log file, in the user's application data folder.
    /// </summary>
    public static class Program
    {
        private static string _logFilename = "Fonty.xml";

        public static Form Shell { get; set; }

        public static void SetLogFilename(string filename)
        {
            _logFilename = filename;
        }

        public static string LogFile
        {
            get { return GetAppDataPath(_logFilename); }
        }

        /// <summary>
        /// The file's path in the Fonty folder of the user's application data; the folder is made
        /// when it is missing.
        /// </summary>
        public static string GetAppDataPath(string filename)
        {
            string folder = PathUtility.Combine(true, Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Fonty");
            return Path.Combine(folder, filename);
        }
    }
}
