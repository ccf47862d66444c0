/*
 * Serves the online manager's user-facing texts by name from the embedded Strings resources, with
 * one read-only static property per resource key. Every property calls GetString on a single
 * lazily built ResourceManager and passes the shared Culture, so each read does a fresh lookup
 * that follows whatever Culture holds at that moment. The manager is created on the first read of
 * any text and reused afterwards. A key missing from every resource set makes its property return
 * null instead of throwing. Missing embedded resources surface as an exception on the first
 * lookup, not when the manager is built.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The online manager's texts, read from Strings.resx (no part held them; the texts are written from their names
    /// and uses).
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Stays null until the first read of ResourceManager. Because it is static, every property
        /// and every caller in the process share the one instance it ends up holding.
        /// </summary>
        private static ResourceManager s_resourceManager;

        /// <summary>
        /// Every text property goes through this getter, so the first text read anywhere pays for
        /// building the manager, and later reads only test the field.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            // Two threads reading for the first time at once can each build a manager here. Both
            // read the same embedded resources, and the field keeps whichever assignment lands
            // last, so the texts returned are the same either way.
            get
            {
                // Nothing in this class resets the field, so once it is set every later read skips
                // construction.
                if (s_resourceManager == null)
                {
                    // The base name must equal the manifest name of the embedded neutral
                    // resources, and satellite assemblies for other cultures are looked up
                    // relative to the assembly that holds Strings. A wrong name does not fail
                    // here. It fails with MissingManifestResourceException on the first GetString
                    // call.
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.OnlineManager.Strings", typeof(Strings).Assembly);
                }
                // The shared instance is handed out as is, so a caller can also call GetString
                // with a key that has no property here, under the same culture fallback.
                return s_resourceManager;
            }
        }

        /// <summary>
        /// Null by default, in which case GetString uses the calling thread's CurrentUICulture. It
        /// is static, so setting it changes the language of every later read on every thread, not
        /// only the setter's. Example: with Culture set to fr-CA, a lookup tries fr-CA, then fr,
        /// then the neutral resources in the main assembly.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// The key is the property name spelled exactly. Lookup is case-sensitive by default, so
        /// renaming the resource entry without changing this string makes the property return null
        /// rather than throw.
        /// </summary>
        internal static string AppInvalidException => ResourceManager.GetString("AppInvalidException", Culture);

        /// <summary>
        /// Nothing is cached at this level, so two reads with a Culture change between them can
        /// return texts in two languages. ResourceManager keeps the resource sets it has loaded, so
        /// repeated reads do not reload them.
        /// </summary>
        internal static string ApplicationNotLoggedIn => ResourceManager.GetString("ApplicationNotLoggedIn", Culture);

        internal static string BPCond_VarUnknown => ResourceManager.GetString("BPCond_VarUnknown", Culture);

        /// <summary>
        /// Underscores are matched character for character. This key and GB_Pattern, KB_Pattern and
        /// MB_Pattern further down are four separate entries, each looked up on its own.
        /// </summary>
        internal static string B_Pattern => ResourceManager.GetString("B_Pattern", Culture);

        internal static string BreakpointCodeTooComplex => ResourceManager.GetString("BreakpointCodeTooComplex", Culture);

        /// <summary>
        /// This key and BreakpointCodeTooComplex are independent entries, so editing one text or
        /// translating it leaves the other unchanged.
        /// </summary>
        internal static string BreakpointConditionTooComplex => ResourceManager.GetString("BreakpointConditionTooComplex", Culture);

        internal static string BreakpointNotDeleted => ResourceManager.GetString("BreakpointNotDeleted", Culture);

        /// <summary>
        /// Like every property here, this does not cache its result, so a satellite assembly
        /// deployed for the current culture is used by the next read with no restart of this class.
        /// </summary>
        internal static string BreakpointNotSet => ResourceManager.GetString("BreakpointNotSet", Culture);

        internal static string CodeToExecCompileErrors => ResourceManager.GetString("CodeToExecCompileErrors", Culture);

        internal static string CommBufferSizeInvalid => ResourceManager.GetString("CommBufferSizeInvalid", Culture);

        internal static string CommunicationError => ResourceManager.GetString("CommunicationError", Culture);

        internal static string CommunicationErrorByName => ResourceManager.GetString("CommunicationErrorByName", Culture);

        internal static string CommunicationErrorByNumber => ResourceManager.GetString("CommunicationErrorByNumber", Culture);

        internal static string CompactDownloadFailedOverlapping => ResourceManager.GetString("CompactDownloadFailedOverlapping", Culture);

        internal static string ConvertingRawValueFailed => ResourceManager.GetString("ConvertingRawValueFailed", Culture);

        /// <summary>
        /// This key and the next spell "Bootproject" with different casing. Since lookup does not
        /// ignore case, each resource entry must keep exactly the casing written here.
        /// </summary>
        internal static string CreateBootProjectNotImplemented => ResourceManager.GetString("CreateBootProjectNotImplemented", Culture);

        internal static string CreateBootprojectFailed => ResourceManager.GetString("CreateBootprojectFailed", Culture);

        internal static string CreateDirectoryFailed => ResourceManager.GetString("CreateDirectoryFailed", Culture);

        internal static string DeleteDenied => ResourceManager.GetString("DeleteDenied", Culture);

        /// <summary>
        /// Each property is expression-bodied with no setter, so callers can only read texts.
        /// Changing a text means changing the resource entry, not this class.
        /// </summary>
        internal static string DeviceNotConnected => ResourceManager.GetString("DeviceNotConnected", Culture);

        internal static string DeviceNotLoggedIn => ResourceManager.GetString("DeviceNotLoggedIn", Culture);

        internal static string DeviceNotReadyYet => ResourceManager.GetString("DeviceNotReadyYet", Culture);

        internal static string DirectoryInfoFailed => ResourceManager.GetString("DirectoryInfoFailed", Culture);

        internal static string Disconnect_Inactivity => ResourceManager.GetString("Disconnect_Inactivity", Culture);

        internal static string DownloadCancel => ResourceManager.GetString("DownloadCancel", Culture);

        internal static string DownloadException => ResourceManager.GetString("DownloadException", Culture);

        internal static string DownloadFailed => ResourceManager.GetString("DownloadFailed", Culture);

        /// <summary>
        /// No prefix fallback exists between keys. If DownloadFailedWithDetails is absent for every
        /// culture, this returns null and does not fall back to DownloadFailed.
        /// </summary>
        internal static string DownloadFailedWithDetails => ResourceManager.GetString("DownloadFailedWithDetails", Culture);

        internal static string ErrAppHasActiveBreakpoint => ResourceManager.GetString("ErrAppHasActiveBreakpoint", Culture);

        internal static string ErrAppHasActiveForces => ResourceManager.GetString("ErrAppHasActiveForces", Culture);

        internal static string ErrAppImplementationTooOld => ResourceManager.GetString("ErrAppImplementationTooOld", Culture);

        internal static string ErrAppIsFlowEnabled => ResourceManager.GetString("ErrAppIsFlowEnabled", Culture);

        internal static string ErrAppIsInWrongOperatingState => ResourceManager.GetString("ErrAppIsInWrongOperatingState", Culture);

        internal static string ErrAppLoadingCIntegrationModules => ResourceManager.GetString("ErrAppLoadingCIntegrationModules", Culture);

        internal static string ErrAppNotInRun => ResourceManager.GetString("ErrAppNotInRun", Culture);

        internal static string ErrBootProjectDoesNotMatch => ResourceManager.GetString("ErrBootProjectDoesNotMatch", Culture);

        internal static string ErrCheckIdNotSupported => ResourceManager.GetString("ErrCheckIdNotSupported", Culture);

        internal static string ErrClientAlreadyLoggedIn_HostName => ResourceManager.GetString("ErrClientAlreadyLoggedIn_HostName", Culture);

        /// <summary>
        /// A separate entry from ErrClientAlreadyLoggedIn_HostName. Choosing between the two is up
        /// to the caller, since both are plain lookups.
        /// </summary>
        internal static string ErrClientAlreadyLoggedIn_UserHostName => ResourceManager.GetString("ErrClientAlreadyLoggedIn_UserHostName", Culture);

        internal static string ErrCmdGroupNotFound => ResourceManager.GetString("ErrCmdGroupNotFound", Culture);

        internal static string ErrDiskFull => ResourceManager.GetString("ErrDiskFull", Culture);

        internal static string ErrFailedToLoadGateways => ResourceManager.GetString("ErrFailedToLoadGateways", Culture);

        internal static string ErrFileTransferDuplicate => ResourceManager.GetString("ErrFileTransferDuplicate", Culture);

        /// <summary>
        /// The suffix belongs to the key. GetString returns the stored text unformatted, so filling
        /// any placeholders is left to whoever formats the result.
        /// </summary>
        internal static string ErrInvalidAppName_1 => ResourceManager.GetString("ErrInvalidAppName_1", Culture);

        internal static string ErrInvalidResultPackage => ResourceManager.GetString("ErrInvalidResultPackage", Culture);

        internal static string ErrInvalidSyncFileDownloadReason_0 => ResourceManager.GetString("ErrInvalidSyncFileDownloadReason_0", Culture);

        /// <summary>
        /// Read the same way as any other key. The whole name, suffixes included, has to match the
        /// resource entry exactly.
        /// </summary>
        internal static string ErrInvalidSyncFileDownload_0_1_2_3 => ResourceManager.GetString("ErrInvalidSyncFileDownload_0_1_2_3", Culture);

        internal static string ErrInvalidTriggerLevelSize_3 => ResourceManager.GetString("ErrInvalidTriggerLevelSize_3", Culture);

        internal static string ErrInvalidTriggerLevel_1 => ResourceManager.GetString("ErrInvalidTriggerLevel_1", Culture);

        internal static string ErrInvalidVarRef => ResourceManager.GetString("ErrInvalidVarRef", Culture);

        internal static string ErrLoadingProviderTags => ResourceManager.GetString("ErrLoadingProviderTags", Culture);

        internal static string ErrNetFailed => ResourceManager.GetString("ErrNetFailed", Culture);

        internal static string ErrNetInvalidPkg => ResourceManager.GetString("ErrNetInvalidPkg", Culture);

        internal static string ErrNetMsgSize => ResourceManager.GetString("ErrNetMsgSize", Culture);

        internal static string ErrNetNoRoute => ResourceManager.GetString("ErrNetNoRoute", Culture);

        internal static string ErrNetNotConnected => ResourceManager.GetString("ErrNetNotConnected", Culture);

        /// <summary>
        /// Lookup follows the culture chain per key. If the current culture's satellite lacks this
        /// entry but the neutral resources hold it, the neutral text is returned.
        /// </summary>
        internal static string ErrNetProtocolID => ResourceManager.GetString("ErrNetProtocolID", Culture);

        internal static string ErrNetTimeout => ResourceManager.GetString("ErrNetTimeout", Culture);

        internal static string ErrNoBufferSizeException => ResourceManager.GetString("ErrNoBufferSizeException", Culture);

        internal static string ErrNoDiskSpaceOnDevice => ResourceManager.GetString("ErrNoDiskSpaceOnDevice", Culture);

        internal static string ErrNoDownloadInfo => ResourceManager.GetString("ErrNoDownloadInfo", Culture);

        internal static string ErrNoTargetByteOrder => ResourceManager.GetString("ErrNoTargetByteOrder", Culture);

        internal static string ErrNotSupported => ResourceManager.GetString("ErrNotSupported", Culture);

        internal static string ErrPasswordExpired => ResourceManager.GetString("ErrPasswordExpired", Culture);

        internal static string ErrPasswordPolicyCheckFailed => ResourceManager.GetString("ErrPasswordPolicyCheckFailed", Culture);

        internal static string ErrTls_GeneralError => ResourceManager.GetString("ErrTls_GeneralError", Culture);

        /// <summary>
        /// Mixed prefixes such as Err_ and Err are distinct characters in the key, so
        /// Err_AccessLevel_UserName and a key written without the underscore would be two different
        /// entries.
        /// </summary>
        internal static string Err_AccessLevel_UserName => ResourceManager.GetString("Err_AccessLevel_UserName", Culture);

        internal static string Err_CHS_EncryptionNotReadyYet => ResourceManager.GetString("Err_CHS_EncryptionNotReadyYet", Culture);

        internal static string Err_CHS_UnencryptedCommNotSupported => ResourceManager.GetString("Err_CHS_UnencryptedCommNotSupported", Culture);

        internal static string Err_DevDescMightBeTooOld => ResourceManager.GetString("Err_DevDescMightBeTooOld", Culture);

        internal static string Err_Duplicate => ResourceManager.GetString("Err_Duplicate", Culture);

        internal static string Err_EnforcedUsermanagementNotActivated => ResourceManager.GetString("Err_EnforcedUsermanagementNotActivated", Culture);

        internal static string Err_MaxSourceDownloadSizeExceeded => ResourceManager.GetString("Err_MaxSourceDownloadSizeExceeded", Culture);

        internal static string Err_NoObject => ResourceManager.GetString("Err_NoObject", Culture);

        /// <summary>
        /// Evaluated on every access, so code that reads this in a retry loop performs one lookup
        /// per pass. The loaded resource set is reused, so no file access is repeated.
        /// </summary>
        internal static string Err_OperationAborted_TooManyRetries => ResourceManager.GetString("Err_OperationAborted_TooManyRetries", Culture);

        internal static string Err_OperationDenied => ResourceManager.GetString("Err_OperationDenied", Culture);

        internal static string Err_ReadPropNoGet => ResourceManager.GetString("Err_ReadPropNoGet", Culture);

        internal static string Err_ServiceRequires35160 => ResourceManager.GetString("Err_ServiceRequires35160", Culture);

        internal static string Err_UnsupportedOperator_1 => ResourceManager.GetString("Err_UnsupportedOperator_1", Culture);

        internal static string Err_WritePropNoSet => ResourceManager.GetString("Err_WritePropNoSet", Culture);

        internal static string ErrorForceFailed_NoMemory => ResourceManager.GetString("ErrorForceFailed_NoMemory", Culture);

        internal static string ErrorInvalidParameter => ResourceManager.GetString("ErrorInvalidParameter", Culture);

        /// <summary>
        /// This key and ErrorSyncServiceFailedChannelNotConnected below are read independently.
        /// Neither depends on the other being present.
        /// </summary>
        internal static string ErrorSyncServiceFailedChannelIsBusy => ResourceManager.GetString("ErrorSyncServiceFailedChannelIsBusy", Culture);

        internal static string ErrorSyncServiceFailedChannelNotConnected => ResourceManager.GetString("ErrorSyncServiceFailedChannelNotConnected", Culture);

        internal static string Error_ApplicationInReadOnlyMode => ResourceManager.GetString("Error_ApplicationInReadOnlyMode", Culture);

        internal static string Error_LicenseExceeded => ResourceManager.GetString("Error_LicenseExceeded", Culture);

        internal static string Error_PwdTooLong => ResourceManager.GetString("Error_PwdTooLong", Culture);

        internal static string Error_SignatureMismatch => ResourceManager.GetString("Error_SignatureMismatch", Culture);

        internal static string ExecuteBrowserCommandFailed => ResourceManager.GetString("ExecuteBrowserCommandFailed", Culture);

        internal static string FailedSettingNewOperatingMode => ResourceManager.GetString("FailedSettingNewOperatingMode", Culture);

        internal static string FileCRCError => ResourceManager.GetString("FileCRCError", Culture);

        internal static string FileNotValid => ResourceManager.GetString("FileNotValid", Culture);

        internal static string FileOperationFailed => ResourceManager.GetString("FileOperationFailed", Culture);

        internal static string FileSizeError => ResourceManager.GetString("FileSizeError", Culture);

        internal static string FileTransferError => ResourceManager.GetString("FileTransferError", Culture);

        /// <summary>
        /// FileTransferError above and this key are unrelated entries for ResourceManager. A
        /// missing one of them does not affect the other.
        /// </summary>
        internal static string FileTransferError_NotSupported => ResourceManager.GetString("FileTransferError_NotSupported", Culture);

        internal static string FlowControl_NotSupported => ResourceManager.GetString("FlowControl_NotSupported", Culture);

        internal static string GB_Pattern => ResourceManager.GetString("GB_Pattern", Culture);

        internal static string GatewayNotConnected => ResourceManager.GetString("GatewayNotConnected", Culture);

        internal static string GenerateCodeFailed => ResourceManager.GetString("GenerateCodeFailed", Culture);

        internal static string GetFileInfoFailed => ResourceManager.GetString("GetFileInfoFailed", Culture);

        /// <summary>
        /// The lowercase "by" is part of the key, so the resource entry must be written
        /// InteractiveLoginCancelledbyUser and not with a capital B.
        /// </summary>
        internal static string InteractiveLoginCancelledbyUser => ResourceManager.GetString("InteractiveLoginCancelledbyUser", Culture);

        internal static string InteractiveLoginFailedGenericError => ResourceManager.GetString("InteractiveLoginFailedGenericError", Culture);

        internal static string InteractiveLoginTimedOut => ResourceManager.GetString("InteractiveLoginTimedOut", Culture);

        internal static string InteractiveLoginWrongID => ResourceManager.GetString("InteractiveLoginWrongID", Culture);

        internal static string InvalidDeviceRightsManagementEntry => ResourceManager.GetString("InvalidDeviceRightsManagementEntry", Culture);

        internal static string InvalidDeviceUserManagementEntry => ResourceManager.GetString("InvalidDeviceUserManagementEntry", Culture);

        internal static string InvalidFile => ResourceManager.GetString("InvalidFile", Culture);

        internal static string InvalidGatewayConfig => ResourceManager.GetString("InvalidGatewayConfig", Culture);

        /// <summary>
        /// Distinct from ErrInvalidResultPackage above. The two names point at two entries that can
        /// hold different texts.
        /// </summary>
        internal static string InvalidResultPackage => ResourceManager.GetString("InvalidResultPackage", Culture);

        internal static string InvalidResultStructure => ResourceManager.GetString("InvalidResultStructure", Culture);

        internal static string InvalidUserAuthentication => ResourceManager.GetString("InvalidUserAuthentication", Culture);

        internal static string KB_Pattern => ResourceManager.GetString("KB_Pattern", Culture);

        internal static string L7UnknownCmdException => ResourceManager.GetString("L7UnknownCmdException", Culture);

        internal static string LogoutWithForcedValues => ResourceManager.GetString("LogoutWithForcedValues", Culture);

        internal static string MB_Pattern => ResourceManager.GetString("MB_Pattern", Culture);

        internal static string Monitoring_ExpressionTooLarge => ResourceManager.GetString("Monitoring_ExpressionTooLarge", Culture);

        internal static string Monitoring_InCycle => ResourceManager.GetString("Monitoring_InCycle", Culture);

        /// <summary>
        /// Fallback is decided per entry. A satellite that holds Monitoring_InCycle but not this
        /// key returns the localized text for the one and the neutral text for this one.
        /// </summary>
        internal static string Monitoring_InCycle_Descr => ResourceManager.GetString("Monitoring_InCycle_Descr", Culture);

        internal static string Monitoring_InvalidExpression => ResourceManager.GetString("Monitoring_InvalidExpression", Culture);

        internal static string Monitoring_OutOfCycle => ResourceManager.GetString("Monitoring_OutOfCycle", Culture);

        internal static string Monitoring_OutOfCycle_Descr => ResourceManager.GetString("Monitoring_OutOfCycle_Descr", Culture);

        internal static string Monitoring_PropertyByCallNotForUserdef => ResourceManager.GetString("Monitoring_PropertyByCallNotForUserdef", Culture);

        /// <summary>
        /// Culture is read at the moment of access, not captured when the class loads, so setting
        /// it early and reading later gives the new language.
        /// </summary>
        internal static string Monitoring_PropertyMonitoringNotActivated => ResourceManager.GetString("Monitoring_PropertyMonitoringNotActivated", Culture);

        internal static string NotPresent => ResourceManager.GetString("NotPresent", Culture);

        internal static string OnlineUserMgmt_ImportFailed => ResourceManager.GetString("OnlineUserMgmt_ImportFailed", Culture);

        internal static string OnlineUserMgmt_UploadFirst => ResourceManager.GetString("OnlineUserMgmt_UploadFirst", Culture);

        internal static string OnlineUser_CannotRemoveLastAdmin => ResourceManager.GetString("OnlineUser_CannotRemoveLastAdmin", Culture);

        internal static string OnlineUser_ConfigurationDenied => ResourceManager.GetString("OnlineUser_ConfigurationDenied", Culture);

        internal static string OnlineUser_NoUserMgrAvailable => ResourceManager.GetString("OnlineUser_NoUserMgrAvailable", Culture);

        internal static string OnlineUser_WrongPassword => ResourceManager.GetString("OnlineUser_WrongPassword", Culture);

        internal static string OnlineUser_WrongUser => ResourceManager.GetString("OnlineUser_WrongUser", Culture);

        internal static string OnlineVarRef_BufferSizeExceeded => ResourceManager.GetString("OnlineVarRef_BufferSizeExceeded", Culture);

        internal static string OnlineVarRef_ConsistencyError => ResourceManager.GetString("OnlineVarRef_ConsistencyError", Culture);

        /// <summary>
        /// The OnlineVarRef_ keys share a prefix only in their names. ResourceManager does no
        /// grouping, and each property is an independent lookup by exact name.
        /// </summary>
        internal static string OnlineVarRef_DivisionByZero => ResourceManager.GetString("OnlineVarRef_DivisionByZero", Culture);

        internal static string OnlineVarRef_InvalidBranchOffset => ResourceManager.GetString("OnlineVarRef_InvalidBranchOffset", Culture);

        internal static string OnlineVarRef_InvalidVarRef => ResourceManager.GetString("OnlineVarRef_InvalidVarRef", Culture);

        internal static string OnlineVarRef_IoParam => ResourceManager.GetString("OnlineVarRef_IoParam", Culture);

        internal static string OnlineVarRef_NoApp => ResourceManager.GetString("OnlineVarRef_NoApp", Culture);

        internal static string OnlineVarRef_StackOverflow => ResourceManager.GetString("OnlineVarRef_StackOverflow", Culture);

        internal static string OnlineVarRef_StackUnderflow => ResourceManager.GetString("OnlineVarRef_StackUnderflow", Culture);

        internal static string OnlineVarRef_StateArithmeticError => ResourceManager.GetString("OnlineVarRef_StateArithmeticError", Culture);

        /// <summary>
        /// A caller comparing this text to a literal would break once Culture selects another
        /// language, because the returned text changes with it while the key does not.
        /// </summary>
        internal static string OnlineVarRef_StateBad => ResourceManager.GetString("OnlineVarRef_StateBad", Culture);

        internal static string OnlineVarRef_StateException => ResourceManager.GetString("OnlineVarRef_StateException", Culture);

        internal static string OnlineVarRef_StateInvalidArea => ResourceManager.GetString("OnlineVarRef_StateInvalidArea", Culture);

        internal static string OnlineVarRef_StateInvalidIndex => ResourceManager.GetString("OnlineVarRef_StateInvalidIndex", Culture);

        internal static string OnlineVarRef_StateInvalidPointer => ResourceManager.GetString("OnlineVarRef_StateInvalidPointer", Culture);

        internal static string OnlineVarRef_StateMonitoringSuspended => ResourceManager.GetString("OnlineVarRef_StateMonitoringSuspended", Culture);

        internal static string OnlineVarRef_StateNoBP => ResourceManager.GetString("OnlineVarRef_StateNoBP", Culture);

        internal static string OnlineVarRef_StateNotLoggedIn => ResourceManager.GetString("OnlineVarRef_StateNotLoggedIn", Culture);

        /// <summary>
        /// If no entry exists under this key in any reachable resource set, the result is null, and
        /// a caller that calls a method on it gets a NullReferenceException.
        /// </summary>
        internal static string OnlineVarRef_StateNotMonitoredYet => ResourceManager.GetString("OnlineVarRef_StateNotMonitoredYet", Culture);

        internal static string OnlineVarRef_StateOperationDenied => ResourceManager.GetString("OnlineVarRef_StateOperationDenied", Culture);

        internal static string OnlineVarRef_StateTooComplex => ResourceManager.GetString("OnlineVarRef_StateTooComplex", Culture);

        internal static string OnlineVarRef_StateUnknown => ResourceManager.GetString("OnlineVarRef_StateUnknown", Culture);

        internal static string OnlineVarRef_StateUnsupportedOperator => ResourceManager.GetString("OnlineVarRef_StateUnsupportedOperator", Culture);

        internal static string OnlineVarRef_StateUnsupportedType => ResourceManager.GetString("OnlineVarRef_StateUnsupportedType", Culture);

        internal static string OnlineVarRef_StateVoid => ResourceManager.GetString("OnlineVarRef_StateVoid", Culture);

        internal static string OnlineVarRef_WrongFunction => ResourceManager.GetString("OnlineVarRef_WrongFunction", Culture);

        /// <summary>
        /// A text already handed out does not change when Culture changes later. Only reads made
        /// after the change return the other language.
        /// </summary>
        internal static string OperatingModeDebug => ResourceManager.GetString("OperatingModeDebug", Culture);

        internal static string OperatingModeLocked => ResourceManager.GetString("OperatingModeLocked", Culture);

        internal static string OperatingModeOperational => ResourceManager.GetString("OperatingModeOperational", Culture);

        internal static string OutOfMemory => ResourceManager.GetString("OutOfMemory", Culture);

        /// <summary>
        /// GetString throws InvalidOperationException when the entry under the name exists but is
        /// not a string, so every key read here must hold text in the resources.
        /// </summary>
        internal static string OverrideFile => ResourceManager.GetString("OverrideFile", Culture);

        internal static string PackageTooSmall => ResourceManager.GetString("PackageTooSmall", Culture);

        internal static string PlcShellErr_AccessDenied => ResourceManager.GetString("PlcShellErr_AccessDenied", Culture);

        internal static string PlcShellErr_CommandCanceled => ResourceManager.GetString("PlcShellErr_CommandCanceled", Culture);

        internal static string PlcShellErr_ExecuteCommandFailed => ResourceManager.GetString("PlcShellErr_ExecuteCommandFailed", Culture);

        internal static string PlcShellErr_UnknownError => ResourceManager.GetString("PlcShellErr_UnknownError", Culture);

        internal static string PlcShellErr_UnknownService => ResourceManager.GetString("PlcShellErr_UnknownService", Culture);

        internal static string ProgressDisconnectDevices => ResourceManager.GetString("ProgressDisconnectDevices", Culture);

        internal static string ProgressDownloading => ResourceManager.GetString("ProgressDownloading", Culture);

        /// <summary>
        /// ProgressDownloading and ProgressDownloadingOld are separate entries, and neither is
        /// derived from the other.
        /// </summary>
        internal static string ProgressDownloadingOld => ResourceManager.GetString("ProgressDownloadingOld", Culture);

        internal static string ProgressFinishDownload => ResourceManager.GetString("ProgressFinishDownload", Culture);

        internal static string ProgressLogoutApplications => ResourceManager.GetString("ProgressLogoutApplications", Culture);

        internal static string Prompt_AddressChangedForTrackedName => ResourceManager.GetString("Prompt_AddressChangedForTrackedName", Culture);

        internal static string Prompt_CloseEditorButPreparedValues => ResourceManager.GetString("Prompt_CloseEditorButPreparedValues", Culture);

        internal static string RenameFailed => ResourceManager.GetString("RenameFailed", Culture);

        internal static string ResetOriginError_InconsistentConfiguration => ResourceManager.GetString("ResetOriginError_InconsistentConfiguration", Culture);

        internal static string ResetOriginOption_Certificates => ResourceManager.GetString("ResetOriginOption_Certificates", Culture);

        internal static string ResetOriginOption_PlcLogic => ResourceManager.GetString("ResetOriginOption_PlcLogic", Culture);

        internal static string ResetOriginOption_UserMgr => ResourceManager.GetString("ResetOriginOption_UserMgr", Culture);

        internal static string RightsMgmtUploadFailed => ResourceManager.GetString("RightsMgmtUploadFailed", Culture);

        internal static string RuntimeNotification => ResourceManager.GetString("RuntimeNotification", Culture);

        /// <summary>
        /// Read apart from RuntimeNotification above, so callers that need both texts perform two
        /// lookups with the same Culture.
        /// </summary>
        internal static string RuntimeNotificationDetails => ResourceManager.GetString("RuntimeNotificationDetails", Culture);

        internal static string SeePlcLogPage => ResourceManager.GetString("SeePlcLogPage", Culture);

        internal static string SendingDownloadInfo => ResourceManager.GetString("SendingDownloadInfo", Culture);

        internal static string SyncFilesBytes => ResourceManager.GetString("SyncFilesBytes", Culture);

        internal static string SyncFilesDownloadInfo => ResourceManager.GetString("SyncFilesDownloadInfo", Culture);

        internal static string SyncFilesDownloadRequires3550 => ResourceManager.GetString("SyncFilesDownloadRequires3550", Culture);

        internal static string SyncFilesDownloading => ResourceManager.GetString("SyncFilesDownloading", Culture);

        internal static string SyncFilesFailed => ResourceManager.GetString("SyncFilesFailed", Culture);

        internal static string SyncFilesFinished => ResourceManager.GetString("SyncFilesFinished", Culture);

        internal static string SyncFilesInit => ResourceManager.GetString("SyncFilesInit", Culture);

        /// <summary>
        /// TargetMismatch and TargetMismatchWithDetails below are chosen by the caller. This class
        /// only maps each name to its own entry.
        /// </summary>
        internal static string TargetMismatch => ResourceManager.GetString("TargetMismatch", Culture);

        internal static string TargetMismatchWithDetails => ResourceManager.GetString("TargetMismatchWithDetails", Culture);

        internal static string UnknownByteOrder => ResourceManager.GetString("UnknownByteOrder", Culture);

        /// <summary>
        /// The neutral resources in the main assembly are the last fallback. An entry missing there
        /// cannot be supplied by any satellite for a parent culture.
        /// </summary>
        internal static string UnresolvedApplicationException => ResourceManager.GetString("UnresolvedApplicationException", Culture);

        internal static string UnresolvedReferencesException => ResourceManager.GetString("UnresolvedReferencesException", Culture);

        internal static string UploadCancel => ResourceManager.GetString("UploadCancel", Culture);

        internal static string UserMgmtUploadFailed => ResourceManager.GetString("UserMgmtUploadFailed", Culture);

        internal static string WarningProjectClosing => ResourceManager.GetString("WarningProjectClosing", Culture);

        internal static string Warning_DongleEncryption_Unsecure => ResourceManager.GetString("Warning_DongleEncryption_Unsecure", Culture);

        internal static string WinkFailed => ResourceManager.GetString("WinkFailed", Culture);

        internal static string WrongAnswer => ResourceManager.GetString("WrongAnswer", Culture);

        internal static string WrongTargetSetting => ResourceManager.GetString("WrongTargetSetting", Culture);

        internal static string X509DeviceAbortedDownload => ResourceManager.GetString("X509DeviceAbortedDownload", Culture);

        internal static string X509DeviceAbortedOnlineChange => ResourceManager.GetString("X509DeviceAbortedOnlineChange", Culture);

        /// <summary>
        /// The X509Err_ keys are looked up one by one like every other entry. Adding a new one
        /// needs both a resource entry and a property with the same exact name.
        /// </summary>
        internal static string X509Err_DecryptCertMissing => ResourceManager.GetString("X509Err_DecryptCertMissing", Culture);

        internal static string X509Err_DecryptFailed => ResourceManager.GetString("X509Err_DecryptFailed", Culture);

        internal static string X509Err_NotEncrypted => ResourceManager.GetString("X509Err_NotEncrypted", Culture);

        internal static string X509Err_NotEncryptedAndSigned => ResourceManager.GetString("X509Err_NotEncryptedAndSigned", Culture);

        internal static string X509Err_SignatureCertUntrusted => ResourceManager.GetString("X509Err_SignatureCertUntrusted", Culture);

        internal static string X509Err_SignatureInvalid => ResourceManager.GetString("X509Err_SignatureInvalid", Culture);

        internal static string X509Err_SignatureMissing => ResourceManager.GetString("X509Err_SignatureMissing", Culture);

        /// <summary>
        /// Help texts and error texts use the same manager and Culture, so both come back in the
        /// same language for a given read.
        /// </summary>
        internal static string X509Help_CheckEncryptionSettings => ResourceManager.GetString("X509Help_CheckEncryptionSettings", Culture);

        internal static string X509Help_SelectDifferentSignatureCert => ResourceManager.GetString("X509Help_SelectDifferentSignatureCert", Culture);

        internal static string X509OpAborted_MissingFeatureSupport => ResourceManager.GetString("X509OpAborted_MissingFeatureSupport", Culture);

        internal static string X509_P12Error_Details_Content => ResourceManager.GetString("X509_P12Error_Details_Content", Culture);

        internal static string X509_P12Error_Details_General => ResourceManager.GetString("X509_P12Error_Details_General", Culture);

        /// <summary>
        /// The trailing digit is part of the key and is matched like any other character. This
        /// entry and X509_P12Error_Import0 are separate.
        /// </summary>
        internal static string X509_P12Error_Export0 => ResourceManager.GetString("X509_P12Error_Export0", Culture);

        /// <summary>
        /// The last key follows the same rule as the rest: exact name, current Culture, then parent
        /// cultures, then neutral resources, and null if none holds it.
        /// </summary>
        internal static string X509_P12Error_Import0 => ResourceManager.GetString("X509_P12Error_Import0", Culture);
    }
}
