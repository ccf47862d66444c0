#pragma warning disable 1591

namespace PELTELOR.ElreVia.TaskConfigEditor {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.TaskConfigEditor.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        
        internal static string ActionChangeStackSize_Description {
            get {
                return ResourceManager.GetString("ActionChangeStackSize_Description", resourceCulture);
            }
        }
        
        internal static string ActionResetToDefault_Description {
            get {
                return ResourceManager.GetString("ActionResetToDefault_Description", resourceCulture);
            }
        }
        
        internal static string ActionUseOverriddenStackSize_Description {
            get {
                return ResourceManager.GetString("ActionUseOverriddenStackSize_Description", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Add {
            get {
                object obj = ResourceManager.GetObject("Add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string AddEventTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("AddEventTreeTableNodeAction_Description", resourceCulture);
            }
        }
        
        internal static string AddTaskGroupTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("AddTaskGroupTreeTableNodeAction_Description", resourceCulture);
            }
        }
        
        internal static string Average {
            get {
                return ResourceManager.GetString("Average", resourceCulture);
            }
        }
        
        internal static string BrowseCrossRefs {
            get {
                return ResourceManager.GetString("BrowseCrossRefs", resourceCulture);
            }
        }
        
        internal static string BuildApplicationFirst {
            get {
                return ResourceManager.GetString("BuildApplicationFirst", resourceCulture);
            }
        }
        
        internal static string Callee {
            get {
                return ResourceManager.GetString("Callee", resourceCulture);
            }
        }
        
        internal static string ChangeActiveTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeActiveTreeTableNodeAction_Description", resourceCulture);
            }
        }
        
