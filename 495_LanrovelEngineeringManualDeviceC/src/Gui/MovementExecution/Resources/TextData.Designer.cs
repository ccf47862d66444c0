namespace Lanrovel.Engineering.ManualDeviceControl.Functions.RotationIndication.Gui.MovementExecution.Resources {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um Änderungen hinzuzufügen oder zu entfernen, bearbeiten Sie die ResX-Datei und führen Sie ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lanrovel.Engineering.ManualDeviceControl.Functions.RotationIndication.Gui.MovementExecution" +
                            ".Resources.TextData", typeof(TextData).Assembly);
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
        ///   Sucht eine lokalisierte Zeichenfolge, die Enable
        ///Inverter erneut versuchen ähnelt.
        /// </summary>
        public static string ButtonEnableInverter {
            get {
                return ResourceManager.GetString("ButtonEnableInverter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Inhibit
        ///Inverter erneut versuchen ähnelt.
        /// </summary>
        public static string ButtonInhibitInverter {
            get {
                return ResourceManager.GetString("ButtonInhibitInverter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset
        ///Error erneut versuchen ähnelt.
        /// </summary>
        public static string ButtonResetError {
            get {
                return ResourceManager.GetString("ButtonResetError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Precondition erneut versuchen ähnelt.
        /// </summary>
        public static string HeaderPrecondition {
            get {
                return ResourceManager.GetString("HeaderPrecondition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die End erneut versuchen ähnelt.
        /// </summary>
        public static string LabelCurrentEnd {
            get {
                return ResourceManager.GetString("LabelCurrentEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Start erneut versuchen ähnelt.
        /// </summary>
        public static string LabelCurrentStart {
            get {
                return ResourceManager.GetString("LabelCurrentStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exit erneut versuchen ähnelt.
        /// </summary>
        public static string LabelExit {
            get {
                return ResourceManager.GetString("LabelExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stopp erneut versuchen ähnelt.
        /// </summary>
        public static string LabelHalt {
            get {
                return ResourceManager.GetString("LabelHalt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Loading electric current erneut versuchen ähnelt.
        /// </summary>
        public static string LabelLoadingCurrent {
            get {
                return ResourceManager.GetString("LabelLoadingCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Time of use erneut versuchen ähnelt.
        /// </summary>
        public static string LabelOperationTime {
            get {
                return ResourceManager.GetString("LabelOperationTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Run erneut versuchen ähnelt.
        /// </summary>
        public static string LabelRunning {
            get {
                return ResourceManager.GetString("LabelRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Speed erneut versuchen ähnelt.
        /// </summary>
        public static string LabelSpeed {
            get {
                return ResourceManager.GetString("LabelSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Movement erneut versuchen ähnelt.
        /// </summary>
        public static string LabelStart {
            get {
                return ResourceManager.GetString("LabelStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unit time erneut versuchen ähnelt.
        /// </summary>
        public static string LabelUnitTime {
            get {
                return ResourceManager.GetString("LabelUnitTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rotation indication erneut versuchen ähnelt.
        /// </summary>
        public static string PreconditionTitle {
            get {
                return ResourceManager.GetString("PreconditionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NOT READY TO RUN ähnelt.
        /// </summary>
        public static string StatusNotReadyToRun {
            get {
                return ResourceManager.GetString("StatusNotReadyToRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die READY TO RUN ähnelt.
        /// </summary>
        public static string StatusReadyToRun {
            get {
                return ResourceManager.GetString("StatusReadyToRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RUNNING ähnelt.
        /// </summary>
        public static string StatusRunning {
            get {
                return ResourceManager.GetString("StatusRunning", resourceCulture);
            }
        }
    }
}
