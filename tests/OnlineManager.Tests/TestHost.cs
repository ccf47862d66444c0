// Doubles of the host services that the online manager's dependency bag asks for and that no part in
// this test's output serves (the IDE host is not rebuilt): inert, each member answers nothing, except the
// engine's primary-thread call. Below them: the host's projects, and a gateway client through which no
// device answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using Moq;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GatewayService;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace OnlineManager.Tests
{
   /// <summary>
   /// Implements the keyed message service with no user interface behind it.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageServiceWithKeys : IMessageServiceWithKeys
   {
      /// <summary>
      /// Errors, warnings and information messages are dropped together with their keys and
      /// arguments; nothing reaches a user or a log.
      /// </summary>
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      /// <summary>
      /// Answers default(PromptResult), the zero value of the enum, and ignores the choice and
      /// defaultResult, so a caller that branches on the answer always takes the branch for that
      /// zero value.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => default;
      /// <summary>
      /// Throws NotSupportedException rather than filling the selection array, so any prompt that
      /// asks for a choice among items stops the caller.
      /// </summary>
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      /// <summary>
      /// Like the first overload: the stored-result text and key are ignored, so no answer is kept
      /// for later prompts.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => default;
      /// <summary>
      /// Nothing is ever stored, so there is nothing to reset.
      /// </summary>
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>
   /// A device manager that knows no devices: info, child, parent and dialog queries answer null,
   /// and the checks answer false.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
   public class TestDeviceManager : IDeviceManager6
   {
      /// <summary>
      /// The empty add and remove accessors drop any handler added here, so it is never called;
      /// DeviceShowException works the same way.
      /// </summary>
      public event DeviceAddressChangingEventHandler DeviceAddressChanging { add { } remove { } }
      public ICreateDeviceDialog GetCreateDeviceDialog(IMetaObject target, IDeviceCatalogueFilter customFilter) => default;
      public void ChangeActiveChildConnector(int projectHandle, Guid deviceGuid, int connectorID) { }
      public bool CheckIOChannelIsUpdated(int nProjectHandle, Guid appGuid, string stChannelVariable) => default;
      public bool IsPLCOpenXMLImport => default;
      public event DeviceShowExeptionHandler DeviceShowException { add { } remove { } }
      public event DeviceCancelEventHandler DeviceUpdating;
      public event DeviceEventHandler DeviceUpdated;
      public event DeviceCancelEventHandler DevicePlugging;
      public event DeviceEventHandler DevicePlugged;
      /// <summary>
      /// Answers null whatever match is passed, so no buffer of devices is ever built.
      /// </summary>
      public IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> match) => default;
      public IEnumerable<IDeviceManagerInfo> GetChildDevices(IConnector parentCon) => default;
      public IDeviceManagerInfo GetParent(IConnector iConnector) => default;
      public IDeviceManagerInfo CreateInfo(IObject iObject) => default;
      public IDeviceManagerInfo CreateInfo(int projectHandle, Guid guid) => default;
   }

   /// <summary>
   /// Every setting path answers null, with or without an overriding default, so no registered
   /// target setting is found through this provider; the tests put their target settings into the
   /// settings manager's list instead.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider")]
   public class TestTargetSettingsProvider : ITargetSettingsProvider
   {
      public IRegisteredTargetSetting GetSetting(string path) => default;
      public IRegisteredTargetSetting GetSetting(string path, object ovrDefaultValue) => default;
   }

   /// <summary>
   /// Registered by type guid rather than as a system interface. Only PritatroByteOrder, which
   /// answers false, and Setup, which ignores the settings it is given, do anything; every code
   /// generation member, Initialize and StartGeneration included, throws NotSupportedException, so
   /// a test that reached code generation would stop at that call instead of going on with made-up
   /// code.
   /// </summary>
   [TypeGuid("{0b7e31c4-5d2a-4f8e-9c61-3a4d5e6f7081}")]
   public class TestCodegenerator : ICodegenerator
   {
      public bool PritatroByteOrder => default;
      public void Setup(ITargetSettings ts) { }

      // The code generation members (these tests compile no code).
      public string[] FunctionsToLinkAlways => throw new NotSupportedException();
      public int ParameterDisplacement => throw new NotSupportedException();
      public void EndGeneration() => throw new NotSupportedException();
      public bool Generate(ICommentStatement comment) => throw new NotSupportedException();
      public bool Generate(IPragmaStatement pragma) => throw new NotSupportedException();
      public bool Generate(ICaseRangeExpression caserange) => throw new NotSupportedException();
      public bool Generate(ICaseLabelStatement caselabel) => throw new NotSupportedException();
      public bool Generate(ILabelStatement label) => throw new NotSupportedException();
      public bool Generate(IJumpStatement gotost) => throw new NotSupportedException();
      public bool Generate(IWhileStatement whilst) => throw new NotSupportedException();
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
      public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType) => throw new NotSupportedException();
      public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type, ref string stFunctionName, ref TypeClass tcWithType) => throw new NotSupportedException();
      public void StartGeneration() => throw new NotSupportedException();
   }

   /// <summary>
   /// The reader opens neither the file nor the stream it is given; Load answers null and Fill
   /// leaves the object unchanged.
   /// </summary>
   [TypeGuid("{1c8f42d5-6e3b-4a9f-8d72-4b5e6f708192}")]
   public class TestArchiveReader : IArchiveReader
   {
      public void Initialize(string stFileName) { }
      public void Initialize(Stream stream) { }
      public IArchivable Load() => default;
      public void Fill(IArchivable obj) { }
   }

   /// <summary>
   /// Nothing is written: the file name, stream and encoding are not used, and Save returns without
   /// touching rootObject.
   /// </summary>
   [TypeGuid("{2d9053e6-7f4c-4bae-9e83-5c6f708192a3}")]
   public class TestArchiveWriter : IArchiveWriter
   {
      public void Initialize(string stFileName, Encoding encoding) { }
      public void Initialize(Stream stream, Encoding encoding) { }
      public void Save(IArchivable rootObject) { }
   }

   /// <summary>
   /// Both utility sets answer null.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
   public class TestLanguageModelUtilities : ILanguageModelUtilities2
   {
      public IPreCompileUtilities PreCompileUtils => default;
      public ICompileUtilities CompileUtils => default;
   }

   /// <summary>
   /// A breakpoint manager with no breakpoints: lists answer null rather than empty arrays,
   /// creation answers null, SetBreakpoint answers false and the four events drop their handlers.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Breakpoints.IBPManager")]
   public class TestBPManager : IBPManager7
   {
      /// <summary>
      /// Hit counts reported for an application are dropped.
      /// </summary>
      public void UpdateBreakpointHitCount(Guid guidApplication, ushort usAreaBP, uint uiOffsetBP, bool bReached, bool bExecuted, int iCurrentHitCount) { }
      /// <summary>
      /// The execution point CRC is 0 for every application.
      /// </summary>
      public uint GetExecutionpointsCRC(Guid guidApplication) => default;
      public IBP5 CreateDataBreakpoint(Guid applicationGuid, int nProjectHandle, string stData, int nDataLength, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat) => default;
      public IBP6 CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, IEnumerable<string> instancePaths, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat) => default;
      public IBP[] GetBreakpoints(Guid applicationGuid) => default;
      public bool SetBreakpoint(IBP ibp) => default;
      public void ClearBreakpoint(IBP ibp) { }
      public IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid) => default;
      public IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid, string stInstancePath) => default;
      /// <summary>
      /// Answers false with both arrays null, so a caller that checks the result finds no
      /// positions.
      /// </summary>
      public bool GetBreakpointPositions(Guid guidApplication, int nProjectHandle, Guid objectGuid, out long[] positions, out int[] lengths) { positions = default; lengths = default; return default; }
      public bool GetImplicitReturnPosition(int nProjectHandle, Guid objectGuid, out long nPosition, out int nLength) { nPosition = default; nLength = default; return default; }
      /// <summary>
      /// Answers false with every out value at its default: handle 0, Guid.Empty, position and
      /// length 0, no instance path or task, hit count 0 and bIsOnStackTop false.
      /// </summary>
      public bool GetStatementOnCallstack(Guid applicationGuid, out int nProjectHandle, out Guid objectGuid, out long nPosition, out int nLength, out string stInstancePath, out string stTask, out int nCurrentHitCount, out bool bIsOnStackTop) { nProjectHandle = default; objectGuid = default; nPosition = default; nLength = default; stInstancePath = default; stTask = default; nCurrentHitCount = default; bIsOnStackTop = default; return default; }
      /// <summary>
      /// No helper is created: the answer is null.
      /// </summary>
      public IBPHelper CreateBreakpointHelper() => default;
      public event BPEventHandler BreakpointSet { add { } remove { } }
      public event BPEventHandler BreakpointCleared { add { } remove { } }
      public event BPEventHandler BreakpointChanged { add { } remove { } }
      public event EventHandler CurrentStatementChanged { add { } remove { } }
   }

   /// <summary>
   /// One class serves both engine interface versions. MessageService and ResourceManager answer
   /// null.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine8, IEngine9
   {
      public event EngineStateHandler UIReady;
      /// <summary>
      /// The mock is made once, when the engine is built, so each read returns the same instance;
      /// OEMCustomization works the same way.
      /// </summary>
      public IFrame Frame { get; } = Mock.Of<IFrame>();
      public IMessageService MessageService => default;
      public IResourceManager ResourceManager => default;
      public event ExitingEventHandler Exiting;
      public IOEMCustomization OEMCustomization { get; } = Mock.Of<IOEMCustomization>();
      // The gateway hands its answers to the primary thread; here they run on the thread that has them.
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// The message service passed in is not kept, so MessageService stays null.
      /// </summary>
      public void SetMessageService(IMessageService messageService) { }
      public event EngineStateHandler ConsoleReady;
      public event EngineStateHandler Initialized;
      public void ReportConsoleReady() { }
   }

   /// <summary>
   /// Declares no members of its own.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.IAddressInfoFactory")]
   public class TestAddressInfoFactory : IAddressInfoFactory
   {
   }

   /// <summary>
   /// One class serves both language model manager versions. Lookups answer null or their default,
   /// while IsUpToDate, Compile and GenerateCode answer true, so any check or build step reports
   /// success without compiling anything.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager30, ILanguageModelManager17
   {
      /// <summary>
      /// Every variable reference answers null, whichever overload is used.
      /// </summary>
      public IVarRef GetVarReference(Guid guidApplication, string stExpression) => default;
      public IVarRef GetVarReference(string stQualifiedExpression) => default;
      public IVarRef GetVarReference(Guid guidApplication, string stExpression, bool bAllowStackVariables) => default;
      public IVarRef GetVarReference(Guid guidApplication, string stSignature, string stExpression, int nPosition, Guid guidObject) => default;
      public IExpressionTypifier CreateTypifier(Guid guidApplication, IScope scope, bool b1, bool b2) => default;
      public void UpdateDownloadContext(Guid guidApplication) { }
      public IVariable GetVariable(string stQualifiedName, bool bIncludeHidden) => default;
      /// <summary>
      /// Throws rather than handing back empty code and data ids; GetCompiledIds and FindSignature
      /// throw in the same way.
      /// </summary>
      public void GetDownloadIds(Guid guidApplication, out Guid codeId, out Guid dataId) => throw new NotSupportedException();
      public IDownloadInfo GetOnlineBootProjectInfo(Guid guidApplication) => default;
      public void UpdateDownloadContext(Guid guidApplication, bool bKeep) { }
      public void UpdateDownloadContextSynchWriteContext(Guid guidApplication) { }
      public void UpdateDownloadContextSynchWriteContext(Guid guidApplication, bool bKeep) { }
      public void CreateBootDuplicate(Guid guidApplication) { }
      public bool GenerateCodeForSystemApp(Guid guidApplication, string stLibraryId) => default;
      /// <summary>
      /// Raw bytes are never converted: the answer is null for any type and byte order, and
      /// ConvertToRaw does the same in the other direction.
      /// </summary>
      public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => default;
      public IApplicationContent BuildApplicationContentFromUpload(byte[] data, bool bPritatroByteOrder, bool bByteSupport) => default;
      public event EventHandler AfterClearAll;
      public event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> SetLibraryPreCompileContextCompletionPostProcess;
      public ISignature6 GetSignatureForPrecompileID(int nPrecompileId) => default;
      public IPreCompileContext GetPrecompileContextOfSignature(ISignature signature) => default;
      public Guid GetApplicationGuidByName(string stApplicationName) => default;
      public void SaveToProject(int nProjectHandle) { }
      public void ClearAll(bool bClearReferenceContexts) { }
      public void RemoveLanguageModelOfProject(string stProjectId) { }
      public IPreCompileContext GetLibraryPrecompileContext(string stProjectId) => default;
      public IPreCompileContext CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) => default;
      /// <summary>
      /// The queued load neither reads the stream nor calls completion, and the two direct loads
      /// below read nothing either.
      /// </summary>
      public void EnqueueSetLibraryPreCompileContextFromArchive(Stream stream, Guid archiveReaderTypeGuid, string stProjectId, ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) { }
      public void SetLibraryPreCompileContextFromArchive(IArchiveReader reader, string stProjectId) { }
      public void SetLibraryPreCompileContextFromArchive(IArchiveReader2 reader, string stProjectId, ISharedDataStorage sharedDataStorage) { }
      public event EventHandler<SignatureChangedEventArgs> SignatureInserted;
      public event EventHandler<SignatureChangedEventArgs> SignatureChanged;
      public event EventHandler<SignatureChangedEventArgs> SignatureDeleted { add { } remove { } }
      public event EventHandler<LibraryContextDeletedEventArgs> LibraryContextDeleted { add { } remove { } }
      public event CompileEventHandler AfterCompile { add { } remove { } }
      public event CompileEventHandler BeforeCompile;
      public event EventHandler AfterLazyLibraryLoad;
      public int PendingLibrariesInLoadQueue => default;
      public ITypeInfo TypeInfo => default;
      public IPreCompileContext[] LibraryContexts => default;
      public ILanguageModelBuilder CreateLanguageModelBuilder() => default;
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => default;
      public IParser CreateParser(IScanner scanner) => default;
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => default;
      public ICompileContext GetCompileContext(Guid guidApplication) => default;
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => default;
      public ISignature FindSignature(Guid guidObject, out IPreCompileContext context) => throw new NotSupportedException();
      public IVariable[] GetAllVariables(ISignature2 signature) => default;
      public IPreCompileContext[] AllPreCompileContexts(bool bApplications, bool bLibraries) => default;
      public bool IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => default;
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) { }
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { }
      public void ForceRebuildAll(Guid guidApplication) { }
      public void ClearDownloadContext(Guid guidApplication) { }
      public bool ExecutionpointLoggingEnabled(Guid guidApplication) => default;
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => default;
      public string GetApplicationNameByGuid(Guid guidApplication) => default;
      public event CompileEventHandler AfterLocation;
      public event EventHandler BeforeClearAll;
      public void ProcessQueuedLibraryPreCompileContexts(bool bWait) { }
      public event SimulationModeChangedEventHandler AfterSimulationModeChanged;
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition) => default;
      public IConverterFromIEC GetConverterFromIEC() => default;
      public ILiteralConverter GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => default;
      /// <summary>
      /// ILanguageModelManager30 declares GetConverterToIEC with the same parameters as the public
      /// one but returning IConverterToIEC instead of ILiteralConverter, so that version is
      /// implemented explicitly, as is the CompiledPOUChanged event; both are reached only through
      /// an ILanguageModelManager30 reference.
      /// </summary>
      event EventHandler<CompiledPOUChangedEventArgs> ILanguageModelManager30.CompiledPOUChanged { add { } remove { } }
      IConverterToIEC ILanguageModelManager30.GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => default;
      public event AddLanguageModelEventHandler AddLateLanguageModel { add { } remove { } }
      public event CompileEventHandler AfterGenerateCode { add { } remove { } }
      public bool IsUpToDate(Guid guidApplication) => true;
      public bool Compile(Guid guidApplication) => true;
      public bool GenerateCode(Guid guidApplication) => true;
      public void GetCompiledIds(Guid guidApplication, out Guid codeId, out Guid dataId) => throw new NotSupportedException();
      /// <summary>
      /// No application has a parent: the answer is Guid.Empty for every guid.
      /// </summary>
      public Guid GetParentApplicationGuid(Guid guidApplication) => Guid.Empty;
      public ISignature GetBaseSignature(ISignature2 signature) => null;
      /// <summary>
      /// A new empty array on each read, never null, so callers can iterate over it without a
      /// check.
      /// </summary>
      public ICompileContext[] ReferenceContexts => new ICompileContext[0];
      public bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags) => false;
      public byte[] ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => default;
   }

   /// <summary>
   /// Every language model service answers null.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
   public class TestLMServiceProvider : ILMServiceProvider3
   {
      public ILMConfigurationService ConfigurationService => default;
      public ITaskLMService TaskLMService => default;
      public ILMCachingService CachingService => default;
      public ILMDownloadedApplicationService DownloadedApplicationService => default;
      public ILMCreatorService CreatorService => default;
      public ILMPreCompileService PreCompileService => default;
      public ILMCompileService CompileService => default;
      public ILMLanguageModelProviderService LanguageModelProviderService => default;
      public ILMPreCompileSmartCodingService PreCompileSmartCodingService => default;
   }

   /// <summary>
   /// CompilerVersionGreaterEq answers false for every version asked, for example 3, 5, 16, 0 as
   /// well as 0, 0, 0, 0.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
   public class TestCompilerVersionManager : ICompilerVersionManager6
   {
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged;
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => default;
   }

   /// <summary>
   /// A device repository without descriptions: identifications, descriptions, collections and XML
   /// answer null, and imports, removals, references and SaveDeviceCache do nothing.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceRepository")]
   public class TestDeviceRepository : IDeviceRepository4
   {
      public IRepositorySourceCollection Sources => default;
      /// <summary>
      /// Answers null for any type, id and version, so no identification is ever built here.
      /// </summary>
      public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) => default;
      public IModuleIdentification CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId) => default;
      public IDeviceIdentification ImportDevice(string stFile, IRepositorySource src) => default;
      public IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath) => default;
      public IVendorDescription ImportVendorDescription(string stFile, IRepositorySource src) => default;
      public IVendorDescription ImportVendorDescription(Stream stream, IRepositorySource src, string stSourcePath) => default;
      public void RemoveDevice(IDeviceIdentification device, IRepositorySource src) { }
      public void RemoveVendorDescription(int nVendorId, IRepositorySource src) { }
      public void AddReference(IDeviceIdentification device, Guid guidObject) { }
      public void RemoveReference(IDeviceIdentification device, Guid guidObject) { }
      public PELTELOR.ElreVia.DeviceObject.IDeviceDescription GetDevice(IDeviceIdentification device) => default;
      /// <summary>
      /// The overloads that would report a source through an out parameter throw
      /// NotSupportedException; GetVendorDescription with a source does the same.
      /// </summary>
      public PELTELOR.ElreVia.DeviceObject.IDeviceDescription GetDevice(IDeviceIdentification device, out IRepositorySource source) => throw new NotSupportedException();
      public IVendorDescription GetVendorDescription(int nVendorId) => default;
      public IVendorDescription GetVendorDescription(int nVendorId, out IRepositorySource source) => throw new NotSupportedException();
      public IDeviceCollection GetAllDevices() => default;
      public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId) => default;
      public IDeviceCollection GetAllDevices(IRepositorySource source) => default;
      public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId, IRepositorySource source) => default;
      public IVendorDescription[] GetAllVendorDescriptions() => default;
      public IVendorDescription[] GetAllVendorDescriptions(IRepositorySource source) => default;
      public XmlReader GetXmlDeviceDescription(IDeviceIdentification device) => default;
      public XmlNode GetXmlDeviceNode(IDeviceIdentification device) => default;
      public XmlNode GetXmlGlobalNode(IDeviceIdentification device, string stNodeName) => default;
      public IDeviceCategory GetDeviceCategory(Guid typeGuid) => default;
      public IDeviceCategory GetDeviceCategory(int nDeviceCategory) => default;
      public IDeviceFamily GetDeviceFamily(string stFamily) => default;
      public PELTELOR.ElreVia.DeviceObject.IDeviceDescription LoadDevice(string stFile) => default;
      public PELTELOR.ElreVia.DeviceObject.IDeviceDescription LoadDevice(Stream stream, string stSourcePath) => default;
      public IVendorDescription LoadVendorDescription(string stFile) => default;
      public IVendorDescription LoadVendorDescription(Stream stream, string stSourcePath) => default;
      public event DescriptionEventHandler DescriptionInstalled, DescriptionUpdated, DescriptionUninstalled;
      public void SaveDeviceCache() { }
      public void RemoveDevice(IDeviceIdentification device, IRepositorySource src, bool bSaveDeviceCache) { }
      public IDeviceIdentification ImportDevice(string stFile, IRepositorySource src, bool bSaveDeviceCache) => default;
      public IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath, bool bSaveDeviceCache) => default;
   }

   /// <summary>
   /// A security manager without certificates: signing and encrypting to a byte array or string
   /// answer null, TlsCommunicationSupport is the zero value of TlsVersion, the warning raisers do
   /// nothing, and the members that would hand back signatures, IVs, certificates or signing times
   /// through out parameters throw NotSupportedException.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Security.ISecurityManager")]
   public class TestSecurityManager : ISecurityManager3
   {
      public byte[] SignBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, byte[] bytesToSign, string stSource) => default;
      public byte[] SignAndEncryptBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2Collection certsForEncryption, byte[] bytesToSignAndEncrypt, string stSource, out byte[] signature) => throw new NotSupportedException();
      public byte[] EncryptBytesAES(X509UseCase useCase, byte[] key, byte[] input, string stSource, out byte[] IV, out byte[] HMAC) => throw new NotSupportedException();
      public void RaiseX509CertificateWarning(object sender, X509CertificateWarningEventArgs e) { }
      public void RaiseX509InvalidSignatureWarning(object sender, X509InvalidSignatureEventArgs e) { }
      public TlsVersion TlsCommunicationSupport => default;
      public ITlsCommunicationValidator GetTlsCommunicationValidator(string stNodeName, IDeviceIdentification ident, Guid objectGuid) => default;
      public event EventHandler<X509CertificateWarningEventArgs> X509CertificateWarning;
      public event EventHandler<X509InvalidSignatureEventArgs> X509InvalidSignatureWarning;
      /// <summary>
      /// Reads answer null and a set is dropped, so CurrentUser stays null whatever is assigned.
      /// </summary>
      public IX509CurrentUser CurrentUser { get => default; set { } }
      public IX509UIProvider X509UIProvider => default;
      public IX509CertificateProvider X509CertificateProvider => default;
      public string SignXml(X509UseCase useCase, X509Certificate2 certWithPrivateKey, string stXmlToSign, string stSource) => default;
      public void VerifySignedXml(X509UseCase useCase, string stSignedXml, string stSource, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) => throw new NotSupportedException();
      public byte[] SignAndEncryptBytesPkcs7(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2 certForEncryption, byte[] bytesToSignAndEncrypt, string stSource) => default;
      public byte[] VerifyAndDecryptBytesPkcs7(X509UseCase useCase, byte[] bytesSignedAndEncrypted, string stSource) => default;
      public void SignFilePkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, string stFileToSign, out DateTime signingTime) => throw new NotSupportedException();
      public void VerifySignedFilePkcs7(X509UseCase useCase, string stFileToVerify, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) => throw new NotSupportedException();
      public byte[] SignBytesPkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, byte[] bytesToSign, string stSource, out DateTime signingTime) => throw new NotSupportedException();
      public void VerifySignedBytesPkcs7(X509UseCase useCase, string stSource, byte[] bytesToVerify, byte[] bytesSignature, out string stSigningInformation, out X509Certificate2Collection certs, out DateTime signingTime) => throw new NotSupportedException();
      public void SaveEncryptedFile(Stream streamToEncrypt, IList<X509Certificate2> circleOfTrust, string stNewFile) { }
      public void SaveEncryptedStream(Stream streamToEncrypt, IList<X509Certificate2> x509CircleOfTrust, Stream outputStream) { }
      public Stream LoadEncryptedFile(X509Certificate2 certWithPrivateKey, string stFileToDecrypt, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates) => throw new NotSupportedException();
      public Stream LoadEncryptedStream(X509Certificate2 certWithPrivateKey, Stream inputStream, string stStreamName, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates) => throw new NotSupportedException();
   }

   /// <summary>
   /// Both factories answer null; the tests build their own GatewayParams before calling
   /// AddGateway.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.GatewayService.IGatewayService")]
   public class TestGatewayService : IGatewayService
   {
      public ITargetDescription2 CreateTargetDescription(IDeviceAddress addrDevice, IDeviceAddress addrParent, uint uiTargetType, uint uiTargetId, uint uiTargetVersion, string stNodeName, string stDeviceName, string stVendorName) => default;
      public IGatewayParams CreateGatewayParams() => default;
   }

   /// <summary>
   /// No application has download or boot project information: both members answer null.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IDownloadInfoProvider")]
   public class TestDownloadInfoProvider : IDownloadInfoProvider
   {
      public IDownloadInfo GetDownloadInfo(Guid ApplicationGuid, bool bOnlineChange) => default;
      public IDownloadInfo GetOfflineBootProjectInfo(Guid ApplicationGuid) => default;
   }

   /// <summary>The host's projects: the primary project is the one a test opened.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// Static, so every test class in the process shares it; -1 means no project is open. Each
      /// test sets it to the handle LoadProject returned, so the project loaded last is the primary
      /// one until another test loads its own.
      /// </summary>
      public static int PrimaryHandle = -1;
      /// <summary>
      /// A new mock on each read, whose Handle is PrimaryHandle at that moment: after a LoadProject
      /// that returned 3 it reports 3, and while the value is -1, or any other negative number, the
      /// answer is null.
      /// </summary>
      public IProject PrimaryProject => PrimaryHandle < 0 ? null : Mock.Of<IProject>(p => p.Handle == PrimaryHandle);
      /// <summary>
      /// Always empty, even after projects have been loaded.
      /// </summary>
      public IProject[] Projects => new IProject[0];
      /// <summary>
      /// Never null: any handle, even one that belongs to no loaded project, gets a mock that
      /// reports that same handle.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Mock.Of<IProject>(p => p.Handle == nProjectHandle);
      /// <summary>
      /// No project function is offered, so IsFunctionAvailable answers false and CallFunction
      /// answers null.
      /// </summary>
      public bool IsFunctionAvailable(string stFunction) => false;
      public XmlDocument CallFunction(string stFunction, XmlDocument xmlInput) => null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched, AfterPrimaryProjectSwitched;
   }

   /// <summary>
   /// A gateway client (gateways and devices are not rebuilt): its one driver reaches a gateway that
   /// connects, and no device behind it answers a scan or a name resolution.
   /// </summary>
   [TypeGuid("{3ea164f7-8a5d-4cbf-8f94-6d708192a3b4}")]
   public class TestGatewayClient : IGatewayClient
   {
      /// <summary>
      /// The guid of this client's only driver; the tests pass it to AddGateway so that the gateway
      /// they add is served by this client.
      /// </summary>
      public static readonly Guid DriverGuid = new Guid("{4fb27508-9b6e-4dc0-90a5-7e8192a3b4c5}");

      /// <summary>The device names the gateway was asked to resolve.</summary>
      public static readonly List<string> NamesAsked = new List<string>();

      /// <summary>
      /// Replaced on every CreateConnection, so it holds the connection made last; the first online
      /// manager test reads its IsConnected after the refused login.
      /// </summary>
      public static TestGatewayConnection LastConnection;

      /// <summary>
      /// Each call builds a new array holding one new driver mock, whose DriverGuid is DriverGuid
      /// and whose name is "Test driver".
      /// </summary>
      public IGatewayDriver[] GetGatewayDrivers() => new[] { Mock.Of<IGatewayDriver>(d => d.DriverGuid == DriverGuid && d.Name == "Test driver") };

      /// <summary>
      /// The assignment both records the new connection and returns it, whatever gateway parameters
      /// are passed.
      /// </summary>
      public IGatewayConnection CreateConnection(IGatewayDriver driver, IGatewayParams parameter) => LastConnection = new TestGatewayConnection(driver);
   }

   /// <summary>
   /// Connecting and disconnecting complete at once and only switch IsConnected; every device
   /// lookup completes later, on a thread of its own, without reporting a device, and CreateChannel
   /// throws.
   /// </summary>
   public class TestGatewayConnection : IGatewayConnection3
   {
      /// <summary>A request of the gateway; those that no device answers complete on the gateway's thread.</summary>
      private sealed class Request : IAsyncResult
      {
         /// <summary>
         /// A completed request is marked both completed and completed synchronously, and a pending
         /// one neither. The wait handle is created already set, so waiting on AsyncWaitHandle
         /// returns at once even while IsCompleted is still false.
         /// </summary>
         public Request(object state, bool bCompleted) { AsyncState = state; IsCompleted = CompletedSynchronously = bCompleted; }
         public object AsyncState { get; }
         public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
         public bool CompletedSynchronously { get; }
         /// <summary>
         /// Settable so that the thread started in NoDeviceAnswers can mark the request complete.
         /// </summary>
         public bool IsCompleted { get; set; }
      }

      public TestGatewayConnection(IGatewayDriver driver) { Driver = driver; }

      public IGatewayDriver Driver { get; }

      public bool IsConnected { get; private set; }

      /// <summary>
      /// The callback is not called: the request comes back already completed synchronously, and
      /// IsConnected is true before the caller sees it.
      /// </summary>
      public IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state)
      {
         IsConnected = true;
         return new Request(state, true);
      }

      /// <summary>
      /// Reports no error, so every connect succeeds.
      /// </summary>
      public void EndConnect(IAsyncResult result) { }

      /// <summary>
      /// IsConnected goes back to false here, which the first online manager test checks after its
      /// refused login; as in BeginConnect, the callback is not called.
      /// </summary>
      public IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state)
      {
         IsConnected = false;
         return new Request(state, true);
      }

      public void EndDisconnect(IAsyncResult result) { }

      /// <summary>
      /// The request is returned still pending; a new thread waits 50 ms, marks it complete and
      /// then calls asyncCallback with it, if one was given. No device callback is ever made, so a
      /// BeginResolveName call, for instance, comes back with IsCompleted false, and about 50 ms
      /// later it is true and the callback has run on that thread, with nothing found.
      /// </summary>
      private static IAsyncResult NoDeviceAnswers(AsyncCallback asyncCallback, object state)
      {
         var request = new Request(state, false);
         new Thread(() =>
         {
            Thread.Sleep(50);
            request.IsCompleted = true;
            asyncCallback?.Invoke(request);
         }).Start();
         return request;
      }

      /// <summary>
      /// deviceCallback is ignored, so the scan finds no device.
      /// </summary>
      public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state) => NoDeviceAnswers(asyncCallback, state);

      public void EndEnumDevices(IAsyncResult asyncResult) { }

      /// <summary>
      /// No channel can be opened: the message carries the address's text, for example "No device
      /// answers at 0001.00A5" for the address mock of the first online manager test.
      /// </summary>
      public IChannel CreateChannel(IDeviceAddress address) => throw new InvalidOperationException("No device answers at " + address);

      /// <summary>
      /// The block driver type, flags and address bits are ignored; resolution finds nothing.
      /// </summary>
      public IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state) => NoDeviceAnswers(asyncCallback, state);

      public void EndResolveBlockDriverAddress(IAsyncResult asyncResult) { }

      /// <summary>
      /// Resolving by address finds nothing, whatever the address bytes.
      /// </summary>
      public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state) => NoDeviceAnswers(asyncCallback, state);

      public void EndResolveAddress(IAsyncResult asyncResult) { }

      /// <summary>
      /// The timeout is ignored as well: the request ends after about 50 ms whatever uiTimeoutMs
      /// says.
      /// </summary>
      public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, uint uiTimeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state) => NoDeviceAnswers(asyncCallback, state);

      /// <summary>
      /// The name is recorded before the request starts, so NamesAsked holds it, "PLC_Safe" for
      /// example, even though the login that asked then fails; the timeout and bFinishWithFirstNode
      /// are ignored.
      /// </summary>
      public IAsyncResult BeginResolveName(string stNodeName, uint uiTimeoutMs, bool bFinishWithFirstNode, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
      {
         TestGatewayClient.NamesAsked.Add(stNodeName);
         return NoDeviceAnswers(asyncCallback, state);
      }

      public void EndResolveName(IAsyncResult asyncResult) { }

      /// <summary>
      /// Timeouts cannot be adjusted: pending requests end on their own after 50 ms.
      /// </summary>
      public void AdjustTimeout(uint uiRemainingTimeoutMs, IAsyncResult result, AdjustTimeoutUseCase usage) { }
   }
}
