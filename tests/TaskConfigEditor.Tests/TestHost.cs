// The host doubles of the task-configuration editor's tests: the system instances the editor (652) and the task
// configuration and task objects (098, 133) ask the component manager for. Members no job of these tests reaches
// throw.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Simulation;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.UserManagement;

namespace TaskConfigEditor.Tests
{
   /// <summary>The host language model (the compiler is not rebuilt): a scanner for identifiers; no compiled contexts, no converters.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager30, ILanguageModelManager17, IConverterFromIEC
   {
      /// <summary>IEC TIME literals in milliseconds (t#10ms), as the host's converter reads them.</summary>
      void ILiteralConverter.GetLiteralValue(string stLiteral, out object value, out TypeClass typeClass)
      {
         // Matches only a whole literal: a t# or time# prefix in any case, one or more decimal
         // digits, then ms; for "T#10ms", group 1 is "10".
         System.Text.RegularExpressions.Match match = Regex.Match(stLiteral, "^(?:t|time)#([0-9]+)ms$", RegexOptions.IgnoreCase);
         // Any other form, such as seconds, fractions, a missing unit or an empty string, ends
         // here with NotSupportedException carrying the literal.
         if (!match.Success)
            throw new NotSupportedException(stLiteral);
         // Parses the digits as uint: "t#10ms" yields 10u, while digits beyond uint.MaxValue, such
         // as t#5000000000ms, make Parse throw OverflowException.
         value = uint.Parse(match.Groups[1].Value);
         // Every accepted literal is reported with TypeClass.Time, with the value in milliseconds.
         typeClass = TypeClass.Time;
      }
      /// <summary>
      /// The string conversions, the value-to-text conversion and the integer reading all throw, so
      /// TIME literals are the only conversion this double performs.
      /// </summary>
      string IConverterFromIEC.GetSingleByteString(string stLiteral) => throw new NotSupportedException();
      string IConverterFromIEC.GetDoubleByteString(string stLiteral) => throw new NotSupportedException();
      string ILiteralConverter.GetLiteralText(object value, TypeClass typeClass) => throw new NotSupportedException();
      void ILiteralConverter.GetInteger(string stLiteral, out object value, out TypeClass typeClass) => throw new NotSupportedException();
      /// <summary>
      /// This event and the other events below have empty add and remove accessors: subscriptions
      /// are accepted and dropped, and no handler is ever called.
      /// </summary>
      event EventHandler<CompiledPOUChangedEventArgs> ILanguageModelManager30.CompiledPOUChanged { add { } remove { } }
      /// <summary>
      /// Returns null instead of throwing, so a caller asking for a to-IEC converter gets null, as
      /// from the ILanguageModelManager14 overload.
      /// </summary>
      IConverterToIEC ILanguageModelManager30.GetConverterToIEC(Boolean b1, Boolean b2, DisplayMode mode) => null;
      /// <summary>
      /// Up-to-date checks, compilation, code generation, download contexts and variable lookups
      /// all throw NotSupportedException, so any such request surfaces in the calling test.
      /// </summary>
      Boolean ILanguageModelManager30.IsUpToDate(Guid guidApplication) => throw new NotSupportedException();
      Boolean ILanguageModelManager30.Compile(Guid guidApplication) => throw new NotSupportedException();
      Boolean ILanguageModelManager30.GenerateCode(Guid guidApplication) => throw new NotSupportedException();
      void ILanguageModelManager30.GetCompiledIds(Guid guidApplication, out Guid codeId, out Guid dataId) => throw new NotSupportedException();
      Guid ILanguageModelManager30.GetParentApplicationGuid(Guid guidApplication) => throw new NotSupportedException();
      ISignature ILanguageModelManager30.GetBaseSignature(ISignature2 signature) => throw new NotSupportedException();
      Boolean ILanguageModelManager30.IsHiddenSignature(ISignature signature, GUIHidingFlags flags) => throw new NotSupportedException();
      IVarRef ILanguageModelManager30.GetVarReference(Guid guidApplication, String stExpression) => throw new NotSupportedException();
      IVarRef ILanguageModelManager30.GetVarReference(String stQualifiedExpression) => throw new NotSupportedException();
      IVarRef ILanguageModelManager30.GetVarReference(Guid guidApplication, String stExpression, Boolean bAllowStackVariables) => throw new NotSupportedException();
      IExpressionTypifier ILanguageModelManager30.CreateTypifier(Guid guidApplication, IScope scope, Boolean b1, Boolean b2) => throw new NotSupportedException();
      void ILanguageModelManager30.UpdateDownloadContext(Guid guidApplication) => throw new NotSupportedException();
      IVariable ILanguageModelManager30.GetVariable(String stQualifiedName, Boolean bIncludeHidden) => throw new NotSupportedException();
      void ILanguageModelManager30.GetDownloadIds(Guid guidApplication, out Guid codeId, out Guid dataId) => throw new NotSupportedException();
      IDownloadInfo ILanguageModelManager30.GetOnlineBootProjectInfo(Guid guidApplication) => throw new NotSupportedException();
      void ILanguageModelManager30.UpdateDownloadContext(Guid guidApplication, Boolean bKeep) => throw new NotSupportedException();
      void ILanguageModelManager30.UpdateDownloadContextSynchWriteContext(Guid guidApplication) => throw new NotSupportedException();
      void ILanguageModelManager30.UpdateDownloadContextSynchWriteContext(Guid guidApplication, Boolean bKeep) => throw new NotSupportedException();
      void ILanguageModelManager30.CreateBootDuplicate(Guid guidApplication) => throw new NotSupportedException();
      Boolean ILanguageModelManager30.GenerateCodeForSystemApp(Guid guidApplication, String stLibraryId) => throw new NotSupportedException();
      Object ILanguageModelManager30.ConvertRaw(Byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      IApplicationContent ILanguageModelManager30.BuildApplicationContentFromUpload(Byte[] data, Boolean bPritatroByteOrder, Boolean bByteSupport) => throw new NotSupportedException();
      IVarRef ILanguageModelManager30.GetVarReference(Guid guidApplication, String stSignature, String stExpression, Int32 nPosition, Guid guidObject) => throw new NotSupportedException();
      /// <summary>
      /// Reading the reference contexts throws as well; only the getter exists.
      /// </summary>
      ICompileContext[] ILanguageModelManager30.ReferenceContexts { get => throw new NotSupportedException(); }
      event AddLanguageModelEventHandler ILanguageModelManager30.AddLateLanguageModel { add { } remove { } }
      event SimulationModeChangedEventHandler ILanguageModelManager30.AfterSimulationModeChanged { add { } remove { } }
      event CompileEventHandler ILanguageModelManager30.AfterGenerateCode { add { } remove { } }
      event EventHandler<LibraryContextDeletedEventArgs> ILanguageModelManager30.LibraryContextDeleted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager30.SignatureDeleted { add { } remove { } }
      event CompileEventHandler ILanguageModelManager30.AfterCompile { add { } remove { } }
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => throw new NotSupportedException();
      /// <summary>
      /// Both CreateScanner overloads, here and on ILanguageModelManager14, return a new
      /// TestScanner over the given text and ignore the four flags.
      /// </summary>
      IScanner ILanguageModelManager21.CreateScanner(String stText, Boolean b1, Boolean b2, Boolean b3, Boolean b4) => new TestScanner(stText);
      IParser ILanguageModelManager21.CreateParser(IScanner scanner) => throw new NotSupportedException();
      IExpressionTypifier ILanguageModelManager21.CreateTypifier(Guid guidApplication, Int32 nPosition, Boolean b1, Boolean b2) => throw new NotSupportedException();
      /// <summary>
      /// No compile context and no precompile context exist for any application, so both lookups
      /// return null instead of throwing.
      /// </summary>
      ICompileContext ILanguageModelManager21.GetCompileContext(Guid guidApplication) => null;
      IPreCompileContext ILanguageModelManager21.GetPrecompileContext(Guid guidApplication) => null;
      ISignature ILanguageModelManager21.FindSignature(Guid guidObject, out IPreCompileContext context) => throw new NotSupportedException();
      IVariable[] ILanguageModelManager21.GetAllVariables(ISignature2 signature) => throw new NotSupportedException();
      IPreCompileContext[] ILanguageModelManager21.AllPreCompileContexts(Boolean bApplications, Boolean bLibraries) => throw new NotSupportedException();
      /// <summary>
      /// Nothing is excluded from build; the ILanguageModelManager17 version also answers false for
      /// every object.
      /// </summary>
      Boolean ILanguageModelManager21.IsExcludedFromBuild(Int32 nProjectHandle, Guid guidObject) => false;
      /// <summary>
      /// Putting or removing a language model throws, as do the rebuild, the download-context
      /// clearing and the name and context lookups that follow.
      /// </summary>
      void ILanguageModelManager21.PutLanguageModel(ILanguageModelProvider provider, Boolean bUpdate) => throw new NotSupportedException();
      void ILanguageModelManager21.RemoveLanguageModelOfObject(Int32 nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      void ILanguageModelManager21.ForceRebuildAll(Guid guidApplication) => throw new NotSupportedException();
      void ILanguageModelManager21.ClearDownloadContext(Guid guidApplication) => throw new NotSupportedException();
      Boolean ILanguageModelManager21.ExecutionpointLoggingEnabled(Guid guidApplication) => throw new NotSupportedException();
      ICompileContext ILanguageModelManager21.GetReferenceContextIfAvailable(Guid guidApplication) => throw new NotSupportedException();
      String ILanguageModelManager21.GetApplicationNameByGuid(Guid guidApplication) => throw new NotSupportedException();
      /// <summary>
      /// The pending-library count, the type info and the library contexts have throwing getters.
      /// </summary>
      Int32 ILanguageModelManager21.PendingLibrariesInLoadQueue { get => throw new NotSupportedException(); }
      ITypeInfo ILanguageModelManager21.TypeInfo { get => throw new NotSupportedException(); }
      IPreCompileContext[] ILanguageModelManager21.LibraryContexts { get => throw new NotSupportedException(); }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add { } remove { } }
      event CompileEventHandler ILanguageModelManager21.BeforeCompile { add { } remove { } }
      event EventHandler ILanguageModelManager21.AfterLazyLibraryLoad { add { } remove { } }
      /// <summary>
      /// Library queue processing throws; the events accept subscriptions and drop them.
      /// </summary>
      void ILanguageModelManager25.ProcessQueuedLibraryPreCompileContexts(Boolean bWait) => throw new NotSupportedException();
      event CompileEventHandler ILanguageModelManager25.AfterLocation { add { } remove { } }
      event EventHandler ILanguageModelManager25.BeforeClearAll { add { } remove { } }
      /// <summary>
      /// Signature lookups, project saving, clearing and the library-archive loaders all throw
      /// NotSupportedException.
      /// </summary>
      ISignature6 ILanguageModelManager22.GetSignatureForPrecompileID(Int32 nPrecompileId) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager22.GetPrecompileContextOfSignature(ISignature signature) => throw new NotSupportedException();
      Guid ILanguageModelManager22.GetApplicationGuidByName(String stApplicationName) => throw new NotSupportedException();
      void ILanguageModelManager22.SaveToProject(Int32 nProjectHandle) => throw new NotSupportedException();
      void ILanguageModelManager22.ClearAll(Boolean bClearReferenceContexts) => throw new NotSupportedException();
      void ILanguageModelManager22.RemoveLanguageModelOfProject(String stProjectId) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager22.GetLibraryPrecompileContext(String stProjectId) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager22.CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) => throw new NotSupportedException();
      void ILanguageModelManager22.EnqueueSetLibraryPreCompileContextFromArchive(Stream stream, Guid archiveReaderTypeGuid, String stProjectId, ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, Object callerData) => throw new NotSupportedException();
      void ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(IArchiveReader reader, String stProjectId) => throw new NotSupportedException();
      void ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(IArchiveReader2 reader, String stProjectId, ISharedDataStorage sharedDataStorage) => throw new NotSupportedException();
      event EventHandler ILanguageModelManager22.AfterClearAll { add { } remove { } }
      event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> ILanguageModelManager22.SetLibraryPreCompileContextCompletionPostProcess { add { } remove { } }
      /// <summary>
      /// Same answer as the ILanguageModelManager21 version: nothing is excluded from build.
      /// </summary>
      Boolean ILanguageModelManager17.IsExcludedFromBuild(Int32 nProjectHandle, Guid objectGuid) => false;
      void ILanguageModelManager17.PutLanguageModel(ILanguageModelProvider provider, Boolean bUpdate) => throw new NotSupportedException();
      void ILanguageModelManager17.RemoveLanguageModelOfObject(Int32 nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      event SimulationModeChangedEventHandler ILanguageModelManager17.AfterSimulationModeChanged { add { } remove { } }
      /// <summary>
      /// Throws like the ILanguageModelManager21 version of the same lookup.
      /// </summary>
      ICompileContext ILanguageModelManager2.GetReferenceContextIfAvailable(Guid guidApplication) => throw new NotSupportedException();
      IScanner ILanguageModelManager14.CreateScanner(String stText, Boolean b1, Boolean b2, Boolean b3, Boolean b4) => new TestScanner(stText);
      /// <summary>
      /// Parser and typifier creation throw; only scanning is available through this interface.
      /// </summary>
      IParser ILanguageModelManager14.CreateParser(IScanner scanner) => throw new NotSupportedException();
      IExpressionTypifier ILanguageModelManager14.CreateTypifier(Guid guidApplication, Int32 nPosition) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager14.GetPrecompileContext(Guid guidApplication) => null;
      /// <summary>
      /// This object is its own from-IEC converter, which is how callers reach GetLiteralValue
      /// above.
      /// </summary>
      IConverterFromIEC ILanguageModelManager14.GetConverterFromIEC() => this;
      ILiteralConverter ILanguageModelManager14.GetConverterToIEC(Boolean b1, Boolean b2, DisplayMode mode) => null;
      /// <summary>
      /// Raw value conversion throws in both directions.
      /// </summary>
      Byte[] ILanguageModelManager14.ConvertToRaw(Object value, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      Object ILanguageModelManager14.ConvertRaw(Byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
   }

   /// <summary>The language model services (no compiler): only the names of the generated task variables.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
   public class TestLMServiceProvider : ILMServiceProvider4, ITaskLMService
   {
      /// <summary>
      /// Name of the generated structure that holds the task variables; GetTaskMemberName prefixes
      /// each task's member with it.
      /// </summary>
      public string GeneratedTaskConfigStruct => "__TASKCONFIG";
      /// <summary>
      /// Joins the structure name, a dot and two underscores with the task name: "Main" gives
      /// "__TASKCONFIG.__Main".
      /// </summary>
      public string GetTaskMemberName(string stTaskName) => GeneratedTaskConfigStruct + ".__" + stTaskName;
      /// <summary>
      /// The encoding and configuration services have throwing getters.
      /// </summary>
      ISingleByteStringEncodingService ILMServiceProvider4.SingleByteStringEncodingService { get => throw new NotSupportedException(); }
      ILMConfigurationService ILMServiceProvider3.ConfigurationService { get => throw new NotSupportedException(); }
      /// <summary>
      /// The task service is this object, so its requests are answered by the two members above.
      /// </summary>
      ITaskLMService ILMServiceProvider3.TaskLMService => this;
      /// <summary>
      /// The caching, download, creator, precompile, compile, provider and smart-coding services
      /// all throw when fetched.
      /// </summary>
      ILMCachingService ILMServiceProvider.CachingService { get => throw new NotSupportedException(); }
      ILMDownloadedApplicationService ILMServiceProvider.DownloadedApplicationService { get => throw new NotSupportedException(); }
      ILMCreatorService ILMServiceProvider.CreatorService { get => throw new NotSupportedException(); }
      ILMPreCompileService ILMServiceProvider.PreCompileService { get => throw new NotSupportedException(); }
      ILMCompileService ILMServiceProvider.CompileService { get => throw new NotSupportedException(); }
      ILMLanguageModelProviderService ILMServiceProvider.LanguageModelProviderService { get => throw new NotSupportedException(); }
      ILMPreCompileSmartCodingService ILMServiceProvider.PreCompileSmartCodingService { get => throw new NotSupportedException(); }
   }

   /// <summary>The online manager: nothing is online.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
   public class TestOnlineManager : IOnlineManager3, IOnlineManager2
   {
      /// <summary>
      /// No application is online: GetApplication returns null for any guid, both here and on
      /// IOnlineManager6.
      /// </summary>
      IOnlineApplication IOnlineManager3.GetApplication(Guid guidApplication) => null;
      /// <summary>
      /// Listing logged-in applications, gateways and drivers, creating devices, target
      /// descriptions and watches all throw NotSupportedException.
      /// </summary>
      IOnlineApplication[] IOnlineManager3.GetLoggedInApplications(Boolean bIgnoreHidden) => throw new NotSupportedException();
      IGateway[] IOnlineManager3.GetGateways() => throw new NotSupportedException();
      IGateway IOnlineManager3.GetGateway(Guid gatewayGuid) => throw new NotSupportedException();
      IGateway IOnlineManager3.GetGateway(String stGatewayName) => throw new NotSupportedException();
      IGateway IOnlineManager3.AddGateway(String stName, Guid driverGuid, IGatewayParams driverParams) => throw new NotSupportedException();
      void IOnlineManager3.RemoveGateway(Guid gatewayGuid) => throw new NotSupportedException();
      IGatewayDriver[] IOnlineManager3.GetGatewayDrivers() => throw new NotSupportedException();
      IGatewayDriver IOnlineManager3.GetGatewayDriver(Guid driverGuid) => throw new NotSupportedException();
      IGatewayConfigEditorFactory IOnlineManager3.GetGatewayConfigEditorFactory(Guid driverGuid) => throw new NotSupportedException();
      IOnlineDevice IOnlineManager3.CreateOnlineDevice(String stGatewayName, IDeviceAddress address) => throw new NotSupportedException();
      ITargetDescription IOnlineManager3.CreateTargetDescription(IDeviceAddress address, IDeviceAddress parentAddress, String stName) => throw new NotSupportedException();
      ITargetDescription IOnlineManager3.CreateTargetDescription(IDeviceAddress address, IDeviceAddress parentAddress, String stName, String stTypeName) => throw new NotSupportedException();
      ITargetDescription2 IOnlineManager3.CreateTargetDescription2(IDeviceAddress address, IDeviceAddress parentAddress, UInt32 nType, UInt32 nId, UInt32 nVersion, String stName, String stTypeName, String stVendorName) => throw new NotSupportedException();
      IOnlineVarRef IOnlineManager3.CreateWatch(IVarRef varRef) => throw new NotSupportedException();
      /// <summary>
      /// Online device lookup throws; the login, logout and state events only accept and drop their
      /// handlers.
      /// </summary>
      IOnlineDevice IOnlineManager.GetOnlineDevice(Guid objectGuid) => throw new NotSupportedException();
      event AfterApplicationLoginEventHandler IOnlineManager.AfterApplicationLogin { add { } remove { } }
      event AfterApplicationLogoutEventHandler IOnlineManager.AfterApplicationLogout { add { } remove { } }
      event AfterDeviceLoginEventHandler IOnlineManager.AfterDeviceLogin { add { } remove { } }
      event AfterDeviceLogoutEventHandler IOnlineManager.AfterDeviceLogout { add { } remove { } }
      event ApplicationStateChangedEventHandler IOnlineManager.ApplicationStateChanged { add { } remove { } }
      /// <summary>
      /// The IOnlineManager2 watch creation throws like the IOnlineManager3 one; its download and
      /// login events drop their handlers.
      /// </summary>
      IOnlineVarRef IOnlineManager2.CreateWatch(IVarRef varRef) => throw new NotSupportedException();
      event BeforeApplicationDownloadEventHandler IOnlineManager2.BeforeApplicationDownload { add { } remove { } }
      event BeforeApplicationLoginEventHandler IOnlineManager2.BeforeApplicationLogin { add { } remove { } }
      /// <summary>
      /// Returns null for any application guid, like the IOnlineManager3 version.
      /// </summary>
      IOnlineApplication IOnlineManager6.GetApplication(Guid guidApplication) => null;
      event AfterApplicationDownloadEventHandler IOnlineManager6.AfterApplicationDownload { add { } remove { } }
      event BeforeApplicationLogoutEventHandler IOnlineManager6.BeforeApplicationLogout { add { } remove { } }
   }

   /// <summary>The online UI services (no login in these tests).</summary>
   [SystemInterface("PELTELOR.ElreVia.OnlineUI.IOnlineUIServices")]
   public class TestOnlineUIServices : IOnlineUIServices5
   {
      /// <summary>
      /// Allowing online modification, preselecting or selecting an online state, logging in and
      /// the used-online check all throw; only the two events accept and drop handlers.
      /// </summary>
      void IOnlineUIServices5.BeginAllowOnlineModification() => throw new NotSupportedException();
      void IOnlineUIServices5.EndAllowOnlineModification() => throw new NotSupportedException();
      void IOnlineUIServices.BeginPreselectOnlineState(OnlineState onlineState) => throw new NotSupportedException();
      void IOnlineUIServices.EndPreselectOnlineState() => throw new NotSupportedException();
      Boolean IOnlineUIServices.SelectOnlineState(Int32 nProjectHandle, Guid objectGuid, out OnlineState onlineState) => throw new NotSupportedException();
      Boolean IOnlineUIServices.SelectOnlineStateFormatted(Int32 nProjectHandle, Guid objectGuid, IInstanceFormatter formatter, out OnlineState onlineState) => throw new NotSupportedException();
      /// <summary>
      /// The login and logout events never call their handlers.
      /// </summary>
      event AfterLoginEventHandler IOnlineUIServices2.AfterLogin { add { } remove { } }
      event AfterLogoutEventHandler IOnlineUIServices2.AfterLogout { add { } remove { } }
      void IOnlineUIServices3.Login(Guid appGuid) => throw new NotSupportedException();
      Boolean IOnlineUIServices4.IsUsedOnline(IMetaObjectStub mos) => throw new NotSupportedException();
   }

   /// <summary>The library manager's loader (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader")]
   public class TestLibraryLoader : ILibraryLoader9
   {
      /// <summary>
      /// Every loading, unloading, resolving and lookup method of the loader throws
      /// NotSupportedException.
      /// </summary>
      String ILibraryLoader9.LoadSystemPlaceholderLibrary(String stPlaceholderName, String stDefaultResolution, Int32 nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, Boolean bLinkAll) => throw new NotSupportedException();
      String[] ILibraryLoader8.GetReferencedLibraries(Int32 nProjectHandle, Guid applicationObjectGuid, String stTitle, String stCompany, Boolean bRecursive, Boolean bDoResolution) => throw new NotSupportedException();
      String ILibraryLoader8.LoadTemporaryLibrary(IManagedLibrary library, String stPath, out IFileReference fr) => throw new NotSupportedException();
      void ILibraryLoader8.UnloadTemporaryLibrary(String stTemporaryLibraryId) => throw new NotSupportedException();
      void ILibraryLoader.LoadLibrary(String stDisplayName, Int32 nProjectHandle, Guid applicationObjectGuid, Boolean bSystemLibrary) => throw new NotSupportedException();
      void ILibraryLoader.LoadSystemLibrary(String stDisplayName, Int32 nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      void ILibraryLoader.UnloadSystemLibrary(String stDisplayName, Int32 nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      Int32 ILibraryLoader2.GetProjectHandle(String stPath) => throw new NotSupportedException();
      Boolean ILibraryLoader3.ParseDisplayName(String stDisplayName, out String stTitle, out String stVersion, out String stCompany) => throw new NotSupportedException();
      String[] ILibraryLoader3.GetReferencedLibraries(Int32 nProjectHandle, Guid applicationObjectGuid, String stTitle, String stCompany) => throw new NotSupportedException();
      Boolean ILibraryLoader3.ReplaceLibrary(Int32 nProjectHandle, Guid applicationObjectGuid, String stDisplayNameExisting, String stDisplayNameNew, Boolean bPromptUser) => throw new NotSupportedException();
      void ILibraryLoader4.LoadSystemLibrary(String stDisplayName, Int32 nProjectHandle, Guid applicationObjectGuid, Boolean bLinkAll) => throw new NotSupportedException();
      /// <summary>
      /// The two library-loading events accept subscriptions and drop them.
      /// </summary>
      event LoadLibrariesEventHandler ILibraryLoader5.BeforeLoadingAllLibraries { add { } remove { } }
      event LoadLibrariesEventHandler ILibraryLoader5.AfterLoadingAllLibraries { add { } remove { } }
      /// <summary>
      /// Placeholder library loading throws on all versions of the interface.
      /// </summary>
      String ILibraryLoader6.LoadPlaceholderLibrary(String stPlaceholderName, String stDefaultResolution, Int32 nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, Boolean bSystemLibrary) => throw new NotSupportedException();
      String ILibraryLoader6.LoadSystemPlaceholderLibrary(String stPlaceholderName, String stDefaultResolution, Int32 nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => throw new NotSupportedException();
      void ILibraryLoader6.UnloadSystemPlaceholderLibrary(String stPlaceholderName, Int32 nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => throw new NotSupportedException();
      void ILibraryLoader7.ResolveAllLibraries(Int32 nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
   }

   /// <summary>The host engine: no frame; its resource manager reads the resources of the asking type's assembly (the key where it holds none).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine10, IEngine9, IResourceManager
   {
      /// <summary>
      /// Reads stName from the resources named after type's full name in type's assembly, for the
      /// current UI culture; a missing string, for which GetString returns null, or a missing
      /// resource file both give back the key itself.
      /// </summary>
      private static string GetText(Type type, string stName)
      {
         // A new ResourceManager is built on every call, so nothing is cached between lookups.
         try { return new System.Resources.ResourceManager(type).GetString(stName) ?? stName; }
         catch (System.Resources.MissingManifestResourceException) { return stName; }
      }
      /// <summary>
      /// Host code that asks the engine for its frame or its message service gets null.
      /// </summary>
      IFrame IEngine.Frame { get => null; }
      IMessageService IEngine.MessageService { get => null; }
      /// <summary>
      /// The engine is its own resource manager, so resource requests land in the IResourceManager
      /// members below.
      /// </summary>
      IResourceManager IEngine.ResourceManager { get => this; }
      event EngineStateHandler IEngine.UIReady { add { } remove { } }
      /// <summary>
      /// Invokes the delegate at once on the calling thread with the given arguments and returns
      /// its result; the async flag is ignored, so the call has finished when this returns.
      /// </summary>
      Object IEngine3.InvokeInPrimaryThread(Delegate dlgt, Object[] args, Boolean async) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// No OEM customization is offered; the Exiting and Initialized events drop their handlers.
      /// </summary>
      IOEMCustomization IEngine3.OEMCustomization { get => null; }
      event ExitingEventHandler IEngine3.Exiting { add { } remove { } }
      event EngineStateHandler IEngine9.Initialized { add { } remove { } }
      /// <summary>
      /// Loads the icon from the manifest resource of type's assembly whose name equals
      /// stResourceName exactly, namespace included.
      /// </summary>
      Icon IResourceManager.GetIcon(Type type, String stResourceName) => new Icon(type.Assembly.GetManifestResourceStream(stResourceName));
      /// <summary>
      /// Bitmaps, cursors and resource objects throw NotSupportedException.
      /// </summary>
      Bitmap IResourceManager.GetBitmap(Type type, String stResourceName) => throw new NotSupportedException();
      Cursor IResourceManager.GetCursor(Type type, String stResourceName) => throw new NotSupportedException();
      Object IResourceManager.GetObject(Type type, String stName) => throw new NotSupportedException();
      Object IResourceManager.GetObject(Type type, String stName, CultureInfo culture) => throw new NotSupportedException();
      /// <summary>
      /// Both string overloads go through GetText; the overload with a culture ignores that
      /// argument and uses the current UI culture.
      /// </summary>
      String IResourceManager.GetString(Type type, String stName) => GetText(type, stName);
      String IResourceManager.GetString(Type type, String stName, CultureInfo culture) => GetText(type, stName);
   }

   /// <summary>The language model utilities (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
   public class TestLanguageModelUtilities : ILanguageModelUtilities2, ILanguageModelUtilities
   {
      /// <summary>
      /// All utility accessors throw on both interface versions.
      /// </summary>
      IPreCompileUtilities ILanguageModelUtilities2.PreCompileUtils { get => throw new NotSupportedException(); }
      ICompileUtilities ILanguageModelUtilities2.CompileUtils { get => throw new NotSupportedException(); }
      IPreCompileUtilities ILanguageModelUtilities.PreCompileUtils { get => throw new NotSupportedException(); }
   }

   /// <summary>The compiler version manager: the newest compiler.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
   public class TestCompilerVersionManager : ICompilerVersionManager6
   {
      /// <summary>
      /// Answers true for any version asked, so any check of the form "compiler at least version x"
      /// passes.
      /// </summary>
      Boolean ICompilerVersionManager6.CompilerVersionGreaterEq(Int32 nMajor, Int32 nMinor, Int32 nServicePack, Int32 nPatch) => true;
      /// <summary>
      /// The version-changed event accepts handlers and never calls them.
      /// </summary>
      event EventHandler<CompilerVersionChangedEventArgs> ICompilerVersionManager6.CompilerVersionChanged { add { } remove { } }
   }

   /// <summary>The simulation manager: no simulation device.</summary>
   [SystemInterface("PELTELOR.ElreVia.Simulation.ISimulationManager")]
   public class TestSimulationManager : ISimulationManager
   {
      /// <summary>
      /// No simulation device identification exists; callers get null.
      /// </summary>
      IDeviceIdentification ISimulationManager.SimulationDeviceIdentification { get => null; }
   }

   /// <summary>The host message service: errors are kept for the tests.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// Static and shared by every test in the process; a test that asserts on it clears it first.
      /// </summary>
      public static readonly System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();
      /// <summary>What the user answers a yes/no prompt.</summary>
      public static PromptResult Answer = PromptResult.No;
      /// <summary>
      /// Only the message text is kept; the key and the arguments are dropped, so assertions
      /// compare stMessage as it was passed.
      /// </summary>
      void IMessageServiceWithKeys.Error(String stMessage, String stMessageKey, Object[] messageArguments) => Errors.Add(stMessage);
      /// <summary>
      /// Warnings and informational messages throw NotSupportedException in the caller rather than
      /// being recorded.
      /// </summary>
      void IMessageServiceWithKeys.Warning(String stMessage, String stMessageKey, Object[] messageArguments) => throw new NotSupportedException();
      void IMessageServiceWithKeys.Information(String stMessage, String stMessageKey, Object[] messageArguments) => throw new NotSupportedException();
      /// <summary>
      /// Every simple prompt returns Answer, whatever its text, choice or default; with Answer set
      /// to Yes, the stack-size prompt is confirmed.
      /// </summary>
      PromptResult IMessageServiceWithKeys.Prompt(String stMessage, PromptChoice choice, PromptResult defaultResult, String stMessageKey, Object[] messageArguments) => Answer;
      /// <summary>
      /// The multi-selection prompt, the prompt with a stored result and the stored-result reset
      /// throw.
      /// </summary>
      PromptResult IMessageServiceWithKeys.Prompt(String stMessage, Object[] items, PromptChoice choice, PromptResult defaultResult, out Boolean[] selection, String stMessageKey, Object[] messageArguments) => throw new NotSupportedException();
      PromptResult IMessageServiceWithKeys.Prompt(String stMessage, PromptChoice choice, PromptResult defaultResult, String stStoreResultText, String stStoredResultKey, String stMessageKey, Object[] messageArguments) => throw new NotSupportedException();
      void IMessageServiceWithKeys.ResetStoredResult(String stStoredResultKey) => throw new NotSupportedException();
   }

   /// <summary>The host's projects: the primary one is set by the tests.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// Static so the tests can set it without an instance; NewTaskConfiguration assigns each
      /// newly loaded project's handle.
      /// </summary>
      public static int PrimaryHandle;
      /// <summary>
      /// Builds a new mock on each read, so two reads give different objects with the same Handle.
      /// </summary>
      public IProject PrimaryProject => GetProjectByHandle(PrimaryHandle);
      /// <summary>
      /// The list holds exactly one project, the primary one.
      /// </summary>
      public IProject[] Projects => new[] { PrimaryProject };
      /// <summary>
      /// Any handle gives a mocked project reporting that handle, with Library false; the handle is
      /// not checked against loaded projects.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Mock.Of<IProject>(p => p.Handle == nProjectHandle && p.Library == false);
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched, AfterPrimaryProjectSwitched;
   }


   /// <summary>The host's IEC scanner, for identifiers only.</summary>
   public class TestScanner : IScanner, IToken
   {
      /// <summary>
      /// Replaced by Initialize; Match always matches against the whole text.
      /// </summary>
      private string _stText;
      /// <summary>
      /// Set by Match; Length and GetIdentifier read it, so they need Match to have run at least
      /// once, because it is null before that.
      /// </summary>
      private string _stIdentifier;
      public TestScanner(string stText) { _stText = stText; }
      public void Initialize(string stText) { _stText = stText; }
      /// <summary>
      /// Accepts only text that is a single identifier: "Main" gives 4 and this as the token, while
      /// "Main 2", "2Main", an empty text or any type other than Ident give 0 and a null token.
      /// bConsume is ignored and no position moves.
      /// </summary>
      public int Match(TokenType type, bool bConsume, out IToken token)
      {
         _stIdentifier = type == TokenType.Ident ? Regex.Match(_stText, "^[A-Za-z_][A-Za-z0-9_]*$").Value : string.Empty;
         // The scanner serves as its own token, so GetIdentifier ignores its argument and returns
         // the identifier from the last Match.
         token = _stIdentifier.Length > 0 ? this : null;
         return _stIdentifier.Length;
      }
      public string GetIdentifier(IToken token) => _stIdentifier;
      /// <summary>
      /// Always Ident, the only token kind Match accepts.
      /// </summary>
      public TokenType Type => TokenType.Ident;
      public int Length => _stIdentifier.Length;
      /// <summary>
      /// Line and offset are always 0, as the scanner tracks no position.
      /// </summary>
      public int SourceLine => 0;
      public int SourceOffset => 0;
      /// <summary>
      /// Stepping to the next token and every other token reader or setting throws
      /// NotSupportedException.
      /// </summary>
      public TokenType GetNext(out IToken token) => throw new NotSupportedException();
      public string GetTokenText(IToken token) => throw new NotSupportedException();
      public void GetDuration(IToken token, out uint nMilliseconds, out bool bOverflow) => throw new NotSupportedException();
      public bool AllowMultipleUnderlines { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      public Operator GetOperator(IToken token) => throw new NotSupportedException();
      public string GetOperatorText(Operator op) => throw new NotSupportedException();
      public void GetConversion(IToken token, out Operator from, out Operator to) => throw new NotSupportedException();
      public void SetPosition(IToken token) => throw new NotSupportedException();
      public string GetSingleByteString(IToken token) => throw new NotSupportedException();
      public string GetPragma(IToken token) => throw new NotSupportedException();
      public IToken CurrentToken => throw new NotSupportedException();
      public bool IncludeWhitespaces { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      public void GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign) => throw new NotSupportedException();
      public void GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow) => throw new NotSupportedException();
      public void GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange) => throw new NotSupportedException();
   }


   /// <summary>The profiler manager (part 407 is not built; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.TaskConfig.IProfilerManager")]
   public class TestProfilerManager : IProfilerManager
   {
      /// <summary>
      /// Getting a profiler for any application throws.
      /// </summary>
      IProfiler IProfilerManager.GetProfiler(Guid AppGuid, int ProjectHandle) => throw new NotSupportedException();
   }


   /// <summary>The input assistant (part 512's dialog is not built; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.InputAssistant.IInputAssistantService")]
   public class TestInputAssistantService : IInputAssistantService
   {
      /// <summary>
      /// Opening the input assistant throws, whatever the categories or formatters passed.
      /// </summary>
      string IInputAssistantService.Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, int nProjectHandle, Guid objectGuid, System.Windows.Forms.IWin32Window owner) => throw new NotSupportedException();
   }

   /// <summary>The input assistant's POU category (not used by these jobs).</summary>
   [TypeGuid("{2B8E4C51-7A03-4F6D-9E12-5C7A1D3F8B40}")]
   public class TestPOUsCategory : IPOUsInputAssistantCategory
   {
      /// <summary>
      /// Every member of the category, setters included, throws NotSupportedException.
      /// </summary>
      Operator[] IPOUsInputAssistantCategory.POUTypes { set => throw new NotSupportedException(); }
      AcceptSignatureEventHandler IPOUsInputAssistantCategory.CallbackSignature { set => throw new NotSupportedException(); }
      string IInputAssistantCategory.Name => throw new NotSupportedException();
      bool IInputAssistantCategory.EnableStructuredView => throw new NotSupportedException();
      bool IInputAssistantCategory2.Sorted => throw new NotSupportedException();
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => throw new NotSupportedException();
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) => throw new NotSupportedException();
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) => throw new NotSupportedException();
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) => throw new NotSupportedException();
      string INamedInputAssistantCategory.Name { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
   }

   /// <summary>The host's binary archive reader (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveReader")]
   public class TestArchiveReader : IArchiveReader
   {
      /// <summary>
      /// Both Initialize overloads, Load and Fill throw, so no archive is read.
      /// </summary>
      void IArchiveReader.Initialize(string stFileName) => throw new NotSupportedException();
      void IArchiveReader.Initialize(System.IO.Stream stream) => throw new NotSupportedException();
      IArchivable IArchiveReader.Load() => throw new NotSupportedException();
      void IArchiveReader.Fill(IArchivable obj) => throw new NotSupportedException();
   }

   /// <summary>The host's binary archive writer (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveWriter")]
   public class TestArchiveWriter : IArchiveWriter
   {
      /// <summary>
      /// Initializing and saving throw, so no archive is written.
      /// </summary>
      void IArchiveWriter.Initialize(string stFileName, System.Text.Encoding encoding) => throw new NotSupportedException();
      void IArchiveWriter.Initialize(System.IO.Stream stream, System.Text.Encoding encoding) => throw new NotSupportedException();
      void IArchiveWriter.Save(IArchivable rootObject) => throw new NotSupportedException();
   }

   /// <summary>The sandbox (not used by these jobs).</summary>
   [SystemInterface("ELREVIA.Engine.ISandboxService")]
   public class TestSandboxService : ELREVIA.Engine.ISandboxService
   {
      /// <summary>
      /// The data path throws; IsSandbox answers false, so code that checks it sees a normal,
      /// non-sandboxed run.
      /// </summary>
      public string CommonAppDataPath => throw new NotSupportedException();
      public bool IsSandbox => false;
   }

   /// <summary>The refactoring service (part 254 is not built; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Refactoring.IRefactoringService")]
   public class TestRefactoringService : IRefactoringService
   {
      /// <summary>
      /// Configuration, factories and both helpers throw; the events drop their handlers, and
      /// PerformRefactoring throws.
      /// </summary>
      IRefactoringConfiguration IRefactoringService.Configuration => throw new NotSupportedException();
      IRefactoringFactories IRefactoringService.Factories => throw new NotSupportedException();
      IRefactoringHelper IRefactoringService.Helper => throw new NotSupportedException();
      IAutomaticRefactoringHelper IRefactoringService.AutomaticRefactoringHelper => throw new NotSupportedException();
      event EventHandler<RefactoringCancelEventArgs> IRefactoringService.RefactoringPreconfiguring { add { } remove { } }
      event EventHandler<RefactoringCollectDependingRefactoringsEventArgs> IRefactoringService.CollectingDependentRefactorings { add { } remove { } }
      event EventHandler<RefactoringCancelEventArgs> IRefactoringService.RefactoringPrepared { add { } remove { } }
      event EventHandler<RefactoringExecutionEventArgs> IRefactoringService.RefactoringPerforming { add { } remove { } }
      event EventHandler<RefactoringExecutionEventArgs> IRefactoringService.RefactoringPerformed { add { } remove { } }
      event EventHandler<RefactoringCommittedEventArgs> IRefactoringService.RefactoringCommitted { add { } remove { } }
      event EventHandler<RefactoringAbortedEventArgs> IRefactoringService.RefactoringAborted { add { } remove { } }
      bool IRefactoringService.PerformRefactoring(IRefactoringOperation operation, IRefactoringUI ui) => throw new NotSupportedException();
   }

   /// <summary>The user management (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.UserManagement.IUserManagement")]
   public class TestUserManagement : IUserManagement
   {
      /// <summary>
      /// User, group, session and permission queries all throw; the authorization event accepts
      /// handlers and never calls them.
      /// </summary>
      IUserList IUserManagement.GetUsers(int nProjectHandle) => throw new NotSupportedException();
      IUserAuthentication IUserManagement.GetAuthentication(int nProjectHandle) => throw new NotSupportedException();
      IGroupList IUserManagement.GetGroups(int nProjectHandle) => throw new NotSupportedException();
      ISession IUserManagement.GetSession(int nProjectHandle) => throw new NotSupportedException();
      IGroup[] IUserManagement.GetGroupsOfUser(int nProjectHandle, Guid userId) => throw new NotSupportedException();
      bool IUserManagement.CheckPermission(int nProjectHandle, IPermissionChecker permissionChecker, Guid permissionId, bool bSilent) => throw new NotSupportedException();
      bool IUserManagement.CheckPermissionForGroup(int nProjectHandle, IPermissionChecker permissionChecker, Guid permissionId, Guid groupId) => throw new NotSupportedException();
      IPermissionCheckerFactory[] IUserManagement.GetAllPermissionCheckerFactories() => throw new NotSupportedException();
      event RequestAuthorizationEventHandler IUserManagement.RequestAuthorization { add { } remove { } }
   }
}
