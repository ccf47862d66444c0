namespace AlleTro.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AlleTro.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static System.Drawing.Bitmap Add {
            get {
                object obj = ResourceManager.GetObject("Add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string AddExtraFunctionsDescription {
            get {
                return ResourceManager.GetString("AddExtraFunctionsDescription", resourceCulture);
            }
        }
        
        internal static string AddExtraFunctionsName {
            get {
                return ResourceManager.GetString("AddExtraFunctionsName", resourceCulture);
            }
        }
        
        internal static string AddXXX {
            get {
                return ResourceManager.GetString("AddXXX", resourceCulture);
            }
        }
        
        internal static string AlarmList {
            get {
                return ResourceManager.GetString("AlarmList", resourceCulture);
            }
        }
        
        internal static string CFCComment {
            get {
                return ResourceManager.GetString("CFCComment", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Checked {
            get {
                object obj = ResourceManager.GetObject("Checked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ColumnAddress {
            get {
                return ResourceManager.GetString("ColumnAddress", resourceCulture);
            }
        }
        
        internal static string ColumnName {
            get {
                return ResourceManager.GetString("ColumnName", resourceCulture);
            }
        }
        
        internal static string ColumnType {
            get {
                return ResourceManager.GetString("ColumnType", resourceCulture);
            }
        }
        
        internal static string CommandNotEnabled {
            get {
                return ResourceManager.GetString("CommandNotEnabled", resourceCulture);
            }
        }
        
        internal static string CopyMachineModuleDescription {
            get {
                return ResourceManager.GetString("CopyMachineModuleDescription", resourceCulture);
            }
        }
        
        internal static string CopyMachineModuleName {
            get {
                return ResourceManager.GetString("CopyMachineModuleName", resourceCulture);
            }
        }
        
        internal static string CopyModuleDescription {
            get {
                return ResourceManager.GetString("CopyModuleDescription", resourceCulture);
            }
        }
        
        internal static string CopyModuleName {
            get {
                return ResourceManager.GetString("CopyModuleName", resourceCulture);
            }
        }
        
        internal static string CreateMMInstanceDescription {
            get {
                return ResourceManager.GetString("CreateMMInstanceDescription", resourceCulture);
            }
        }
        
        internal static string CreateMMInstanceName {
            get {
                return ResourceManager.GetString("CreateMMInstanceName", resourceCulture);
            }
        }
        
        internal static string CreatePackMLUserMode {
            get {
                return ResourceManager.GetString("CreatePackMLUserMode", resourceCulture);
            }
        }
        
        internal static string CreateTaskCallDescription {
            get {
                return ResourceManager.GetString("CreateTaskCallDescription", resourceCulture);
            }
        }
        
        internal static string CreateTaskCallName {
            get {
                return ResourceManager.GetString("CreateTaskCallName", resourceCulture);
            }
        }
        
        internal static string DeleteMachineModuleDescription {
            get {
                return ResourceManager.GetString("DeleteMachineModuleDescription", resourceCulture);
            }
        }
        
        internal static string DeleteMachineModuleName {
            get {
                return ResourceManager.GetString("DeleteMachineModuleName", resourceCulture);
            }
        }
        
        internal static string DeleteRefAlso {
            get {
                return ResourceManager.GetString("DeleteRefAlso", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap DelItemSmall {
            get {
                object obj = ResourceManager.GetObject("DelItemSmall", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon DelItemSmall1 {
            get {
                object obj = ResourceManager.GetObject("DelItemSmall1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string DescriptionEditErrorList {
            get {
                return ResourceManager.GetString("DescriptionEditErrorList", resourceCulture);
            }
        }
        
        internal static string EditAlarmListName {
            get {
                return ResourceManager.GetString("EditAlarmListName", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon EditCopy {
            get {
                object obj = ResourceManager.GetObject("EditCopy", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string EditErrorListName {
            get {
                return ResourceManager.GetString("EditErrorListName", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon EditPaste {
            get {
                object obj = ResourceManager.GetObject("EditPaste", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string Err_Invalid_POU_Type {
            get {
                return ResourceManager.GetString("Err_Invalid_POU_Type", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon Error {
            get {
                object obj = ResourceManager.GetObject("Error", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string Error_Add_MMT {
            get {
                return ResourceManager.GetString("Error_Add_MMT", resourceCulture);
            }
        }
        
        internal static string Error_CouldNotMoveTaskEntry {
            get {
                return ResourceManager.GetString("Error_CouldNotMoveTaskEntry", resourceCulture);
            }
        }
        
        internal static string Error_ElementNotFound {
            get {
                return ResourceManager.GetString("Error_ElementNotFound", resourceCulture);
            }
        }
        
        internal static string Error_End_PRG_Name {
            get {
                return ResourceManager.GetString("Error_End_PRG_Name", resourceCulture);
            }
        }
        
        internal static string Error_Insert_MM {
            get {
                return ResourceManager.GetString("Error_Insert_MM", resourceCulture);
            }
        }
        
        internal static string Error_Insert_Object {
            get {
                return ResourceManager.GetString("Error_Insert_Object", resourceCulture);
            }
        }
        
        internal static string Error_InvalidBaseName {
            get {
                return ResourceManager.GetString("Error_InvalidBaseName", resourceCulture);
            }
        }
        
        internal static string Error_InvalidExportPath {
            get {
                return ResourceManager.GetString("Error_InvalidExportPath", resourceCulture);
            }
        }
        
        internal static string Error_MachineModulTemplateNotFound {
            get {
                return ResourceManager.GetString("Error_MachineModulTemplateNotFound", resourceCulture);
            }
        }
        
        internal static string Error_MM_Not_Found {
            get {
                return ResourceManager.GetString("Error_MM_Not_Found", resourceCulture);
            }
        }
        
        internal static string Error_MoreThanOne_MFB {
            get {
                return ResourceManager.GetString("Error_MoreThanOne_MFB", resourceCulture);
            }
        }
        
        internal static string Error_Name_Already_Exists {
            get {
                return ResourceManager.GetString("Error_Name_Already_Exists", resourceCulture);
            }
        }
        
        internal static string Error_No_Node_Selected {
            get {
                return ResourceManager.GetString("Error_No_Node_Selected", resourceCulture);
            }
        }
        
        internal static string Error_NoPOUNodeSelected {
            get {
                return ResourceManager.GetString("Error_NoPOUNodeSelected", resourceCulture);
            }
        }
        
        internal static string Error_Not_Valid_IEC {
            get {
                return ResourceManager.GetString("Error_Not_Valid_IEC", resourceCulture);
            }
        }
        
        internal static string Error_Start_PRG_Name {
            get {
                return ResourceManager.GetString("Error_Start_PRG_Name", resourceCulture);
            }
        }
        
        internal static string Error_StructuredView_Not_Found {
            get {
                return ResourceManager.GetString("Error_StructuredView_Not_Found", resourceCulture);
            }
        }
        
        internal static string Error_UpdateMFB {
            get {
                return ResourceManager.GetString("Error_UpdateMFB", resourceCulture);
            }
        }
        
        internal static string ErrorIdentifierException {
            get {
                return ResourceManager.GetString("ErrorIdentifierException", resourceCulture);
            }
        }
        
        internal static string ErrorIdentifierHasToStartWithMM {
            get {
                return ResourceManager.GetString("ErrorIdentifierHasToStartWithMM", resourceCulture);
            }
        }
        
        internal static string ErrorInitCreateTaskDialogue {
            get {
                return ResourceManager.GetString("ErrorInitCreateTaskDialogue", resourceCulture);
            }
        }
        
        internal static string ErrorList {
            get {
                return ResourceManager.GetString("ErrorList", resourceCulture);
            }
        }
        
        internal static string ErrorListDescriptionLable {
            get {
                return ResourceManager.GetString("ErrorListDescriptionLable", resourceCulture);
            }
        }
        
        internal static string ErrorsDuringExport {
            get {
                return ResourceManager.GetString("ErrorsDuringExport", resourceCulture);
            }
        }
        
        internal static string ErrorsDuringImport {
            get {
                return ResourceManager.GetString("ErrorsDuringImport", resourceCulture);
            }
        }
        
        internal static string ErrorTaskList {
            get {
                return ResourceManager.GetString("ErrorTaskList", resourceCulture);
            }
        }
        
        internal static string ExceptionVisuIndexOutOfRange {
            get {
                return ResourceManager.GetString("ExceptionVisuIndexOutOfRange", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon Export {
            get {
                object obj = ResourceManager.GetObject("Export", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string ExportErrorMessage {
            get {
                return ResourceManager.GetString("ExportErrorMessage", resourceCulture);
            }
        }
        
        internal static string ExportErrorMessage2 {
            get {
                return ResourceManager.GetString("ExportErrorMessage2", resourceCulture);
            }
        }
        
        internal static string ExportErrorTextDescription {
            get {
                return ResourceManager.GetString("ExportErrorTextDescription", resourceCulture);
            }
        }
        
        internal static string ExportErrorTextName {
            get {
                return ResourceManager.GetString("ExportErrorTextName", resourceCulture);
            }
        }
        
        internal static string ExportExtensionMessage {
            get {
                return ResourceManager.GetString("ExportExtensionMessage", resourceCulture);
            }
        }
        
        internal static string ExportFileAlreadyExisting {
            get {
                return ResourceManager.GetString("ExportFileAlreadyExisting", resourceCulture);
            }
        }
        
        internal static string ExportFilter {
            get {
                return ResourceManager.GetString("ExportFilter", resourceCulture);
            }
        }
        
        internal static string ExportImportMessageCategory {
            get {
                return ResourceManager.GetString("ExportImportMessageCategory", resourceCulture);
            }
        }
        
        internal static string ExportMessageCategory {
            get {
                return ResourceManager.GetString("ExportMessageCategory", resourceCulture);
            }
        }
        
        internal static string ExportMMCommandDesc {
            get {
                return ResourceManager.GetString("ExportMMCommandDesc", resourceCulture);
            }
        }
        
        internal static string ExportProgressMessage {
            get {
                return ResourceManager.GetString("ExportProgressMessage", resourceCulture);
            }
        }
        
        internal static string ExportTitle {
            get {
                return ResourceManager.GetString("ExportTitle", resourceCulture);
            }
        }
        
        internal static string ExportXmlFilter {
            get {
                return ResourceManager.GetString("ExportXmlFilter", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon FileNew {
            get {
                object obj = ResourceManager.GetObject("FileNew", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon FileSave {
            get {
                object obj = ResourceManager.GetObject("FileSave", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon FolderLarge {
            get {
                object obj = ResourceManager.GetObject("FolderLarge", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon FolderSmall {
            get {
                object obj = ResourceManager.GetObject("FolderSmall", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Import {
            get {
                object obj = ResourceManager.GetObject("Import", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string ImportErrorMessage {
            get {
                return ResourceManager.GetString("ImportErrorMessage", resourceCulture);
            }
        }
        
        internal static string ImportErrorMessageNoFile {
            get {
                return ResourceManager.GetString("ImportErrorMessageNoFile", resourceCulture);
            }
        }
        
        internal static string ImportErrorTextDescription {
            get {
                return ResourceManager.GetString("ImportErrorTextDescription", resourceCulture);
            }
        }
        
        internal static string ImportErrorTextName {
            get {
                return ResourceManager.GetString("ImportErrorTextName", resourceCulture);
            }
        }
        
        internal static string ImportImportingTask {
            get {
                return ResourceManager.GetString("ImportImportingTask", resourceCulture);
            }
        }
        
        internal static string ImportingObjects_Task {
            get {
                return ResourceManager.GetString("ImportingObjects_Task", resourceCulture);
            }
        }
        
        internal static string ImportingObjects_Unit {
            get {
                return ResourceManager.GetString("ImportingObjects_Unit", resourceCulture);
            }
        }
        
        internal static string ImportMessageCategory {
            get {
                return ResourceManager.GetString("ImportMessageCategory", resourceCulture);
            }
        }
        
        internal static string ImportMMCommandName {
            get {
                return ResourceManager.GetString("ImportMMCommandName", resourceCulture);
            }
        }
        
        internal static string ImportProgressMessage {
            get {
                return ResourceManager.GetString("ImportProgressMessage", resourceCulture);
            }
        }
        
        internal static string ImportProgressMessageNoFile {
            get {
                return ResourceManager.GetString("ImportProgressMessageNoFile", resourceCulture);
            }
        }
        
        internal static string ImportReadingImportFilesTask {
            get {
                return ResourceManager.GetString("ImportReadingImportFilesTask", resourceCulture);
            }
        }
        
        internal static string ImportReadingImportFilesUnit {
            get {
                return ResourceManager.GetString("ImportReadingImportFilesUnit", resourceCulture);
            }
        }
        
        internal static string ImportSkipMessage {
            get {
                return ResourceManager.GetString("ImportSkipMessage", resourceCulture);
            }
        }
        
        internal static string InsertCopiedMachineModuleDescription {
            get {
                return ResourceManager.GetString("InsertCopiedMachineModuleDescription", resourceCulture);
            }
        }
        
        internal static string InsertEmptyModuleName {
            get {
                return ResourceManager.GetString("InsertEmptyModuleName", resourceCulture);
            }
        }
        
        internal static string InsertMachineModuleDescription {
            get {
                return ResourceManager.GetString("InsertMachineModuleDescription", resourceCulture);
            }
        }
        
        internal static string InsertMachineModuleInstanceDescription {
            get {
                return ResourceManager.GetString("InsertMachineModuleInstanceDescription", resourceCulture);
            }
        }
        
        internal static string InsertMachineModuleInstanceName {
            get {
                return ResourceManager.GetString("InsertMachineModuleInstanceName", resourceCulture);
            }
        }
        
        internal static string InsertMachineModuleName {
            get {
                return ResourceManager.GetString("InsertMachineModuleName", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap LanrovelIcon32x32 {
            get {
                object obj = ResourceManager.GetObject("LanrovelIcon32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string LoadMachineModuleDescription {
            get {
                return ResourceManager.GetString("LoadMachineModuleDescription", resourceCulture);
            }
        }
        
        internal static string LoadMachineModuleName {
            get {
                return ResourceManager.GetString("LoadMachineModuleName", resourceCulture);
            }
        }
        
        internal static string MachineModuleTemplateObjectDescripton {
            get {
                return ResourceManager.GetString("MachineModuleTemplateObjectDescripton", resourceCulture);
            }
        }
        
        internal static string MachineModuleTemplateObjectName {
            get {
                return ResourceManager.GetString("MachineModuleTemplateObjectName", resourceCulture);
            }
        }
        
        internal static string MaximumNumberOfErrorEntriesReache {
            get {
                return ResourceManager.GetString("MaximumNumberOfErrorEntriesReache", resourceCulture);
            }
        }
        
        internal static string MultipleSelection {
            get {
                return ResourceManager.GetString("MultipleSelection", resourceCulture);
            }
        }
        
        internal static string MultiTaskCalls {
            get {
                return ResourceManager.GetString("MultiTaskCalls", resourceCulture);
            }
        }
        
        internal static string NetworkComment {
            get {
                return ResourceManager.GetString("NetworkComment", resourceCulture);
            }
        }
        
        internal static string NoErrorsDuringExport {
            get {
                return ResourceManager.GetString("NoErrorsDuringExport", resourceCulture);
            }
        }
        
        internal static string NoErrorsDuringImport {
            get {
                return ResourceManager.GetString("NoErrorsDuringImport", resourceCulture);
            }
        }
        
        internal static string NoErrorsDuringImportButSomeObjectsWereSkipped {
            get {
                return ResourceManager.GetString("NoErrorsDuringImportButSomeObjectsWereSkipped", resourceCulture);
            }
        }
        
        internal static string NoImportableObjects {
            get {
                return ResourceManager.GetString("NoImportableObjects", resourceCulture);
            }
        }
        
        internal static string NoScriptingCommand {
            get {
                return ResourceManager.GetString("NoScriptingCommand", resourceCulture);
            }
        }
        
        internal static string NoSuitableClipboardEntry {
            get {
                return ResourceManager.GetString("NoSuitableClipboardEntry", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon NWLSmall {
            get {
                object obj = ResourceManager.GetObject("NWLSmall", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string ObjectInvalidOrNotAcceptedByParent {
            get {
                return ResourceManager.GetString("ObjectInvalidOrNotAcceptedByParent", resourceCulture);
            }
        }
        
        internal static string OperationCanceldByUser {
            get {
                return ResourceManager.GetString("OperationCanceldByUser", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon POUSmall {
            get {
                object obj = ResourceManager.GetObject("POUSmall", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string PromptDoYouWantToOverwrite {
            get {
                return ResourceManager.GetString("PromptDoYouWantToOverwrite", resourceCulture);
            }
        }
        
        internal static string PromptImportConflict {
            get {
                return ResourceManager.GetString("PromptImportConflict", resourceCulture);
            }
        }
        
        internal static string ReadInputs {
            get {
                return ResourceManager.GetString("ReadInputs", resourceCulture);
            }
        }
        
        internal static string RefactoringCategoryDescription {
            get {
                return ResourceManager.GetString("RefactoringCategoryDescription", resourceCulture);
            }
        }
        
        internal static string RefactoringCategoryText {
            get {
                return ResourceManager.GetString("RefactoringCategoryText", resourceCulture);
            }
        }
        
        internal static string RenameMMDescription {
            get {
                return ResourceManager.GetString("RenameMMDescription", resourceCulture);
            }
        }
        
        internal static string RenameMMName {
            get {
                return ResourceManager.GetString("RenameMMName", resourceCulture);
            }
        }
        
        internal static string ReportAdded {
            get {
                return ResourceManager.GetString("ReportAdded", resourceCulture);
            }
        }
        
        internal static string ReportReplaced {
            get {
                return ResourceManager.GetString("ReportReplaced", resourceCulture);
            }
        }
        
        internal static string ReportSkipped {
            get {
                return ResourceManager.GetString("ReportSkipped", resourceCulture);
            }
        }
        
        internal static string ResolveConflict_Copy {
            get {
                return ResourceManager.GetString("ResolveConflict_Copy", resourceCulture);
            }
        }
        
        internal static string ResolveConflict_CopyAll {
            get {
                return ResourceManager.GetString("ResolveConflict_CopyAll", resourceCulture);
            }
        }
        
        internal static string ResolveConflict_Replace {
            get {
                return ResourceManager.GetString("ResolveConflict_Replace", resourceCulture);
            }
        }
        
        internal static string ResolveConflict_ReplaceAll {
            get {
                return ResourceManager.GetString("ResolveConflict_ReplaceAll", resourceCulture);
            }
        }
        
        internal static string ResolveConflict_Skip {
            get {
                return ResourceManager.GetString("ResolveConflict_Skip", resourceCulture);
            }
        }
        
        internal static string ResolveConflict_SkipAll {
            get {
                return ResourceManager.GetString("ResolveConflict_SkipAll", resourceCulture);
            }
        }
        
        internal static string ResolveConflict_Text {
            get {
                return ResourceManager.GetString("ResolveConflict_Text", resourceCulture);
            }
        }
        
        internal static string RootSelection {
            get {
                return ResourceManager.GetString("RootSelection", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon save {
            get {
                object obj = ResourceManager.GetObject("save", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string SaveMM {
            get {
                return ResourceManager.GetString("SaveMM", resourceCulture);
            }
        }
        
        internal static string SaveMMCommand {
            get {
                return ResourceManager.GetString("SaveMMCommand", resourceCulture);
            }
        }
        
        internal static string SaveUnits {
            get {
                return ResourceManager.GetString("SaveUnits", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon TaskObjectSmallIcon {
            get {
                object obj = ResourceManager.GetObject("TaskObjectSmallIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string TemplateDoesNotExists {
            get {
                return ResourceManager.GetString("TemplateDoesNotExists", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Titel_AT {
            get {
                object obj = ResourceManager.GetObject("Titel_AT", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Titel_AT_klein {
            get {
                object obj = ResourceManager.GetObject("Titel_AT_klein", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Unchecked {
            get {
                object obj = ResourceManager.GetObject("Unchecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon UnknownObjectType {
            get {
                object obj = ResourceManager.GetObject("UnknownObjectType", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string WriteOutputs {
            get {
                return ResourceManager.GetString("WriteOutputs", resourceCulture);
            }
        }
    }
}
