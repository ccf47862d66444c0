namespace Engineering.IoLink.Gui.Parametrization {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Engineering.IoLink.Gui.Parametrization.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture { get; set; }
        
        /// <summary>
        ///   Looks up a localized string similar to  bit process data, structured in bits.
        /// </summary>
        internal static string EmptySpaceBitProcessDataStructuredInBits => ResourceManager.GetString("EmptySpaceBitProcessDataStructuredInBits", Culture);
        
        /// <summary>
        ///   Looks up a localized string similar to  octets process data, structured in octets.
        /// </summary>
        internal static string EmptySpaceOctetsProcessDataStructuredInOctets => ResourceManager.GetString("EmptySpaceOctetsProcessDataStructuredInOctets", Culture);
        
        /// <summary>
        ///   Looks up a localized string similar to False.
        /// </summary>
        internal static string False => ResourceManager.GetString("False", Culture);
        
        /// <summary>
        ///   Looks up a localized string similar to no process data.
        /// </summary>
        internal static string NoProcessData => ResourceManager.GetString("NoProcessData", Culture);
        
        /// <summary>
        ///   Looks up a localized string similar to SIO mode not supported.
        /// </summary>
        internal static string SioModeNotSupported => ResourceManager.GetString("SioModeNotSupported", Culture);
        
        /// <summary>
        ///   Looks up a localized string similar to SIO mode supported.
        /// </summary>
        internal static string SioModeSupported => ResourceManager.GetString("SioModeSupported", Culture);
        
        /// <summary>
        ///   Looks up a localized string similar to True.
        /// </summary>
        internal static string True => ResourceManager.GetString("True", Culture);
    }
}
