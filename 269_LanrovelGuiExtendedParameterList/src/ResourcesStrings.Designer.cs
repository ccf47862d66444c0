namespace Lanrovel.Gui.ExtendedParameterList {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ResourcesStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ResourcesStrings() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz dieser Klasse zurück.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lanrovel.Gui.ExtendedParameterList.ResourcesStrings", typeof(ResourcesStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle Ressourcenzuordnungen dieser Klasse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ApplyFactorySettings {
            get {
                return ResourceManager.GetString("ApplyFactorySettings", resourceCulture);
            }
        }
        
        internal static string ApplyFactorySettingsEx {
            get {
                return ResourceManager.GetString("ApplyFactorySettingsEx", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap copy_32x32 {
            get {
                object obj = ResourceManager.GetObject("copy_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string MultipleFilters {
            get {
                return ResourceManager.GetString("MultipleFilters", resourceCulture);
            }
        }
        
        internal static string SearchFor {
            get {
                return ResourceManager.GetString("SearchFor", resourceCulture);
            }
        }
        
        internal static string SearchTextBoxDefaultText {
            get {
                return ResourceManager.GetString("SearchTextBoxDefaultText", resourceCulture);
            }
        }
        
        internal static string SettingsOnly {
            get {
                return ResourceManager.GetString("SettingsOnly", resourceCulture);
            }
        }
        
        internal static string TabPageNameAllParameters {
            get {
                return ResourceManager.GetString("TabPageNameAllParameters", resourceCulture);
            }
        }
        
        internal static string TheParameterDoesNotExistInTheLinkedOfflineDevice {
            get {
                return ResourceManager.GetString("TheParameterDoesNotExistInTheLinkedOfflineDevice", resourceCulture);
            }
        }
        
        internal static string TheParameterHasNoWriteAccessInTheLinkedOfflineDevice {
            get {
                return ResourceManager.GetString("TheParameterHasNoWriteAccessInTheLinkedOfflineDevice", resourceCulture);
            }
        }
        
        internal static string TheValueIsNotAllowedForTheLinkedOfflineDevice {
            get {
                return ResourceManager.GetString("TheValueIsNotAllowedForTheLinkedOfflineDevice", resourceCulture);
            }
        }
        
        internal static string ValueFromLinkedOfflineDeviceIsNotAllowedForThisDevice {
            get {
                return ResourceManager.GetString("ValueFromLinkedOfflineDeviceIsNotAllowedForThisDevice", resourceCulture);
            }
        }
        
        internal static string ValueFromLinkedOfflineDeviceIsUnknown {
            get {
                return ResourceManager.GetString("ValueFromLinkedOfflineDeviceIsUnknown", resourceCulture);
            }
        }
        
        internal static string VisibleKeypad {
            get {
                return ResourceManager.GetString("VisibleKeypad", resourceCulture);
            }
        }
        
        internal static string WriteErrorValueUnchanged {
            get {
                return ResourceManager.GetString("WriteErrorValueUnchanged", resourceCulture);
            }
        }
        
        internal static string WriteLinkedOfflineDeviceToOnlineDevice {
            get {
                return ResourceManager.GetString("WriteLinkedOfflineDeviceToOnlineDevice", resourceCulture);
            }
        }
        
        internal static string WriteLinkedOfflineDeviceToOnlineDeviceEx {
            get {
                return ResourceManager.GetString("WriteLinkedOfflineDeviceToOnlineDeviceEx", resourceCulture);
            }
        }
        
        internal static string WriteOnlineDeviceToLinkedOfflineDevice {
            get {
                return ResourceManager.GetString("WriteOnlineDeviceToLinkedOfflineDevice", resourceCulture);
            }
        }
        
        internal static string WriteOnlineDeviceToLinkedOfflineDeviceEx {
            get {
                return ResourceManager.GetString("WriteOnlineDeviceToLinkedOfflineDeviceEx", resourceCulture);
            }
        }
        
        internal static string WriteValueFromDeviceIntoLinkedOfflineDevice {
            get {
                return ResourceManager.GetString("WriteValueFromDeviceIntoLinkedOfflineDevice", resourceCulture);
            }
        }
        
        internal static string WriteValueFromLinkedOfflineDeviceIntoDevice {
            get {
                return ResourceManager.GetString("WriteValueFromLinkedOfflineDeviceIntoDevice", resourceCulture);
            }
        }
    }
}
