namespace LAC3.Properties {
    
    
    /// <summary>
    ///   The program's per-user settings (user.config): the main window's placement and the
    ///   recent projects.
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>False until the window placement has been saved once.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsSet {
            get { return ((bool)(this["IsSet"])); }
            set { this["IsSet"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Top {
            get { return ((double)(this["Top"])); }
            set { this["Top"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Left {
            get { return ((double)(this["Left"])); }
            set { this["Left"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1280")]
        public double Width {
            get { return ((double)(this["Width"])); }
            set { this["Width"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("720")]
        public double Height {
            get { return ((double)(this["Height"])); }
            set { this["Height"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Maximized {
            get { return ((bool)(this["Maximized"])); }
            set { this["Maximized"] = value; }
        }
        
        /// <summary>Full paths of the recent projects, most recent first (MostRecentlyUsed).</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection RecentFiles {
            get { return ((global::System.Collections.Specialized.StringCollection)(this["RecentFiles"])); }
            set { this["RecentFiles"] = value; }
        }
    }
}
