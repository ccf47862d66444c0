/*
 * Lazily builds one ResourceManager over this assembly's embedded Strings resources and exposes
 * each entry as a static string property. Each property looks its entry up again on every read, in
 * the culture held in Culture, so setting Culture changes what later reads return.
 */
namespace PELTELOR.ElreVia.NVLObject.Resources {
    /// <summary>
    ///   The part's strings (Strings.resx beside it). Its files read them through these properties, and through the
    ///   host's resource manager by this type and a name.
    /// </summary>
    internal class Strings {
        
        /// <summary>
        /// Stays null until the first read of ResourceManager creates it; later reads reuse that
        /// instance.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null until Culture is set; GetString with a null culture falls back to the current UI
        /// culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the namespace-qualified name of the embedded
                    // resource, or lookups fail.
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.NVLObject.Resources.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string NetworkVariableListFeatureSettingProvider_Description {
            get {
                // GetString returns null when the resources hold no entry with this name.
                return ResourceManager.GetString("NetworkVariableListFeatureSettingProvider_Description", resourceCulture);
            }
        }
        
        internal static string NetworkVariableListFeatureSettingProvider_Name {
            get {
                return ResourceManager.GetString("NetworkVariableListFeatureSettingProvider_Name", resourceCulture);
            }
        }
        
        internal static string NVLRefactoringCascadingRename {
            get {
                return ResourceManager.GetString("NVLRefactoringCascadingRename", resourceCulture);
            }
        }
    }
}
