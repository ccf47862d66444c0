namespace PELTELOR.ElreVia.Core.Online {
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.IO;
  using System.Xml;

  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core.Device;

  /// <summary>
  /// Enumeration of different addresses that can occur for IOrgIDeviceAddress.
  /// </summary>
  [Flags]
  [TypeGuid("{93B20C2B-BB14-46a5-AED5-3E213AE66FE1}")]
  public enum AddressFlags : uint {
    /// <summary>
    /// An address within the application (iec application)
    /// </summary>
    [ReleasedEnumMember]
    Iec = 0x1,
    /// <summary>
    /// An address within the IO config
    /// </summary>
    [ReleasedEnumMember]
    IOConfig = 0x2,
    /// <summary>
    /// This is a system address. It is given by the current device.
    /// </summary>
    [ReleasedEnumMember]
    System = 0x4,
    /// <summary>
    /// The Value this address points to is a Pointer.
    /// </summary>
    [ReleasedEnumMember]
    Pointer = 0x10,
    /// <summary>
    /// The address is the address of an area. Because of this it is a relative. The refernce tag is stored in the volatile flash info
    /// </summary>
    [ReleasedEnumMember]
    AreaOffset = 0x20,
    /// <summary>
    /// This address points to an device parameter (property)
    /// </summary>
    [ReleasedEnumMember]
    Property = 0x40,
    /// <summary>
    /// The device (gw or plc) supports monitoring of this address. If this flag is false, no additional transfers are
    /// needed for this address.
    /// </summary>
    [ReleasedEnumMember]
    Monitoring = 0x80,
    /// <summary>
    /// This address represents a symbol and can be wildcarded. (supported by monitoring only)
    /// </summary>
    [ReleasedEnumMember]
    Symbolic = 0x100,
    /// <summary>
    /// ADDRESSING_FLAG_MONITORING2 means that the device supports own monitoring command for this address class
    /// </summary>
    [ReleasedEnumMember]
    Monitoring2 = 0x200,
    // The trace manager's address kinds (part 655 sends them with each traced variable); values
    // chosen by the stand-in, above the flags the online types use.
    SINGLEADDRESS = 0x0,
    SEGMENTRELATIVE = 0x1000,
    STLOCATIONADDRESS = 0x2000,
    MANAGERSEGMENT = 0x4000,
    MONITORINGSERVICE = 0x8000,
    MONITORING2BYTECODE = 0x10000,
    APPLICATIONOBJECT_ADDRESS = 0x20000,
    APPLICATIONOBJECT_OFFSETADDRESS = 0x40000,
    // The same kinds under the names of the trace object (654), which compares traced addresses by them.
    Area = SEGMENTRELATIVE,
    AddressInArea = STLOCATIONADDRESS,
    I2CParameterId = APPLICATIONOBJECT_ADDRESS,
    Instance = APPLICATIONOBJECT_OFFSETADDRESS,
    Bridge = MANAGERSEGMENT,
    // The trace call's (670) names: no address yet, a device parameter (the generated code's IOConfig), a property.
    NotAvailable = 0x0,
    ParameterId = IOConfig,
    VariableId = Property,
    VariableCode = MONITORINGSERVICE,
    VariableCode2 = MONITORING2BYTECODE,
    // The names the online manager (481) reads.
    AF_Address = SINGLEADDRESS,
    AF_Area = SEGMENTRELATIVE,
    AF_Offset = SEGMENTRELATIVE,
    AF_AreaVariable = STLOCATIONADDRESS,
    AF_ModuleInfo = APPLICATIONOBJECT_ADDRESS,
    AF_ModuleOffset = APPLICATIONOBJECT_OFFSETADDRESS,
    AF_MonitoringService = MONITORINGSERVICE,
    AF_MonitorByteCode = MONITORING2BYTECODE,
    AF_AreaExpression = MONITORINGSERVICE | MONITORING2BYTECODE
  }

  /// <summary>
  /// Handler for the second event raised after an application download.
  /// </summary>
  [ReleasedDelegate]
  public delegate void AfterApplicationDownload2EventHandler(object sender, OnlineEventArgs e);

  /// <summary>
  /// Handler for the event raised after an application download.
  /// </summary>
  [ReleasedDelegate]
  public delegate void AfterApplicationDownloadEventHandler(object sender, OnlineEventArgs e);

  /// <summary>
  /// Handler for the event raised after an application login.
  /// </summary>
  [ReleasedDelegate]
  public delegate void AfterApplicationLoginEventHandler(object sender, OnlineEventArgs e);

  /// <summary>
  /// Handler for the event raised after an application logout.
  /// </summary>
  [ReleasedDelegate]
  public delegate void AfterApplicationLogoutEventHandler(object sender, OnlineEventArgs e);

  /// <summary>
  /// Handler for the event raised after an application reset.
  /// </summary>
  [ReleasedDelegate]
  public delegate void AfterApplicationResetEventHandler(object sender, OnlineResetEventArgs e);

  /// <summary>
  /// Handler for the event raised after a device login.
  /// </summary>
  [ReleasedDelegate]
  public delegate void AfterDeviceLoginEventHandler(object sender, OnlineEventArgs e);

  /// <summary>
  /// Handler for the event raised after a device logout.
  /// </summary>
  [ReleasedDelegate]
  public delegate void AfterDeviceLogoutEventHandler(object sender, OnlineEventArgs e);

  /// <summary>
  /// Handler for the event raised after a monitoring cycle has finished.
  /// </summary>
  [ReleasedDelegate]
  public delegate void AfterMonitoringCycleFinishedEventHandler(object sender, OnlineEventArgs e);

  /// <summary>
  /// Handler for the event raised after an offline boot application has been created.
  /// </summary>
  [ReleasedDelegate]
  public delegate void AfterOfflineBootApplicationEventHandler(object sender, OnlineEventArgs e);

  /// <summary>
  /// Modes of a client logging in to an application.
  /// </summary>
  [Flags]
  public enum ApplicationLoginClientModes : uint {
    /// <summary>No special mode</summary>
    [ReleasedEnumMember]
    None = 0,
    /// <summary>The client logs in read only</summary>
    [ReleasedEnumMember]
    ReadOnly = 1,
    // The names the online manager (481) reads.
    ContinuousForceListRead = 2,
    ParameterInActiveInterface = 4
  }

  /// <summary>
  /// Specifies the server state
  /// </summary>
  public enum ApplicationState : uint {
    /// <summary>
    /// Every bit of the uint is set here (0xFFFFFFFF), so "unknown" never collides with "none" (0)
    /// or with any of the state values below.
    /// </summary>
    [ReleasedEnumMember]
    unknown = 0xffffffff,
    /// <summary>
    /// Zero is the default value of the enum, so an uninitialised ApplicationState field reads as
    /// "none", not "unknown".
    /// </summary>
    [ReleasedEnumMember]
    none = 0,
    /// <summary>
    /// The values from run through single_cycle run in a row, 1 to 5. Code that compares against
    /// this range depends on that order.
    /// </summary>
    [ReleasedEnumMember]
    run = 1,
    /// <summary>
    /// The underlying numbers are part of the released contract, so renumbering any member changes
    /// what a stored or transferred value means.
    /// </summary>
    [ReleasedEnumMember]
    stop = 2,
    /// <summary>
    /// This value is the state while execution sits on a breakpoint. It is separate from stop (2)
    /// and from debug_step (4).
    /// </summary>
    [ReleasedEnumMember]
    halt_on_bp = 3,
    /// <summary>
    /// This is one step above halt_on_bp. Keep the two values distinct, because the enum has no
    /// [Flags] and they are not meant to be combined.
    /// </summary>
    [ReleasedEnumMember]
    debug_step = 4,
    /// <summary>
    /// This is the last of the consecutive run-time states. The next member jumps to 255.
    /// </summary>
    [ReleasedEnumMember]
    single_cycle = 5,
    /// <summary>
    /// This value sits well outside the 1..5 run-time block, so a range check over
    /// run..single_cycle never includes it.
    /// </summary>
    [ReleasedEnumMember]
    system_application = 255,
    // The EtherCAT editor's (035) states of an application not loaded on, or not installed in, the device.
    NotLoaded = 4430,
    NotInstalled = 4431,
    // The names the online manager (481) reads.
    Unknown = unknown,
    Running = run,
    RUN = run,
    Stopped = stop,
    STOP = stop,
    HaltOnBP = halt_on_bp,
    // The names the task-configuration editor (652) reads.
    Undefined = none,
    Singlecycle = single_cycle,
    // Read by the breakpoints (022).
    Resetting = 2400,
    // Read by the browser commands (434): no state, and halted in the debugger
    None = none, Debugging = halt_on_bp,
    // The names the safety online part (641) reads.
    APPLICATIONSTATE_UNDEFINED = unknown, NONE = none, Run = run, Invalid = 7400
  }

  /// <summary>
  /// Handler for the event raised when the application state has changed.
  /// </summary>
  [ReleasedDelegate]
  public delegate void ApplicationStateChangedEventHandler(object sender, OnlineEventArgs e);

  /// <summary>
  /// Handler for the event raised before an application download.
  /// </summary>
  [ReleasedDelegate]
  public delegate void BeforeApplicationDownloadEventHandler(object sender, OnlineCancelEventArgs e);

  /// <summary>
  /// Handler for the event raised before an application login.
  /// </summary>
  [ReleasedDelegate]
  public delegate void BeforeApplicationLoginEventHandler(object sender, OnlineCancelEventArgs e);

  /// <summary>
  /// Handler for the event raised before an application logout.
  /// </summary>
  [ReleasedDelegate]
  public delegate void BeforeApplicationLogoutEventHandler(object sender, OnlineCancelEventArgs e);

  /// <summary>
  /// Handler for the event raised before an application reset.
  /// </summary>
  [ReleasedDelegate]
  public delegate void BeforeApplicationResetEventHandler(object sender, OnlineResetEventArgs e);

  /// <summary>
  /// Handler for the event raised before a device login.
  /// </summary>
  [ReleasedDelegate]
  public delegate void BeforeDeviceLoginEventHandler(object sender, OnlineCancelEventArgs e);

  /// <summary>
  /// Handler for the event raised before a device logout.
  /// </summary>
  [ReleasedDelegate]
  public delegate void BeforeDeviceLogoutEventHandler(object sender, OnlineCancelEventArgs e);

  /// <summary>
  /// Handler for the event raised before variables are forced.
  /// </summary>
  [ReleasedDelegate]
  public delegate void BeforeForceVariablesEventHandler<T>(object sender, T e);

  /// <summary>
  /// Handler for the event raised before a monitoring cycle starts.
  /// </summary>
  [ReleasedDelegate]
  public delegate void BeforeMonitoringCycleStartingEventHandler(object sender, OnlineEventArgs e);

  /// <summary>
  /// Handler for the event raised before an offline boot application is created.
  /// </summary>
  [ReleasedDelegate]
  public delegate void BeforeOfflineBootApplicationEventHandler(object sender, OnlineCancelEventArgs e);

  /// <summary>
  /// Handler for the event raised before variables are written.
  /// </summary>
  [ReleasedDelegate]
  public delegate void BeforeWriteVariablesEventHandler<T>(object sender, T e);

  /// <summary>
  /// Bootproject tranfer modes
  /// </summary>
  public enum BootProjectTransferMode {
    /// <summary>
    /// Bootproject transfer mode is given by project settings
    /// </summary>
    [ReleasedEnumMember]
    UseProjectSetting = 0,
    /// <summary>
    /// Skip the creation and download of the application at Login, Logout or Reset
    /// </summary>
    [ReleasedEnumMember]
    SkipBootProjectTransfer = 1,
    /// <summary>
    /// Force the creation and download of the application at Login, Logout or Reset
    /// </summary>
    [ReleasedEnumMember]
    ForceBootProjectTransfer = 2,
    // The names the online manager (481) reads.
    FromSerialisation = UseProjectSetting,
    Kernel = ForceBootProjectTransfer,
    AccordingToDeviceSetting = 3,
    // The names the Essential plug-in (618) reads.
    Default = UseProjectSetting,
    DEFAULT = UseProjectSetting,
    FULL = ForceBootProjectTransfer,
    CreateNewBootProject = ForceBootProjectTransfer
  }

  /// <summary>
  /// Depending on the code protection policy the design time protection information of globaly stored data is mandatory evaluated or optional.
  /// </summary>
  public enum CodeProtectionPolicy {
    /// <summary>
    /// design time protection information of globaly stored data is optionally evaluated
    /// </summary>
    [ReleasedEnumMember]
    Optional = 0,
    /// <summary>
    /// AS implementation is mandatory to verify data compatibility by evaluating design time provided protection signatures
    /// </summary>
    [ReleasedEnumMember]
    SignedOnly = 1,
    // The names the online manager (481) reads.
    None = Optional,
    Disabled = Optional,
    EncryptionEnforced = SignedOnly,
    EnforcedDecryption = SignedOnly
  }

  /// <summary>
  /// CommunicationPolicy flag bits from OemConfig.h
  /// </summary>
  public enum CommunicationPolicy {
    /// <summary>
    /// The numbers are 0, 1 and 2 in rising order, and the enum has no [Flags] attribute. A single
    /// value is chosen; the values are not combined.
    /// </summary>
    [ReleasedEnumMember]
    NoEncryption = 0,
    /// <summary>
    /// This is the middle level, between no encryption (0) and enforced encryption (2).
    /// </summary>
    [ReleasedEnumMember]
    OptionalEncryption = 1,
    /// <summary>
    /// This is the highest value. Ordering comparisons on these numbers rely on that ordering.
    /// </summary>
    [ReleasedEnumMember]
    EnforcedEncryption = 2,
    // The names the online manager (481) reads.
    NoEncryptionAllowed = NoEncryption,
    EncryptionEnforced = EnforcedEncryption
  }

  /// <summary>
  /// Enumeration to describe for a device what is needed for a login.
  /// </summary>
  [Flags]
  public enum CredentialSourceKind {
    /// <summary>
    /// No additional logic to get credentials
    /// </summary>
    [ReleasedEnumMember]
    None = 0,
    /// <summary>
    /// Credentials are read from user management content
    /// </summary>
    [ReleasedEnumMember]
    CurrentProjectSession = 0x01,
    /// <summary>
    /// Credentials are read from dialog interactively (includes 'None' result from 'CurrentProjectSession')
    /// </summary>
    [ReleasedEnumMember]
    Interactive = 0x02,
    /// <summary>
    /// Credentials are read from dialog interactively (includes previous errors to enforce an update of the information)
    /// </summary>
    [ReleasedEnumMember]
    InteractivePasswordRenewal = 0x04,
    /// <summary>
    /// Helper constant that contains all flags
    /// </summary>
    [ReleasedEnumMember]
    All = -1,
    // The names the online manager (481) reads.
    UserInput = Interactive,
    Cert = 0x08,
    Attributes = 0x10,
    TemporaryContextOnly = 0x20
  }

  /// <summary>
  /// Enumeration to describe for a device what is needed for a login.
  /// </summary>
  [Flags]
  public enum CredentialsType {
    /// <summary>
    /// No additional credentials needed.
    /// </summary>
    [ReleasedEnumMember]
    None = 0,
    /// <summary>
    /// A user name and password is requested for the configured user name on device user management
    /// </summary>
    [ReleasedEnumMember]
    UserPassword = 0x01,
    // The names the online manager (481) reads.
    Authentication = UserPassword
  }

  /// <summary>
  /// Handler for the event raised when the current position has changed.
  /// </summary>
  [ReleasedDelegate]
  public delegate void CurrentPositionChangedEventHandler(object sender, OnlineEventArgs e);

  /// <summary>
  /// Specifies the operating mode of a device
  /// </summary>
  public enum DeviceOperatingMode : uint {
    /// <summary>No operating mode given</summary>
    [ReleasedEnumMember]
    NONE = 0,
    /// <summary>Debugging is possible</summary>
    [ReleasedEnumMember]
    DEBUG = 1,
    /// <summary>The device is locked, debugging is not allowed, only monitoring with password</summary>
    [ReleasedEnumMember]
    LOCKED = 2,
    /// <summary>Only monitoring is possible, no debugging</summary>
    [ReleasedEnumMember]
    OPERATIONAL = 3,
    // The names the online manager (481) reads.
    Debug = DEBUG,
    Locked = LOCKED,
    Operational = OPERATIONAL
  }

  /// <summary>
  /// Each permission takes one bit of a ulong, so permissions combine with |. For example, View |
  /// Execute = 0x05, and View | Modify | AddRemoveChildren = 0x0B.
  /// </summary>
  [Flags]
  [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
  public enum DevicePermissions : ulong {
    /// <summary>
    /// The zero member stands for "no permission". A granted or denied mask of None leaves every
    /// bit clear.
    /// </summary>
    [ReleasedEnumMember]
    None = 0x00,
    /// <summary>
    /// Bit 0 (0x01).
    /// </summary>
    [ReleasedEnumMember]
    View = 0x01,
    /// <summary>
    /// Bit 1 (0x02).
    /// </summary>
    [ReleasedEnumMember]
    Modify = 0x02,
    /// <summary>
    /// Bit 2 (0x04).
    /// </summary>
    [ReleasedEnumMember]
    Execute = 0x04,
    /// <summary>
    /// Bit 3 (0x08). This is the highest defined permission bit. The four bits together make 0x0F.
    /// </summary>
    [ReleasedEnumMember]
    AddRemoveChildren = 0x08,
    // View and modify, as the symbol configuration editor (234) grants them to a symbol set.
    ReadAndWrite = View | Modify,
  }

  /// <summary>
  /// This enum declares no zero member. A value of 0 still means no flag is set, because
  /// default(DeviceUserManagementFlags) is 0.
  /// </summary>
  [Flags]
  [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "Reserved for future use.")]
  public enum DeviceUserManagementFlags : uint {
    /// <summary>
    /// Bits 0 to 8 (0x01 to 0x100) describe editing actions. Each member takes one bit so the
    /// members can be combined with |.
    /// </summary>
    [ReleasedEnumMember]
    Edit = 0x01,
    [ReleasedEnumMember]
    AddMember = 0x02,
    [ReleasedEnumMember]
    RemoveMember = 0x04,
    [ReleasedEnumMember]
    Create = 0x08,
    [ReleasedEnumMember]
    Delete = 0x10,
    /// <summary>
    /// 0x20 is separate from RemoveMember (0x04), so either one can be granted without the other.
    /// </summary>
    [ReleasedEnumMember]
    RemoveAllMembers = 0x20,
    [ReleasedEnumMember]
    EditRights = 0x40,
    /// <summary>
    /// Owner (0x80) is the one bit that All leaves out.
    /// </summary>
    [ReleasedEnumMember]
    Owner = 0x80,
    /// <summary>
    /// 0x100 is bit 8, the last bit in the low block.
    /// </summary>
    [ReleasedEnumMember]
    NameEditable = 0x100,
    /// <summary>
    /// There is a gap after 0x100. The password flags start at bit 12 (0x1000), so bits 9 to 11
    /// belong to no named member.
    /// </summary>
    [ReleasedEnumMember]
    PasswordUpToDate = 0x1000,
    /// <summary>
    /// Bit 13 (0x2000). Combined with PasswordUpToDate the two make 0x3000.
    /// </summary>
    [ReleasedEnumMember]
    PasswordEditable = 0x2000,
    /// <summary>
    /// The flags of single users and groups that the device editor's user pages set and read (the bits from
    /// 0x10000 on are this build's own).
    /// </summary>
    [ReleasedEnumMember]
    InternalUser = 0x10000,
    [ReleasedEnumMember]
    AlwaysRequestRightsForUser = 0x20000,
    [ReleasedEnumMember]
    AlwaysRequestRightsForMethod = 0x40000,
    [ReleasedEnumMember]
    DisallowLoginForUser = 0x80000,
    [ReleasedEnumMember]
    AlwaysAllowMethodsForUser = 0x100000,
    [ReleasedEnumMember]
    AlwaysDisallowMethodsForUser = 0x200000,
    [ReleasedEnumMember]
    AlwaysEncrypt = 0x400000,
    [ReleasedEnumMember]
    DisallowRuleAdministrationForUser = 0x800000,
    [ReleasedEnumMember]
    AllowSuperUserAccess = 0x1000000,
    [ReleasedEnumMember]
    DefaultGroup = 0x2000000,
    /// <summary>
    /// ~Owner flips every bit of the uint except 0x80, which gives 0xFFFFFF7F. That includes the
    /// password bits and every unnamed bit, but never Owner. Testing (All &amp; Owner) gives 0.
    /// </summary>
    [ReleasedEnumMember]
    All = ~Owner,
    // The names the online manager (481) reads.
    Undefined = 0,
    CanEdit = Edit,
    CanAddMember = AddMember,
    CanRemoveMember = RemoveMember,
    CanAdd = Create,
    CanDelete = Delete,
    CanRemoveAllUserMembers = RemoveAllMembers,
    CanRename = NameEditable
  }

  /// <summary>
  /// An enumeration that is passed to <see cref="DuringApplicationDownloadEventHandler"/>
  /// </summary>
  public enum DownloadProgress {
    /// <summary>
    /// No values are given here, so the members take 0, 1, 2 and 3 in the order declared. Moving a
    /// member changes its number.
    /// </summary>
    [ReleasedEnumMember]
    GetInfo,
    /// <summary>
    /// This has the value 1.
    /// </summary>
    [ReleasedEnumMember]
    Initialize,
    /// <summary>
    /// This has the value 2.
    /// </summary>
    [ReleasedEnumMember]
    Download,
    /// <summary>
    /// This has the value 3, the last stage.
    /// </summary>
    [ReleasedEnumMember]
    Finish,
    // The stages the Essential plug-in (618) reports.
    Connect = 1200,
    CopyUserDataToBuffer = 1201,
    CopyControllerDataToPlc = 1202,
    // The names that the symbol configuration object (114) reads.
    Init = Initialize,
    // The file download's stages as the trend storage download (657) names them.
    ReadFlagsAndSize = GetInfo,
    CreateFile = Initialize,
    WriteData = Download,
    Close = Finish,
    Transfer = Download,
    End = Finish,
    // The names the online manager (481) reads.
    None = GetInfo,
    Started = Initialize,
    Running = Download,
    Finished = Finish,
    // The stages that the EtherCAT plug-in (619) shows while its files go to the controller.
    WaitForRemoteResult = 1300,
    CompressingSource = 1301,
    DownloadingSource = 1302,
    UnpackingDestination = 1303,
    // The stages of a download to the safety device (641).
    Initializing = Initialize, Loading = Download, Transferring = Download, Finishing = Finish, Preparation = 7400, File = 7401,
  }

  /// <summary>
  /// Handler for the event raised during an application download.
  /// </summary>
  [ReleasedDelegate]
  public delegate void DuringApplicationDownloadEventHandler(object sender, OnlineEventArgs e);

  /// <summary>
  /// Callback called for each device found while enumerating devices.
  /// </summary>
  /// <param name="description">The description of the found device.</param>
  /// <param name="asyncResult">The pending asynchronous enumeration.</param>
  [ReleasedDelegate]
  public delegate void EnumDevicesCallback(ITargetDescription description, IAsyncResult asyncResult);

  /// <summary>
  /// Internal usage!
  /// </summary>
  public enum FileDownloadNotificationMode : ushort {
    /// <summary>
    /// The sequence starts at 1, not 0, so a zero ushort matches no member. The members that follow
    /// count upward from here.
    /// </summary>
    [ReleasedEnumMember]
    SyncFileApplicationBegin = 1,
    /// <summary>
    /// This has the value 2. Each Begin/End pair takes an odd number followed by the next even
    /// number.
    /// </summary>
    [ReleasedEnumMember]
    SyncFileApplicationEnd,
    /// <summary>
    /// This has the value 3.
    /// </summary>
    [ReleasedEnumMember]
    SyncFileDeviceBegin,
    /// <summary>
    /// This has the value 4.
    /// </summary>
    [ReleasedEnumMember]
    SyncFileDeviceEnd,
    /// <summary>
    /// This has the value 5.
    /// </summary>
    [ReleasedEnumMember]
    ApplicationLoginBegin,
    /// <summary>
    /// This has the value 6.
    /// </summary>
    [ReleasedEnumMember]
    ApplicationLoginEnd,
    /// <summary>
    /// This has the value 7.
    /// </summary>
    [ReleasedEnumMember]
    OemBegin,
    /// <summary>
    /// This has the value 8, the highest. Adding a member after it continues at 9, while inserting
    /// one earlier shifts every later value.
    /// </summary>
    [ReleasedEnumMember]
    OemEnd,
    // The names the online manager (481) reads.
    PrepareApplicationForFiles = SyncFileApplicationBegin,
    FinishedApplicationFiles = SyncFileApplicationEnd,
    PrepareDeviceForFilesOnly = SyncFileDeviceBegin,
    FinishedDeviceFilesOnly = SyncFileDeviceEnd
  }

  /// <summary>
  /// An enumeration used as samples in DeviceSettings.xml for communication with a gateway
  /// </summary>
  [Flags]
  public enum GatewayFlags {
    /// <summary>
    /// Zero means no flag is set. Internal | Invisible = 3, which marks a gateway that is both
    /// hidden in the UI and skipped during traversal.
    /// </summary>
    [ReleasedEnumMember]
    Default = 0,
    /// <summary>If Internal is set, the gateway is hidden in UI.</summary>
    [ReleasedEnumMember]
    Internal = 1,
    /// <summary>If Invisible is set, the device (probably a gateway) will be skipped when traversing the target tree.
    /// The target description will be called directly with its children.</summary>
    [ReleasedEnumMember]
    Invisible = 2,
    // The kinds of gateway the HMI project wizard (504) does not offer: a local router, an emulation.
    LocalRouter = 11652,
    Emulating = 11656,
  }

  /// <summary>
  /// The hit count options available in the breakpoint dialog
  /// </summary>
  public enum HitCountCondition {
    /// <summary>Breakpoint always halts</summary>
    [ReleasedEnumMember]
    Always = 0,
    /// <summary>Break when hit count = nStartHitCount</summary>
    [ReleasedEnumMember]
    EqualTo = 1,
    /// <summary>Break when the hit counter is a multiple of nStartHitCount</summary>
    [ReleasedEnumMember]
    MultipleOf = 2,
    /// <summary>Break when hit count >= nStartHitCount</summary>
    [ReleasedEnumMember]
    GreaterThanOrEqualTo = 3,
    // The names the online manager (481) reads.
    EqualGreater = GreaterThanOrEqualTo,
    // The names the breakpoints (022) read.
    None = Always, HitCountIsAlwaysTrue = Always, HitCountIsEqual = EqualTo, HitCountIsMultiple = MultipleOf, HitCountIsGreater = GreaterThanOrEqualTo
  }

  /// <summary>
  /// Provides the settings for bootproject creation within user interface.
  /// </summary>
  /// <remarks>
  /// <para>Each object provides options to create the "bootproject", that may be used for transferring with the application 
  /// and its project changes.</para>
  /// <para>The boot project becomes visible within bootproject manager dialogs.</para>
  /// </remarks>
  [ReleasedInterface]
  public interface IBootApplicationSettings {
    /// <summary>
    /// Gets or sets a value indicating whether bootproject tranfer is enabled for the IOnlineApplicationObject(s).
    /// </summary>
    /// <remarks>
    /// <para>This setting is used on login/logout/reset operations as well as for the online changes.</para>
    /// </remarks>
    /// <value>The current setting.</value>
    /// <seealso cref="BootProjectTransferMode"/>
    bool CreateBootApplicationOnDownload { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether creation of modified bootproject is enabled.
    /// </summary>
    /// <remarks>
    /// <para>This setting is used while online changes.</para>
    /// </remarks>
    /// <value>The current setting.</value>
    bool CreateBootApplicationOnOnlineChange { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether bootproject that is currently not transfered becomes a reminder on project close.
    /// </summary>
    /// <value>The current setting.</value>
    /// <remarks>
    /// <para>On next project open, the bootproject is loaded and may further provided.</para>
    /// </remarks>
    bool RemindBootApplicationOnProjectClose { get; set; }
  }

  /// <summary>
  /// Provides the settings for bootproject creation within user interface.
  /// </summary>
  [ReleasedInterface]
  public interface IBootApplicationSettings2 : IBootApplicationSettings {
    /// <summary>
    /// Gets or sets a value indicating whether content of bootproject is verified at creation time.
    /// </summary>
    /// <value>The current setting.</value>
    /// <remarks>
    /// <para>Verification is based on current transfer mode (online interface and protection settings OEM Type Code).</para>
    /// </remarks>
    bool VerifyBootApplicationAfterCreation { get; set; }
  }

  /// <summary>
  /// Represents a stack frame of a call stack.
  /// </summary>
  [ReleasedInterface]
  public interface ICallStackEntry {
    /// <summary>
    /// Location (line number etc.) of this stack frame in its source code.
    /// </summary>
    IDataLocation LocationPOU { get; }
    /// <summary>
    /// Location (line number etc.) of the source code the caller stack frame called this
    /// stack frame from.
    /// </summary>
    IDataLocation LocationInstance { get; }
  }

  /// <summary>
  /// Extended functionality on call stack entries.
  /// </summary>
  [ReleasedInterface]
  public interface ICallStackEntry2 : ICallStackEntry {
    /// <summary>
    /// Stack pointer value at stack frame creation time
    /// </summary>
    ulong StackPointer { get; }

    /// <summary>
    /// Location information for the frame's actually interruption position.
    /// </summary>
    IDataLocationInformation LocationInformation { get; }
  }

  /// <summary>
  /// This interface has a single member with no parameters and no return value. Implementers expose
  /// it only to switch the checked transfer off.
  /// </summary>
  [ReleasedInterface]
  public interface ICheckedFileTransfer {
    /// <summary>
    /// The method neither takes nor returns anything, so callers get no result telling whether the
    /// transfer was already disabled.
    /// </summary>
    void DisableCheckedFileTransfer();
  }

  /// <summary>
  /// An online application object that is the child of another application.
  /// </summary>
  [ReleasedInterface]
  public interface IChildOnlineApplicationObject : IOnlineApplicationObject {
    /// <summary>
    /// Gets or sets a value indicating whether this application is kept when the parent application performs an online change.
    /// </summary>
    bool KeepApplicationOnParentOnlineChange { get; set; }
  }

  /// <summary>
  /// Provides a binary blob for a compact download.
  /// </summary>
  [ReleasedInterface]
  public interface ICompactDownloadBlobProvider {
    /// <summary>
    /// Provides the blob.
    /// </summary>
    /// <param name="oapplobj">The online application object.</param>
    /// <param name="deviceIdentification">The identification of the device.</param>
    /// <param name="bPritatro">true for pritatro byte order.</param>
    /// <param name="dli">The download info.</param>
    /// <param name="uiBlobStartAddress">The start address of the blob.</param>
    /// <param name="ulBlobId">Receives the id of the blob.</param>
    byte[] ProvideBlob(IOnlineApplicationObject5 oapplobj, IDeviceIdentification deviceIdentification, bool bPritatro, IDownloadInfo dli, uint uiBlobStartAddress, out uint ulBlobId);
  }

  /// <summary>
  /// A node writer that holds further tags.
  /// </summary>
  [ReleasedInterface]
  public interface IComplexNodeWriter : IServiceNodeWriter {
    /// <summary>
    /// Gets the number of child nodes.
    /// </summary>
    int Count { get; }
    /// <summary>
    /// Gets the child node at the given index.
    /// </summary>
    /// <param name="nIndex">The zero based index.</param>
    IServiceNodeWriter this[int nIndex] { get; }
    /// <summary>
    /// Removes the child node at the given index.
    /// </summary>
    /// <param name="nIndex">The zero based index.</param>
    void RemoveAt(int nIndex);
    /// <summary>
    /// Adds a data tag.
    /// </summary>
    /// <param name="nTagId">The tag id.</param>
    /// <param name="align">The alignment of the content.</param>
    IDataNodeWriter AddDataTag(int nTagId, ContentAlignment align);
    /// <summary>
    /// Adds a complex tag.
    /// </summary>
    /// <param name="nTagId">The tag id.</param>
    IComplexNodeWriter AddComplexTag(int nTagId);
  }

  /// <summary>
  /// Extends <see cref="IComplexNodeWriter"/> with the byte order.
  /// </summary>
  [ReleasedInterface]
  public interface IComplexNodeWriter2 : IComplexNodeWriter {
    /// <summary>
    /// Gets the byte order of the target.
    /// </summary>
    TargetByteOrder ByteOrder { get; }
  }

  /// <summary>
  /// Decides whether a file is to be downloaded.
  /// </summary>
  [ReleasedInterface]
  public interface IConditionalSyncConlineFile {
    /// <summary>
    /// Determines whether the file described by <paramref name="info"/> is to be downloaded.
    /// </summary>
    /// <param name="info">The file content info.</param>
    bool IsToDownload(IFileContentInfo info);
  }

  /// <summary>
  /// Provides a custom client type.
  /// </summary>
  [ReleasedInterface]
  public interface ICustomClientType {
    /// <summary>
    /// Gets the custom client type.
    /// </summary>
    uint CustomClientType { get; }
  }

  /// <summary>
  /// ICustomDownloadTagProvider is an interface that can be implemented as service on the
  /// <see cref="IOnlineApplicationObject" /> for every vendor specific download extensions
  /// </summary>
  [ReleasedInterface]
  public interface ICustomDownloadTagProvider {
    /// <summary>
    /// Typically SETUP building objects sets the value for the tag
    /// </summary>
    /// <value>The value that is used for the 'custom tag'</value>
    ushort VendorSpecificTagID { get; }

    /// <summary>
    /// if set to true, no additional download tags - even if device support these - are
    /// uploaded with app / file / reset commands.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if existing download tags are requested; otherwise, <c>false</c>.
    /// </value>
    bool ExistingDownloadTagsRequested { get; }

    /// <summary>
    /// Gets the custom download tags.
    /// </summary>
    /// <param name="ApplicationGuid">ApplicationGuid</param>
    /// <param name="bIsOnlineChange">true while a online change is performed</param>
    /// <param name="complexNodeForAddingCustomTag">IComplexNodeWriter for attaching the custom tag</param>
    /// <param name="nLastSuccessfulTagIndex">the iteration of tagging based on 'finished' jet</param>
    /// <param name="bFinished">this variable must be set on exit of GetCustomDownloadTag. If false, this function will be called again</param>
    /// <remarks>
    /// <para>Services might be called several times if required. However, a tag is appended on
    /// success only.</para>
    /// </remarks>
    /// <example>
    /// <code language="C#">
    /// <![CDATA[
    /// void ICustomDownloadTagProvider.GetCustomDownloadTag(IComplexNodeWriter complexNodeForAddingCustomTag, int nLastSuccessfulTagIndex, Guid ApplicationGuid, bool bIsOnlineChange, out bool bFinished) {
    ///   IComplexNodeWriter someContent = complexNodeForAddingCustomTag.AddComplexTag(47);
    ///   someContent.AddDataTag(1, ContentAlignment.Data8Aligned);
    ///   // ...
    /// }
    /// ]]>
    /// </code>
    /// </example>
    void GetCustomDownloadTag(IComplexNodeWriter complexNodeForAddingCustomTag, int nLastSuccessfulTagIndex, System.Guid ApplicationGuid, bool bIsOnlineChange, out bool bFinished);

    /// <summary>
    /// Sets the existing download tags.
    /// </summary>
    /// <param name="ExistingDownloadTags">Every existing complex tag is given as own nodes.</param>
    void SetExistingDownloadTags(BinaryWriter ExistingDownloadTags);

	/// <summary>
	/// Sets the download result.
	/// </summary>
	/// <param name="usResult">The download result as defined in Online.h</param>
	/// If the result is positive, remove internal buffers of CDT content
	void SetDownloadResult(ushort usResult);
  }

  /// <summary>
  /// Extends the online application to specify whether monitoring is allowed while a download (online change) is performed.
  /// </summary>
  /// <example>
  /// <code language="C#">
  /// <![CDATA[
  /// class MyApplication : ICustomMonitoringConfigurator {
  ///   bool AllowMonitoringDuringDownload(IOnlineDevice device) {
  ///     return true; // device does implement monitoring independent variant monitoring scheme
  ///   }
  /// }
  /// ]]>
  /// </code>
  /// </example>
  [ReleasedInterface]
  public interface ICustomMonitoringConfigurator {
    /// <summary>
    /// Determines whether this application allows monitoring during download (performs online change).
    /// </summary>
    /// <param name="device">The device.</param>
    /// <returns>
    /// 	<c>true</c> if [is monitoring during download] [the specified device]; otherwise, <c>false</c>.
    /// </returns>
    bool AllowMonitoringDuringDownload(IOnlineDevice device);
  }

  /// <summary>
  /// Extends <see cref="IOnlineApplication"/> with additional methods.
  /// </summary>
  [ReleasedInterface]
  public interface ICustomOnlineApplication : IOnlineApplication {
    /// <summary>
    /// For custom client types!
    /// </summary>
    /// <param name="oapplobj">Online application object from the tool.</param>
    void Initialize(IOnlineApplicationObject oapplobj);
  }
  /// <summary>
  /// Extends <see cref="IOnlineDevice" /> with additional methods.
  /// </summary>
  [ReleasedInterface]
  public interface ICustomOnlineDevice : IOnlineDevice {
    /// <summary>
    /// For custom clients: Called from the tool.
    /// </summary>
    /// <param name="guidDeviceObject">guid of the device.</param>
    void Initialize(Guid guidDeviceObject);
  }

  /// <summary>
  /// A TraceAPIData object is serialized into a tagged data source by the IServiceNodeWriter.
  /// All tags are documented in the CDT-Tagswhere applicable. By using the IDefaultTagWriter interface you
  /// will not have to know about the specific ids.
  /// </summary>
  [ReleasedInterface]
  public interface IDataNodeWriter : IServiceNodeWriter {
    /// <summary>
    /// Writes a Tag with a byte of data.
    /// </summary>
    /// <param name="b"/>
    void Write(byte b);
    /// <summary>
    /// Writes a sinlge tag with signed data.
    /// </summary>
    /// <param name="s"/>
    void Write(short s);
    /// <summary>
    /// Writes a tag with unsigned data.
    /// </summary>
    /// <param name="us"/>
    void Write(ushort us);

    /// <summary>Writes a tag with signed data.</summary> 
    /// <param name="n"/> 
    void Write(int n);
    /// <summary>
    /// Writes a tag with unsigned data
    /// </summary> 
    /// <param name="un"/> 
    void Write(uint un);
    /// <summary>
    /// Writes a tag with signed data
    /// </summary> 
    /// <param name="l"/> 
    void Write(long l);
    /// <summary>
    /// Writes a tag with unsigned data
    /// </summary> 
    /// <param name="ul"/> 
    void Write(ulong ul);

    /// <summary>Writes tag with a ansi string (generates a 0 terminated string)</summary> 
    /// <param name="st"/> 
    /// <param name="encoding">Text encoding</param>
    void Write(string st, System.Text.Encoding encoding);

    /// <summary>Writes the byte arrays as an array of byte</summary> 

    /// <param name="b"/> 
    void Write(byte[] b);

    /// <summary>Writes  a part of the byte array into a byte array tag</summary> 
    /// <param name="b"/> 
    /// <param name="nIndex"/> 
    /// <param name="nLength"/> 
    void Write(byte[] b, int nIndex, int nLength);
    /// <summary>Copies the the content of the stream into a byte array tag</summary> 
    /// <param name="source"/> 
    void Write(System.IO.Stream source);

    /// <summary>
    /// Writes stream object into a byte array tag
    /// </summary>
    /// <param name="source"/> 
    /// <param name="length"/> 
    void Write(System.IO.Stream source, long length);

    /// <summary>
    /// If the length of the tag is not a multiple of the aligment, the tag is filled up with bytes of value b.
    /// </summary>
    /// 
    /// <param name="b">Value that is used to fill up the tag.</param>
    void AlignWithFillByte(byte b);

    /// <summary>
    /// Resets the stream.
    /// </summary>
    void Reset();
  }

  /// <summary>
  /// This interface is implemented by <see cref="IOnlineApplication"/> services of IOnlineApplicationObjects.
  /// Debugging related functions are defined by the interface.
  /// </summary>
  [ReleasedInterface]
  public interface IDebuggableOnlineApplication {
    /// <summary>
    /// This function sets a conditional Breakpoint. It adds a new breakpoint variable.
    /// This variable is being evaluated in the scan cycle. If the executionpoint is reached and the
    /// condition is true and the hitcount is reached then the callback function of type
    /// OnBreakpoint_t is called.
    /// </summary>
    /// <param name="compiledPOU">ICompiledPOU object representing the breakpoint's POU</param>
    /// <param name="breakpoint">The position where the breakpoint is set</param>
    /// <param name="stInstancePath">The pathname of the calling program instance or an empty string for a free running breakpoint</param>
    /// <param name="tasks">The names (IProject.FullName) of the tasks the breakpoint applies to</param>
    /// <param name="hitCountCondition">Selects how the stored hit count is to be truncated.</param>
    /// <param name="nHitCount">If nHitCount = 0 always break, if > 0 break if frqCyclestotal MOD nHitCount = 0.</param>
    /// <param name="bExecutionpoint">true == set execution point</param>
    /// <param name="condition">the condition the breakpoint evaluates</param>
    /// <param name="stCodeToExecute">Until V12: Either an empty string or with one component. Since V12: Complete sequence.</param>
    /// <param name="stLogMessageFormat">The message to be logged when the breakpoint hit</param>
    void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, IExpression condition, string stCodeToExecute, string stLogMessageFormat);

    /// <summary>
    /// Set a data breakpoint on special variable
    /// </summary>
    /// <param name="stData">Variable name (pointer, area offset, ...)</param>
    /// <param name="nLength">Number of data bytes to compare to breakpoint value</param>
    /// <param name="tasks">The names (IProject.FullName) of the tasks the breakpoint applies to</param>
    /// <param name="hitCountCondition">Selects how the stored hit count is to be truncated.</param>
    /// <param name="nHitCount">hit count breakpoint value</param>
    /// <param name="bExecutionpoint">if set to <c>true</c> [b execution point].</param>
    /// <param name="stCondition">The condition.</param>
    /// <param name="stCodeToExecute">Until V12: Either an empty string or with one component. Since V12: Complete sequence.</param>
    /// <param name="stLogMessageFormat">The message to be logged when the breakpoint hit</param>
    void SetDataBreakpoint(string stData, int nLength, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat);

    /// <summary>
    /// Set a data breakpoint on special variable
    /// </summary>
    /// <param name="nLength">Number of data bytes to compare to breakpoint value</param>
    /// <param name="iArea">pointer to memory area</param>
    /// <param name="iOffset">variable offset within memory area given by iArea</param>
    /// <param name="tasks">The names (IProject.FullName) of the tasks the breakpoint applies to</param>
    /// <param name="hitCountCondition">Selects how the stored hit count is to be truncated.</param>
    /// <param name="nHitCount">hit count breakpoint value</param>
    /// <param name="bExecutionpoint">if set to <c>true</c> [b execution point].</param>
    /// <param name="stCondition">The condition.</param>
    /// <param name="stCodeToExecute">Until V12: Either an empty string or with one component. Since V12: Complete sequence.</param>
    /// <param name="stLogMessageFormat">The message to be logged when the breakpoint hit</param>
    void SetDataBreakpoint(int iArea, int iOffset, int nLength, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat);

    /// <summary>
    /// Clears the data breakpoint.
    /// </summary>
    /// <param name="stData">Variable name (pointer, area offset, ...)</param>
    /// <param name="nLength">Number of data bytes to compare to breakpoint value</param>
    void ClearDataBreakpoint(string stData, int nLength);

    /// <summary>
    /// Clears the data breakpoint.
    /// </summary>
    /// <param name="iArea">pointer to memory area</param>
    /// <param name="iOffset">variable offset within memory area given by iArea</param>
    /// <param name="nLength">Number of data bytes to compare to breakpoint value</param>
    void ClearDataBreakpoint(int iArea, int iOffset, int nLength);
  }

  /// <summary>
  /// Enhances IDebuggableOnlineApplication with GetDebugTask().
  /// </summary>
  [ReleasedInterface]
  public interface IDebuggableOnlineApplication2 : IDebuggableOnlineApplication {
    /// <summary>
    /// Gets the debug task index defined by the users making active when is executed.
    /// </summary>
    /// <returns>
    /// Task index defined by user. Return -1 if the scan task is defined.
    /// </returns>
    int DebugTaskIndex { get; }
  }

  /// <summary>
  /// Represents an address of a device variable. Common scheme for target IID_IOrgDeviceAddress4.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceAddress : IGenericObject, IArchivable, ICloneable, IComparable {
    /// <summary>
    /// Gets the length of the address.
    /// </summary>
    int Length { get; }
    /// <summary>
    /// Sets the address.
    /// </summary>
    void SetAddress(string stAddress);

    /// <summary>
    /// Determines whether the specified address is valid address.
    /// </summary>
    /// <param name="stAddress">The address to test.</param>
    /// <returns>
    /// <c>true</c> if address is valid; otherwise, <c>false</c>.
    /// </returns>
    bool IsValidAddress(string stAddress);

    /// <summary>
    /// Returns a string that represents this object.
    /// </summary>
    string ToString();

    /// <summary>
    /// Determines whether changing this address influences the given address. (Is an ancestor of <c>address</c>).
    /// </summary>
    /// <param name="address">The address.</param>
    bool IsAncestorOf(IDeviceAddress address);

    /// <summary>
    /// Equalses the specified address.
    /// </summary>
    /// <param name="address">The address.</param>
    new bool Equals(IDeviceAddress address);
  }

  /// <summary>
  /// Enhances iec3_compatible device addresses with volatile node name.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceAddress2 : IDeviceAddress {
    /// <summary>
    /// Gets or sets the volatile name of node that is addressed.
    /// </summary>
    string VolatileNodeName { get; set; }
  }

  /// <summary>
  /// Enhances iec3_compatible device addresses with volatile addressing computation info.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceAddress3 : IDeviceAddress2 {
    /// <summary>
    /// Gets or sets the volatile device address infos.
    /// </summary>
    /// <value>The volatile device address infos.</value>
    DeviceAddressVolatileInformation VolatileInfos { get; set; }
  }

  /// <summary>
  /// This interface represents a user management group - a group of users. Group can be users, groups or rights.
  /// Could be made persistent by <see cref="IDeviceUserManagement.Upload"/> and <see cref="IDeviceUserManagement.Download"/>.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceGroup {
    /// <summary>
    /// Gets the management flags.
    /// </summary>
    DeviceUserManagementFlags Flags { get; }
    /// <summary>
    /// Gets or sets the name of the group.
    /// </summary>
    new string Name { get; set; }
    /// <summary>
    /// Gets the users in this group.
    /// </summary>
    IList<string> UserMembers { get; }
    /// <summary>
    /// Gets the groups in this group.
    /// </summary>
    IList<string> GroupMembers { get; }
    /// <summary>
    /// Checks if the given group could be added to this group without generating a group membership cycle.
    /// </summary>
    /// <param name="stNewGroupMember">The group user to add.</param>
    bool CheckCyclicMembership(string stNewGroupMember);
  }

  /// <summary>
  /// A list of IDeviceGroup
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceGroupList : IEnumerable<IDeviceGroup> {
    /// <summary>
    /// Gets the management flags.
    /// </summary>
    DeviceUserManagementFlags Flags { get; }
    /// <summary>
    /// Gets the number of elements contained in the IDeviceUserList.
    /// </summary>
    int Count { get; }
    /// <summary>
    /// Gets the IDeviceGroup at the given index.
    /// </summary>
    /// <param name="index">The zero based index.</param>
    IDeviceGroup this[int index] { get; }
    /// <summary>
    /// Gets the IDeviceGroup with the given group name.
    /// </summary>
    /// <param name="stName">The name of the device group.</param>
    IDeviceGroup this[string stName] { get; }
    /// <summary>
    /// Add a new device group with the given name.
    /// </summary>
    /// <param name="stName">The name.</param>
    IDeviceGroup Add(string stName);
    /// <summary>
    /// Removes a device group with the given name from the list.
    /// </summary>
    /// <param name="stName">The name.</param>
    bool Remove(string stName);
    /// <summary>
    /// Clear all groups from the list.
    /// </summary>
    void Clear();
  }

  /// <summary>
  /// The ADK interface of a device access management
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceRightsManagement {
    /// <summary>
    /// Gets the top level objects.
    /// </summary>
    IDeviceRightsObject[] TopLevelObjects { get; }

    /// <summary>
    /// Uploads the device rights from the device to the editor.
    /// </summary>
    void Upload();

    /// <summary>
    /// Downloads the rights from the editor to the device.
    /// </summary>
    void Download();

    /// <summary>
    /// Loads the element.
    /// </summary>
    /// <param name="element"> </param>
    void Load(XmlElement element);

    /// <summary>
    /// Saves the specified writer.
    /// </summary>
    /// <param name="writer"> </param>
    void Save(XmlWriter writer);

    /// <summary>
    /// Gets the online device.
    /// </summary>
    IOnlineDevice OnlineDevice { get; }
  }

  /// <summary>
  /// The ADK interface of an access management object, describe a menu entry or something else you want to restrict access for
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceRightsObject {
    #region Properties

    /// <summary>
    /// The name of this object, should be exact name of the menu entry, specific command or something else
    /// </summary>
    string Name { get; }

    /// <summary>
    /// The parent object for inheritance of rights or null.
    /// </summary>
    IDeviceRightsObject ParentObject { get; }

    /// <summary>
    /// The children that inherit rights.
    /// </summary>
    IDeviceRightsObject[] ChildObjects { get; }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the permissions set for the specified group on this object.
    /// </summary>
    /// <param name="stGroup">The group name</param>
    /// <param name="explicitelyGrantedPermissions">Granted permissions. Note that this is a combination of <see cref="DevicePermissions"/>.</param>
    /// <param name="explicitelyDeniedPermissions">Denied permissions. Note that this is a combination of <see cref="DevicePermissions"/>.</param>
    bool GetPermissions(string stGroup, out DevicePermissions explicitelyGrantedPermissions, out DevicePermissions explicitelyDeniedPermissions);

    /// <summary>
    /// Sets the permissions on this object for the specified group.
    /// </summary>
    /// <param name="stGroup">The group name</param>
    /// <param name="explicitelyGrantedPermissions">Granted permissions. Note that this is a combination of <see cref="DevicePermissions"/>.</param>
    /// <param name="explicitelyDeniedPermissions">Denied permissions. Note that this is a combination of <see cref="DevicePermissions"/>.</param>
    void SetPermissions(string stGroup, DevicePermissions explicitelyGrantedPermissions, DevicePermissions explicitelyDeniedPermissions);

    /// <summary>
    /// Gets the permissions of this object.
    /// </summary>
    string[] Groups { get; }

    #endregion
  }

  /// <summary>
  /// Enhances <see cref="IDeviceRightsObject"/> with available permissions and an id.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceRightsObject2 : IDeviceRightsObject {

    /// <summary>
    /// Gets or sets the permissions that may be applied to this object
    /// </summary>
    DevicePermissions AvailablePermissions { get; set; }

    /// <summary>
    /// The id of this object
    /// </summary>
    uint ID { get; }
  }

  /// <summary>
  /// Extends <see cref="IDeviceRightsObject2"/> with a <see cref="ApplicationName"/>.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceRightsObject3 : IDeviceRightsObject2 {
    /// <summary>
    /// The name of the application to which this object is coupled
    /// </summary>
    string ApplicationName { get; set; }
  }

  /// <summary>
  /// Provides remote trace facility interface.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceTraceManager {
    /// <summary>
    /// Creates the trace packet.
    /// </summary>
    /// <param name="tracePacket">tracePacket</param>
    void CreatePacket(ITraceMgrPacket tracePacket);

    /// <summary>
    /// Starts the packet.
    /// </summary>
    /// <param name="nPacketHandle">nPacketHandle</param>
    void StartPacket(int nPacketHandle);

    /// <summary>
    /// Stops the packet.
    /// </summary>
    /// <param name="nPacketHandle">nPacketHandle</param>
    void StopPacket(int nPacketHandle);

    /// <summary>
    /// Reads the result packet (CDT) - blocking.
    /// </summary>
    /// <param name="tmp">tmp</param>
    void ReadPacket(ITraceMgrPacket tmp);

    /// <summary>
    /// Deletes the packet.
    /// </summary>
    /// <param name="stPacketName">stPacketName</param>
    void DeletePacket(string stPacketName);

    /// <summary>
    /// Reads the list of currently known packets from device.
    /// </summary>
    List<string> ReadPacketList();

    /// <summary>
    /// Reads the packet config.
    /// </summary>
    /// <param name="stPacketName">Name of the packet.</param>
    /// <returns>the read packet</returns>
    ITraceMgrPacket ReadPacketConfig(string stPacketName);

    /// <summary>
    /// Resets the trigger.
    /// </summary>
    /// <param name="nPacketHandle">nPacketHandle</param>
    void ResetTrigger(int nPacketHandle);
  }

  /// <summary>
  /// Extends IDevice.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceTraceManager2 : IDeviceTraceManager {
    /// <summary>
    /// is also used fo the conditional trace
    /// stTriggerLevel is valid if empty or
    /// expression can be parsed
    /// values must be convertible to boolean or really being scalar
    /// variables are available in application
    /// </summary>
    /// <param name="stTriggerLevel">Level to evaluate.</param>
    /// <param name="tcTrigger">Expected type class.</param>
    /// <param name="gdApp">GUID of target application.</param>
    bool IsTriggerLevelValid(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp);
  }

  /// <summary>
  /// Next iteration of device trace manager
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceTraceManager3 : IDeviceTraceManager2 {
    /// <summary>
    /// read the packet result without parsing. This will improove the
    /// period that the current packet result occupies the device trace
    /// Call BuildTracePacket4ResultSetAvailable to get the real result set.
    /// The timestamp is also published in the Packet.
    /// Attention: TracePackets must not be used while BuildTuracePacket4ResultSetAvailable
    /// has not be called
    /// </summary>
    /// <param name="tmp">the packet reading to</param>
    bool ReadPacket2(ITraceMgrPacket tmp);
  }

  /// <summary>
  /// Next iteration of device trace manager
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceTraceManager4 : IDeviceTraceManager3 {
    /// <summary>
    /// read the packet result without parsing. This will improove the
    /// period that the current packet result occupies the device trace
    /// Call BuildTracePacket4ResultSetAvailable to get the real result set.
    /// The timestamp is also published in the Packet.
    /// Attention: TracePackets must not be used while BuildTuracePacket4ResultSetAvailable has not be called
    /// <i>Added in V10, so you have to make a cast</i>
    /// </summary>
    /// <param name="tmp">The Trace-Packet that is being read.</param>
    /// <param name="ulPacketTimeStamp">Is handed by the event (OnTracePacketAvailable) that the packet is available.</param>
    bool ReadPacket3(ITraceMgrPacket tmp, ulong ulPacketTimeStamp);
  }

  /// <summary>
  /// Extends IDeviceTraceManager4.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceTraceManager5 : IDeviceTraceManager4 {
    /// <summary>
    /// Stores the packet.
    /// </summary>
    /// <param name="nPacketHandle">nPacketHandle</param>
    /// <param name="stFilename">The filename.</param>
    /// <exception cref="System.IO.IOException"/>
    void StorePacket(int nPacketHandle, string stFilename);

    /// <summary>
    /// Restores the packet.
    /// </summary>
    /// <param name="stFilename">The filename.</param>
    /// <returns>ITraceMgrPacket handle</returns>
    /// <exception cref="System.IO.IOException"/>
    int RestorePacket(string stFilename);

    /// <summary>
    /// Reads the packet config.
    /// </summary>
    /// <param name="nPacketHandle">nPacketHandle</param>
    /// <returns>the read packet</returns>
    ITraceMgrPacket ReadPacketConfig(int nPacketHandle);

    /// <summary>
    /// Gets the packet configuration from a file.
    /// </summary>
    /// <param name="stFilename">The filename.</param>
    /// <returns>the read packet</returns>
    ITraceMgrPacket GetConfigFromFile(string stFilename);
  }

  /// <summary>
  /// Enhances IDeviceTraceManager5 with asynchronous funcion.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceTraceManager6 : IDeviceTraceManager5 {
    /// <summary>
    /// Reads the result packet (CDT) - non blocking.
    /// </summary>
    /// <param name="tmp">tmp</param>
    /// <param name="ulPacketTimeStamp">ulPacketTimeStamp The timestamp of the packet by original device time (CPU ticks)</param>
    /// <param name="callback">The callback to call after the async operation.</param>
    /// <param name="state">An object that is passed to the async operation, and can be retrieved by the callback procedure.</param>
    /// <returns> An <see cref="IAsyncResult" /> instance. </returns>
    IAsyncResult BeginReadPacket(ITraceMgrPacket tmp, ulong ulPacketTimeStamp, AsyncCallback callback, object state);

    /// <summary>
    /// Returns the result of an asynchronous operation.
    /// </summary>
    /// <param name="asyncResult">asyncResult The reference to the pending asynchronous request to finish. </param>
    /// <returns> <c>true</c> if a new packet was read from the device; otherwise, <c>false</c>. </returns>
    bool EndReadPacket(IAsyncResult asyncResult);
  }

  /// <summary>
  /// Describes a device user of a user management.
  /// Could be made persistent by <see cref="IDeviceUserManagement.Upload"/> and <see cref="IDeviceUserManagement.Download"/>.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceUser {
    /// <summary>
    /// Gets the management flags.
    /// </summary>
    DeviceUserManagementFlags Flags { get; }
    /// <summary>
    /// Gets or sets the name of the user.
    /// </summary>
    new string Name { get; set; }
    /// <summary>
    /// Sets the password for the user. The system crypts the password.
    /// </summary>
    /// <param name="stPassword">The password.</param>
    void SetPassword(string stPassword);
    /// <summary>
    /// Gets or sets the password hash for the user account.
    /// </summary>
    string PasswordHash { get; set; }
  }

  /// <summary>
  /// Extends IDeviceUser with functionality from planed versions.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceUser2 : IDeviceUser {
    /// <summary>
    /// Sets the flags.
    /// </summary>
    /// <param name="flags">The flags.</param>
    void SetFlags(DeviceUserManagementFlags flags);
  }

  /// <summary>
  /// A list of devices.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceUserList : IEnumerable<IDeviceUser> {
    /// <summary>
    /// Gets the management flags.
    /// </summary>
    DeviceUserManagementFlags Flags { get; }
    /// <summary>
    /// Gets the number of elements contained in the IDeviceUserList.
    /// </summary>
    int Count { get; }
    /// <summary>
    /// Gets the IDeviceUser at the given index.
    /// </summary>
    /// <param name="index">The zero based index.</param>
    IDeviceUser this[int index] { get; }
    /// <summary>
    /// Gets the IDeviceUser with the given user name.
    /// </summary>
    /// <param name="stName">The name of the device user.</param>
    IDeviceUser this[string stName] { get; }
    /// <summary>
    /// Add a new device user with the given name.
    /// </summary>
    /// <param name="stName">The name.</param>
    IDeviceUser Add(string stName);
    /// <summary>
    /// Removes a device user with the given name from the list.
    /// </summary>
    /// <param name="stName">The name.</param>
    bool Remove(string stName);
    /// <summary>
    /// Clear all users from the list.
    /// </summary>
    void Clear();
  }

  /// <summary>
  /// The ADK interface of a device user management
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceUserManagement {
    /// <summary>
    /// Gets the user list.
    /// </summary>
    IDeviceUserList UserList { get; }

    /// <summary>
    /// Gets the group list.
    /// </summary>
    IDeviceGroupList GroupList { get; }

    /// <summary>
    /// Uploads the user and group list from the device to the editor.
    /// </summary>
    void Upload();

    /// <summary>
    /// Downloads the user and group list from the editor to the device.
    /// </summary>
    void Download();

    /// <summary>
    /// Loads the data.
    /// </summary>
    /// <param name="element"> </param>
    void Load(XmlElement element);

    /// <summary>
    /// Saves the specified writer.
    /// </summary>
    /// <param name="writer"> </param>
    void Save(XmlWriter writer);

    /// <summary>
    /// Gets the online device.
    /// </summary>
    IOnlineDevice OnlineDevice { get; }
  }

  /// <summary>
  /// Next iteration of <see cref="IDeviceUserManagement"/>.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceUserManagement2 : IDeviceUserManagement {
    /// <summary>
    /// Adds a user immediately to the device without accessing the appropriate lists.
    /// </summary>
    /// <param name="userName">The user name.</param>
    /// <param name="userPassword">The user password.</param>
    void AddOnlineUser(string userName, string userPassword);
    /// <summary>
    /// Removes a user immediately from the device without accessing the appropriate lists.
    /// </summary>
    /// <param name="userName">The user name.</param>
    /// <param name="userPassword">The user password.</param>
    void RemoveOnlineUser(string userName, string userPassword);
    /// <summary>
    /// Changes the password for a user immediately on the device without accessing the appropriate lists.
    /// </summary>
    /// <param name="userName">The user name.</param>
    /// <param name="userPassword">The user password.</param>
    void ChangePasswordOnlineUser(string userName, string userPassword);
  }

  /// <summary>
  /// Next iteration of <see cref="IDeviceUserManagement"/>.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceUserManagement3 : IDeviceUserManagement2 {
    /// <summary>
    /// Adds a user immediately to the device without accessing the appropriate lists.
    /// </summary>
    /// <param name="userName">Name of the user.</param>
    /// <param name="userPassword">The user password.</param>
    /// <param name="flags">The flags.</param>
    void AddOnlineUser(string userName, string userPassword, DeviceUserManagementFlags flags);
  }

  /// <summary>
  /// Next iteration of <see cref="IDeviceUserManagement"/>.
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceUserManagement4 : IDeviceUserManagement3 {
    /// <summary>
    /// Changes the password for a user immediately on the device without accessing the appropriate lists.
    /// </summary>
    /// <param name="userName">The user name.</param>
    /// <param name="newPassword">The new user password.</param>
    /// <param name="oldPassword">The current user password.</param>
    void ChangePasswordOnlineUser(string userName, string newPassword, string oldPassword);

    /// <summary>
    /// Adds a group immediately to the device without accessing the appropriate lists.
    /// </summary>
    /// <param name="groupName">Name of the group.</param>
    /// <param name="groupMembers">The group members.</param>
    /// <param name="userMembers">The user members.</param>
    void AddGroup(string groupName, IList<string> groupMembers, IList<string> userMembers);

    /// <summary>
    /// Sets the group config immediately on the device without accessing the appropriate lists.
    /// </summary>
    /// <param name="groupName">Name of the group.</param>
    /// <param name="groupMembers">The group members.</param>
    /// <param name="userMembers">The user members.</param>
    void SetGroupConfig(string groupName, IList<string> groupMembers, IList<string> userMembers);

    /// <summary>
    /// Removes a group immediately from the device without accessing the appropriate lists.
    /// </summary>
    /// <param name="groupName">Name of the group.</param>
    void RemoveGroup(string groupName);

    /// <summary>
    /// Sets the state of a user immediately on the device without accessing the appropriate lists.
    /// </summary>
    /// <param name="userName">Name of the user.</param>
    /// <param name="flags">The flags (i.e. New, Locked).</param>
    void SetPropertyUser(string userName, DeviceUserManagementFlags flags);

    /// <summary>
    /// Sets the password hash of a user immediately on the device without accessing the appropriate lists.
    /// </summary>
    /// <param name="userName">Name of the user.</param>
    /// <param name="userPassword">The user password.</param>
    void SetCredentialsUser(string userName, string userPassword);

    /// <summary>
    /// Imports a file exported by the Editor with ExportUserManagement.
    /// </summary>
    /// <param name="password">The password.</param>
    /// <param name="pathOfFileToImport">The path of file to import.</param>
    void ImportUserManagement(string password, string pathOfFileToImport);

    /// <summary>
    /// Exports user and group lists to a file.
    /// </summary>
    /// <param name="password">The password of the file. Can later be used by <see cref="ImportUserManagement"/>. The password can be an empty <c>string</c>.</param>
    /// <param name="pathOfExportedTempFile">The path of the temporary file.</param>
    /// <param name="filename">The file name that the temporary file should receive after it has been moved to a target directory.</param>
    void ExportUserManagement(string password, out string pathOfExportedTempFile, out string filename);
  }

  /// <summary>
  /// Higher level <see cref="IDeviceUserManagement"/> functionality
  /// </summary>
  [ReleasedInterface]
  public interface IDeviceUserManagement5 : IDeviceUserManagement4 {
    /// <summary>
    /// Get change and  user password permissions
    /// </summary>
    /// <param name="user">user name</param>
    /// <param name="canChangePw">Out: flag 'user may change own password'</param>
    /// <param name="mustChangePw">Out: flag 'user must change password on next login'</param>
    bool GetUserPasswordPermissions(string user, ref bool canChangePw, ref bool mustChangePw);
  }

  /// <summary>
  /// Describes a file or a directory.
  /// </summary>
  [ReleasedInterface]
  public interface IDirInfo {
    /// <summary>
    /// Gets the name of the file name.
    /// </summary>
    /// <value>The name of the file name.</value>
    string Name { get; }
    /// <summary>
    /// Gets the creation time stamp of the file.
    /// </summary>
    /// <value>The creation time stamp of the file.</value>
    DateTime Creation { get; }
    /// <summary>
    /// Gets the last access time stamp of the file.
    /// </summary>
    /// <value>The last access time stamp of the file.</value>
    DateTime LastAccess { get; }
    /// <summary>
    /// Gets the last modification time stamp of a file.
    /// </summary>
    /// <value>The last modification time stamp of a file.</value>
    DateTime LastModification { get; }
    /// <summary>
    /// Gets the flag.
    /// </summary>
    /// <value>The flag.</value>
    uint Flag { get; }
    /// <summary>
    /// Gets the size of the file.
    /// </summary>
    /// <returns></returns>
    string GetFileSize();
  }

  /// <summary>
  /// Next iteration of <see cref="IDirInfo"/>.
  /// </summary>
  [ReleasedInterface]
  public interface IDirInfo2 : IDirInfo {
    /// <summary>
    /// Gets the additional dir info flags.
    /// </summary>
    /// <value>The additional dir info flags.</value>
    AdditionalDirInfo AdditionalDirInfoFlags { get; }
  }

  /// <summary>
  /// Higher level <see cref="IDirInfo" />.
  /// </summary>
  [ReleasedInterface]
  public interface IDirInfo3 : IDirInfo2 {
    /// <summary>
    /// Gets the size of the file or 0 if the information is not available.
    /// </summary>
    /// <value>The size of the file or 0 if the information is not available.</value>
    new uint Size { get; }
  }

  /// <summary>
  /// <para>
  /// This interface is provided as a target service (IID_IOrgDirectoryFunctionService)
  /// inside the IOrgKernel for a file handling. A file handling could be downloaded
  /// or deleting files.
  /// </para>
  /// <para>
  /// The file names are serpated by a '/'. A '/' is set for the root directory. Paths
  /// are not supported. The rename command usses only filenames without a path.
  /// Restrictions of the filenames could be the maximum count of characters.
  /// The maximum count of characters should be at least 12. A length of 26 is recommended.
  /// All commands are async. A client must create a wait handle. Every device command
  /// checks the current state. The state doesn't need synchonization by events cause
  /// the client has exclusive rights for file handling. During a file handling no
  /// other application should use the IOrgDirectoryFunctionService.
  /// The call frequency could be checked with the async object. Only the first state
  /// change will generate an event.
  /// The maximum packet length is limited by MAXIMUM_PACKET_LENGTH. Every transfer command
  /// must have a length lesser equal this value. During a reading transfer the complete
  /// buffer for the transfer is available. A writing command has an overhead of packet
  /// ids, target ids and a checksum ...
  /// </para>
  /// </summary>
  [ReleasedInterface]
  public interface IDirectoryFunctionService {
    /// <summary>
    /// Start an asynchronous operation to delete a file on the device.
    /// </summary>
    /// <param name="callback">An <see cref="AsyncCallback"/> delegate that references the method to invoke when the operation is complete.</param>
    /// <param name="state">A user-defined object that contains information about the operation. This object is passed to the callback delegate when the operation is complete.</param>
    /// <param name="fileName">A fully or relative qualified path to the file that should be deleted.</param>
    /// <returns> An <see cref="IAsyncResult"/> instance that can be used to check the status of or wait for the completion of the asynchronous operation. </returns>
    IAsyncResult BeginDeleteFile(AsyncCallback callback, object state, string fileName);

    /// <summary>
    /// Start an asynchronous operation to delete a directory on the device.
    /// </summary>
    /// <param name="callback">An <see cref="AsyncCallback"/> delegate that references the method to invoke when the operation is complete.</param>
    /// <param name="state">A user-defined object that contains information about the operation. This object is passed to the callback delegate when the operation is complete.</param>
    /// <param name="fileName">A name of the directory to be deleted</param>
    /// <returns> An <see cref="IAsyncResult"/> instance that can be used to check the status of or wait for the completion of the asynchronous operation. </returns>
    IAsyncResult BeginDeleteDir(AsyncCallback callback, object state, string fileName);

    /// <summary>
    /// Waits for pending asynchronous operation to finish.
    /// </summary>
    /// <param name="result">The reference to the pending asynchronous request to finish. Can't be a <c>null</c> reference.</param>
    void EndDeleteFile(IAsyncResult result);

    /// <summary>
    /// Waits for pending asynchronous operation to finish.
    /// </summary>
    /// <param name="result">The reference to the pending asynchronous request to finish. Can't be a <c>null</c> reference.</param>
    void EndDeleteDir(IAsyncResult result);

    /// <summary>
    /// Begins the rename.
    /// </summary>
    /// <param name="callback">An <see cref="AsyncCallback"/> delegate that references the method to invoke when the operation is complete.</param>
    /// <param name="state">A user-defined object that contains information about the operation. This object is passed to the callback delegate when the operation is complete.</param>
    /// <param name="fileNameNew">The file name new.</param>
    /// <param name="fileNameOld">The file name old.</param>
    /// <returns> An <see cref="IAsyncResult"/> instance that can be used to check the status of or wait for the completion of the asynchronous operation. </returns>
    [Obsolete("Use IDirectoryFunctionService2.BeginRenameFile or IDirectoryFunctionService2.BeginRenameDir instead")]
    IAsyncResult BeginRename(IAsyncResult callback, object state, string fileNameNew, string fileNameOld);

    /// <summary>
    /// Waits for pending asynchronous operation to finish.
    /// </summary>
    /// <param name="result">The reference to the pending asynchronous request to finish. Can't be a <c>null</c> reference.</param>
    [Obsolete("Use IDirectoryFunctionService2.EndRenameFile or IDirectoryFunctionService2.EndRenameDir instead")]
    void EndRename(IAsyncResult result);

    /// <summary>
    /// Create a directory on target. 
    /// </summary>
    /// <param name="stDirName">The directory name. 
    /// The directory is created in the current directory ('/') or it is given with 
    /// the definition 'directory/directory'.
    /// If there're already available directories on target, they will be used. Meaning that the function
    /// does nothing if the directory is already available.
    /// </param>
    void CreateDirectory(string stDirName);

    /// <summary>
    /// Start an asynchronous operation to get information about the current (root) directory
    /// on the device.
    /// </summary>
    /// <param name="callback">An <see cref="AsyncCallback"/> delegate that references the method to invoke when the operation is complete.</param>
    /// <param name="state">A user-defined object that contains information about the operation. This object is passed to the callback delegate when the operation is complete.</param>
    /// <param name="path">The path to the directory. VisibleFilePath for a readable partition, root folder
    /// otherwise.</param>
    /// <param name="bWasAlreadyConnected">if set to <c>true</c> [b was already connected].</param>
    /// <returns> An <see cref="IAsyncResult"/> instance that can be used to check the status of or wait for the completion of the asynchronous operation. </returns>
    IAsyncResult BeginGetDirectoryInfos(AsyncCallback callback, object state, string path, bool bWasAlreadyConnected);

    /// <summary>
    /// Cancels an asynchronous get directory request.
    /// </summary>
    /// <param name="result">The reference to the pending asynchronous request to finish. Can't be a <c>null</c> reference.</param>
    void CancelGetDirectoryInfo(IAsyncResult result);

    /// <summary>
    /// Waits for pending asynchronous operation to finish.
    /// </summary>
    /// <param name="result">The reference to the pending asynchronous request to finish. Can't be a <c>null</c> reference.</param>
    IDirInfo[] EndGetDirectoryInfo(IAsyncResult result);
  }
}
