// Test helper: the host services that the library manager's dependency bag requires and that no built part
// serves (the IDE host is not rebuilt). Members the tests do not reach throw.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace LibMan.Tests
{
   /// <summary>
   /// Registered with the host under the ILanguageModelManager name. Its query members answer with
   /// empty or neutral values: null contexts, empty context arrays, false and zero. Builders,
   /// parsers and signature lookups throw NotSupportedException.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager22
   {
      /// <summary>
      /// Explicit implementations of ILanguageModelManager21 members; the empty add and remove
      /// bodies discard subscribers, so these events are never raised.
      /// </summary>
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add { } remove { } }
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => throw new NotSupportedException();
      /// <summary>
      /// These write-style calls do nothing, so putting, removing, saving or clearing language
      /// models leaves no state behind.
      /// </summary>
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) { }
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { }
      public void SaveToProject(int nProjectHandle) { }
      public void ClearAll(bool bClearReferenceContexts) { }
      public void RemoveLanguageModelOfProject(string stProjectId) { }
      public bool IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => false;
      /// <summary>
      /// Returns null rather than throwing, so a caller asking for a reference context finds none.
      /// </summary>
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => null;
      /// <summary>
      /// Scanner, parser, typifier and compile-context calls throw, so any path that scans, parses
      /// or compiles fails at its first such call.
      /// </summary>
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => throw new NotSupportedException();
      public IParser CreateParser(IScanner scanner) => throw new NotSupportedException();
      public ISignature6 GetSignatureForPrecompileID(int nPrecompileId) => throw new NotSupportedException();
      public IPreCompileContext GetPrecompileContextOfSignature(ISignature signature) => throw new NotSupportedException();
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => throw new NotSupportedException();
      public ICompileContext GetCompileContext(Guid guidApplication) => throw new NotSupportedException();
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => throw new NotSupportedException();
      /// <summary>
      /// Application name and GUID lookups throw as well; no application table is kept.
      /// </summary>
      public Guid GetApplicationGuidByName(string stApplicationName) => throw new NotSupportedException();
      public string GetApplicationNameByGuid(Guid guidApplication) => throw new NotSupportedException();
      public event CompileEventHandler BeforeCompile { add { } remove { } }
      public event EventHandler AfterLazyLibraryLoad { add { } remove { } }
      /// <summary>
      /// Reports an empty load queue.
      /// </summary>
      public int PendingLibrariesInLoadQueue => 0;
      public ITypeInfo TypeInfo => throw new NotSupportedException();
      /// <summary>
      /// A new empty array on each call, so callers can enumerate without a null check.
      /// </summary>
      public IPreCompileContext[] LibraryContexts => new IPreCompileContext[0];
      public ISignature FindSignature(Guid guidObject, out IPreCompileContext context) => throw new NotSupportedException();
      public IVariable[] GetAllVariables(ISignature2 signature) => throw new NotSupportedException();
      /// <summary>
      /// Empty whatever the two flags ask for.
      /// </summary>
      public IPreCompileContext[] AllPreCompileContexts(bool bApplications, bool bLibraries) => new IPreCompileContext[0];
      public void ForceRebuildAll(Guid guidApplication) { }
      public void ClearDownloadContext(Guid guidApplication) { }
      public bool ExecutionpointLoggingEnabled(Guid guidApplication) => false;
      public event EventHandler AfterClearAll { add { } remove { } }
      public event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> SetLibraryPreCompileContextCompletionPostProcess { add { } remove { } }
      /// <summary>
      /// Null for any library project id: no library precompile context is ever available.
      /// </summary>
      public IPreCompileContext GetLibraryPrecompileContext(string stProjectId) => null;
      public IPreCompileContext CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) => throw new NotSupportedException();
      /// <summary>
      /// Loading library contexts from an archive is not supported, so each of these three calls
      /// throws.
      /// </summary>
      public void EnqueueSetLibraryPreCompileContextFromArchive(System.IO.Stream stream, Guid archiveReaderTypeGuid, string stProjectId, PELTELOR.ElreVia.Core.Objects.ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(PELTELOR.ElreVia.Core.Objects.IArchiveReader reader, string stProjectId) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(PELTELOR.ElreVia.Core.Objects.IArchiveReader2 reader, string stProjectId, PELTELOR.ElreVia.Core.Objects.ISharedDataStorage sharedDataStorage) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
   public class TestCompilerVersionManager : ICompilerVersionManager7
   {
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => true;
      public Version CompilerVersionToUse(int nProjectHandle) => new Version(3, 5, 19, 0);
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
      /// <summary>
      /// Mapping a version to OEM text throws.
      /// </summary>
      public string MapFromInternalToOEMTextSave(Version version) => throw new NotSupportedException();
   }

   /// <summary>
   /// Every service getter throws NotSupportedException, so only the presence of this type under
   /// the ILMServiceProvider name can be used.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
   public class TestLMServiceProvider : ILMServiceProvider2
   {
      public ILMCachingService CachingService => throw new NotSupportedException();
      public ILMDownloadedApplicationService DownloadedApplicationService => throw new NotSupportedException();
      public ILMCreatorService CreatorService => throw new NotSupportedException();
      public ILMPreCompileService PreCompileService => throw new NotSupportedException();
      public ILMCompileService CompileService => throw new NotSupportedException();
      public ILMLanguageModelProviderService LanguageModelProviderService => throw new NotSupportedException();
      public ILMPreCompileSmartCodingService PreCompileSmartCodingService => throw new NotSupportedException();
   }

   /// <summary>
   /// Records every error, warning and information text in the static Messages list, which all
   /// instances share and which nothing here clears; keys and arguments are dropped.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      public static readonly List<string> Messages = new List<string>();
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Messages.Add(stMessage);
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => Messages.Add(stMessage);
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) => Messages.Add(stMessage);
      /// <summary>
      /// Each Prompt returns the default result without asking.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// Returns an all-false selection array as long as items, so items must not be null.
      /// </summary>
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = new bool[items.Length]; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// Nothing is stored, so there is nothing to reset.
      /// </summary>
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>
   /// Every member is an explicit IDeviceManager implementation: the queries throw and the events
   /// ignore subscribers.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
   public class TestDeviceManager : IDeviceManager
   {
      IDeviceManagerBuffer IDeviceManager.CreateDeviceBuffer(Predicate<IDeviceManagerInfo> match) => throw new NotSupportedException();
      IEnumerable<IDeviceManagerInfo> IDeviceManager.GetChildDevices(IConnector parentCon) => throw new NotSupportedException();
      IDeviceManagerInfo IDeviceManager.GetParent(IConnector iConnector) => throw new NotSupportedException();
      IDeviceManagerInfo IDeviceManager.CreateInfo(PELTELOR.ElreVia.Core.Objects.IObject iObject) => throw new NotSupportedException();
      IDeviceManagerInfo IDeviceManager.CreateInfo(int projectHandle, Guid guid) => throw new NotSupportedException();
      event DeviceCancelEventHandler IDeviceManager.DeviceUpdating { add { } remove { } }
      event DeviceEventHandler IDeviceManager.DeviceUpdated { add { } remove { } }
      event DeviceCancelEventHandler IDeviceManager.DevicePlugging { add { } remove { } }
      event DeviceEventHandler IDeviceManager.DevicePlugged { add { } remove { } }
   }

   /// <summary>
   /// Puts common application data in the system temp folder and reports that no sandbox is active.
   /// </summary>
   [SystemInterface("ELREVIA.Engine.ISandboxService")]
   public class TestSandboxService : ELREVIA.Engine.ISandboxService
   {
      public string CommonAppDataPath => System.IO.Path.GetTempPath();
      public bool IsSandbox => false;
   }

   /// <summary>
   /// Found by the host through its TypeGuid; holds whatever version FromString or FromVersion set
   /// last.
   /// </summary>
   [TypeGuid("{5B0C2E55-34D8-4C8B-9E0C-1F2A8E6B7C01}")]
   public class TestVersion : PELTELOR.ElreVia.ProjectInfoObject.IVersion
   {
      private Version _version = new Version(0, 0, 0, 0);
      public int Major => _version.Major;
      public int Minor => _version.Minor;
      public int Build => _version.Build;
      public int Revision => _version.Revision;
      public Version ToVersion() => _version;
      /// <summary>
      /// Version.Parse throws on null or malformed text, and the stored version then stays as it
      /// was.
      /// </summary>
      public void FromString(string stVersion) => _version = Version.Parse(stVersion);
      public void FromVersion(Version version) => _version = version;
   }
}
