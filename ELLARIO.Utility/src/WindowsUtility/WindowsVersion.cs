/*
 * Reports facts about the running Windows system and the current process: OS generation as a
 * WindowsVersions value, a readable version string, OS and process bitness, and service pack. The
 * four properties share lazily filled static fields. The first read of any of them calls
 * GuardInitialized, which runs the four query methods once and then sets _initialized, so later
 * reads return the stored values. The public Is/Get methods bypass that cache and query
 * Environment on every call. GetWindowsVersionString builds its text from the VisualBasic
 * ComputerInfo name, while the private WMI builder falls back to that same builder and to
 * GetOsArchitecture for any part WMI cannot supply.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions; // 正規表現クラス
using System.Management;
using Microsoft.VisualBasic;

namespace ELLARIO.Utility.WindowsUtility
{
    public static class WindowsVersion
    {
        private static int _architecture;
        private static string _servicePack;
        /// <summary>
        /// Set only at the end of GuardInitialized; while it is false, the neighbouring fields hold
        /// their defaults: architecture 0, service pack null, full string empty, base Unknown.
        /// </summary>
        private static bool _initialized;
        private static string _fullString = "";
        private static WindowsVersions _base = WindowsVersions.Unknown;

        public static string FullString
        {
            get
            {
                GuardInitialized();
                // Empty until the first guarded read, and it stays empty after initialization if
                // ComputerInfo returns no name.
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

        /// <summary>
        /// Can still be Unknown after initialization, for any platform or version that
        /// GetWindowsVersion does not map.
        /// </summary>
        public static WindowsVersions Base
        {
            get
            {
                GuardInitialized();
                return _base;
            }
        }

        /// <summary>
        /// Holds the service pack number without its prefix, e.g. "3", or "" when none is reported.
        /// </summary>
        public static string ServicePack
        {
            get
            {
                GuardInitialized();
                return _servicePack;
            }
        }

        /// <summary>
        /// The return value is always true and every caller ignores it. _initialized is set only
        /// after all four queries return. If one of them throws, nothing is marked done and the
        /// next property read runs all four again, while fields assigned before the throw keep
        /// their new values.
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


        /// <summary>
        /// 実行中のOSが64bit OSか調べる
        /// </summary>
        /// <returns>bool</returns>
        public static bool Is64Bit()
        {
            // Calls GetOsArchitecture directly instead of the cached Architecture, so each call
            // reads the environment again; since that method yields only 32 or 64, exactly one of
            // Is64Bit and Is32Bit is true.
            return GetOsArchitecture() == 64;
        }

        /// <summary>
        /// 実行中のOSが32bit OSか調べる
        /// </summary>
        /// <returns>bool</returns>
        public static bool Is32Bit()
        {
            return GetOsArchitecture() == 32;
        }

        /// <summary>
        /// アプリケーションが32bitか調べる
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsApplication32Bit()
        {
            // Depends on the process's pointer size, not on the OS, so its answer can differ from
            // Is32Bit and Is64Bit.
            return GetApplicationArchitecture() == 32;
        }

        /// <summary>
        /// アプリケーションが64bitか調べる
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsApplication64Bit()
        {
            return GetApplicationArchitecture() == 64;
        }

        /// <summary>
        /// 実行中のOSが何bitなのか調べる
        /// </summary>
        /// <returns>32 or 64</returns>
        public static int GetOsArchitecture()
        {
            // Reads the machine-scope variable rather than the current process's own copy.
            string processorArchitecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE", EnvironmentVariableTarget.Machine);

            // The compare looks at up to the first three characters and ignores case: "x86" or
            // "X86" give 32, as does a missing or empty value; any other value, such as "AMD64" or
            // "ARM64", falls to the else branch and gives 64.
            if (String.IsNullOrEmpty(processorArchitecture) || String.Compare(processorArchitecture, 0, "x86", 0, 3, true) == 0)
            {
                // 取得できない場合、または "x86" の場合は 32
                return 32;
            }
            else
            {
                return 64;
            }

        }

        /// <summary>
        /// このアプリケーションが何bitなのか調べる
        /// </summary>
        /// <returns>32 or 64</returns>
        public static int GetApplicationArchitecture()
        {
            // IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one.
            if (IntPtr.Size == 4) { return 32; }
            else if (IntPtr.Size == 8) { return 64; }

            // Any other size yields 0, for which both IsApplication32Bit and IsApplication64Bit
            // return false.
            return 0;
        }

        /// <summary>
        /// WindwosXP以上か調べる
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsAtLeastWindowsXP()
        {
            // OSのバージョン情報を取得
            OperatingSystem os = Environment.OSVersion;
            // Only NT-family versions can pass; 95, 98 and Me report Win32Windows and return
            // false. Traced: 5.0 fails at the minor check, 5.1 and 5.2 pass, and any major of 6 or
            // above passes without the minor being looked at.
            Version v = os.Version;

            // OSのプラットフォームを調べる
            if (os.Platform != PlatformID.Win32NT) { return false; }

            // OSのメジャーバージョンを調べる
            // 5未満の場合は、WindowsXPより古い
            if (v.Major < 5) { return false; }

            // マイナーバージョンを調べる
            if (v.Major == 5 && v.Minor < 1) { return false; }

            return true;
        }

        /// <summary>
        /// WindowsVista以上か調べる
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsAtLeastWindowsVista()
        {
            // OSのバージョン情報を取得
            OperatingSystem os = Environment.OSVersion;
            // Any NT version with major 6 or higher passes, so 6.0 and 6.1 both return true; the
            // minor number is never examined.
            Version v = os.Version;

            // OSのプラットフォームを調べる
            if (os.Platform != PlatformID.Win32NT) { return false; }

            // OSのメジャーバージョンを調べる
            // 6未満の場合は、WindowsVistaより古い
            if (v.Major < 6) { return false; }

            return true;
        }

        /// <summary>
        /// WindowsXPより下のバージョンか調べる
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsLessThanWindowsXP()
        {
            // Because the positive check also fails on non-NT platforms, this returns true there
            // as well as for NT versions below 5.1.
            return !IsAtLeastWindowsXP();
        }

        /// <summary>
        /// Vistaより下のバージョンか調べる
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsLessThanWindowsVista()
        {
            return !IsAtLeastWindowsVista();
        }


        /// <summary>
        /// 実行中のWindowsのバージョンを調べる
        /// </summary>
        /// <returns>WindowsVersions</returns>
        public static WindowsVersions GetWindowsVersion()
        {
            /// OSのバージョン情報を取得
            OperatingSystem os = Environment.OSVersion;
            // Unknown remains the result for any platform or version number that the branches
            // below do not match.
            WindowsVersions winVer = WindowsVersions.Unknown;
            Version v = os.Version;
            int minor, revision;

            if (os.Platform == PlatformID.Win32S) // バージョン情報がない
                winVer = WindowsVersions.Windows31;
            else if (os.Platform == PlatformID.Win32Windows)
            {
                minor = v.Minor;
                // Only minors 0, 10 and 90 are mapped; any other minor on this platform leaves
                // Unknown.
                if (minor == 0) // Windows95
                    winVer = WindowsVersions.Windows95;
                else if (minor == 10) { // Windows 98
                    revision = v.Build;
                    // Build 2222 selects 98SE; every other build with minor 10 is reported as
                    // plain 98.
                    if (revision == 2222) // 98SE (build 2222A)
                        winVer = WindowsVersions.Windows98SE;
                    else
                        winVer = WindowsVersions.Windows98;
                }
                else if (minor == 90) // Windows Me
                    winVer = WindowsVersions.WindowsMe;
            }
            else if (os.Platform == PlatformID.Win32NT)
            { // Windows NTシリーズ
                // Subtracting 3 maps majors 3 to 6 onto cases 0 to 3; any other major, such as 10,
                // matches no case and yields Unknown. Major 3 maps to NT 3.51 whatever its minor,
                // and major 4 maps to NT 4.0.
                switch (v.Major - 3)
                {
                    case 0: // Windows NT 3.51
                        winVer = WindowsVersions.WindowsNt351;
                        break;
                    case 1: // Windows NT 4.0
                        winVer = WindowsVersions.WindowsNt40;
                        break;
                    // Major 5: minor 0 is 2000, and any other minor, including 5.2, is XP, so
                    // Windows2003 is never returned here.
                    case 2:
                        if (v.Minor == 0)
                            winVer = WindowsVersions.Windows2000; // Windows 2000
                        else
                            winVer = WindowsVersions.WindowsXp; // Windows XP
                        break;
                    // Major 6: 6.0 is Vista, 6.1 is Windows 7, and any other minor such as 6.2 or
                    // 6.3 is reported as Windows8; Windows2008 is never returned here.
                    case 3:
                        if (v.Minor == 0)
                            winVer = WindowsVersions.WindowsVista; // Windows Vista
                        else if (v.Minor == 1)
                            winVer = WindowsVersions.Windows7;  // win 7
                        else
                            winVer = WindowsVersions.Windows8;  // win 8
                        break;
                }
            }

            return winVer;
        }


        /// <summary>
        ///  "Service Pack" を含まないService Pack文字列を返す.
        ///  取得できない場合は空文字列を返す。
        /// </summary>
        /// <returns></returns>
        public static string GetWindowsServicePack()
        {
            // Strips the exact, case-sensitive prefix, so "Service Pack 3" becomes "3"; an empty
            // ServicePack stays empty.
            return System.Environment.OSVersion.ServicePack.Replace("Service Pack ", "");
        }


        /// <summary>
        /// Windows バージョン世代"、"サービスパック"、ビット数" を返す.
        /// たまに取得できないので　"Windows"、"Service Pack"、ビット数 だけ
        /// 返す場合有り
        /// </summary>
        /// <remarks>
        /// .NETのClass Library(Environment.OSVersion)を使って取得すると
        /// 指定したサービスパックよりも上位互換を考慮し、上位世代が選択された
        /// 文字列をクラスに格納してしまう。
        /// 例）WindowsXP ServicePack3 がインストールされたPCをVistaとして判定
        /// してしまう。
        /// あてにならない
        /// 特に他PCから通信にて対象の情報を取得したとき、Windowsのバージョン判定が
        /// XPをVistaと判定してしまう。
        /// </remarks>
        public static string GetWindowsVersionString()
        {
            // The result ends with service pack and bitness parts, e.g. "Windows 7 Professional,
            // Service Pack 1, 64-bit". It is empty when ComputerInfo gives no name.
            return GetWindowsVersionString_Net();
        }


        /// <summary>
        ///  ローカル取得用
        ///  GetWindowsVersionString()の実装の為、
        ///  なるべく使わないほうがいい
        ///  WmiのOSのバージョンが取れてなさすぎ
        /// </summary>
        /// <returns></returns>
        private static string GetWindowsVersionString_Wmi()
        {
            // Queries every Win32_OperatingSystem instance. The locals below start empty or 0 so
            // that the fallbacks after the loop can tell which parts WMI failed to supply.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM  Win32_OperatingSystem");

            string returnString = "";
            int osArch = 0;
            string winVer = "";
            string servicePack = "";

            /**
             * 
             * Win32_OperatingSystem
                Captionプロパティ

                    OS名のほかエディションなどの情報が得られる。
                    Vista ⇒ "Microsoft Windows Vista Ultimate "
                    XP   ⇒ "Microsoft Windows XP Professional"

                ServicePackMajorVersionプロパティ

                    XPのサービスパック1(SP1)以上の場合、サービスパック(SP)によって異なる値が設定されている。
                    RTMもしくは、Vista  ⇒ 「0」 
                    SP1 ⇒ 「1」 
                    SP2 ⇒ 「2」
                    Releated links
                     *  http://www.atmarkit.co.jp/fwin2k/win2ktips/917osp/osp.html
                        各プロパティ値
                        OS 製品名(バージョンなど) Win32_OperatingSystemプロパティ(*1) Win32_OperatingSystemプロパティ(*2) PInvoke(*3)
                        Windows XP

                        Professional Caption=Microsoft Windows XP Professional
                        Version=5.1.2600
                        CSDVersion=Service Pack 1 ServicePackMajorVersion=1 ServicePackMinorVersion=0

                        Microsoft Windows NT 5.1
                        SP1
                        Microsoft Windows NT 5.2
                        SP1
                        Home Edition Caption=Microsoft Windows XP Home Edition
                        Version=5.1.2600
                        CSDVersion=Service Pack 1
                        ServicePackMajorVersion=1
                        ServicePackMinorVersion=0
                        Microsoft Windows NT 5.1
                        SP1
                        Microsoft Windows NT 5.2
                        SP1
                        Media Center Edition Caption=Microsoft Windows XP Media Center Edition
                        Version=5.1.2600
                        CSDVersion=Service Pack 1
                        ServicePackMajorVersion=1 ServicePackMinorVersion=0
                        Microsoft Windows NT 5.1 SP1 Microsoft Windows NT 5.2 SP1
                        Tablet PC Edition Caption=Microsoft Windows XP Professional
                        Version=5.1.2600 CSDVersion=Service Pack 1
                        ServicePackMajorVersion=1 ServicePackMinorVersion=0
                        Microsoft Windows NT 5.1 SP1 Microsoft Windows NT 5.2 SP1
            */

            try
            {
                // If several objects are returned, each later one overwrites winVer and osArch,
                // and a service pack found earlier stays set. A failure anywhere in the
                // enumeration is caught below, and whatever parts were already read are kept.
                foreach (ManagementObject managementObject in searcher.Get())
                {
                    object tempObjectCaption = managementObject.GetPropertyValue("Caption");

                    if (tempObjectCaption != null)
                    {
                        winVer = tempObjectCaption.ToString();
                        // Removes every character outside ASCII letters, digits and spaces, then
                        // drops "Microsoft" and trims, so "Microsoft Windows XP Professional"
                        // becomes "Windows XP Professional".
                        winVer = Regex.Replace(winVer, @"[^A-Za-z0-9 ]", "");
                        winVer = winVer.Replace("Microsoft", "");
                        winVer = winVer.Trim();

                        if (!string.IsNullOrEmpty(winVer))
                        {
                            object tempServicePackVer = null;
                            try
                            {
                                tempServicePackVer = managementObject.GetPropertyValue("ServicePackMajorVersion");
                                // A major version of 0 means no service pack, so servicePack is
                                // set only for nonzero values; e.g. 2 gives "Service Pack 2".
                                if (tempServicePackVer != null && String.Compare(tempServicePackVer.ToString(), "0", false) != 0)
                                    servicePack = "Service Pack " + tempServicePackVer.ToString();
                            }
                            catch (Exception ex)
                            {
                            }

                            // The GetWindowsServicePack fallback has no "Service Pack " prefix, so
                            // the text here can be just "3", and the final string then reads
                            // "Windows XP Professional, 3, 32-bit".
                            if (String.Compare(servicePack, "", false) == 0)
                                servicePack = GetWindowsServicePack();
                        }

                        //ビットタイプ
                        object tempObjectBit = null;
                        // A missing OSArchitecture property or a failed read leaves osArch at 0,
                        // which the check after the loop replaces.
                        try
                        {
                            tempObjectBit = managementObject.GetPropertyValue("OSArchitecture");
                            if (tempObjectBit != null)
                            {
                                string tempString = tempObjectBit.ToString();
                                // Any text containing "64", such as "64-bit", counts as 64; every
                                // other value counts as 32.
                                osArch = tempString.Contains("64") ? 64 : 32;
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            // Uses the ComputerInfo-based builder when WMI supplied no usable caption.
            if (String.Compare(winVer, "", false) == 0)
            {
                // WmiのOSのバージョンが取れてない場合
                winVer = GetWindowsVersionString_Net();
            }


            // Zero means WMI gave no architecture, so the machine environment variable decides
            // instead.
            if (osArch == 0)
                osArch = GetOsArchitecture();


            // Only when both WMI and the fallback produced no name does the result shrink to the
            // bitness alone, e.g. "64-bit".
            if (String.Compare(winVer, "", false) == 0)
            {
                // ここまできてOSのバージョンが取れてない場合
                returnString = osArch.ToString() + "-bit";
            }
            else
            { 
                returnString = winVer;

                // A service pack of "" or "0" is left out. For example, winVer "Windows XP
                // Professional", servicePack "Service Pack 3" and osArch 32 give "Windows XP
                // Professional, Service Pack 3, 32-bit".
                if (String.Compare(servicePack, "", false) != 0 && String.Compare(servicePack, "0", false) != 0)
                    returnString = returnString + ", " + servicePack;

                returnString = returnString + ", " + osArch.ToString() + "-bit";
            }

            return returnString;
        }

        private static string GetWindowsVersionString_Net()
        {

            OperatingSystem os = System.Environment.OSVersion;
            string returnString;
            Version v = os.Version;
            returnString = "";

//バージョン理由
// System.Environment.OSVersion.Platform / Version も
 // XP上のアプリがそのままVistaで実行した時も
 // WindowsXP上で実行したアプリが XPが取得できない場合が有る。
//
// あてにならない
//

            //参考
            //System.Environment.OSVersion.VersionString Value else
            // 表示例
            // - Meは VersionString を使っても y判定できない XPMEなどで表示される。
            // Windows XPの場合:Microsoft Windows NT 5.1.2600 Service Pack 1
            // Windows 7 の場合 : "Microsoft Windows NT 6.1.7600.0"
            // Windows Vistaの場合:"Microsoft Windows NT 6.0.6000.0"
            // Windows2000の場合:"Microsoft Windows NT 5.0.2195.0"
            // Windows XPの場合:"Microsoft Windows NT 5.1.2600.0"
            // Windows NT 4.0の場合:"Microsoft Windows NT 4.0.1381.0"



            returnString = new Microsoft.VisualBasic.Devices.ComputerInfo().OSFullName.Replace("Microsoft", "").Trim();

            // When ComputerInfo yields no name once "Microsoft" is removed, the method returns ""
            // with no service pack or bitness parts. Otherwise os.ServicePack is appended with its
            // "Service Pack " prefix intact, unlike the text from GetWindowsServicePack.
            if (String.Compare(returnString, "", false) != 0)
            {
                // XPのメジャーバージョンを取る場合Service Packの情報を表示する
                if (String.Compare(os.ServicePack, "", false) != 0)
                    returnString = returnString + ", " + os.ServicePack;

                // The bitness follows GetOsArchitecture, not the process's pointer size, so a
                // 32-bit process on a 64-bit OS still gets "64-bit" as long as the machine
                // variable is not x86.
                returnString = returnString + ", " + GetOsArchitecture().ToString() + "-bit";
            }

            return returnString;
        }

    }

}
