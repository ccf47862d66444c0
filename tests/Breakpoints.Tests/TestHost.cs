// Test doubles of the host services and of the parts not built here that the breakpoint manager's and the online
// manager's dependency bags ask for (the host injects one of each); members the jobs tested do not reach throw.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.OnlineUI;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System;

namespace Breakpoints.Tests
{
   /// <summary>
   /// The SystemInterface attribute names the interface by its full name, which is how the
   /// component manager finds this class. The members are implemented explicitly, so they can only
   /// be reached through an IOnlineUIServices reference.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.OnlineUI.IOnlineUIServices")]
   public class TestOnlineUIServices : IOnlineUIServices
   {
      /// <summary>
      /// BeginPreselectOnlineState and EndPreselectOnlineState would bracket a preselection; both
      /// throw, so no bracket can be opened.
      /// </summary>
      void IOnlineUIServices.BeginPreselectOnlineState(OnlineState onlineState) => throw new NotSupportedException();
      void IOnlineUIServices.EndPreselectOnlineState() => throw new NotSupportedException();
      /// <summary>
      /// A method that only throws never returns normally, so C# lets it leave its out parameter
      /// unassigned.
      /// </summary>
      Boolean IOnlineUIServices.SelectOnlineState(Int32 nProjectHandle, Guid objectGuid, out OnlineState onlineState) => throw new NotSupportedException();
      Boolean IOnlineUIServices.SelectOnlineStateFormatted(Int32 nProjectHandle, Guid objectGuid, IInstanceFormatter formatter, out OnlineState onlineState) => throw new NotSupportedException();
   }

   /// <summary>
   /// Stands in for the login service. All four compound-login events accept handlers and drop
   /// them, and every method and the flags property throw.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.OnlineCommands.ILoginService")]
   public class TestLoginService : ILoginService
   {
      /// <summary>
      /// The add and remove accessors are empty: subscribing and unsubscribing succeed, but no
      /// handler is kept, so the event is never raised.
      /// </summary>
      event CompoundLoginStartedHandler ILoginService.CompoundLoginStarted { add { } remove { } }
      event CompoundLoginAbortedHandler ILoginService.CompoundLoginAborted { add { } remove { } }
      event CompoundLoginFinishedHandler ILoginService.CompoundLoginFinished { add { } remove { } }
      event CompoundAfterLoginFinishedHandler ILoginService.CompoundAfterLoginFinished { add { } remove { } }
      /// <summary>
      /// The flags property is getter-only and explicit, and reading it throws just as the methods
      /// do.
      /// </summary>
      LoginServiceFlags ILoginService.ServiceFlags { get => throw new NotSupportedException(); }
      void ILoginService.ConfigureLogin(Object owner, List<Guid> guidApplications, LoginServiceFlags flags, OnlineChangeDialogDelegate dlgOnlineChange, PromptDialogDelegate dlgPromptDialog) => throw new NotSupportedException();
      /// <summary>
      /// BeginLogin throws instead of returning false, so a caller cannot mistake the result for a
      /// refused login.
      /// </summary>
      Boolean ILoginService.BeginLogin(Object owner) => throw new NotSupportedException();
      void ILoginService.EndLogin(Object owner) => throw new NotSupportedException();
   }

   /// <summary>
   /// Archive writer double: neither the file-name nor the stream form of Initialize sets anything
   /// up, and Save throws as well.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveWriter")]
   public class TestArchiveWriter : IArchiveWriter
   {
      void IArchiveWriter.Initialize(String stFileName, Encoding encoding) => throw new NotSupportedException();
      void IArchiveWriter.Initialize(Stream stream, Encoding encoding) => throw new NotSupportedException();
      void IArchiveWriter.Save(IArchivable rootObject) => throw new NotSupportedException();
   }

   /// <summary>
   /// Archive reader double with the same shape: both forms of Initialize, Load and Fill throw, so
   /// no archive is ever read.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveReader")]
   public class TestArchiveReader : IArchiveReader
   {
      void IArchiveReader.Initialize(String stFileName) => throw new NotSupportedException();
      void IArchiveReader.Initialize(Stream stream) => throw new NotSupportedException();
      IArchivable IArchiveReader.Load() => throw new NotSupportedException();
      void IArchiveReader.Fill(IArchivable obj) => throw new NotSupportedException();
   }

