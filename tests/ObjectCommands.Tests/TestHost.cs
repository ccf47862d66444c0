/*
 * Answers the host-service lookups that object commands make, with one class per service, each
 * marked with an interface name or a type GUID. Most members throw NotSupportedException, so a
 * command that reaches one fails at once instead of going on with a made-up value. The members
 * that do answer give fixed results: no frame, each text returned as its own name, icons and
 * bitmaps read from manifest resources, and empty culture and selection lists. Two static fields
 * are state a test sets before it runs a command: TestProjectManager.Primary chooses the project
 * the manager reports, and TestMessageService.Answer is the reply to every simple prompt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace ObjectCommands.Tests
{
   // The host doubles the object commands' dependency bag takes: no frame (the commands run as from a script),
   // texts by their names.
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine3, IResourceManager
   {
      /// <summary>
      /// A null frame is what a command sees when it runs from a script, so any code that
      /// dereferences Frame without a check throws NullReferenceException.
      /// </summary>
      public IFrame Frame => null;
      /// <summary>
      /// This engine property throws rather than handing out TestMessageService, which is declared
      /// below under its own interface name.
      /// </summary>
      public IMessageService MessageService => throw new NotSupportedException();
      /// <summary>
      /// The engine is its own resource manager, so the GetString, GetIcon and GetBitmap members
      /// below answer calls made through ResourceManager.
      /// </summary>
      public IResourceManager ResourceManager => this;
      /// <summary>
      /// The add and remove accessors are empty, so handlers are dropped, the event is never
      /// raised, and a subscription keeps nothing alive.
      /// </summary>
      public event EngineStateHandler UIReady { add { } remove { } }
      public IOEMCustomization OEMCustomization => throw new NotSupportedException();
      public event ExitingEventHandler Exiting { add { } remove { } }
      /// <summary>
      /// A command that marshals work to the primary thread fails here with NotSupportedException.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool async) => throw new NotSupportedException();
      /// <summary>
      /// Reads the named manifest resource from the assembly of the given type. If there is no such
      /// resource, GetManifestResourceStream returns null and the Icon constructor throws.
      /// </summary>
      public Icon GetIcon(Type type, string stResourceName) => new Icon(type.Assembly.GetManifestResourceStream(stResourceName));
      /// <summary>
      /// The stream is not disposed, and GDI+ needs the source stream of a Bitmap to stay open for
      /// as long as the Bitmap is used.
      /// </summary>
      public Bitmap GetBitmap(Type type, string stResourceName) => new Bitmap(type.Assembly.GetManifestResourceStream(stResourceName));
      public System.Windows.Forms.Cursor GetCursor(Type type, string stResourceName) => throw new NotSupportedException();
      public object GetObject(Type type, string stName) => throw new NotSupportedException();
      public object GetObject(Type type, string stName, CultureInfo culture) => throw new NotSupportedException();
      /// <summary>
      /// Returns the resource name unchanged, so GetString(t, "Name") gives "Name" and a test can
      /// compare a command's texts with resource names.
      /// </summary>
      public string GetString(Type type, string stName) => stName;
      /// <summary>
      /// The culture is ignored, so the result is the same as for the overload without a culture.
      /// </summary>
      public string GetString(Type type, string stName, CultureInfo culture) => stName;
   }

   /// <summary>
   /// Knows at most one project, the one held in Primary.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// Static, so every instance and every test in the process share it. A test sets it before a
      /// command asks for the primary project, and the value stays in place for later tests until
      /// something replaces it.
      /// </summary>
      public static TestProject Primary;
      public IProject PrimaryProject => Primary;
      /// <summary>
      /// Builds a new array on each read: empty when Primary is null, otherwise holding just
      /// Primary.
      /// </summary>
      public IProject[] Projects => Primary == null ? new IProject[0] : new IProject[] { Primary };
      /// <summary>
      /// Matches on the handle alone. With a Primary of handle 3, GetProjectByHandle(3) gives
      /// Primary and GetProjectByHandle(4) gives null; with no Primary, every handle gives null.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Primary != null && Primary.Handle == nProjectHandle ? Primary : null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>
   /// A project known by its handle. The tests fill in the path, id, active application and
   /// selection as plain properties, and nothing else here reacts to them.
   /// </summary>
   public class TestProject : IProject
   {
      /// <summary>
      /// The handle is fixed at construction, because Handle has only a getter.
      /// </summary>
      public TestProject(int nHandle) { Handle = nHandle; }
      public int Handle { get; }
      public string Path { get; set; }
      public string Id { get; set; }
      public Guid ActiveApplication { get; set; }
      public bool Library => false;
      /// <summary>
      /// Starts as an empty array rather than null, so code that loops over the selection sees no
      /// nodes.
      /// </summary>
      public ISVNode[] SelectedSVNodes { get; set; } = new ISVNode[0];
      /// <summary>
      /// Reports no attribute for any GUID or enum value.
      /// </summary>
      public bool HasAttribute(Guid attribute) => false;
      public bool HasAttribute(ProjectAttributes attribute) => false;
      /// <summary>
      /// Asking for the project's profile fails with NotSupportedException.
      /// </summary>
      public bool GetProfile(out Profile profile, out string stProfileName) => throw new NotSupportedException();
      /// <summary>
      /// These project events drop their handlers and never fire.
      /// </summary>
      public event ProjectChangedEventHandler SelectionChanged { add { } remove { } }
      public event ActiveApplicationChangedEventHandler ActiveApplicationChanged { add { } remove { } }
      public event ProjectPathChangedHandler PathChanged { add { } remove { } }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>The user's answer to the next prompt.</summary>
      public static PromptResult Answer;

      /// <summary>
      /// Turns a reported error into an InvalidOperationException that carries the message text, so
      /// a test can assert on the error a command reports. The key and the arguments are discarded.
      /// </summary>
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => throw new InvalidOperationException(stMessage);
      /// <summary>
      /// Warnings and information throw NotSupportedException, which is a different type from the
      /// exception Error throws, so a test can tell which kind of message a command raised.
      /// </summary>
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      /// <summary>
      /// Returns Answer whatever the message, choice or default. Answer is static and never reset
      /// here, so it applies to every prompt until a test changes it, and it is
      /// default(PromptResult) if no test ever assigns it.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => Answer;
      /// <summary>
      /// The prompt with a selection list, and the prompt that stores its result, throw instead of
      /// using Answer.
      /// </summary>
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      /// <summary>
      /// Stored results are not supported, so resetting one throws.
      /// </summary>
      public void ResetStoredResult(string stStoredResultKey) => throw new NotSupportedException();
   }

   /// <summary>
   /// Serves only metadata: a fixed name, no icons, and a Create that throws.
   /// </summary>
   [TypeGuid("{3B7E1C52-6A0D-4E9F-8C21-5D4A9B7E2F13}")]
   public class TestViewFactory : IViewFactory
   {
      public string Name => "Navigator";
      /// <summary>
      /// Reuses Name, so Description is "Navigator" too.
      /// </summary>
      public string Description => Name;
      public Icon SmallIcon => null;
      public Icon LargeIcon => null;
      public IView Create() => throw new NotSupportedException();
   }

   /// <summary>
   /// Every member of this repository throws NotSupportedException, so any command path that
   /// queries, imports or removes devices fails at the first call.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceRepository")]
   public class TestDeviceRepository : IDeviceRepository
   {
      public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) => throw new NotSupportedException();
      public IModuleIdentification CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId) => throw new NotSupportedException();
      public IRepositorySourceCollection Sources => throw new NotSupportedException();
      public IDeviceIdentification ImportDevice(string stFile, IRepositorySource src) => throw new NotSupportedException();
      public IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath) => throw new NotSupportedException();
      public IVendorDescription ImportVendorDescription(string stFile, IRepositorySource src) => throw new NotSupportedException();
      public IVendorDescription ImportVendorDescription(Stream stream, IRepositorySource src, string stSourcePath) => throw new NotSupportedException();
      public void RemoveDevice(IDeviceIdentification device, IRepositorySource src) => throw new NotSupportedException();
      public void RemoveVendorDescription(int nVendorId, IRepositorySource src) => throw new NotSupportedException();
      public void AddReference(IDeviceIdentification device, Guid guidObject) => throw new NotSupportedException();
      public void RemoveReference(IDeviceIdentification device, Guid guidObject) => throw new NotSupportedException();
      public IDeviceDescription GetDevice(IDeviceIdentification device) => throw new NotSupportedException();
      public IDeviceDescription GetDevice(IDeviceIdentification device, out IRepositorySource source) => throw new NotSupportedException();
      public IVendorDescription GetVendorDescription(int nVendorId) => throw new NotSupportedException();
      public IVendorDescription GetVendorDescription(int nVendorId, out IRepositorySource source) => throw new NotSupportedException();
      public IDeviceCollection GetAllDevices() => throw new NotSupportedException();
      public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId) => throw new NotSupportedException();
      public IDeviceCollection GetAllDevices(IRepositorySource source) => throw new NotSupportedException();
      public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId, IRepositorySource source) => throw new NotSupportedException();
      public IVendorDescription[] GetAllVendorDescriptions() => throw new NotSupportedException();
      public IVendorDescription[] GetAllVendorDescriptions(IRepositorySource source) => throw new NotSupportedException();
      public XmlReader GetXmlDeviceDescription(IDeviceIdentification device) => throw new NotSupportedException();
      public XmlNode GetXmlDeviceNode(IDeviceIdentification device) => throw new NotSupportedException();
      public XmlNode GetXmlGlobalNode(IDeviceIdentification device, string stNodeName) => throw new NotSupportedException();
      public IDeviceCategory GetDeviceCategory(Guid typeGuid) => throw new NotSupportedException();
      public IDeviceCategory GetDeviceCategory(int nDeviceCategory) => throw new NotSupportedException();
      public IDeviceFamily GetDeviceFamily(string stFamily) => throw new NotSupportedException();
   }

   /// <summary>
   /// Of the help service, only HasContextSensitiveHelp, GetAvailableCultures and ActiveCulture
   /// answer; every Show method throws.
   /// </summary>
   [TypeGuid("{4C8F2D63-7B1E-4F0A-9D32-6E5B0C8F3A24}")]
   public class TestOnlineHelpService : IOnlineHelpService
   {
      public void ShowIndex() => throw new NotSupportedException();
      public void ShowContents() => throw new NotSupportedException();
      public void ShowSearch() => throw new NotSupportedException();
      public void ShowIndexResult(string stKeyword) => throw new NotSupportedException();
      public void ShowHomepage() => throw new NotSupportedException();
      public void ShowTopic(string stUrl) => throw new NotSupportedException();
      /// <summary>
      /// Answers false for every object and for either value of bConsiderDefault.
      /// </summary>
      public bool HasContextSensitiveHelp(object obj, bool bConsiderDefault) => false;
      public void ShowContextSensitiveHelp(object obj) => throw new NotSupportedException();
      /// <summary>
      /// Returns an empty array rather than null.
      /// </summary>
      public CultureInfo[] GetAvailableCultures() => new CultureInfo[0];
      public CultureInfo ActiveCulture { get; set; }
   }

   /// <summary>
   /// Leaves controls as they are.
   /// </summary>
   [TypeGuid("{5D903E74-8C2F-4A1B-AE43-7F6C1D904B35}")]
   public class TestDpiAdapter : IDpiAdapter
   {
      public void AdaptControl(System.Windows.Forms.Control control) { }
      /// <summary>
      /// The size passed by reference comes back unchanged.
      /// </summary>
      public void AdaptControl(System.Windows.Forms.Control control, ref Size size) { }
   }

   /// <summary>
   /// Every member throws NotSupportedException, so a command that searches objects through these
   /// utilities fails at the first lookup.
   /// </summary>
   [TypeGuid("{80C361A7-BF52-4D4E-9176-A29F40C37E68}")]
   public class TestObjectManagerUtilities : IObjectManagerUtilities2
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
   }
}
