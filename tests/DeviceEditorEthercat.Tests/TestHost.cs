/*
 * Sets up the host for the tests. TestSystem creates the component manager's system instances
 * once, and each class below registers, under a SystemInterface name, an implementation of a host
 * interface that the editor asks for. Most members throw NotSupportedException, so a test that
 * reaches one fails there. The members that answer are the ones tests rely on: GetOnlineDevice
 * returns null, CreateDeviceBuffer an empty buffer, IsExcludedFromBuild false, the project manager
 * no project, GetConverterFromIEC a converter a test has stored, and Error records the message.
 * Events accept handlers, drop them and never raise.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace DeviceEditorEthercat.Tests
{
   /// <summary>The host creates its system instances once (the EtherCAT notification and its modular device manager exist once).</summary>
   public static class TestSystem
   {
      /// <summary>
      /// Lazy&lt;T&gt; with a factory runs in its thread-safe default mode, so
      /// CreateSystemInstances runs at most once even if tests of several classes call Start at the
      /// same time; if it throws, the Lazy keeps the exception and every later Start rethrows it.
      /// </summary>
      private static readonly Lazy<bool> Started = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(); return true; });

      /// <summary>
      /// Reading Value is what runs the factory, and the discard only forces that read; every test
      /// that uses the object manager or another system instance calls this first.
      /// </summary>
      public static void Start() => _ = Started.Value;
   }

   // The host services the EtherCAT editor's APEnvironment has injected all at once (the host is not
   // rebuilt). The jobs tested here reach only the stand-in's object manager, so these answer no call.
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager3")]
   public class TestOnlineManager3 : PELTELOR.ElreVia.Core.Online.IOnlineManager3
   {
      /// <summary>
      /// A property, so each throw gets a new NotSupportedException with its own stack trace; every
      /// class below repeats this pattern.
      /// </summary>
      private static Exception NotHosted => new NotSupportedException();
      /// <summary>
      /// All members are explicit interface implementations, reachable only through IOnlineManager3
      /// or its bases and never through the class type.
      /// </summary>
      PELTELOR.ElreVia.Core.Online.IOnlineApplication PELTELOR.ElreVia.Core.Online.IOnlineManager3.GetApplication(System.Guid @guidApplication) => throw NotHosted;
      PELTELOR.ElreVia.Core.Online.IOnlineApplication[] PELTELOR.ElreVia.Core.Online.IOnlineManager3.GetLoggedInApplications(System.Boolean @bIgnoreHidden) => throw NotHosted;
      /// <summary>
      /// Gateways and their drivers cannot be listed, looked up, added or removed, and no gateway
      /// configuration editor can be obtained.
      /// </summary>
      PELTELOR.ElreVia.Core.Online.IGateway[] PELTELOR.ElreVia.Core.Online.IOnlineManager3.GetGateways() => throw NotHosted;
      PELTELOR.ElreVia.Core.Online.IGateway PELTELOR.ElreVia.Core.Online.IOnlineManager3.GetGateway(System.Guid @gatewayGuid) => throw NotHosted;
      PELTELOR.ElreVia.Core.Online.IGateway PELTELOR.ElreVia.Core.Online.IOnlineManager3.GetGateway(System.String @stGatewayName) => throw NotHosted;
      PELTELOR.ElreVia.Core.Online.IGateway PELTELOR.ElreVia.Core.Online.IOnlineManager3.AddGateway(System.String @stName, System.Guid @driverGuid, PELTELOR.ElreVia.Core.Online.IGatewayParams @driverParams) => throw NotHosted;
      void PELTELOR.ElreVia.Core.Online.IOnlineManager3.RemoveGateway(System.Guid @gatewayGuid) => throw NotHosted;
      PELTELOR.ElreVia.Core.Online.IGatewayDriver[] PELTELOR.ElreVia.Core.Online.IOnlineManager3.GetGatewayDrivers() => throw NotHosted;
      PELTELOR.ElreVia.Core.Online.IGatewayDriver PELTELOR.ElreVia.Core.Online.IOnlineManager3.GetGatewayDriver(System.Guid @driverGuid) => throw NotHosted;
      PELTELOR.ElreVia.Core.Online.IGatewayConfigEditorFactory PELTELOR.ElreVia.Core.Online.IOnlineManager3.GetGatewayConfigEditorFactory(System.Guid @driverGuid) => throw NotHosted;
      /// <summary>
      /// CreateOnlineDevice throws too, so no online device can be built through a gateway either.
      /// </summary>
      PELTELOR.ElreVia.Core.Online.IOnlineDevice PELTELOR.ElreVia.Core.Online.IOnlineManager3.CreateOnlineDevice(System.String @stGatewayName, PELTELOR.ElreVia.Core.Online.IDeviceAddress @address) => throw NotHosted;
      /// <summary>
      /// Target descriptions cannot be created with any of the three overloads.
      /// </summary>
      PELTELOR.ElreVia.Core.Online.ITargetDescription PELTELOR.ElreVia.Core.Online.IOnlineManager3.CreateTargetDescription(PELTELOR.ElreVia.Core.Online.IDeviceAddress @address, PELTELOR.ElreVia.Core.Online.IDeviceAddress @parentAddress, System.String @stName) => throw NotHosted;
      PELTELOR.ElreVia.Core.Online.ITargetDescription PELTELOR.ElreVia.Core.Online.IOnlineManager3.CreateTargetDescription(PELTELOR.ElreVia.Core.Online.IDeviceAddress @address, PELTELOR.ElreVia.Core.Online.IDeviceAddress @parentAddress, System.String @stName, System.String @stTypeName) => throw NotHosted;
      PELTELOR.ElreVia.Core.Online.ITargetDescription2 PELTELOR.ElreVia.Core.Online.IOnlineManager3.CreateTargetDescription2(PELTELOR.ElreVia.Core.Online.IDeviceAddress @address, PELTELOR.ElreVia.Core.Online.IDeviceAddress @parentAddress, System.UInt32 @nType, System.UInt32 @nId, System.UInt32 @nVersion, System.String @stName, System.String @stTypeName, System.String @stVendorName) => throw NotHosted;
      /// <summary>
      /// No watch on a variable can be created.
      /// </summary>
      PELTELOR.ElreVia.Core.Online.IOnlineVarRef PELTELOR.ElreVia.Core.Online.IOnlineManager3.CreateWatch(PELTELOR.ElreVia.Core.LanguageModel.IVarRef @varRef) => throw NotHosted;
      // The gateway finds no device: no object has an online device.
      PELTELOR.ElreVia.Core.Online.IOnlineDevice PELTELOR.ElreVia.Core.Online.IOnlineManager.GetOnlineDevice(System.Guid @objectGuid) => null;
      /// <summary>
      /// The empty add and remove accept handlers and keep none, so subscribing to login, logout or
      /// state events always succeeds and no handler ever runs.
      /// </summary>
      event PELTELOR.ElreVia.Core.Online.AfterApplicationLoginEventHandler PELTELOR.ElreVia.Core.Online.IOnlineManager.AfterApplicationLogin { add { } remove { } }
      event PELTELOR.ElreVia.Core.Online.AfterApplicationLogoutEventHandler PELTELOR.ElreVia.Core.Online.IOnlineManager.AfterApplicationLogout { add { } remove { } }
      event PELTELOR.ElreVia.Core.Online.AfterDeviceLoginEventHandler PELTELOR.ElreVia.Core.Online.IOnlineManager.AfterDeviceLogin { add { } remove { } }
      event PELTELOR.ElreVia.Core.Online.AfterDeviceLogoutEventHandler PELTELOR.ElreVia.Core.Online.IOnlineManager.AfterDeviceLogout { add { } remove { } }
      event PELTELOR.ElreVia.Core.Online.ApplicationStateChangedEventHandler PELTELOR.ElreVia.Core.Online.IOnlineManager.ApplicationStateChanged { add { } remove { } }
   }

   /// <summary>
   /// Registers the device manager under the IDeviceManager10 name; its explicit members reach down
   /// through IDeviceManager2 to IDeviceManager9 and IDeviceManager, which are all bases of
   /// IDeviceManager10.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager10")]
   public class TestDeviceManager10 : PELTELOR.ElreVia.DeviceObject.IDeviceManager10
   {
      private static Exception NotHosted => new NotSupportedException();
      /// <summary>
      /// GetPlcDevice throws, so finding a device's PLC through the device manager fails the
      /// calling test.
      /// </summary>
      PELTELOR.ElreVia.Core.Objects.IMetaObjectStub PELTELOR.ElreVia.DeviceObject.IDeviceManager10.GetPlcDevice(System.Int32 @nProjectHandle, System.Guid @ObjectGuid) => throw NotHosted;
      /// <summary>
      /// No create-device dialog can be obtained, and no active child connector can be changed.
      /// </summary>
      PELTELOR.ElreVia.DeviceObject.ICreateDeviceDialog PELTELOR.ElreVia.DeviceObject.IDeviceManager2.GetCreateDeviceDialog(PELTELOR.ElreVia.Core.Objects.IMetaObject @target, PELTELOR.ElreVia.DeviceObject.IDeviceCatalogueFilter @customFilter) => throw NotHosted;
      void PELTELOR.ElreVia.DeviceObject.IDeviceManager3.ChangeActiveChildConnector(System.Int32 @projectHandle, System.Guid @deviceGuid, System.Int32 @connectorID) => throw NotHosted;
      /// <summary>
      /// CheckIOChannelIsUpdated throws, so the update state of an IO channel cannot be asked.
      /// </summary>
      System.Boolean PELTELOR.ElreVia.DeviceObject.IDeviceManager4.CheckIOChannelIsUpdated(System.Int32 @nProjectHandle, System.Guid @appGuid, System.String @stChannelVariable) => throw NotHosted;
      /// <summary>
      /// Properties throw on get, and on set where they have one, so even reading
      /// IsPLCOpenXMLImport or SkipObjectEventsForNonPrimaryProjects fails.
      /// </summary>
      System.Boolean PELTELOR.ElreVia.DeviceObject.IDeviceManager5.IsPLCOpenXMLImport { get => throw NotHosted; }
      /// <summary>
      /// Device exception, address and removal events take handlers and drop them.
      /// </summary>
      event PELTELOR.ElreVia.DeviceObject.DeviceShowExeptionHandler PELTELOR.ElreVia.DeviceObject.IDeviceManager5.DeviceShowException { add { } remove { } }
      event PELTELOR.ElreVia.DeviceObject.DeviceAddressChangingEventHandler PELTELOR.ElreVia.DeviceObject.IDeviceManager6.DeviceAddressChanging { add { } remove { } }
      /// <summary>
      /// Logical identifications of a project cannot be listed.
      /// </summary>
      System.Collections.Generic.ICollection<System.UInt32> PELTELOR.ElreVia.DeviceObject.IDeviceManager7.GetLogicalIdentifications(System.Int32 @nProjectHandle, System.Guid @guidToIgnore) => throw NotHosted;
      System.Boolean PELTELOR.ElreVia.DeviceObject.IDeviceManager8.SkipObjectEventsForNonPrimaryProjects { get => throw NotHosted; set => throw NotHosted; }
      event System.EventHandler<PELTELOR.ElreVia.DeviceObject.DeviceCancelEventArgs> PELTELOR.ElreVia.DeviceObject.IDeviceManager8.UpdateDeviceRemoving { add { } remove { } }
      event System.EventHandler<PELTELOR.ElreVia.DeviceObject.LogicalDeviceCancelEventArgs> PELTELOR.ElreVia.DeviceObject.IDeviceManager9.LogicalDeviceRenaming { add { } remove { } }
      // The EtherCAT notification keeps buffers of the masters, slaves and modules of the project: here they stay empty.
      PELTELOR.ElreVia.DeviceObject.IDeviceManagerBuffer PELTELOR.ElreVia.DeviceObject.IDeviceManager.CreateDeviceBuffer(System.Predicate<PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo> @match) => Moq.Mock.Of<PELTELOR.ElreVia.DeviceObject.IDeviceManagerBuffer>(b => b.DeviceGuids == new System.Collections.Generic.List<System.Guid>());
      /// <summary>
      /// GetChildDevices, GetParent and both CreateInfo overloads throw, so no device tree can be
      /// walked through the device manager; the tests reach devices through the object manager and
      /// the mocks' connectors instead.
      /// </summary>
      System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo> PELTELOR.ElreVia.DeviceObject.IDeviceManager.GetChildDevices(PELTELOR.ElreVia.DeviceObject.IConnector @parentCon) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo PELTELOR.ElreVia.DeviceObject.IDeviceManager.GetParent(PELTELOR.ElreVia.DeviceObject.IConnector @iConnector) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo PELTELOR.ElreVia.DeviceObject.IDeviceManager.CreateInfo(PELTELOR.ElreVia.Core.Objects.IObject @iObject) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo PELTELOR.ElreVia.DeviceObject.IDeviceManager.CreateInfo(System.Int32 @projectHandle, System.Guid @guid) => throw NotHosted;
      /// <summary>
      /// Update and plug events are never raised, so a handler added for them never runs.
      /// </summary>
      event PELTELOR.ElreVia.DeviceObject.DeviceCancelEventHandler PELTELOR.ElreVia.DeviceObject.IDeviceManager.DeviceUpdating { add { } remove { } }
      event PELTELOR.ElreVia.DeviceObject.DeviceEventHandler PELTELOR.ElreVia.DeviceObject.IDeviceManager.DeviceUpdated { add { } remove { } }
      event PELTELOR.ElreVia.DeviceObject.DeviceCancelEventHandler PELTELOR.ElreVia.DeviceObject.IDeviceManager.DevicePlugging { add { } remove { } }
      event PELTELOR.ElreVia.DeviceObject.DeviceEventHandler PELTELOR.ElreVia.DeviceObject.IDeviceManager.DevicePlugged { add { } remove { } }
   }

   /// <summary>
   /// Both GetSetting overloads throw, including the one with an overriding default value, so no
   /// target setting can be read.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider")]
   public class TestTargetSettingsProvider : PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider
   {
      private static Exception NotHosted => new NotSupportedException();
      PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider.GetSetting(System.String @path) => throw NotHosted;
      PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider.GetSetting(System.String @path, System.Object @ovrDefaultValue) => throw NotHosted;
   }

   /// <summary>
   /// Every library loader member throws, so libraries cannot be loaded, unloaded, resolved,
   /// replaced or listed, and display names cannot be parsed.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader8")]
   public class TestLibraryLoader8 : PELTELOR.ElreVia.LibManObject.ILibraryLoader8
   {
      private static Exception NotHosted => new NotSupportedException();
      System.String[] PELTELOR.ElreVia.LibManObject.ILibraryLoader8.GetReferencedLibraries(System.Int32 @nProjectHandle, System.Guid @applicationObjectGuid, System.String @stTitle, System.String @stCompany, System.Boolean @bRecursive, System.Boolean @bDoResolution) => throw NotHosted;
      /// <summary>
      /// The out parameter fr is left unassigned, which C# allows because the body throws instead
      /// of returning.
      /// </summary>
      System.String PELTELOR.ElreVia.LibManObject.ILibraryLoader8.LoadTemporaryLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibrary @library, System.String @stPath, out PELTELOR.ElreVia.Core.External.IFileReference @fr) => throw NotHosted;
      void PELTELOR.ElreVia.LibManObject.ILibraryLoader8.UnloadTemporaryLibrary(System.String @stTemporaryLibraryId) => throw NotHosted;
      void PELTELOR.ElreVia.LibManObject.ILibraryLoader.LoadLibrary(System.String @stDisplayName, System.Int32 @nProjectHandle, System.Guid @applicationObjectGuid, System.Boolean @bSystemLibrary) => throw NotHosted;
      void PELTELOR.ElreVia.LibManObject.ILibraryLoader.LoadSystemLibrary(System.String @stDisplayName, System.Int32 @nProjectHandle, System.Guid @applicationObjectGuid) => throw NotHosted;
      void PELTELOR.ElreVia.LibManObject.ILibraryLoader.UnloadSystemLibrary(System.String @stDisplayName, System.Int32 @nProjectHandle, System.Guid @applicationObjectGuid) => throw NotHosted;
      System.Int32 PELTELOR.ElreVia.LibManObject.ILibraryLoader2.GetProjectHandle(System.String @stPath) => throw NotHosted;
      System.Boolean PELTELOR.ElreVia.LibManObject.ILibraryLoader3.ParseDisplayName(System.String @stDisplayName, out System.String @stTitle, out System.String @stVersion, out System.String @stCompany) => throw NotHosted;
      System.String[] PELTELOR.ElreVia.LibManObject.ILibraryLoader3.GetReferencedLibraries(System.Int32 @nProjectHandle, System.Guid @applicationObjectGuid, System.String @stTitle, System.String @stCompany) => throw NotHosted;
      System.Boolean PELTELOR.ElreVia.LibManObject.ILibraryLoader3.ReplaceLibrary(System.Int32 @nProjectHandle, System.Guid @applicationObjectGuid, System.String @stDisplayNameExisting, System.String @stDisplayNameNew, System.Boolean @bPromptUser) => throw NotHosted;
      void PELTELOR.ElreVia.LibManObject.ILibraryLoader4.LoadSystemLibrary(System.String @stDisplayName, System.Int32 @nProjectHandle, System.Guid @applicationObjectGuid, System.Boolean @bLinkAll) => throw NotHosted;
      /// <summary>
      /// The ILibraryLoader5 events around loading all libraries take handlers and drop them.
      /// </summary>
      event PELTELOR.ElreVia.LibManObject.LoadLibrariesEventHandler PELTELOR.ElreVia.LibManObject.ILibraryLoader5.BeforeLoadingAllLibraries { add { } remove { } }
      event PELTELOR.ElreVia.LibManObject.LoadLibrariesEventHandler PELTELOR.ElreVia.LibManObject.ILibraryLoader5.AfterLoadingAllLibraries { add { } remove { } }
      /// <summary>
      /// Placeholder libraries cannot be loaded or unloaded either.
      /// </summary>
      System.String PELTELOR.ElreVia.LibManObject.ILibraryLoader6.LoadPlaceholderLibrary(System.String @stPlaceholderName, System.String @stDefaultResolution, System.Int32 @nProjectHandle, System.Guid @applicationObjectGuid, System.Guid @resolverGuid, System.Boolean @bSystemLibrary) => throw NotHosted;
      System.String PELTELOR.ElreVia.LibManObject.ILibraryLoader6.LoadSystemPlaceholderLibrary(System.String @stPlaceholderName, System.String @stDefaultResolution, System.Int32 @nProjectHandle, System.Guid @applicationObjectGuid, System.Guid @resolverGuid) => throw NotHosted;
      void PELTELOR.ElreVia.LibManObject.ILibraryLoader6.UnloadSystemPlaceholderLibrary(System.String @stPlaceholderName, System.Int32 @nProjectHandle, System.Guid @applicationObjectGuid, System.Guid @resolverGuid) => throw NotHosted;
      void PELTELOR.ElreVia.LibManObject.ILibraryLoader7.ResolveAllLibraries(System.Int32 @nProjectHandle, System.Guid @applicationObjectGuid) => throw NotHosted;
   }

   /// <summary>
   /// Every task configuration member throws, including the IObject members and GetLanguageModel
   /// that ITaskConfigObject brings in through its bases.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.TaskConfig.ITaskConfigObject")]
   public class TestTaskConfigObject : PELTELOR.ElreVia.TaskConfig.ITaskConfigObject
   {
      private static Exception NotHosted => new NotSupportedException();
      /// <summary>
      /// No system event can be created or listed, and no target task information can be read.
      /// </summary>
      PELTELOR.ElreVia.TaskConfig.ISystemEvent PELTELOR.ElreVia.TaskConfig.ITaskConfigObject.CreateSystemEvent() => throw NotHosted;
      PELTELOR.ElreVia.TaskConfig.TargetTaskInfo PELTELOR.ElreVia.TaskConfig.ITaskConfigObject.GetTargetTaskInfo() => throw NotHosted;
      PELTELOR.ElreVia.TaskConfig.ISystemEventList PELTELOR.ElreVia.TaskConfig.ITaskConfigObject.SystemEvents { get => throw NotHosted; }
      PELTELOR.ElreVia.TaskConfig.ITaskChecker PELTELOR.ElreVia.TaskConfig.ITaskConfigObject.Checker { get => throw NotHosted; }
      /// <summary>
      /// Tasks throws, so the task list cannot be walked.
      /// </summary>
      PELTELOR.ElreVia.TaskConfig.ITaskObject[] PELTELOR.ElreVia.TaskConfig.ITaskConfigObject.Tasks { get => throw NotHosted; }
      System.String PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelProvider.GetLanguageModel() => throw NotHosted;
      System.String PELTELOR.ElreVia.Core.Objects.IObject.GetContentString(ref System.Int64 @nPosition, ref System.Int32 @nLength, System.Boolean @bWord) => throw NotHosted;
      void PELTELOR.ElreVia.Core.Objects.IObject.HandleRenamed() => throw NotHosted;
      PELTELOR.ElreVia.Core.Objects.IMetaObject PELTELOR.ElreVia.Core.Objects.IObject.MetaObject { get => throw NotHosted; set => throw NotHosted; }
      PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator PELTELOR.ElreVia.Core.Objects.IObject.UniqueIdGenerator { get => throw NotHosted; }
      System.Guid PELTELOR.ElreVia.Core.Objects.IObject.Namespace { get => throw NotHosted; }
   }

   /// <summary>
   /// The engine's InvokeInPrimaryThread throws, so nothing can be marshalled to the primary
   /// thread, and Frame, MessageService and ResourceManager cannot be read.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine3")]
   public class TestEngine3 : PELTELOR.ElreVia.Core.IEngine3
   {
      private static Exception NotHosted => new NotSupportedException();
      System.Object PELTELOR.ElreVia.Core.IEngine3.InvokeInPrimaryThread(System.Delegate @dlgt, System.Object[] @args, System.Boolean @async) => throw NotHosted;
      PELTELOR.ElreVia.Core.IOEMCustomization PELTELOR.ElreVia.Core.IEngine3.OEMCustomization { get => throw NotHosted; }
      /// <summary>
      /// Exiting and UIReady take handlers and never raise them.
      /// </summary>
      event PELTELOR.ElreVia.Core.ExitingEventHandler PELTELOR.ElreVia.Core.IEngine3.Exiting { add { } remove { } }
      PELTELOR.ElreVia.Core.Views.IFrame PELTELOR.ElreVia.Core.IEngine.Frame { get => throw NotHosted; }
      PELTELOR.ElreVia.Core.IMessageService PELTELOR.ElreVia.Core.IEngine.MessageService { get => throw NotHosted; }
      PELTELOR.ElreVia.Core.IResourceManager PELTELOR.ElreVia.Core.IEngine.ResourceManager { get => throw NotHosted; }
      event PELTELOR.ElreVia.Core.EngineStateHandler PELTELOR.ElreVia.Core.IEngine.UIReady { add { } remove { } }
   }

   /// <summary>
   /// Every task object property throws on get and on set alike, and CreatePOU throws, so no task
   /// can be read or changed.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.TaskConfig.ITaskObject")]
   public class TestTaskObject : PELTELOR.ElreVia.TaskConfig.ITaskObject
   {
      private static Exception NotHosted => new NotSupportedException();
      PELTELOR.ElreVia.TaskConfig.IPouObject PELTELOR.ElreVia.TaskConfig.ITaskObject.CreatePOU(System.String @stPOUName) => throw NotHosted;
      System.String PELTELOR.ElreVia.TaskConfig.ITaskObject.Name { get => throw NotHosted; }
      PELTELOR.ElreVia.TaskConfig.KindOfTask PELTELOR.ElreVia.TaskConfig.ITaskObject.KindOf { get => throw NotHosted; set => throw NotHosted; }
      System.Guid PELTELOR.ElreVia.TaskConfig.ITaskObject.EventPOUGuid { get => throw NotHosted; }
      System.String PELTELOR.ElreVia.TaskConfig.ITaskObject.Priority { get => throw NotHosted; set => throw NotHosted; }
      System.String PELTELOR.ElreVia.TaskConfig.ITaskObject.Interval { get => throw NotHosted; set => throw NotHosted; }
      System.String PELTELOR.ElreVia.TaskConfig.ITaskObject.IntervalUnit { get => throw NotHosted; set => throw NotHosted; }
      PELTELOR.ElreVia.TaskConfig.IWatchdog PELTELOR.ElreVia.TaskConfig.ITaskObject.Watchdog { get => throw NotHosted; }
      System.String PELTELOR.ElreVia.TaskConfig.ITaskObject.Event { get => throw NotHosted; set => throw NotHosted; }
      System.String PELTELOR.ElreVia.TaskConfig.ITaskObject.ExternalEvent { get => throw NotHosted; set => throw NotHosted; }
      /// <summary>
      /// The parameter lists of each kind of task cannot be read.
      /// </summary>
      PELTELOR.ElreVia.TaskConfig.IPouObjectList PELTELOR.ElreVia.TaskConfig.ITaskObject.POUs { get => throw NotHosted; }
      PELTELOR.ElreVia.TaskConfig.IParamInstanceList PELTELOR.ElreVia.TaskConfig.ITaskObject.CustomParameters { get => throw NotHosted; }
      PELTELOR.ElreVia.TaskConfig.IParamInstanceList PELTELOR.ElreVia.TaskConfig.ITaskObject.EventParameters { get => throw NotHosted; }
      PELTELOR.ElreVia.TaskConfig.IParamInstanceList PELTELOR.ElreVia.TaskConfig.ITaskObject.IntervalParameters { get => throw NotHosted; }
      PELTELOR.ElreVia.TaskConfig.IParamInstanceList PELTELOR.ElreVia.TaskConfig.ITaskObject.ExternalEventParameters { get => throw NotHosted; }
      PELTELOR.ElreVia.TaskConfig.IParamInstanceList PELTELOR.ElreVia.TaskConfig.ITaskObject.FreewheelingParameters { get => throw NotHosted; }
      /// <summary>
      /// The IObject members throw as in the task configuration above.
      /// </summary>
      System.String PELTELOR.ElreVia.Core.Objects.IObject.GetContentString(ref System.Int64 @nPosition, ref System.Int32 @nLength, System.Boolean @bWord) => throw NotHosted;
      void PELTELOR.ElreVia.Core.Objects.IObject.HandleRenamed() => throw NotHosted;
      PELTELOR.ElreVia.Core.Objects.IMetaObject PELTELOR.ElreVia.Core.Objects.IObject.MetaObject { get => throw NotHosted; set => throw NotHosted; }
      PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator PELTELOR.ElreVia.Core.Objects.IObject.UniqueIdGenerator { get => throw NotHosted; }
      System.Guid PELTELOR.ElreVia.Core.Objects.IObject.Namespace { get => throw NotHosted; }
   }

   /// <summary>The host's projects (the EtherCAT notification follows the primary project): none is open.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : PELTELOR.ElreVia.Core.IProjectManager
   {
      /// <summary>
      /// PrimaryProject is null, Projects a new empty array on every read, and GetProjectByHandle
      /// null for any handle, including the handles that IObjectManager.LoadProject gives the
      /// tests.
      /// </summary>
      public PELTELOR.ElreVia.Core.IProject PrimaryProject => null;
      public PELTELOR.ElreVia.Core.IProject[] Projects => new PELTELOR.ElreVia.Core.IProject[0];
      public PELTELOR.ElreVia.Core.IProject GetProjectByHandle(int nProjectHandle) => null;
      /// <summary>
      /// The switching events never run a handler, so code following the primary project never sees
      /// a switch.
      /// </summary>
      public event PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>
   /// Registered under the ILanguageModelManager17 name but also implementing
   /// ILanguageModelManager21; all members are explicit, so a caller holding the 17 interface
   /// reaches the 21 members only by a cast.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager17")]
   public class TestLanguageModelManager17 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager17, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21
   {
      private static Exception NotHosted => new NotSupportedException();
      // The EtherCAT notification subscribes to the compile of the host's language model (version 21).
      event PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.BeforeCompile { add { } remove { } }
      /// <summary>
      /// Lazy library load and signature events take handlers and drop them.
      /// </summary>
      event EventHandler PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.AfterLazyLibraryLoad { add { } remove { } }
      event EventHandler<PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventArgs> PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventArgs> PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.SignatureChanged { add { } remove { } }
      /// <summary>
      /// Builders, scanners, parsers, typifiers and compile contexts of the 21 interface cannot be
      /// created or read.
      /// </summary>
      PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.CreateLanguageModelBuilder() => throw NotHosted;
      int PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.PendingLibrariesInLoadQueue { get => throw NotHosted; }
      PELTELOR.ElreVia.Core.LanguageModel.ITypeInfo PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.TypeInfo { get => throw NotHosted; }
      PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext[] PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.LibraryContexts { get => throw NotHosted; }
      PELTELOR.ElreVia.Core.LanguageModel.IScanner PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => throw NotHosted;
      PELTELOR.ElreVia.Core.LanguageModel.IParser PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.CreateParser(PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner) => throw NotHosted;
      PELTELOR.ElreVia.Core.LanguageModel.IExpressionTypifier PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => throw NotHosted;
      PELTELOR.ElreVia.Core.LanguageModel.ICompileContext PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.GetCompileContext(Guid guidApplication) => throw NotHosted;
      PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.GetPrecompileContext(Guid guidApplication) => throw NotHosted;
      /// <summary>
      /// FindSignature sets its out context to null before throwing, so callers get the exception
      /// and never the null.
      /// </summary>
      PELTELOR.ElreVia.Core.LanguageModel.ISignature PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.FindSignature(Guid guidObject, out PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext context) { context = null; throw NotHosted; }
      PELTELOR.ElreVia.Core.LanguageModel.IVariable[] PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.GetAllVariables(PELTELOR.ElreVia.Core.LanguageModel.ISignature2 signature) => throw NotHosted;
      PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext[] PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.AllPreCompileContexts(bool bApplications, bool bLibraries) => throw NotHosted;
      // Nothing is excluded from the build.
      bool PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => false;
      /// <summary>
      /// Language models cannot be put or removed through the 21 interface, and builds cannot be
      /// forced or their download context cleared.
      /// </summary>
      void PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.PutLanguageModel(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelProvider provider, bool bUpdate) => throw NotHosted;
      void PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) => throw NotHosted;
      void PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.ForceRebuildAll(Guid guidApplication) => throw NotHosted;
      void PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.ClearDownloadContext(Guid guidApplication) => throw NotHosted;
      /// <summary>
      /// Logging state, reference contexts and application names cannot be asked either.
      /// </summary>
      bool PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.ExecutionpointLoggingEnabled(Guid guidApplication) => throw NotHosted;
      PELTELOR.ElreVia.Core.LanguageModel.ICompileContext PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.GetReferenceContextIfAvailable(Guid guidApplication) => throw NotHosted;
      string PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.GetApplicationNameByGuid(Guid guidApplication) => throw NotHosted;
      // Nothing is excluded from the build.
      System.Boolean PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager17.IsExcludedFromBuild(System.Int32 @nProjectHandle, System.Guid @objectGuid) => false;
      /// <summary>
      /// The same put and remove members throw on the 17 interface as well.
      /// </summary>
      void PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager17.PutLanguageModel(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelProvider @provider, System.Boolean @bUpdate) => throw NotHosted;
      void PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager17.RemoveLanguageModelOfObject(System.Int32 @nProjectHandle, System.Guid @guidObject) => throw NotHosted;
      /// <summary>
      /// The simulation mode event takes handlers and drops them.
      /// </summary>
      event PELTELOR.ElreVia.Core.LanguageModel.SimulationModeChangedEventHandler PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager17.AfterSimulationModeChanged { add { } remove { } }
      /// <summary>
      /// The ILanguageModelManager2 and ILanguageModelManager14 members throw, with
      /// GetConverterFromIEC as the one exception.
      /// </summary>
      PELTELOR.ElreVia.Core.LanguageModel.ICompileContext PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager2.GetReferenceContextIfAvailable(System.Guid @guidApplication) => throw NotHosted;
      PELTELOR.ElreVia.Core.LanguageModel.IScanner PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager14.CreateScanner(System.String @stText, System.Boolean @b1, System.Boolean @b2, System.Boolean @b3, System.Boolean @b4) => throw NotHosted;
      PELTELOR.ElreVia.Core.LanguageModel.IParser PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager14.CreateParser(PELTELOR.ElreVia.Core.LanguageModel.IScanner @scanner) => throw NotHosted;
      PELTELOR.ElreVia.Core.LanguageModel.IExpressionTypifier PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager14.CreateTypifier(System.Guid @guidApplication, System.Int32 @nPosition) => throw NotHosted;
      PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager14.GetPrecompileContext(System.Guid @guidApplication) => throw NotHosted;
      // The literal converter a test hands in (the host's is not rebuilt).
      public static PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC ConverterFromIEC;
      /// <summary>
      /// Hands out whatever a test stored, or throws NotSupportedException while the field is still
      /// null; the field is never cleared, so once SyncManagerTests sets it, every later test gets
      /// that converter.
      /// </summary>
      PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager14.GetConverterFromIEC() => ConverterFromIEC ?? throw NotHosted;
      /// <summary>
      /// GetConverterToIEC, ConvertToRaw and ConvertRaw throw, so values cannot be turned into IEC
      /// text or converted to and from raw bytes.
      /// </summary>
      PELTELOR.ElreVia.Core.LanguageModel.ILiteralConverter PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager14.GetConverterToIEC(System.Boolean @b1, System.Boolean @b2, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode @mode) => throw NotHosted;
      System.Byte[] PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager14.ConvertToRaw(System.Object @value, PELTELOR.ElreVia.Core.LanguageModel.IType @type, System.Guid @guidApplication, PELTELOR.ElreVia.Core.LanguageModel.ByteOrder @byteOrder) => throw NotHosted;
      System.Object PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager14.ConvertRaw(System.Byte[] @raw, PELTELOR.ElreVia.Core.LanguageModel.IType @type, System.Guid @guidApplication, PELTELOR.ElreVia.Core.LanguageModel.ByteOrder @byteOrder) => throw NotHosted;
   }

   /// <summary>
   /// Every device description builder member throws, so no type, string, file reference, device or
   /// module can be added and no description can be written to a stream.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder3")]
   public class TestBuilder3 : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder3
   {
      private static Exception NotHosted => new NotSupportedException();
      /// <summary>
      /// The IBuilder3 overload of CreateDeviceInfo takes a default instance name on top of the
      /// IBuilder one, and both throw.
      /// </summary>
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder3.CreateDeviceInfo(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef @name, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef @description, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef @vendor, System.String @stOrderNumber, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef @image, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef @icon, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef @defaultInstanceName) => throw NotHosted;
      void PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.SetTypesNamespace(System.String @stNamespace) => throw NotHosted;
      void PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.SetStringsNamespace(System.String @stNamespace) => throw NotHosted;
      void PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.SetFilesNamespace(System.String @stNamespace) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.CreateValueType(System.String @stType) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStructType PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.AddStructType(System.String @stName) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderEnumType PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.AddEnumType(System.String @stName, System.String @stBaseType) => throw NotHosted;
      void PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.AddRangeType(System.String @stName, System.String @stBaseType, System.String @stMin, System.String @stMax, System.String @stDefault) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderBitfieldType PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.AddBitfieldType(System.String @stName, System.String @stBaseType) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.AddStringRef(System.String @stLanguage, System.String @stIdentifier, System.String @stValue) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderParameterFilter PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.AddParameterFilter(System.String @stName) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceIdentification PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.CreateDeviceIdentification(System.Int32 @nType, System.String @stId, System.String @stVersion) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.CreateDeviceInfo(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef @name, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef @description, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef @vendor, System.String @stOrderNumber, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef @image, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef @icon) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDevice PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.CreateDevice(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceIdentification @deviceIdentification, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo @deviceInfo) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDevice PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.CreateDevice(System.Boolean @bHidenInCatalog, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceIdentification @deviceIdentification, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo @deviceInfo) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModuleDevice PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.AddModuleDevice(System.String @stModuleId, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo @deviceInfo) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderFileRef PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.AddFileRef(System.String @stLanguage, System.String @stFileRefType, System.String @stIdentifier, System.String @stFileName) => throw NotHosted;
      void PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder.BuildDeviceDescription(System.IO.Stream @stream) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDevice2 PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder2.CreateDevice2(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceIdentification @deviceIdentification, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo @deviceInfo) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDevice2 PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder2.CreateDevice2(System.Boolean @bHidenInCatalog, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceIdentification @deviceIdentification, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo @deviceInfo) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderModuleDevice2 PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder2.AddModuleDevice2(System.String @stModuleId, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderDeviceInfo @deviceInfo) => throw NotHosted;
      /// <summary>
      /// Unique type names cannot be asked for or checked.
      /// </summary>
      System.Boolean PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder2.ContainsTypeName(System.String @stName) => throw NotHosted;
      System.String PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder2.GetNewUniqueTypeName() => throw NotHosted;
      System.String PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder2.GetNewUniqueTypeName(System.String @stPraefix) => throw NotHosted;
      System.String PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder2.GetNewUniqueTypeName(System.String @stPraefix, System.String @stSufix) => throw NotHosted;
   }

   /// <summary>
   /// The device repository's three description events take handlers and drop them.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceRepository3")]
   public class TestDeviceRepository3 : PELTELOR.ElreVia.DeviceObject.IDeviceRepository3
   {
      private static Exception NotHosted => new NotSupportedException();
      event PELTELOR.ElreVia.DeviceObject.DescriptionEventHandler PELTELOR.ElreVia.DeviceObject.IDeviceRepository3.DescriptionInstalled { add { } remove { } }
      event PELTELOR.ElreVia.DeviceObject.DescriptionEventHandler PELTELOR.ElreVia.DeviceObject.IDeviceRepository3.DescriptionUpdated { add { } remove { } }
      event PELTELOR.ElreVia.DeviceObject.DescriptionEventHandler PELTELOR.ElreVia.DeviceObject.IDeviceRepository3.DescriptionUninstalled { add { } remove { } }
      /// <summary>
      /// Identifications cannot be created, and devices and vendor descriptions cannot be imported
      /// from a file or a stream.
      /// </summary>
      PELTELOR.ElreVia.Core.Device.IDeviceIdentification PELTELOR.ElreVia.DeviceObject.IDeviceRepository.CreateDeviceIdentification(System.Int32 @nType, System.String @stId, System.String @stVersion) => throw NotHosted;
      PELTELOR.ElreVia.Core.Device.IModuleIdentification PELTELOR.ElreVia.DeviceObject.IDeviceRepository.CreateModuleIdentification(System.Int32 @nType, System.String @stId, System.String @stVersion, System.String @stModuleId) => throw NotHosted;
      PELTELOR.ElreVia.Core.Device.IDeviceIdentification PELTELOR.ElreVia.DeviceObject.IDeviceRepository.ImportDevice(System.String @stFile, PELTELOR.ElreVia.DeviceObject.IRepositorySource @src) => throw NotHosted;
      PELTELOR.ElreVia.Core.Device.IDeviceIdentification PELTELOR.ElreVia.DeviceObject.IDeviceRepository.ImportDevice(System.IO.Stream @stream, PELTELOR.ElreVia.DeviceObject.IRepositorySource @src, System.String @stSourcePath) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IVendorDescription PELTELOR.ElreVia.DeviceObject.IDeviceRepository.ImportVendorDescription(System.String @stFile, PELTELOR.ElreVia.DeviceObject.IRepositorySource @src) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IVendorDescription PELTELOR.ElreVia.DeviceObject.IDeviceRepository.ImportVendorDescription(System.IO.Stream @stream, PELTELOR.ElreVia.DeviceObject.IRepositorySource @src, System.String @stSourcePath) => throw NotHosted;
      /// <summary>
      /// Removing devices or vendor descriptions and adding or removing references throw.
      /// </summary>
      void PELTELOR.ElreVia.DeviceObject.IDeviceRepository.RemoveDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification @device, PELTELOR.ElreVia.DeviceObject.IRepositorySource @src) => throw NotHosted;
      void PELTELOR.ElreVia.DeviceObject.IDeviceRepository.RemoveVendorDescription(System.Int32 @nVendorId, PELTELOR.ElreVia.DeviceObject.IRepositorySource @src) => throw NotHosted;
      void PELTELOR.ElreVia.DeviceObject.IDeviceRepository.AddReference(PELTELOR.ElreVia.Core.Device.IDeviceIdentification @device, System.Guid @guidObject) => throw NotHosted;
      void PELTELOR.ElreVia.DeviceObject.IDeviceRepository.RemoveReference(PELTELOR.ElreVia.Core.Device.IDeviceIdentification @device, System.Guid @guidObject) => throw NotHosted;
      /// <summary>
      /// Every lookup throws, whether of a device, a vendor description, a device list, XML or a
      /// category or family, so no description can be read from the repository.
      /// </summary>
      PELTELOR.ElreVia.DeviceObject.IDeviceDescription PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification @device) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IDeviceDescription PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification @device, out PELTELOR.ElreVia.DeviceObject.IRepositorySource @source) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IVendorDescription PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetVendorDescription(System.Int32 @nVendorId) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IVendorDescription PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetVendorDescription(System.Int32 @nVendorId, out PELTELOR.ElreVia.DeviceObject.IRepositorySource @source) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IDeviceCollection PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetAllDevices() => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IDeviceCollection PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetAllDevices(PELTELOR.ElreVia.Core.Device.IDeviceIdentification @contextDeviceId) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IDeviceCollection PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetAllDevices(PELTELOR.ElreVia.DeviceObject.IRepositorySource @source) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IDeviceCollection PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetAllDevices(PELTELOR.ElreVia.Core.Device.IDeviceIdentification @contextDeviceId, PELTELOR.ElreVia.DeviceObject.IRepositorySource @source) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IVendorDescription[] PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetAllVendorDescriptions() => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IVendorDescription[] PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetAllVendorDescriptions(PELTELOR.ElreVia.DeviceObject.IRepositorySource @source) => throw NotHosted;
      System.Xml.XmlReader PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetXmlDeviceDescription(PELTELOR.ElreVia.Core.Device.IDeviceIdentification @device) => throw NotHosted;
      System.Xml.XmlNode PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetXmlDeviceNode(PELTELOR.ElreVia.Core.Device.IDeviceIdentification @device) => throw NotHosted;
      System.Xml.XmlNode PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetXmlGlobalNode(PELTELOR.ElreVia.Core.Device.IDeviceIdentification @device, System.String @stNodeName) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IDeviceCategory PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetDeviceCategory(System.Guid @typeGuid) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IDeviceCategory PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetDeviceCategory(System.Int32 @nDeviceCategory) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IDeviceFamily PELTELOR.ElreVia.DeviceObject.IDeviceRepository.GetDeviceFamily(System.String @stFamily) => throw NotHosted;
      /// <summary>
      /// Sources throws, so the repository sources cannot be listed.
      /// </summary>
      PELTELOR.ElreVia.DeviceObject.IRepositorySourceCollection PELTELOR.ElreVia.DeviceObject.IDeviceRepository.Sources { get => throw NotHosted; }
      /// <summary>
      /// Devices and vendor descriptions cannot be loaded from a file or a stream either.
      /// </summary>
      PELTELOR.ElreVia.DeviceObject.IDeviceDescription PELTELOR.ElreVia.DeviceObject.IDeviceRepository2.LoadDevice(System.String @stFile) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IDeviceDescription PELTELOR.ElreVia.DeviceObject.IDeviceRepository2.LoadDevice(System.IO.Stream @stream, System.String @stSourcePath) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IVendorDescription PELTELOR.ElreVia.DeviceObject.IDeviceRepository2.LoadVendorDescription(System.String @stFile) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IVendorDescription PELTELOR.ElreVia.DeviceObject.IDeviceRepository2.LoadVendorDescription(System.IO.Stream @stream, System.String @stSourcePath) => throw NotHosted;
   }

   /// <summary>
   /// Error records the message text in Errors and drops the key and the arguments; Warning,
   /// Information and every Prompt throw, so a code path that warns, informs or asks the user fails
   /// the test.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageServiceWithKeys : PELTELOR.ElreVia.Core.IMessageServiceWithKeys
   {
      private static Exception NotHosted => new NotSupportedException();
      // The errors shown to the user, in order.
      public static readonly System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();
      /// <summary>
      /// Errors is static and nothing here clears it, so messages from earlier tests are still in
      /// the list when a later test reads it.
      /// </summary>
      void PELTELOR.ElreVia.Core.IMessageServiceWithKeys.Error(System.String @stMessage, System.String @stMessageKey, System.Object[] @messageArguments) => Errors.Add(stMessage);
      void PELTELOR.ElreVia.Core.IMessageServiceWithKeys.Warning(System.String @stMessage, System.String @stMessageKey, System.Object[] @messageArguments) => throw NotHosted;
      void PELTELOR.ElreVia.Core.IMessageServiceWithKeys.Information(System.String @stMessage, System.String @stMessageKey, System.Object[] @messageArguments) => throw NotHosted;
      /// <summary>
      /// All three Prompt overloads and ResetStoredResult throw, so no answer is ever given or
      /// stored.
      /// </summary>
      PELTELOR.ElreVia.Core.PromptResult PELTELOR.ElreVia.Core.IMessageServiceWithKeys.Prompt(System.String @stMessage, PELTELOR.ElreVia.Core.PromptChoice @choice, PELTELOR.ElreVia.Core.PromptResult @defaultResult, System.String @stMessageKey, System.Object[] @messageArguments) => throw NotHosted;
      PELTELOR.ElreVia.Core.PromptResult PELTELOR.ElreVia.Core.IMessageServiceWithKeys.Prompt(System.String @stMessage, System.Object[] @items, PELTELOR.ElreVia.Core.PromptChoice @choice, PELTELOR.ElreVia.Core.PromptResult @defaultResult, out System.Boolean[] @selection, System.String @stMessageKey, System.Object[] @messageArguments) => throw NotHosted;
      PELTELOR.ElreVia.Core.PromptResult PELTELOR.ElreVia.Core.IMessageServiceWithKeys.Prompt(System.String @stMessage, PELTELOR.ElreVia.Core.PromptChoice @choice, PELTELOR.ElreVia.Core.PromptResult @defaultResult, System.String @stStoreResultText, System.String @stStoredResultKey, System.String @stMessageKey, System.Object[] @messageArguments) => throw NotHosted;
      void PELTELOR.ElreVia.Core.IMessageServiceWithKeys.ResetStoredResult(System.String @stStoredResultKey) => throw NotHosted;
   }

   /// <summary>
   /// Every object factory member throws, so creating an object, checking a parent, or reading the
   /// factory's names, icons, controls or types fails.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IObjectFactory")]
   public class TestObjectFactory : PELTELOR.ElreVia.Core.Objects.IObjectFactory
   {
      private static Exception NotHosted => new NotSupportedException();
      /// <summary>
      /// Neither Create overload builds an object, and ObjectCreated is never acknowledged.
      /// </summary>
      PELTELOR.ElreVia.Core.Objects.IObject PELTELOR.ElreVia.Core.Objects.IObjectFactory.Create() => throw NotHosted;
      void PELTELOR.ElreVia.Core.Objects.IObjectFactory.ObjectCreated(System.Int32 @nProjectHandle, System.Guid @guidObject) => throw NotHosted;
      PELTELOR.ElreVia.Core.Objects.IObject PELTELOR.ElreVia.Core.Objects.IObjectFactory.Create(System.String[] @stBatchArguments) => throw NotHosted;
      System.Boolean PELTELOR.ElreVia.Core.Objects.IObjectFactory.AcceptsParentObject(PELTELOR.ElreVia.Core.Objects.IObject @parentObject) => throw NotHosted;
      System.Guid PELTELOR.ElreVia.Core.Objects.IObjectFactory.Namespace { get => throw NotHosted; }
      System.String PELTELOR.ElreVia.Core.Objects.IObjectFactory.Name { get => throw NotHosted; }
      System.String PELTELOR.ElreVia.Core.Objects.IObjectFactory.Description { get => throw NotHosted; }
      System.Drawing.Icon PELTELOR.ElreVia.Core.Objects.IObjectFactory.SmallIcon { get => throw NotHosted; }
      System.Drawing.Icon PELTELOR.ElreVia.Core.Objects.IObjectFactory.LargeIcon { get => throw NotHosted; }
      System.Windows.Forms.Control PELTELOR.ElreVia.Core.Objects.IObjectFactory.WizardPage { get => throw NotHosted; }
      System.Windows.Forms.Control PELTELOR.ElreVia.Core.Objects.IObjectFactory.ObjectNameControl { get => throw NotHosted; }
      System.String PELTELOR.ElreVia.Core.Objects.IObjectFactory.ObjectBaseName { get => throw NotHosted; }
      System.Type PELTELOR.ElreVia.Core.Objects.IObjectFactory.ObjectType { get => throw NotHosted; }
      System.Type[] PELTELOR.ElreVia.Core.Objects.IObjectFactory.EmbeddedObjectTypes { get => throw NotHosted; }
   }

}
