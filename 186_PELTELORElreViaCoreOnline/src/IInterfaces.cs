namespace PELTELOR.ElreVia.Core.Online
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Collections;
  using System.Collections.Generic;
  using PELTELOR.ElreVia.DeviceIdentification;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Components;
  
  #region enumerations
  /// <summary>
  /// Specifies if a password policy is optional (none of the user management items are set) 
  /// or enforced (all user management items are set. 
  /// Additional there are two options to allow or deny anonymous access, that will fallback to the standard credentials.
  /// </summary>
  public enum OnlineUserManagementPolicy
  {  
    /// <summary>
    /// Password protection is optional
    /// </summary>
    [ReleasedEnumMember]
    OptionalProtection,
    /// <summary>
    /// Password protection is enforced
    /// </summary>
    [ReleasedEnumMember]
    EnforcedProtection,    
    /// <summary>
    /// Password protection is optional. If this policy is active anonymous access is permitted.
    /// </summary>
    [ReleasedEnumMember]
    OptionalProtectionAllowAnonymousLogin,
    /// <summary>
    /// Password protection is enforced. If this policy is active anonymous access is permitted. In this case the standard values for the username and password are used for standard api calls.
    /// </summary>
    [ReleasedEnumMember]
    EnforcedProtectionAllowAnonymousLogin,
    // The names the online manager (481) reads.
    None = OptionalProtection,
    Optional = OptionalProtectionAllowAnonymousLogin,
    Mandatory = EnforcedProtectionAllowAnonymousLogin,
    MandatoryWithoutAnonymous = EnforcedProtection
  }  
  /// <summary>
  /// Specifies the cause of an online event.
  /// </summary>
  public enum OnlineEventCause
  {
    /// <summary>
    /// Unspecified event cause
    /// </summary>
    [ReleasedEnumMember]
    Unspecific,

    /// <summary>
    /// User forced one or more variables.
    /// </summary>
    [ReleasedEnumMember]
    ForceVariables,

    /// <summary>
    /// User changed the value of one or more variables.
    /// </summary>
    [ReleasedEnumMember]
    WriteVariables,

    /// <summary>
    /// User unforced one or more variables.
    /// </summary>
    [ReleasedEnumMember]
    UnforceVariables,

    /// <summary>
    /// Unable to write one or more variables
    /// </summary>
    [ReleasedEnumMember]
    WriteVariablesFailed,

    /// <summary>
    /// User loaded the boot project.
    /// </summary>
    [ReleasedEnumMember]
    CreateBootApplication,

    /// <summary>
    /// User executed an online change.
    /// </summary>
    [ReleasedEnumMember]
    OnlineChange,

    /// <summary>
    /// User loaded the full download to the target.
    /// </summary>
    [ReleasedEnumMember]
    FullDownload,
    // The names the online manager (481) reads.
    Force = ForceVariables,
    Unforce = UnforceVariables,
    Value = WriteVariables,
    ListChanged,
    Valid,
    WritingFinished,
    // The cause the Essential plug-in (618) reads for an offline boot application written to a file.
    File = 1200,
    // The same cause as the EtherCAT plug-in (619) names it: it copies its master files beside the boot application.
    BootApplicationCreation = File,

    // The i9xx device family plug-in's (261) name for it: an offline boot application was written.
    BootOfflineApplication = File,
    // The trend recording objects' (657) name for it: the offline boot application was written.
    Offline = File,
  }
  
  /// <summary>
  /// Designate features in online connections explicitly
  /// 
  /// <para>
  /// <see ref="OnlineFeatureEnum"/> used in the Capabilities-message (OCS_CONN_READ_FEATURES).
  /// </para>
  /// <para>
  /// The ELREVIA_V3-Runtime defines only the FeatureOnlyexplicit. The other features depend on the type of the target e.g. PLC and are defined in the target profiles
  /// </para>
  /// <para>
  /// If the target is the first online version and the feature arrays are empty, then the base system automatically refers to the defaults
  /// </para>
  /// </summary>
  public enum OnlineFeatureEnum
  {
    /// <summary>If its used make sure values 0-19 are left to keep compatibility</summary>
    [ReleasedEnumMember]
    OnlyExplicitFeaturesSupported = 0,

    /// <summary>
    /// Explicit feature flag for downloading project sources to the device. The number is the
    /// identifier exchanged in the capabilities message, so it must never be renumbered or reused.
    /// </summary>
    [ReleasedEnumMember]
    SourceDownload = 1,

    /// <summary> Create OnlineChange on active application is supported</summary>
    [ReleasedEnumMember]
    OnlineChangeActiveApplication = 2,

    /// <summary> Create Bootapplication is supported</summary>
    [ReleasedEnumMember]
    BootApplication = 3,
    /// <summary>
    /// Explicit feature flag for forcing variables. It sits beside WriteVariables (5) as a separate
    /// number, so a target may report one without the other. Keep the value fixed: it is compared
    /// against numbers reported by the device.
    /// </summary>
    [ReleasedEnumMember]
    ForceVariables = 4,

    /// <summary> Write variables is supported</summary>
    [ReleasedEnumMember]
    WriteVariables = 5,

    /// <summary> Connection via network (e.g. Arcnet) with Connect() is supported</summary>
    [ReleasedEnumMember]
    ConnectDevice = 6,

    /// <summary>
    /// Explicit feature flag for file transfer with the device. Like every member here, the value
    /// is part of the online protocol and must stay stable.
    /// </summary>
    [ReleasedEnumMember]
    FileTransfer = 7,

    /// <summary> Controls application state via gateway</summary>
    [ReleasedEnumMember]
    CoreApplicationHandling = 8,

    /// <summary>
    /// Explicit feature flag for breakpoints. ConditionalBreakpoints (10), HardwareBreakpoints (20)
    /// and DataBreakpoints (21) are separate numbers, so each kind is reported on its own.
    /// </summary>
    [ReleasedEnumMember]
    Breakpoints = 9,

    /// <summary>
    /// Explicit feature flag for conditional breakpoints. It has its own number, separate from
    /// Breakpoints (9), so a caller has to check it separately.
    /// </summary>
    [ReleasedEnumMember]
    ConditionalBreakpoints = 10,

    /// <summary> Multiple applications and boot applications are supported</summary>
    [ReleasedEnumMember]
    MultipleDownload = 11,

    /// <summary>Online created boot apllications with another name as the orginal boot applciation is supported</summary>
    [ReleasedEnumMember]
    BootApplicationOnlineCreate = 12,

    /// <summary>
    /// Explicit feature flag for cycle independent monitoring. The value is fixed by the protocol
    /// and must not be renumbered.
    /// </summary>
    [ReleasedEnumMember]
    CycleIndependentMonitoring = 13,

    /// <summary> Runtime has a locked mode</summary>
    [ReleasedEnumMember]
    LockedMode = 14,

    /// <summary>
    /// Explicit feature flag for an operational mode on the runtime. It sits beside LockedMode (14)
    /// and DebugMode (16) as a separate number.
    /// </summary>
    [ReleasedEnumMember]
    OperationalMode = 15,

    /// <summary>
    /// Explicit feature flag for a debug mode on the runtime. The value is kept stable for
    /// compatibility with reported feature arrays.
    /// </summary>
    [ReleasedEnumMember]
    DebugMode = 16,

    /// <summary>Deprecated, but still existing.</summary>
    [ReleasedEnumMember]
    Wink = 17,

    /// <summary> controller support only one application in memory</summary>
    [ReleasedEnumMember]
    OnlyOneApplication = 18,

    /// <summary>
    /// Explicit feature flag for flow control. This is 19, the last value inside the 0-19 range
    /// that the OnlyExplicitFeaturesSupported note asks to keep reserved.
    /// </summary>
    [ReleasedEnumMember]
    FlowControl = 19,

    /// <summary>
    /// First member above the reserved 0-19 range. New features continue from here by appending
    /// numbers; existing numbers are never reused.
    /// </summary>
    [ReleasedEnumMember]
    HardwareBreakpoints = 20,

    /// <summary>
    /// Explicit feature flag for data breakpoints. It is the current highest value; add new members
    /// after it with the next free number.
    /// </summary>
    [ReleasedEnumMember]
    DataBreakpoints = 21,
    // The names the online manager (481) reads.
    ConditionalBps = ConditionalBreakpoints,
    OnlineChange = OnlineChangeActiveApplication,
    TransferFiles = FileTransfer,
    cycle_independent_monitoring = CycleIndependentMonitoring,
    MaxApps = 22,
    // The names the breakpoints (022) read.
    Debugging = Breakpoints,
    SetBreakpoints = Breakpoints,
    HardwareBreakpoint = DataBreakpoints,
    SetImplicitBreakpoints = 2400,
    EmbeddedTargets = 2401
  }; // OnlineFeatureEnum

  /// <summary>
  /// Determines what type of download command is currently active
  /// </summary>
  public enum KindOfDownloadCommand
  {
      /// <summary>
      /// A download command is active
      /// </summary>
      [ReleasedEnumMember]
      Download = 0,
      /// <summary>
      /// An online change command is active
      /// </summary>
      [ReleasedEnumMember]
      OnlineChange = 1,
      /// <summary>
      /// A boot project command is active
      /// </summary>
      [ReleasedEnumMember]
      BootProject = 2,
      // The names the online manager (481) reads.
      CODE = Download,
      ChangeDownload = OnlineChange,
      BOOTPROJECT = BootProject,
      SOURCE = 3,
      // The names the Essential plug-in (618) reads.
      CompleteDownload = Download,
      Login = 1200,
      Sysinit = 1201,
      START2020 = 1202,
      // The name the cam editor plug-in (614) reads for no download command.
      Invalid = 4,
      // The login to the controller that the EtherCAT plug-in (619) reacts on.
      LoginToTarget = 1306,
      // The names the breakpoints (022) read.
      ProjectSource = SOURCE,
      Full = Download,
  }

  /// <summary>
  /// The interactive login options.
  /// </summary>
  [Flags]
  public enum InteractiveLoginMode : uint
  {
      /// <summary>
      /// No interactive login.
      /// </summary>
      [ReleasedEnumMember]
      None = 0u,
      /// <summary>
      /// An ID has to be entered.
      /// </summary>
      [ReleasedEnumMember]
      EnterID = 1u,
      /// <summary>
      /// A key has to be pressed.
      /// </summary>
      [ReleasedEnumMember]
      PressKey = 2u,
      /// <summary>
      /// The device blinks.
      /// </summary>
      [ReleasedEnumMember]
      Blink = 4u,
      // The names the online manager (481) reads.
      KeyPress = PressKey,
      SeggerFrameBuffer = EnterID
  }

  /// <summary>
  /// Kinds of instrumentation values collected for online statistics.
  /// </summary>
  public enum OnlineInstrumentationType
  {
      /// <summary>
      /// The last change of the application state.
      /// </summary>
      [ReleasedEnumMember]
      LastChangeOfApplicationState = 0,
      /// <summary>
      /// The last status callback.
      /// </summary>
      [ReleasedEnumMember]
      LastStatusCallback = 1,
      // The names the online manager (481) reads.
      LastAppStatusCallback = LastStatusCallback
  }

  /// <summary>
  /// States of an X.509 certificate on the device.
  /// </summary>
  [Flags]
  public enum OnlineX509CertStates : uint
  {
      /// <summary>
      /// No state.
      /// </summary>
      [ReleasedEnumMember]
      None = 0u,
      /// <summary>
      /// A certificate signing request is pending.
      /// </summary>
      [ReleasedEnumMember]
      PendingCSR = 1u,
      /// <summary>
      /// A self signed certificate is pending.
      /// </summary>
      [ReleasedEnumMember]
      PendingSelfSigned = 2u,
      /// <summary>
      /// The certificate is available.
      /// </summary>
      [ReleasedEnumMember]
      Available = 4u,
      // The names the online manager (481) reads.
      Ok = Available,
      SignStateRequired = 8u,
      UserInputRequired = 16u,
      Expired = 32u,
      Missing = 64u,
      New = 128u
  }

  /// <summary>
  /// Operations on X.509 certificates of the device.
  /// </summary>
  public enum OnlineX509Operation : uint
  {
      /// <summary>
      /// Import a certificate.
      /// </summary>
      [ReleasedEnumMember]
      ImportCert = 0u,
      /// <summary>
      /// Export a certificate.
      /// </summary>
      [ReleasedEnumMember]
      ExportCert = 1u,
      /// <summary>
      /// Delete a certificate.
      /// </summary>
      [ReleasedEnumMember]
      DeleteCert = 2u,
      /// <summary>
      /// Move a certificate.
      /// </summary>
      [ReleasedEnumMember]
      MoveCert = 3u,
      /// <summary>
      /// List the certificates.
      /// </summary>
      [ReleasedEnumMember]
      ListCerts = 4u,
      /// <summary>
      /// List the scenarios.
      /// </summary>
      [ReleasedEnumMember]
      ListScenarios = 5u,
      /// <summary>
      /// Create a self signed certificate.
      /// </summary>
      [ReleasedEnumMember]
      CreateSelfSigned = 6u,
      /// <summary>
      /// Create a certificate signing request.
      /// </summary>
      [ReleasedEnumMember]
      CreateCertificateSigningRequest = 7u,
  }

  /// <summary>
  /// Trust levels of X.509 certificates on the device.
  /// </summary>
  public enum OnlineX509TrustLevel : uint
  {
      /// <summary>
      /// Untrusted certificate.
      /// </summary>
      [ReleasedEnumMember]
      Untrusted = 1u,
      /// <summary>
      /// Trusted certificate.
      /// </summary>
      [ReleasedEnumMember]
      Trusted = 2u,
      /// <summary>
      /// Own certificate.
      /// </summary>
      [ReleasedEnumMember]
      Own = 3u,
      /// <summary>
      /// Quarantined certificate.
      /// </summary>
      [ReleasedEnumMember]
      Quarantine = 4u,
      /// <summary>
      /// Unknown trust level.
      /// </summary>
      [ReleasedEnumMember]
      Unknown = 5u,
      // The names the online manager (481) reads.
      DeviceTrustAnchor = 6u
  }
  #endregion
  
  #region delegates
  /// <summary>
  /// Delegate definition for the online varRef event handlers.
  /// </summary>
  /// <param name="varRef">The variable reference.</param>
  [ReleasedDelegate]
  public delegate void OnlineVarRefEventHandler(IOnlineVarRef varRef);
  /// <summary>
  /// Delegate definition for the changing prepared values event handler.
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="varRef">The variable reference.</param>
  [ReleasedDelegate]
  public delegate void OnChangingPreparedValuesEventHandler(object sender, IVarRef varRef);
  /// <summary>
  /// Delegate definition for the OnWritingVariables event handler.
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e"><see cref="OnlineEventArgs"/> containing a list of variables and the cause.</param>
  [ReleasedDelegate]
  public delegate void OnWritingVariablesEventHandler(object sender, OnlineEventArgs e);
  /// <summary>
  /// Delegate definition for the OnForcingVariables event handler.
  /// </summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e"><see cref="OnlineEventArgs"/> containing the list of affected variables and the cause.</param>
  [ReleasedDelegate]
  public delegate void OnForcingVariablesEventHandler(object sender, OnlineEventArgs e);

    /// <summary>
    /// A callback to retrieve initial credentials.
    /// </summary>
    /// <returns>Initial credentials for the <see cref="IOnlineDevice10.OnLogin"/> event or null</returns>
    [ReleasedDelegate]
    public delegate InitialDeviceUserCredentials InitialDeviceUserCredentialsCallback();
  #endregion
  
  #region interfaces  
  /// <summary>
  /// A trace packet defines the variables of a trace, their condition and trigger.
  /// </summary>
  [ReleasedInterface]
  public interface ITraceMgrPacket
  {
    /// <summary>
    /// Gets or sets the name of the packet.
    /// </summary>
    /// <value>The name of the packet.</value>
    string stPacketName { get; set; }
    /// <summary>
    /// Gets or sets the comment for this packet.
    /// </summary>
    /// <value>The comment for this packet.</value>
    string stComment { get; set; }
    /// <summary>
    /// Gets or sets the name of the application this packet is located in.
    /// </summary>
    /// <value>The name of the application.</value>
    string stApplicationName { get; set; }
    /// <summary>
    /// Gets or sets the name of the task this packet belongs to.
    /// </summary>
    /// <value>The name of the task.</value>
    string stTaskName { get; set; }
    /// <summary>
    /// Gets or sets sample rate, unit is defined by the target and is typically milliseconds or PLC-cycles.
    /// </summary>
    /// <value>The sample rate.</value>
    uint uiEveryNCycles { get; set; }
    /// <summary>
    /// Gets or sets how many records are used in the target system for this packet.
    /// </summary>
    /// <value>The buffersize.</value>
    uint uiBufferEntries { get; set; }
    /// <summary>
    /// Gets or sets the packet flags.
    /// </summary>
    /// <value>The packet flags.</value>
    PacketFlags pfPacketFlags { get; set; }
    /// <summary>
    /// Gets or sets the name of the variable used for trigger (only used for box trigger).
    /// </summary>
    /// <value>The name of the trigger variable.</value>
    string stTriggerVariable { get; set; }
    /// <summary>
    /// Gets the trigger informations for condition triggers.
    /// </summary>
    /// <value>The trigger informations.</value>
    ITraceMgrInfo tmiTrigger { get; }
    /// <summary>
    /// Gets the trigger level for edge triggers.
    /// </summary>
    /// <param name="ulTriggerLevel">The trigger level.</param>
    /// <returns>True if successful, false otherwise.</returns>
    [Obsolete("DO NOT USE. Use ITraceMgrPacket2.TriggerLevel instead")]
    bool GetTriggerLevel(out ulong ulTriggerLevel);
    /// <summary>
    /// Sets the trigger level for edge triggers.
    /// </summary>
    /// <param name="ulTriggerLevel">The trigger level.</param>
    [Obsolete("DO NOT USE. Use ITraceMgrPacket2.TriggerLevel instead")]
    void SetTriggerLevel(ulong ulTriggerLevel);
    /// <summary>
    /// Gets or sets the trigger flags.
    /// </summary>
    /// <value>The trigger flags.</value>
    TriggerFlags tfTriggerFlags { get; set; }
    /// <summary>
    /// Gets or sets the trigger edge to use.
    /// </summary>
    /// <value>The trigger edge type.</value>
    TriggerEdge teTriggerEdge { get; set; }
    /// <summary>
    /// Gets or sets the trigger position. The value must be between 0 and 100.
    /// </summary>
    /// <value>The trigger position.</value>
    [Obsolete("Replaced by ITraceMgrPacket3.PostTriggerSamples")]
    byte byTriggerPosition { get; set; }
    /// <summary>
    /// Gets or sets the condition for a condition trigger.
    /// </summary>
    /// <value>The condition.</value>
    string stCondition { get; set; }
    /// <summary>
    /// Gets the condition informations for a condition trigger.
    /// </summary>
    /// <value>The condition informations.</value>
    ITraceMgrInfo tmiCondition { get; }
    /// <summary>
    /// Gets or sets the trace packet handle.
    /// </summary>
    /// <value>The trace packet handle.</value>
    int nPacketHandle { get; set; }
    /// <summary>
    /// Gets or sets the variables of this packet.
    /// </summary>
    /// <value>The variables.</value>
    ITraceMgrVariable[] Variables { get; set; }
    /// <summary>
    /// Gets the status of this packet.
    /// </summary>
    /// <value>The status of this packet.</value>
    ITraceMgrStatus tmsStatus { get; }
  }

  /// <summary>
  /// Subinterface of <see cref="ITraceMgrPacket"/> relevant for TraceMgr v3.5.14 and higher.
  /// </summary>
  [ReleasedInterface]
  public interface ITraceMgrPacket2: ITraceMgrPacket
  {
    /// <summary>
    /// Gets or sets the trigger level for edge triggers.
    /// </summary>
    /// <value>The trigger level.</value>
    string TriggerLevel { get; set; }
  }

  /// <summary>
  /// Subinterface of <see cref="ITraceMgrPacket2"/> relevant for TraceMgr v3.5.16 and higher.
  /// </summary>
  [ReleasedInterface]
  public interface ITraceMgrPacket3 : ITraceMgrPacket2
  {
    /// <summary>
    /// Gets or sets the trigger position. The value must be between 0 and buffersize*100
    /// </summary>
    /// <value>The trigger position.</value>
    uint uiPostTriggerSamples { get; set; }
  }

  /// <summary>
  /// TraceMgr information on a variable, a condition or a trigger.
  /// </summary>
  [ReleasedInterface]
  public interface ITraceMgrInfo
  {
    /// <summary>
    /// Gets or sets the address flags.
    /// </summary>
    /// <value>The address flags.</value>
    AddressFlags afAddressFlags { get; set; }
    /// <summary>
    /// Gets or sets the bit offset.
    /// </summary>
    /// <value>The bit offset.</value>
    uint uiOffset { get; set; }
    /// <summary>
    /// Gets or sets the address area (e.g. Input, Output, Memory Area).
    /// </summary>
    /// <value>The address area.</value>
    ushort usArea { get; set; }
    /// <summary>
    /// Gets or sets the address of the variable.
    /// </summary>
    /// <value>The address address.</value>
    uint uiAddress { get; set; }
    /// <summary>
    /// Gets or sets the type class of the variable.
    /// </summary>
    /// <value>The type class.</value>
    TypeClass tcTypeClass { get; set; }
    /// <summary>
    /// Gets or sets the size of the variable.
    /// </summary>
    /// <value>The size.</value>
    uint uiSize { get; set; }
    /// <summary>
    /// Gets or sets the bit offset of the variable.
    /// </summary>
    /// <value>The bit offset.</value>
    int nBitOffset { get; set; }
    /// <summary>
    /// Gets or sets the API parameter id.
    /// </summary>
    /// <value>The API parameter id.</value>
    uint uiParameterId { get; set; }
    /// <summary>
    /// Gets or sets the module type.
    /// </summary>
    /// <value>The module type.</value>
    uint uiModuleType { get; set; }
    /// <summary>
    /// Gets or sets the API instance.
    /// </summary>
    /// <value>The API instance.</value>
    uint uiInstance { get; set; }
  }

  /// <summary>
  /// Subinterface of <see cref="ITraceMgrInfo"/> providing a monitoring service.
  /// </summary>
  [ReleasedInterface]
  public interface ITraceMgrInfo2 : ITraceMgrInfo
  {
    /// <summary>
    /// Gets or sets the monitoring service.
    /// </summary>
    /// <value>The monitoring service.</value>
    byte[] MonitoringService { get; set; }
  }

  /// <summary>
  /// Subinterface of <see cref="ITraceMgrInfo2"/> providing a monitoring byte code.
  /// </summary>
  [ReleasedInterface]
  public interface ITraceMgrInfo3 : ITraceMgrInfo2
  {
    /// <summary>
    /// Gets or sets the monitoring byte code.
    /// </summary>
    /// <value>The monitoring byte code.</value>
    IList<byte> Monitoring2ByteCode { get; set; }
  }

  /// <summary>
  /// Subinterface of <see cref="ITraceMgrInfo3"/> providing a comparison.
  /// </summary>
  [ReleasedInterface]
  public interface ITraceMgrInfo4 : ITraceMgrInfo3
  {
    /// <summary>
    /// Compares this information with another one.
    /// </summary>
    /// <param name="other">The other information.</param>
    /// <returns>True if both are equal, false otherwise.</returns>
    bool IsEqualTo(ITraceMgrInfo other);
  }

  /// <summary>
  /// Subinterface of <see cref="ITraceMgrInfo4"/> providing the original type class.
  /// </summary>
  [ReleasedInterface]
  public interface ITraceMgrInfo5 : ITraceMgrInfo4
  {
    /// <summary>
    /// Gets or sets the original type class of the variable.
    /// </summary>
    /// <value>The original type class.</value>
    TypeClass TypeClassOrg { get; set; }
  }
  
  /// <summary>
  /// Specifies the state of the tracing packet
  /// </summary>
  [ReleasedInterface]
  public interface ITraceMgrStatus
  {
    /// <summary>
    /// Gets or sets the state of the packet.
    /// </summary>
    /// <value>The state of the packet.</value>
    PacketState psPacketState { get; set; }
    /// <summary>
    /// <para>This information is provided in the manual but is currently not used anywhere throughout the product and its used as such by us.</para>
    /// <para>But it may be possible that a target provides this information, so storing this information as it is provided seems to be the best approach.</para>
    /// </summary>
    /// <value>The start timestamp of the trace</value>
    ulong ulTraceStartTimeStamp { get; set; }
    /// <summary>
    /// Gets or sets the state of the trigger.
    /// </summary>
    /// <value>The state of the trigger.</value>
    TriggerState tsTriggerState { get; set; }
    /// <summary>
    /// Gets or sets the trigger time stamp.
    /// </summary>
    /// <value>The trigger time stamp.</value>
    ulong ulTriggerTimeStamp { get; set; }
    /// <summary>
    /// Gets or sets the trigger start date.
    /// </summary>
    /// <value>The trigger start date.</value>
    DateTime dtTriggerStartDate { get; set; }
    /// <summary>
    /// Gets or sets the trigger time stamp history.
    /// </summary>
    /// <value>The trigger time stamp history.</value>
    List<ulong> alTriggerTimeStampHistory { get; set; }
  }

  /// <summary>
  /// Interface for variables in a trace packet.
  /// </summary>
  [ReleasedInterface]
  public interface ITraceMgrVariable
  {
    /// <summary>
    /// Gets or sets the name of the variable.
    /// </summary>
    /// <value>The name of the variable.</value>
    string stVariableName { get; set; }
    /// <summary>
    /// Gets or sets the trigger information for this variable.
    /// </summary>
    /// <value>The trigger information.</value>
    ITraceMgrInfo tmiVariableInfo { get; set; }
    /// <summary>
    /// Gets or sets the color used to draw.
    /// </summary>
    /// <value>The color of the graphics.</value>
    int nGraphColor { get; set; }
    /// <summary>
    /// Gets or sets the type of graphics.
    /// </summary>
    /// <value>The type of the graphics.</value>
    int nGraphType { get; set; }
    /// <summary>
    /// Gets or sets the area of the maximum warning.
    /// </summary>
    /// <value>The max warning area.</value>
    float fMaxWarningArea { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether to activate the maximum warning.
    /// </summary>
    /// <value><c>true</c> if maximum warning is activated; otherwise, <c>false</c>.</value>
    bool bActivateMaxWarning { get; set; }
    /// <summary>
    /// Gets or sets the color of the maximum warning.
    /// </summary>
    /// <value>The color of the max warning.</value>
    int nMaxColor { get; set; }
    /// <summary>
    /// Gets or sets the area of the minimum warning.
    /// </summary>
    /// <value>The min warning area.</value>
    float fMinWarningArea { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether to activate the minimum warning.
    /// </summary>
    /// <value><c>true</c> if minimum warning is activated; otherwise, <c>false</c>.</value>
    bool bActivateMinWarning { get; set; }
    /// <summary>
    /// Gets or sets the color of the minimum warning.
    /// </summary>
    /// <value>The color of the min warning.</value>
    int nMinColor { get; set; }
    /// <summary>
    /// Gets or sets the actual y axis.
    /// </summary>
    /// <value>The actual y axis.</value>
    int nYAxis { get; set; }
    /// <summary>
    /// Gets or sets the trace variable handle.
    /// </summary>
    /// <value>The trace variable handle.</value>
    int nHandle { get; set; }
    /// <summary>
    /// Gets or sets the times of the values.
    /// </summary>
    /// <value>The times.</value>
    [Obsolete("Use ITraceMgrVariable3.TimeStampBuffer")]
    Object[] Times { get; set; }
    /// <summary>
    /// Gets or sets the values of this variable.
    /// </summary>
    /// <value>The values.</value>
    [Obsolete("Use ITraceMgrVariable3.ValueBuffer")]
    Object[] Values { get; set; }
  }

  /// <summary>
  /// Reference to a variable of interest in this packet - but obsolete.
  /// </summary>
  [ReleasedInterface]
  public interface ITraceMgrVariable2: ITraceMgrVariable
  {
    /// <summary>
    /// DO NOT USE
    /// </summary>
    /// <value>DO NOT USE</value>
    [Obsolete("DO NOT USE")]
    Hashtable htPlotLib { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether this instance of <see cref="ITraceMgrVariable2"/> is visible.
    /// </summary>
    /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
    bool bVisible { get; set; }
  }

  /// <summary>
  /// Reference to a variable of interest in this packet - but still compatible and recommended.
  /// </summary>
  [ReleasedInterface]
  public interface ITraceMgrVariable3 : ITraceMgrVariable2
  {
    /// <summary>
    /// Queue of the timestamps corresponding to the variable values
    /// </summary>
    /// <value>The time stamps.</value>
    List<ulong> TimeStampBuffer { get; }
    /// <summary>
    /// Queue of the values of that variable.
    /// </summary>
    /// <value>The values.</value>
    List<Object> ValueBuffer { get; }    
  }

  /// <summary>
  /// Reference to a variable of interest in this packet - but required for the newest TraceMgr file version.
  /// </summary>
  [ReleasedInterface]
  public interface ITraceMgrVariable4 : ITraceMgrVariable3
  {
    /// <summary>
    /// Gets or sets a value indicating whether this reference to a variable is enabled.
    /// </summary>
    /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
    bool Enabled { get; set; }
  }

  /// <summary>
  /// Factory for trace manager objects.
  /// </summary>
  [ReleasedInterface]
  public interface ITraceObjectFactory
  {
    /// <summary>
    /// Creates a trace manager packet.
    /// </summary>
    /// <returns>A trace manager packet</returns>
    ITraceMgrPacket CreateTraceMgrPacket();
    /// <summary>
    /// Creates a trace manager variable.
    /// </summary>
    /// <returns>A trace manager variable</returns>
    ITraceMgrVariable CreateTraceMgrVariable();
    /// <summary>
    /// Creates a trace manager variable information.
    /// </summary>
    /// <returns>A trace manager variable information</returns>
    ITraceMgrInfo CreateTraceMgrVariableInfo();
  }
  
  /// <summary>
  /// Represents the computers complete catalog of registered devices.
  /// </summary>
  public interface ICatalog : IComposite
  {
    /// <summary>
    /// Searches for a named device.
    /// </summary>
    IArchivable Search(string stDeviceName, DeviceStore deviceStore);

    /// <summary>
    /// Rebuilds the index of all registered devices.
    /// </summary>
    void RebuildIndex();

    /// <summary>
    /// Looks up a specific device.
    /// </summary>
    IDeviceClassDescription SearchForTarget(string stTargetType, byte nByteSizeUnitWidth);

    /// <summary>
    /// Adds a device.
    /// </summary>
    bool Add(string stTargetType, byte nByteSizeUnitWidth, string stFile);

    /// <summary>
    /// Gets a flattened list of all devices and their properties.
    /// </summary>
    IDataTable DeviceListAsDataTable();
  }

  /// <summary>
  /// Extends ICatalog with lookups of compiled files, device types and device packages. It also
  /// repeats IComposite in the base list.
  /// </summary>
  public interface ICatalog2 : ICatalog, IComposite
  {
    /// <summary>
    /// Adds a compiled device file to the catalog and returns its description.
    /// </summary>
    IDeviceDescription AddCompiled(string stFile);

    /// <summary>
    /// Returns the merged configuration file content of the catalog as one string.
    /// </summary>
    string GetMergedConfigFileContent();

    /// <summary>
    /// Looks up a device class description by its type string.
    /// </summary>
    IDeviceClassDescription GetByDeviceType(string sType);

    /// <summary>
    /// Looks up a device class description by package name and version. Both parts together
    /// identify the package.
    /// </summary>
    IDeviceClassDescription GetByDevicePackage(string sPackageName, string sVersion);
  }

  /// <summary>
  /// Adds a lookup keyed by a live online device instead of by a type string.
  /// </summary>
  public interface ICatalog3 : ICatalog2, ICatalog, IComposite
  {
    /// <summary>
    /// Resolves the device class description that matches a connected online device.
    /// </summary>
    IDeviceClassDescription GetDeviceClassDescription(IOnlineDevice onlineDevice);
  }

  /// <summary>
  /// Catalog version that adds a full index build next to ICatalog.RebuildIndex.
  /// </summary>
  public interface ICatalog4 : ICatalog3, ICatalog2, ICatalog, IComposite
  {
    /// <summary>
    /// Rebuild the index of all registered devices with every ressource (not only target descriotions)
    /// </summary>
    void BuildIndex();
  }

  /// <summary>
  /// Represents a class describing an IEC 61131-3 device.
  /// </summary>
  public interface IDeviceClassDescription : IGenericObject, IArchivable, ICloneable
  {
    /// <summary>
    /// Gets a type definition.
    /// </summary>
    ITypeItem GetTypeDefinition(string stIecType);

    /// <summary>
    /// Gets the byte size of an IEC 61131-3 type.
    /// </summary>
    bool GetTypeByteSize(string stIecType, out uint nByteSize);

    /// <summary>
    /// Gets the maximum byte size of any IEC 61131-3 type.
    /// </summary>
    bool GetTypeMaxByteSize(out uint nMax);

    /// <summary>
    /// Gets all compatible IEC 61131-3 types to a given reference type in the form of a comma separated list.
    /// </summary>
    string GetCompatibleTypes(string stIecTypeRef);

    /// <summary>
    /// Gets the compatible <see cref="PELTELOR.ElreVia.Core.LanguageModel.TypeClass"/> types to a given reference type in the form of a comma 
    /// separated list.
    /// </summary>
    string GetCompatibleTypeClasses(string stIecTypeRef);

    /// <summary>
    /// Gets the implicit converted IEC 61131-3 type.
    /// </summary>
    string GetImplicitType(string stIecType);

    /// <summary>
    /// Gets the implicit converted <see cref="PELTELOR.ElreVia.Core.LanguageModel.TypeClass"/> type.
    /// </summary>
    TypeClass GetImplicitTypeClass(string stIecType);

    /// <summary>
    /// Gets the IEC 61131-3 type definition for a given <see cref="PELTELOR.ElreVia.Core.LanguageModel.TypeClass"/>.
    /// </summary>
    string GetDefaultIecTypeAlias(TypeClass typeClass);

    /// <summary>
    /// Gets the description.
    /// </summary>
    string DeviceIdentification { get; }

  }

  /// <summary>
  /// Extends the device class description with a step that builds its type information from a
  /// target description.
  /// </summary>
  public interface IDeviceClassDescription2 : IDeviceClassDescription, IGenericObject, IArchivable, ICloneable
  {
    /// <summary>
    /// Builds all type definitions of this class for the given target description.
    /// </summary>
    void BuildAllTypes(ITargetDescription diTarget);
  }

  /// <summary>
  /// Describes a IEC 61131-3 device.
  /// </summary>
  public interface IDeviceDescription : IGenericObject, IArchivable, ICloneable
  {
    /// <summary>
    /// Gets target specific data.
    /// </summary>
    IGenericObject GetSpecificData();

    /// <summary>
    /// Attaches target specific data.
    /// </summary>
    IGenericObject AttachData(IGenericObject target);

    /// <summary>
    /// Source code of a file. If it's a compiled file the content is empty. If it's a config file the sources are set.
    /// </summary>
    [ReleasedProperty]
    string Sources { get; set; }

    /// <summary>
    /// Description of the file.
    /// </summary>
    [ReleasedProperty]
    string Description { get; set; }

    /// <summary>
    /// Reads a profile file and integrates the informations for device in the catalog.
    /// </summary>
    void ParseProfile(Hashtable hSource);
  }

  /// <summary>
  /// Represents the external identification of targets
  /// </summary>
  [ReleasedInterface]
   public interface ITargetDescription : ICloneable, IGenericObject, IArchivable, IComparable
  {
    /// <summary>
    /// Gets the name of the device.
    /// </summary>
    string Name { get; }
    /// <summary>
    /// Gets the name of the device type.
    /// </summary>
    string TypeName { get; }
    /// <summary>
    /// Gets the target identification (<see cref="ITargetIdent"/>) of this device.
    /// </summary>
    ITargetIdent Ident { get; }
    /// <summary>
    /// Gets the address which was used to retrieve the target identification, description and type.
    /// </summary>
    IDeviceAddress Address { get; }
    /// <summary>
    /// Gets the address to the parent channel/gateway.
    /// </summary>
    IDeviceAddress ParentAddress { get; }
    /// <summary>
    /// Gets a read-only set of properties of the device. For more details refer to <see cref="PELTELOR.ElreVia.Core.Online.GwClient.TargetProperties"/>.
    /// </summary>
    Hashtable Properties { get; }    
    /// <summary>
    /// <para>Gets or sets whether the <see cref="ITargetDescription"/> instance should be kept in the <see cref="ITargetDescriptionCache"/>.</para>
    /// <para>This property is intended for internal use only.</para>
    /// </summary>
    /// <value><c>True</c>, if the instance should be kept in the <see cref="ITargetDescriptionCache"/>, <c>false</c> otherwise.</value>
    /// <remarks>Please be informed that this property only influences the behavior of the <see cref="ITargetDescriptionCache"/>:
    /// <list type="bullet">
    ///   <item>If it is set to <c>true</c> the <see cref="ITargetDescription"/> instance becomes a member of the <see cref="ITargetDescriptionCache"/> 
    ///   and will not be removed from it automatically after a timeout expired or disconnect.</item>
    ///   <item>If it is set to <c>false</c> (default) the <see cref="ITargetDescription"/> instance will be removed from
    ///   the <see cref="ITargetDescriptionCache"/>  automatically after a timeout expired or disconnect.</item>
    /// </list>
    /// </remarks>
    bool LockToCache { get; set; }
    
  }

  /// <summary>
  /// Subinterface for TargetDescription version 3.4.0.36
  /// </summary>
  [ReleasedInterface]
  public interface ITargetDescription2 : ITargetDescription
  {
    /// <summary>
    /// The vendor of the device
    /// </summary>
    string VendorName { get; }
  }
   
  /// <summary>
  /// Subinterface for TargetDescription version 3.4.0.40 (GroupContext)
  /// </summary>
  [ReleasedInterface]
  public interface ITargetDescription3 : ITargetDescription2
  {    
    /// <summary>
    /// The source of the block driver known or overwritten by the device
    /// </summary>
    GwClient.BlockDriverType BlockDriver { get; set; }

    /// <summary>
    /// The route can be overwritten if the block driver is set
    /// <seealso cref="ITargetDescription3.BlockDriver"/>
    /// </summary>
    string BlockDriverAddress { get; set; }
  }

  /// <summary>
  /// Subinterface for TargetDescription version 3.5.0.60 (Access to Gateway motivated by OpenSource Project Watchdog)
  /// </summary>
  [ReleasedInterface]
  public interface ITargetDescription4 : ITargetDescription3
  {
    /// <summary>
    /// The serial number of the device
    /// </summary>
    string SerialNumber { get; set; }
    /// <summary>
    /// Defines the maximum number of channels defined by the target
    /// </summary>
    uint RtsMaxChannels { get; set; }
    /// <summary>
    /// Defines flags. The meaning depends on the gateway version
    /// </summary>
    uint Flags { get; set; }
    /// <summary>
    /// Transferred byte order of the target.
    /// </summary>
    byte ByteOrder { get; set; }
    /// <summary>
    /// The version of the interface that the device uses for NS-communication - according to the NS Header constant GWRTS_NS_VERSION
    /// </summary>
    short GwRtsNsVersion { get; set; }
    /// <summary>
    /// The version of the interface that the device uses for NS-communication - according to the NS Header constant RTSCONN_GW_VERSION
    /// </summary>
    uint GwClientGwVersion { get; set; }
    /// <summary>
    /// The detection of encryption support of this target
    /// </summary>
    RuntimeEncryptionSupport Encryption { get; set; }
    /// <summary>
    /// The source of the block driver from the device itself
    /// </summary>
    GwClient.BlockDriverType RuntimeBlockDriver { get; set; }
    /// <summary>
    /// The source of the block driver from the gateway itself
    /// </summary>
    GwClient.BlockDriverType GatewayBlockDriver { get; set; }
    /// <summary>
    /// Gets user specific oem data
    /// </summary>
    /// <returns>Oem data</returns>
    Byte[] AccessOemData();
    /// <summary>
    /// Sets user specific oem data
    /// </summary>
    /// <param name="data">Oem to set</param>
    void SetOemData(Byte[] data);
  }

  /// <summary>
  /// ITargetIdent replaces various old Gateway functions with a single interface
  /// </summary>
  [ReleasedInterface]
  public interface ITargetIdent : ICloneable, IGenericObject, IArchivable, IComparable
  {
    /// <summary>
    /// Replacement for GetType()
    /// </summary>
    long Type { get; }
    /// <summary>
    /// Replacement for GetChipId()
    /// </summary>
    long Id { get; }
    /// <summary>
    /// Replacement for GetVersion()
    /// </summary>
    long Version { get; }
  }
 
  #region Access Management Interfaces
  /// <summary>
  /// Provides information for an prompt for credentials.
  /// </summary>
  [ReleasedInterface]
  public interface IProvideCredentialsArgs
  {
    /// <summary>
    /// The user name needed for login operations.
    /// </summary>
    string UserName { get; set;}
    /// <summary>
    /// The password needed for login operations.
    /// </summary>
    string Password { get; set;}
    /// <summary>
    /// Indicates, if there is something to query.
    /// </summary>
    bool IsNeeded { get; set;}
    /// <summary>
    /// Indiates that these credentials will be used for processing.
    /// </summary>
    bool UsedToLogin { get; set;}
    /// <summary>
    /// Indicates that the querying of credentials was cancelled.
    /// </summary>
    [Obsolete("Cancellation is no longer offered by any anonymous callback that use IProvideCredentialsArgs. InteractiveLoginMode.NotAvailable will signal same semantics", false)]
    bool Cancelled { get; set;}
    /// <summary>
    /// The interactive login options
    /// </summary>
    InteractiveLoginMode InteractiveLoginMode { get; }
    /// <summary>
    /// Indicates that the querying of credentials was cancelled.
    /// </summary>
    void Cancel();
    /// <summary>
    /// Provides optional information about the origin of the credentials if <see cref="IsNeeded"/> is set to true.
    /// </summary>
    /// <remarks>Receivers MAY preset this property and the corresponding updateProvider MUST initially set it to a <c>non-null</c> value.</remarks>
    CredentialOriginKind OriginKind { get; set; }
    /// <summary>
    /// The kinds of credentials the receiver may provide.
    /// </summary>
    CredentialsType SupportedCredentialTypes { get; }
    /// <summary>
    /// The credentials provided.
    /// </summary>
    Credentials Credentials { get; set; }
    /// <summary>
    /// Cancels the querying of credentials with the exception that aborts the request.
    /// </summary>
    void Cancel(Exception ex);
  }

  /// <summary>
  /// This interface expands the functionality of the <see cref="IProvideCredentialsArgs"/> by providing
  /// access to information describing within which device user management context the credentials are being queried.
  /// </summary>
  [ReleasedInterface]
  public interface IProvideDeviceCredentialsArgs : IProvideCredentialsArgs
  {
    /// <summary>
    /// The address of the device that should be used to get the device UserManagement context.
    /// </summary>
    IDeviceAddress Address { get; }
    /// <summary>
    /// The Guid of the currently used active device object.
    /// </summary>
    Guid DeviceObjectGuid { get; }
    /// <summary>
    /// The Handle of the currently used active device object. May be used to retrieve the console for logging.
    /// </summary>
    int DeviceObjectProjectHandle { get; }
  }
    
  /// <summary>
  /// This interface expands the functionality of the <see cref="IProvideDeviceCredentialsArgs"/>.
  /// By also providing access to the required rights and the guid of the object requiring these.
  /// </summary>
  [ReleasedInterface]
  public interface IProvideDeviceCredentialsArgs2 : IProvideDeviceCredentialsArgs, IProvideCredentialsArgs
  {
    /// <summary>
    /// The object in scope for this request.
    /// <para>It should be set in a superior context. Re-setting it on lower levels is due to error-tolerance.</para>
    /// <para>This object may be an external guid as well, allowing for future external Guid management.</para>
    /// </summary>
    string ObjectName { get; set; }

    /// <summary>
    /// The required rights for entering an operation at the targeted level.
    /// </summary>
    uint ObjectRights { get; set; }
  }

  /// <summary>
  /// A callback to retrieve credentials provided by the client.
  /// </summary>
    [ReleasedInterface]
  public interface IProvideCredentialsReusableArgs
  {
    /// <summary>
    /// The number of times the client threw back the same account credentials. Increment this value to tell the caller, which
    /// returns credentials that you have ask him more than once.
    /// </summary>        
    uint NumberOfReuses { get;  set;}
  }

  /// <summary>
  /// Using this interface allows a sender querying credential to specify how the services receiving these queries should
  /// limit their query to only show the options, where the sender wants to be queried.
  /// <para>This is part of the API to use for showing the Login-Dialog-Tabs. All sources can be queried, but only enabled ones
  /// will be shown. The receiver of information has to check for the availability of this interface, it must not be assumed,
  /// that all properties are set, as only highly specified queries need these options. All services must respond as if all
  /// possible informations sources are available.
  /// </para>
  /// </summary>
  [ReleasedInterface]
  public interface IProvideCredentialsArgs2 : IProvideCredentialsArgs
  {
    /// <summary>
    /// Set of permitted methods to retrieve credential.
    /// </summary>
    CredentialSourceKind PermittedSourceKinds { get; }
  }

  /// <summary>
  /// Defines a context in which credentials are queried through <see cref="IProvideCredentialsArgs">IProvideCredentialsArgs</see>.
  /// </summary>
  [ReleasedInterface]
  public interface ITemporaryLoginCredentialsContext
  {
    /// <summary>
    /// Queries for credentials.
    /// </summary>
    /// <param name="sender">The object requesting the credentials.</param>
    /// <param name="args">The IProvideCredentialsArgs that has to be populated with the right credentials.</param>
    /// <returns>FALSE if the querry process is exited (stopped).</returns>
    bool QueryForCredentials(object sender, IProvideCredentialsArgs args);

    /// <summary>
    /// Set of permitted methods to retrieve final credential.
    /// </summary>
    CredentialSourceKind PermittedSourceKindsForFallback { get; }
  }

  /// <summary>
  /// Defines a context in which <see cref="IProvideCredentialsArgs">IProvideCredentialsArgs</see> is expanded as described in
  /// <see cref="ITemporaryLoginCredentialsContext"/> and additionally adds the ability for expressing elements of the
  /// login context explicitly that may cause the use of this login-context to vary between different conventions found
  /// around connections.
  /// </summary>
  [ReleasedInterface]
  public interface ITemporaryLoginCredentialsContext2 : ITemporaryLoginCredentialsContext
  {
    /// <summary>
    /// Returns whether there was a previous context that is allowed to reset this <see cref="ITemporaryLoginCredentialsContext2"/>,
    /// ignoring the <see cref="CredentialOriginKind"/> setting of the previous <see cref="ITemporaryLoginCredentialsContext2"/>.
    /// </summary>
    bool AllowResetContextQueried { get; }

    /// <summary>
    /// Used to detemine whether the current connect process is RE-trying with new password set (false) instead of generally
    /// starting with the credentials (true). This is used to distinguish between standard connect and reconnection-attempts
    /// due to password renewal requirement.
    /// </summary>
    bool PaswordRenewalPerformed { get; }
  }
  #endregion
  #endregion
}
