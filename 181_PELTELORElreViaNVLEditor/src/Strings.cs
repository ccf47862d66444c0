/*
 * Gives typed access to the strings: each property looks its own name up through one
 * ResourceManager and the Culture that callers may set, so a key missing from the resources yields
 * null rather than an error.
 */
namespace PELTELOR.ElreVia.NVLEditor {
    /// <summary>
    ///   The part's strings (Strings.resx beside it): the row names of the NVL's settings in its diff viewer.
    /// </summary>
    internal class Strings {
        
        /// <summary>
        /// Created on the first read of ResourceManager and kept; its base name must match the
        /// embedded Strings resources for any lookup to find a value.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null until set, and then GetString uses the current UI culture of the calling thread.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The check takes no lock, so two threads may each create a manager on first use;
                // either one serves the same lookups.
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.NVLEditor.Strings", typeof(Strings).Assembly);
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
        
        /// <summary>
        /// Each property below reads the resources anew on every call, so a change of Culture takes
        /// effect at the next read.
        /// </summary>
        internal static string Node_ImportedFromFile {
            get {
                return ResourceManager.GetString("Node_ImportedFromFile", resourceCulture);
            }
        }
        
        internal static string Node_ImportFileName {
            get {
                return ResourceManager.GetString("Node_ImportFileName", resourceCulture);
            }
        }
        
        internal static string Node_ImportTimeStamp {
            get {
                return ResourceManager.GetString("Node_ImportTimeStamp", resourceCulture);
            }
        }
        
        internal static string Node_Properties {
            get {
                return ResourceManager.GetString("Node_Properties", resourceCulture);
            }
        }
        
        internal static string Node_SenderGuid {
            get {
                return ResourceManager.GetString("Node_SenderGuid", resourceCulture);
            }
        }
        
        internal static string Node_SenderName {
            get {
                return ResourceManager.GetString("Node_SenderName", resourceCulture);
            }
        }
        
        internal static string Node_TaskName {
            get {
                return ResourceManager.GetString("Node_TaskName", resourceCulture);
            }
        }
        
        internal static string Node_TaskSlot {
            get {
                return ResourceManager.GetString("Node_TaskSlot", resourceCulture);
            }
        }
    }
}
