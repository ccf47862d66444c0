// Doubles of the host services that the safety online part's dependency bag asks for and that no part in this
// test's output serves (the IDE host is not rebuilt): inert, each member answers nothing. The bag is made when the
// part first reads a host service; only the target settings manager (the stand-in's) is used here.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Safety;

namespace SafetyOnline.Tests
{
   /// <summary>
   /// Each class below names, in its SystemInterface attribute and by its full name, the host
   /// interface it serves. Each keeps no state and has only the implicit parameterless constructor.
   /// All members are explicit interface implementations, so they are reachable only through the
   /// interface, never through the class type.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine3")]
   public class TestEngine : IEngine3
   {
      /// <summary>
      /// Returns null and never calls the delegate, whether async is true or false, so work a
      /// caller hands over to run on the primary thread is silently dropped and any result it
      /// expects is null.
      /// </summary>
      global::System.Object global::PELTELOR.ElreVia.Core.IEngine3.InvokeInPrimaryThread(global::System.Delegate @dlgt, global::System.Object[] @args, global::System.Boolean @async) => default;
      /// <summary>
      /// Null: a caller that reads this customization without a null check throws
      /// NullReferenceException.
      /// </summary>
      global::PELTELOR.ElreVia.Core.IOEMCustomization global::PELTELOR.ElreVia.Core.IEngine3.OEMCustomization { get => default; }
      /// <summary>
      /// Empty add and remove bodies store no handler, so subscribing and unsubscribing always
      /// succeed and the event is never raised; every event in these classes follows this pattern.
      /// </summary>
      event global::PELTELOR.ElreVia.Core.ExitingEventHandler global::PELTELOR.ElreVia.Core.IEngine3.Exiting { add { } remove { } }
      /// <summary>
      /// IEngine members can be implemented explicitly here only because IEngine3 inherits IEngine,
      /// so a cast to either interface works on this object.
      /// </summary>
      global::PELTELOR.ElreVia.Core.Views.IFrame global::PELTELOR.ElreVia.Core.IEngine.Frame { get => default; }
      /// <summary>
      /// The engine's message service is null; the keyed message service further down is a separate
      /// class and is not reachable from here.
      /// </summary>
      global::PELTELOR.ElreVia.Core.IMessageService global::PELTELOR.ElreVia.Core.IEngine.MessageService { get => default; }
      /// <summary>
      /// Null resource manager: any resource lookup through the engine has to cope with no manager
      /// at all.
      /// </summary>
      global::PELTELOR.ElreVia.Core.IResourceManager global::PELTELOR.ElreVia.Core.IEngine.ResourceManager { get => default; }
      /// <summary>
      /// UIReady never fires, so code that waits for the user interface before starting work never
      /// starts it in these tests.
      /// </summary>
      event global::PELTELOR.ElreVia.Core.EngineStateHandler global::PELTELOR.ElreVia.Core.IEngine.UIReady { add { } remove { } }
   }

   /// <summary>
   /// With this online manager no object has an online device, and no login, logout or state change
   /// is ever reported.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
   public class TestOnlineManager : IOnlineManager
   {
      /// <summary>
      /// Null for every object guid, Guid.Empty included.
      /// </summary>
      global::PELTELOR.ElreVia.Core.Online.IOnlineDevice global::PELTELOR.ElreVia.Core.Online.IOnlineManager.GetOnlineDevice(global::System.Guid @objectGuid) => default;
      event global::PELTELOR.ElreVia.Core.Online.AfterApplicationLoginEventHandler global::PELTELOR.ElreVia.Core.Online.IOnlineManager.AfterApplicationLogin { add { } remove { } }
      event global::PELTELOR.ElreVia.Core.Online.AfterApplicationLogoutEventHandler global::PELTELOR.ElreVia.Core.Online.IOnlineManager.AfterApplicationLogout { add { } remove { } }
      event global::PELTELOR.ElreVia.Core.Online.AfterDeviceLoginEventHandler global::PELTELOR.ElreVia.Core.Online.IOnlineManager.AfterDeviceLogin { add { } remove { } }
      event global::PELTELOR.ElreVia.Core.Online.AfterDeviceLogoutEventHandler global::PELTELOR.ElreVia.Core.Online.IOnlineManager.AfterDeviceLogout { add { } remove { } }
      event global::PELTELOR.ElreVia.Core.Online.ApplicationStateChangedEventHandler global::PELTELOR.ElreVia.Core.Online.IOnlineManager.ApplicationStateChanged { add { } remove { } }
   }

