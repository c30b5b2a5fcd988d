namespace ELLARIO.Fonty.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2000-01-01")]
        public global::System.DateTime LastCheckedForUpdate
        {
            get
            {
                return ((global::System.DateTime)(this["LastCheckedForUpdate"]));
            }
            set
            {
                this["LastCheckedForUpdate"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Always")]
        public global::ELLARIO.Utility.ApplicationUtility.UpdateFrequency CheckForUpdateFrequency
        {
            get
            {
                return ((global::ELLARIO.Utility.ApplicationUtility.UpdateFrequency)(this["CheckForUpdateFrequency"]));
            }
            set
            {
                this["CheckForUpdateFrequency"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MostRecentlyUsedFontBags
        {
            get
            {
                return ((string)(this["MostRecentlyUsedFontBags"]));
            }
            set
            {
                this["MostRecentlyUsedFontBags"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MostRecentlyUsedFolders
        {
            get
            {
                return ((string)(this["MostRecentlyUsedFolders"]));
            }
            set
            {
                this["MostRecentlyUsedFolders"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("13, 13, 13")]
        public global::System.Drawing.Color SampleForeColor
        {
            get
            {
                return ((global::System.Drawing.Color)(this["SampleForeColor"]));
            }
            set
            {
                this["SampleForeColor"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("252, 252, 252")]
        public global::System.Drawing.Color SampleBackColor
        {
            get
            {
                return ((global::System.Drawing.Color)(this["SampleBackColor"]));
            }
            set
            {
                this["SampleBackColor"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string NavigationHistory
        {
            get
            {
                return ((string)(this["NavigationHistory"]));
            }
            set
            {
                this["NavigationHistory"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("24")]
        public int SampleSize
        {
            get
            {
                return ((int)(this["SampleSize"]));
            }
            set
            {
                this["SampleSize"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("242, 218, 217")]
        public global::System.Drawing.Color CharErrorBackColor
        {
            get
            {
                return ((global::System.Drawing.Color)(this["CharErrorBackColor"]));
            }
            set
            {
                this["CharErrorBackColor"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("196, 92, 89")]
        public global::System.Drawing.Color SampleErrorForeColor
        {
            get
            {
                return ((global::System.Drawing.Color)(this["SampleErrorForeColor"]));
            }
            set
            {
                this["SampleErrorForeColor"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SampleText
        {
            get
            {
                return ((string)(this["SampleText"]));
            }
            set
            {
                this["SampleText"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public Casing SampleCasing
        {
            get
            {
                return ((Casing)(this["SampleCasing"]));
            }
            set
            {
                this["SampleCasing"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool HighlightErrorCharacters
        {
            get
            {
                return ((bool)(this["HighlightErrorCharacters"]));
            }
            set
            {
                this["HighlightErrorCharacters"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AlwaysUseReplacementFont
        {
            get
            {
                return ((bool)(this["AlwaysUseReplacementFont"]));
            }
            set
            {
                this["AlwaysUseReplacementFont"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Antialias
        {
            get
            {
                return ((bool)(this["Antialias"]));
            }
            set
            {
                this["Antialias"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NotoSans-Regular.ttf")]
        public string ReplacementFont
        {
            get
            {
                return ((string)(this["ReplacementFont"]));
            }
            set
            {
                this["ReplacementFont"] = value;
            }
        }
    }
}
