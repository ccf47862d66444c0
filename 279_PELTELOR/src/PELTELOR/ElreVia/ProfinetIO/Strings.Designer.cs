namespace PELTELOR.ElreVia.ProfinetIO {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // StronglyTypedResourceBuilder generated automatically.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ProfinetIO.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen
        ///   Threads für alle Ressourcenzuordnungen, die diese stark typisierte
        ///   Ressourcenklasse verwenden.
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
        
        internal static global::System.Drawing.Bitmap Cancel_grey_16x {
            get {
                object obj = ResourceManager.GetObject("Cancel_grey_16x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CheckboxUnnamedStation {
            get {
                return ResourceManager.GetString("CheckboxUnnamedStation", resourceCulture);
            }
        }
        
        internal static string CmdAddProfinetDiag {
            get {
                return ResourceManager.GetString("CmdAddProfinetDiag", resourceCulture);
            }
        }
        
        internal static string CmdAddProfinetDiag_Desc {
            get {
                return ResourceManager.GetString("CmdAddProfinetDiag_Desc", resourceCulture);
            }
        }
        
        internal static string CmdOnlineCheck_Desc {
            get {
                return ResourceManager.GetString("CmdOnlineCheck_Desc", resourceCulture);
            }
        }
        
        internal static string CmdOnlineCheck_Name {
            get {
                return ResourceManager.GetString("CmdOnlineCheck_Name", resourceCulture);
            }
        }
        
        internal static string CmdOnlineCheck_Tooltip {
            get {
                return ResourceManager.GetString("CmdOnlineCheck_Tooltip", resourceCulture);
            }
        }
        
        internal static string CommFB_STACK_NOT_RUNNING {
            get {
                return ResourceManager.GetString("CommFB_STACK_NOT_RUNNING", resourceCulture);
            }
        }
        
        internal static string DiagChannelNr {
            get {
                return ResourceManager.GetString("DiagChannelNr", resourceCulture);
            }
        }
        
        internal static string DiagColumn_AlarmType {
            get {
                return ResourceManager.GetString("DiagColumn_AlarmType", resourceCulture);
            }
        }
        
        internal static string DiagColumn_Channel {
            get {
                return ResourceManager.GetString("DiagColumn_Channel", resourceCulture);
            }
        }
        
        internal static string DiagColumn_Message {
            get {
                return ResourceManager.GetString("DiagColumn_Message", resourceCulture);
            }
        }
        
        internal static string DiagColumn_Sequence {
            get {
                return ResourceManager.GetString("DiagColumn_Sequence", resourceCulture);
            }
        }
        
        internal static string DiagColumn_Severity {
            get {
                return ResourceManager.GetString("DiagColumn_Severity", resourceCulture);
            }
        }
        
        internal static string DiagColumn_Subslot {
            get {
                return ResourceManager.GetString("DiagColumn_Subslot", resourceCulture);
            }
        }
        
        internal static string DiagColumn_Time {
            get {
                return ResourceManager.GetString("DiagColumn_Time", resourceCulture);
            }
        }
        
        internal static string Error_No_IPAddress {
            get {
                return ResourceManager.GetString("Error_No_IPAddress", resourceCulture);
            }
        }
        
        internal static string ErrorAttention {
            get {
                return ResourceManager.GetString("ErrorAttention", resourceCulture);
            }
        }
        
        internal static string ErrorCreateSddXmlFiles {
            get {
                return ResourceManager.GetString("ErrorCreateSddXmlFiles", resourceCulture);
            }
        }
        
        internal static string ErrorDCPSetCommand {
            get {
                return ResourceManager.GetString("ErrorDCPSetCommand", resourceCulture);
            }
        }
        
        internal static string ErrorDevdescNotFound {
            get {
                return ResourceManager.GetString("ErrorDevdescNotFound", resourceCulture);
            }
        }
        
        internal static string ErrorEthernetAdpaterChangeIP {
            get {
                return ResourceManager.GetString("ErrorEthernetAdpaterChangeIP", resourceCulture);
            }
        }
        
        internal static string ErrorExecResetFactory {
            get {
                return ResourceManager.GetString("ErrorExecResetFactory", resourceCulture);
            }
        }
        
        internal static string ErrorFailedSendingRequest {
            get {
                return ResourceManager.GetString("ErrorFailedSendingRequest", resourceCulture);
            }
        }
        
        internal static string ErrorFirstIPSubnet {
            get {
                return ResourceManager.GetString("ErrorFirstIPSubnet", resourceCulture);
            }
        }
        
        internal static string ErrorGatewayNotMatch {
            get {
                return ResourceManager.GetString("ErrorGatewayNotMatch", resourceCulture);
            }
        }
        
        internal static string ErrorGSDML_Name {
            get {
                return ResourceManager.GetString("ErrorGSDML_Name", resourceCulture);
            }
        }
        
        internal static string ErrorGsdml2SddConverterMethodNotFound {
            get {
                return ResourceManager.GetString("ErrorGsdml2SddConverterMethodNotFound", resourceCulture);
            }
        }
        
        internal static string ErrorInvalidIP {
            get {
                return ResourceManager.GetString("ErrorInvalidIP", resourceCulture);
            }
        }
        
        internal static string ErrorInvalidRecordData {
            get {
                return ResourceManager.GetString("ErrorInvalidRecordData", resourceCulture);
            }
        }
        
        internal static string ErrorIRTFeasibility {
            get {
                return ResourceManager.GetString("ErrorIRTFeasibility", resourceCulture);
            }
        }
        
        internal static string ErrorIRTInternal {
            get {
                return ResourceManager.GetString("ErrorIRTInternal", resourceCulture);
            }
        }
        
        internal static string ErrorIRTMiscellaneous {
            get {
                return ResourceManager.GetString("ErrorIRTMiscellaneous", resourceCulture);
            }
        }
        
        internal static string ErrorIRTResource {
            get {
                return ResourceManager.GetString("ErrorIRTResource", resourceCulture);
            }
        }
        
        internal static string ErrorIRTSemantical {
            get {
                return ResourceManager.GetString("ErrorIRTSemantical", resourceCulture);
            }
        }
        
        internal static string ErrorIRTSyntax {
            get {
                return ResourceManager.GetString("ErrorIRTSyntax", resourceCulture);
            }
        }
        
        internal static string ErrorLastIPSubnet {
            get {
                return ResourceManager.GetString("ErrorLastIPSubnet", resourceCulture);
            }
        }
        
        internal static string ErrorNoEthernetInterface {
            get {
                return ResourceManager.GetString("ErrorNoEthernetInterface", resourceCulture);
            }
        }
        
        internal static string ErrorNoProfinetFile {
            get {
                return ResourceManager.GetString("ErrorNoProfinetFile", resourceCulture);
            }
        }
        
        internal static string ErrorReadRecordData {
            get {
                return ResourceManager.GetString("ErrorReadRecordData", resourceCulture);
            }
        }
        
        internal static string ErrorScanIdentNr {
            get {
                return ResourceManager.GetString("ErrorScanIdentNr", resourceCulture);
            }
        }
        
        internal static string ErrorServiceUnknown {
            get {
                return ResourceManager.GetString("ErrorServiceUnknown", resourceCulture);
            }
        }
        
        internal static string ErrorStationName {
            get {
                return ResourceManager.GetString("ErrorStationName", resourceCulture);
            }
        }
        
        internal static string ErrorStationNameEmpty {
            get {
                return ResourceManager.GetString("ErrorStationNameEmpty", resourceCulture);
            }
        }
        
        internal static string ErrorSubnetmaskInvalid {
            get {
                return ResourceManager.GetString("ErrorSubnetmaskInvalid", resourceCulture);
            }
        }
        
        internal static string ErrorSubnetNotMatch {
            get {
                return ResourceManager.GetString("ErrorSubnetNotMatch", resourceCulture);
            }
        }
        
        internal static string ErrorWriteRecordData {
            get {
                return ResourceManager.GetString("ErrorWriteRecordData", resourceCulture);
            }
        }
        
        internal static string GSDML_DAP_RequiredSchemaVersion_High {
            get {
                return ResourceManager.GetString("GSDML_DAP_RequiredSchemaVersion_High", resourceCulture);
            }
        }
        
        internal static string GSDML_DAP_RequiredSchemaVersion_Unknown {
            get {
                return ResourceManager.GetString("GSDML_DAP_RequiredSchemaVersion_Unknown", resourceCulture);
            }
        }
        
        internal static string GSDML_Module_RequiredSchemaVersion_High {
            get {
                return ResourceManager.GetString("GSDML_Module_RequiredSchemaVersion_High", resourceCulture);
            }
        }
        
        internal static string GSDML_Module_RequiredSchemaVersion_Unknown {
            get {
                return ResourceManager.GetString("GSDML_Module_RequiredSchemaVersion_Unknown", resourceCulture);
            }
        }
        
        internal static string GsdmlDeviceDescriptionConverter_Filter {
            get {
                return ResourceManager.GetString("GsdmlDeviceDescriptionConverter_Filter", resourceCulture);
            }
        }
        
        internal static string GsdmlDeviceDescriptionConverter_Name {
            get {
                return ResourceManager.GetString("GsdmlDeviceDescriptionConverter_Name", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Icon InputChannelSmall {
            get {
                object obj = ResourceManager.GetObject("InputChannelSmall", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static string IoLinkIODDFinderLink {
            get {
                return ResourceManager.GetString("IoLinkIODDFinderLink", resourceCulture);
            }
        }
        
        internal static string IoLinkIODDFinderLink2 {
            get {
                return ResourceManager.GetString("IoLinkIODDFinderLink2", resourceCulture);
            }
        }
        
        internal static string IoLinkPageName {
            get {
                return ResourceManager.GetString("IoLinkPageName", resourceCulture);
            }
        }
        
        internal static string IOxS_Column_Address {
            get {
                return ResourceManager.GetString("IOxS_Column_Address", resourceCulture);
            }
        }
        
        internal static string IOxS_Column_Submodule {
            get {
                return ResourceManager.GetString("IOxS_Column_Submodule", resourceCulture);
            }
        }
        
        internal static string IOxS_Column_Variable {
            get {
                return ResourceManager.GetString("IOxS_Column_Variable", resourceCulture);
            }
        }
        
        internal static string IOxS_PageName {
            get {
                return ResourceManager.GetString("IOxS_PageName", resourceCulture);
            }
        }
        
        internal static string IOxS_PSInput {
            get {
                return ResourceManager.GetString("IOxS_PSInput", resourceCulture);
            }
        }
        
        internal static string IOxS_PSOutput {
            get {
                return ResourceManager.GetString("IOxS_PSOutput", resourceCulture);
            }
        }
        
        internal static string IPAddressInUse {
            get {
                return ResourceManager.GetString("IPAddressInUse", resourceCulture);
            }
        }
        
        internal static string IPSettingAreEqual {
            get {
                return ResourceManager.GetString("IPSettingAreEqual", resourceCulture);
            }
        }
        
        internal static string IRTMsgError {
            get {
                return ResourceManager.GetString("IRTMsgError", resourceCulture);
            }
        }
        
        internal static string IRTMsgErrorFileCorrupted {
            get {
                return ResourceManager.GetString("IRTMsgErrorFileCorrupted", resourceCulture);
            }
        }
        
        internal static string IRTMsgErrorNr {
            get {
                return ResourceManager.GetString("IRTMsgErrorNr", resourceCulture);
            }
        }
        
        internal static string IRTMsgExpected {
            get {
                return ResourceManager.GetString("IRTMsgExpected", resourceCulture);
            }
        }
        
        internal static string IRTMsgFound {
            get {
                return ResourceManager.GetString("IRTMsgFound", resourceCulture);
            }
        }
        
        internal static string IRTMsgInfo {
            get {
                return ResourceManager.GetString("IRTMsgInfo", resourceCulture);
            }
        }
        
        internal static string IRTMsgLine {
            get {
                return ResourceManager.GetString("IRTMsgLine", resourceCulture);
            }
        }
        
        internal static string IRTMsgPort {
            get {
                return ResourceManager.GetString("IRTMsgPort", resourceCulture);
            }
        }
        
        internal static string IRTMsgStartCalculation {
            get {
                return ResourceManager.GetString("IRTMsgStartCalculation", resourceCulture);
            }
        }
        
        internal static string IRTMsgToken {
            get {
                return ResourceManager.GetString("IRTMsgToken", resourceCulture);
            }
        }
        
        internal static string IRTMsgVar {
            get {
                return ResourceManager.GetString("IRTMsgVar", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Logo {
            get {
                object obj = ResourceManager.GetObject("Logo", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon ManualAddress {
            get {
                object obj = ResourceManager.GetObject("ManualAddress", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static string MessageStationNameDefault {
            get {
                return ResourceManager.GetString("MessageStationNameDefault", resourceCulture);
            }
        }
        
        internal static string OnlineService_ErrorSourceProfinet {
            get {
                return ResourceManager.GetString("OnlineService_ErrorSourceProfinet", resourceCulture);
            }
        }
        
        internal static string OnlineService_ErrorSourceRuntime {
            get {
                return ResourceManager.GetString("OnlineService_ErrorSourceRuntime", resourceCulture);
            }
        }
        
        internal static string OnlineService_ErrorSourceStack {
            get {
                return ResourceManager.GetString("OnlineService_ErrorSourceStack", resourceCulture);
            }
        }
        
        internal static string OptionEditor_Description {
            get {
                return ResourceManager.GetString("OptionEditor_Description", resourceCulture);
            }
        }
        
        internal static string OptionEditor_Name {
            get {
                return ResourceManager.GetString("OptionEditor_Name", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Icon OutputChannelSmall {
            get {
                object obj = ResourceManager.GetObject("OutputChannelSmall", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon ParameterSmall {
            get {
                object obj = ResourceManager.GetObject("ParameterSmall", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static string PhaseAutoDeployValue {
            get {
                return ResourceManager.GetString("PhaseAutoDeployValue", resourceCulture);
            }
        }
        
        internal static string PNIOCategoryName {
            get {
                return ResourceManager.GetString("PNIOCategoryName", resourceCulture);
            }
        }
        
        internal static string PNIODevicePage_Name {
            get {
                return ResourceManager.GetString("PNIODevicePage_Name", resourceCulture);
            }
        }
        
        internal static string PNIOIdentificationPage_Name {
            get {
                return ResourceManager.GetString("PNIOIdentificationPage_Name", resourceCulture);
            }
        }
        
        internal static string PNIOMasterCategoryName {
            get {
                return ResourceManager.GetString("PNIOMasterCategoryName", resourceCulture);
            }
        }
        
        internal static string PNIOMasterParametersPage {
            get {
                return ResourceManager.GetString("PNIOMasterParametersPage", resourceCulture);
            }
        }
        
        internal static string PNIOModuleCategoryName {
            get {
                return ResourceManager.GetString("PNIOModuleCategoryName", resourceCulture);
            }
        }
        
        internal static string PNIONetworkPage_Name {
            get {
                return ResourceManager.GetString("PNIONetworkPage_Name", resourceCulture);
            }
        }
        
        internal static string PNIOOverviewPage_Name {
            get {
                return ResourceManager.GetString("PNIOOverviewPage_Name", resourceCulture);
            }
        }
        
        internal static string PNIOParametersPage_Name {
            get {
                return ResourceManager.GetString("PNIOParametersPage_Name", resourceCulture);
            }
        }
        
        internal static string PNIOPortSubmodulePage_Name {
            get {
                return ResourceManager.GetString("PNIOPortSubmodulePage_Name", resourceCulture);
            }
        }
        
        internal static string PNIOSlaveCategoryName {
            get {
                return ResourceManager.GetString("PNIOSlaveCategoryName", resourceCulture);
            }
        }
        
        internal static string PNIOSlaveOptionsPage_Name {
            get {
                return ResourceManager.GetString("PNIOSlaveOptionsPage_Name", resourceCulture);
            }
        }
        
        internal static string PNIOSlaveUsrPrm_BitLengthColumn {
            get {
                return ResourceManager.GetString("PNIOSlaveUsrPrm_BitLengthColumn", resourceCulture);
            }
        }
        
        internal static string PNIOSlaveUsrPrm_BitOffsetColumn {
            get {
                return ResourceManager.GetString("PNIOSlaveUsrPrm_BitOffsetColumn", resourceCulture);
            }
        }
        
        internal static string PNIOSlaveUsrPrm_ByteOffsetColumn {
            get {
                return ResourceManager.GetString("PNIOSlaveUsrPrm_ByteOffsetColumn", resourceCulture);
            }
        }
        
        internal static string PNIOSlaveUsrPrm_DataTypeColumn {
            get {
                return ResourceManager.GetString("PNIOSlaveUsrPrm_DataTypeColumn", resourceCulture);
            }
        }
        
        internal static string PNIOSlaveUsrPrm_DefaultValueColumn {
            get {
                return ResourceManager.GetString("PNIOSlaveUsrPrm_DefaultValueColumn", resourceCulture);
            }
        }
        
        internal static string PNIOSlaveUsrPrm_DescriptionColumn {
            get {
                return ResourceManager.GetString("PNIOSlaveUsrPrm_DescriptionColumn", resourceCulture);
            }
        }
        
        internal static string PNIOSlaveUsrPrm_IndexColumn {
            get {
                return ResourceManager.GetString("PNIOSlaveUsrPrm_IndexColumn", resourceCulture);
            }
        }
        
        internal static string PNIOSlaveUsrPrm_ParameterColumn {
            get {
                return ResourceManager.GetString("PNIOSlaveUsrPrm_ParameterColumn", resourceCulture);
            }
        }
        
        internal static string PNIOSlaveUsrPrm_ValueColumn {
            get {
                return ResourceManager.GetString("PNIOSlaveUsrPrm_ValueColumn", resourceCulture);
            }
        }
        
        internal static string PNIOSlaveUsrPrm_ValueRangeColumn {
            get {
                return ResourceManager.GetString("PNIOSlaveUsrPrm_ValueRangeColumn", resourceCulture);
            }
        }
        
        internal static string PNIOTopologyConfigPage_Name {
            get {
                return ResourceManager.GetString("PNIOTopologyConfigPage_Name", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Icon Revert {
            get {
                object obj = ResourceManager.GetObject("Revert", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static string ScanAutoIP {
            get {
                return ResourceManager.GetString("ScanAutoIP", resourceCulture);
            }
        }
        
        internal static string ScanBlink {
            get {
                return ResourceManager.GetString("ScanBlink", resourceCulture);
            }
        }
        
        internal static string ScanBlinkDevice {
            get {
                return ResourceManager.GetString("ScanBlinkDevice", resourceCulture);
            }
        }
        
        internal static string ScanErrorAssignConfigured {
            get {
                return ResourceManager.GetString("ScanErrorAssignConfigured", resourceCulture);
            }
        }
        
        internal static string ScanGetIMData {
            get {
                return ResourceManager.GetString("ScanGetIMData", resourceCulture);
            }
        }
        
        internal static string ScanGetIMData_InvalidDataError {
            get {
                return ResourceManager.GetString("ScanGetIMData_InvalidDataError", resourceCulture);
            }
        }
        
        internal static string ScanGetIMData_StackError {
            get {
                return ResourceManager.GetString("ScanGetIMData_StackError", resourceCulture);
            }
        }
        
        internal static string ScanIdentNrValidIP {
            get {
                return ResourceManager.GetString("ScanIdentNrValidIP", resourceCulture);
            }
        }
        
        internal static string ScanIMFailedNoDevdesc {
            get {
                return ResourceManager.GetString("ScanIMFailedNoDevdesc", resourceCulture);
            }
        }
        
        internal static string ScanInvalidIP {
            get {
                return ResourceManager.GetString("ScanInvalidIP", resourceCulture);
            }
        }
        
        internal static string ScanInvalidStationname {
            get {
                return ResourceManager.GetString("ScanInvalidStationname", resourceCulture);
            }
        }
        
        internal static string ScanInvalidSubnetMask {
            get {
                return ResourceManager.GetString("ScanInvalidSubnetMask", resourceCulture);
            }
        }
        
        internal static string ScanNoDevdescInstalled {
            get {
                return ResourceManager.GetString("ScanNoDevdescInstalled", resourceCulture);
            }
        }
        
        internal static string ScanNoDevdescNoIdent {
            get {
                return ResourceManager.GetString("ScanNoDevdescNoIdent", resourceCulture);
            }
        }
        
        internal static string ScanNoFreeIPAddresse {
            get {
                return ResourceManager.GetString("ScanNoFreeIPAddresse", resourceCulture);
            }
        }
        
        internal static string ScanNominateSlaveActive {
            get {
                return ResourceManager.GetString("ScanNominateSlaveActive", resourceCulture);
            }
        }
        
        internal static string ScanReadIdentNrFailed {
            get {
                return ResourceManager.GetString("ScanReadIdentNrFailed", resourceCulture);
            }
        }
        
        internal static string ScanSkippedData {
            get {
                return ResourceManager.GetString("ScanSkippedData", resourceCulture);
            }
        }
        
        internal static string ScanValidIPRequired {
            get {
                return ResourceManager.GetString("ScanValidIPRequired", resourceCulture);
            }
        }
        
        internal static string ScanValidStationnameRequired {
            get {
                return ResourceManager.GetString("ScanValidStationnameRequired", resourceCulture);
            }
        }
        
        internal static string ScanVendorAndDeviceIDMismatch {
            get {
                return ResourceManager.GetString("ScanVendorAndDeviceIDMismatch", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Icon StructuredParameterSmall {
            get {
                object obj = ResourceManager.GetObject("StructuredParameterSmall", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon SubmoduleIcon {
            get {
                object obj = ResourceManager.GetObject("SubmoduleIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static string TCI {
            get {
                return ResourceManager.GetString("TCI", resourceCulture);
            }
        }
        
        internal static string TCI_NotRegistered {
            get {
                return ResourceManager.GetString("TCI_NotRegistered", resourceCulture);
            }
        }
        
        internal static string TCI_RegisteringFailed {
            get {
                return ResourceManager.GetString("TCI_RegisteringFailed", resourceCulture);
            }
        }
        
        internal static string TCI_RegisteringFailed_DllNotFound {
            get {
                return ResourceManager.GetString("TCI_RegisteringFailed_DllNotFound", resourceCulture);
            }
        }
        
        internal static string TCI_RegisteringFailed_RegasmNotFound {
            get {
                return ResourceManager.GetString("TCI_RegisteringFailed_RegasmNotFound", resourceCulture);
            }
        }
        
        internal static string TCI_RegisterNowPrompt {
            get {
                return ResourceManager.GetString("TCI_RegisterNowPrompt", resourceCulture);
            }
        }
        
        internal static string WarningIRTIssued {
            get {
                return ResourceManager.GetString("WarningIRTIssued", resourceCulture);
            }
        }
        
        internal static string WarningUpdatedRevertedSettings {
            get {
                return ResourceManager.GetString("WarningUpdatedRevertedSettings", resourceCulture);
            }
        }
    }
}