   /// <summary>
   /// The attribute names the base IDeviceManager while the class implements IDeviceManager6. The
   /// explicit implementations of IDeviceManager through IDeviceManager5 compile only because
   /// IDeviceManager6 inherits each of them, so casts to any of those versions succeed.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
   public class TestDeviceManager : IDeviceManager6
   {
      event global::PELTELOR.ElreVia.DeviceObject.DeviceAddressChangingEventHandler global::PELTELOR.ElreVia.DeviceObject.IDeviceManager6.DeviceAddressChanging { add { } remove { } }
      /// <summary>
      /// Null: no create-device dialog is offered for any target or filter.
      /// </summary>
      global::PELTELOR.ElreVia.DeviceObject.ICreateDeviceDialog global::PELTELOR.ElreVia.DeviceObject.IDeviceManager2.GetCreateDeviceDialog(global::PELTELOR.ElreVia.Core.Objects.IMetaObject @target, global::PELTELOR.ElreVia.DeviceObject.IDeviceCatalogueFilter @customFilter) => default;
      /// <summary>
      /// Does nothing: the active child connector is not changed for any project handle or device.
      /// </summary>
      void global::PELTELOR.ElreVia.DeviceObject.IDeviceManager3.ChangeActiveChildConnector(global::System.Int32 @projectHandle, global::System.Guid @deviceGuid, global::System.Int32 @connectorID) { }
      /// <summary>
      /// False for every channel, so no I/O channel ever counts as updated.
      /// </summary>
      global::System.Boolean global::PELTELOR.ElreVia.DeviceObject.IDeviceManager4.CheckIOChannelIsUpdated(global::System.Int32 @nProjectHandle, global::System.Guid @appGuid, global::System.String @stChannelVariable) => default;
      /// <summary>
      /// False: callers take the path for no PLCopen XML import in progress.
      /// </summary>
      global::System.Boolean global::PELTELOR.ElreVia.DeviceObject.IDeviceManager5.IsPLCOpenXMLImport { get => default; }
      event global::PELTELOR.ElreVia.DeviceObject.DeviceShowExeptionHandler global::PELTELOR.ElreVia.DeviceObject.IDeviceManager5.DeviceShowException { add { } remove { } }
      /// <summary>
      /// Null, and the match predicate is never called.
      /// </summary>
      global::PELTELOR.ElreVia.DeviceObject.IDeviceManagerBuffer global::PELTELOR.ElreVia.DeviceObject.IDeviceManager.CreateDeviceBuffer(global::System.Predicate<global::PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo> @match) => default;
      /// <summary>
      /// Null rather than an empty sequence: a foreach over the result throws
      /// NullReferenceException.
      /// </summary>
      global::System.Collections.Generic.IEnumerable<global::PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo> global::PELTELOR.ElreVia.DeviceObject.IDeviceManager.GetChildDevices(global::PELTELOR.ElreVia.DeviceObject.IConnector @parentCon) => default;
      global::PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo global::PELTELOR.ElreVia.DeviceObject.IDeviceManager.GetParent(global::PELTELOR.ElreVia.DeviceObject.IConnector @iConnector) => default;
      /// <summary>
      /// Both CreateInfo overloads and GetParent return null, so no object or guid resolves to
      /// device information.
      /// </summary>
      global::PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo global::PELTELOR.ElreVia.DeviceObject.IDeviceManager.CreateInfo(global::PELTELOR.ElreVia.Core.Objects.IObject @iObject) => default;
      global::PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo global::PELTELOR.ElreVia.DeviceObject.IDeviceManager.CreateInfo(global::System.Int32 @projectHandle, global::System.Guid @guid) => default;
      /// <summary>
      /// The cancelling events are never raised, so nothing can veto an update or a plug here; the
      /// matching after-events never fire either.
      /// </summary>
      event global::PELTELOR.ElreVia.DeviceObject.DeviceCancelEventHandler global::PELTELOR.ElreVia.DeviceObject.IDeviceManager.DeviceUpdating { add { } remove { } }
      event global::PELTELOR.ElreVia.DeviceObject.DeviceEventHandler global::PELTELOR.ElreVia.DeviceObject.IDeviceManager.DeviceUpdated { add { } remove { } }
      event global::PELTELOR.ElreVia.DeviceObject.DeviceCancelEventHandler global::PELTELOR.ElreVia.DeviceObject.IDeviceManager.DevicePlugging { add { } remove { } }
      event global::PELTELOR.ElreVia.DeviceObject.DeviceEventHandler global::PELTELOR.ElreVia.DeviceObject.IDeviceManager.DevicePlugged { add { } remove { } }
   }

