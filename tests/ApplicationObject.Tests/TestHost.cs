// Test helper: the host services that the application object's dependency bag requires (the IDE host is not
// rebuilt). Only the scanner does work; the other members are not reached by the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TaskConfig;

namespace ApplicationObject.Tests
{
   /// <summary>
   /// The attribute carries the full name of the interface the class implements, as a string. Each
   /// of the five public events has empty add and remove accessors, so a handler the application
   /// object attaches is dropped and never called, and detaching is equally a no-op. Both lookup
   /// members throw NotSupportedException to whoever asks for an online application or device.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager6")]
   public class TestOnlineManager : IOnlineManager6
   {
      /// <summary>
      /// Being public rather than explicit, these events can also be reached on a TestOnlineManager
      /// variable, not only through the interface; none of them keeps its handler.
      /// </summary>
      public event AfterApplicationLoginEventHandler AfterApplicationLogin { add { } remove { } } public event AfterApplicationLogoutEventHandler AfterApplicationLogout { add { } remove { } } public event AfterDeviceLoginEventHandler AfterDeviceLogin { add { } remove { } } public event AfterDeviceLogoutEventHandler AfterDeviceLogout { add { } remove { } } public event ApplicationStateChangedEventHandler ApplicationStateChanged { add { } remove { } }
      IOnlineApplication IOnlineManager6.GetApplication(Guid guidApplication) => throw new NotSupportedException();
      /// <summary>
      /// GetOnlineDevice is implemented for IOnlineManager, which IOnlineManager6 therefore
      /// extends; a call through either interface type lands on this one throwing body.
      /// </summary>
      IOnlineDevice IOnlineManager.GetOnlineDevice(Guid objectGuid) => throw new NotSupportedException();
      /// <summary>
      /// These two events belong to IOnlineManager6 alone and, like the public ones, discard every
      /// handler.
      /// </summary>
      event AfterApplicationDownloadEventHandler IOnlineManager6.AfterApplicationDownload { add { } remove { } }
      event BeforeApplicationLogoutEventHandler IOnlineManager6.BeforeApplicationLogout { add { } remove { } }
   }

   /// <summary>
   /// Every query on this device manager throws NotSupportedException. Its four update and plug
   /// events accept and drop handlers, so no device change is ever announced to a subscriber.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
   public class TestDeviceManager : IDeviceManager
   {
      /// <summary>
      /// The match predicate is never invoked, because the method throws before it could read it.
      /// </summary>
      IDeviceManagerBuffer IDeviceManager.CreateDeviceBuffer(Predicate<IDeviceManagerInfo> match) => throw new NotSupportedException();
      IEnumerable<IDeviceManagerInfo> IDeviceManager.GetChildDevices(IConnector parentCon) => throw new NotSupportedException();
      IDeviceManagerInfo IDeviceManager.GetParent(IConnector iConnector) => throw new NotSupportedException();
      IDeviceManagerInfo IDeviceManager.CreateInfo(IObject iObject) => throw new NotSupportedException();
      IDeviceManagerInfo IDeviceManager.CreateInfo(int projectHandle, Guid guid) => throw new NotSupportedException();
      event DeviceCancelEventHandler IDeviceManager.DeviceUpdating { add { } remove { } }
      event DeviceEventHandler IDeviceManager.DeviceUpdated { add { } remove { } }
      event DeviceCancelEventHandler IDeviceManager.DevicePlugging { add { } remove { } }
      event DeviceEventHandler IDeviceManager.DevicePlugged { add { } remove { } }
   }

