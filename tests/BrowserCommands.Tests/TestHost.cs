/*
 * Provides the host doubles that the browse command tests run against, each registered with the
 * component manager under the system interface name in its attribute. The project manager and the
 * project hold the only settable values: a test sets the primary project, and the project list and
 * handle lookup are derived from that one property. Every other member either answers with a fixed
 * value (empty selections, false, nothing online) or throws NotSupportedException, so a test that
 * reaches an unsupported member fails instead of getting made-up data. Events accept handlers and
 * drop them, so subscribing is harmless and nothing is ever raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineUI;

namespace BrowserCommands.Tests
{
   /// <summary>The host's projects: the test sets the primary one.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      public IProject PrimaryProject { get; set; }
      /// <summary>
      /// Built fresh on each read: a one-element array with the primary project, or an empty array
      /// when none is set, so callers never get null.
      /// </summary>
      public IProject[] Projects => PrimaryProject != null ? new[] { PrimaryProject } : new IProject[0];
      /// <summary>
      /// Searches only that list, so any handle other than the primary project's gives null; for
      /// example, with new TestProject(1) set, handle 1 finds it and handle 2 gives null.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Projects.FirstOrDefault(p => p.Handle == nProjectHandle);
      /// <summary>
      /// Handlers are discarded on add, so setting the primary project notifies no one.
      /// </summary>
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>
   /// The handle is fixed at construction; Id and ActiveApplication are the only values a caller
   /// can change, and ActiveApplication starts as Guid.Empty.
   /// </summary>
   public class TestProject : IProject
   {
      public TestProject(int nHandle) { Handle = nHandle; }
      public int Handle { get; }
      /// <summary>
      /// Always reads null, and the setter discards its value.
      /// </summary>
      public string Path { get => null; set { } }
      public string Id { get; set; } = "Test";
      public Guid ActiveApplication { get; set; }
      public bool Library => false;
      /// <summary>
      /// A new empty array on every read; any selection assigned is discarded.
      /// </summary>
      public ISVNode[] SelectedSVNodes { get => new ISVNode[0]; set { } }
      public bool HasAttribute(Guid attribute) => false;
      public bool HasAttribute(ProjectAttributes attribute) => false;
      /// <summary>
      /// Throws, so any path that needs the project's profile stops here.
      /// </summary>
      public bool GetProfile(out Profile profile, out string stProfileName) => throw new NotSupportedException();
      public event ProjectChangedEventHandler SelectionChanged { add { } remove { } }
      public event ProjectPathChangedHandler PathChanged { add { } remove { } }
      public event ActiveApplicationChangedEventHandler ActiveApplicationChanged { add { } remove { } }
   }

   /// <summary>The host's online services (no device: nothing is online).</summary>
   [SystemInterface("PELTELOR.ElreVia.OnlineUI.IOnlineUIServices")]
   public class TestOnlineUIServices : IOnlineUIServices
   {
      public void BeginPreselectOnlineState(OnlineState onlineState) => throw new NotSupportedException();
      public void EndPreselectOnlineState() => throw new NotSupportedException();
      public bool SelectOnlineState(int nProjectHandle, Guid objectGuid, out OnlineState onlineState) => throw new NotSupportedException();
      public bool SelectOnlineStateFormatted(int nProjectHandle, Guid objectGuid, IInstanceFormatter formatter, out OnlineState onlineState) => throw new NotSupportedException();
      public event AfterLoginEventHandler AfterLogin { add { } remove { } }
      public event AfterLogoutEventHandler AfterLogout { add { } remove { } }
      /// <summary>
      /// Logging in throws, so no test can bring an application online through this double.
      /// </summary>
      public void Login(Guid appGuid) => throw new NotSupportedException();
      /// <summary>
      /// The only query on this double that answers instead of throwing: no object is ever reported
      /// as used online.
      /// </summary>
      public bool IsUsedOnline(IMetaObjectStub mos) => false;
      public void BeginAllowOnlineModification() => throw new NotSupportedException();
      public void EndAllowOnlineModification() => throw new NotSupportedException();
   }

   /// <summary>
   /// Registering this type lets the interface resolve, but every member throws, so a test that
   /// looks up objects through it fails at that call.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities3")]
   public class TestObjectManagerUtilities3 : IObjectManagerUtilities3
   {
      public IMetaObjectStub FindOwningObject(int nProjectHandle, Guid guidObjectChild, Type typeToFind) => throw new NotSupportedException();
      public List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind) => throw new NotSupportedException();
      public List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind, Guid guidObjectParent) => throw new NotSupportedException();
      public List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind) => throw new NotSupportedException();
      public List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind, Guid guidObjectParent) => throw new NotSupportedException();
      public int GetChildObjectCount(IObject parentObject, Type childType) => throw new NotSupportedException();
      public IMetaObject FindObject(int nProjectHandle, Type typeToFind, string stObjectName) => throw new NotSupportedException();
      public bool HasParent(IMetaObjectStub mosChild, IMetaObjectStub mosParent) => throw new NotSupportedException();
      public bool HasParent(IMetaObject moChild, IMetaObjectStub mosParent) => throw new NotSupportedException();
      public List<IMetaObjectStub> FindOwningObjects(int nProjectHandle, Guid guidObjectChild, Type typeToFind) => throw new NotSupportedException();
      public IMetaObjectStub FindObject(int nProjectHandle, Type typeToFind, string stQualifiedPath, ICollection<Type> typesInPath) => throw new NotSupportedException();
      public string GetFullApplicationName(IMetaObjectStub mosApp) => throw new NotSupportedException();
      public bool HaveSameParent(IMetaObjectStub mos1, IMetaObjectStub mos2, Type parentType) => throw new NotSupportedException();
      public bool HaveSameParent(IMetaObject mo1, IMetaObject mo2, Type parentType) => throw new NotSupportedException();
      public bool HaveSameParent(IMetaObject mo, IMetaObjectStub mos, Type parentType) => throw new NotSupportedException();
   }

   /// <summary>
   /// Both properties throw, so neither the compile nor the pre-compile utilities are available to
   /// any test.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities2")]
   public class TestLanguageModelUtilities : PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities2
   {
      public PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities PreCompileUtils => throw new NotSupportedException();
      public PELTELOR.ElreVia.LanguageModelUtilities.ICompileUtilities CompileUtils => throw new NotSupportedException();
   }

   /// <summary>The online manager's referencing variable references (nothing is online in these tests).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IInterfaceOnlineVarRef")]
   public class TestReferencingOnlineVarRef : IInterfaceOnlineVarRef, IPointerOnlineVarRef, ITemporaryWatchVarOnlineVarRef
   {
      /// <summary>
      /// One instance implements three variable reference interfaces but is registered under one
      /// name only; every value and call throws, while its two events accept and drop handlers.
      /// </summary>
      public IExpression Expression => throw new NotSupportedException();
      public DateTime Timestamp => throw new NotSupportedException();
      public VarRefState State => throw new NotSupportedException();
      public bool Forced => throw new NotSupportedException();
      public object Value => throw new NotSupportedException();
      public byte[] RawValue => throw new NotSupportedException();
      public object PreparedValue { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      public byte[] PreparedRawValue => throw new NotSupportedException();
      public void SuspendMonitoring() => throw new NotSupportedException();
      public void ResumeMonitoring() => throw new NotSupportedException();
      public string GetStateMessage() => throw new NotSupportedException();
      public void Release() => throw new NotSupportedException();
      public event OnlineVarRefEventHandler Changed { add { } remove { } }
      /// <summary>
      /// Both Initialize overloads throw, so setting up a live reference through this double fails
      /// at initialization.
      /// </summary>
      public void Initialize(IInterfaceMonitoringHelper helper, IVarRef varRef, Guid guidApplication) => throw new NotSupportedException();
      public void Initialize(Guid guidApplication, IDynamicInterfaceInstanceWatchVarDescription description) => throw new NotSupportedException();
      public event OnlineVarRefEventHandler ReferencedInstanceAvailable { add { } remove { } }
      public bool DetermineInstanceSignatureIfPossible(bool bOnline, ref bool bExternal, ref ulong ulInstanceAddress, ref ISignature signInstance) => throw new NotSupportedException();
      public string StaticInstancePath => throw new NotSupportedException();
      public EInterfaceOnlineVarRefState InterfaceOnlineVarRefState => throw new NotSupportedException();
   }

   /// <summary>
   /// Also implements the watch variable description interface; all three of its members throw.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IInterfaceMonitoringHelper")]
   public class TestInterfaceMonitoringHelper : IInterfaceMonitoringHelper, IDynamicInterfaceInstanceWatchVarDescription
   {
      public void ReadAllDataAreaAddresses(Guid guidApplication) => throw new NotSupportedException();
      public void Initialize(Guid guidApplication, string stApplicationName, ulong ulAddress, bool bExternal, ISignature signInstance, string stExpression) => throw new NotSupportedException();
      public string FullyQualifiedWatchExpression => throw new NotSupportedException();
   }
}