   /// <summary>
   /// As with the device manager, the attribute names the base interface while the class implements
   /// ILanguageModelManager25; the explicit members of ILanguageModelManager21 and
   /// ILanguageModelManager22 show both are inherited by it.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager25
   {
      /// <summary>
      /// Returns at once whatever bWait is, since nothing is queued.
      /// </summary>
      void global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager25.ProcessQueuedLibraryPreCompileContexts(global::System.Boolean @bWait) { }
      event global::PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager25.AfterLocation { add { } remove { } }
      event global::System.EventHandler global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager25.BeforeClearAll { add { } remove { } }
      /// <summary>
      /// The builder, scanner, parser and typifier factories all return null; no language model can
      /// be built or parsed through this manager.
      /// </summary>
      global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.CreateLanguageModelBuilder() => default;
      global::PELTELOR.ElreVia.Core.LanguageModel.IScanner global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.CreateScanner(global::System.String @stText, global::System.Boolean @b1, global::System.Boolean @b2, global::System.Boolean @b3, global::System.Boolean @b4) => default;
      global::PELTELOR.ElreVia.Core.LanguageModel.IParser global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.CreateParser(global::PELTELOR.ElreVia.Core.LanguageModel.IScanner @scanner) => default;
      global::PELTELOR.ElreVia.Core.LanguageModel.IExpressionTypifier global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.CreateTypifier(global::System.Guid @guidApplication, global::System.Int32 @nPosition, global::System.Boolean @b1, global::System.Boolean @b2) => default;
      /// <summary>
      /// Compile and precompile contexts are null for every application guid.
      /// </summary>
      global::PELTELOR.ElreVia.Core.LanguageModel.ICompileContext global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.GetCompileContext(global::System.Guid @guidApplication) => default;
      global::PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.GetPrecompileContext(global::System.Guid @guidApplication) => default;
      /// <summary>
      /// C# requires the out parameter to be assigned before return, so context is set to null and
      /// the returned signature is null too.
      /// </summary>
      global::PELTELOR.ElreVia.Core.LanguageModel.ISignature global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.FindSignature(global::System.Guid @guidObject, out global::PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext @context) { @context = default; return default; }
      /// <summary>
      /// Arrays here are null, not empty; a caller that reads Length or loops over them throws.
      /// </summary>
      global::PELTELOR.ElreVia.Core.LanguageModel.IVariable[] global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.GetAllVariables(global::PELTELOR.ElreVia.Core.LanguageModel.ISignature2 @signature) => default;
      global::PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext[] global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.AllPreCompileContexts(global::System.Boolean @bApplications, global::System.Boolean @bLibraries) => default;
      /// <summary>
      /// False: no object is ever excluded from the build.
      /// </summary>
      global::System.Boolean global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.IsExcludedFromBuild(global::System.Int32 @nProjectHandle, global::System.Guid @guidObject) => default;
      /// <summary>
      /// The provider is dropped, so a later query for signatures or contexts still returns null
      /// whether bUpdate is set or not.
      /// </summary>
      void global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.PutLanguageModel(global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelProvider @provider, global::System.Boolean @bUpdate) { }
      void global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.RemoveLanguageModelOfObject(global::System.Int32 @nProjectHandle, global::System.Guid @guidObject) { }
      void global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.ForceRebuildAll(global::System.Guid @guidApplication) { }
      void global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.ClearDownloadContext(global::System.Guid @guidApplication) { }
      /// <summary>
      /// False for every application guid.
      /// </summary>
      global::System.Boolean global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.ExecutionpointLoggingEnabled(global::System.Guid @guidApplication) => default;
      global::PELTELOR.ElreVia.Core.LanguageModel.ICompileContext global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.GetReferenceContextIfAvailable(global::System.Guid @guidApplication) => default;
      /// <summary>
      /// Null for every guid; GetApplicationGuidByName below answers Guid.Empty for every name, so
      /// the two never map onto each other.
      /// </summary>
      global::System.String global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.GetApplicationNameByGuid(global::System.Guid @guidApplication) => default;
      /// <summary>
      /// Zero, so code that waits for the library load queue to drain finds it already empty.
      /// </summary>
      global::System.Int32 global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.PendingLibrariesInLoadQueue { get => default; }
      global::PELTELOR.ElreVia.Core.LanguageModel.ITypeInfo global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.TypeInfo { get => default; }
      global::PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext[] global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.LibraryContexts { get => default; }
      event global::System.EventHandler<global::PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventArgs> global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event global::System.EventHandler<global::PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventArgs> global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.SignatureChanged { add { } remove { } }
      event global::PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.BeforeCompile { add { } remove { } }
      event global::System.EventHandler global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21.AfterLazyLibraryLoad { add { } remove { } }
      /// <summary>
      /// Signature lookups by precompile ID and context lookups by signature both return null.
      /// </summary>
      global::PELTELOR.ElreVia.Core.LanguageModel.ISignature6 global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22.GetSignatureForPrecompileID(global::System.Int32 @nPrecompileId) => default;
      global::PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22.GetPrecompileContextOfSignature(global::PELTELOR.ElreVia.Core.LanguageModel.ISignature @signature) => default;
      global::System.Guid global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22.GetApplicationGuidByName(global::System.String @stApplicationName) => default;
      /// <summary>
      /// Saving, clearing and removing change nothing, and neither BeforeClearAll nor AfterClearAll
      /// is raised.
      /// </summary>
      void global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22.SaveToProject(global::System.Int32 @nProjectHandle) { }
      void global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22.ClearAll(global::System.Boolean @bClearReferenceContexts) { }
      void global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22.RemoveLanguageModelOfProject(global::System.String @stProjectId) { }
      /// <summary>
      /// No library context exists for any project id, and a compatibility check returns null for
      /// every master and client pair.
      /// </summary>
      global::PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22.GetLibraryPrecompileContext(global::System.String @stProjectId) => default;
      global::PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22.CheckInterfaceLibraryCompatibility(global::PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext @master, global::PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext @client) => default;
      /// <summary>
      /// Nothing is read from the stream and the completion handler is never called, so callerData
      /// never comes back to the caller.
      /// </summary>
      void global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22.EnqueueSetLibraryPreCompileContextFromArchive(global::System.IO.Stream @stream, global::System.Guid @archiveReaderTypeGuid, global::System.String @stProjectId, global::PELTELOR.ElreVia.Core.Objects.ISharedDataStorage @sharedDataStorage, global::System.EventHandler<global::PELTELOR.ElreVia.Core.LanguageModel.SetLibraryPreCompileContextCompletionEventArgs> @completion, global::System.Object @callerData) { }
      void global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(global::PELTELOR.ElreVia.Core.Objects.IArchiveReader @reader, global::System.String @stProjectId) { }
      void global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(global::PELTELOR.ElreVia.Core.Objects.IArchiveReader2 @reader, global::System.String @stProjectId, global::PELTELOR.ElreVia.Core.Objects.ISharedDataStorage @sharedDataStorage) { }
      event global::System.EventHandler global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22.AfterClearAll { add { } remove { } }
      event global::System.EventHandler<global::PELTELOR.ElreVia.Core.LanguageModel.SetLibraryPreCompileContextCompletionPostProcessEventArgs> global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22.SetLibraryPreCompileContextCompletionPostProcess { add { } remove { } }
   }