   /// <summary>
   /// Its members are implemented as IGVLObject and IObject members, so IPersistentGVLObject
   /// inherits both. The body matches TestGVLObject but is registered under the persistent
   /// interface name, so the two variants are separate types with separate registrations.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.GVLObject.IPersistentGVLObject")]
   public class TestPersistentGVLObject : IPersistentGVLObject
   {
      IEmbeddedObject[] IGVLObject.EmbeddedObjects { get => throw new NotSupportedException(); }
      PELTELOR.ElreVia.VarDeclObject.IVarDeclObject IGVLObject.Interface { get => throw new NotSupportedException(); }
      void IObject.HandleRenamed() => throw new NotSupportedException();
      Guid IObject.Namespace => throw new NotSupportedException();
      string IObject.GetContentString(ref long nPosition, ref int nLength, bool bWord) => throw new NotSupportedException();
      /// <summary>
      /// Both the getter and the setter throw, so even assigning a meta object fails.
      /// </summary>
      IMetaObject IObject.MetaObject { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      IUniqueIdGenerator IObject.UniqueIdGenerator { get => throw new NotSupportedException(); }
   }

   /// <summary>
   /// The plain global variable list: any member read or call throws NotSupportedException,
   /// including the Namespace and UniqueIdGenerator lookups that every IObject offers.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.GVLObject.IGVLObject")]
   public class TestGVLObject : IGVLObject
   {
      void IObject.HandleRenamed() => throw new NotSupportedException();
      Guid IObject.Namespace => throw new NotSupportedException();
      PELTELOR.ElreVia.VarDeclObject.IVarDeclObject IGVLObject.Interface { get => throw new NotSupportedException(); }
      IEmbeddedObject[] IGVLObject.EmbeddedObjects { get => throw new NotSupportedException(); }
      string IObject.GetContentString(ref long nPosition, ref int nLength, bool bWord) => throw new NotSupportedException();
      IMetaObject IObject.MetaObject { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      IUniqueIdGenerator IObject.UniqueIdGenerator { get => throw new NotSupportedException(); }
   }

   /// <summary>
   /// Settings is declared by ITargetSettingsManager, which ITargetSettingsManager2 extends.
   /// Reading it throws, so no target settings list is ever handed out.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager2")]
   public class TestTargetSettingsManager : ITargetSettingsManager2
   {
      ITargetSettingsList ITargetSettingsManager.Settings { get => throw new NotSupportedException(); }
   }

