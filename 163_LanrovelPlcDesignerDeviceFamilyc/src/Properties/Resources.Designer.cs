namespace Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Plugin.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Plugin.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The process variables of the EtherCAT device '{2}' take {0} bytes; this controller allows at most {1} bytes.
        /// </summary>
        internal static string cp5xxEtherCatDeviceMaxSizeIoMapping {
            get {
                return ResourceManager.GetString("cp5xxEtherCatDeviceMaxSizeIoMapping", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mixing Profinet and EtherCAT devices is not allowed on this controller.
        /// </summary>
        internal static string cp5xxNotAllowedMixingProfinetAndEtherCatDevice {
            get {
                return ResourceManager.GetString("cp5xxNotAllowedMixingProfinetAndEtherCatDevice", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The free-wheeling task '{0}' needs a priority greater than 15.
        /// </summary>
        internal static string FreeWheelingTasksPriorityError {
            get {
                return ResourceManager.GetString("FreeWheelingTasksPriorityError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The controller reports no power good signal. The application is not downloaded.
        /// </summary>
        internal static string NoPowerGoodSignal {
            get {
                return ResourceManager.GetString("NoPowerGoodSignal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No SD card is available in the controller. The application is not downloaded.
        /// </summary>
        internal static string NoSdCardAvaiable {
            get {
                return ResourceManager.GetString("NoSdCardAvaiable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The web visualization is not active on the controller '{0}'.
        /// </summary>
        internal static string NoWebVisuOnTarget {
            get {
                return ResourceManager.GetString("NoWebVisuOnTarget", resourceCulture);
            }
        }
    }
}
