/*
 * Serves the i750 texts as static string properties, each reading its own key from one shared
 * ResourceManager. The manager is created on first use for the embedded resource of this assembly,
 * and every lookup passes the Culture value, so setting Culture once changes what all later reads
 * return.
 */
namespace Lanrovel.ParameterDialogs.Devicei750 {
    // Written for the build: the i750 texts that the i750 dialog tree and its motor feedback page read, which no part
    // holds; in Resource.resx their values are their own names, as in the i900 Resource.
    public class Resource {

        /// <summary>
        /// Null until ResourceManager is first read, then reused by every property.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null by default, and GetString with a null culture uses the thread's current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name has to match the manifest name of the embedded Resource.resx;
                    // if it doesn't, the first GetString throws MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.ParameterDialogs.Devicei750.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// The culture is read again on every property access, so texts fetched before a change
        /// keep the old language.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// The key is the property's own name; a key absent from the resource returns null rather
        /// than throwing.
        /// </summary>
        internal static string NotSupportedByThisDeviceVersion {
            get {
                return ResourceManager.GetString("NotSupportedByThisDeviceVersion", resourceCulture);
            }
        }

        internal static string PdIdInputTerminal {
            get {
                return ResourceManager.GetString("PdIdInputTerminal", resourceCulture);
            }
        }

        internal static string PdIdMotorFeedback {
            get {
                return ResourceManager.GetString("PdIdMotorFeedback", resourceCulture);
            }
        }

        internal static string PdIdPowerSupply {
            get {
                return ResourceManager.GetString("PdIdPowerSupply", resourceCulture);
            }
        }

        internal static string PdIdQuickStop {
            get {
                return ResourceManager.GetString("PdIdQuickStop", resourceCulture);
            }
        }

        internal static string ToolTipBtnCalculate {
            get {
                return ResourceManager.GetString("ToolTipBtnCalculate", resourceCulture);
            }
        }

        internal static string ToolTipBtnSelectEncoder {
            get {
                return ResourceManager.GetString("ToolTipBtnSelectEncoder", resourceCulture);
            }
        }

        internal static string ToolTipButtonExecuteCableCheck {
            get {
                return ResourceManager.GetString("ToolTipButtonExecuteCableCheck", resourceCulture);
            }
        }

        internal static string ToolTipButtonStartPPI {
            get {
                return ResourceManager.GetString("ToolTipButtonStartPPI", resourceCulture);
            }
        }

        /// <summary>
        /// Lookup is case-sensitive by default, so this key must keep its lowercase first letter to
        /// match.
        /// </summary>
        internal static string controllerMustBeInhibited {
            get {
                return ResourceManager.GetString("controllerMustBeInhibited", resourceCulture);
            }
        }

        internal static string disabledBecause {
            get {
                return ResourceManager.GetString("disabledBecause", resourceCulture);
            }
        }
    }
}
