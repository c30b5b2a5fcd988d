namespace ELLARIO.Utility.ApplicationUtility
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Drawing;
    using ELLARIO.Utility;

    /// <summary>
    /// Utility class for loading resources from the embedded binary.
    /// </summary>
    /// <experimental/>
    public class EmbeddedResources
    {
        private static string _path;

        #region  Properties  

        public static string Path
        {
            get
            {
                // The default folder is created once and then cached; a temp folder named after
                // the application assembly keeps extracted files from different programs apart.
                if (string.IsNullOrEmpty(_path))
                {
                    _path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), ApplicationInfo.GetAssembly().GetName().Name);
                    if (!Directory.Exists(_path))
                    {
                        Console.WriteLine("Creating new path: " + _path);
                        Directory.CreateDirectory(_path);
                    }
                }
                return _path;
            }
            set
            {
                // The setter creates the folder at once, so an invalid path throws here rather
                // than later at extraction.
                _path = value;
                if (!Directory.Exists(_path))
                {
                    Directory.CreateDirectory(_path);
                }
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Gets the named resource as a <see cref="Stream"/> if the resource is embedded.
        /// </summary>
        /// <param name="resourceName">The name of the resource to fetch as a <see cref="Stream"/>.</param>
        /// <returns>A <see cref="Stream"/> of the resource requested or null if the resource is not found.</returns>
        public static Stream GetEmbeddedResource(string resourceName)
        {
            // Resources are always looked up in the entry assembly, so this throws
            // NullReferenceException when there is no entry assembly.
            Assembly assy = Assembly.GetEntryAssembly();
            string prefix = assy.EntryPoint.ReflectedType.FullName;
            // The greedy regex drops the last dotted segment, so "MyApp.Program" becomes "MyApp"
            // and the lookup name becomes "MyApp.icon.ico" for "icon.ico".
            prefix = Regex.Replace(prefix, "(.*)[.].*", "$1");
            resourceName = prefix + "." + resourceName;
            Stream stream = null;
            try
            {
                stream = assy.GetManifestResourceStream(resourceName);
            }
            catch (System.Exception) {}//Catching the exception because its perfectly plausible that we might not find a resource by this name
            // After a miss, a resource whose name differs only in letter case is taken.
            if (stream == null)
            {
                foreach (string s in GetListOfEmbeddedResources())
                {
                    if (!s.StartsWith(prefix))
                    {
                        break;
                    }
                    if (s.ToUpper() == resourceName.ToUpper())
                    {
                        stream = assy.GetManifestResourceStream(s);
                        break;
                    }
                }
            }
            return stream;
        }

        public static string GetTempResourcePath(string relativePath, string filename)
        {
            string tempfile = System.IO.Path.Combine(relativePath, filename);
            // The file is placed under the shared extraction folder, e.g. relativePath "img" and
            // filename "a.png" give "<Path>\img\a.png".
            tempfile = System.IO.Path.Combine(EmbeddedResources.Path, tempfile);
            return tempfile;
        }
        public static string GetTempResourcePath(string filename)
        {
            return GetTempResourcePath("", filename);
        }
        /// <summary>
        /// Writes out a copy of the embedded resource to a temporary file.
        /// </summary>
        /// <param name="resourceName">The name of the embedded resource.</param>
        /// <param name="filename">The name of the local output file.</param>
        /// <returns>The full path and file name of the local copy of the embedded resouce.</returns>
        public static string ExtractResource(string resourceName, string filename)
        {
            return ExtractResource("", resourceName, filename);
        }
        /// <summary>
        /// Writes out a copy of the embedded resource to a temporary file.
        /// </summary>
        /// <param name="resourceName">The name of the embedded resource.</param>
        /// <param name="filename">The name of the local output file.</param>
        /// <returns>The full path and file name of the local copy of the embedded resouce.</returns>
        public static string ExtractResource(string relativePath, string resourceName, string filename)
        {
            Stream s = GetEmbeddedResource(resourceName);
            if (s == null)
            {
                Console.WriteLine("The embedded resource could not be found");
                // An empty string, not null, means the resource was not found.
                return "";
            }
            string tempfile = GetTempResourcePath(relativePath, filename);
            FileInfo info = new FileInfo(tempfile);
            if (!info.Directory.Exists)
            {
                Directory.CreateDirectory(info.Directory.FullName);
            }
            // An existing file is reused without comparing content, so a stale copy from an older
            // build stays until it is deleted.
            if (File.Exists(tempfile)) //already extracted
            {
                return tempfile;
            }
            // CreateNew throws if another process creates the file between the existence check and
            // this line.
            FileStream file = new FileStream(tempfile, System.IO.FileMode.CreateNew);
            System.IO.BinaryWriter writeBinary = new System.IO.BinaryWriter(file); //filewriter
            // The whole resource is read into memory in one go, so this fails for resources larger
            // than int.MaxValue bytes.
            int length = System.Convert.ToInt32(s.Length);
            byte[] b = new byte[length];
            if (b.Length != s.Length)
            {
                Console.WriteLine(string.Format("The array length does not match: {0}, {1}", b.Length, s.Length));
                return tempfile;
            }
            try
            {
                // A single Read call, whose count of bytes actually read is ignored.
                s.Read(b, 0, length);
                writeBinary.Write(b);
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the path is still returned even if the file is
                // partial or empty.
                Console.WriteLine("Could not extract resource: " + ex.Message);
            }
            finally
            {
                s.Close();
                writeBinary.Close();
            }
            return tempfile;
        }

        /// <summary>
        /// Gets a list of the embedded resources in this assembly.
        /// </summary>
        public static Array GetListOfEmbeddedResources()
        {
            return Assembly.GetEntryAssembly().GetManifestResourceNames();
        }

        /// <summary>
        /// Gets a list of the embedded resources in the given assembly.
        /// </summary>
        /// <param name="assy">The assembly to search.</param>
        public static Array GetListOfEmbeddedResources(Assembly assy)
        {
            return assy.GetManifestResourceNames();
        }

        /// <summary>
        /// Get an embedded text file as a <see cref="System.IO.StreamReader"/>.
        /// </summary>
        /// <param name="strName">The file to get the reader for.</param>
        /// <returns>A <see cref="System.IO.StreamReader"/> for the embedded file.</returns>
        public static StreamReader GetEmbeddedStreamReader(string strName)
        {
            Stream s = GetEmbeddedResource(strName);
            // StreamReader throws ArgumentNullException when the resource is missing, because
            // GetEmbeddedResource returns null.
            return new StreamReader(s);
        }

        /// <summary>
        /// Creates a <see cref="System.IO.StringReader"/> over the given text.
        /// </summary>
        /// <param name="resource">The text to read.</param>
        /// <returns>A string reader for the text.</returns>
        public static StringReader GetEmbeddedStringReader(string resource)
        {
            // Despite its name, this wraps the given text and does not load a resource.
            return new StringReader(resource);
        }

        public static Icon GetEmbeddedIcon(string iconName)
        {
            Icon ico = null;
            try
            {
                // A missing resource makes GetEmbeddedResource return null, and the Icon
                // constructor then throws ArgumentException, which is rethrown here with the icon
                // name.
                ico = new Icon(GetEmbeddedResource(iconName));
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Could not find icon '" + iconName + "'", ex.InnerException);
            }
            return ico;
        }

        public static Icon GetEmbeddedIcon(string iconName, int size)
        {
            try
            {
                Stream s = GetEmbeddedResource(iconName);
                // The size is used for both width and height, e.g. 16 asks for the 16x16 image
                // within the icon.
                return new Icon(s, new Size(size, size));
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Could not find icon '" + iconName + "'", ex.InnerException);
            }
        }

        /// <summary>
        /// Gets an image from among the embedded resources.
        /// </summary>
        /// <param name="imageName">The name of the embedded image.</param>
        /// <returns>An image from the embedded resources.</returns>
        public static Image GetEmbeddedImage(string imageName)
        {
            Image img = null;
            try
            {
                Stream s = GetEmbeddedResource(imageName);
                // Image.FromStream needs the stream to remain open for the lifetime of the image,
                // so the stream is not closed here.
                img = Image.FromStream(s);
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Could not find image " + imageName, ex.InnerException);
            }
            return img;
        }
        #endregion
    }
}
