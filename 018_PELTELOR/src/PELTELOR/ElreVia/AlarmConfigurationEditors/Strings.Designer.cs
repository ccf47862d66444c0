namespace PELTELOR.ElreVia.AlarmConfigurationEditors {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.AlarmConfigurationEditors.Strings", typeof(Strings).Assembly);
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

        internal static string AcknowledgeMethod_Text {
            get {
                return ResourceManager.GetString("AcknowledgeMethod_Text", resourceCulture);
            }
        }

        internal static string AddAlarmNotificationTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("AddAlarmNotificationTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string AddAlarmTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("AddAlarmTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string AdditionalParameterStructure_Text {
            get {
                return ResourceManager.GetString("AdditionalParameterStructure_Text", resourceCulture);
            }
        }

        internal static string AdditionalParameterStructureEmpty_Text {
            get {
                return ResourceManager.GetString("AdditionalParameterStructureEmpty_Text", resourceCulture);
            }
        }

        internal static string AdditionalParameterStructureLValue_Title {
            get {
                return ResourceManager.GetString("AdditionalParameterStructureLValue_Title", resourceCulture);
            }
        }

        internal static string AdditionalParameterStructureMandatory_Title {
            get {
                return ResourceManager.GetString("AdditionalParameterStructureMandatory_Title", resourceCulture);
            }
        }

        internal static string AdditionalParameterStructureRValue_Title {
            get {
                return ResourceManager.GetString("AdditionalParameterStructureRValue_Title", resourceCulture);
            }
        }

        internal static string AdditionalParameterStructureType_Title {
            get {
                return ResourceManager.GetString("AdditionalParameterStructureType_Title", resourceCulture);
            }
        }

        internal static string AddLatchVarColumnCommandDescription {
            get {
                return ResourceManager.GetString("AddLatchVarColumnCommandDescription", resourceCulture);
            }
        }

        internal static string AddLatchVarColumnCommandName {
            get {
                return ResourceManager.GetString("AddLatchVarColumnCommandName", resourceCulture);
            }
        }

        internal static string AddLatchVariable_Message {
            get {
                return ResourceManager.GetString("AddLatchVariable_Message", resourceCulture);
            }
        }

        internal static string AddLatchVariableAction_Description {
            get {
                return ResourceManager.GetString("AddLatchVariableAction_Description", resourceCulture);
            }
        }

        internal static string AddMessageAction_Description {
            get {
                return ResourceManager.GetString("AddMessageAction_Description", resourceCulture);
            }
        }

        internal static string AddMessageColumnCommandDescription {
            get {
                return ResourceManager.GetString("AddMessageColumnCommandDescription", resourceCulture);
            }
        }

        internal static string AddMessageColumnCommandName {
            get {
                return ResourceManager.GetString("AddMessageColumnCommandName", resourceCulture);
            }
        }

        internal static string AddNewAlarmHint_Text {
            get {
                return ResourceManager.GetString("AddNewAlarmHint_Text", resourceCulture);
            }
        }

        internal static string AddNewNotificationActionHint_Text {
            get {
                return ResourceManager.GetString("AddNewNotificationActionHint_Text", resourceCulture);
            }
        }

        internal static string AlarmClassNotFound_Error {
            get {
                return ResourceManager.GetString("AlarmClassNotFound_Error", resourceCulture);
            }
        }

        internal static string AlarmClassObject_Name {
            get {
                return ResourceManager.GetString("AlarmClassObject_Name", resourceCulture);
            }
        }

        internal static string AlarmClassObjectEditor_Description {
            get {
                return ResourceManager.GetString("AlarmClassObjectEditor_Description", resourceCulture);
            }
        }

        internal static string AlarmClassTemplateObject_Name {
            get {
                return ResourceManager.GetString("AlarmClassTemplateObject_Name", resourceCulture);
            }
        }

        internal static string AlarmClassTemplateObjectEditor_Description {
            get {
                return ResourceManager.GetString("AlarmClassTemplateObjectEditor_Description", resourceCulture);
            }
        }

        internal static string AlarmConfigCommandCategoryDescription {
            get {
                return ResourceManager.GetString("AlarmConfigCommandCategoryDescription", resourceCulture);
            }
        }

        internal static string AlarmConfigCommandCategoryText {
            get {
                return ResourceManager.GetString("AlarmConfigCommandCategoryText", resourceCulture);
            }
        }

        internal static string AlarmConfigCompare_AlarmInstances {
            get {
                return ResourceManager.GetString("AlarmConfigCompare_AlarmInstances", resourceCulture);
            }
        }

        internal static string AlarmConfigCompare_CheckAlarmInstances {
            get {
                return ResourceManager.GetString("AlarmConfigCompare_CheckAlarmInstances", resourceCulture);
            }
        }

        internal static string AlarmConfigurationNotWritable {
            get {
                return ResourceManager.GetString("AlarmConfigurationNotWritable", resourceCulture);
            }
        }

        internal static string AlarmConfigurationObject_Description {
            get {
                return ResourceManager.GetString("AlarmConfigurationObject_Description", resourceCulture);
            }
        }

        internal static string AlarmConfigurationObject_Name {
            get {
                return ResourceManager.GetString("AlarmConfigurationObject_Name", resourceCulture);
            }
        }

        internal static string AlarmExImportFileFilterCsv_Text {
            get {
                return ResourceManager.GetString("AlarmExImportFileFilterCsv_Text", resourceCulture);
            }
        }

        internal static string AlarmExportTitle_Text {
            get {
                return ResourceManager.GetString("AlarmExportTitle_Text", resourceCulture);
            }
        }

        internal static string AlarmGroupEditor_AlarmInstanceTbl_AlarmGroupTemplate {
            get {
                return ResourceManager.GetString("AlarmGroupEditor_AlarmInstanceTbl_AlarmGroupTemplate", resourceCulture);
            }
        }

        internal static string AlarmGroupEditor_AlarmInstanceTbl_Count {
            get {
                return ResourceManager.GetString("AlarmGroupEditor_AlarmInstanceTbl_Count", resourceCulture);
            }
        }

        internal static string AlarmGroupEditor_AlarmInstanceTbl_VariablePath {
            get {
                return ResourceManager.GetString("AlarmGroupEditor_AlarmInstanceTbl_VariablePath", resourceCulture);
            }
        }

        internal static string AlarmGroupNotFound_Exception {
            get {
                return ResourceManager.GetString("AlarmGroupNotFound_Exception", resourceCulture);
            }
        }

        internal static string AlarmGroupObject_Name {
            get {
                return ResourceManager.GetString("AlarmGroupObject_Name", resourceCulture);
            }
        }

        internal static string AlarmGroupObjectEditor_Description {
            get {
                return ResourceManager.GetString("AlarmGroupObjectEditor_Description", resourceCulture);
            }
        }

        internal static string AlarmGroupTemplateLatchVar1Reserved_Description {
            get {
                return ResourceManager.GetString("AlarmGroupTemplateLatchVar1Reserved_Description", resourceCulture);
            }
        }

        internal static string AlarmGroupTemplateObject_Name {
            get {
                return ResourceManager.GetString("AlarmGroupTemplateObject_Name", resourceCulture);
            }
        }

        internal static string AlarmGroupTemplateObjectEditor_Description {
            get {
                return ResourceManager.GetString("AlarmGroupTemplateObjectEditor_Description", resourceCulture);
            }
        }

        internal static string AlarmIDAlreadyExists_Error {
            get {
                return ResourceManager.GetString("AlarmIDAlreadyExists_Error", resourceCulture);
            }
        }

        internal static string AlarmImportTitle_Text {
            get {
                return ResourceManager.GetString("AlarmImportTitle_Text", resourceCulture);
            }
        }

        internal static string AlarmInstanceDiffNoInstances {
            get {
                return ResourceManager.GetString("AlarmInstanceDiffNoInstances", resourceCulture);
            }
        }

        internal static string AlarmInstanceManager_Aborted_Message {
            get {
                return ResourceManager.GetString("AlarmInstanceManager_Aborted_Message", resourceCulture);
            }
        }

        internal static string AlarmInstanceModel_AlarmGroup {
            get {
                return ResourceManager.GetString("AlarmInstanceModel_AlarmGroup", resourceCulture);
            }
        }

        internal static string AlarmInstanceModel_AlarmGroupTemplate {
            get {
                return ResourceManager.GetString("AlarmInstanceModel_AlarmGroupTemplate", resourceCulture);
            }
        }

        internal static string AlarmInstanceModel_Create {
            get {
                return ResourceManager.GetString("AlarmInstanceModel_Create", resourceCulture);
            }
        }

        internal static string AlarmInstanceModel_Id {
            get {
                return ResourceManager.GetString("AlarmInstanceModel_Id", resourceCulture);
            }
        }

        internal static string AlarmInstanceModel_Variable {
            get {
                return ResourceManager.GetString("AlarmInstanceModel_Variable", resourceCulture);
            }
        }

        internal static string AlarmManagerErrNoNumber {
            get {
                return ResourceManager.GetString("AlarmManagerErrNoNumber", resourceCulture);
            }
        }

        internal static string AlarmManagerErrValue {
            get {
                return ResourceManager.GetString("AlarmManagerErrValue", resourceCulture);
            }
        }

        internal static string AlarmManagerErrValueEmpty {
            get {
                return ResourceManager.GetString("AlarmManagerErrValueEmpty", resourceCulture);
            }
        }

        internal static string AlarmManagerInstancesTabName {
            get {
                return ResourceManager.GetString("AlarmManagerInstancesTabName", resourceCulture);
            }
        }

        internal static string AlarmManagerSettingsTabName {
            get {
                return ResourceManager.GetString("AlarmManagerSettingsTabName", resourceCulture);
            }
        }

        internal static string AlarmSettingsPriority {
            get {
                return ResourceManager.GetString("AlarmSettingsPriority", resourceCulture);
            }
        }

        internal static string AlarmStateActive_Name {
            get {
                return ResourceManager.GetString("AlarmStateActive_Name", resourceCulture);
            }
        }

        internal static string AlarmStateActiveAcknowledged_Name {
            get {
                return ResourceManager.GetString("AlarmStateActiveAcknowledged_Name", resourceCulture);
            }
        }

        internal static string AlarmStateInactiveUnacknowledged_Name {
            get {
                return ResourceManager.GetString("AlarmStateInactiveUnacknowledged_Name", resourceCulture);
            }
        }

        internal static string AlarmStateNormal_Name {
            get {
                return ResourceManager.GetString("AlarmStateNormal_Name", resourceCulture);
            }
        }

        internal static string AlarmStateTransitionACK_Name {
            get {
                return ResourceManager.GetString("AlarmStateTransitionACK_Name", resourceCulture);
            }
        }

        internal static string AlarmStateTransitionActivate_Name {
            get {
                return ResourceManager.GetString("AlarmStateTransitionActivate_Name", resourceCulture);
            }
        }

        internal static string AlarmStateTransitionConfirm_Name {
            get {
                return ResourceManager.GetString("AlarmStateTransitionConfirm_Name", resourceCulture);
            }
        }

        internal static string AlarmStateTransitionDeactivate_Name {
            get {
                return ResourceManager.GetString("AlarmStateTransitionDeactivate_Name", resourceCulture);
            }
        }

        internal static string AlarmStateWaitingForConfirmation_Name {
            get {
                return ResourceManager.GetString("AlarmStateWaitingForConfirmation_Name", resourceCulture);
            }
        }

        internal static string AlarmStorageCsvExportCommandDescription {
            get {
                return ResourceManager.GetString("AlarmStorageCsvExportCommandDescription", resourceCulture);
            }
        }

        internal static string AlarmStorageCsvExportCommandName {
            get {
                return ResourceManager.GetString("AlarmStorageCsvExportCommandName", resourceCulture);
            }
        }

        internal static string AlarmStorageExportAborted_Message {
            get {
                return ResourceManager.GetString("AlarmStorageExportAborted_Message", resourceCulture);
            }
        }

        internal static string AlarmStorageExportApplicationNotOnline_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportApplicationNotOnline_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportCompletedSuccessfully_Message {
            get {
                return ResourceManager.GetString("AlarmStorageExportCompletedSuccessfully_Message", resourceCulture);
            }
        }

        internal static string AlarmStorageExportDefaultLanguage_Text {
            get {
                return ResourceManager.GetString("AlarmStorageExportDefaultLanguage_Text", resourceCulture);
            }
        }

        internal static string AlarmStorageExportEmptyStorage_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportEmptyStorage_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportFileFilterCsv_Text {
            get {
                return ResourceManager.GetString("AlarmStorageExportFileFilterCsv_Text", resourceCulture);
            }
        }

        internal static string AlarmStorageExportGetMinMaxTimestamps_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportGetMinMaxTimestamps_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportGetMinMaxTimestampsBusy_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportGetMinMaxTimestampsBusy_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportGetMinMaxTimestampsNoResponse_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportGetMinMaxTimestampsNoResponse_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportInvalidDateFormat_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportInvalidDateFormat_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportInvalidExportFormat_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportInvalidExportFormat_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportInvalidLocalTime_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportInvalidLocalTime_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportInvalidRealFormat_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportInvalidRealFormat_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportInvalidSorting_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportInvalidSorting_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportInvalidTimeFormat_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportInvalidTimeFormat_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportInvalidTimestamp_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportInvalidTimestamp_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportInvalidTimestampRange_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportInvalidTimestampRange_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportInvalidTimestampRange2_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportInvalidTimestampRange2_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportLatchVarValue_Text {
            get {
                return ResourceManager.GetString("AlarmStorageExportLatchVarValue_Text", resourceCulture);
            }
        }

        internal static string AlarmStorageExportNoApplication_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportNoApplication_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportNoExportFile_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportNoExportFile_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportNoFilePath_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportNoFilePath_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportNullParam_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportNullParam_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportPotentialFormatStringConflict_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportPotentialFormatStringConflict_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportProgressReading_Text {
            get {
                return ResourceManager.GetString("AlarmStorageExportProgressReading_Text", resourceCulture);
            }
        }

        internal static string AlarmStorageExportProgressRows_Text {
            get {
                return ResourceManager.GetString("AlarmStorageExportProgressRows_Text", resourceCulture);
            }
        }

        internal static string AlarmStorageExportProgressRowsRead_Text {
            get {
                return ResourceManager.GetString("AlarmStorageExportProgressRowsRead_Text", resourceCulture);
            }
        }

        internal static string AlarmStorageExportRead_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportRead_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportReadBusy_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportReadBusy_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportReadNoResponse_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportReadNoResponse_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportTitle_Text {
            get {
                return ResourceManager.GetString("AlarmStorageExportTitle_Text", resourceCulture);
            }
        }

        internal static string AlarmStorageExportTriggerValue_Text {
            get {
                return ResourceManager.GetString("AlarmStorageExportTriggerValue_Text", resourceCulture);
            }
        }

        internal static string AlarmStorageExportUnknownApplication_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportUnknownApplication_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageExportWrongParamCount_Error {
            get {
                return ResourceManager.GetString("AlarmStorageExportWrongParamCount_Error", resourceCulture);
            }
        }

        internal static string AlarmStorageNone_Text {
            get {
                return ResourceManager.GetString("AlarmStorageNone_Text", resourceCulture);
            }
        }

        internal static string AlarmStorageNotFound_Error {
            get {
                return ResourceManager.GetString("AlarmStorageNotFound_Error", resourceCulture);
            }
        }

        internal static string AlarmTableAlarmClass_Title {
            get {
                return ResourceManager.GetString("AlarmTableAlarmClass_Title", resourceCulture);
            }
        }

        internal static string AlarmTableDeactivation_Title {
            get {
                return ResourceManager.GetString("AlarmTableDeactivation_Title", resourceCulture);
            }
        }

        internal static string AlarmTableDelayOffTime_Title {
            get {
                return ResourceManager.GetString("AlarmTableDelayOffTime_Title", resourceCulture);
            }
        }

        internal static string AlarmTableDetails_Title {
            get {
                return ResourceManager.GetString("AlarmTableDetails_Title", resourceCulture);
            }
        }

        internal static string AlarmTableHigherPrioAlarm_Title {
            get {
                return ResourceManager.GetString("AlarmTableHigherPrioAlarm_Title", resourceCulture);
            }
        }

        internal static string AlarmTableID_Title {
            get {
                return ResourceManager.GetString("AlarmTableID_Title", resourceCulture);
            }
        }

        internal static string AlarmTableLatchVar_Title {
            get {
                return ResourceManager.GetString("AlarmTableLatchVar_Title", resourceCulture);
            }
        }

        internal static string AlarmTableMessage_Title {
            get {
                return ResourceManager.GetString("AlarmTableMessage_Title", resourceCulture);
            }
        }

        internal static string AlarmTableMinPendingTime_Title {
            get {
                return ResourceManager.GetString("AlarmTableMinPendingTime_Title", resourceCulture);
            }
        }

        internal static string AlarmTableObservationType_Title {
            get {
                return ResourceManager.GetString("AlarmTableObservationType_Title", resourceCulture);
            }
        }

        internal static string AlarmUpdateInternalID_Information {
            get {
                return ResourceManager.GetString("AlarmUpdateInternalID_Information", resourceCulture);
            }
        }

        internal static string ChangeAckInsteadOfConfirmAction_Description {
            get {
                return ResourceManager.GetString("ChangeAckInsteadOfConfirmAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAcknowledgeMethodAction_Description {
            get {
                return ResourceManager.GetString("ChangeAcknowledgeMethodAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAcknowledgeSeparatelyAction_Description {
            get {
                return ResourceManager.GetString("ChangeAcknowledgeSeparatelyAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAdditionalParameterStructureComponentsAssignmentAction_Description {
            get {
                return ResourceManager.GetString("ChangeAdditionalParameterStructureComponentsAssignmentAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAlarmAdditionalMessageTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeAlarmAdditionalMessageTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAlarmClassTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeAlarmClassTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAlarmDeactivationTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeAlarmDeactivationTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAlarmDetailsTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeAlarmDetailsTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAlarmGroupCommandDescription {
            get {
                return ResourceManager.GetString("ChangeAlarmGroupCommandDescription", resourceCulture);
            }
        }

        internal static string ChangeAlarmGroupCommandName {
            get {
                return ResourceManager.GetString("ChangeAlarmGroupCommandName", resourceCulture);
            }
        }

        internal static string ChangeAlarmGroupInstanceTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeAlarmGroupInstanceTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAlarmGroupTemplateCommandDescription {
            get {
                return ResourceManager.GetString("ChangeAlarmGroupTemplateCommandDescription", resourceCulture);
            }
        }

        internal static string ChangeAlarmGroupTemplateCommandName {
            get {
                return ResourceManager.GetString("ChangeAlarmGroupTemplateCommandName", resourceCulture);
            }
        }

        internal static string ChangeAlarmIDTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeAlarmIDTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAlarmLatchVariableAction_Description {
            get {
                return ResourceManager.GetString("ChangeAlarmLatchVariableAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAlarmMessageTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeAlarmMessageTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAlarmNotificationDetailsTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeAlarmNotificationDetailsTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAlarmNotificationTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeAlarmNotificationTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAlarmObservationTypeTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeAlarmObservationTypeTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAlarmStorageAction_Description {
            get {
                return ResourceManager.GetString("ChangeAlarmStorageAction_Description", resourceCulture);
            }
        }

        internal static string ChangeArchiveFlagAction_Description {
            get {
                return ResourceManager.GetString("ChangeArchiveFlagAction_Description", resourceCulture);
            }
        }

        internal static string ChangeAutoResetDigitalAlarmsAction_Description {
            get {
                return ResourceManager.GetString("ChangeAutoResetDigitalAlarmsAction_Description", resourceCulture);
            }
        }

        internal static string ChangeBackgroundColorTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeBackgroundColorTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeBitmapTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeBitmapTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeBufferedWritingAction_Description {
            get {
                return ResourceManager.GetString("ChangeBufferedWritingAction_Description", resourceCulture);
            }
        }

        internal static string ChangeCompareExpression_Description {
            get {
                return ResourceManager.GetString("ChangeCompareExpression_Description", resourceCulture);
            }
        }

        internal static string ChangeCountRecordsAction_Description {
            get {
                return ResourceManager.GetString("ChangeCountRecordsAction_Description", resourceCulture);
            }
        }

        internal static string ChangeCreateAlarmInstanceTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeCreateAlarmInstanceTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeCreateBackupAction_Description {
            get {
                return ResourceManager.GetString("ChangeCreateBackupAction_Description", resourceCulture);
            }
        }

        internal static string ChangeDeactivationAlarmGroupAction_Description {
            get {
                return ResourceManager.GetString("ChangeDeactivationAlarmGroupAction_Description", resourceCulture);
            }
        }

        internal static string ChangeExecutableAction_Description {
            get {
                return ResourceManager.GetString("ChangeExecutableAction_Description", resourceCulture);
            }
        }

        internal static string ChangeFileLimitAction_Description {
            get {
                return ResourceManager.GetString("ChangeFileLimitAction_Description", resourceCulture);
            }
        }

        internal static string ChangeFontTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeFontTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeFunctionblockAction_Description {
            get {
                return ResourceManager.GetString("ChangeFunctionblockAction_Description", resourceCulture);
            }
        }

        internal static string ChangeHigherPrioAlarmAction_Description {
            get {
                return ResourceManager.GetString("ChangeHigherPrioAlarmAction_Description", resourceCulture);
            }
        }

        internal static string ChangeHysteresis_Description {
            get {
                return ResourceManager.GetString("ChangeHysteresis_Description", resourceCulture);
            }
        }

        internal static string ChangeInstanceForAlarmDefinitionAlarmGroupAction_Description {
            get {
                return ResourceManager.GetString("ChangeInstanceForAlarmDefinitionAlarmGroupAction_Description", resourceCulture);
            }
        }

        internal static string ChangeLowerBoundComparison_Description {
            get {
                return ResourceManager.GetString("ChangeLowerBoundComparison_Description", resourceCulture);
            }
        }

        internal static string ChangeLowerBoundExpression_Description {
            get {
                return ResourceManager.GetString("ChangeLowerBoundExpression_Description", resourceCulture);
            }
        }

        internal static string ChangeLValueAction_Description {
            get {
                return ResourceManager.GetString("ChangeLValueAction_Description", resourceCulture);
            }
        }

        internal static string ChangeMessageAction_Description {
            get {
                return ResourceManager.GetString("ChangeMessageAction_Description", resourceCulture);
            }
        }

        internal static string ChangeMinPendingTimeAction_Description {
            get {
                return ResourceManager.GetString("ChangeMinPendingTimeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeObservedExpression_Description {
            get {
                return ResourceManager.GetString("ChangeObservedExpression_Description", resourceCulture);
            }
        }

        internal static string ChangeParametersAction_Description {
            get {
                return ResourceManager.GetString("ChangeParametersAction_Description", resourceCulture);
            }
        }

        internal static string ChangePriorityAction_Description {
            get {
                return ResourceManager.GetString("ChangePriorityAction_Description", resourceCulture);
            }
        }

        internal static string ChangeReAlarmTimeAction_Description {
            get {
                return ResourceManager.GetString("ChangeReAlarmTimeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeRValueAction_Description {
            get {
                return ResourceManager.GetString("ChangeRValueAction_Description", resourceCulture);
            }
        }

        internal static string ChangeSingleComparison_Description {
            get {
                return ResourceManager.GetString("ChangeSingleComparison_Description", resourceCulture);
            }
        }

        internal static string ChangeStorageFormatAction_Description {
            get {
                return ResourceManager.GetString("ChangeStorageFormatAction_Description", resourceCulture);
            }
        }

        internal static string ChangeStorageSizeAction_Description {
            get {
                return ResourceManager.GetString("ChangeStorageSizeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeStorageSizeUnitAction_Description {
            get {
                return ResourceManager.GetString("ChangeStorageSizeUnitAction_Description", resourceCulture);
            }
        }

        internal static string ChangeSubdirectoryAction_Description {
            get {
                return ResourceManager.GetString("ChangeSubdirectoryAction_Description", resourceCulture);
            }
        }

        internal static string ChangeTextListAction_Description {
            get {
                return ResourceManager.GetString("ChangeTextListAction_Description", resourceCulture);
            }
        }

        internal static string ChangeTransparentColorTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeTransparentColorTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeTransparentTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("ChangeTransparentTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string ChangeTypeForAlarmDefinitionAlarmGroupAction_Description {
            get {
                return ResourceManager.GetString("ChangeTypeForAlarmDefinitionAlarmGroupAction_Description", resourceCulture);
            }
        }

        internal static string ChangeUpperBoundComparison_Description {
            get {
                return ResourceManager.GetString("ChangeUpperBoundComparison_Description", resourceCulture);
            }
        }

        internal static string ChangeUpperBoundExpression_Description {
            get {
                return ResourceManager.GetString("ChangeUpperBoundExpression_Description", resourceCulture);
            }
        }

        internal static string CompareAdditionalMessageID_Text {
            get {
                return ResourceManager.GetString("CompareAdditionalMessageID_Text", resourceCulture);
            }
        }

        internal static string CompareAlarm_Text {
            get {
                return ResourceManager.GetString("CompareAlarm_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmClass_Text {
            get {
                return ResourceManager.GetString("CompareAlarmClass_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmClassAckInsteadOfConfirm_Text {
            get {
                return ResourceManager.GetString("CompareAlarmClassAckInsteadOfConfirm_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmClassAcknowledgeSeparately_Text {
            get {
                return ResourceManager.GetString("CompareAlarmClassAcknowledgeSeparately_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmClassAcknowledgmentMethod_Text {
            get {
                return ResourceManager.GetString("CompareAlarmClassAcknowledgmentMethod_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmClassArchiving_Text {
            get {
                return ResourceManager.GetString("CompareAlarmClassArchiving_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmClassAutoResetDigitalAlarms_Text {
            get {
                return ResourceManager.GetString("CompareAlarmClassAutoResetDigitalAlarms_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmClassDetails_Text {
            get {
                return ResourceManager.GetString("CompareAlarmClassDetails_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmClassExecutedDuring_Text {
            get {
                return ResourceManager.GetString("CompareAlarmClassExecutedDuring_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmClassNotificationAction_Text {
            get {
                return ResourceManager.GetString("CompareAlarmClassNotificationAction_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmClassNotificationActions_Text {
            get {
                return ResourceManager.GetString("CompareAlarmClassNotificationActions_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmClassPriority_Text {
            get {
                return ResourceManager.GetString("CompareAlarmClassPriority_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmClassReAlarm_Text {
            get {
                return ResourceManager.GetString("CompareAlarmClassReAlarm_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmHigherPrioAlarm_Text {
            get {
                return ResourceManager.GetString("CompareAlarmHigherPrioAlarm_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmID_Text {
            get {
                return ResourceManager.GetString("CompareAlarmID_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmLatchVar_Text {
            get {
                return ResourceManager.GetString("CompareAlarmLatchVar_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmMinPendingTime_Text {
            get {
                return ResourceManager.GetString("CompareAlarmMinPendingTime_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmObservationType_Text {
            get {
                return ResourceManager.GetString("CompareAlarmObservationType_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmOffDelayTime_Text {
            get {
                return ResourceManager.GetString("CompareAlarmOffDelayTime_Text", resourceCulture);
            }
        }

        internal static string CompareAlarms_Text {
            get {
                return ResourceManager.GetString("CompareAlarms_Text", resourceCulture);
            }
        }

        internal static string CompareAlarmTaskActive {
            get {
                return ResourceManager.GetString("CompareAlarmTaskActive", resourceCulture);
            }
        }

        internal static string CompareAlarmTaskInterval {
            get {
                return ResourceManager.GetString("CompareAlarmTaskInterval", resourceCulture);
            }
        }

        internal static string CompareAlarmTaskPriority {
            get {
                return ResourceManager.GetString("CompareAlarmTaskPriority", resourceCulture);
            }
        }

        internal static string CompareAlarmTaskSettings {
            get {
                return ResourceManager.GetString("CompareAlarmTaskSettings", resourceCulture);
            }
        }

        internal static string CompareArchiving_Text {
            get {
                return ResourceManager.GetString("CompareArchiving_Text", resourceCulture);
            }
        }

        internal static string CompareAssignInactiveTimestamps {
            get {
                return ResourceManager.GetString("CompareAssignInactiveTimestamps", resourceCulture);
            }
        }

        internal static string CompareCallNotifiable_Text {
            get {
                return ResourceManager.GetString("CompareCallNotifiable_Text", resourceCulture);
            }
        }

        internal static string CompareCallNotifiableAdditionalParameterStructure_Text {
            get {
                return ResourceManager.GetString("CompareCallNotifiableAdditionalParameterStructure_Text", resourceCulture);
            }
        }

        internal static string CompareCallNotifiableFunctionBlockInstance_Text {
            get {
                return ResourceManager.GetString("CompareCallNotifiableFunctionBlockInstance_Text", resourceCulture);
            }
        }

        internal static string CompareChangeStateToNormal {
            get {
                return ResourceManager.GetString("CompareChangeStateToNormal", resourceCulture);
            }
        }

        internal static string CompareDeactivation_Text {
            get {
                return ResourceManager.GetString("CompareDeactivation_Text", resourceCulture);
            }
        }

        internal static string CompareDisplayOptions_Text {
            get {
                return ResourceManager.GetString("CompareDisplayOptions_Text", resourceCulture);
            }
        }

        internal static string CompareDisplayOptionsBackgroundColor_Text {
            get {
                return ResourceManager.GetString("CompareDisplayOptionsBackgroundColor_Text", resourceCulture);
            }
        }

        internal static string CompareDisplayOptionsBitmap_Text {
            get {
                return ResourceManager.GetString("CompareDisplayOptionsBitmap_Text", resourceCulture);
            }
        }

        internal static string CompareDisplayOptionsBitmapID_Text {
            get {
                return ResourceManager.GetString("CompareDisplayOptionsBitmapID_Text", resourceCulture);
            }
        }

        internal static string CompareDisplayOptionsBitmapTransparent_Text {
            get {
                return ResourceManager.GetString("CompareDisplayOptionsBitmapTransparent_Text", resourceCulture);
            }
        }

        internal static string CompareDisplayOptionsBitmapTransparentColor_Text {
            get {
                return ResourceManager.GetString("CompareDisplayOptionsBitmapTransparentColor_Text", resourceCulture);
            }
        }

        internal static string CompareDisplayOptionsFont_Text {
            get {
                return ResourceManager.GetString("CompareDisplayOptionsFont_Text", resourceCulture);
            }
        }

        internal static string CompareDisplayOptionsFontColor_Text {
            get {
                return ResourceManager.GetString("CompareDisplayOptionsFontColor_Text", resourceCulture);
            }
        }

        internal static string CompareDisplayOptionsFontName_Text {
            get {
                return ResourceManager.GetString("CompareDisplayOptionsFontName_Text", resourceCulture);
            }
        }

        internal static string CompareDisplayOptionsFontSize_Text {
            get {
                return ResourceManager.GetString("CompareDisplayOptionsFontSize_Text", resourceCulture);
            }
        }

        internal static string CompareDisplayOptionsFontStyle_Text {
            get {
                return ResourceManager.GetString("CompareDisplayOptionsFontStyle_Text", resourceCulture);
            }
        }

        internal static string CompareDisplayOptionsState_Text {
            get {
                return ResourceManager.GetString("CompareDisplayOptionsState_Text", resourceCulture);
            }
        }

        internal static string CompareExecuteNotifiable_Text {
            get {
                return ResourceManager.GetString("CompareExecuteNotifiable_Text", resourceCulture);
            }
        }

        internal static string CompareExecuteNotifiableExecutable_Text {
            get {
                return ResourceManager.GetString("CompareExecuteNotifiableExecutable_Text", resourceCulture);
            }
        }

        internal static string CompareExecuteNotifiableParameters_Text {
            get {
                return ResourceManager.GetString("CompareExecuteNotifiableParameters_Text", resourceCulture);
            }
        }

        internal static string CompareExpression_Text {
            get {
                return ResourceManager.GetString("CompareExpression_Text", resourceCulture);
            }
        }

        internal static string CompareExpressionToCompareWith_Text {
            get {
                return ResourceManager.GetString("CompareExpressionToCompareWith_Text", resourceCulture);
            }
        }

        internal static string CompareFileLimitCountRecords_Text {
            get {
                return ResourceManager.GetString("CompareFileLimitCountRecords_Text", resourceCulture);
            }
        }

        internal static string CompareFileLimitMaxStorageSize_Text {
            get {
                return ResourceManager.GetString("CompareFileLimitMaxStorageSize_Text", resourceCulture);
            }
        }

        internal static string CompareFileLimitNoLimit_Text {
            get {
                return ResourceManager.GetString("CompareFileLimitNoLimit_Text", resourceCulture);
            }
        }

        internal static string CompareHysteresis_Text {
            get {
                return ResourceManager.GetString("CompareHysteresis_Text", resourceCulture);
            }
        }

        internal static string CompareLimit_Text {
            get {
                return ResourceManager.GetString("CompareLimit_Text", resourceCulture);
            }
        }

        internal static string CompareLowerBound_Text {
            get {
                return ResourceManager.GetString("CompareLowerBound_Text", resourceCulture);
            }
        }

        internal static string CompareNo_Text {
            get {
                return ResourceManager.GetString("CompareNo_Text", resourceCulture);
            }
        }

        internal static string CompareNone_Text {
            get {
                return ResourceManager.GetString("CompareNone_Text", resourceCulture);
            }
        }

        internal static string CompareOperator_Text {
            get {
                return ResourceManager.GetString("CompareOperator_Text", resourceCulture);
            }
        }

        internal static string CompareOperatorLowerBound_Text {
            get {
                return ResourceManager.GetString("CompareOperatorLowerBound_Text", resourceCulture);
            }
        }

        internal static string CompareOperatorUpperBound_Text {
            get {
                return ResourceManager.GetString("CompareOperatorUpperBound_Text", resourceCulture);
            }
        }

        internal static string CompareSize_Text {
            get {
                return ResourceManager.GetString("CompareSize_Text", resourceCulture);
            }
        }

        internal static string CompareStoreOnlyCompletedAlarms {
            get {
                return ResourceManager.GetString("CompareStoreOnlyCompletedAlarms", resourceCulture);
            }
        }

        internal static string CompareSubdirectory_Text {
            get {
                return ResourceManager.GetString("CompareSubdirectory_Text", resourceCulture);
            }
        }

        internal static string CompareTextlist_Text {
            get {
                return ResourceManager.GetString("CompareTextlist_Text", resourceCulture);
            }
        }

        internal static string CompareUnit_Text {
            get {
                return ResourceManager.GetString("CompareUnit_Text", resourceCulture);
            }
        }

        internal static string CompareUpperBound_Text {
            get {
                return ResourceManager.GetString("CompareUpperBound_Text", resourceCulture);
            }
        }

        internal static string CompareVariableNotifiable_Text {
            get {
                return ResourceManager.GetString("CompareVariableNotifiable_Text", resourceCulture);
            }
        }

        internal static string CompareVariableNotifiableLValue_Text {
            get {
                return ResourceManager.GetString("CompareVariableNotifiableLValue_Text", resourceCulture);
            }
        }

        internal static string CompareVariableNotifiableRValue_Text {
            get {
                return ResourceManager.GetString("CompareVariableNotifiableRValue_Text", resourceCulture);
            }
        }

        internal static string CompareYes_Text {
            get {
                return ResourceManager.GetString("CompareYes_Text", resourceCulture);
            }
        }

        internal static string ConfigurationIncomplete_Text {
            get {
                return ResourceManager.GetString("ConfigurationIncomplete_Text", resourceCulture);
            }
        }

        internal static string DatabaseFileAlarmStorageObject_Name {
            get {
                return ResourceManager.GetString("DatabaseFileAlarmStorageObject_Name", resourceCulture);
            }
        }

        internal static string DatabaseFileAlarmStorageObjectEditor_Description {
            get {
                return ResourceManager.GetString("DatabaseFileAlarmStorageObjectEditor_Description", resourceCulture);
            }
        }

        internal static string DatabaseFileAlarmStorageTemplateObject_Name {
            get {
                return ResourceManager.GetString("DatabaseFileAlarmStorageTemplateObject_Name", resourceCulture);
            }
        }

        internal static string DatabaseFileAlarmStorageTemplateObjectEditor_Description {
            get {
                return ResourceManager.GetString("DatabaseFileAlarmStorageTemplateObjectEditor_Description", resourceCulture);
            }
        }

        internal static string DeleteAlarmNotificationTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("DeleteAlarmNotificationTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string DeleteAlarmTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("DeleteAlarmTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string DeleteRemoteAlarmTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("DeleteRemoteAlarmTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string DeleteUnusedText_Error {
            get {
                return ResourceManager.GetString("DeleteUnusedText_Error", resourceCulture);
            }
        }

        internal static string DiffviewDeactivation_Text {
            get {
                return ResourceManager.GetString("DiffviewDeactivation_Text", resourceCulture);
            }
        }

        internal static string DiffviewTypeForAlarmDefinition_Text {
            get {
                return ResourceManager.GetString("DiffviewTypeForAlarmDefinition_Text", resourceCulture);
            }
        }

        internal static string DisplayModeTableAlarmState_Title {
            get {
                return ResourceManager.GetString("DisplayModeTableAlarmState_Title", resourceCulture);
            }
        }

        internal static string DisplayModeTableBackgroundColor_Title {
            get {
                return ResourceManager.GetString("DisplayModeTableBackgroundColor_Title", resourceCulture);
            }
        }

        internal static string DisplayModeTableBitmap_Title {
            get {
                return ResourceManager.GetString("DisplayModeTableBitmap_Title", resourceCulture);
            }
        }

        internal static string DisplayModeTableFont_Title {
            get {
                return ResourceManager.GetString("DisplayModeTableFont_Title", resourceCulture);
            }
        }

        internal static string DisplayModeTableTransparent_Title {
            get {
                return ResourceManager.GetString("DisplayModeTableTransparent_Title", resourceCulture);
            }
        }

        internal static string DisplayModeTableTransparentColor_Title {
            get {
                return ResourceManager.GetString("DisplayModeTableTransparentColor_Title", resourceCulture);
            }
        }

        internal static string ExecutableFiles_Filter_Exe {
            get {
                return ResourceManager.GetString("ExecutableFiles_Filter_Exe", resourceCulture);
            }
        }

        internal static string ExportAlarmClassNotFound_Error {
            get {
                return ResourceManager.GetString("ExportAlarmClassNotFound_Error", resourceCulture);
            }
        }

        internal static string ExportAlarmsCommandDescription {
            get {
                return ResourceManager.GetString("ExportAlarmsCommandDescription", resourceCulture);
            }
        }

        internal static string ExportAlarmsCommandName {
            get {
                return ResourceManager.GetString("ExportAlarmsCommandName", resourceCulture);
            }
        }

        internal static string ExportCompletedSuccessfully_Text {
            get {
                return ResourceManager.GetString("ExportCompletedSuccessfully_Text", resourceCulture);
            }
        }

        internal static string ExportCompletedWithErrors_Text {
            get {
                return ResourceManager.GetString("ExportCompletedWithErrors_Text", resourceCulture);
            }
        }

        internal static string ExportMessageCategory {
            get {
                return ResourceManager.GetString("ExportMessageCategory", resourceCulture);
            }
        }

        internal static string ExportTextListNotFound_Error {
            get {
                return ResourceManager.GetString("ExportTextListNotFound_Error", resourceCulture);
            }
        }

        internal static string GlobalUniqueAlarmIds {
            get {
                return ResourceManager.GetString("GlobalUniqueAlarmIds", resourceCulture);
            }
        }

        internal static string ImageIDNotFound {
            get {
                return ResourceManager.GetString("ImageIDNotFound", resourceCulture);
            }
        }

        internal static string ImportAlarmsAction_Description {
            get {
                return ResourceManager.GetString("ImportAlarmsAction_Description", resourceCulture);
            }
        }

        internal static string ImportAlarmsCommandDescription {
            get {
                return ResourceManager.GetString("ImportAlarmsCommandDescription", resourceCulture);
            }
        }

        internal static string ImportAlarmsCommandName {
            get {
                return ResourceManager.GetString("ImportAlarmsCommandName", resourceCulture);
            }
        }

        internal static string ImportAlarmsPrompt_Text {
            get {
                return ResourceManager.GetString("ImportAlarmsPrompt_Text", resourceCulture);
            }
        }

        internal static string ImportColumn_Text {
            get {
                return ResourceManager.GetString("ImportColumn_Text", resourceCulture);
            }
        }

        internal static string ImportCompletedSuccessfully_Error {
            get {
                return ResourceManager.GetString("ImportCompletedSuccessfully_Error", resourceCulture);
            }
        }

        internal static string ImportCompletedSuccessfully_Text {
            get {
                return ResourceManager.GetString("ImportCompletedSuccessfully_Text", resourceCulture);
            }
        }

        internal static string ImportCompletedSuccessfully_Warning {
            get {
                return ResourceManager.GetString("ImportCompletedSuccessfully_Warning", resourceCulture);
            }
        }

        internal static string ImportDuplicateAlarmID_Error {
            get {
                return ResourceManager.GetString("ImportDuplicateAlarmID_Error", resourceCulture);
            }
        }

        internal static string ImportDuplicateLanguage_Error {
            get {
                return ResourceManager.GetString("ImportDuplicateLanguage_Error", resourceCulture);
            }
        }

        internal static string ImportMessageCategory {
            get {
                return ResourceManager.GetString("ImportMessageCategory", resourceCulture);
            }
        }

        internal static string ImportNoAlarmClassesAvailable_Error {
            get {
                return ResourceManager.GetString("ImportNoAlarmClassesAvailable_Error", resourceCulture);
            }
        }

        internal static string ImportNoEditableAlarmgroupObject_Error {
            get {
                return ResourceManager.GetString("ImportNoEditableAlarmgroupObject_Error", resourceCulture);
            }
        }

        internal static string ImportNoEditableTextListObject_Error {
            get {
                return ResourceManager.GetString("ImportNoEditableTextListObject_Error", resourceCulture);
            }
        }

        internal static string ImportRequiredColumnMissing_Error {
            get {
                return ResourceManager.GetString("ImportRequiredColumnMissing_Error", resourceCulture);
            }
        }

        internal static string ImportRow_Text {
            get {
                return ResourceManager.GetString("ImportRow_Text", resourceCulture);
            }
        }

        internal static string ImportUnknownAlarmClass_Error {
            get {
                return ResourceManager.GetString("ImportUnknownAlarmClass_Error", resourceCulture);
            }
        }

        internal static string ImportUnknownColumn_Error {
            get {
                return ResourceManager.GetString("ImportUnknownColumn_Error", resourceCulture);
            }
        }

        internal static string ImportUnknownObservationType_Error {
            get {
                return ResourceManager.GetString("ImportUnknownObservationType_Error", resourceCulture);
            }
        }

        internal static string ImportUnusedToken_Error {
            get {
                return ResourceManager.GetString("ImportUnusedToken_Error", resourceCulture);
            }
        }

        internal static string ImportWrongColumnOrder_Error {
            get {
                return ResourceManager.GetString("ImportWrongColumnOrder_Error", resourceCulture);
            }
        }

        internal static string ImportWrongColumnOrderAdditionalMessage_Error {
            get {
                return ResourceManager.GetString("ImportWrongColumnOrderAdditionalMessage_Error", resourceCulture);
            }
        }

        internal static string InsertAlarmNotificationTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("InsertAlarmNotificationTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string InsertAlarmTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("InsertAlarmTreeTableNodeAction_Description", resourceCulture);
            }
        }

        internal static string InvalidAdditionalParameterPOUType_Error {
            get {
                return ResourceManager.GetString("InvalidAdditionalParameterPOUType_Error", resourceCulture);
            }
        }

        internal static string InvalidAttributeSyntax_Error {
            get {
                return ResourceManager.GetString("InvalidAttributeSyntax_Error", resourceCulture);
            }
        }

        internal static string InvalidExpression_Error {
            get {
                return ResourceManager.GetString("InvalidExpression_Error", resourceCulture);
            }
        }

        internal static string InvalidID_Error {
            get {
                return ResourceManager.GetString("InvalidID_Error", resourceCulture);
            }
        }

        internal static string MapToLocal_Info {
            get {
                return ResourceManager.GetString("MapToLocal_Info", resourceCulture);
            }
        }

        internal static string MapToLocalAlarmClassAction_Description {
            get {
                return ResourceManager.GetString("MapToLocalAlarmClassAction_Description", resourceCulture);
            }
        }

        internal static string MaxStorageNumAlarmsExceeded_Error {
            get {
                return ResourceManager.GetString("MaxStorageNumAlarmsExceeded_Error", resourceCulture);
            }
        }

        internal static string MaxStorageSizeExceeded_Error {
            get {
                return ResourceManager.GetString("MaxStorageSizeExceeded_Error", resourceCulture);
            }
        }

        internal static string MessageCategory_Text {
            get {
                return ResourceManager.GetString("MessageCategory_Text", resourceCulture);
            }
        }

        internal static string MsgBox_UpdateAllDuplicateInternalIDs {
            get {
                return ResourceManager.GetString("MsgBox_UpdateAllDuplicateInternalIDs", resourceCulture);
            }
        }

        internal static string NoAlarmClasses_Error {
            get {
                return ResourceManager.GetString("NoAlarmClasses_Error", resourceCulture);
            }
        }

        internal static string NoAlarmClassSelected_Error {
            get {
                return ResourceManager.GetString("NoAlarmClassSelected_Error", resourceCulture);
            }
        }

        internal static string NoFound_Text {
            get {
                return ResourceManager.GetString("NoFound_Text", resourceCulture);
            }
        }

        internal static string NotAvailable_Text {
            get {
                return ResourceManager.GetString("NotAvailable_Text", resourceCulture);
            }
        }

        internal static string NotExisting {
            get {
                return ResourceManager.GetString("NotExisting", resourceCulture);
            }
        }

        internal static string NotificationTableAction_Label {
            get {
                return ResourceManager.GetString("NotificationTableAction_Label", resourceCulture);
            }
        }

        internal static string NotificationTableDeactivate_Label {
            get {
                return ResourceManager.GetString("NotificationTableDeactivate_Label", resourceCulture);
            }
        }

        internal static string NotificationTableDetails_Label {
            get {
                return ResourceManager.GetString("NotificationTableDetails_Label", resourceCulture);
            }
        }

        internal static string PlaceholderAlarmDocumentation_Text {
            get {
                return ResourceManager.GetString("PlaceholderAlarmDocumentation_Text", resourceCulture);
            }
        }

        internal static string PlaceholderCategory_Name {
            get {
                return ResourceManager.GetString("PlaceholderCategory_Name", resourceCulture);
            }
        }

        internal static string PlaceholderStateDocumentation_Text {
            get {
                return ResourceManager.GetString("PlaceholderStateDocumentation_Text", resourceCulture);
            }
        }

        internal static string PleaseEnterExpressionToAssign_Text {
            get {
                return ResourceManager.GetString("PleaseEnterExpressionToAssign_Text", resourceCulture);
            }
        }

        internal static string PleaseEnterText_Text {
            get {
                return ResourceManager.GetString("PleaseEnterText_Text", resourceCulture);
            }
        }

        internal static string PleaseSelect_Text {
            get {
                return ResourceManager.GetString("PleaseSelect_Text", resourceCulture);
            }
        }

        internal static string ReferencedAlarmNotFound_Error {
            get {
                return ResourceManager.GetString("ReferencedAlarmNotFound_Error", resourceCulture);
            }
        }

        internal static string RemoteAlarmClasses {
            get {
                return ResourceManager.GetString("RemoteAlarmClasses", resourceCulture);
            }
        }

        internal static string RemoteAlarmGroups {
            get {
                return ResourceManager.GetString("RemoteAlarmGroups", resourceCulture);
            }
        }

        internal static string RemoteAlarmsAddAlarmClassesAndGroups_Error {
            get {
                return ResourceManager.GetString("RemoteAlarmsAddAlarmClassesAndGroups_Error", resourceCulture);
            }
        }

        internal static string RemoteAlarmsColumnNameGroupsAndClasses {
            get {
                return ResourceManager.GetString("RemoteAlarmsColumnNameGroupsAndClasses", resourceCulture);
            }
        }

        internal static string RemoteAlarmsColumnNameMapToLocal {
            get {
                return ResourceManager.GetString("RemoteAlarmsColumnNameMapToLocal", resourceCulture);
            }
        }

        internal static string RemoteAlarmsCountAlarmMessages {
            get {
                return ResourceManager.GetString("RemoteAlarmsCountAlarmMessages", resourceCulture);
            }
        }

        internal static string RemoteAlarmsCountAlarms {
            get {
                return ResourceManager.GetString("RemoteAlarmsCountAlarms", resourceCulture);
            }
        }

        internal static string RemoteAlarmsCountLatchVars {
            get {
                return ResourceManager.GetString("RemoteAlarmsCountLatchVars", resourceCulture);
            }
        }

        internal static string RemoteAlarmsEditor_Description {
            get {
                return ResourceManager.GetString("RemoteAlarmsEditor_Description", resourceCulture);
            }
        }

        internal static string RemoteAlarmsEditor_Name {
            get {
                return ResourceManager.GetString("RemoteAlarmsEditor_Name", resourceCulture);
            }
        }

        internal static string RemoveLatchVarColumnCommandDescription {
            get {
                return ResourceManager.GetString("RemoveLatchVarColumnCommandDescription", resourceCulture);
            }
        }

        internal static string RemoveLatchVarColumnCommandName {
            get {
                return ResourceManager.GetString("RemoveLatchVarColumnCommandName", resourceCulture);
            }
        }

        internal static string RemoveLatchVariableAction_Description {
            get {
                return ResourceManager.GetString("RemoveLatchVariableAction_Description", resourceCulture);
            }
        }

        internal static string RemoveMessageAction_Description {
            get {
                return ResourceManager.GetString("RemoveMessageAction_Description", resourceCulture);
            }
        }

        internal static string RemoveMessageColumnCommandDescription {
            get {
                return ResourceManager.GetString("RemoveMessageColumnCommandDescription", resourceCulture);
            }
        }

        internal static string RemoveMessageColumnCommandName {
            get {
                return ResourceManager.GetString("RemoveMessageColumnCommandName", resourceCulture);
            }
        }

        internal static string SelectAtLeastOneTransistion_Error {
            get {
                return ResourceManager.GetString("SelectAtLeastOneTransistion_Error", resourceCulture);
            }
        }

        internal static string SelectExecutable_Title {
            get {
                return ResourceManager.GetString("SelectExecutable_Title", resourceCulture);
            }
        }

        internal static string TemplateInstanceDeleted {
            get {
                return ResourceManager.GetString("TemplateInstanceDeleted", resourceCulture);
            }
        }

        internal static string TextListNotFound_Error {
            get {
                return ResourceManager.GetString("TextListNotFound_Error", resourceCulture);
            }
        }

        internal static string TextListNotFound2_Error {
            get {
                return ResourceManager.GetString("TextListNotFound2_Error", resourceCulture);
            }
        }

        internal static string TextListRowIDNotFound_Error {
            get {
                return ResourceManager.GetString("TextListRowIDNotFound_Error", resourceCulture);
            }
        }

        internal static string TimeLiteralOrEmptyExpected {
            get {
                return ResourceManager.GetString("TimeLiteralOrEmptyExpected", resourceCulture);
            }
        }

        internal static string ToggleCreateCommandDescription {
            get {
                return ResourceManager.GetString("ToggleCreateCommandDescription", resourceCulture);
            }
        }

        internal static string ToggleCreateCommandName {
            get {
                return ResourceManager.GetString("ToggleCreateCommandName", resourceCulture);
            }
        }

        internal static string ToggleCreateCommandStateSelect {
            get {
                return ResourceManager.GetString("ToggleCreateCommandStateSelect", resourceCulture);
            }
        }

        internal static string ToggleCreateCommandStateUnselect {
            get {
                return ResourceManager.GetString("ToggleCreateCommandStateUnselect", resourceCulture);
            }
        }

        internal static string TypeNotFound_Error {
            get {
                return ResourceManager.GetString("TypeNotFound_Error", resourceCulture);
            }
        }

        internal static string UnsupportedType_Error {
            get {
                return ResourceManager.GetString("UnsupportedType_Error", resourceCulture);
            }
        }

        internal static string UpdateRemoteAlarmTreeTableNodeAction_Description {
            get {
                return ResourceManager.GetString("UpdateRemoteAlarmTreeTableNodeAction_Description", resourceCulture);
            }
        }
    }
}
