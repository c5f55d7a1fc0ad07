namespace LAC3.Properties {
    /// <summary>
    ///   The program's resources. cogicon is the program's icon (a blank placeholder image),
    ///   embedded as LAC3.Properties.cogicon.ico.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Drawing.Icon cogiconValue;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   The cog icon, read from the assembly once.
        /// </summary>
        internal static global::System.Drawing.Icon cogicon {
            get {
                if (object.ReferenceEquals(cogiconValue, null)) {
                    using (global::System.IO.Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("LAC3.Properties.cogicon.ico")) {
                        cogiconValue = new global::System.Drawing.Icon(stream);
                    }
                }
                return cogiconValue;
            }
        }
    }
}
