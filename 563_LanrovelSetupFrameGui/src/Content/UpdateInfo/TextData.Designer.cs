namespace Lanrovel.Setup.Frame.Gui.Content.UpdateInfo
{
    using System;
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die ".ResX"-Datei und führen dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class TextData {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TextData() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lanrovel.Setup.Frame.Gui.Content.UpdateInfo.TextData", typeof(TextData).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name ähnelt.
        /// </summary>
        public static string ColHeaderName {
            get {
                return ResourceManager.GetString("ColHeaderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die a wird installiert ähnelt.
        /// </summary>
        public static string ColHeaderRequestedState {
            get {
                return ResourceManager.GetString("ColHeaderRequestedState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Version ähnelt.
        /// </summary>
        public static string ColHeaderVersion {
            get {
                return ResourceManager.GetString("ColHeaderVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Update auf Version {0} ähnelt.
        /// </summary>
        public static string Header {
            get {
                return ResourceManager.GetString("Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorhandene Version: ähnelt.
        /// </summary>
        public static string PrefixNewVersion {
            get {
                return ResourceManager.GetString("PrefixNewVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ziel-Version: ähnelt.
        /// </summary>
        public static string PrefixOldVersion {
            get {
                return ResourceManager.GetString("PrefixOldVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zusammenfassung der Änderungen ähnelt.
        /// </summary>
        public static string SubHeader {
            get {
                return ResourceManager.GetString("SubHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Caching ähnelt.
        /// </summary>
        public static string UpgradeActionModeCache {
            get {
                return ResourceManager.GetString("UpgradeActionModeCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Konditionierung ähnelt.
        /// </summary>
        public static string UpgradeActionModeCondition {
            get {
                return ResourceManager.GetString("UpgradeActionModeCondition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Installieren ähnelt.
        /// </summary>
        public static string UpgradeActionModeInstall {
            get {
                return ResourceManager.GetString("UpgradeActionModeInstall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die keine Aktion ähnelt.
        /// </summary>
        public static string UpgradeActionModeNoAction {
            get {
                return ResourceManager.GetString("UpgradeActionModeNoAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Entfernen ähnelt.
        /// </summary>
        public static string UpgradeActionModeRemove {
            get {
                return ResourceManager.GetString("UpgradeActionModeRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reparieren ähnelt.
        /// </summary>
        public static string UpgradeActionModeRepair {
            get {
                return ResourceManager.GetString("UpgradeActionModeRepair", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Downgrade überspringen ähnelt.
        /// </summary>
        public static string UpgradeActionModeSkipDowngrade {
            get {
                return ResourceManager.GetString("UpgradeActionModeSkipDowngrade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Undefined ähnelt.
        /// </summary>
        public static string UpgradeActionModeUndefined {
            get {
                return ResourceManager.GetString("UpgradeActionModeUndefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Upgrade-Haupt ähnelt.
        /// </summary>
        public static string UpgradeActionModeUpgradeMajor {
            get {
                return ResourceManager.GetString("UpgradeActionModeUpgradeMajor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Upgrade-Minor ähnelt.
        /// </summary>
        public static string UpgradeActionModeUpgradeMinor {
            get {
                return ResourceManager.GetString("UpgradeActionModeUpgradeMinor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nicht installiert ähnelt.
        /// </summary>
        public static string VersionNotInstalled {
            get {
                return ResourceManager.GetString("VersionNotInstalled", resourceCulture);
            }
        }
    }
}
