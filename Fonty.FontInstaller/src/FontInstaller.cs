using ELLARIO.Utility.Extensions;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ELLARIO.Fonty.FontInstaller
{
    /// <summary>
    /// Runs one command (Program.Args: "-install|-uninstall|-activate|-deactivate" and a .fontbag
    /// file) on every font of the bag, shows how far it is and closes by itself. The exit code is
    /// 0 only when every font is in the asked state: 1 for a bad command, 2 for a bag that cannot
    /// be read, 3 when a font failed.
    /// </summary>
    public partial class FontInstaller : Form
    {
        const string FONTS_KEY = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts";

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        static extern int AddFontResource(string filename);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        static extern int RemoveFontResource(string filename);

        readonly Command _command;
        readonly string _bagPath;
        readonly Label lblCommand = new Label { Dock = DockStyle.Top, Height = 24 };
        readonly ListBox lstFonts = new ListBox { Dock = DockStyle.Fill };
        readonly ProgressBar prgFonts = new ProgressBar { Dock = DockStyle.Bottom };

        public FontInstaller()
        {
            // Any way out before the work is done counts as a failure.
            Environment.ExitCode = 1;

            Text = "Fonty Font Installer";
            Width = 480;
            Height = 320;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(lstFonts);
            Controls.Add(lblCommand);
            Controls.Add(prgFonts);

            Command command = Command.Unknown;
            if (Program.Args.Count > 0 && !Enum.TryParse(Program.Args[0].TrimStart('-', '/'), true, out command))
                command = Command.Unknown;
            _command = command;
            if (Program.Args.Count > 1) _bagPath = Program.Args[1];

            Shown += (sender, e) => Work();
        }

        private void Work()
        {
            if (_command == Command.Unknown || _bagPath == null)
            {
                Fail(1, "Unknown command", "Use -install, -uninstall, -activate or -deactivate with a .fontbag file.");
                return;
            }

            FontBag bag = null;
            try
            {
                bag = FontBag.Open(_bagPath);
            }
            catch (Exception ex)
            {
                Log.ErrorException("Could not read " + _bagPath, ex);
            }
            if (bag == null || bag.Fonts.Count == 0)
            {
                Fail(2, "The FontBag could not be read", _bagPath);
                return;
            }

            lblCommand.Text = "{0}: {1} fonts".T(_command, bag.Fonts.Count);
            lstFonts.Items.AddRange(bag.Fonts.Cast<object>().ToArray());
            prgFonts.Maximum = bag.Fonts.Count;
            Application.DoEvents();

            List<string> failed = new List<string>();
            foreach (FontBagFont font in bag.Fonts)
            {
                try
                {
                    Log.Info("{0} {1}", _command, font);
                    Run(font);
                }
                catch (Exception ex)
                {
                    Log.ErrorException("{0} {1} failed".T(_command, font), ex);
                    failed.Add("{0}: {1}".T(font, ex.Message));
                }
                prgFonts.Value++;
                Application.DoEvents();
            }

            SystemMessenger.BroadcastFontChange(true);

            if (failed.Count > 0)
            {
                Fail(3, "Not all fonts could be processed ({0})".T(_command), string.Join(Environment.NewLine, failed));
                return;
            }

            Environment.ExitCode = 0;
            Close();
        }

        private void Fail(int exitCode, string title, string details)
        {
            Environment.ExitCode = exitCode;
            Log.Error("{0}: {1}", title, details);
            Dialog.ShowError(title, details);
            Close();
        }

        /// <summary>
        /// Install copies the file into the fonts folder, records it in the registry and adds the
        /// resource; uninstall undoes the three. Activate and deactivate add and remove the
        /// resource where the file lies. A font already in the asked state counts as done.
        /// </summary>
        private void Run(FontBagFont font)
        {
            string fontsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            if (font.FileName == null) throw new FileNotFoundException("The font has no file");
            // A bag names its fonts relative to its own folder, as Fonty reads it.
            font.SetAbsoluteFrom(new FileInfo(_bagPath).Directory, font.FileName);
            string file = font.FileName;

            string installed = Path.Combine(fontsFolder, Path.GetFileName(file));
            switch (_command)
            {
                case Command.Install:
                    Directory.CreateDirectory(fontsFolder);
                    if (!File.Exists(installed)) File.Copy(file, installed);
                    if (AddFontResource(installed) == 0)
                    {
                        // A file that is no font is not left in the fonts folder.
                        File.Delete(installed);
                        throw new InvalidDataException("{0} is not a font".T(installed));
                    }
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(FONTS_KEY))
                        key.SetValue(GetRegistryName(font), Path.GetFileName(installed));
                    break;

                case Command.Uninstall:
                    RemoveFontResource(installed);
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(FONTS_KEY))
                    {
                        foreach (string name in key.GetValueNames())
                        {
                            if (string.Equals(key.GetValue(name) as string, Path.GetFileName(installed), StringComparison.OrdinalIgnoreCase))
                                key.DeleteValue(name);
                        }
                    }
                    if (File.Exists(installed)) File.Delete(installed);
                    break;

                case Command.Activate:
                    if (AddFontResource(file) == 0) throw new InvalidDataException("{0} is not a font".T(file));
                    break;

                case Command.Deactivate:
                    RemoveFontResource(file);
                    break;
            }
        }

        /// <summary>
        /// "Family Style (TrueType)", the name Windows lists an installed font by.
        /// </summary>
        private static string GetRegistryName(FontBagFont font)
        {
            string type = Path.GetExtension(font.FileName).ToLowerInvariant() == ".otf" ? "OpenType" : "TrueType";
            string style = font.Style == FontStyleFlags.None ? "" : " " + font.Style;
            return "{0}{1} ({2})".T(font.FamilyName, style, type);
        }
    }
}