   /// <summary>
   /// Every report through this service is dropped, and every prompt answers with the zero value of
   /// PromptResult.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageServiceWithKeys : IMessageServiceWithKeys
   {
      /// <summary>
      /// Error, Warning and Information drop the message, its key and its arguments; nothing is
      /// shown or logged, so tests cannot observe them.
      /// </summary>
      void global::PELTELOR.ElreVia.Core.IMessageServiceWithKeys.Error(global::System.String @stMessage, global::System.String @stMessageKey, params global::System.Object[] @messageArguments) { }
      void global::PELTELOR.ElreVia.Core.IMessageServiceWithKeys.Warning(global::System.String @stMessage, global::System.String @stMessageKey, params global::System.Object[] @messageArguments) { }
      void global::PELTELOR.ElreVia.Core.IMessageServiceWithKeys.Information(global::System.String @stMessage, global::System.String @stMessageKey, params global::System.Object[] @messageArguments) { }
      /// <summary>
      /// Returns default(PromptResult), the enum's zero value, and ignores defaultResult; callers
      /// that branch on the answer take whatever branch that zero value selects.
      /// </summary>
      global::PELTELOR.ElreVia.Core.PromptResult global::PELTELOR.ElreVia.Core.IMessageServiceWithKeys.Prompt(global::System.String @stMessage, global::PELTELOR.ElreVia.Core.PromptChoice @choice, global::PELTELOR.ElreVia.Core.PromptResult @defaultResult, global::System.String @stMessageKey, params global::System.Object[] @messageArguments) => default;
      /// <summary>
      /// The selection array comes back null rather than holding one flag per item.
      /// </summary>
      global::PELTELOR.ElreVia.Core.PromptResult global::PELTELOR.ElreVia.Core.IMessageServiceWithKeys.Prompt(global::System.String @stMessage, global::System.Object[] @items, global::PELTELOR.ElreVia.Core.PromptChoice @choice, global::PELTELOR.ElreVia.Core.PromptResult @defaultResult, out global::System.Boolean[] @selection, global::System.String @stMessageKey, params global::System.Object[] @messageArguments) { @selection = default; return default; }
      /// <summary>
      /// No result is stored under stStoredResultKey, so ResetStoredResult finds nothing to clear,
      /// and a later prompt with the same key still returns the zero value.
      /// </summary>
      global::PELTELOR.ElreVia.Core.PromptResult global::PELTELOR.ElreVia.Core.IMessageServiceWithKeys.Prompt(global::System.String @stMessage, global::PELTELOR.ElreVia.Core.PromptChoice @choice, global::PELTELOR.ElreVia.Core.PromptResult @defaultResult, global::System.String @stStoreResultText, global::System.String @stStoredResultKey, global::System.String @stMessageKey, params global::System.Object[] @messageArguments) => default;
      void global::PELTELOR.ElreVia.Core.IMessageServiceWithKeys.ResetStoredResult(global::System.String @stStoredResultKey) { }
   }

   /// <summary>In the place of 639's default safety colours provider (out of 639 for now), by its type guid.</summary>
   [TypeGuid("{DE65D390-026E-4AC9-B88F-4FA3CE25114E}")]
   public class TestSafetyColorsProvider : ISafetyColorsProvider
   {
      /// <summary>
      /// Colors and Icons return the default of their types, null if they are classes; the provider
      /// holds no colours or icons of its own.
      /// </summary>
      global::PELTELOR.ElreVia.Safety.SafetyColors global::PELTELOR.ElreVia.Safety.ISafetyColorsProvider.Colors { get => default; }
      global::PELTELOR.ElreVia.Safety.SafetyIcons global::PELTELOR.ElreVia.Safety.ISafetyColorsProvider.Icons { get => default; }
   }
}
