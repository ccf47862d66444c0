/*
 * Implementations of the host services the safety application asks for, each class except
 * TestProject marked with the SystemInterface name or TypeGuid it serves under. Most members
 * either throw NotSupportedException, so a call the tests do not expect fails at once, or answer
 * as for a project with no devices, settings or extensions: empty lists, false, null. Event
 * accessors with empty bodies drop every handler. The one shared state is
 * TestProjectManager.Primary: a test sets it to a TestProject holding the handle of the project it
 * loaded, and the project manager then reports that project as its primary and only one.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

// The host services the safety application's host access (639's dependency bag) asks for that no built part serves.
namespace SafetyNwl.Tests
{
   /// <summary>The host's device manager: the projects of these tests hold no device.</summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager10")]
   public class TestDeviceManager10 : PELTELOR.ElreVia.DeviceObject.IDeviceManager10
   {
      /// <summary>
      /// Built anew on each read, so every member that throws it throws a separate
      /// NotSupportedException instance.
      /// </summary>
      private static Exception NotHosted => new NotSupportedException();
      /// <summary>
      /// Each device query of this manager throws, so a test that reaches one fails at that call
      /// instead of getting an invented device.
      /// </summary>
      PELTELOR.ElreVia.Core.Objects.IMetaObjectStub PELTELOR.ElreVia.DeviceObject.IDeviceManager10.GetPlcDevice(System.Int32 @nProjectHandle, System.Guid @ObjectGuid) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.ICreateDeviceDialog PELTELOR.ElreVia.DeviceObject.IDeviceManager2.GetCreateDeviceDialog(PELTELOR.ElreVia.Core.Objects.IMetaObject @target, PELTELOR.ElreVia.DeviceObject.IDeviceCatalogueFilter @customFilter) => throw NotHosted;
      void PELTELOR.ElreVia.DeviceObject.IDeviceManager3.ChangeActiveChildConnector(System.Int32 @projectHandle, System.Guid @deviceGuid, System.Int32 @connectorID) => throw NotHosted;
      System.Boolean PELTELOR.ElreVia.DeviceObject.IDeviceManager4.CheckIOChannelIsUpdated(System.Int32 @nProjectHandle, System.Guid @appGuid, System.String @stChannelVariable) => throw NotHosted;
      /// <summary>
      /// Even the property getter throws: reading IsPLCOpenXMLImport counts as an unexpected call.
      /// </summary>
      System.Boolean PELTELOR.ElreVia.DeviceObject.IDeviceManager5.IsPLCOpenXMLImport { get => throw NotHosted; }
      /// <summary>
      /// Empty add and remove bodies discard the handler, so subscribing to this or the other
      /// device events does nothing and no handler is called from here.
      /// </summary>
      event PELTELOR.ElreVia.DeviceObject.DeviceShowExeptionHandler PELTELOR.ElreVia.DeviceObject.IDeviceManager5.DeviceShowException { add { } remove { } }
      event PELTELOR.ElreVia.DeviceObject.DeviceAddressChangingEventHandler PELTELOR.ElreVia.DeviceObject.IDeviceManager6.DeviceAddressChanging { add { } remove { } }
      System.Collections.Generic.ICollection<System.UInt32> PELTELOR.ElreVia.DeviceObject.IDeviceManager7.GetLogicalIdentifications(System.Int32 @nProjectHandle, System.Guid @guidToIgnore) => throw NotHosted;
      /// <summary>
      /// Both the getter and the setter throw, so the flag can be neither read nor set.
      /// </summary>
      System.Boolean PELTELOR.ElreVia.DeviceObject.IDeviceManager8.SkipObjectEventsForNonPrimaryProjects { get => throw NotHosted; set => throw NotHosted; }
      event System.EventHandler<PELTELOR.ElreVia.DeviceObject.DeviceCancelEventArgs> PELTELOR.ElreVia.DeviceObject.IDeviceManager8.UpdateDeviceRemoving { add { } remove { } }
      event System.EventHandler<PELTELOR.ElreVia.DeviceObject.LogicalDeviceCancelEventArgs> PELTELOR.ElreVia.DeviceObject.IDeviceManager9.LogicalDeviceRenaming { add { } remove { } }
      // No device in these projects: the buffers stay empty.
      PELTELOR.ElreVia.DeviceObject.IDeviceManagerBuffer PELTELOR.ElreVia.DeviceObject.IDeviceManager.CreateDeviceBuffer(System.Predicate<PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo> @match) => Moq.Mock.Of<PELTELOR.ElreVia.DeviceObject.IDeviceManagerBuffer>(b => b.DeviceGuids == new System.Collections.Generic.List<System.Guid>());
      /// <summary>
      /// Child and parent lookups throw; besides the events, CreateDeviceBuffer above is the one
      /// member of this class that answers, with an empty buffer.
      /// </summary>
      System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo> PELTELOR.ElreVia.DeviceObject.IDeviceManager.GetChildDevices(PELTELOR.ElreVia.DeviceObject.IConnector @parentCon) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo PELTELOR.ElreVia.DeviceObject.IDeviceManager.GetParent(PELTELOR.ElreVia.DeviceObject.IConnector @iConnector) => throw NotHosted;
      /// <summary>
      /// Both CreateInfo overloads throw, whether the device is given as an object or as a project
      /// handle and guid.
      /// </summary>
      PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo PELTELOR.ElreVia.DeviceObject.IDeviceManager.CreateInfo(PELTELOR.ElreVia.Core.Objects.IObject @iObject) => throw NotHosted;
      PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo PELTELOR.ElreVia.DeviceObject.IDeviceManager.CreateInfo(System.Int32 @projectHandle, System.Guid @guid) => throw NotHosted;
      event PELTELOR.ElreVia.DeviceObject.DeviceCancelEventHandler PELTELOR.ElreVia.DeviceObject.IDeviceManager.DeviceUpdating { add { } remove { } }
      event PELTELOR.ElreVia.DeviceObject.DeviceEventHandler PELTELOR.ElreVia.DeviceObject.IDeviceManager.DeviceUpdated { add { } remove { } }
      event PELTELOR.ElreVia.DeviceObject.DeviceCancelEventHandler PELTELOR.ElreVia.DeviceObject.IDeviceManager.DevicePlugging { add { } remove { } }
      event PELTELOR.ElreVia.DeviceObject.DeviceEventHandler PELTELOR.ElreVia.DeviceObject.IDeviceManager.DevicePlugged { add { } remove { } }
   }

   /// <summary>The host's target settings provider: no target setting is registered here.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider")]
   public class TestTargetSettingsProvider : PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider
   {
      /// <summary>
      /// Any lookup of a target setting throws, with or without a default value, so code that needs
      /// a setting stops here instead of reading a default.
      /// </summary>
      PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider.GetSetting(string path) => throw new NotSupportedException();
      PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider.GetSetting(string path, object ovrDefaultValue) => throw new NotSupportedException();
   }

   /// <summary>The host's GVL builder (its compiler is not rebuilt): these jobs build no language model.</summary>
   [TypeGuid("{246F1999-6ACD-40EE-AA70-2A2CC6F5BC3C}")]
   public class TestGVLBuilder : PELTELOR.ElreVia.LanguageModelUtilities.IGVLBuilder
   {
      /// <summary>
      /// A fresh NotSupportedException on each read, as in TestDeviceManager10.
      /// </summary>
      private static Exception NotHosted => new NotSupportedException();
      /// <summary>
      /// Every member of the builder throws, the Name getter and setter included, so an attempt to
      /// build a global variable list stops at its first call.
      /// </summary>
      public string Name { get => throw NotHosted; set => throw NotHosted; }
      public void SetSignatureFlag(SignatureFlag flag) => throw NotHosted;
      public void Initialize(ILanguageModelBuilder6 lmb, Guid guidObject, Guid guidMessage) => throw NotHosted;
      public void AddAttribute(string stAttribute) => throw NotHosted;
      public void AddAttribute(string stAttribute, string stValue) => throw NotHosted;
      public void AddAttribute(IExprementPosition position, VarFlag flag, string stAttribute) => throw NotHosted;
      public void AddVariableDeclaration(IExprementPosition position, VarFlag flag, string stName, string stType) => throw NotHosted;
      public void AddVariableDeclaration(IExprementPosition position, VarFlag flag, string stName, string stType, IExpression initialValue) => throw NotHosted;
      public void AddVariableDeclaration(IExprementPosition position, VarFlag flag, string stName, TypeClass type) => throw NotHosted;
      public void AddVariableDeclaration(IExprementPosition position, VarFlag flag, string stName, IExpression type) => throw NotHosted;
      public void AddVariableDeclaration(IExprementPosition position, VarFlag flag, string stName, TypeClass type, IExpression initialValue) => throw NotHosted;
      /// <summary>
      /// AddToLanguageModel throws as well, so nothing reaches a language model through this
      /// builder.
      /// </summary>
      public void AddToLanguageModel(ILanguageModelBuilder lmb, ILanguageModel languageModel) => throw NotHosted;
      public void AddStatement(IExprementPosition position, IStatement statement) => throw NotHosted;
   }

   /// <summary>The logical application's property (a host object property without members).</summary>
   [TypeGuid("{7E01CF3C-2350-4b44-B59D-447C3B632DDD}")]
   public class TestLogicalAppProperty : PELTELOR.ElreVia.Core.Objects.IObjectProperty
   {
   }

   /// <summary>The host's logical (safety) device object: no device in these projects.</summary>
   [TypeGuid("{EF290667-72A3-4c4d-82F3-6CC077B4978D}")]
   public class TestLogicalObject : PELTELOR.ElreVia.Core.Objects.GenericObject2, PELTELOR.ElreVia.DeviceObject.ILogicalObject
   {
      /// <summary>
      /// MemberwiseClone makes a shallow copy: the clone shares the original's MetaObject
      /// reference.
      /// </summary>
      public override object Clone() => MemberwiseClone();
      /// <summary>
      /// Whatever the host assigns is kept and read back unchanged.
      /// </summary>
      public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }
      /// <summary>
      /// No id generator and an empty namespace guid: the object offers nothing to draw ids from.
      /// </summary>
      public PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator UniqueIdGenerator => null;
      public Guid Namespace => Guid.Empty;
      public void HandleRenamed() { }
      /// <summary>
      /// Returns an empty string and leaves nPosition and nLength as passed, so no content is found
      /// in this object.
      /// </summary>
      public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
   }

   /// <summary>The host's generic interface extension provider: no extension function is registered.</summary>
   [TypeGuid("{BB638AD5-B61D-4e5e-AF2A-C68E0100BFEB}")]
   public class TestGenericInterfaceExtensionProvider : PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider
   {
      /// <summary>
      /// Reports every function as unavailable, so a caller that checks first never reaches
      /// CallFunction, which throws.
      /// </summary>
      bool PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider.IsFunctionAvailable(string stFunction) => false;
      System.Xml.XmlDocument PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider.CallFunction(string stFunction, System.Xml.XmlDocument xmlInput) => throw new NotSupportedException();
      /// <summary>
      /// Raising, attaching and detaching do nothing; callbacks are not stored, so a raised event
      /// reaches none.
      /// </summary>
      void PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider.RaiseEvent(string stEvent, System.Xml.XmlDocument eventData) { }
      void PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider.AttachToEvent(string stEvent, PELTELOR.ElreVia.Core.GenericEventDelegate callback) { }
      void PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider.DetachFromEvent(string stEvent, PELTELOR.ElreVia.Core.GenericEventDelegate callback) { }
   }

   /// <summary>The host's device editor factory: no device is edited here.</summary>
   [TypeGuid("{02867743-ec58-47a2-ae84-4eeaa6617bb0}")]
   public class TestDeviceEditorFactory : PELTELOR.ElreVia.Core.Views.IModelessEditorViewFactory
   {
      /// <summary>
      /// Name and Description are fixed text and both icons are null.
      /// </summary>
      public string Name => "Device";
      public string Description => "Device";
      public System.Drawing.Icon SmallIcon => null;
      public System.Drawing.Icon LargeIcon => null;
      /// <summary>
      /// Refuses every object type, so a caller that asks first gets no editor from this factory;
      /// Create throws if it is called anyway.
      /// </summary>
      public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes) => false;
      public PELTELOR.ElreVia.Core.Views.IEditorView Create() => throw new NotSupportedException();
   }

   /// <summary>The host's logical device: a physical one without mapped devices.</summary>
   [TypeGuid("{5861CD6F-95FF-4614-B597-9845CC9988E7}")]
   public class TestLogicalDevice : PELTELOR.ElreVia.DeviceObject.ILogicalDevice
   {
      /// <summary>
      /// Physical and not logical at once, with no mapped devices.
      /// </summary>
      public bool IsPhysical => true;
      public bool IsLogical => false;
      /// <summary>
      /// A new empty list on each read, so items added to the returned list are not kept.
      /// </summary>
      public System.Collections.Generic.IList<PELTELOR.ElreVia.DeviceObject.IMappedDevice> MappedDevices => new System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.IMappedDevice>();
   }

   /// <summary>The host's project manager: the project the test made is the primary one.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// Static, so every TestProjectManager instance sees the project the test assigned; it is
      /// null until a test sets it, and each later assignment replaces it.
      /// </summary>
      public static TestProject Primary;
      public IProject PrimaryProject => Primary;
      /// <summary>
      /// Zero or one project: an empty array while Primary is null, else an array holding just
      /// Primary.
      /// </summary>
      public IProject[] Projects => Primary == null ? new IProject[0] : new IProject[] { Primary };
      /// <summary>
      /// Only the primary project is known: with Primary made for handle 3, handle 3 returns it and
      /// handle 4 returns null, as does any handle while Primary is null.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Primary != null && Primary.Handle == nProjectHandle ? Primary : null;
      /// <summary>
      /// The switch events drop their handlers; the primary project changes only by assigning
      /// Primary, which raises nothing.
      /// </summary>
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>
   /// A project that knows its handle, fixed by the constructor; the other members give fixed
   /// answers or keep or ignore what is set.
   /// </summary>
   public class TestProject : IProject
   {
      public event ProjectChangedEventHandler SelectionChanged { add { } remove { } }
      public TestProject(int nHandle) { Handle = nHandle; }
      public int Handle { get; }
      /// <summary>
      /// Path reads null and ignores assignment; Id starts as Test and keeps what is set, as
      /// ActiveApplication does.
      /// </summary>
      public string Path { get => null; set { } }
      public string Id { get; set; } = "Test";
      public Guid ActiveApplication { get; set; }
      public bool Library => false;
      /// <summary>
      /// A new empty selection on each read; setting a selection is ignored.
      /// </summary>
      public ISVNode[] SelectedSVNodes { get => new ISVNode[0]; set { } }
      /// <summary>
      /// No attribute is reported, whether asked by guid or by ProjectAttributes value.
      /// </summary>
      public bool HasAttribute(Guid attribute) => false;
      public bool HasAttribute(ProjectAttributes attribute) => false;
      /// <summary>
      /// Reading the profile throws NotSupportedException instead of filling the out values.
      /// </summary>
      public bool GetProfile(out Profile profile, out string stProfileName) => throw new NotSupportedException();
      public event ProjectPathChangedHandler PathChanged { add { } remove { } }
      public event ActiveApplicationChangedEventHandler ActiveApplicationChanged { add { } remove { } }
   }
}
