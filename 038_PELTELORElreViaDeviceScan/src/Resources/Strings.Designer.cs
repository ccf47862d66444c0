// The device information texts that DeviceDescriptionSelectForm reads (Strings.Information...): the part holds
// the form but not this resource class; values as the device information texts of the other catalogue views.
namespace PELTELOR.ElreVia.DeviceScan.Resources {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.DeviceScan.Resources.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string InformationName {
            get {
                return ResourceManager.GetString("InformationName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Vendor.
        /// </summary>
        internal static string InformationVendor {
            get {
                return ResourceManager.GetString("InformationVendor", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Groups.
        /// </summary>
        internal static string InformationGroups {
            get {
                return ResourceManager.GetString("InformationGroups", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        internal static string InformationVersion {
            get {
                return ResourceManager.GetString("InformationVersion", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Model Number.
        /// </summary>
        internal static string InformationModelNumber {
            get {
                return ResourceManager.GetString("InformationModelNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string InformationDescription {
            get {
                return ResourceManager.GetString("InformationDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Nothing selected.
        /// </summary>
        internal static string InformationNothingSelected {
            get {
                return ResourceManager.GetString("InformationNothingSelected", resourceCulture);
            }
        }
    }
}
