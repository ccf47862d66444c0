// Host doubles for the services that the machine-module tool's DependencyBag asks for and that neither the stand-in
// nor a built part serves: the engine as IEngine5 with its projects, the message storage, the online manager and
// the script engine; and the host's plug-ins that no part holds (the CFC object's items, the binary archive readers
// and writers, the alarm configuration factories (019, not built), the visual object's search algorithms and hotkeys, a
// generated property), which these jobs
// do not create: they are named by their type guids only.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptEngine;

namespace AlleTro.Tests
{
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine5")]
   public class TestEngine5 : IEngine5
   {
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => new PropertyObject.Tests.TestResourceManager();
      public IOEMCustomization OEMCustomization => null;
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
   }

   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      public static TestProject Primary;
      public IProject PrimaryProject => Primary;
      public IProject[] Projects => Primary == null ? new IProject[0] : new IProject[] { Primary };
      public IProject GetProjectByHandle(int nProjectHandle) => Primary != null && Primary.Handle == nProjectHandle ? Primary : null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>A project open in the host: its path, active application and the nodes selected in the navigator.</summary>
   public class TestProject : IProject
   {
      public TestProject(int nHandle) { Handle = nHandle; }
      public int Handle { get; }
      public string Path { get; set; }
      public string Id { get; set; }
      public Guid ActiveApplication { get; set; }
      public bool Library => false;
      public ISVNode[] SelectedSVNodes { get; set; } = new ISVNode[0];
      public bool HasAttribute(Guid attribute) => false;
      public bool HasAttribute(ProjectAttributes attribute) => false;
      public bool GetProfile(out Profile profile, out string stProfileName) => throw new NotSupportedException();
      public event ProjectChangedEventHandler SelectionChanged { add { } remove { } }
      public event ActiveApplicationChangedEventHandler ActiveApplicationChanged { add { } remove { } }
      public event ProjectPathChangedHandler PathChanged { add { } remove { } }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.Messages.IMessageStorage2")]
   public class TestMessageStorage : IMessageStorage2
   {
      public static readonly List<IMessage> Messages = new List<IMessage>();
      public IMessageCategory[] Categories => new IMessageCategory[0];
      public void AddMessage(IMessageCategory category, IMessage message) => Messages.Add(message);
      public void ClearMessages(IMessageCategory category) { }
      public event MessageCategoryEventHandler CategoryAdded { add { } remove { } }
      public event EventHandler<MessageCategoryEventArgs> CategoryRemoved { add { } remove { } }
      public event MessageEventHandler MessageAdded { add { } remove { } }
      public event MessageCategoryEventHandler MessagesCleared { add { } remove { } }
      public event EventHandler<MessagesRemovedEventArgs> MessagesRemoved { add { } remove { } }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager6")]
   public class TestOnlineManager : IOnlineManager6
   {
      public IOnlineApplication GetApplication(Guid guidApplication) => null;
      public event AfterApplicationDownloadEventHandler AfterApplicationDownload { add { } remove { } }
      public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout { add { } remove { } }
      public event AfterApplicationLoginEventHandler AfterApplicationLogin { add { } remove { } }
      public event AfterApplicationLogoutEventHandler AfterApplicationLogout { add { } remove { } }
      public event AfterDeviceLoginEventHandler AfterDeviceLogin { add { } remove { } }
      public event AfterDeviceLogoutEventHandler AfterDeviceLogout { add { } remove { } }
      public event ApplicationStateChangedEventHandler ApplicationStateChanged { add { } remove { } }
      public IOnlineDevice GetOnlineDevice(Guid objectGuid) => null;
   }

   [SystemInterface("PELTELOR.ElreVia.ScriptEngine.IScriptEngine")]
   public class TestScriptEngine : IScriptEngine
   {
      public void Execute(string stScript) => throw new NotSupportedException();
      public bool TracingEnabledByDefault { get; set; }
      public IScriptExecutor CreateScriptExecutor() => throw new NotSupportedException();
      public object PrepareType(Type classOrEnum) => classOrEnum;
      public IExtendedObject<T> CreateExtendedObject<T>(T baseObject) where T : IBaseObject<T> => throw new NotSupportedException();
      public IDictionary<object, object> CreatePythonDictionary() => new Dictionary<object, object>();
      public IList<object> CreatePythonList() => new List<object>();
      public IList<object> CreatePythonTuple(params object[] contents) => contents;
      public IList<object> CreatePythonTuple(IEnumerable<object> contents) => contents.ToArray();
   }
}

namespace AlleTro.Tests
{
   // The host's plug-ins that the DependencyBag names by type guid and that no part holds; these jobs create none.
   [TypeGuid("{fc219efa-ad09-425e-9f61-dd7d291245d0}")] public class HostBinaryArchiveReader { }
   [TypeGuid("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")] public class HostBinaryArchiveWriter { }
   [TypeGuid("{0ac4fa61-b0f0-45ad-ac61-149faa314427}")] public class HostNewBinaryArchiveWriter { }
   [TypeGuid("{786c81e3-e4af-43b8-a8e3-c458229c1e85}")] public class HostNewBinaryArchiveReader { }
   [TypeGuid("{1570565e-4cd5-490e-9211-f9985790d5db}")] public class HostCFCInOutPin { }
   [TypeGuid("{c994f6e0-311a-4a1c-bc38-75fe34892406}")] public class HostCFCInputPin { }
   [TypeGuid("{65582d84-cf18-4ca0-be59-bf5a3d00b8f8}")] public class HostCFCOutputPin { }
   [TypeGuid("{5ae2e111-ecff-4a21-b647-2d4da63f8db7}")] public class HostCFCConnection { }
   [TypeGuid("{3487d131-7fd4-48ac-9e99-9e275c3b8ff8}")] public class HostCFCCommentElement { }
   [TypeGuid("{d51129f5-df27-4886-99d1-c564d2e2c1f6}")] public class HostCFCInputElement { }
   [TypeGuid("{f5becf35-b1f3-4274-b411-81d4b63a1516}")] public class HostCFCBoxElement { }
   [TypeGuid("{72f2b13f-5349-4a8a-bbe6-2bccf3f42179}")] public class HostCFCText { }
   [TypeGuid("{a27d413d-c3a5-4a98-8cd6-cad2d059da44}")] public class HostVisualizationAlgorithms { }
   [TypeGuid("{4d21ce94-afa2-4089-9eeb-9ce07e70b889}")] public class HostUnifyingHotkeysProvider { }
   [TypeGuid("{060f8799-f661-4043-8d59-fe05cd42ab6a}")] public class HostAlarmGroupObjectFactory { }
   [TypeGuid("{9648a4d4-b4ea-4911-bf8b-cb330ffee21b}")] public class HostAlarmConfigurationObjectFactory { }
   [TypeGuid("{464ca9fa-12ab-4a3d-8a6d-e610f055506b}")] public class HostAutoGenProperty { }
}

namespace AlleTro.Tests
{
   /// <summary>
   /// The application that the project made for these tests holds its machine modules in: the tool only looks it up
   /// by its type (the real application object asks for the whole online and device host).
   /// </summary>
   [TypeGuid("{6B0E3F2A-5C19-4D87-9E41-2A7C8D3B5F60}")]
   public class TestApplication : FolderObject, PELTELOR.ElreVia.ApplicationObject.IApplicationObject
   {
      public Guid DeviceGuid => Guid.Empty;
      public Guid ParentApplicationGuid => Guid.Empty;
      public Guid ApplicationGuid => MetaObject == null ? Guid.Empty : MetaObject.ObjectGuid;
   }
}
