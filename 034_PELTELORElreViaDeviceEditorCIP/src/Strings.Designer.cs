namespace PELTELOR.ElreVia.DeviceEditorCIP {
    /// <summary>
    ///   Ein stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.DeviceEditorCIP.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen
        ///   Threads für alle Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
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
        ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Add {
            get {
                object obj = ResourceManager.GetObject("Add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string AreYouSure {
            get {
                return ResourceManager.GetString("AreYouSure", resourceCulture);
            }
        }
        public static string AssemblyControlTextFormat {
            get {
                return ResourceManager.GetString("AssemblyControlTextFormat", resourceCulture);
            }
        }
        public static string AssemblyControlTextFormatWithoutAssemblyName {
            get {
                return ResourceManager.GetString("AssemblyControlTextFormatWithoutAssemblyName", resourceCulture);
            }
        }
        public static string AssemblyPageName {
            get {
                return ResourceManager.GetString("AssemblyPageName", resourceCulture);
            }
        }
        public static string BitStrobed {
            get {
                return ResourceManager.GetString("BitStrobed", resourceCulture);
            }
        }
        public static string CompileErrorConfigurationVersionMismatch {
            get {
                return ResourceManager.GetString("CompileErrorConfigurationVersionMismatch", resourceCulture);
            }
        }
        public static string CompileErrorMaxInputChannelsReached {
            get {
                return ResourceManager.GetString("CompileErrorMaxInputChannelsReached", resourceCulture);
            }
        }
        public static string CompileErrorMaxInputChannelsReachedWithAssemID {
            get {
                return ResourceManager.GetString("CompileErrorMaxInputChannelsReachedWithAssemID", resourceCulture);
            }
        }
        public static string CompileErrorMaxOutputChannelsReached {
            get {
                return ResourceManager.GetString("CompileErrorMaxOutputChannelsReached", resourceCulture);
            }
        }
        public static string CompileErrorMaxOutputChannelsReachedWithAssemID {
            get {
                return ResourceManager.GetString("CompileErrorMaxOutputChannelsReachedWithAssemID", resourceCulture);
            }
        }
        public static string ConnectionPageName {
            get {
                return ResourceManager.GetString("ConnectionPageName", resourceCulture);
            }
        }
        public static string ConnectionPath {
            get {
                return ResourceManager.GetString("ConnectionPath", resourceCulture);
            }
        }
        public static string ConnectionPathParameters {
            get {
                return ResourceManager.GetString("ConnectionPathParameters", resourceCulture);
            }
        }
        public static string ConnectionTag {
            get {
                return ResourceManager.GetString("ConnectionTag", resourceCulture);
            }
        }
        public static string ConnectionTagPageName {
            get {
                return ResourceManager.GetString("ConnectionTagPageName", resourceCulture);
            }
        }
        public static string ConnectionTypeCOS {
            get {
                return ResourceManager.GetString("ConnectionTypeCOS", resourceCulture);
            }
        }
        public static string ConnectionTypeCyclic {
            get {
                return ResourceManager.GetString("ConnectionTypeCyclic", resourceCulture);
            }
        }
        public static string ConnectionTypePolled {
            get {
                return ResourceManager.GetString("ConnectionTypePolled", resourceCulture);
            }
        }
        public static string ConnectionTypeStrobed {
            get {
                return ResourceManager.GetString("ConnectionTypeStrobed", resourceCulture);
            }
        }
        public static string CoS {
            get {
                return ResourceManager.GetString("CoS", resourceCulture);
            }
        }
        public static string CurrentVersion {
            get {
                return ResourceManager.GetString("CurrentVersion", resourceCulture);
            }
        }
        public static string Cyclic {
            get {
                return ResourceManager.GetString("Cyclic", resourceCulture);
            }
        }
        public static string DefaultConnectionPath {
            get {
                return ResourceManager.GetString("DefaultConnectionPath", resourceCulture);
            }
        }
        /// <summary>
        ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Delete {
            get {
                object obj = ResourceManager.GetObject("Delete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string DeleteConnection {
            get {
                return ResourceManager.GetString("DeleteConnection", resourceCulture);
            }
        }
        public static string DeleteLine {
            get {
                return ResourceManager.GetString("DeleteLine", resourceCulture);
            }
        }
        public static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }
        public static string DeviceName {
            get {
                return ResourceManager.GetString("DeviceName", resourceCulture);
            }
        }
        /// <summary>
        ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap devicenetlogo {
            get {
                object obj = ResourceManager.GetObject("devicenetlogo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        /// <summary>
        ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap DeviceNetNewLogo {
            get {
                object obj = ResourceManager.GetObject("DeviceNetNewLogo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string DeviceNotFound {
            get {
                return ResourceManager.GetString("DeviceNotFound", resourceCulture);
            }
        }
        public static string DuplicateConnectionTag {
            get {
                return ResourceManager.GetString("DuplicateConnectionTag", resourceCulture);
            }
        }
        /// <summary>
        ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Edit {
            get {
                object obj = ResourceManager.GetObject("Edit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string EditConnection {
            get {
                return ResourceManager.GetString("EditConnection", resourceCulture);
            }
        }
        /// <summary>
        ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap EditCopy {
            get {
                object obj = ResourceManager.GetObject("EditCopy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        /// <summary>
        ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap EditCut {
            get {
                object obj = ResourceManager.GetObject("EditCut", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        /// <summary>
        ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap EditPaste {
            get {
                object obj = ResourceManager.GetObject("EditPaste", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string EDSFileNotFound {
            get {
                return ResourceManager.GetString("EDSFileNotFound", resourceCulture);
            }
        }
        public static string EdsOverwriteError {
            get {
                return ResourceManager.GetString("EdsOverwriteError", resourceCulture);
            }
        }
        /// <summary>
        ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap enetlogo {
            get {
                object obj = ResourceManager.GetObject("enetlogo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string EnterBitValueBetweenMinandMax {
            get {
                return ResourceManager.GetString("EnterBitValueBetweenMinandMax", resourceCulture);
            }
        }
        public static string EnterLengthBetweenMinandMax {
            get {
                return ResourceManager.GetString("EnterLengthBetweenMinandMax", resourceCulture);
            }
        }
        public static string EnterValueBetweenMinandMax {
            get {
                return ResourceManager.GetString("EnterValueBetweenMinandMax", resourceCulture);
            }
        }
        public static string EnterValueGreaterThan {
            get {
                return ResourceManager.GetString("EnterValueGreaterThan", resourceCulture);
            }
        }
        public static string EnterValueLessThan {
            get {
                return ResourceManager.GetString("EnterValueLessThan", resourceCulture);
            }
        }
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        public static string ErrorDataType {
            get {
                return ResourceManager.GetString("ErrorDataType", resourceCulture);
            }
        }
        public static string ErrorDifferentSubnet {
            get {
                return ResourceManager.GetString("ErrorDifferentSubnet", resourceCulture);
            }
        }
        public static string ErrorDuplicateConnectionPath {
            get {
                return ResourceManager.GetString("ErrorDuplicateConnectionPath", resourceCulture);
            }
        }
        public static string ErrorDuplicateConnectionTag {
            get {
                return ResourceManager.GetString("ErrorDuplicateConnectionTag", resourceCulture);
            }
        }
        public static string ErrorDuplicateIP {
            get {
                return ResourceManager.GetString("ErrorDuplicateIP", resourceCulture);
            }
        }
        public static string ErrorExportEDS {
            get {
                return ResourceManager.GetString("ErrorExportEDS", resourceCulture);
            }
        }
        public static string ErrorHeartbeat {
            get {
                return ResourceManager.GetString("ErrorHeartbeat", resourceCulture);
            }
        }
        public static string ErrorMaximalIOSizeExceeded {
            get {
                return ResourceManager.GetString("ErrorMaximalIOSizeExceeded", resourceCulture);
            }
        }
        public static string ErrorNodeIdDouble {
            get {
                return ResourceManager.GetString("ErrorNodeIdDouble", resourceCulture);
            }
        }
        public static string ErrorReadingEthernetIPEDS {
            get {
                return ResourceManager.GetString("ErrorReadingEthernetIPEDS", resourceCulture);
            }
        }
        public static string ErrorRPI {
            get {
                return ResourceManager.GetString("ErrorRPI", resourceCulture);
            }
        }
        public static string ErrorRPINotMultiple {
            get {
                return ResourceManager.GetString("ErrorRPINotMultiple", resourceCulture);
            }
        }
        public static string ErrorSaveParameters {
            get {
                return ResourceManager.GetString("ErrorSaveParameters", resourceCulture);
            }
        }
        public static string ErrorTiming {
            get {
                return ResourceManager.GetString("ErrorTiming", resourceCulture);
            }
        }
        public static string EthernetIPDeviceDescriptionConverter_Filter {
            get {
                return ResourceManager.GetString("EthernetIPDeviceDescriptionConverter_Filter", resourceCulture);
            }
        }
        public static string EthernetIPDeviceDescriptionConverter_Name {
            get {
                return ResourceManager.GetString("EthernetIPDeviceDescriptionConverter_Name", resourceCulture);
            }
        }
        /// <summary>
        ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap EtherNetIPLogo {
            get {
                object obj = ResourceManager.GetObject("EtherNetIPLogo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string ExportEDSDevdescMissing {
            get {
                return ResourceManager.GetString("ExportEDSDevdescMissing", resourceCulture);
            }
        }
        public static string ExportEDSLengthyOperationName {
            get {
                return ResourceManager.GetString("ExportEDSLengthyOperationName", resourceCulture);
            }
        }
        public static string GeneralConfigurationPageName {
            get {
                return ResourceManager.GetString("GeneralConfigurationPageName", resourceCulture);
            }
        }
        public static string GenericConnection {
            get {
                return ResourceManager.GetString("GenericConnection", resourceCulture);
            }
        }
        public static string InhibitTimeError {
            get {
                return ResourceManager.GetString("InhibitTimeError", resourceCulture);
            }
        }
        public static string Input {
            get {
                return ResourceManager.GetString("Input", resourceCulture);
            }
        }
        public static string InputAssembly {
            get {
                return ResourceManager.GetString("InputAssembly", resourceCulture);
            }
        }
        public static string InvalidConnectionTag {
            get {
                return ResourceManager.GetString("InvalidConnectionTag", resourceCulture);
            }
        }
        public static string InvalidFormat {
            get {
                return ResourceManager.GetString("InvalidFormat", resourceCulture);
            }
        }
        public static string InvalidInputValuesErrorText {
            get {
                return ResourceManager.GetString("InvalidInputValuesErrorText", resourceCulture);
            }
        }
        public static string InvalidInputValuesErrorTitle {
            get {
                return ResourceManager.GetString("InvalidInputValuesErrorTitle", resourceCulture);
            }
        }
        public static string InvalidType {
            get {
                return ResourceManager.GetString("InvalidType", resourceCulture);
            }
        }
        public static string InvalidValue {
            get {
                return ResourceManager.GetString("InvalidValue", resourceCulture);
            }
        }
        public static string IoDrvCifXEthernetIP {
            get {
                return ResourceManager.GetString("IoDrvCifXEthernetIP", resourceCulture);
            }
        }
        public static string IoDrvEtherNetIP {
            get {
                return ResourceManager.GetString("IoDrvEtherNetIP", resourceCulture);
            }
        }
        public static string IPAddress {
            get {
                return ResourceManager.GetString("IPAddress", resourceCulture);
            }
        }
        public static string keyEDSFileNotFound {
            get {
                return ResourceManager.GetString("keyEDSFileNotFound", resourceCulture);
            }
        }
        public static string MaximalIoSizeExceeded {
            get {
                return ResourceManager.GetString("MaximalIoSizeExceeded", resourceCulture);
            }
        }
        public static string MetricsDescriptionCIP {
            get {
                return ResourceManager.GetString("MetricsDescriptionCIP", resourceCulture);
            }
        }
        public static string MetricsDescriptionsFieldbus {
            get {
                return ResourceManager.GetString("MetricsDescriptionsFieldbus", resourceCulture);
            }
        }
        public static string MetricsUnit {
            get {
                return ResourceManager.GetString("MetricsUnit", resourceCulture);
            }
        }
        /// <summary>
        ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MoveDown {
            get {
                object obj = ResourceManager.GetObject("MoveDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        /// <summary>
        ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MoveUp {
            get {
                object obj = ResourceManager.GetObject("MoveUp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string NetworkOverviewPageName {
            get {
                return ResourceManager.GetString("NetworkOverviewPageName", resourceCulture);
            }
        }
        public static string NewConnection {
            get {
                return ResourceManager.GetString("NewConnection", resourceCulture);
            }
        }
        public static string NoConnectionPathSpecified {
            get {
                return ResourceManager.GetString("NoConnectionPathSpecified", resourceCulture);
            }
        }
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        public static string nonEditable {
            get {
                return ResourceManager.GetString("nonEditable", resourceCulture);
            }
        }
        public static string NotEthernetIPEDS {
            get {
                return ResourceManager.GetString("NotEthernetIPEDS", resourceCulture);
            }
        }
        public static string NotSupported {
            get {
                return ResourceManager.GetString("NotSupported", resourceCulture);
            }
        }
        public static string Output {
            get {
                return ResourceManager.GetString("Output", resourceCulture);
            }
        }
        public static string OutputAssembly {
            get {
                return ResourceManager.GetString("OutputAssembly", resourceCulture);
            }
        }
        public static string ParameterPageName {
            get {
                return ResourceManager.GetString("ParameterPageName", resourceCulture);
            }
        }
        public static string Polled {
            get {
                return ResourceManager.GetString("Polled", resourceCulture);
            }
        }
        public static string PriorityHigh {
            get {
                return ResourceManager.GetString("PriorityHigh", resourceCulture);
            }
        }
        public static string PriorityLow {
            get {
                return ResourceManager.GetString("PriorityLow", resourceCulture);
            }
        }
        public static string PriorityScheduled {
            get {
                return ResourceManager.GetString("PriorityScheduled", resourceCulture);
            }
        }
        public static string PriorityUrgent {
            get {
                return ResourceManager.GetString("PriorityUrgent", resourceCulture);
            }
        }
        public static string PromptRestoreEDSValues {
            get {
                return ResourceManager.GetString("PromptRestoreEDSValues", resourceCulture);
            }
        }
        public static string ProxyConfigData {
            get {
                return ResourceManager.GetString("ProxyConfigData", resourceCulture);
            }
        }
        public static string RealTimeFormat32BitRunIdle {
            get {
                return ResourceManager.GetString("RealTimeFormat32BitRunIdle", resourceCulture);
            }
        }
        public static string RealTimeFormatHeartbeat {
            get {
                return ResourceManager.GetString("RealTimeFormatHeartbeat", resourceCulture);
            }
        }
        public static string RealTimeFormatPureData {
            get {
                return ResourceManager.GetString("RealTimeFormatPureData", resourceCulture);
            }
        }
        public static string RealTimeFormatSafety {
            get {
                return ResourceManager.GetString("RealTimeFormatSafety", resourceCulture);
            }
        }
        public static string RealTimeFormatZeroLength {
            get {
                return ResourceManager.GetString("RealTimeFormatZeroLength", resourceCulture);
            }
        }
        public static string RPIError {
            get {
                return ResourceManager.GetString("RPIError", resourceCulture);
            }
        }
        public static string RPINotMultipleOfCycleTime {
            get {
                return ResourceManager.GetString("RPINotMultipleOfCycleTime", resourceCulture);
            }
        }
        public static string ScannerPageName {
            get {
                return ResourceManager.GetString("ScannerPageName", resourceCulture);
            }
        }
        public static string SerialNumber {
            get {
                return ResourceManager.GetString("SerialNumber", resourceCulture);
            }
        }
        public static string TargetConfigData {
            get {
                return ResourceManager.GetString("TargetConfigData", resourceCulture);
            }
        }
        public static string TargetPageName {
            get {
                return ResourceManager.GetString("TargetPageName", resourceCulture);
            }
        }
        public static string TooltipOTConnectiontype {
            get {
                return ResourceManager.GetString("TooltipOTConnectiontype", resourceCulture);
            }
        }
        public static string TooltipTOConnectiontype {
            get {
                return ResourceManager.GetString("TooltipTOConnectiontype", resourceCulture);
            }
        }
        public static string TransmissionModeMulticast {
            get {
                return ResourceManager.GetString("TransmissionModeMulticast", resourceCulture);
            }
        }
        public static string TransmissionModeNull {
            get {
                return ResourceManager.GetString("TransmissionModeNull", resourceCulture);
            }
        }
        public static string TransmissionModePoint2Point {
            get {
                return ResourceManager.GetString("TransmissionModePoint2Point", resourceCulture);
            }
        }
        public static string TransmissionTriggerTypeApplication {
            get {
                return ResourceManager.GetString("TransmissionTriggerTypeApplication", resourceCulture);
            }
        }
        public static string TransmissionTriggerTypeCos {
            get {
                return ResourceManager.GetString("TransmissionTriggerTypeCos", resourceCulture);
            }
        }
        public static string TransmissionTriggerTypeCyclic {
            get {
                return ResourceManager.GetString("TransmissionTriggerTypeCyclic", resourceCulture);
            }
        }
        public static string TransmissionTypeFixed {
            get {
                return ResourceManager.GetString("TransmissionTypeFixed", resourceCulture);
            }
        }
        public static string TransmissionTypeVariable {
            get {
                return ResourceManager.GetString("TransmissionTypeVariable", resourceCulture);
            }
        }
        public static string TransportTypeExclusiveOwner {
            get {
                return ResourceManager.GetString("TransportTypeExclusiveOwner", resourceCulture);
            }
        }
        public static string TransportTypeInputOnly {
            get {
                return ResourceManager.GetString("TransportTypeInputOnly", resourceCulture);
            }
        }
        public static string TransportTypeListenOnly {
            get {
                return ResourceManager.GetString("TransportTypeListenOnly", resourceCulture);
            }
        }
        public static string TransportTypeRedundantOwner {
            get {
                return ResourceManager.GetString("TransportTypeRedundantOwner", resourceCulture);
            }
        }
        public static string TreetableColumnAbort {
            get {
                return ResourceManager.GetString("TreetableColumnAbort", resourceCulture);
            }
        }
        public static string TreetableColumnAdapter {
            get {
                return ResourceManager.GetString("TreetableColumnAdapter", resourceCulture);
            }
        }
        public static string TreetableColumnAttribute {
            get {
                return ResourceManager.GetString("TreetableColumnAttribute", resourceCulture);
            }
        }
        public static string TreetableColumnBitLength {
            get {
                return ResourceManager.GetString("TreetableColumnBitLength", resourceCulture);
            }
        }
        public static string TreetableColumnClass {
            get {
                return ResourceManager.GetString("TreetableColumnClass", resourceCulture);
            }
        }
        public static string TreetableColumnComment {
            get {
                return ResourceManager.GetString("TreetableColumnComment", resourceCulture);
            }
        }
        public static string TreetableColumnConfig1Size {
            get {
                return ResourceManager.GetString("TreetableColumnConfig1Size", resourceCulture);
            }
        }
        public static string TreetableColumnConfig2Size {
            get {
                return ResourceManager.GetString("TreetableColumnConfig2Size", resourceCulture);
            }
        }
        public static string TreetableColumnConnectionName {
            get {
                return ResourceManager.GetString("TreetableColumnConnectionName", resourceCulture);
            }
        }
        public static string TreeTableColumnConnectionTag {
            get {
                return ResourceManager.GetString("TreeTableColumnConnectionTag", resourceCulture);
            }
        }
        public static string TreetableColumnConnectionType {
            get {
                return ResourceManager.GetString("TreetableColumnConnectionType", resourceCulture);
            }
        }
        public static string TreetableColumnDataType {
            get {
                return ResourceManager.GetString("TreetableColumnDataType", resourceCulture);
            }
        }
        public static string TreetableColumnDefault {
            get {
                return ResourceManager.GetString("TreetableColumnDefault", resourceCulture);
            }
        }
        public static string TreetableColumnHelpString {
            get {
                return ResourceManager.GetString("TreetableColumnHelpString", resourceCulture);
            }
        }
        public static string TreetableColumnInputSize {
            get {
                return ResourceManager.GetString("TreetableColumnInputSize", resourceCulture);
            }
        }
        public static string TreetableColumnInstance {
            get {
                return ResourceManager.GetString("TreetableColumnInstance", resourceCulture);
            }
        }
        public static string TreetableColumnIPAddress {
            get {
                return ResourceManager.GetString("TreetableColumnIPAddress", resourceCulture);
            }
        }
        public static string TreetableColumnJump {
            get {
                return ResourceManager.GetString("TreetableColumnJump", resourceCulture);
            }
        }
        public static string TreetableColumnLine {
            get {
                return ResourceManager.GetString("TreetableColumnLine", resourceCulture);
            }
        }
        public static string TreetableColumnMaximum {
            get {
                return ResourceManager.GetString("TreetableColumnMaximum", resourceCulture);
            }
        }
        public static string TreetableColumnMinimum {
            get {
                return ResourceManager.GetString("TreetableColumnMinimum", resourceCulture);
            }
        }
        public static string TreetableColumnName {
            get {
                return ResourceManager.GetString("TreetableColumnName", resourceCulture);
            }
        }
        public static string TreetableColumnNextLine {
            get {
                return ResourceManager.GetString("TreetableColumnNextLine", resourceCulture);
            }
        }
        public static string TreetableColumnOutputSize {
            get {
                return ResourceManager.GetString("TreetableColumnOutputSize", resourceCulture);
            }
        }
        public static string TreetableColumnPath {
            get {
                return ResourceManager.GetString("TreetableColumnPath", resourceCulture);
            }
        }
        public static string TreetableColumnRPI {
            get {
                return ResourceManager.GetString("TreetableColumnRPI", resourceCulture);
            }
        }
        public static string TreetableColumnTransportType {
            get {
                return ResourceManager.GetString("TreetableColumnTransportType", resourceCulture);
            }
        }
        public static string TreetableColumnType {
            get {
                return ResourceManager.GetString("TreetableColumnType", resourceCulture);
            }
        }
        public static string TreetableColumnUnitString {
            get {
                return ResourceManager.GetString("TreetableColumnUnitString", resourceCulture);
            }
        }
        public static string TreetableColumnValue {
            get {
                return ResourceManager.GetString("TreetableColumnValue", resourceCulture);
            }
        }
        public static string TreeTableDataColumn {
            get {
                return ResourceManager.GetString("TreeTableDataColumn", resourceCulture);
            }
        }
        public static string TreetableDataTypeColumn {
            get {
                return ResourceManager.GetString("TreetableDataTypeColumn", resourceCulture);
            }
        }
        public static string TreeTableMessageTypeColumn {
            get {
                return ResourceManager.GetString("TreeTableMessageTypeColumn", resourceCulture);
            }
        }
        public static string TreetableNameConfiguration {
            get {
                return ResourceManager.GetString("TreetableNameConfiguration", resourceCulture);
            }
        }
        public static string TreetableNameConsuming {
            get {
                return ResourceManager.GetString("TreetableNameConsuming", resourceCulture);
            }
        }
        public static string TreetableNameProducing {
            get {
                return ResourceManager.GetString("TreetableNameProducing", resourceCulture);
            }
        }
        public static string TreetableParameterColumn {
            get {
                return ResourceManager.GetString("TreetableParameterColumn", resourceCulture);
            }
        }
        public static string TreeTableSizeColumn {
            get {
                return ResourceManager.GetString("TreeTableSizeColumn", resourceCulture);
            }
        }
        public static string TreetableValueColumn {
            get {
                return ResourceManager.GetString("TreetableValueColumn", resourceCulture);
            }
        }
        public static string UnsupportedDatatype {
            get {
                return ResourceManager.GetString("UnsupportedDatatype", resourceCulture);
            }
        }
        public static string UnusedChannel {
            get {
                return ResourceManager.GetString("UnusedChannel", resourceCulture);
            }
        }
        public static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        public static string UserDefinedPath {
            get {
                return ResourceManager.GetString("UserDefinedPath", resourceCulture);
            }
        }
        public static string ValueOutsideLimits {
            get {
                return ResourceManager.GetString("ValueOutsideLimits", resourceCulture);
            }
        }
        public static string ValueOverwritten {
            get {
                return ResourceManager.GetString("ValueOverwritten", resourceCulture);
            }
        }
        /// <summary>
        ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon Warning {
            get {
                object obj = ResourceManager.GetObject("Warning", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
