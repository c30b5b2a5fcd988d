namespace ELLARIO.Utility
{
    using System.ComponentModel;

    /// <summary>
    /// Windows versions as far back as 3.1 for purposes of checking system information
    /// at runtime.
    /// </summary>
    public enum WindowsVersions
    {
        /// <summary>
        /// Unknown
        /// </summary>
        [Description("Unknown")]
        Unknown,
        /// <summary>
        /// Windows 3.1
        /// </summary>
        [Description("Windows 3.1")]
        Windows31,
        /// <summary>
        /// Windows 95
        /// </summary>
        [Description("Windows 95")]
        Windows95,
        /// <summary>
        /// Windows 98
        /// </summary>
        [Description("Windows 98")]
        Windows98,
        /// <summary>
        /// Windows 98SE.
        /// </summary>
        [Description("Windows 98SE")]
        Windows98SE,
        /// <summary>
        /// Windows ME.
        /// </summary>
        [Description("Windows Me")]
        WindowsMe,
        /// <summary>
        /// Windows NT 3.51.
        /// </summary>
        [Description("Windows NT 3.51")]
        WindowsNt351,
        /// <summary>
        /// Windows NT 4.
        /// </summary>
        [Description("Windows NT 4.0")]
        WindowsNt40,
        /// <summary>
        /// Windows 2000.
        /// </summary>
        [Description("Windows 2000")]
        Windows2000,
        /// <summary>
        /// Windows 2003.
        /// </summary>
        [Description("Windows 2003")]
        Windows2003,
        /// <summary>
        /// Windows XP.
        /// </summary>
        [Description("Windows XP")]
        WindowsXp,
        /// <summary>
        /// Windows Vista.
        /// </summary>
        [Description("Windows Vista")]
        WindowsVista,
        /// <summary>
        /// Windows 2008.
        /// </summary>
        [Description("Windows 2008")]
        Windows2008,
        /// <summary>
        /// Windows 7.
        /// </summary>
        [Description("Windows 7")]
        Windows7,
        /// <summary>
        /// Windows 8.
        /// </summary>
        [Description("Windows 8")]
        Windows8,
        /// <summary>
        /// Windows 8.1
        /// </summary>
        [Description("Windows 8.1")]
        Windows81,
        /// <summary>
        /// Windows 10
        /// </summary>
        [Description("Windows 10")]
        Windows10,
    }
}
