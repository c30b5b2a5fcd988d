/*
 * Registers, removes and checks the link between a file extension and a program ID whose open
 * command runs the current executable. Writes go only under the per-user Software\Classes key.
 * SetFileAssociation writes the extension key, the open command, the default icon and the type
 * names, in that order. Checks read the merged HKEY_CLASSES_ROOT view first and then the per-user
 * key. Every registry error is caught and turned into false. Set and delete always notify the
 * shell, even when they fail.
 */
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using ELLARIO.Utility.WindowsUtility;
using ELLARIO.Utility.My;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using System.Security.Permissions;

namespace ELLARIO.Utility.ApplicationUtility
{
	public class FileAssociationManager
	{
		[DebuggerNonUserCode]
		public FileAssociationManager()
		{
		}

		/// <summary>
		/// True when either view maps ext to progId and that program ID's open command contains
		/// this executable's path.
		/// </summary>
		public static bool CheckFileAssociation(string ext, string progId)
		{
			return CheckFileAssociationClassesRoot(ext, progId) || CheckFileAssociationCurrentUser(ext, progId);
		}

		public static bool DeleteFileAssociation(string ext, string progID)
		{
			bool result;
			try
			{
				var registryKey = Registry.CurrentUser.OpenSubKey("Software\\Classes\\" + ext, true);
				// Clears the extension's default value instead of deleting the extension key, so
				// any other values under that key survive.
				if (registryKey != null) registryKey.SetValue("", "", RegistryValueKind.String);
				registryKey?.Close();
				// DeleteSubKeyTree throws when the program ID key is missing, so the result is
				// false even though the extension has already been cleared.
				Registry.CurrentUser.DeleteSubKeyTree("Software\\Classes\\" + progID);
				result = true;
			}
			catch (Exception)
			{
				result = false;
			}
			finally
			{
				// Runs on success and on failure, so the shell refreshes after a partial change
				// too.
				ShellNotification.NotifyOfChange();
			}
			return result;
		}

		public static bool SetFileAssociation(string ext, string progID, string friendlyName, string iconPath, string iconIndex)
		{
			bool result;
			try
			{
				var name = "Software\\Classes\\" + ext;
				var registryKey = Registry.CurrentUser.OpenSubKey(name, true);
				if (registryKey == null) registryKey = Registry.CurrentUser.CreateSubKey(name);
				registryKey.SetValue("", progID, RegistryValueKind.String);
				registryKey.Close();
				string progIdKey = "Software\\Classes\\" + progID;
				registryKey = Registry.CurrentUser.OpenSubKey(progIdKey + "\\shell\\open\\command", true);
				if (registryKey == null) registryKey = Registry.CurrentUser.CreateSubKey(progIdKey + "\\shell\\open\\command");
				// Quoting the executable and %1 keeps paths with spaces as single arguments.
				registryKey.SetValue("", "\"" + ApplicationInfo.ExecutablePath + "\" \"%1\" ", RegistryValueKind.String);
				registryKey.Close();
				registryKey = Registry.CurrentUser.OpenSubKey(progIdKey + "\\DefaultIcon", true);
				if (registryKey == null) registryKey = Registry.CurrentUser.CreateSubKey(progIdKey + "\\DefaultIcon");
				// With iconPath C:\app.exe and iconIndex "0", the stored value becomes
				// "C:\app.exe",0. An empty index leaves the path unquoted.
				if (!string.IsNullOrEmpty(iconIndex)) iconPath = "\"" + iconPath + "\"," + iconIndex;
				registryKey.SetValue("", iconPath);
				registryKey.Close();
				// This key already exists because its subkeys were created above.
				registryKey = Registry.CurrentUser.OpenSubKey(progIdKey, true);
				registryKey.SetValue("FriendlyTypeName", friendlyName);
				registryKey.SetValue("PerceivedType", friendlyName);
				registryKey.Close();
				result = true;
			}
			catch (Exception)
			{
				result = false;
			}
			finally
			{
				ShellNotification.NotifyOfChange();
			}
			return result;
		}

		private static bool CheckFileAssociationClassesRoot(string ext, string progID)
		{
			bool result;
			try
			{
				var registryKey = Registry.ClassesRoot.OpenSubKey(ext, false);
				// A missing key or default value throws NullReferenceException, which the catch
				// turns into false. Passing false selects a binary comparison, which is
				// case-sensitive.
				if (Operators.CompareString(registryKey.GetValue("").ToString(), progID, false) != 0)
				{
					result = false;
				}
				else
				{
					registryKey = Registry.ClassesRoot.OpenSubKey(progID + "\\shell\\open\\command");
					// A substring test, so the command only needs to contain the executable path
					// somewhere.
					result = registryKey.GetValue("").ToString().Contains(ApplicationInfo.ExecutablePath);
				}
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		private static bool CheckFileAssociationCurrentUser(string ext, string progID)
		{
			bool result;
			try
			{
				var registryKey = Registry.CurrentUser.OpenSubKey("Software\\Classes\\" + ext, false);
				if (Operators.CompareString(registryKey.GetValue("").ToString(), progID, false) != 0)
				{
					result = false;
				}
				else
				{
					registryKey = Registry.CurrentUser.OpenSubKey("Software\\Classes\\" + progID + "\\shell\\open\\command");
					result = registryKey.GetValue("").ToString().Contains(ApplicationInfo.ExecutablePath);
				}
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// The same two-step test as the other checks, against the machine-wide classes key.
		/// </summary>
		private static bool CheckFileAssociationLocalMachine(string ext, string progID)
		{
			bool result;
			try
			{
				var registryKey = Registry.LocalMachine.OpenSubKey("Software\\Classes\\" + ext, false);
				if (Operators.CompareString(registryKey.GetValue("").ToString(), progID, false) != 0)
				{
					result = false;
				}
				else
				{
					registryKey = Registry.LocalMachine.OpenSubKey("Software\\Classes\\" + progID + "\\shell\\open\\command");
					result = registryKey.GetValue("").ToString().Contains(ApplicationInfo.ExecutablePath);
				}
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}
	}
}