   /// <summary>
   /// Registered under ILibraryLoader12 and implements the whole chain of that interface. Each
   /// member is bound to the interface version that declares it, so members with the same name in
   /// different versions get separate bodies.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader12")]
   public class TestLibraryLoader12 : ILibraryLoader12
   {
      /// <summary>
      /// DefaultPlaceholderResolverTypeGuid throws on read instead of returning a guid.
      /// </summary>
      Guid ILibraryLoader12.DefaultPlaceholderResolverTypeGuid { get => throw new NotSupportedException(); }
      String ILibraryLoader12.ResolvePlaceholderLibrary(Int32 projectHandle, Guid appObjectGuid, String placeholderName, String defaultResolution, Boolean considerRedirection, Guid resolverGuid, out String resolutionInfo, out Boolean hasBeenRedirected) => throw new NotSupportedException();
      /// <summary>
      /// ILibraryLoader8's GetReferencedLibraries adds bRecursive and bDoResolution to
      /// ILibraryLoader3's form, so the two are separate explicit members.
      /// </summary>
      String[] ILibraryLoader8.GetReferencedLibraries(Int32 nProjectHandle, Guid applicationObjectGuid, String stTitle, String stCompany, Boolean bRecursive, Boolean bDoResolution) => throw new NotSupportedException();
      String ILibraryLoader8.LoadTemporaryLibrary(IManagedLibrary library, String stPath, out IFileReference fr) => throw new NotSupportedException();
      void ILibraryLoader8.UnloadTemporaryLibrary(String stTemporaryLibraryId) => throw new NotSupportedException();
      /// <summary>
      /// ILibraryLoader9's LoadSystemPlaceholderLibrary adds bLinkAll to the ILibraryLoader6 form
      /// that follows; both throw.
      /// </summary>
      String ILibraryLoader9.LoadSystemPlaceholderLibrary(String stPlaceholderName, String stDefaultResolution, Int32 nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, Boolean bLinkAll) => throw new NotSupportedException();
      /// <summary>
      /// LibrarySetChanged accepts handlers and keeps none, so no change to the library set reaches
      /// a subscriber.
      /// </summary>
      event EventHandler<LibrarySetChangedEventArgs> ILibraryLoader10.LibrarySetChanged { add { } remove { } }
      Stream ILibraryLoader11.GetLanguageModelStreamOfCompiledLibrary(Int32 projectHandle) => throw new NotSupportedException();
      ILibraryResolutionContext ILibraryLoader11.CreateResolutionContext() => throw new NotSupportedException();
      /// <summary>
      /// ILibraryLoader's LoadSystemLibrary takes three parameters, and ILibraryLoader4 adds
      /// bLinkAll in its own overload.
      /// </summary>
      void ILibraryLoader.LoadLibrary(String stDisplayName, Int32 nProjectHandle, Guid applicationObjectGuid, Boolean bSystemLibrary) => throw new NotSupportedException();
      void ILibraryLoader.LoadSystemLibrary(String stDisplayName, Int32 nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      void ILibraryLoader.UnloadSystemLibrary(String stDisplayName, Int32 nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      /// <summary>
      /// GetProjectHandle throws for any path, so no library path resolves to a project handle
      /// here.
      /// </summary>
      Int32 ILibraryLoader2.GetProjectHandle(String stPath) => throw new NotSupportedException();
      Boolean ILibraryLoader3.ParseDisplayName(String stDisplayName, out String stTitle, out String stVersion, out String stCompany) => throw new NotSupportedException();
      String[] ILibraryLoader3.GetReferencedLibraries(Int32 nProjectHandle, Guid applicationObjectGuid, String stTitle, String stCompany) => throw new NotSupportedException();
      Boolean ILibraryLoader3.ReplaceLibrary(Int32 nProjectHandle, Guid applicationObjectGuid, String stDisplayNameExisting, String stDisplayNameNew, Boolean bPromptUser) => throw new NotSupportedException();
      void ILibraryLoader4.LoadSystemLibrary(String stDisplayName, Int32 nProjectHandle, Guid applicationObjectGuid, Boolean bLinkAll) => throw new NotSupportedException();
      /// <summary>
      /// Both loading events of ILibraryLoader5 drop their handlers.
      /// </summary>
      event LoadLibrariesEventHandler ILibraryLoader5.BeforeLoadingAllLibraries { add { } remove { } }
      event LoadLibrariesEventHandler ILibraryLoader5.AfterLoadingAllLibraries { add { } remove { } }
      String ILibraryLoader6.LoadPlaceholderLibrary(String stPlaceholderName, String stDefaultResolution, Int32 nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, Boolean bSystemLibrary) => throw new NotSupportedException();
      String ILibraryLoader6.LoadSystemPlaceholderLibrary(String stPlaceholderName, String stDefaultResolution, Int32 nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => throw new NotSupportedException();
      void ILibraryLoader6.UnloadSystemPlaceholderLibrary(String stPlaceholderName, Int32 nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => throw new NotSupportedException();
      void ILibraryLoader7.ResolveAllLibraries(Int32 nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
   }

   /// <summary>
   /// Utilities double: neither the pre-compile utilities nor the compile utilities can be read.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities2")]
   public class TestLanguageModelUtilities2 : ILanguageModelUtilities2
   {
      IPreCompileUtilities ILanguageModelUtilities2.PreCompileUtils { get => throw new NotSupportedException(); }
      ICompileUtilities ILanguageModelUtilities2.CompileUtils { get => throw new NotSupportedException(); }
   }

   /// <summary>
   /// Registered under version 30 of the language model manager. It also carries the members of
   /// versions 21, 22 and 25, each implemented against the version that declares it.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager30")]
   public class TestLanguageModelManager30 : ILanguageModelManager30
   {
      /// <summary>
      /// Every event of the language model manager, in each version shown, has empty accessors.
      /// Compile, signature, simulation and library notifications therefore never reach a
      /// subscriber.
      /// </summary>
      event EventHandler<CompiledPOUChangedEventArgs> ILanguageModelManager30.CompiledPOUChanged { add { } remove { } }
      event AddLanguageModelEventHandler ILanguageModelManager30.AddLateLanguageModel { add { } remove { } }
      event SimulationModeChangedEventHandler ILanguageModelManager30.AfterSimulationModeChanged { add { } remove { } }
      event CompileEventHandler ILanguageModelManager30.AfterGenerateCode { add { } remove { } }
      event EventHandler<LibraryContextDeletedEventArgs> ILanguageModelManager30.LibraryContextDeleted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager30.SignatureDeleted { add { } remove { } }
      event CompileEventHandler ILanguageModelManager30.AfterCompile { add { } remove { } }
      /// <summary>
      /// ReferenceContexts throws on read, as do TypeInfo, LibraryContexts and
      /// PendingLibrariesInLoadQueue further down.
      /// </summary>
      ICompileContext[] ILanguageModelManager30.ReferenceContexts { get => throw new NotSupportedException(); }
      /// <summary>
      /// GetConverterToIEC throws whatever its flags and display mode are.
      /// </summary>
      IConverterToIEC ILanguageModelManager30.GetConverterToIEC(Boolean b1, Boolean b2, DisplayMode mode) => throw new NotSupportedException();
      Boolean ILanguageModelManager30.IsUpToDate(Guid guidApplication) => throw new NotSupportedException();
      Boolean ILanguageModelManager30.Compile(Guid guidApplication) => throw new NotSupportedException();
      Boolean ILanguageModelManager30.GenerateCode(Guid guidApplication) => throw new NotSupportedException();
      void ILanguageModelManager30.GetCompiledIds(Guid guidApplication, out Guid codeId, out Guid dataId) => throw new NotSupportedException();
      Guid ILanguageModelManager30.GetParentApplicationGuid(Guid guidApplication) => throw new NotSupportedException();
      ISignature ILanguageModelManager30.GetBaseSignature(ISignature2 signature) => throw new NotSupportedException();
      Boolean ILanguageModelManager30.IsHiddenSignature(ISignature signature, GUIHidingFlags flags) => throw new NotSupportedException();
      /// <summary>
      /// These three GetVarReference overloads and the five-argument form below differ only in
      /// their arguments, and all of them throw.
      /// </summary>
      IVarRef ILanguageModelManager30.GetVarReference(Guid guidApplication, String stExpression) => throw new NotSupportedException();
      IVarRef ILanguageModelManager30.GetVarReference(String stQualifiedExpression) => throw new NotSupportedException();
      IVarRef ILanguageModelManager30.GetVarReference(Guid guidApplication, String stExpression, Boolean bAllowStackVariables) => throw new NotSupportedException();
      IExpressionTypifier ILanguageModelManager30.CreateTypifier(Guid guidApplication, IScope scope, Boolean b1, Boolean b2) => throw new NotSupportedException();
      void ILanguageModelManager30.UpdateDownloadContext(Guid guidApplication) => throw new NotSupportedException();
      IVariable ILanguageModelManager30.GetVariable(String stQualifiedName, Boolean bIncludeHidden) => throw new NotSupportedException();
      void ILanguageModelManager30.GetDownloadIds(Guid guidApplication, out Guid codeId, out Guid dataId) => throw new NotSupportedException();
      IDownloadInfo ILanguageModelManager30.GetOnlineBootProjectInfo(Guid guidApplication) => throw new NotSupportedException();
      /// <summary>
      /// The bKeep overloads of UpdateDownloadContext and UpdateDownloadContextSynchWriteContext
      /// sit beside the one-argument forms and throw in the same way.
      /// </summary>
      void ILanguageModelManager30.UpdateDownloadContext(Guid guidApplication, Boolean bKeep) => throw new NotSupportedException();
      void ILanguageModelManager30.UpdateDownloadContextSynchWriteContext(Guid guidApplication) => throw new NotSupportedException();
      void ILanguageModelManager30.UpdateDownloadContextSynchWriteContext(Guid guidApplication, Boolean bKeep) => throw new NotSupportedException();
      void ILanguageModelManager30.CreateBootDuplicate(Guid guidApplication) => throw new NotSupportedException();
      Boolean ILanguageModelManager30.GenerateCodeForSystemApp(Guid guidApplication, String stLibraryId) => throw new NotSupportedException();
      /// <summary>
      /// ConvertRaw throws for any bytes, type and byte order, so no raw value can be converted
      /// through this manager.
      /// </summary>
      Object ILanguageModelManager30.ConvertRaw(Byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      IApplicationContent ILanguageModelManager30.BuildApplicationContentFromUpload(Byte[] data, Boolean bPritatroByteOrder, Boolean bByteSupport) => throw new NotSupportedException();
      IVarRef ILanguageModelManager30.GetVarReference(Guid guidApplication, String stSignature, String stExpression, Int32 nPosition, Guid guidObject) => throw new NotSupportedException();
      event CompileEventHandler ILanguageModelManager25.AfterLocation { add { } remove { } }
      event EventHandler ILanguageModelManager25.BeforeClearAll { add { } remove { } }
      /// <summary>
      /// ProcessQueuedLibraryPreCompileContexts throws whatever bWait says, so no queued library
      /// context is processed.
      /// </summary>
      void ILanguageModelManager25.ProcessQueuedLibraryPreCompileContexts(Boolean bWait) => throw new NotSupportedException();
      event EventHandler ILanguageModelManager22.AfterClearAll { add { } remove { } }
      event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> ILanguageModelManager22.SetLibraryPreCompileContextCompletionPostProcess { add { } remove { } }
      ISignature6 ILanguageModelManager22.GetSignatureForPrecompileID(Int32 nPrecompileId) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager22.GetPrecompileContextOfSignature(ISignature signature) => throw new NotSupportedException();
      Guid ILanguageModelManager22.GetApplicationGuidByName(String stApplicationName) => throw new NotSupportedException();
      void ILanguageModelManager22.SaveToProject(Int32 nProjectHandle) => throw new NotSupportedException();
      void ILanguageModelManager22.ClearAll(Boolean bClearReferenceContexts) => throw new NotSupportedException();
      void ILanguageModelManager22.RemoveLanguageModelOfProject(String stProjectId) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager22.GetLibraryPrecompileContext(String stProjectId) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager22.CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) => throw new NotSupportedException();
      /// <summary>
      /// The completion handler passed here is never called, because the method throws before it
      /// takes the request.
      /// </summary>
      void ILanguageModelManager22.EnqueueSetLibraryPreCompileContextFromArchive(Stream stream, Guid archiveReaderTypeGuid, String stProjectId, ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, Object callerData) => throw new NotSupportedException();
      void ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(IArchiveReader reader, String stProjectId) => throw new NotSupportedException();
      void ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(IArchiveReader2 reader, String stProjectId, ISharedDataStorage sharedDataStorage) => throw new NotSupportedException();
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add { } remove { } }
      event CompileEventHandler ILanguageModelManager21.BeforeCompile { add { } remove { } }
      event EventHandler ILanguageModelManager21.AfterLazyLibraryLoad { add { } remove { } }
      Int32 ILanguageModelManager21.PendingLibrariesInLoadQueue { get => throw new NotSupportedException(); }
      ITypeInfo ILanguageModelManager21.TypeInfo { get => throw new NotSupportedException(); }
      IPreCompileContext[] ILanguageModelManager21.LibraryContexts { get => throw new NotSupportedException(); }
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => throw new NotSupportedException();
      IScanner ILanguageModelManager21.CreateScanner(String stText, Boolean b1, Boolean b2, Boolean b3, Boolean b4) => throw new NotSupportedException();
      IParser ILanguageModelManager21.CreateParser(IScanner scanner) => throw new NotSupportedException();
      IExpressionTypifier ILanguageModelManager21.CreateTypifier(Guid guidApplication, Int32 nPosition, Boolean b1, Boolean b2) => throw new NotSupportedException();
      ICompileContext ILanguageModelManager21.GetCompileContext(Guid guidApplication) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager21.GetPrecompileContext(Guid guidApplication) => throw new NotSupportedException();
      ISignature ILanguageModelManager21.FindSignature(Guid guidObject, out IPreCompileContext context) => throw new NotSupportedException();
      IVariable[] ILanguageModelManager21.GetAllVariables(ISignature2 signature) => throw new NotSupportedException();
      IPreCompileContext[] ILanguageModelManager21.AllPreCompileContexts(Boolean bApplications, Boolean bLibraries) => throw new NotSupportedException();
      /// <summary>
      /// IsExcludedFromBuild throws, so a build-exclusion check cannot be answered by this manager.
      /// </summary>
      Boolean ILanguageModelManager21.IsExcludedFromBuild(Int32 nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      void ILanguageModelManager21.PutLanguageModel(ILanguageModelProvider provider, Boolean bUpdate) => throw new NotSupportedException();
      void ILanguageModelManager21.RemoveLanguageModelOfObject(Int32 nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      void ILanguageModelManager21.ForceRebuildAll(Guid guidApplication) => throw new NotSupportedException();
      void ILanguageModelManager21.ClearDownloadContext(Guid guidApplication) => throw new NotSupportedException();
      Boolean ILanguageModelManager21.ExecutionpointLoggingEnabled(Guid guidApplication) => throw new NotSupportedException();
      ICompileContext ILanguageModelManager21.GetReferenceContextIfAvailable(Guid guidApplication) => throw new NotSupportedException();
      String ILanguageModelManager21.GetApplicationNameByGuid(Guid guidApplication) => throw new NotSupportedException();
   }

   /// <summary>
   /// Message service double that answers one prompt overload. Errors, warnings, information and
   /// the other prompts throw.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageServiceWithKeys : IMessageServiceWithKeys
   {
      /// <summary>The user's answer to a keyed prompt.</summary>
      public static PromptResult PromptAnswer = PromptResult.No;

      /// <summary>
      /// Error, warning and information messages throw, so a code path that would show such a
      /// message fails the test that reaches it.
      /// </summary>
      void IMessageServiceWithKeys.Error(String stMessage, String stMessageKey, params Object[] messageArguments) => throw new NotSupportedException();
      void IMessageServiceWithKeys.Warning(String stMessage, String stMessageKey, params Object[] messageArguments) => throw new NotSupportedException();
      void IMessageServiceWithKeys.Information(String stMessage, String stMessageKey, params Object[] messageArguments) => throw new NotSupportedException();
      /// <summary>
      /// Returns PromptAnswer whatever the message, choice, default result or key are, so
      /// defaultResult has no effect here.
      /// </summary>
      PromptResult IMessageServiceWithKeys.Prompt(String stMessage, PromptChoice choice, PromptResult defaultResult, String stMessageKey, params Object[] messageArguments) => PromptAnswer;
      /// <summary>
      /// The item-selection prompt would have to assign selection, but throwing is allowed because
      /// the method never returns.
      /// </summary>
      PromptResult IMessageServiceWithKeys.Prompt(String stMessage, Object[] items, PromptChoice choice, PromptResult defaultResult, out Boolean[] selection, String stMessageKey, params Object[] messageArguments) => throw new NotSupportedException();
      PromptResult IMessageServiceWithKeys.Prompt(String stMessage, PromptChoice choice, PromptResult defaultResult, String stStoreResultText, String stStoredResultKey, String stMessageKey, params Object[] messageArguments) => throw new NotSupportedException();
      /// <summary>
      /// ResetStoredResult throws, so no stored answer can be reset through this double.
      /// </summary>
      void IMessageServiceWithKeys.ResetStoredResult(String stStoredResultKey) => throw new NotSupportedException();
   }

   /// <summary>
   /// Input assistant double: Invoke throws, so no assistant dialog opens and no text comes back.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.InputAssistant.IInputAssistantService")]
   public class TestInputAssistantService : IInputAssistantService
   {
      String IInputAssistantService.Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, Int32 nProjectHandle, Guid objectGuid, IWin32Window owner) => throw new NotSupportedException();
   }

   /// <summary>
   /// Device manager double: the four device events drop their handlers, and the buffer, parent,
   /// child and info lookups throw.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
   public class TestDeviceManager : IDeviceManager
   {
      event DeviceCancelEventHandler IDeviceManager.DeviceUpdating { add { } remove { } }
      event DeviceEventHandler IDeviceManager.DeviceUpdated { add { } remove { } }
      event DeviceCancelEventHandler IDeviceManager.DevicePlugging { add { } remove { } }
      event DeviceEventHandler IDeviceManager.DevicePlugged { add { } remove { } }
      IDeviceManagerBuffer IDeviceManager.CreateDeviceBuffer(Predicate<IDeviceManagerInfo> match) => throw new NotSupportedException();
      /// <summary>
      /// GetChildDevices throws instead of returning an empty sequence.
      /// </summary>
      IEnumerable<IDeviceManagerInfo> IDeviceManager.GetChildDevices(IConnector parentCon) => throw new NotSupportedException();
      IDeviceManagerInfo IDeviceManager.GetParent(IConnector iConnector) => throw new NotSupportedException();
      IDeviceManagerInfo IDeviceManager.CreateInfo(IObject iObject) => throw new NotSupportedException();
      IDeviceManagerInfo IDeviceManager.CreateInfo(Int32 projectHandle, Guid guid) => throw new NotSupportedException();
   }

   /// <summary>
   /// Device repository double: every lookup, import, removal and reference call throws, and
   /// Sources cannot be read.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceRepository")]
   public class TestDeviceRepository : IDeviceRepository
   {
      IRepositorySourceCollection IDeviceRepository.Sources { get => throw new NotSupportedException(); }
      IDeviceIdentification IDeviceRepository.CreateDeviceIdentification(Int32 nType, String stId, String stVersion) => throw new NotSupportedException();
      IModuleIdentification IDeviceRepository.CreateModuleIdentification(Int32 nType, String stId, String stVersion, String stModuleId) => throw new NotSupportedException();
      IDeviceIdentification IDeviceRepository.ImportDevice(String stFile, IRepositorySource src) => throw new NotSupportedException();
      IDeviceIdentification IDeviceRepository.ImportDevice(Stream stream, IRepositorySource src, String stSourcePath) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository.ImportVendorDescription(String stFile, IRepositorySource src) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository.ImportVendorDescription(Stream stream, IRepositorySource src, String stSourcePath) => throw new NotSupportedException();
      void IDeviceRepository.RemoveDevice(IDeviceIdentification device, IRepositorySource src) => throw new NotSupportedException();
      void IDeviceRepository.RemoveVendorDescription(Int32 nVendorId, IRepositorySource src) => throw new NotSupportedException();
      void IDeviceRepository.AddReference(IDeviceIdentification device, Guid guidObject) => throw new NotSupportedException();
      void IDeviceRepository.RemoveReference(IDeviceIdentification device, Guid guidObject) => throw new NotSupportedException();
      /// <summary>
      /// IDeviceDescription is written with its namespace, which names the DeviceObject type among
      /// the namespaces imported above.
      /// </summary>
      PELTELOR.ElreVia.DeviceObject.IDeviceDescription IDeviceRepository.GetDevice(IDeviceIdentification device) => throw new NotSupportedException();
      PELTELOR.ElreVia.DeviceObject.IDeviceDescription IDeviceRepository.GetDevice(IDeviceIdentification device, out IRepositorySource source) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository.GetVendorDescription(Int32 nVendorId) => throw new NotSupportedException();
      IVendorDescription IDeviceRepository.GetVendorDescription(Int32 nVendorId, out IRepositorySource source) => throw new NotSupportedException();
      IDeviceCollection IDeviceRepository.GetAllDevices() => throw new NotSupportedException();
      IDeviceCollection IDeviceRepository.GetAllDevices(IDeviceIdentification contextDeviceId) => throw new NotSupportedException();
      IDeviceCollection IDeviceRepository.GetAllDevices(IRepositorySource source) => throw new NotSupportedException();
      IDeviceCollection IDeviceRepository.GetAllDevices(IDeviceIdentification contextDeviceId, IRepositorySource source) => throw new NotSupportedException();
      IVendorDescription[] IDeviceRepository.GetAllVendorDescriptions() => throw new NotSupportedException();
      IVendorDescription[] IDeviceRepository.GetAllVendorDescriptions(IRepositorySource source) => throw new NotSupportedException();
      XmlReader IDeviceRepository.GetXmlDeviceDescription(IDeviceIdentification device) => throw new NotSupportedException();
      XmlNode IDeviceRepository.GetXmlDeviceNode(IDeviceIdentification device) => throw new NotSupportedException();
      XmlNode IDeviceRepository.GetXmlGlobalNode(IDeviceIdentification device, String stNodeName) => throw new NotSupportedException();
      IDeviceCategory IDeviceRepository.GetDeviceCategory(Guid typeGuid) => throw new NotSupportedException();
      IDeviceCategory IDeviceRepository.GetDeviceCategory(Int32 nDeviceCategory) => throw new NotSupportedException();
      IDeviceFamily IDeviceRepository.GetDeviceFamily(String stFamily) => throw new NotSupportedException();
   }

   /// <summary>
   /// Registered under the name ILMServiceProvider while implementing ILMServiceProvider3, which
   /// carries the base members too. A lookup by the base name therefore gives an object that a
   /// caller can cast to version 3.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
   public class TestLMServiceProvider3 : ILMServiceProvider3
   {
      ILMConfigurationService ILMServiceProvider3.ConfigurationService { get => throw new NotSupportedException(); }
      ITaskLMService ILMServiceProvider3.TaskLMService { get => throw new NotSupportedException(); }
      /// <summary>
      /// The seven base-version services are implemented against ILMServiceProvider, and each
      /// throws on read.
      /// </summary>
      ILMCachingService ILMServiceProvider.CachingService { get => throw new NotSupportedException(); }
      ILMDownloadedApplicationService ILMServiceProvider.DownloadedApplicationService { get => throw new NotSupportedException(); }
      ILMCreatorService ILMServiceProvider.CreatorService { get => throw new NotSupportedException(); }
      ILMPreCompileService ILMServiceProvider.PreCompileService { get => throw new NotSupportedException(); }
      ILMCompileService ILMServiceProvider.CompileService { get => throw new NotSupportedException(); }
      ILMLanguageModelProviderService ILMServiceProvider.LanguageModelProviderService { get => throw new NotSupportedException(); }
      ILMPreCompileSmartCodingService ILMServiceProvider.PreCompileSmartCodingService { get => throw new NotSupportedException(); }
   }

   /// <summary>
   /// Icon double: all three forms of GetIcon throw.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.InputAssistant.IIntellisenseIconProvidingService")]
   public class TestIntellisenseIconProvidingService : IIntellisenseIconProvidingService
   {
      Icon IIntellisenseIconProvidingService.GetIcon(IIdentifierInfo iii) => throw new NotSupportedException();
      Icon IIntellisenseIconProvidingService.GetIcon(VarFlag eVarFlag) => throw new NotSupportedException();
      Icon IIntellisenseIconProvidingService.GetIcon(IVariable variable, Boolean bInstance) => throw new NotSupportedException();
   }

   /// <summary>
   /// Category double: Name, EnableStructuredView and GetItems throw.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory")]
   public class TestInputAssistantCategory : IInputAssistantCategory
   {
      String IInputAssistantCategory.Name { get => throw new NotSupportedException(); }
      Boolean IInputAssistantCategory.EnableStructuredView { get => throw new NotSupportedException(); }
      IInputAssistantItem[] IInputAssistantCategory.GetItems(Boolean bStructuredView, Int32 nProjectHandle, Guid objectGuid) => throw new NotSupportedException();
   }

   /// <summary>
   /// Code generator double: two members are explicit ICodegenerator implementations, and the rest
   /// are public and throw in the same way.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator")]
   public class TestCodegenerator : ICodegenerator
   {
      Boolean ICodegenerator.PritatroByteOrder { get => throw new NotSupportedException(); }
      /// <summary>
      /// Setup throws, so target settings are never applied to this generator.
      /// </summary>
      void ICodegenerator.Setup(ITargetSettings ts) => throw new NotSupportedException();

      // The code generation members (these tests compile no code).
      public string[] FunctionsToLinkAlways => throw new NotSupportedException();
      /// <summary>
      /// ParameterDisplacement throws on read, just as FunctionsToLinkAlways does.
      /// </summary>
      public int ParameterDisplacement => throw new NotSupportedException();
      public void EndGeneration() => throw new NotSupportedException();
      public bool Generate(ICommentStatement comment) => throw new NotSupportedException();
      public bool Generate(IPragmaStatement pragma) => throw new NotSupportedException();
      public bool Generate(ICaseRangeExpression caserange) => throw new NotSupportedException();
      public bool Generate(ICaseLabelStatement caselabel) => throw new NotSupportedException();
      public bool Generate(ILabelStatement label) => throw new NotSupportedException();
      public bool Generate(IJumpStatement gotost) => throw new NotSupportedException();
      public bool Generate(IWhileStatement whilst) => throw new NotSupportedException();
      /// <summary>
      /// The sequence and compiled-POU forms of Generate return void and the other forms return
      /// bool, yet none of them returns at all.
      /// </summary>
      public void Generate(ISequenceStatement seq) => throw new NotSupportedException();
      public bool Generate(IRepeatStatement repeat) => throw new NotSupportedException();
      public bool Generate(IExitStatement exit) => throw new NotSupportedException();
      public bool Generate(IAssignmentExpression assign) => throw new NotSupportedException();
      public bool Generate(IContinueStatement cont) => throw new NotSupportedException();
      public bool Generate(IForStatement forloop) => throw new NotSupportedException();
      public bool Generate(IExpressionStatement expstat) => throw new NotSupportedException();
      public bool Generate(IConversionExpression conv) => throw new NotSupportedException();
      public bool Generate(ICaseStatement casest) => throw new NotSupportedException();
      public bool Generate(IBreakPointStatement bpstate) => throw new NotSupportedException();
      public bool Generate(IEmptyStatement empty) => throw new NotSupportedException();
      public bool Generate(IThisExpression thisexp, IExpression expInstead) => throw new NotSupportedException();
      public void Generate(ICompiledPOU cpou, bool bKeepCompileInformation) => throw new NotSupportedException();
      public bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type) => throw new NotSupportedException();
      public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am) => throw new NotSupportedException();
      public void GenerateBitAccess(IExpression varexp, ICompiledType ctype, IAccessMode am, int nBitNr) => throw new NotSupportedException();
      public void GenerateCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget) => throw new NotSupportedException();
      public void GenerateDirectAddress(IAddressExpression addr, int iArea, int nAddress, ICompiledType ctype, int nTypeSize, IAccessMode am) => throw new NotSupportedException();
      public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am) => throw new NotSupportedException();
      public void GenerateLiteral(ILiteralExpression literal) => throw new NotSupportedException();
      public void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am) => throw new NotSupportedException();
      public void GenerateVarConstant(IVariableExpression varexp, ILiteralValue literal) => throw new NotSupportedException();
      public void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am) => throw new NotSupportedException();
      public void Initialize(ICodeAdapter codapt, IScope globalScope) => throw new NotSupportedException();
      /// <summary>
      /// Both forms of NeedsExternalFunctionCall take the function name and the type class by ref;
      /// nothing is written to them because they throw first.
      /// </summary>
      public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType) => throw new NotSupportedException();
      public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type, ref string stFunctionName, ref TypeClass tcWithType) => throw new NotSupportedException();
      /// <summary>
      /// StartGeneration and EndGeneration both throw, so no generation run can begin or end.
      /// </summary>
      public void StartGeneration() => throw new NotSupportedException();
   }

   /// <summary>
   /// The class body is empty, so IAddressInfoFactory requires no members to be implemented.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.IAddressInfoFactory")]
   public class TestAddressInfoFactory : IAddressInfoFactory
   {
   }

   /// <summary>
   /// Registered under ICompilerVersionManager while implementing version 6. CompilerVersionChanged
   /// drops its handlers, and the version comparison throws.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
   public class TestCompilerVersionManager6 : ICompilerVersionManager6
   {
      event EventHandler<CompilerVersionChangedEventArgs> ICompilerVersionManager6.CompilerVersionChanged { add { } remove { } }
      Boolean ICompilerVersionManager6.CompilerVersionGreaterEq(Int32 nMajor, Int32 nMinor, Int32 nServicePack, Int32 nPatch) => throw new NotSupportedException();
   }

   /// <summary>
   /// Registered under ISecurityManager and implements versions 1, 2 and 3 explicitly. The
   /// certificate warning events drop their handlers, and every signing, encryption, verification
   /// and TLS call throws.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Security.ISecurityManager")]
   public class TestSecurityManager3 : ISecurityManager3
   {
      /// <summary>
      /// The CMS and AES methods of version 3 take a use case and a source string, like the version
      /// 2 methods, and all of them throw.
      /// </summary>
      Byte[] ISecurityManager3.SignBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, Byte[] bytesToSign, String stSource) => throw new NotSupportedException();
      Byte[] ISecurityManager3.SignAndEncryptBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2Collection certsForEncryption, Byte[] bytesToSignAndEncrypt, String stSource, out Byte[] signature) => throw new NotSupportedException();
      Byte[] ISecurityManager3.EncryptBytesAES(X509UseCase useCase, Byte[] key, Byte[] input, String stSource, out Byte[] IV, out Byte[] HMAC) => throw new NotSupportedException();
      void ISecurityManager3.RaiseX509CertificateWarning(Object sender, X509CertificateWarningEventArgs e) => throw new NotSupportedException();
      void ISecurityManager3.RaiseX509InvalidSignatureWarning(Object sender, X509InvalidSignatureEventArgs e) => throw new NotSupportedException();
      /// <summary>
      /// TlsCommunicationSupport and GetTlsCommunicationValidator come from the base
      /// ISecurityManager.
      /// </summary>
      TlsVersion ISecurityManager.TlsCommunicationSupport { get => throw new NotSupportedException(); }
      ITlsCommunicationValidator ISecurityManager.GetTlsCommunicationValidator(String stNodeName, IDeviceIdentification ident, Guid objectGuid) => throw new NotSupportedException();
      event EventHandler<X509CertificateWarningEventArgs> ISecurityManager2.X509CertificateWarning { add { } remove { } }
      event EventHandler<X509InvalidSignatureEventArgs> ISecurityManager2.X509InvalidSignatureWarning { add { } remove { } }
      /// <summary>
      /// CurrentUser throws on both get and set.
      /// </summary>
      IX509CurrentUser ISecurityManager2.CurrentUser { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      IX509UIProvider ISecurityManager2.X509UIProvider { get => throw new NotSupportedException(); }
      IX509CertificateProvider ISecurityManager2.X509CertificateProvider { get => throw new NotSupportedException(); }
      String ISecurityManager2.SignXml(X509UseCase useCase, X509Certificate2 certWithPrivateKey, String stXmlToSign, String stSource) => throw new NotSupportedException();
      void ISecurityManager2.VerifySignedXml(X509UseCase useCase, String stSignedXml, String stSource, out String stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) => throw new NotSupportedException();
      Byte[] ISecurityManager2.SignAndEncryptBytesPkcs7(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2 certForEncryption, Byte[] bytesToSignAndEncrypt, String stSource) => throw new NotSupportedException();
      Byte[] ISecurityManager2.VerifyAndDecryptBytesPkcs7(X509UseCase useCase, Byte[] bytesSignedAndEncrypted, String stSource) => throw new NotSupportedException();
      void ISecurityManager2.SignFilePkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, String stFileToSign, out DateTime signingTime) => throw new NotSupportedException();
      void ISecurityManager2.VerifySignedFilePkcs7(X509UseCase useCase, String stFileToVerify, out String stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) => throw new NotSupportedException();
      Byte[] ISecurityManager2.SignBytesPkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, Byte[] bytesToSign, String stSource, out DateTime signingTime) => throw new NotSupportedException();
      void ISecurityManager2.VerifySignedBytesPkcs7(X509UseCase useCase, String stSource, Byte[] bytesToVerify, Byte[] bytesSignature, out String stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) => throw new NotSupportedException();
      void ISecurityManager2.SaveEncryptedFile(Stream streamToEncrypt, IList<X509Certificate2> circleOfTrust, String stNewFile) => throw new NotSupportedException();
      void ISecurityManager2.SaveEncryptedStream(Stream streamToEncrypt, IList<X509Certificate2> x509CircleOfTrust, Stream outputStream) => throw new NotSupportedException();
      /// <summary>
      /// The out lists of the LoadEncrypted methods stay unassigned, which C# allows because the
      /// methods throw.
      /// </summary>
      Stream ISecurityManager2.LoadEncryptedFile(X509Certificate2 certWithPrivateKey, String stFileToDecrypt, out IList<X509Certificate2> x509CircleOfTrust, out IList<String> missingCertificates) => throw new NotSupportedException();
      Stream ISecurityManager2.LoadEncryptedStream(X509Certificate2 certWithPrivateKey, Stream inputStream, String stStreamName, out IList<X509Certificate2> x509CircleOfTrust, out IList<String> missingCertificates) => throw new NotSupportedException();
   }

   /// <summary>
   /// Download info double: both the online-change query and the boot-project query throw.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IDownloadInfoProvider")]
   public class TestDownloadInfoProvider : IDownloadInfoProvider
   {
      IDownloadInfo IDownloadInfoProvider.GetDownloadInfo(Guid ApplicationGuid, Boolean bOnlineChange) => throw new NotSupportedException();
      IDownloadInfo IDownloadInfoProvider.GetOfflineBootProjectInfo(Guid ApplicationGuid) => throw new NotSupportedException();
   }

   /// <summary>
   /// Registered under IEngine while implementing version 8, with members of versions 1, 2, 3 and
   /// 7; only Frame and InvokeInPrimaryThread give an answer.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine8 : IEngine8
   {
      void IEngine2.SetMessageService(IMessageService messageService) => throw new NotSupportedException();
      event EngineStateHandler IEngine7.ConsoleReady { add { } remove { } }
      void IEngine7.ReportConsoleReady() => throw new NotSupportedException();
      /// <summary>
      /// UIReady, ConsoleReady and Exiting accept handlers without keeping them, so changes of
      /// engine state never reach a subscriber.
      /// </summary>
      event EngineStateHandler IEngine.UIReady { add { } remove { } }
      // No main window runs in the tests.
      IFrame IEngine.Frame { get => null; }
      IMessageService IEngine.MessageService { get => throw new NotSupportedException(); }
      IResourceManager IEngine.ResourceManager { get => throw new NotSupportedException(); }
      event ExitingEventHandler IEngine3.Exiting { add { } remove { } }
      IOEMCustomization IEngine3.OEMCustomization { get => throw new NotSupportedException(); }
      /// <summary>
      /// Runs the delegate at once on the calling thread with DynamicInvoke and returns its result,
      /// null for a void delegate, whatever async says. An exception thrown by the delegate comes
      /// out wrapped in TargetInvocationException.
      /// </summary>
      Object IEngine3.InvokeInPrimaryThread(Delegate dlgt, Object[] args, Boolean async) => dlgt.DynamicInvoke(args);
   }

   /// <summary>
   /// Project manager double whose only project is the static Primary field set by a test.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// The three primary-project switch events drop their handlers, so setting Primary raises
      /// nothing.
      /// </summary>
      event PrimaryProjectSwitchedEventHandler IProjectManager.PrimaryProjectSwitched { add { } remove { } }
      event PrimaryProjectSwitchedEventHandler IProjectManager.BeforePrimaryProjectSwitched { add { } remove { } }
      event PrimaryProjectSwitchedEventHandler IProjectManager.AfterPrimaryProjectSwitched { add { } remove { } }
      /// <summary>The primary project; none unless a test opens one (the tests' projects are the object manager's).</summary>
      public static IProject Primary;

      /// <summary>
      /// Reads the static field on every call, so a test's change shows at once, and the result is
      /// null when no test has set it.
      /// </summary>
      IProject IProjectManager.PrimaryProject { get => Primary; }
      /// <summary>
      /// Returns a new empty array on each read, so no project is listed even while Primary is set.
      /// </summary>
      IProject[] IProjectManager.Projects { get => new IProject[0]; }
      /// <summary>
      /// Returns null for any handle, including the handles the object manager hands out.
      /// </summary>
      IProject IProjectManager.GetProjectByHandle(Int32 nProjectHandle) => null;
   }

   /// <summary>The source libraries the library manager editor (573, not built) loads for compiled libraries: none here.</summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.IReloadedSourceLibraries")]
   public class TestReloadedSourceLibraries : IReloadedSourceLibraries
   {
      /// <summary>
      /// Reports that no compiled library has a source library.
      /// </summary>
      public bool HasSourceLibrary(int nCompiledProjectHandle) => false;
      /// <summary>
      /// Maps a compiled handle to itself, so asking for a source library handle gives back the
      /// handle passed in.
      /// </summary>
      public int GetSourceLibraryProjectHandle(int nCompiledProjectHandle) => nCompiledProjectHandle;
      /// <summary>
      /// Also returns its argument, so any handle counts as its own compiled library handle.
      /// </summary>
      public int GetCompiledLibraryProjectHandle(int nSourceOrCompiledProjectHandle) => nSourceOrCompiledProjectHandle;
      /// <summary>
      /// Returns -1 for every handle without asking for anything to be loaded.
      /// </summary>
      public int GetSourceLibraryProjectHandleOrAskForLoad(int compiledProjectHandle) => -1;
   }
}
