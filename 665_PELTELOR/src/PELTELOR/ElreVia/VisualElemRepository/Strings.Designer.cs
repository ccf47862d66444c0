namespace PELTELOR.ElreVia.VisualElemRepository {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.VisualElemRepository.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AccessDenied_Pattern {
            get {
                return ResourceManager.GetString("AccessDenied_Pattern", resourceCulture);
            }
        }
        
        internal static string ActiveProfileChanged_Pattern {
            get {
                return ResourceManager.GetString("ActiveProfileChanged_Pattern", resourceCulture);
            }
        }
        
        internal static string ActiveProfileChangedAutomatically_Pattern {
            get {
                return ResourceManager.GetString("ActiveProfileChangedAutomatically_Pattern", resourceCulture);
            }
        }
        
        internal static string ActiveProfileChangedAutomaticallyCompatibility_Pattern {
            get {
                return ResourceManager.GetString("ActiveProfileChangedAutomaticallyCompatibility_Pattern", resourceCulture);
            }
        }
        
        internal static string AddElementLibrariesCommand_Description {
            get {
                return ResourceManager.GetString("AddElementLibrariesCommand_Description", resourceCulture);
            }
        }
        
        internal static string AddElementLibrariesCommand_Name {
            get {
                return ResourceManager.GetString("AddElementLibrariesCommand_Name", resourceCulture);
            }
        }
        
        internal static string AllRepositories_Name {
            get {
                return ResourceManager.GetString("AllRepositories_Name", resourceCulture);
            }
        }
        
        internal static string AmbigousMainLibrariesException {
            get {
                return ResourceManager.GetString("AmbigousMainLibrariesException", resourceCulture);
            }
        }
        
        internal static string ArchiveRepos_Description {
            get {
                return ResourceManager.GetString("ArchiveRepos_Description", resourceCulture);
            }
        }
        
        internal static string ArchiveRepos_Name {
            get {
                return ResourceManager.GetString("ArchiveRepos_Name", resourceCulture);
            }
        }
        
        internal static string ArchiveRepos_OverwritingExistingRepository {
            get {
                return ResourceManager.GetString("ArchiveRepos_OverwritingExistingRepository", resourceCulture);
            }
        }
        
        internal static string ArchiveRepos_OverwritingExistingRepositoryProfile {
            get {
                return ResourceManager.GetString("ArchiveRepos_OverwritingExistingRepositoryProfile", resourceCulture);
            }
        }
        
        internal static string ArchiveReposProfile_Description {
            get {
                return ResourceManager.GetString("ArchiveReposProfile_Description", resourceCulture);
            }
        }
        
        internal static string ArchiveReposProfile_Name {
            get {
                return ResourceManager.GetString("ArchiveReposProfile_Name", resourceCulture);
            }
        }
        
        internal static string AssignProfileForExistingProject {
            get {
                return ResourceManager.GetString("AssignProfileForExistingProject", resourceCulture);
            }
        }
        
        internal static string AttributeMissing_Warning {
            get {
                return ResourceManager.GetString("AttributeMissing_Warning", resourceCulture);
            }
        }
        
        internal static string AutomaticActiveProfileAssignFailed_Pattern {
            get {
                return ResourceManager.GetString("AutomaticActiveProfileAssignFailed_Pattern", resourceCulture);
            }
        }
        
        internal static string AutomaticallyFixedWrongArrayUpperBorder {
            get {
                return ResourceManager.GetString("AutomaticallyFixedWrongArrayUpperBorder", resourceCulture);
            }
        }
        
        internal static string AutomaticVisuUpdateFailedException {
            get {
                return ResourceManager.GetString("AutomaticVisuUpdateFailedException", resourceCulture);
            }
        }
        
        internal static string BootProjectNotLoadedException {
            get {
                return ResourceManager.GetString("BootProjectNotLoadedException", resourceCulture);
            }
        }
        
        internal static string CharNotAllowedInNameOrCompany {
            get {
                return ResourceManager.GetString("CharNotAllowedInNameOrCompany", resourceCulture);
            }
        }
        
        internal static string CheckElements_Description {
            get {
                return ResourceManager.GetString("CheckElements_Description", resourceCulture);
            }
        }
        
        internal static string CheckElements_Name {
            get {
                return ResourceManager.GetString("CheckElements_Name", resourceCulture);
            }
        }
        
        internal static string CheckElements_Tooltip {
            get {
                return ResourceManager.GetString("CheckElements_Tooltip", resourceCulture);
            }
        }
        
        internal static string CheckingLocalization_InputConfigurations {
            get {
                return ResourceManager.GetString("CheckingLocalization_InputConfigurations", resourceCulture);
            }
        }
        
        internal static string CheckingLocalization_VisuElements {
            get {
                return ResourceManager.GetString("CheckingLocalization_VisuElements", resourceCulture);
            }
        }
        
        internal static string CheckVisualElements_HotkeyFullOperable {
            get {
                return ResourceManager.GetString("CheckVisualElements_HotkeyFullOperable", resourceCulture);
            }
        }
        
        internal static string CheckVisualElements_HotkeyLimitAccess {
            get {
                return ResourceManager.GetString("CheckVisualElements_HotkeyLimitAccess", resourceCulture);
            }
        }
        
        internal static string CheckVisualElements_HotkeyOperable {
            get {
                return ResourceManager.GetString("CheckVisualElements_HotkeyOperable", resourceCulture);
            }
        }
        
        internal static string CheckVisualElements_HotkeyRightsDiff {
            get {
                return ResourceManager.GetString("CheckVisualElements_HotkeyRightsDiff", resourceCulture);
            }
        }
        
        internal static string CheckVisualElements_HotkeyUpdateGeneral {
            get {
                return ResourceManager.GetString("CheckVisualElements_HotkeyUpdateGeneral", resourceCulture);
            }
        }
        
        internal static string CheckVisualElements_HotkeyUpdateText {
            get {
                return ResourceManager.GetString("CheckVisualElements_HotkeyUpdateText", resourceCulture);
            }
        }
        
        internal static string CheckVisuElements_BarMessage {
            get {
                return ResourceManager.GetString("CheckVisuElements_BarMessage", resourceCulture);
            }
        }
        
        internal static string CheckVisuElements_Meter {
            get {
                return ResourceManager.GetString("CheckVisuElements_Meter", resourceCulture);
            }
        }
        
        internal static string ClosingOpenVisuEditors {
            get {
                return ResourceManager.GetString("ClosingOpenVisuEditors", resourceCulture);
            }
        }
        
        internal static string CollectingObjectsToUpdate {
            get {
                return ResourceManager.GetString("CollectingObjectsToUpdate", resourceCulture);
            }
        }
        
        internal static string Column_Active {
            get {
                return ResourceManager.GetString("Column_Active", resourceCulture);
            }
        }
        
        internal static string Column_Basetype {
            get {
                return ResourceManager.GetString("Column_Basetype", resourceCulture);
            }
        }
        
        internal static string Column_Library {
            get {
                return ResourceManager.GetString("Column_Library", resourceCulture);
            }
        }
        
        internal static string Column_Location {
            get {
                return ResourceManager.GetString("Column_Location", resourceCulture);
            }
        }
        
        internal static string Column_Name {
            get {
                return ResourceManager.GetString("Column_Name", resourceCulture);
            }
        }
        
        internal static string Column_Profiles {
            get {
                return ResourceManager.GetString("Column_Profiles", resourceCulture);
            }
        }
        
        internal static string Column_Repositories {
            get {
                return ResourceManager.GetString("Column_Repositories", resourceCulture);
            }
        }
        
        internal static string Column_Repository {
            get {
                return ResourceManager.GetString("Column_Repository", resourceCulture);
            }
        }
        
        internal static string Column_Signature {
            get {
                return ResourceManager.GetString("Column_Signature", resourceCulture);
            }
        }
        
        internal static string Column_Size {
            get {
                return ResourceManager.GetString("Column_Size", resourceCulture);
            }
        }
        
        internal static string Column_Vendor {
            get {
                return ResourceManager.GetString("Column_Vendor", resourceCulture);
            }
        }
        
        internal static string Column_Version {
            get {
                return ResourceManager.GetString("Column_Version", resourceCulture);
            }
        }
        
        internal static string CommandConsistencyCheck_Errors {
            get {
                return ResourceManager.GetString("CommandConsistencyCheck_Errors", resourceCulture);
            }
        }
        
        internal static string Company {
            get {
                return ResourceManager.GetString("Company", resourceCulture);
            }
        }
        
        internal static string Compatibility_Profile {
            get {
                return ResourceManager.GetString("Compatibility_Profile", resourceCulture);
            }
        }
        
        internal static string CompileContextLoading {
            get {
                return ResourceManager.GetString("CompileContextLoading", resourceCulture);
            }
        }
        
        internal static string CompileErrorException {
            get {
                return ResourceManager.GetString("CompileErrorException", resourceCulture);
            }
        }
        
        internal static string Consistency_FileMissing {
            get {
                return ResourceManager.GetString("Consistency_FileMissing", resourceCulture);
            }
        }
        
        internal static string Consistency_IncompatibleProfile {
            get {
                return ResourceManager.GetString("Consistency_IncompatibleProfile", resourceCulture);
            }
        }
        
        internal static string Consistency_IncompatibleVersion {
            get {
                return ResourceManager.GetString("Consistency_IncompatibleVersion", resourceCulture);
            }
        }
        
        internal static string Consistency_MultipleFiles {
            get {
                return ResourceManager.GetString("Consistency_MultipleFiles", resourceCulture);
            }
        }
        
        internal static string Consistency_NotNeededFile {
            get {
                return ResourceManager.GetString("Consistency_NotNeededFile", resourceCulture);
            }
        }
        
        internal static string Consistency_RootfolderNotExisting {
            get {
                return ResourceManager.GetString("Consistency_RootfolderNotExisting", resourceCulture);
            }
        }
        
        internal static string ConsistencyCheck_Proposal {
            get {
                return ResourceManager.GetString("ConsistencyCheck_Proposal", resourceCulture);
            }
        }
        
        internal static string Conversion_Error {
            get {
                return ResourceManager.GetString("Conversion_Error", resourceCulture);
            }
        }
        
        internal static string Conversion_Warning {
            get {
                return ResourceManager.GetString("Conversion_Warning", resourceCulture);
            }
        }
        
        internal static string ConversionWarning_NumericVariable {
            get {
                return ResourceManager.GetString("ConversionWarning_NumericVariable", resourceCulture);
            }
        }
        
        internal static string ConverterNotAvailable_Error {
            get {
                return ResourceManager.GetString("ConverterNotAvailable_Error", resourceCulture);
            }
        }
        
        internal static string ConvertRuntimeTraceToTraceDone_Text {
            get {
                return ResourceManager.GetString("ConvertRuntimeTraceToTraceDone_Text", resourceCulture);
            }
        }
        
        internal static string ConvertTraceToRuntimeTraceDone_Text {
            get {
                return ResourceManager.GetString("ConvertTraceToRuntimeTraceDone_Text", resourceCulture);
            }
        }
        
        internal static string CouldNotCreateTypenodeTree {
            get {
                return ResourceManager.GetString("CouldNotCreateTypenodeTree", resourceCulture);
            }
        }
        
        internal static string CreateDigestException {
            get {
                return ResourceManager.GetString("CreateDigestException", resourceCulture);
            }
        }
        
        internal static string CreatingSignatureFailedException {
            get {
                return ResourceManager.GetString("CreatingSignatureFailedException", resourceCulture);
            }
        }
        
        internal static string DirectoryReferenceNotFound {
            get {
                return ResourceManager.GetString("DirectoryReferenceNotFound", resourceCulture);
            }
        }
        
        internal static string DisplayName {
            get {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }
        
        internal static string DontAskAgain {
            get {
                return ResourceManager.GetString("DontAskAgain", resourceCulture);
            }
        }
        
        internal static string DrawingProjectDeviceNotInstalled_Error {
            get {
                return ResourceManager.GetString("DrawingProjectDeviceNotInstalled_Error", resourceCulture);
            }
        }
        
        internal static string DuplicateElement {
            get {
                return ResourceManager.GetString("DuplicateElement", resourceCulture);
            }
        }
        
        internal static string DuplicateTypeTableEntryException {
            get {
                return ResourceManager.GetString("DuplicateTypeTableEntryException", resourceCulture);
            }
        }
        
        internal static string DynamicArraysExceeded_Pattern {
            get {
                return ResourceManager.GetString("DynamicArraysExceeded_Pattern", resourceCulture);
            }
        }
        
        internal static string Elements_Unit {
            get {
                return ResourceManager.GetString("Elements_Unit", resourceCulture);
            }
        }
        
        internal static string EmptyElementPath {
            get {
                return ResourceManager.GetString("EmptyElementPath", resourceCulture);
            }
        }
        
        internal static string EmptySortFlag_Message {
            get {
                return ResourceManager.GetString("EmptySortFlag_Message", resourceCulture);
            }
        }
        
        internal static string EmptyValueNotAllowed {
            get {
                return ResourceManager.GetString("EmptyValueNotAllowed", resourceCulture);
            }
        }
        
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        internal static string Error_EventSinkNotSupported_Pattern {
            get {
                return ResourceManager.GetString("Error_EventSinkNotSupported_Pattern", resourceCulture);
            }
        }
        
        internal static string ExceptionDuringRepositoryInit {
            get {
                return ResourceManager.GetString("ExceptionDuringRepositoryInit", resourceCulture);
            }
        }
        
        internal static string ExportableOption_Name {
            get {
                return ResourceManager.GetString("ExportableOption_Name", resourceCulture);
            }
        }
        
        internal static string ExtensionAlreadyExisting {
            get {
                return ResourceManager.GetString("ExtensionAlreadyExisting", resourceCulture);
            }
        }
        
        internal static string ExtensionsArchiveReposProfile_Description {
            get {
                return ResourceManager.GetString("ExtensionsArchiveReposProfile_Description", resourceCulture);
            }
        }
        
        internal static string ExtensionsArchiveReposProfile_Name {
            get {
                return ResourceManager.GetString("ExtensionsArchiveReposProfile_Name", resourceCulture);
            }
        }
        
        internal static string FinishingOperation_Title {
            get {
                return ResourceManager.GetString("FinishingOperation_Title", resourceCulture);
            }
        }
        
        internal static string GWNotAvailable_EvtlOldClient {
            get {
                return ResourceManager.GetString("GWNotAvailable_EvtlOldClient", resourceCulture);
            }
        }
        
        internal static string Html5Control_Expired {
            get {
                return ResourceManager.GetString("Html5Control_Expired", resourceCulture);
            }
        }
        
        internal static string Html5Control_Invalid {
            get {
                return ResourceManager.GetString("Html5Control_Invalid", resourceCulture);
            }
        }
        
        internal static string Html5Control_NotTrusted {
            get {
                return ResourceManager.GetString("Html5Control_NotTrusted", resourceCulture);
            }
        }
        
        internal static string Html5Control_Signed {
            get {
                return ResourceManager.GetString("Html5Control_Signed", resourceCulture);
            }
        }
        
        internal static string Html5Control_TSAExpired {
            get {
                return ResourceManager.GetString("Html5Control_TSAExpired", resourceCulture);
            }
        }
        
        internal static string Html5Control_Unsigned {
            get {
                return ResourceManager.GetString("Html5Control_Unsigned", resourceCulture);
            }
        }
        
        internal static string Html5Control_VerificationError {
            get {
                return ResourceManager.GetString("Html5Control_VerificationError", resourceCulture);
            }
        }
        
        internal static string Html5Control_VerificationFailed {
            get {
                return ResourceManager.GetString("Html5Control_VerificationFailed", resourceCulture);
            }
        }
        
        internal static string Html5ControlEditorUnassignedCallMethod {
            get {
                return ResourceManager.GetString("Html5ControlEditorUnassignedCallMethod", resourceCulture);
            }
        }
        
        internal static string HTML5ControlsArchiveReposProfile_Description {
            get {
                return ResourceManager.GetString("HTML5ControlsArchiveReposProfile_Description", resourceCulture);
            }
        }
        
        internal static string HTML5ControlsArchiveReposProfile_Name {
            get {
                return ResourceManager.GetString("HTML5ControlsArchiveReposProfile_Name", resourceCulture);
            }
        }
        
        internal static string Html5Dlg_FinishInstall {
            get {
                return ResourceManager.GetString("Html5Dlg_FinishInstall", resourceCulture);
            }
        }
        
        internal static string Html5FileDlgFilter {
            get {
                return ResourceManager.GetString("Html5FileDlgFilter", resourceCulture);
            }
        }
        
        internal static string Html5FileOpen_Title {
            get {
                return ResourceManager.GetString("Html5FileOpen_Title", resourceCulture);
            }
        }
        
        internal static string Html5RelativePathInConfiguration {
            get {
                return ResourceManager.GetString("Html5RelativePathInConfiguration", resourceCulture);
            }
        }
        
        internal static string InputLibraryNotLoaded {
            get {
                return ResourceManager.GetString("InputLibraryNotLoaded", resourceCulture);
            }
        }
        
        internal static string InstallHtml5Error {
            get {
                return ResourceManager.GetString("InstallHtml5Error", resourceCulture);
            }
        }
        
        internal static string InstallingElements_Title {
            get {
                return ResourceManager.GetString("InstallingElements_Title", resourceCulture);
            }
        }
        
        internal static string Invalid {
            get {
                return ResourceManager.GetString("Invalid", resourceCulture);
            }
        }
        
        internal static string InvalidChildElementsListAttribute_Error {
            get {
                return ResourceManager.GetString("InvalidChildElementsListAttribute_Error", resourceCulture);
            }
        }
        
        internal static string InvalidHtml5ControlDefinition {
            get {
                return ResourceManager.GetString("InvalidHtml5ControlDefinition", resourceCulture);
            }
        }
        
        internal static string InvalidPluginVersionConstraintException {
            get {
                return ResourceManager.GetString("InvalidPluginVersionConstraintException", resourceCulture);
            }
        }
        
        internal static string InvalidRepositoryTarget {
            get {
                return ResourceManager.GetString("InvalidRepositoryTarget", resourceCulture);
            }
        }
        
        internal static string InvalidRuntimeDllInterfaceVersion_Pattern {
            get {
                return ResourceManager.GetString("InvalidRuntimeDllInterfaceVersion_Pattern", resourceCulture);
            }
        }
        
        internal static string InvalidTypeTableEntryException {
            get {
                return ResourceManager.GetString("InvalidTypeTableEntryException", resourceCulture);
            }
        }
        
        internal static string InvalidUpdateProviderGuid {
            get {
                return ResourceManager.GetString("InvalidUpdateProviderGuid", resourceCulture);
            }
        }
        
        internal static string InvalidVersion {
            get {
                return ResourceManager.GetString("InvalidVersion", resourceCulture);
            }
        }
        
        internal static string InvalidVisuElementUpdateAttibuteException {
            get {
                return ResourceManager.GetString("InvalidVisuElementUpdateAttibuteException", resourceCulture);
            }
        }
        
        internal static string InvalidVisuUpdateAttributeException {
            get {
                return ResourceManager.GetString("InvalidVisuUpdateAttributeException", resourceCulture);
            }
        }
        
        internal static string Legacy_Profile {
            get {
                return ResourceManager.GetString("Legacy_Profile", resourceCulture);
            }
        }
        
        internal static string LegacyProfileReadonlyException {
            get {
                return ResourceManager.GetString("LegacyProfileReadonlyException", resourceCulture);
            }
        }
        
        internal static string LibrariesNotCompatibleToProfile_Warning {
            get {
                return ResourceManager.GetString("LibrariesNotCompatibleToProfile_Warning", resourceCulture);
            }
        }
        
        internal static string LibrariesNotInstalledException {
            get {
                return ResourceManager.GetString("LibrariesNotInstalledException", resourceCulture);
            }
        }
        
        internal static string LibraryNotAvailable_Pattern {
            get {
                return ResourceManager.GetString("LibraryNotAvailable_Pattern", resourceCulture);
            }
        }
        
        internal static string LibraryNotFound_MisplacedMessages {
            get {
                return ResourceManager.GetString("LibraryNotFound_MisplacedMessages", resourceCulture);
            }
        }
        
        internal static string LibraryNotInstalledException {
            get {
                return ResourceManager.GetString("LibraryNotInstalledException", resourceCulture);
            }
        }
        
        internal static string LibraryPlaceholdersNotResolvedException {
            get {
                return ResourceManager.GetString("LibraryPlaceholdersNotResolvedException", resourceCulture);
            }
        }
        
        internal static string LibraryTextIdsNotUpToDate {
            get {
                return ResourceManager.GetString("LibraryTextIdsNotUpToDate", resourceCulture);
            }
        }
        
        internal static string LinkViewSignature {
            get {
                return ResourceManager.GetString("LinkViewSignature", resourceCulture);
            }
        }
        
        internal static string LinkViewSignatureExpired {
            get {
                return ResourceManager.GetString("LinkViewSignatureExpired", resourceCulture);
            }
        }
        
        internal static string LinkViewSignatureSelfSigned {
            get {
                return ResourceManager.GetString("LinkViewSignatureSelfSigned", resourceCulture);
            }
        }
        
        internal static string LoadingLibs_Title {
            get {
                return ResourceManager.GetString("LoadingLibs_Title", resourceCulture);
            }
        }
        
        internal static string LoadingLibs_Unit {
            get {
                return ResourceManager.GetString("LoadingLibs_Unit", resourceCulture);
            }
        }
        
        internal static string LocalizationCheck_Errors {
            get {
                return ResourceManager.GetString("LocalizationCheck_Errors", resourceCulture);
            }
        }
        
        internal static string LocalizationCheck_Success {
            get {
                return ResourceManager.GetString("LocalizationCheck_Success", resourceCulture);
            }
        }
        
        internal static string LocalizationCheck_Warning {
            get {
                return ResourceManager.GetString("LocalizationCheck_Warning", resourceCulture);
            }
        }

        internal static string LocalizationExportError_Message {
            get {
                return ResourceManager.GetString("LocalizationExportError_Message", resourceCulture);
            }
        }
        
        internal static string LocalizationExportError_MessageBox {
            get {
                return ResourceManager.GetString("LocalizationExportError_MessageBox", resourceCulture);
            }
        }
        
        internal static string LocalizationExportMessageCategory {
            get {
                return ResourceManager.GetString("LocalizationExportMessageCategory", resourceCulture);
            }
        }
        
        internal static string LocalizationExportOk_Message {
            get {
                return ResourceManager.GetString("LocalizationExportOk_Message", resourceCulture);
            }
        }
        
        internal static string LocalizationImportError_Message {
            get {
                return ResourceManager.GetString("LocalizationImportError_Message", resourceCulture);
            }
        }
        
        internal static string LocalizationImportLangAttrMissing_Error {
            get {
                return ResourceManager.GetString("LocalizationImportLangAttrMissing_Error", resourceCulture);
            }
        }
        
        internal static string LocalizationImportMessageCategory {
            get {
                return ResourceManager.GetString("LocalizationImportMessageCategory", resourceCulture);
            }
        }
        
        internal static string LocalizationImportNoFiles_Error {
            get {
                return ResourceManager.GetString("LocalizationImportNoFiles_Error", resourceCulture);
            }
        }
        
        internal static string LocalizationImportOk_Message {
            get {
                return ResourceManager.GetString("LocalizationImportOk_Message", resourceCulture);
            }
        }
        
        internal static string LocalizationImportTuidAttrMissing_Error {
            get {
                return ResourceManager.GetString("LocalizationImportTuidAttrMissing_Error", resourceCulture);
            }
        }
        
        internal static string LocalizationImportTuidAttrValueFormat_Error {
            get {
                return ResourceManager.GetString("LocalizationImportTuidAttrValueFormat_Error", resourceCulture);
            }
        }
        
        internal static string LocalizationImportTuidValueUnknown_Error {
            get {
                return ResourceManager.GetString("LocalizationImportTuidValueUnknown_Error", resourceCulture);
            }
        }
        
        internal static string MainLibraryNoPlaceholderReplacementsException {
            get {
                return ResourceManager.GetString("MainLibraryNoPlaceholderReplacementsException", resourceCulture);
            }
        }
        
        internal static string MainLibraryNotDeterminedException {
            get {
                return ResourceManager.GetString("MainLibraryNotDeterminedException", resourceCulture);
            }
        }
        
        internal static string MainLibraryNotInstalledException {
            get {
                return ResourceManager.GetString("MainLibraryNotInstalledException", resourceCulture);
            }
        }
        
        internal static string MainLibraryNotSetException {
            get {
                return ResourceManager.GetString("MainLibraryNotSetException", resourceCulture);
            }
        }
        
        internal static string MissingCrcIdAttribute_Error {
            get {
                return ResourceManager.GetString("MissingCrcIdAttribute_Error", resourceCulture);
            }
        }
        
        internal static string MissingElement {
            get {
                return ResourceManager.GetString("MissingElement", resourceCulture);
            }
        }
        
        internal static string ModifyRepositoryPrompt {
            get {
                return ResourceManager.GetString("ModifyRepositoryPrompt", resourceCulture);
            }
        }
        
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        internal static string NegativeValuesNotAllowed {
            get {
                return ResourceManager.GetString("NegativeValuesNotAllowed", resourceCulture);
            }
        }
        
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        internal static string NoActiveProfileException {
            get {
                return ResourceManager.GetString("NoActiveProfileException", resourceCulture);
            }
        }
        
        internal static string NoConverterContext3AttachedElementInstances_Error {
            get {
                return ResourceManager.GetString("NoConverterContext3AttachedElementInstances_Error", resourceCulture);
            }
        }
        
        internal static string NoDescriptionTextIdAttribute {
            get {
                return ResourceManager.GetString("NoDescriptionTextIdAttribute", resourceCulture);
            }
        }
        
        internal static string NoDisplayTextIdAttribute {
            get {
                return ResourceManager.GetString("NoDisplayTextIdAttribute", resourceCulture);
            }
        }
        
        internal static string NoLocalizationAttribute {
            get {
                return ResourceManager.GetString("NoLocalizationAttribute", resourceCulture);
            }
        }
        
        internal static string NonnumericSortFlag_Message {
            get {
                return ResourceManager.GetString("NonnumericSortFlag_Message", resourceCulture);
            }
        }
        
        internal static string NoPrimaryProjectException {
            get {
                return ResourceManager.GetString("NoPrimaryProjectException", resourceCulture);
            }
        }
        
        internal static string NoProfile {
            get {
                return ResourceManager.GetString("NoProfile", resourceCulture);
            }
        }
        
        internal static string NoProfileAvailableException {
            get {
                return ResourceManager.GetString("NoProfileAvailableException", resourceCulture);
            }
        }
        
        internal static string NotCorrectObjectImage {
            get {
                return ResourceManager.GetString("NotCorrectObjectImage", resourceCulture);
            }
        }
        
        internal static string NotExistingObjectImage {
            get {
                return ResourceManager.GetString("NotExistingObjectImage", resourceCulture);
            }
        }
        
        internal static string NotInstalled_Profile {
            get {
                return ResourceManager.GetString("NotInstalled_Profile", resourceCulture);
            }
        }
        
        internal static string NoValidVisualElement {
            get {
                return ResourceManager.GetString("NoValidVisualElement", resourceCulture);
            }
        }
        
        internal static string NoVisualElements_Error {
            get {
                return ResourceManager.GetString("NoVisualElements_Error", resourceCulture);
            }
        }
        
        internal static string NoVisuElementToolkit_Error {
            get {
                return ResourceManager.GetString("NoVisuElementToolkit_Error", resourceCulture);
            }
        }
        
        internal static string Package_OverwritingExistingRepositoryExtension {
            get {
                return ResourceManager.GetString("Package_OverwritingExistingRepositoryExtension", resourceCulture);
            }
        }
        
        internal static string Package_OverwritingExistingRepositoryHTML5Control {
            get {
                return ResourceManager.GetString("Package_OverwritingExistingRepositoryHTML5Control", resourceCulture);
            }
        }
        
        internal static string ParamNotSupported {
            get {
                return ResourceManager.GetString("ParamNotSupported", resourceCulture);
            }
        }
        
        internal static string PositionInfo {
            get {
                return ResourceManager.GetString("PositionInfo", resourceCulture);
            }
        }
        
        internal static string ProblemDuringPutLanguageModel {
            get {
                return ResourceManager.GetString("ProblemDuringPutLanguageModel", resourceCulture);
            }
        }
        
        internal static string ProfileAlreadyExisting {
            get {
                return ResourceManager.GetString("ProfileAlreadyExisting", resourceCulture);
            }
        }
        
        internal static string ProfileNameNotUniqueException {
            get {
                return ResourceManager.GetString("ProfileNameNotUniqueException", resourceCulture);
            }
        }
        
        internal static string ProfileNotFoundException {
            get {
                return ResourceManager.GetString("ProfileNotFoundException", resourceCulture);
            }
        }
        
        internal static string ProfileNotLoadedException {
            get {
                return ResourceManager.GetString("ProfileNotLoadedException", resourceCulture);
            }
        }
        
        internal static string ProfileNotValidDueToVersionConstraints {
            get {
                return ResourceManager.GetString("ProfileNotValidDueToVersionConstraints", resourceCulture);
            }
        }
        
        internal static string ProfileOnlyWithNewerLibrariesException {
            get {
                return ResourceManager.GetString("ProfileOnlyWithNewerLibrariesException", resourceCulture);
            }
        }
        
        internal static string ProfileProperties_Description {
            get {
                return ResourceManager.GetString("ProfileProperties_Description", resourceCulture);
            }
        }
        
        internal static string ProfileProperties_Name {
            get {
                return ResourceManager.GetString("ProfileProperties_Name", resourceCulture);
            }
        }
        
        internal static string PromptChangeVisuProfile {
            get {
                return ResourceManager.GetString("PromptChangeVisuProfile", resourceCulture);
            }
        }
        
        internal static string PromptChangeVisuProfileExtension {
            get {
                return ResourceManager.GetString("PromptChangeVisuProfileExtension", resourceCulture);
            }
        }
        
        internal static string PromptDeleteExtension_Pattern {
            get {
                return ResourceManager.GetString("PromptDeleteExtension_Pattern", resourceCulture);
            }
        }
        
        internal static string PromptDeleteProfile_Pattern {
            get {
                return ResourceManager.GetString("PromptDeleteProfile_Pattern", resourceCulture);
            }
        }
        
        internal static string PromptOverwrite {
            get {
                return ResourceManager.GetString("PromptOverwrite", resourceCulture);
            }
        }
        
        internal static string PromptOverwriteProfile_Pattern {
            get {
                return ResourceManager.GetString("PromptOverwriteProfile_Pattern", resourceCulture);
            }
        }
        
        internal static string ReadingLibs_Title {
            get {
                return ResourceManager.GetString("ReadingLibs_Title", resourceCulture);
            }
        }
        
        internal static string RemoveRepositoryPrompt {
            get {
                return ResourceManager.GetString("RemoveRepositoryPrompt", resourceCulture);
            }
        }
        
        internal static string RepositoryCommand_Description {
            get {
                return ResourceManager.GetString("RepositoryCommand_Description", resourceCulture);
            }
        }
        
        internal static string RepositoryCommand_Name {
            get {
                return ResourceManager.GetString("RepositoryCommand_Name", resourceCulture);
            }
        }
        
        internal static string RepositoryPathTooLong {
            get {
                return ResourceManager.GetString("RepositoryPathTooLong", resourceCulture);
            }
        }
        
        internal static string RequiredIdentifierConflict_Error {
            get {
                return ResourceManager.GetString("RequiredIdentifierConflict_Error", resourceCulture);
            }
        }
        
        internal static string RequiredIdentifierConflict1_Error {
            get {
                return ResourceManager.GetString("RequiredIdentifierConflict1_Error", resourceCulture);
            }
        }
        
        internal static string ResolutionInfoActiveVisuProfile {
            get {
                return ResourceManager.GetString("ResolutionInfoActiveVisuProfile", resourceCulture);
            }
        }
        
        internal static string ResolutionInfoVisuProfileDefault {
            get {
                return ResourceManager.GetString("ResolutionInfoVisuProfileDefault", resourceCulture);
            }
        }
        
        internal static string ResolutionInfoVisuProfileInstallation {
            get {
                return ResourceManager.GetString("ResolutionInfoVisuProfileInstallation", resourceCulture);
            }
        }
        
        internal static string ResolutionInfoVisuProfileUnknown {
            get {
                return ResourceManager.GetString("ResolutionInfoVisuProfileUnknown", resourceCulture);
            }
        }
        
        internal static string RuntimeConnectionTimeOutException {
            get {
                return ResourceManager.GetString("RuntimeConnectionTimeOutException", resourceCulture);
            }
        }
        
        internal static string RuntimeDllNotAvailableException {
            get {
                return ResourceManager.GetString("RuntimeDllNotAvailableException", resourceCulture);
            }
        }
        
        internal static string SelectedProfileNotAvailable {
            get {
                return ResourceManager.GetString("SelectedProfileNotAvailable", resourceCulture);
            }
        }
        
        internal static string SelectProfileForInsertVisuLibraries {
            get {
                return ResourceManager.GetString("SelectProfileForInsertVisuLibraries", resourceCulture);
            }
        }
        
        internal static string SignatureAmbigous {
            get {
                return ResourceManager.GetString("SignatureAmbigous", resourceCulture);
            }
        }
        
        internal static string SignatureNotFound {
            get {
                return ResourceManager.GetString("SignatureNotFound", resourceCulture);
            }
        }
        
        internal static string Textlist {
            get {
                return ResourceManager.GetString("Textlist", resourceCulture);
            }
        }
        
        internal static string TextSearchFailed {
            get {
                return ResourceManager.GetString("TextSearchFailed", resourceCulture);
            }
        }
        
        internal static string TooComplexNamespace_Error {
            get {
                return ResourceManager.GetString("TooComplexNamespace_Error", resourceCulture);
            }
        }
        
        internal static string TooFewParameters {
            get {
                return ResourceManager.GetString("TooFewParameters", resourceCulture);
            }
        }
        
        internal static string Toolbox_Category {
            get {
                return ResourceManager.GetString("Toolbox_Category", resourceCulture);
            }
        }
        
        internal static string TooLowRuntimeDllMinorVersion_Pattern {
            get {
                return ResourceManager.GetString("TooLowRuntimeDllMinorVersion_Pattern", resourceCulture);
            }
        }
        
        internal static string UninstallingElements_Title {
            get {
                return ResourceManager.GetString("UninstallingElements_Title", resourceCulture);
            }
        }
        
        internal static string UnknownAttribute {
            get {
                return ResourceManager.GetString("UnknownAttribute", resourceCulture);
            }
        }
        
        internal static string UnknownElement {
            get {
                return ResourceManager.GetString("UnknownElement", resourceCulture);
            }
        }
        
        internal static string UnknownProviderType_Pattern {
            get {
                return ResourceManager.GetString("UnknownProviderType_Pattern", resourceCulture);
            }
        }
        
        internal static string UnknownRepositoryFormatVersion {
            get {
                return ResourceManager.GetString("UnknownRepositoryFormatVersion", resourceCulture);
            }
        }
        
        internal static string Upating_Repository {
            get {
                return ResourceManager.GetString("Upating_Repository", resourceCulture);
            }
        }
        
        internal static string UpdateAnythingNecessaryException {
            get {
                return ResourceManager.GetString("UpdateAnythingNecessaryException", resourceCulture);
            }
        }
        
        internal static string UpdateProviderTypeNotFound_Pattern {
            get {
                return ResourceManager.GetString("UpdateProviderTypeNotFound_Pattern", resourceCulture);
            }
        }
        
        internal static string UpdaterInstanceNotCreated_Pattern {
            get {
                return ResourceManager.GetString("UpdaterInstanceNotCreated_Pattern", resourceCulture);
            }
        }
        
        internal static string UpdatingLanguageModel {
            get {
                return ResourceManager.GetString("UpdatingLanguageModel", resourceCulture);
            }
        }
        
        internal static string UpdatingLibraryManagers {
            get {
                return ResourceManager.GetString("UpdatingLibraryManagers", resourceCulture);
            }
        }
        
        internal static string UpdatingVisualizations {
            get {
                return ResourceManager.GetString("UpdatingVisualizations", resourceCulture);
            }
        }

        internal static string UsedExtensionNotFound {
            get {
                return ResourceManager.GetString("UsedExtensionNotFound", resourceCulture);
            }
        }
        
        internal static string UserLogAlreadyExistingInRepository {
            get {
                return ResourceManager.GetString("UserLogAlreadyExistingInRepository", resourceCulture);
            }
        }
        
        internal static string UserLogSuccessfullyInstalledInRepository {
            get {
                return ResourceManager.GetString("UserLogSuccessfullyInstalledInRepository", resourceCulture);
            }
        }
        
        internal static string UserLogSuccessfullyOverwrittenInRepository {
            get {
                return ResourceManager.GetString("UserLogSuccessfullyOverwrittenInRepository", resourceCulture);
            }
        }
        
        internal static string ValueNotAllowed {
            get {
                return ResourceManager.GetString("ValueNotAllowed", resourceCulture);
            }
        }
        
        internal static string VersionExceedingLibversion {
            get {
                return ResourceManager.GetString("VersionExceedingLibversion", resourceCulture);
            }
        }
        
        internal static string VersionSelection_ControlDescription {
            get {
                return ResourceManager.GetString("VersionSelection_ControlDescription", resourceCulture);
            }
        }
        
        internal static string VersionSelection_DoNotUpdate {
            get {
                return ResourceManager.GetString("VersionSelection_DoNotUpdate", resourceCulture);
            }
        }
        
        internal static string VersionSelection_Missing {
            get {
                return ResourceManager.GetString("VersionSelection_Missing", resourceCulture);
            }
        }
        
        internal static string VersionSelection_Ok {
            get {
                return ResourceManager.GetString("VersionSelection_Ok", resourceCulture);
            }
        }
        
        internal static string VersionSelection_Outdated {
            get {
                return ResourceManager.GetString("VersionSelection_Outdated", resourceCulture);
            }
        }
        
        internal static string VersionSelection_ProviderName {
            get {
                return ResourceManager.GetString("VersionSelection_ProviderName", resourceCulture);
            }
        }
        
        internal static string VersionSelection_UpdateToVersion {
            get {
                return ResourceManager.GetString("VersionSelection_UpdateToVersion", resourceCulture);
            }
        }
        
        internal static string VisualElementCannotDeleteSystemRepositoryException {
            get {
                return ResourceManager.GetString("VisualElementCannotDeleteSystemRepositoryException", resourceCulture);
            }
        }
        
        internal static string VisualElementInterfaceNotAvailable_Error {
            get {
                return ResourceManager.GetString("VisualElementInterfaceNotAvailable_Error", resourceCulture);
            }
        }
        
        internal static string VisualElementNoEditInternalRepository {
            get {
                return ResourceManager.GetString("VisualElementNoEditInternalRepository", resourceCulture);
            }
        }
        
        internal static string VisualElementNotInstalledException {
            get {
                return ResourceManager.GetString("VisualElementNotInstalledException", resourceCulture);
            }
        }
        
        internal static string VisualElementRepositoryElementNotFoundException {
            get {
                return ResourceManager.GetString("VisualElementRepositoryElementNotFoundException", resourceCulture);
            }
        }
        
        internal static string VisualElementRepositoryInvalidLocationException {
            get {
                return ResourceManager.GetString("VisualElementRepositoryInvalidLocationException", resourceCulture);
            }
        }
        
        internal static string VisualElementRepositoryInvalidNameException {
            get {
                return ResourceManager.GetString("VisualElementRepositoryInvalidNameException", resourceCulture);
            }
        }
        
        internal static string VisualElementRepositoryMessageCategory {
            get {
                return ResourceManager.GetString("VisualElementRepositoryMessageCategory", resourceCulture);
            }
        }
        
        internal static string VisualElementRepositoryNameCollisionException {
            get {
                return ResourceManager.GetString("VisualElementRepositoryNameCollisionException", resourceCulture);
            }
        }
        
        internal static string VisualElementRepositoryNoTwoSameElementTypesException {
            get {
                return ResourceManager.GetString("VisualElementRepositoryNoTwoSameElementTypesException", resourceCulture);
            }
        }
        
        internal static string VisualElementRepositoryNoVisuElementException {
            get {
                return ResourceManager.GetString("VisualElementRepositoryNoVisuElementException", resourceCulture);
            }
        }
        
        internal static string VisualElementRepositoryReadingException {
            get {
                return ResourceManager.GetString("VisualElementRepositoryReadingException", resourceCulture);
            }
        }
        
        internal static string VisualElementToolkitNotAvailable_Error {
            get {
                return ResourceManager.GetString("VisualElementToolkitNotAvailable_Error", resourceCulture);
            }
        }
        
        internal static string VisualizationExtensionItem {
            get {
                return ResourceManager.GetString("VisualizationExtensionItem", resourceCulture);
            }
        }
        
        internal static string VisualizationHtml5ControlItem {
            get {
                return ResourceManager.GetString("VisualizationHtml5ControlItem", resourceCulture);
            }
        }
        
        internal static string VisualizationProfileItem {
            get {
                return ResourceManager.GetString("VisualizationProfileItem", resourceCulture);
            }
        }
        
        internal static string Visualizations_Unit {
            get {
                return ResourceManager.GetString("Visualizations_Unit", resourceCulture);
            }
        }
        
        internal static string CertByNameNotFound {
            get {
                return ResourceManager.GetString("CertByNameNotFound", resourceCulture);
            }
        }
        
        internal static string CertNoSigningSupport {
            get {
                return ResourceManager.GetString("CertNoSigningSupport", resourceCulture);
            }
        }
        
        internal static string CertNotFound {
            get {
                return ResourceManager.GetString("CertNotFound", resourceCulture);
            }
        }
        
        internal static string VisuElemSigning_InvalidCert {
            get {
                return ResourceManager.GetString("VisuElemSigning_InvalidCert", resourceCulture);
            }
        }
        
        internal static string VisuElemSigning_InvalidElement {
            get {
                return ResourceManager.GetString("VisuElemSigning_InvalidElement", resourceCulture);
            }
        }
        
        internal static string VisuElemSigning_InvalidThumbprint {
            get {
                return ResourceManager.GetString("VisuElemSigning_InvalidThumbprint", resourceCulture);
            }
        }
        
        internal static string VisuOfflineDllNotFoundException {
            get {
                return ResourceManager.GetString("VisuOfflineDllNotFoundException", resourceCulture);
            }
        }
        
        internal static string VisuProfileNotUpToDate_Question {
            get {
                return ResourceManager.GetString("VisuProfileNotUpToDate_Question", resourceCulture);
            }
        }
        
        internal static string VisuRuntimeStartupException {
            get {
                return ResourceManager.GetString("VisuRuntimeStartupException", resourceCulture);
            }
        }
    }
}
