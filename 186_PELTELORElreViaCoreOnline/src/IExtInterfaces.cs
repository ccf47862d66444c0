namespace PELTELOR.ElreVia.Core.Online
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;

  #region enumerations
  /// <summary>
  /// Severity of a logger entry.
  /// </summary>
  public enum LogSeverity
  {
    /// <summary>
    /// Warnings.
    /// </summary>
    [ReleasedEnumMember]
    Warnings = 0,
    /// <summary>
    /// Informations.
    /// </summary>
    [ReleasedEnumMember]
    Informations = 1,
    /// <summary>
    /// Errors.
    /// </summary>
    [ReleasedEnumMember]
    Errors = 2,
    /// <summary>
    /// Exceptions.
    /// </summary>
    [ReleasedEnumMember]
    Exceptions = 3,
    /// <summary>
    /// All entries.
    /// </summary>
    [ReleasedEnumMember]
    [Obsolete("This value is not the last entry anymore and must not be used anymore (e.g. for array initialisations).")]
    All_Entries = 4,
    /// <summary>
    /// Debug messages.
    /// </summary>
    [ReleasedEnumMember]
    DebugMessages = 5,
    /// <summary>
    /// An error of the logging itself.
    /// </summary>
    [ReleasedEnumMember]
    LoggingError = -1,
    // The names the online manager (481) reads.
    Warning = Warnings,
    Info = Informations,
    Error = Errors,
    Exception = Exceptions,
    Debug = DebugMessages,
    // The names the EtherCAT plug-in's log view (619) reads.
    Log_Information = Informations,
    Log_Warning = Warnings,
    Log_Error = Errors,
    Log_ExceptionError = Exceptions,
    // The safety controller's error entries, one above Error, as the safety online part (641) maps them (a value of its own).
    Fatal = 4450,
  }

  /// <summary>
  /// Customizations of the logger entry formatter.
  /// </summary>
  [Flags]
  public enum LoggerEntriesCustomizations
  {
    /// <summary>
    /// No customization.
    /// </summary>
    [ReleasedEnumMember]
    None = 0,
    /// <summary>
    /// Log information entries.
    /// </summary>
    [ReleasedEnumMember]
    LogInfo = 1,
    // The names the online manager (481) reads.
    LogInfoCustomization = LogInfo
  }
  #endregion

  #region interfaces
  
  /// <summary>
  /// Represents an online capable object.
  /// </summary>
  [ReleasedInterface]
  public interface IOnlineCapable : ICloneable, IArchivable, IGenericObject
  {
    /// <summary>
    /// Changes the mode.
    /// </summary>
    bool ChangeMode(CoreDesiredAppMode coreDesiredMode, out IPreparedProcessExecution ppeResult);
  }

  /// <summary>
  /// Represents a local variable displayed online.
  /// </summary>
  [ReleasedInterface]
  public interface IOnlineLocalVariable : ILocalVariable
  {
    /// <summary>
    /// Gets or sets the online running value of the current variable.
    /// </summary>
    string OnlineValueRunning { get; set; }
  }
  

  /// <summary>
  /// Collects instrumentation values for online statistics, keyed by OnlineInstrumentationType.
  /// </summary>
  public interface IOnlineInstrumentationStatistic
  {
    /// <remarks>New enumNodes should go to the end of the enum list (so ordinal positions are not changed)</remarks>
    void Collect(OnlineInstrumentationType enumNode, string stValue, int counter, long miliseconds);
  }

  /// <summary>
  /// Adds a way to read back what was collected.
  /// </summary>
  public interface IOnlineInstrumentationStatistic2 : IOnlineInstrumentationStatistic
  {
    /// <summary>
    /// Returns the collected statistics as text lines.
    /// </summary>
    List<string> GetStatistics();
  }

  /// <summary>
  /// Provides the instrumentation tags.
  /// </summary>
  public interface IOnlineInstrumentationManager
  {
    /// <summary>
    /// Names of the instrumentation tags.
    /// </summary>
    string[] InstrumentTags { get;}
  }

  /// <summary>
  /// Represents a online capable, application oriented device.
  /// </summary>
  public interface IOnlineApplicationDevice : ICloneable, IArchivable, IGenericObject
  {
    /// <summary>
    /// Gets the current configuration manager.
    /// </summary>
    IConfigurationManager GetConfigurationManager();
  }

  /// <summary>
  /// Represents a online capable device.
  /// </summary>
  public interface IOnlineDeviceCapable : ICloneable, IArchivable, IGenericObject
  {
    /// <summary>
    /// Fired if the target's configuration has changed.
    /// </summary>
    event EventHandler OnTargetSettingsChanged;

    /// <summary>
    /// Gets the online configuration.
    /// </summary>
    bool GetOnlineConfiguration(out IGenericObject config);    
  }
  
  /// <summary>
  /// Represents the local part of a online change.
  /// </summary>
  [ReleasedInterface]
  public interface IOnlineChangePreparedExecution : IOnlineVarRef
  {
    /// <summary>
    /// Adds a variable.
    /// </summary>
    void AddVariableRef(IUniqueAddressRef uar, IIecTypeForAddr iec);
    
    /// <summary>
    /// Triggers the dataimage to be acquired by the preparedexecution to
    /// create the differenceset to which is send over to the target for the online-change
    /// being prepared
    /// </summary>
    void TriggerPreparedErrorReport();
  }

  /// <summary>
  /// Online change prepared execution that also carries a protocol version number.
  /// </summary>
  [ReleasedInterface]
  public interface IOnlineChange2PreparedExecution : IOnlineChangePreparedExecution
  {
    /// <summary>
    /// Online change version used for this execution.
    /// </summary>
    UInt32 OnlineChangeVersion { get; set; }
  }

  /// <summary>
  /// Prepared execution for creating a boot application, with custom download data.
  /// </summary>
  [ReleasedInterface]
  public interface IOnlineBootApplicationCreationPreparedExecution : IPreparedProcessExecution
  {
    /// <summary>
    /// Passes custom download information to the boot application creation.
    /// </summary>
    void SetCustomDownloadInformation(List<CustomDownloadInformation> pedCustomData);
  }

  /// <summary>
  /// Used by the gateway to query for gateway-level security settings.
  /// </summary>
  [ReleasedInterface]
  public interface IGatewaySecuritySettingsProvider
  {
    /// <summary>
    /// Gets the gateway-level security settings. If no settings are available or this feature is not supported by the IDE, null is returned.
    /// </summary>
    /// <returns>Gateway-level security settings</returns>
    Hashtable GetGatewaySecuritySettings();
    /// <summary>
    /// Set the gateway-level security setting value
    /// </summary>
    /// <param name="securityItem">Security setting</param>
    /// <param name="value">Value to set</param>
    void SetGatewaySecuritySetting(ISecuritySetting securityItem, object value);
  }

  /// <summary>
  /// Used by the device to query for device-level security settings.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceSecuritySettingsProvider
  {
    /// <summary>
    /// Gets the device-level security settings. If no settings are available or this feature is not supported by the IDE, null is returned.
    /// </summary>
    /// <param name="guidDeviceObject">ID of the device to query for security items</param>
    /// <returns>Device-level security settings</returns>
    Hashtable GetDeviceSecuritySettings(Guid guidDeviceObject);
    /// <summary>
    /// Set the device-level security setting value
    /// </summary>
    /// <param name="guidDeviceObject">ID of the device to query for security items</param>
    /// <param name="securityItem">Security setting</param>
    /// <param name="value">Value to set</param>
    void SetDeviceSecuritySetting(Guid guidDeviceObject, ISecuritySetting securityItem, object value);
  }

  /// <summary>
  /// A security item with flags, name and description.
  /// </summary>
  [ReleasedInterface]
  public interface ISecurityItem
  {
    /// <summary>
    /// Gets or sets the flags.
    /// </summary>
    uint Flags { get; set; }
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    string Name { get; set; }
    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    string Description { get; set; }
  }

  /// <summary>
  /// A security item whose value can be edited.
  /// </summary>
  [ReleasedInterface]
  public interface ISecurityItemEditable : ISecurityItem
  {
    /// <summary>
    /// Gets or sets a value indicating whether the value is an integer.
    /// </summary>
    bool IsIntegerValue { get; set; }
    /// <summary>
    /// Gets or sets the integer value.
    /// </summary>
    int IntegerValue { get; set; }
    /// <summary>
    /// Gets or sets the default integer value.
    /// </summary>
    int DefaultIntegerValue { get; set; }
    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    string Value { get; set; }
    /// <summary>
    /// Gets or sets the default value.
    /// </summary>
    string DefaultValue { get; set; }
  }

  /// <summary>
  /// A security setting of a component.
  /// </summary>
  [ReleasedInterface]
  public interface ISecuritySetting : ISecurityItem
  {
    /// <summary>
    /// Gets or sets the component.
    /// </summary>
    string Component { get; set; }
    /// <summary>
    /// Gets or sets the key.
    /// </summary>
    string Key { get; set; }
    /// <summary>
    /// Gets the selectable items.
    /// </summary>
    IList<ISecurityItem> SelectableItems { get; }
    /// <summary>
    /// Gets or sets the value of the selected item.
    /// </summary>
    string SelectableItemValue { get; set; }
    /// <summary>
    /// Gets the editable item.
    /// </summary>
    ISecurityItemEditable EditableItem { get; }
    /// <summary>
    /// Gets or sets a value indicating whether the setting was changed in the IDE.
    /// </summary>
    bool IsChangedInIDE { get; set; }
  }

  /// <summary>
  /// A configuration item for resetting an origin.
  /// </summary>
  [ReleasedInterface]
  public interface IResetOriginConfigurationItem
  {
    /// <summary>
    /// Gets or sets a value indicating whether the item is active.
    /// </summary>
    bool Active { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether the item is deleted.
    /// </summary>
    bool Delete { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether the item can be deleted.
    /// </summary>
    bool CanDelete { get; set; }
    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    string Description { get; set; }
  }

  /// <summary>
  /// Handles notifications sent by the runtime system.
  /// </summary>
  [ReleasedInterface]
  public interface IRuntimeNotificationHandler
  {
    /// <summary>
    /// Handles an exception notification.
    /// </summary>
    void Exception(string sDialogText, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);
    /// <summary>
    /// Handles an error notification.
    /// </summary>
    void Error(string sDialogText, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);
    /// <summary>
    /// Handles a warning notification.
    /// </summary>
    void Warning(string sDialogText, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);
    /// <summary>
    /// Handles an information notification.
    /// </summary>
    void Information(string sDialogText, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);
  }

  /// <summary>
  /// The password policy of the runtime system.
  /// </summary>
  [ReleasedInterface]
  public interface IRuntimePasswordPolicy
  {
    /// <summary>
    /// Initializes the policy from security settings.
    /// </summary>
    void InitializeFromSecuritySettings(IList<ISecuritySetting> settings);
    /// <summary>
    /// Updates the security settings from the policy.
    /// </summary>
    void UpdateSecuritySettings(IList<ISecuritySetting> settings);
    /// <summary>
    /// Checks whether a password conforms to the policy.
    /// </summary>
    bool IsPasswordConformToPolicy(string password, string userName, out string reason, out int numFailedChecks, out int maxPossibleChecks);
    /// <summary>
    /// Gets the policy as formatted text.
    /// </summary>
    string GetFormattedPasswordPolicy(bool detailed);
    /// <summary>
    /// Gets the policy settings.
    /// </summary>
    RuntimePasswordPolicySettings Settings { get; }
  }

  /// <summary>
  /// Reads and writes the password policy of the runtime system.
  /// </summary>
  [ReleasedInterface]
  public interface IRuntimePasswordPolicyService
  {
    /// <summary>
    /// Initializes the service for a device.
    /// </summary>
    void Initialize(IOnlineDeviceSecurity onlDevSec);
    /// <summary>
    /// Reads the password policy settings.
    /// </summary>
    IRuntimePasswordPolicy ReadPasswordPolicySettings();
    /// <summary>
    /// Writes the password policy settings.
    /// </summary>
    bool WritePasswordPolicySettings(IRuntimePasswordPolicy pwpolsettings);
  }

  /// <summary>
  /// A custom X.509 certificate holding the thumbprint of the PLC certificate.
  /// </summary>
  [ReleasedInterface]
  public interface IX509CustomCertificate
  {
    /// <summary>
    /// Gets the thumbprint of the PLC certificate.
    /// </summary>
    byte[] AccessPlcThumbprint();
    /// <summary>
    /// Updates the thumbprint of the PLC certificate.
    /// </summary>
    void UpdatePlcThumbprint(byte[] byThumbprint);
  }

  /// <summary>
  /// Query for a predefined IDE instance Password for connection.
  /// </summary>
  [ReleasedInterface]
  public interface IOnlineInitialDeviceUserCredentialsProvider
  {
    /// <summary>
    /// Gets the IDE instance defined username and password
    /// </summary>
    /// <returns>see  <seealso cref="InitialDeviceUserCredentials"/></returns>
    InitialDeviceUserCredentials GetDeviceCredentials();
  }

  /// <summary>
  /// Implement this interface to provide a logger control with a custom filter logic.
  /// </summary>
  [ReleasedInterface]
  public interface IOnlineLoggerSeverityFilter
  {
    /// <summary>
    /// If this method returns false, the logger control will not log the log entry.
    /// </summary>
    /// <param name="logSeverity">Severity type of the logger entry</param>
    /// <param name="stLogEntry">Complete string the logger control would log</param>
    /// <returns>True, if the log entry should be logged, false otherwise</returns>
    bool DisplayLogEntry(LogSeverity logSeverity, string stLogEntry);

    /// <summary>
    /// The filter may be configurable regarding its customization. The list of supported entry formatter customizations as a flagged combination of <see cref="LoggerEntriesCustomizations"/>.
    /// </summary>
    LoggerEntriesCustomizations Customizations { get;}
  }

  /// <summary>
  /// Implement this interface to receive notifications if a connection got lost or successfully reestablished.
  /// </summary>
  [ReleasedInterface]
  public interface IOnlineConnectionStateChangedNotification
  {
    /// <summary>
    /// Gets called if the connection is reestablished successfully.
    /// </summary>
    void ConnectionReestablished(IOnlineDevice oDev);

    /// <summary>
    /// Gets called if the connection is lost.
    /// </summary>
    void ConnectionLost(IOnlineDevice oDev);
  }
  /// <summary>
  /// Implement this interface to override additional VisuSettings.
  /// </summary>
  [ReleasedInterface]
  public interface IOnlineVisuSettings
  {
    /// <summary>
    /// Gets the available Visu targets
    /// </summary>
    Hashtable VisuTargets { get; }
  }
  /// <summary>
  /// Container interface for iec function active states.
  /// </summary>
  [ReleasedInterface]
  public interface IIecFuncState
  {
    /// <summary>
    /// Gets a value indicating whether the call of the IEC function is active.
    /// </summary>
    /// <returns>True if the call of the IEC function is active, otherwise false.</returns>
    bool GetActive(); 
    /// <summary>
    /// Gets the display name for IEC function.
    /// </summary>
    /// <returns>The display name if existent, otherwise the IEC function name.</returns>
    string GetResultDisplayName();
    /// <summary>
    /// Gets name of the IEC function.
    /// </summary>
    /// <returns>The IEC function name.</returns>
    string GetFuncName();
    /// <summary>
    /// Gets the task name in which the IEC function is called.
    /// </summary>
    /// <returns>The task name if the IEC function is in a Task, otherwise empty string.</returns>
    string GetCallerName();
    /// <summary>
    /// Gets the VarDeclKind.
    /// <see cref="VarDeclKind"/>
    /// </summary>
    /// <returns>The VarDeclKind.</returns>
    int GetVarDeclKind();
  }
  #endregion
}