   [SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryPlaceholderResolution")]
   public class TestPlaceholderResolution : ILibraryPlaceholderResolution
   {
      /// <summary>
      /// The out namespace is set to null before the throw, but because the exception leaves the
      /// method, the caller never receives that value.
      /// </summary>
      string ILibraryPlaceholderResolution.ResolvePlaceholder(ITargetSettings targetSettings, string stPlaceholderName, string stDefaultResolution, out string stDefaultNamespace) { stDefaultNamespace = default; throw new NotSupportedException(); }
   }

   /// <summary>
   /// A library list that can be neither read nor changed: Count, the indexer, Find, Contains,
   /// IndexOf and every add or remove throw, so even asking whether it is empty fails instead of
   /// giving zero. Its four item events drop their handlers, so no library change is reported.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.ILibManObject")]
   public class TestLibManObject : ILibManObject
   {
      void IObject.HandleRenamed() => throw new NotSupportedException();
      Guid IObject.Namespace => throw new NotSupportedException();
      ILibManItem ILibManObject.CreateUnmanagedLibManItem(string stPath) => throw new NotSupportedException();
      ILibManItem ILibManObject.CreateManagedLibManItem(IManagedLibrary managedLibrary) => throw new NotSupportedException();
      ILibManItem ILibManObject.CreateConvertedLibManItem(string stPath, Guid projectConverterFactoryGuid) => throw new NotSupportedException();
      ILibManItem ILibManObject.Find(long nItemId) => throw new NotSupportedException();
      bool ILibManObject.Contains(ILibManItem item) => throw new NotSupportedException();
      bool ILibManObject.Contains(long nItemId) => throw new NotSupportedException();
      int ILibManObject.IndexOf(ILibManItem item) => throw new NotSupportedException();
      int ILibManObject.IndexOf(long nItemId) => throw new NotSupportedException();
      int ILibManObject.Add(ILibManItem item) => throw new NotSupportedException();
      void ILibManObject.Insert(int nIndex, ILibManItem item) => throw new NotSupportedException();
      void ILibManObject.Remove(ILibManItem item) => throw new NotSupportedException();
      void ILibManObject.Remove(long nItemId) => throw new NotSupportedException();
      void ILibManObject.RemoveAt(int nIndex) => throw new NotSupportedException();
      void ILibManObject.Clear() => throw new NotSupportedException();
      ILibManItem[] ILibManObject.GetAllLibraries(bool bRecurse) => throw new NotSupportedException();
      int ILibManObject.Count { get => throw new NotSupportedException(); }
      ILibManItem ILibManObject.this[int nIndex] { get => throw new NotSupportedException(); }
      event LibManItemEventHandler ILibManObject.ItemAdded { add { } remove { } }
      event LibManItemEventHandler ILibManObject.ItemRemoved { add { } remove { } }
      event LibManItemEventHandler ILibManObject.ItemChanged { add { } remove { } }
      event LibManItemEventHandler ILibManObject.ItemContentChanged { add { } remove { } }
      /// <summary>
      /// A foreach over the object calls this non-generic enumerator, so enumeration throws at its
      /// first step instead of yielding no items.
      /// </summary>
      IEnumerator IEnumerable.GetEnumerator() => throw new NotSupportedException();
      string IObject.GetContentString(ref long nPosition, ref int nLength, bool bWord) => throw new NotSupportedException();
      IMetaObject IObject.MetaObject { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      IUniqueIdGenerator IObject.UniqueIdGenerator { get => throw new NotSupportedException(); }
      /// <summary>
      /// GetLanguageModel comes from ILanguageModelProvider, so the object can also be handed to
      /// code that wants a language model provider, and that call throws too.
      /// </summary>
      string ILanguageModelProvider.GetLanguageModel() => throw new NotSupportedException();
   }

   /// <summary>
   /// Repositories and the libraries in them are all out of reach: RepositoryCount throws as well,
   /// so a caller cannot even learn that there are none.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.IManagedLibraryManager")]
   public class TestManagedLibraryManager : IManagedLibraryManager
   {
      IManagedLibraryRepository IManagedLibraryManager.GetRepository(int nIndex) => throw new NotSupportedException();
      IManagedLibraryRepository[] IManagedLibraryManager.GetAllRepositories() => throw new NotSupportedException();
      int IManagedLibraryManager.FindRepository(IManagedLibraryRepository repos) => throw new NotSupportedException();
      IManagedLibraryRepository IManagedLibraryManager.InsertRepository(int nIndex, string stRootFolder, string stName) => throw new NotSupportedException();
      void IManagedLibraryManager.InsertRepository(int nIndex, IManagedLibraryRepository repos) => throw new NotSupportedException();
      void IManagedLibraryManager.RemoveRepository(IManagedLibraryRepository repos, bool bDestroy) => throw new NotSupportedException();
      void IManagedLibraryManager.MoveRepository(IManagedLibraryRepository repos, int nNewIndex) => throw new NotSupportedException();
      int IManagedLibraryManager.GetLibraryCount(IManagedLibraryRepository repos) => throw new NotSupportedException();
      IManagedLibrary IManagedLibraryManager.GetLibrary(IManagedLibraryRepository repos, string stDisplayName) => throw new NotSupportedException();
      IManagedLibrary[] IManagedLibraryManager.GetAllLibraries(IManagedLibraryRepository repos) => throw new NotSupportedException();
      IManagedLibrary IManagedLibraryManager.InstallLibrary(IManagedLibraryRepository repos, string stPath, bool bOverwrite) => throw new NotSupportedException();
      void IManagedLibraryManager.UninstallLibrary(IManagedLibraryRepository repos, IManagedLibrary managedLibrary) => throw new NotSupportedException();
      /// <summary>
      /// The out repository is set to null ahead of the throw; the exception means the caller never
      /// reads it.
      /// </summary>
      IManagedLibrary IManagedLibraryManager.FindLibrary(string stDisplayName, out IManagedLibraryRepository repos) { repos = default; throw new NotSupportedException(); }
      IManagedLibrary[] IManagedLibraryManager.GetAllLibraries(bool bExcludeShadowedLibs) => throw new NotSupportedException();
      string IManagedLibraryManager.GetFilePath(IManagedLibrary managedLibrary) => throw new NotSupportedException();
      /// <summary>
      /// Both consistency checks throw instead of returning a result and messages, whether given a
      /// repository or a root folder.
      /// </summary>
      bool IManagedLibraryManager.CheckConsistency(IManagedLibraryRepository repos, out string[] messages) { messages = default; throw new NotSupportedException(); }
      bool IManagedLibraryManager.CheckConsistency(string stRootFolder, out string[] messages) { messages = default; throw new NotSupportedException(); }
      int IManagedLibraryManager.RepositoryCount { get => throw new NotSupportedException(); }
   }

   /// <summary>
   /// ILibraryLoader12 builds on ILibraryLoader through ILibraryLoader11, and each version's
   /// members are implemented explicitly, so a cast to any of these interfaces reaches the same
   /// object. Every method throws NotSupportedException, and the three library-set events accept
   /// and drop handlers.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader12")]
   public class TestLibraryLoader : ILibraryLoader12
   {
      string ILibraryLoader12.ResolvePlaceholderLibrary(int projectHandle, Guid appObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, Guid resolverGuid, out string resolutionInfo, out bool hasBeenRedirected) { resolutionInfo = default; hasBeenRedirected = default; throw new NotSupportedException(); }
      Guid ILibraryLoader12.DefaultPlaceholderResolverTypeGuid { get => throw new NotSupportedException(); }
      /// <summary>
      /// LoadSystemLibrary exists in ILibraryLoader4 with bLinkAll and in ILibraryLoader without
      /// it. Each is a separate explicit slot, so a call through either version lands on its own
      /// throwing body.
      /// </summary>
      void ILibraryLoader4.LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bLinkAll) => throw new NotSupportedException();
      event LoadLibrariesEventHandler ILibraryLoader5.BeforeLoadingAllLibraries { add { } remove { } }
      event LoadLibrariesEventHandler ILibraryLoader5.AfterLoadingAllLibraries { add { } remove { } }
      string ILibraryLoader6.LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary) => throw new NotSupportedException();
      string ILibraryLoader6.LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => throw new NotSupportedException();
      void ILibraryLoader6.UnloadSystemPlaceholderLibrary(string stPlaceholderName, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => throw new NotSupportedException();
      void ILibraryLoader7.ResolveAllLibraries(int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      string[] ILibraryLoader8.GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany, bool bRecursive, bool bDoResolution) => throw new NotSupportedException();
      string ILibraryLoader8.LoadTemporaryLibrary(IManagedLibrary library, string stPath, out IFileReference fr) { fr = default; throw new NotSupportedException(); }
      void ILibraryLoader8.UnloadTemporaryLibrary(string stTemporaryLibraryId) => throw new NotSupportedException();
      /// <summary>
      /// ILibraryLoader9 repeats LoadSystemPlaceholderLibrary with bLinkAll as its last parameter
      /// where ILibraryLoader6 has none; the two are distinct slots and both throw.
      /// </summary>
      string ILibraryLoader9.LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bLinkAll) => throw new NotSupportedException();
      event EventHandler<LibrarySetChangedEventArgs> ILibraryLoader10.LibrarySetChanged { add { } remove { } }
      Stream ILibraryLoader11.GetLanguageModelStreamOfCompiledLibrary(int projectHandle) => throw new NotSupportedException();
      ILibraryResolutionContext ILibraryLoader11.CreateResolutionContext() => throw new NotSupportedException();
      void ILibraryLoader.LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary) => throw new NotSupportedException();
      void ILibraryLoader.LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      void ILibraryLoader.UnloadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      int ILibraryLoader2.GetProjectHandle(string stPath) => throw new NotSupportedException();
      /// <summary>
      /// The three out values are set to null before the throw, so no display name is ever parsed
      /// into title, version and company.
      /// </summary>
      bool ILibraryLoader3.ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany) { stTitle = default; stVersion = default; stCompany = default; throw new NotSupportedException(); }
      string[] ILibraryLoader3.GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany) => throw new NotSupportedException();
      bool ILibraryLoader3.ReplaceLibrary(int nProjectHandle, Guid applicationObjectGuid, string stDisplayNameExisting, string stDisplayNameNew, bool bPromptUser) => throw new NotSupportedException();
   }

   /// <summary>
   /// The task configuration has no tasks or system events to offer: Tasks, SystemEvents, Checker
   /// and CreateSystemEvent all throw, as does its language model, which comes from
   /// ILanguageModelProvider.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.TaskConfig.ITaskConfigObject")]
   public class TestTaskConfigObject : ITaskConfigObject
   {
      void IObject.HandleRenamed() => throw new NotSupportedException();
      Guid IObject.Namespace => throw new NotSupportedException();
      ISystemEvent ITaskConfigObject.CreateSystemEvent() => throw new NotSupportedException();
      TargetTaskInfo ITaskConfigObject.GetTargetTaskInfo() => throw new NotSupportedException();
      ISystemEventList ITaskConfigObject.SystemEvents { get => throw new NotSupportedException(); }
      ITaskChecker ITaskConfigObject.Checker { get => throw new NotSupportedException(); }
      ITaskObject[] ITaskConfigObject.Tasks { get => throw new NotSupportedException(); }
      string IObject.GetContentString(ref long nPosition, ref int nLength, bool bWord) => throw new NotSupportedException();
      IMetaObject IObject.MetaObject { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      IUniqueIdGenerator IObject.UniqueIdGenerator { get => throw new NotSupportedException(); }
      string ILanguageModelProvider.GetLanguageModel() => throw new NotSupportedException();
   }

   /// <summary>
   /// The engine's members are spread over IEngine and IEngine3. InvokeInPrimaryThread throws, so
   /// no delegate is ever run on a primary thread, and the Frame, MessageService and
   /// ResourceManager getters throw too. The Exiting and UIReady events drop their handlers.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine3")]
   public class TestEngine : IEngine3
   {
      object IEngine3.InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => throw new NotSupportedException();
      IOEMCustomization IEngine3.OEMCustomization { get => throw new NotSupportedException(); }
      event ExitingEventHandler IEngine3.Exiting { add { } remove { } }
      IFrame IEngine.Frame { get => throw new NotSupportedException(); }
      IMessageService IEngine.MessageService { get => throw new NotSupportedException(); }
      IResourceManager IEngine.ResourceManager { get => throw new NotSupportedException(); }
      event EngineStateHandler IEngine.UIReady { add { } remove { } }
   }

   /// <summary>
   /// Implements ILanguageModelManager21 and ILanguageModelManager14 side by side, with each member
   /// a separate explicit slot. The only members that work are the two CreateScanner methods, one
   /// per interface, so a scanner comes back whichever version the caller asks for; every other
   /// member throws and both signature events drop their handlers.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21")]
   public class TestLanguageModelManager : ILanguageModelManager21, ILanguageModelManager14
   {
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add { } remove { } }
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => throw new NotSupportedException();
      /// <summary>
      /// The four flags are ignored and each call returns a fresh scanner over the given text, so
      /// no state is shared between scans.
      /// </summary>
      IScanner ILanguageModelManager14.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new TestScanner(stText);
      IParser ILanguageModelManager14.CreateParser(IScanner scanner) => throw new NotSupportedException();
      IExpressionTypifier ILanguageModelManager14.CreateTypifier(Guid guidApplication, int nPosition) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager14.GetPrecompileContext(Guid guidApplication) => throw new NotSupportedException();
      IConverterFromIEC ILanguageModelManager14.GetConverterFromIEC() => throw new NotSupportedException();
      ILiteralConverter ILanguageModelManager14.GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => throw new NotSupportedException();
      byte[] ILanguageModelManager14.ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      object ILanguageModelManager14.ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      /// <summary>
      /// This member is declared by ILanguageModelManager2, which one of the two implemented
      /// interfaces extends; the same name in ILanguageModelManager21 is a separate slot,
      /// implemented further down, and both throw.
      /// </summary>
      ICompileContext ILanguageModelManager2.GetReferenceContextIfAvailable(Guid guidApplication) => throw new NotSupportedException();
      /// <summary>
      /// The ILanguageModelManager21 version behaves like the ILanguageModelManager14 one above:
      /// the flags are ignored and a new TestScanner wraps the text.
      /// </summary>
      IScanner ILanguageModelManager21.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new TestScanner(stText);
      IParser ILanguageModelManager21.CreateParser(IScanner scanner) => throw new NotSupportedException();
      IExpressionTypifier ILanguageModelManager21.CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => throw new NotSupportedException();
      ICompileContext ILanguageModelManager21.GetCompileContext(Guid guidApplication) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager21.GetPrecompileContext(Guid guidApplication) => throw new NotSupportedException();
      ISignature ILanguageModelManager21.FindSignature(Guid guidObject, out IPreCompileContext context) { context = default; throw new NotSupportedException(); }
      IVariable[] ILanguageModelManager21.GetAllVariables(ISignature2 signature) => throw new NotSupportedException();
      IPreCompileContext[] ILanguageModelManager21.AllPreCompileContexts(bool bApplications, bool bLibraries) => throw new NotSupportedException();
      bool ILanguageModelManager21.IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      void ILanguageModelManager21.PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => throw new NotSupportedException();
      void ILanguageModelManager21.RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      void ILanguageModelManager21.ForceRebuildAll(Guid guidApplication) => throw new NotSupportedException();
      void ILanguageModelManager21.ClearDownloadContext(Guid guidApplication) => throw new NotSupportedException();
      bool ILanguageModelManager21.ExecutionpointLoggingEnabled(Guid guidApplication) => throw new NotSupportedException();
      ICompileContext ILanguageModelManager21.GetReferenceContextIfAvailable(Guid guidApplication) => throw new NotSupportedException();
      string ILanguageModelManager21.GetApplicationNameByGuid(Guid guidApplication) => throw new NotSupportedException();
      int ILanguageModelManager21.PendingLibrariesInLoadQueue { get => throw new NotSupportedException(); }
      ITypeInfo ILanguageModelManager21.TypeInfo { get => throw new NotSupportedException(); }
      IPreCompileContext[] ILanguageModelManager21.LibraryContexts { get => throw new NotSupportedException(); }
      event CompileEventHandler ILanguageModelManager21.BeforeCompile { add { } remove { } }
      event EventHandler ILanguageModelManager21.AfterLazyLibraryLoad { add { } remove { } }
   }

   /// <summary>
   /// CompilerVersionToUse is declared both in ICompilerVersionManager7 and in
   /// ICompilerVersionManager4, with the same signature, and each is implemented separately; both
   /// throw, as does CompilerVersionGreaterEq, so no compiler version is ever known here.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager7")]
   public class TestCompilerVersionManager : ICompilerVersionManager7
   {
      bool ICompilerVersionManager6.CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => throw new NotSupportedException();
      /// <summary>
      /// The public event implicitly implements the interface's CompilerVersionChanged, and its
      /// empty accessors discard any handler.
      /// </summary>
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
      Version ICompilerVersionManager7.CompilerVersionToUse(int nProjectHandle) => throw new NotSupportedException();
      string ICompilerVersionManager7.MapFromInternalToOEMTextSave(Version version) => throw new NotSupportedException();
      Version ICompilerVersionManager4.CompilerVersionToUse(int nProjectHandle) => throw new NotSupportedException();
   }

   /// <summary>
   /// Every report and prompt throws NotSupportedException, so an error, warning or piece of
   /// information the application object sends, or a question it asks the user, ends in that
   /// exception instead of being recorded or answered.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      void IMessageServiceWithKeys.Error(string stMessage, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      void IMessageServiceWithKeys.Warning(string stMessage, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      void IMessageServiceWithKeys.Information(string stMessage, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = default; throw new NotSupportedException(); }
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      void IMessageServiceWithKeys.ResetStoredResult(string stStoredResultKey) => throw new NotSupportedException();
   }

   /// <summary>
   /// Signing, verification, encryption and decryption all throw. The CurrentUser setter throws as
   /// well, so no user can be set, and the two certificate warning events drop their handlers.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Security.ISecurityManager2")]
   public class TestSecurityManager : ISecurityManager2
   {
      string ISecurityManager2.SignXml(X509UseCase useCase, X509Certificate2 certWithPrivateKey, string stXmlToSign, string stSource) => throw new NotSupportedException();
      /// <summary>
      /// The three out values are set to defaults before the throw; because the method exits by
      /// exception, none of them reaches the caller.
      /// </summary>
      void ISecurityManager2.VerifySignedXml(X509UseCase useCase, string stSignedXml, string stSource, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) { stSigningInformation = default; certs = default; signingTime = default; throw new NotSupportedException(); }
      byte[] ISecurityManager2.SignAndEncryptBytesPkcs7(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2 certForEncryption, byte[] bytesToSignAndEncrypt, string stSource) => throw new NotSupportedException();
      byte[] ISecurityManager2.VerifyAndDecryptBytesPkcs7(X509UseCase useCase, byte[] bytesSignedAndEncrypted, string stSource) => throw new NotSupportedException();
      void ISecurityManager2.SignFilePkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, string stFileToSign, out DateTime signingTime) { signingTime = default; throw new NotSupportedException(); }
      void ISecurityManager2.VerifySignedFilePkcs7(X509UseCase useCase, string stFileToVerify, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) { stSigningInformation = default; certs = default; signingTime = default; throw new NotSupportedException(); }
      byte[] ISecurityManager2.SignBytesPkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, byte[] bytesToSign, string stSource, out DateTime signingTime) { signingTime = default; throw new NotSupportedException(); }
      void ISecurityManager2.VerifySignedBytesPkcs7(X509UseCase useCase, string stSource, byte[] bytesToVerify, byte[] bytesSignature, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) { stSigningInformation = default; certs = default; signingTime = default; throw new NotSupportedException(); }
      void ISecurityManager2.SaveEncryptedFile(Stream streamToEncrypt, IList<X509Certificate2> circleOfTrust, string stNewFile) => throw new NotSupportedException();
      void ISecurityManager2.SaveEncryptedStream(Stream streamToEncrypt, IList<X509Certificate2> x509CircleOfTrust, Stream outputStream) => throw new NotSupportedException();
      Stream ISecurityManager2.LoadEncryptedFile(X509Certificate2 certWithPrivateKey, string stFileToDecrypt, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates) { x509CircleOfTrust = default; missingCertificates = default; throw new NotSupportedException(); }
      Stream ISecurityManager2.LoadEncryptedStream(X509Certificate2 certWithPrivateKey, Stream inputStream, string stStreamName, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates) { x509CircleOfTrust = default; missingCertificates = default; throw new NotSupportedException(); }
      IX509CurrentUser ISecurityManager2.CurrentUser { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      IX509UIProvider ISecurityManager2.X509UIProvider { get => throw new NotSupportedException(); }
      IX509CertificateProvider ISecurityManager2.X509CertificateProvider { get => throw new NotSupportedException(); }
      event EventHandler<X509CertificateWarningEventArgs> ISecurityManager2.X509CertificateWarning { add { } remove { } }
      event EventHandler<X509InvalidSignatureEventArgs> ISecurityManager2.X509InvalidSignatureWarning { add { } remove { } }
      /// <summary>
      /// GetTlsCommunicationValidator and TlsCommunicationSupport belong to ISecurityManager, which
      /// ISecurityManager2 extends, and both throw.
      /// </summary>
      ITlsCommunicationValidator ISecurityManager.GetTlsCommunicationValidator(string stNodeName, IDeviceIdentification ident, Guid objectGuid) => throw new NotSupportedException();
      TlsVersion ISecurityManager.TlsCommunicationSupport { get => throw new NotSupportedException(); }
   }

   /// <summary>
   /// Both utility getters throw, so neither precompile nor compile utilities are ever handed out.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities2")]
   public class TestLanguageModelUtilities : ILanguageModelUtilities2
   {
      IPreCompileUtilities ILanguageModelUtilities2.PreCompileUtils => throw new NotSupportedException();
      ICompileUtilities ILanguageModelUtilities2.CompileUtils => throw new NotSupportedException();
   }

   /// <summary>
   /// IsFunctionAvailable throws, so no function is ever reported available. Attaching to or
   /// detaching from an event throws here too, unlike the event accessors elsewhere in this file,
   /// which accept handlers silently.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider")]
   public class TestGenericInterfaceExtensionProvider : IGenericInterfaceExtensionProvider
   {
      bool IGenericInterfaceExtensionProvider.IsFunctionAvailable(string stFunction) => throw new NotSupportedException();
      XmlDocument IGenericInterfaceExtensionProvider.CallFunction(string stFunction, XmlDocument xmlInput) => throw new NotSupportedException();
      void IGenericInterfaceExtensionProvider.RaiseEvent(string stEvent, XmlDocument eventData) => throw new NotSupportedException();
      void IGenericInterfaceExtensionProvider.AttachToEvent(string stEvent, GenericEventDelegate callback) => throw new NotSupportedException();
      void IGenericInterfaceExtensionProvider.DetachFromEvent(string stEvent, GenericEventDelegate callback) => throw new NotSupportedException();
   }

   /// <summary>The host's IEC scanner, for identifiers only.</summary>
   public class TestScanner : IScanner
   {
      /// <summary>
      /// The text being scanned: set by the constructor and replaced by Initialize. Match reads it
      /// from its start each time, because no member ever advances a position.
      /// </summary>
      private string _stText;
      public TestScanner(string stText) { _stText = stText; }
      /// <summary>
      /// No tokens are ever handed out: GetNext and every token accessor throw, so only Match gives
      /// an answer.
      /// </summary>
      TokenType IScanner.GetNext(out IToken token) { token = default; throw new NotSupportedException(); }
      void IScanner.GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange) => throw new NotSupportedException();
      string IScanner.GetIdentifier(IToken token) => throw new NotSupportedException();
      string IScanner.GetTokenText(IToken token) => throw new NotSupportedException();
      /// <summary>
      /// Replaces the text, so a single scanner can check another name; no position or token state
      /// needs resetting.
      /// </summary>
      void IScanner.Initialize(string stText) { _stText = stText; }
      /// <summary>
      /// The token is always null and bConsume is ignored. For TokenType.Ident the result is the
      /// length of the identifier at the start of the text, and for any other type it is 0.
      /// </summary>
      int IScanner.Match(TokenType type, bool bConsume, out IToken token)
      {
         token = null;
         // The anchored pattern needs a letter or underscore, then letters, digits or underscores.
         // "Application_1" gives 13; "1Application" gives 0 because it starts with a digit; "a b"
         // gives 1, shorter than the text. A run of 51 "a" characters gives 51, so any length
         // limit is left to the caller. Letters outside A to Z end the match, and a null text
         // makes Regex.Match throw ArgumentNullException.
         return type == TokenType.Ident ? Regex.Match(_stText, "^[A-Za-z_][A-Za-z0-9_]*").Length : 0;
      }
      void IScanner.GetDuration(IToken token, out uint nMilliseconds, out bool bOverflow) { nMilliseconds = default; bOverflow = default; throw new NotSupportedException(); }
      bool IScanner.AllowMultipleUnderlines { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      Operator IScanner.GetOperator(IToken token) => throw new NotSupportedException();
      string IScanner.GetOperatorText(Operator op) => throw new NotSupportedException();
      void IScanner.GetConversion(IToken token, out Operator from, out Operator to) => throw new NotSupportedException();
      void IScanner.SetPosition(IToken token) => throw new NotSupportedException();
      string IScanner.GetSingleByteString(IToken token) => throw new NotSupportedException();
      string IScanner.GetPragma(IToken token) => throw new NotSupportedException();
      IToken IScanner.CurrentToken => throw new NotSupportedException();
      bool IScanner.IncludeWhitespaces { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      void IScanner.GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign) => throw new NotSupportedException();
      void IScanner.GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow) => throw new NotSupportedException();
   }
}
