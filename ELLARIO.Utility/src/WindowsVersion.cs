/*
 * Works out the running Windows release, OS and process bitness, service pack, and a display
 * string. The static properties fill all four cached fields on first read through GuardInitialized
 * and serve them afterwards, while the Get and Is methods recompute on every call. Versions come
 * from Environment.OSVersion, with the kernel32.dll product version consulted when NT 6.2 is
 * reported. Bitness comes from the machine-level PROCESSOR_ARCHITECTURE variable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Text.RegularExpressions;
using ELLARIO.Utility.Extensions;

namespace ELLARIO.Utility;

public static class WindowsVersion
{
    private static string _fullString = "";
    private static int _architecture;
    private static WindowsVersions _base = WindowsVersions.Unknown;
    private static string _servicePack;
    public static string FullString
    {
        get
        {
            GuardInitialized();
            return _fullString;
        }
    }

    public static int Architecture
    {
        get
        {
            GuardInitialized();
            return _architecture;
        }
    }

    public static WindowsVersions Base
    {
        get
        {
            GuardInitialized();
            return _base;
        }
    }

    public static string ServicePack
    {
        get
        {
            GuardInitialized();
            return _servicePack;
        }
    }

    private static bool _initialized = false;
    /// <summary>
    /// Computes all four values and sets _initialized only after they are stored. If any call
    /// throws, the flag stays false and the next property read tries again.
    /// </summary>
    private static bool GuardInitialized()
    {
        if (_initialized) return true;
        _base = GetWindowsVersion();
        _fullString = GetWindowsVersionString();
        _architecture = GetOsArchitecture();
        _servicePack = GetWindowsServicePack();
        _initialized = true;
        return true;
    }

    public static bool Is64Bit()
    {
        return GetOsArchitecture() == 64;
    }
    public static bool Is32Bit()
    {
        return GetOsArchitecture() == 32;
    }
    public static bool IsApplication32Bit()
    {
        return GetApplicationArchitecture() == 32;
    }
    public static bool IsApplication64Bit()
    {
        return GetApplicationArchitecture() == 64;
    }

    /// <summary>
    /// Reads the machine-scope variable, because a 32-bit process on 64-bit Windows sees x86 in its
    /// own environment. A missing value, or one starting with x86 in any case, counts as 32; any
    /// other value, such as AMD64, counts as 64.
    /// </summary>
    public static int GetOsArchitecture()
    {
        string pa = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE", EnvironmentVariableTarget.Machine);
        if (string.IsNullOrEmpty(pa) || string.Compare(pa, 0, "x86", 0, 3, true) == 0)
        {
            return 32;
        }
        return 64;
    }

    /// <summary>
    /// Pointer size of the running process: 4 bytes gives 32, 8 gives 64, anything else 0.
    /// </summary>
    public static int GetApplicationArchitecture()
    {
        if (IntPtr.Size == 4) return 32;
        else if (IntPtr.Size == 8) return 64; return 0;
    }

    /// <summary>
    /// XP is NT 5.1, so NT 5.0 and lower fail, as does every non-NT platform.
    /// </summary>
    public static bool IsAtLeastWindowsXP()
    {
        OperatingSystem os = Environment.OSVersion;
        Version vs = os.Version;

        if (os.Platform != PlatformID.Win32NT) return false;                    // Not WinXP
        else if (vs.Major < 5) return false;
        else if (vs.Major == 5 && vs.Minor < 1) return false;

        // We're WinXP or greater
        return true;
    }

    /// <summary>
    /// Vista is NT 6.0, so any NT major of 6 or higher passes, 10 included.
    /// </summary>
    public static bool IsAtLeastWindowsVista()
    {
        OperatingSystem os = Environment.OSVersion;
        Version vs = os.Version;

        if (os.Platform != PlatformID.Win32NT) return false;
        else if (vs.Major < 6) return false;

        // We're Vista or greater
        return true;
    }

    public static bool IsLessThanWindowsXP()
    {
        return !IsAtLeastWindowsXP();
    }

    public static bool IsLessThanWindowsVista()
    {
        return !IsAtLeastWindowsVista();
    }

    /// <summary>
    /// Platforms other than Win32S, Win32Windows and Win32NT, and 9x minor numbers other than 0, 10
    /// and 90, stay Unknown.
    /// </summary>
    public static WindowsVersions GetWindowsVersion()
    {
        OperatingSystem os = Environment.OSVersion;
        Version vs = os.Version;

        WindowsVersions ret = WindowsVersions.Unknown;

        if (os.Platform == PlatformID.Win32S)                                   // Windows 3.1
        {
            ret = WindowsVersions.Windows31;
        }
        else if (os.Platform == PlatformID.Win32Windows)                        // Windows 9x
        {
            // On 9x the minor number separates the releases: 4.0 is 95, 4.10 is 98 and 4.90 is Me.
            switch (vs.Minor)
            {
                case 0:
                    ret = WindowsVersions.Windows95;
                    break;
                case 10:
                    // 98SE is build 2222 ("2222A").
                    if (vs.Build == 2222)
                    {
                        ret = WindowsVersions.Windows98SE;
                    }
                    else
                    {
                        ret = WindowsVersions.Windows98;
                    }
                    break;
                case 90:
                    ret = WindowsVersions.WindowsMe;
                    break;
            }
        }
        else if (os.Platform == PlatformID.Win32NT)                             // Windows NT
        {
            ret = GetForWin32NT(vs);
        }
        return ret;
    }

    /// <summary>
    /// Maps NT major.minor to a release, e.g. 6.1 gives Windows7. Unmatched pairs such as 6.4, or
    /// majors other than 3, 4, 5, 6 and 10, give Unknown.
    /// </summary>
    private static WindowsVersions GetForWin32NT(Version vs)
    {
        WindowsVersions ret = WindowsVersions.Unknown;

        switch (vs.Major)
        {
            case 3:
                ret = WindowsVersions.WindowsNt351;
                break;
            case 4:
                ret = WindowsVersions.WindowsNt40;
                break;
            // Any 5.x other than 5.0 maps to WindowsXp, so 5.2 does too.
            case 5:
                if (vs.Minor == 0)
                {
                    ret = WindowsVersions.Windows2000;
                }
                else
                {
                    ret = WindowsVersions.WindowsXp;
                }
                break;
            // Environment.OSVersion reports 6.2 on later releases for applications not manifested
            // for them, which is why the 6.2 branch reads the real version from kernel32.dll.
            case 6:
                if (vs.Minor == 0)
                {
                    ret = WindowsVersions.WindowsVista;
                }
                else if (vs.Minor == 1)
                {
                    ret = WindowsVersions.Windows7;
                }
                else if (vs.Minor == 2)
                {
                    // either windows 8, or the kernel32.dll is mis-reporting our version
                    if (!_checkingKernel)
                    {
                        // _checkingKernel guards the recursion: CheckKernel32 calls back into this
                        // method with the file's version. If that version is also 6.2, the else
                        // branch settles on Windows8 instead of reading the file again. The
                        // finally clears the flag even when reading the file throws, and the
                        // exception then propagates.
                        _checkingKernel = true;
                        try
                        {
                            ret = CheckKernel32();
                        }
                        finally
                        {
                            _checkingKernel = false;
                        }
                    }
                    else
                    {
                        ret = WindowsVersions.Windows8;
                        // Clearing here leaves the flag false when the inner call returns to the
                        // outer try.
                        _checkingKernel = false;
                    }
                }
                else if (vs.Minor == 3)
                {
                    ret = WindowsVersions.Windows81;
                }
                break;
            case 10:
                ret = WindowsVersions.Windows10;
                break;
        }
        return ret;
    }

    private static bool _checkingKernel = false;
    /// <summary>
    /// Maps the product version of the system directory's kernel32.dll through the same NT table,
    /// e.g. 6.3.x gives Windows81 and 10.0.x gives Windows10. new Version throws if the string is
    /// not a plain dotted number.
    /// </summary>
    public static WindowsVersions CheckKernel32()
    {
        string path = Path.Combine(Environment.SystemDirectory, "kernel32.dll");
        FileVersionInfo version = FileVersionInfo.GetVersionInfo(path);
        var productVersion = new Version(version.ProductVersion);
        return GetForWin32NT(productVersion);
    }

    public static string GetWindowsServicePack()
    {
        // Strips the "Service Pack " prefix, so "Service Pack 3" gives "3"; an empty ServicePack
        // stays empty.
        return Environment.OSVersion.ServicePack.Replace("Service Pack ", "");
    }

    public static string GetWindowsVersionString()
    {
        return GetWindowsVersionString_Net();
    }

    /// <summary>
    /// Builds the display string from the WMI Win32_OperatingSystem caption, keeping only letters,
    /// digits and spaces and dropping the word Microsoft. It then appends the service pack and
    /// bitness, e.g. "Windows 7 Professional, Service Pack 1, 64-bit". WMI errors are swallowed,
    /// and the Environment-based string is used when no caption remains.
    /// </summary>
    private static string GetWindowsVersionString_Wmi()
    {
        ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM  Win32_OperatingSystem");
        string ret = "";
        string os = "";
        string sp = "";
        int arch = 0;
        int archTest = 0;

        try
        {
            foreach (ManagementObject moq in searcher.Get())
            {
                object prop = moq.GetPropertyValue("Caption");

                if (prop != null)
                {
                    os = Regex.Replace(prop.ToString(), "[^A-Za-z0-9 ]", "");
                    os = os.Replace("Microsoft", "");
                    os = os.Trim();

                    if (!string.IsNullOrEmpty(os))
                    {
                        object osSp = null;

                        try
                        {
                            osSp = moq.GetPropertyValue("ServicePackMajorVersion");
                            // A major version of 0 means no service pack, so sp stays empty and
                            // falls back to the Environment value below.
                            if (osSp != null && osSp.ToString() != "0")
                            {
                                sp = "Service Pack " + osSp.ToString();
                            }
                        }
                        catch (Exception) { }

                        if (string.IsNullOrEmpty(sp))
                        {
                            sp = GetWindowsServicePack();
                        }
                    }

                    prop = null;
                    try
                    {
                        prop = moq.GetPropertyValue("OSArchitecture");
                        if (prop != null)
                        {
                            string ts = prop.ToString();
                            archTest = ts.Contains("64") ? 64 : 32;
                        }
                    }
                    catch (Exception) { }

                }
            }
        }
        catch (Exception) { }
        if (string.IsNullOrEmpty(os))
        {
            os = GetWindowsVersionString_Net();
        }
        if (arch == 0)
        {
            arch = GetOsArchitecture();
        }
        // If even the fallback string is empty, only the bitness is returned, e.g. "64-bit".
        if (!string.IsNullOrEmpty(os))
        {
            ret = os;
            // sp is either the full "Service Pack 1" from WMI or a bare number such as "1" from
            // GetWindowsServicePack; "0" is left out.
            if (!string.IsNullOrEmpty(sp) && sp != "0")
            {
                ret += ", " + sp;
            }
            ret += ", " + arch.ToString() + "-bit";
        }
        else
        {
            ret = arch.ToString() + "-bit";
        }
        return ret;
    }

    /// <summary>
    /// Takes Environment.OSVersion.VersionString without "Microsoft", then adds the service pack
    /// when there is one, and the bitness, e.g. "Windows NT 6.2.9200.0, 64-bit". An empty version
    /// string is returned as is, without bitness.
    /// </summary>
    private static string GetWindowsVersionString_Net()
    {
        OperatingSystem os = Environment.OSVersion;
        Version vs = os.Version;

        string ret = "";

        ret = os.VersionString.Replace("Microsoft", "").Trim();
        if (!string.IsNullOrEmpty(ret))
        {
            if (!string.IsNullOrEmpty(os.ServicePack))
            {
                ret += ", " + os.ServicePack;
            }
            ret += ", " + GetOsArchitecture().ToString() + "-bit";
        }
        return ret;
    }
}