        internal static string ChangeCoreTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeCoreTreeTableNodeAction_Description", resourceCulture);
            }
        }
        
        internal static string ChangeEventFunctionTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeEventFunctionTreeTableNodeAction_Description", resourceCulture);
            }
        }
        
        internal static string ChangeGroupNameNotPossibleRedo {
            get {
                return ResourceManager.GetString("ChangeGroupNameNotPossibleRedo", resourceCulture);
            }
        }
        
        internal static string ChangeGroupNameNotPossibleUndo {
            get {
                return ResourceManager.GetString("ChangeGroupNameNotPossibleUndo", resourceCulture);
            }
        }
        
        internal static string ChangeGroupNameTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeGroupNameTreeTableNodeAction_Description", resourceCulture);
            }
        }
        
        internal static string ChangeTaskGroupAction_Description {
            get {
                return ResourceManager.GetString("ChangeTaskGroupAction_Description", resourceCulture);
            }
        }
        
        internal static string CommentForImplicitEventFunction {
            get {
                return ResourceManager.GetString("CommentForImplicitEventFunction", resourceCulture);
            }
        }
        
        internal static string ConfiguredCycleTimeNotApplicable {
            get {
                return ResourceManager.GetString("ConfiguredCycleTimeNotApplicable", resourceCulture);
            }
        }
        
        internal static string Context {
            get {
                return ResourceManager.GetString("Context", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Copy {
            get {
                object obj = ResourceManager.GetObject("Copy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CopyRows {
            get {
                return ResourceManager.GetString("CopyRows", resourceCulture);
            }
        }
        
        internal static string Core {
            get {
                return ResourceManager.GetString("Core", resourceCulture);
            }
        }
        
        internal static string CreateNewEventFunction {
            get {
                return ResourceManager.GetString("CreateNewEventFunction", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap CrossRefSmall {
            get {
                object obj = ResourceManager.GetObject("CrossRefSmall", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Debugging {
            get {
                return ResourceManager.GetString("Debugging", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Delete {
            get {
                object obj = ResourceManager.GetObject("Delete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string DeleteEventHandlerFunction {
            get {
                return ResourceManager.GetString("DeleteEventHandlerFunction", resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        internal static string DiffCore {
            get {
                return ResourceManager.GetString("DiffCore", resourceCulture);
            }
        }
        
        internal static string DiffDefaultGroup {
            get {
                return ResourceManager.GetString("DiffDefaultGroup", resourceCulture);
            }
        }
        
        internal static string DiffEditable {
            get {
                return ResourceManager.GetString("DiffEditable", resourceCulture);
            }
        }
        
        internal static string DiffExternalEvents {
            get {
                return ResourceManager.GetString("DiffExternalEvents", resourceCulture);
            }
        }
        
        internal static string DiffGroupname {
            get {
                return ResourceManager.GetString("DiffGroupname", resourceCulture);
            }
        }
        
        internal static string DiffSysEventActive {
            get {
                return ResourceManager.GetString("DiffSysEventActive", resourceCulture);
            }
        }
        
        internal static string DiffSysEventComponentId {
            get {
                return ResourceManager.GetString("DiffSysEventComponentId", resourceCulture);
            }
        }
        
        internal static string DiffSysEventDescription {
            get {
                return ResourceManager.GetString("DiffSysEventDescription", resourceCulture);
            }
        }
        
        internal static string DiffSysEventEventId {
            get {
                return ResourceManager.GetString("DiffSysEventEventId", resourceCulture);
            }
        }
        
        internal static string DiffSysEventFunctionToCall {
            get {
                return ResourceManager.GetString("DiffSysEventFunctionToCall", resourceCulture);
            }
        }
        
        internal static string DiffSysEventLibrary {
            get {
                return ResourceManager.GetString("DiffSysEventLibrary", resourceCulture);
            }
        }
        
        internal static string DiffSysEventName {
            get {
                return ResourceManager.GetString("DiffSysEventName", resourceCulture);
            }
        }
        
        internal static string DiffSysEventParameterId {
            get {
                return ResourceManager.GetString("DiffSysEventParameterId", resourceCulture);
            }
        }
        
        internal static string DiffSysEventParameterStruct {
            get {
                return ResourceManager.GetString("DiffSysEventParameterStruct", resourceCulture);
            }
        }
        
        internal static string DiffSysEventParameterVersion {
            get {
                return ResourceManager.GetString("DiffSysEventParameterVersion", resourceCulture);
            }
        }
        
        internal static string DiffSysEventPosition {
            get {
                return ResourceManager.GetString("DiffSysEventPosition", resourceCulture);
            }
        }
        
        internal static string DiffValueEmpty {
            get {
                return ResourceManager.GetString("DiffValueEmpty", resourceCulture);
            }
        }
        
        internal static string DisplayCyclePeriodAs {
            get {
                return ResourceManager.GetString("DisplayCyclePeriodAs", resourceCulture);
            }
        }
        
        internal static string DuplicateGroupName {
            get {
                return ResourceManager.GetString("DuplicateGroupName", resourceCulture);
            }
        }
        
        internal static string EventFunctionNotDefined {
            get {
                return ResourceManager.GetString("EventFunctionNotDefined", resourceCulture);
            }
        }
        
        internal static string EventNotDefined {
            get {
                return ResourceManager.GetString("EventNotDefined", resourceCulture);
            }
        }
        
        internal static string EventStateNotZero {
            get {
                return ResourceManager.GetString("EventStateNotZero", resourceCulture);
            }
        }
        
        internal static string EventStatus {
            get {
                return ResourceManager.GetString("EventStatus", resourceCulture);
            }
        }
        
        internal static string FixedPinned {
            get {
                return ResourceManager.GetString("FixedPinned", resourceCulture);
            }
        }
        
        internal static string FreeFloating {
            get {
                return ResourceManager.GetString("FreeFloating", resourceCulture);
            }
        }
        
        internal static string FunctionToCall {
            get {
                return ResourceManager.GetString("FunctionToCall", resourceCulture);
            }
        }
        
        internal static string Groupname {
            get {
                return ResourceManager.GetString("Groupname", resourceCulture);
            }
        }
        
        internal static string HiddenImplicitPOU {
            get {
                return ResourceManager.GetString("HiddenImplicitPOU", resourceCulture);
            }
        }
        
        internal static string HiddenImplicitPOUs {
            get {
                return ResourceManager.GetString("HiddenImplicitPOUs", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Info {
            get {
                object obj = ResourceManager.GetObject("Info", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string InvalidFunctionName {
            get {
                return ResourceManager.GetString("InvalidFunctionName", resourceCulture);
            }
        }
        
        internal static string InvalidGroupName {
            get {
                return ResourceManager.GetString("InvalidGroupName", resourceCulture);
            }
        }
        
        internal static string lActive {
            get {
                return ResourceManager.GetString("lActive", resourceCulture);
            }
        }
        
        internal static string MaxCycleTime {
            get {
                return ResourceManager.GetString("MaxCycleTime", resourceCulture);
            }
        }
        
        internal static string MaxNumOfCyclicTasks {
            get {
                return ResourceManager.GetString("MaxNumOfCyclicTasks", resourceCulture);
            }
        }
        
        internal static string MaxNumOfEventTasks {
            get {
                return ResourceManager.GetString("MaxNumOfEventTasks", resourceCulture);
            }
        }
        
        internal static string MaxNumOfExternalEventTasks {
            get {
                return ResourceManager.GetString("MaxNumOfExternalEventTasks", resourceCulture);
            }
        }
        
        internal static string MaxNumOfFreewheelingTasks {
            get {
                return ResourceManager.GetString("MaxNumOfFreewheelingTasks", resourceCulture);
            }
        }
        
        internal static string MaxNumOfStatusTasks {
            get {
                return ResourceManager.GetString("MaxNumOfStatusTasks", resourceCulture);
            }
        }
        
        internal static string MaxNumOfTasks {
            get {
                return ResourceManager.GetString("MaxNumOfTasks", resourceCulture);
            }
        }
        
        internal static string MaxWatchDogSensitivity {
            get {
                return ResourceManager.GetString("MaxWatchDogSensitivity", resourceCulture);
            }
        }
        
        internal static string MaxWatchDogTime {
            get {
                return ResourceManager.GetString("MaxWatchDogTime", resourceCulture);
            }
        }
        
        internal static string MenuItemAddEventHandler {
            get {
                return ResourceManager.GetString("MenuItemAddEventHandler", resourceCulture);
            }
        }
        
        internal static string MenuItemAddGroup {
            get {
                return ResourceManager.GetString("MenuItemAddGroup", resourceCulture);
            }
        }
        
        internal static string MenuItemInfo {
            get {
                return ResourceManager.GetString("MenuItemInfo", resourceCulture);
            }
        }
        
        internal static string MenuItemOnlineReset {
            get {
                return ResourceManager.GetString("MenuItemOnlineReset", resourceCulture);
            }
        }
        
        internal static string MenuItemOpenEventFunction {
            get {
                return ResourceManager.GetString("MenuItemOpenEventFunction", resourceCulture);
            }
        }
        
        internal static string MenuItemRemoveEventHandler {
            get {
                return ResourceManager.GetString("MenuItemRemoveEventHandler", resourceCulture);
            }
        }
        
        internal static string MenuItemRemoveGroup {
            get {
                return ResourceManager.GetString("MenuItemRemoveGroup", resourceCulture);
            }
        }
        
        internal static string MinCycleTime {
            get {
                return ResourceManager.GetString("MinCycleTime", resourceCulture);
            }
        }
        
        internal static string MultiCore {
            get {
                return ResourceManager.GetString("MultiCore", resourceCulture);
            }
        }
        
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        internal static string not {
            get {
                return ResourceManager.GetString("not", resourceCulture);
            }
        }
        
        internal static string NumberOfCalls {
            get {
                return ResourceManager.GetString("NumberOfCalls", resourceCulture);
            }
        }
        
        internal static string ObjectAlreadyExists {
            get {
                return ResourceManager.GetString("ObjectAlreadyExists", resourceCulture);
            }
        }
        
        internal static string ObjectCreationFailed {
            get {
                return ResourceManager.GetString("ObjectCreationFailed", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap OpenEventFunction {
            get {
                object obj = ResourceManager.GetObject("OpenEventFunction", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Priority {
            get {
                return ResourceManager.GetString("Priority", resourceCulture);
            }
        }
        
        internal static string RemoveEventTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("RemoveEventTreeTableNodeAction_Description", resourceCulture);
            }
        }
        
        internal static string RemoveTaskGroupTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("RemoveTaskGroupTreeTableNodeAction_Description", resourceCulture);
            }
        }
        
        internal static string RenameEventHandlerFunction {
            get {
                return ResourceManager.GetString("RenameEventHandlerFunction", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Reset {
            get {
                object obj = ResourceManager.GetObject("Reset", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string SequentialPinned {
            get {
                return ResourceManager.GetString("SequentialPinned", resourceCulture);
            }
        }
        
        internal static string StackSize {
            get {
                return ResourceManager.GetString("StackSize", resourceCulture);
            }
        }
        
        internal static string StackUsageHint {
            get {
                return ResourceManager.GetString("StackUsageHint", resourceCulture);
            }
        }
        
        internal static string SystemEvents {
            get {
                return ResourceManager.GetString("SystemEvents", resourceCulture);
            }
        }
        
        internal static string SystemTick {
            get {
                return ResourceManager.GetString("SystemTick", resourceCulture);
            }
        }
        
        internal static string TabCoreLoad {
            get {
                return ResourceManager.GetString("TabCoreLoad", resourceCulture);
            }
        }
        
        internal static string TabNameMonitor {
            get {
                return ResourceManager.GetString("TabNameMonitor", resourceCulture);
            }
        }
        
        internal static string TabNameSysEvents {
            get {
                return ResourceManager.GetString("TabNameSysEvents", resourceCulture);
            }
        }
        
        internal static string TabnameTaskConfigRoot {
            get {
                return ResourceManager.GetString("TabnameTaskConfigRoot", resourceCulture);
            }
        }
        
        internal static string TabStackUsage {
            get {
                return ResourceManager.GetString("TabStackUsage", resourceCulture);
            }
        }
        
        internal static string TabTaskGroups {
            get {
                return ResourceManager.GetString("TabTaskGroups", resourceCulture);
            }
        }
        
        internal static string TabVariableUsage {
            get {
                return ResourceManager.GetString("TabVariableUsage", resourceCulture);
            }
        }
        
        internal static string TaskConfigEditorFactoryDescription {
            get {
                return ResourceManager.GetString("TaskConfigEditorFactoryDescription", resourceCulture);
            }
        }
        
        internal static string TaskConfigEditorFactoryName {
            get {
                return ResourceManager.GetString("TaskConfigEditorFactoryName", resourceCulture);
            }
        }
        
        internal static string TaskNotFoundError {
            get {
                return ResourceManager.GetString("TaskNotFoundError", resourceCulture);
            }
        }
        
        internal static string TextActive {
            get {
                return ResourceManager.GetString("TextActive", resourceCulture);
            }
        }
        
        internal static string TextDeleted {
            get {
                return ResourceManager.GetString("TextDeleted", resourceCulture);
            }
        }
        
        internal static string TextDontSchedule {
            get {
                return ResourceManager.GetString("TextDontSchedule", resourceCulture);
            }
        }
        
        internal static string TextException {
            get {
                return ResourceManager.GetString("TextException", resourceCulture);
            }
        }
        
        internal static string TextMonitoringNotSupported {
            get {
                return ResourceManager.GetString("TextMonitoringNotSupported", resourceCulture);
            }
        }
        
        internal static string TextNotCreated {
            get {
                return ResourceManager.GetString("TextNotCreated", resourceCulture);
            }
        }
        
        internal static string TextReset {
            get {
                return ResourceManager.GetString("TextReset", resourceCulture);
            }
        }
        
        internal static string TextSuspended {
            get {
                return ResourceManager.GetString("TextSuspended", resourceCulture);
            }
        }
        
        internal static string TextValid {
            get {
                return ResourceManager.GetString("TextValid", resourceCulture);
            }
        }
        
        internal static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        internal static string uActive {
            get {
                return ResourceManager.GetString("uActive", resourceCulture);
            }
        }
        
        internal static string UnableToAddFunction {
            get {
                return ResourceManager.GetString("UnableToAddFunction", resourceCulture);
            }
        }
        
        internal static string UnableToDeleteEventHandlerFunction {
            get {
                return ResourceManager.GetString("UnableToDeleteEventHandlerFunction", resourceCulture);
            }
        }
        
        internal static string UnableToRenameEventHandlerFunction {
            get {
                return ResourceManager.GetString("UnableToRenameEventHandlerFunction", resourceCulture);
            }
        }
        
        internal static string UsageCount {
            get {
                return ResourceManager.GetString("UsageCount", resourceCulture);
            }
        }
        
        internal static string UseExclusive {
            get {
                return ResourceManager.GetString("UseExclusive", resourceCulture);
            }
        }
        
        internal static string UseOverriddenStackSizePrompt {
            get {
                return ResourceManager.GetString("UseOverriddenStackSizePrompt", resourceCulture);
            }
        }
        
        internal static string Variables {
            get {
                return ResourceManager.GetString("Variables", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
