/*
 * Holds the application's user-scoped settings, read through the one shared Default instance;
 * ApplicationSettingsBase loads and stores each value by its property name.
 */
namespace ApplicationUpdater.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        /// <summary>
        /// Synchronized wraps the single instance so that reads and writes from several threads are
        /// serialized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        // The update server; App.config points it at the stand-in (stubs/UpdateServer) on 127.0.0.1.
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8765/")]
        public string UpdateServerUri {
            get {
                // The indexer key must match the property name; with no saved user value, the
                // default given in the attribute is returned.
                return ((string)(this["UpdateServerUri"]));
            }
            set {
                this["UpdateServerUri"] = value;
            }
        }
    }
}
