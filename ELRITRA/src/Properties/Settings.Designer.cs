namespace ELRITRA.Properties {
    
    
    /// <summary>
    ///   The user's options, kept between runs in the user-scoped settings file (user.config)
    ///   and read and written by OptionsModelLogic.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        ///   True until ReadProperties has migrated the previous version's user settings once.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpgradeRequired {
            get {
                return ((bool)(this["UpgradeRequired"]));
            }
            set {
                this["UpgradeRequired"] = value;
            }
        }
        
        /// <summary>
        ///   1 is imperial, 2 metric.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int SystemUnits {
            get {
                return ((int)(this["SystemUnits"]));
            }
            set {
                this["SystemUnits"] = value;
            }
        }
        
        /// <summary>
        ///   Air temperature in degrees Celsius.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("22")]
        public float Temperature {
            get {
                return ((float)(this["Temperature"]));
            }
            set {
                this["Temperature"] = value;
            }
        }
        
        /// <summary>
        ///   Relative humidity in percent.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public float Humidity {
            get {
                return ((float)(this["Humidity"]));
            }
            set {
                this["Humidity"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SnapToGrid {
            get {
                return ((bool)(this["SnapToGrid"]));
            }
            set {
                this["SnapToGrid"] = value;
            }
        }
        
        /// <summary>
        ///   Venue grid spacing in metres.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public float GridSize {
            get {
                return ((float)(this["GridSize"]));
            }
            set {
                this["GridSize"] = value;
            }
        }
        
        /// <summary>
        ///   An IsobarType value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Isobars {
            get {
                return ((int)(this["Isobars"]));
            }
            set {
                this["Isobars"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowMappingErrors {
            get {
                return ((bool)(this["ShowMappingErrors"]));
            }
            set {
                this["ShowMappingErrors"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableCoverageShadowing {
            get {
                return ((bool)(this["EnableCoverageShadowing"]));
            }
            set {
                this["EnableCoverageShadowing"] = value;
            }
        }
        
        /// <summary>
        ///   Listener ear height in metres over seated planes.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.2")]
        public float SittingHt {
            get {
                return ((float)(this["SittingHt"]));
            }
            set {
                this["SittingHt"] = value;
            }
        }
        
        /// <summary>
        ///   Listener ear height in metres over standing planes.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.7")]
        public float StandingHt {
            get {
                return ((float)(this["StandingHt"]));
            }
            set {
                this["StandingHt"] = value;
            }
        }
        
        /// <summary>
        ///   The update server's FTP host and account, from which SqlInfo.DownloadSetup fetches the
        ///   setup; set in the program's .config file.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("vendor.example")]
        public string FtpHost {
            get {
                return ((string)(this["FtpHost"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("software")]
        public string FtpUser {
            get {
                return ((string)(this["FtpUser"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_FTP_PASSWORD")]
        public string FtpPassword {
            get {
                return ((string)(this["FtpPassword"]));
            }
        }
        
        /// <summary>
        ///   A UserInterfaceTheme name.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Dark")]
        public string Theme {
            get {
                return ((string)(this["Theme"]));
            }
            set {
                this["Theme"] = value;
            }
        }
        
        /// <summary>
        ///   A SplMappingStepsEnum name.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Each_dot_1dB")]
        public string SPLMappingStep {
            get {
                return ((string)(this["SPLMappingStep"]));
            }
            set {
                this["SPLMappingStep"] = value;
            }
        }
        
        /// <summary>
        ///   A SplMappingStepsEnum name.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Each_1dB")]
        public string GSoESPLMappingStep {
            get {
                return ((string)(this["GSoESPLMappingStep"]));
            }
            set {
                this["GSoESPLMappingStep"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutomaticallyCheckUpdatesOnStart {
            get {
                return ((bool)(this["AutomaticallyCheckUpdatesOnStart"]));
            }
            set {
                this["AutomaticallyCheckUpdatesOnStart"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutomaticallyCalculateSPLMapping {
            get {
                return ((bool)(this["AutomaticallyCalculateSPLMapping"]));
            }
            set {
                this["AutomaticallyCalculateSPLMapping"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoSaveProjectName {
            get {
                return ((bool)(this["AutoSaveProjectName"]));
            }
            set {
                this["AutoSaveProjectName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoSaveProjectDate {
            get {
                return ((bool)(this["AutoSaveProjectDate"]));
            }
            set {
                this["AutoSaveProjectDate"] = value;
            }
        }
    }
}
