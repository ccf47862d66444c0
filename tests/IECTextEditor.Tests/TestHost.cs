/*
 * Stub host services that let the component manager resolve the IEC text editor's dependencies
 * inside a test process. Each stub carries a TypeGuid attribute, or SystemInterface for the
 * engine, that identifies it to the component manager. Almost every member implements its
 * interface explicitly and returns default, which is null for references and zero or false for
 * values. Setters and event accessors discard what they receive. There are three exceptions: the
 * language model manager's CreateScanner hands out a TestScanner whose keyword, operator and type
 * lists are empty arrays; the engine supplies a frame, acts as its own resource manager and runs
 * delegates at once on the calling thread; and the browser helper reports a project handle of -1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using _3S.ElreVia.ProjectCompare;
using ELREVIA.OnlineHelp;
using ELREVIA.WhiteParseTrees;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.WatchList;

// The host services the IEC text editor's dependency bag asks for and that no built part serves (online and
// breakpoint managers, the input assistant's categories and formatters, the compiler's scanner and services, the
// watch list, the diff engine, ...). They answer nothing: the jobs tested here do not reach them.
namespace IECTextEditor.Tests
{
   /// <summary>
   /// Declares only IOnlineManager5, but its explicit members for IOnlineManager3 and
   /// IOnlineManager show that the declared interface inherits both. The event accessors keep no
   /// handlers, so no login, logout or state event can ever be raised from here.
   /// </summary>
   [TypeGuid("{CDE78BED-1B75-4E30-9ED3-1ADD6658C17D}")]
   public class TestOnlineManager5 : IOnlineManager5
   {
      IOnlineVarRef IOnlineManager5.CreateWatch(IVarRef varRef) => default;
      /// <summary>
      /// Empty add and remove bodies with no backing delegate: subscribing succeeds and is
      /// forgotten, and unsubscribing never fails.
      /// </summary>
      event OnWritingVariablesEventHandler IOnlineManager5.OnWritingVariables { add { } remove { } }
      event OnForcingVariablesEventHandler IOnlineManager5.OnForcingVariables { add { } remove { } }
      event OnChangingPreparedValuesEventHandler IOnlineManager5.OnChangingPreparedValues { add { } remove { } }
      IOnlineApplication IOnlineManager3.GetApplication(Guid guidApplication) => default;
      IOnlineApplication[] IOnlineManager3.GetLoggedInApplications(bool bIncludeSimulation) => default;
      /// <summary>
      /// IOnlineManager3 declares CreateWatch with the same signature as IOnlineManager5, so each
      /// interface needs its own explicit body; both answer null.
      /// </summary>
      IOnlineVarRef IOnlineManager3.CreateWatch(IVarRef varRef) => default;
      IGateway[] IOnlineManager3.GetGateways() => default;
      IGateway IOnlineManager3.GetGateway(Guid gatewayGuid) => default;
      IGateway IOnlineManager3.GetGateway(string stGatewayName) => default;
      /// <summary>
      /// AddGateway stores nothing, so a later GetGateway or GetGateways call still answers null.
      /// </summary>
      IGateway IOnlineManager3.AddGateway(string stName, Guid driverGuid, IGatewayParams driverParams) => default;
      void IOnlineManager3.RemoveGateway(Guid gatewayGuid) { }
      IGatewayDriver[] IOnlineManager3.GetGatewayDrivers() => default;
      IGatewayDriver IOnlineManager3.GetGatewayDriver(Guid driverGuid) => default;
      IGatewayConfigEditorFactory IOnlineManager3.GetGatewayConfigEditorFactory(Guid driverGuid) => default;
      IOnlineDevice IOnlineManager3.CreateOnlineDevice(string stGatewayName, IDeviceAddress address) => default;
      ITargetDescription IOnlineManager3.CreateTargetDescription(IDeviceAddress address, IDeviceAddress parentAddress, string stName) => default;
      ITargetDescription IOnlineManager3.CreateTargetDescription(IDeviceAddress address, IDeviceAddress parentAddress, string stName, string stTypeName) => default;
      /// <summary>
      /// Every target description factory answers null whatever address, ids or names it receives.
      /// </summary>
      ITargetDescription2 IOnlineManager3.CreateTargetDescription2(IDeviceAddress address, IDeviceAddress parentAddress, uint nType, uint nId, uint nVersion, string stName, string stTypeName, string stVendorName) => default;
      IOnlineDevice IOnlineManager.GetOnlineDevice(Guid objectGuid) => default;
      event AfterApplicationLoginEventHandler IOnlineManager.AfterApplicationLogin { add { } remove { } }
      event AfterApplicationLogoutEventHandler IOnlineManager.AfterApplicationLogout { add { } remove { } }
      event AfterDeviceLoginEventHandler IOnlineManager.AfterDeviceLogin { add { } remove { } }
      event AfterDeviceLogoutEventHandler IOnlineManager.AfterDeviceLogout { add { } remove { } }
      event ApplicationStateChangedEventHandler IOnlineManager.ApplicationStateChanged { add { } remove { } }
   }

   /// <summary>
   /// The POU category's write-only POUTypes and CallbackSignature setters drop their values.
   /// GetItems and IsEmpty answer null and false for any project handle and object.
   /// </summary>
   [TypeGuid("{217834F9-8686-4AD6-92CC-E49F961C4945}")]
   public class TestPOUsInputAssistantCategory : IPOUsInputAssistantCategory
   {
      Operator[] IPOUsInputAssistantCategory.POUTypes { set { } }
      AcceptSignatureEventHandler IPOUsInputAssistantCategory.CallbackSignature { set { } }
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => default;
      string IInputAssistantCategory.Name { get => default; }
      bool IInputAssistantCategory.EnableStructuredView { get => default; }
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) => default;
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) => default;
      bool IInputAssistantCategory2.Sorted { get => default; }
      /// <summary>
      /// Name appears twice: read-only on IInputAssistantCategory and read-write on
      /// INamedInputAssistantCategory. Both getters answer null, and the setter keeps nothing.
      /// </summary>
      string INamedInputAssistantCategory.Name { get => default; set { } }
   }

   /// <summary>
   /// The variables category takes a filter, type classes and two callbacks through setters that
   /// keep none of them, so GetItems has nothing to narrow and answers null.
   /// </summary>
   [TypeGuid("{F091E57A-B3E7-49CE-BD30-59C758B9F73E}")]
   public class TestVariablesInputAssistantCategory2 : IVariablesInputAssistantCategory2
   {
      void IVariablesInputAssistantCategory2.SetFilter(Filter filter) { }
      TypeClass[] IVariablesInputAssistantCategory.typeClasses { set { } }
      AcceptSignatureEventHandler IVariablesInputAssistantCategory.CallbackSignature { set { } }
      AcceptVariableEventHandler IVariablesInputAssistantCategory.CallbackVariable { set { } }
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => default;
      string IInputAssistantCategory.Name { get => default; }
      bool IInputAssistantCategory.EnableStructuredView { get => default; }
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) => default;
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) => default;
      bool IInputAssistantCategory2.Sorted { get => default; }
      string INamedInputAssistantCategory.Name { get => default; set { } }
   }

   /// <summary>
   /// Same shape as the variables category, with three write-only callbacks (signature,
   /// sub-signature and variable), all discarded.
   /// </summary>
   [TypeGuid("{607E4C6A-DF8C-4A39-A746-BB6B590E6AB0}")]
   public class TestInstanceCallsInputAssistantCategory : IInstanceCallsInputAssistantCategory
   {
      AcceptSignatureEventHandler IInstanceCallsInputAssistantCategory.CallbackSignature { set { } }
      AcceptSubSignatureEventHandler IInstanceCallsInputAssistantCategory.CallbackSubSignature { set { } }
      AcceptVariableEventHandler IInstanceCallsInputAssistantCategory.CallbackVariable { set { } }
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => default;
      string IInputAssistantCategory.Name { get => default; }
      bool IInputAssistantCategory.EnableStructuredView { get => default; }
      /// <summary>
      /// SetFlag stores nothing, so GetFlag answers false for every flag, even one just set to
      /// true.
      /// </summary>
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) => default;
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) => default;
      bool IInputAssistantCategory2.Sorted { get => default; }
      string INamedInputAssistantCategory.Name { get => default; set { } }
   }

   /// <summary>
   /// The declaration keyword category has only the base category members, so it is the smallest of
   /// the category stubs.
   /// </summary>
   [TypeGuid("{284243C3-4BCF-458D-A6DB-50541F351112}")]
   public class TestDeclarationKeywordsInputAssistantCategory : IDeclarationKeywordsInputAssistantCategory
   {
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => default;
      string IInputAssistantCategory.Name { get => default; }
      bool IInputAssistantCategory.EnableStructuredView { get => default; }
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) => default;
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) => default;
      bool IInputAssistantCategory2.Sorted { get => default; }
      string INamedInputAssistantCategory.Name { get => default; set { } }
   }

   /// <summary>
   /// The ST implementation keyword category: like the other keyword categories, Sorted and
   /// EnableStructuredView are false and the item list is null.
   /// </summary>
   [TypeGuid("{D89CF94E-CCB9-4B08-8489-36CE3EC7247C}")]
   public class TestSTImplementationKeywordsInputAssistantCategory : ISTImplementationKeywordsInputAssistantCategory
   {
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => default;
      string IInputAssistantCategory.Name { get => default; }
      bool IInputAssistantCategory.EnableStructuredView { get => default; }
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) => default;
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) => default;
      bool IInputAssistantCategory2.Sorted { get => default; }
      string INamedInputAssistantCategory.Name { get => default; set { } }
   }

   /// <summary>
   /// The conversion operator category, with the same empty answers as the keyword categories.
   /// </summary>
   [TypeGuid("{9E40EBF4-A17F-492B-B5A2-5A2E0C6BD018}")]
   public class TestConversionOperatorsInputAssistantCategory : IConversionOperatorsInputAssistantCategory
   {
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => default;
      string IInputAssistantCategory.Name { get => default; }
      bool IInputAssistantCategory.EnableStructuredView { get => default; }
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) => default;
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) => default;
      bool IInputAssistantCategory2.Sorted { get => default; }
      string INamedInputAssistantCategory.Name { get => default; set { } }
   }

   /// <summary>
   /// The categories handed to the builder through its setter are dropped, so GetItems answers null
   /// for any access path.
   /// </summary>
   [TypeGuid("{7321A63A-6EF3-4EEE-8D6A-FC6076B1014A}")]
   public class TestIntelliSenseBuilder : IIntelliSenseBuilder
   {
      IInputAssistantItem[] IIntelliSenseBuilder.GetItems(string stAccessPath, int nProjectHandle, Guid objectGuid) => default;
      IInputAssistantCategory[] IIntelliSenseBuilder.Categories { set { } }
   }

   /// <summary>
   /// The formatter answers null for any signature.
   /// </summary>
   [TypeGuid("{3091ED73-ECAA-4CFC-8BE6-4A0B11A88DD6}")]
   public class TestInputAssistantArgumentsFormatter : IInputAssistantArgumentsFormatter
   {
      string IInputAssistantArgumentsFormatter.FormatString(ISignature signature) => default;
   }

   /// <summary>
   /// The second formatter must also implement the first interface's one-argument FormatString,
   /// which it inherits. Both overloads answer null, and SetFlag keeps nothing.
   /// </summary>
   [TypeGuid("{6EB66597-DE22-426B-80EC-837C3EB331B6}")]
   public class TestInputAssistantArgumentsFormatter2 : IInputAssistantArgumentsFormatter2
   {
      string IInputAssistantArgumentsFormatter2.FormatString(ISignature signature, Guid appGuid) => default;
      void IInputAssistantArgumentsFormatter2.SetFlag(FormatterFlags flag, bool bSetTrue) { }
      string IInputAssistantArgumentsFormatter.FormatString(ISignature signature) => default;
   }

   /// <summary>
   /// Control is null, so a caller that docks the watch list view gets nothing to place. Dispose
   /// has nothing to release.
   /// </summary>
   [TypeGuid("{6E63FD3D-5F9D-4069-A5E3-F278CF585241}")]
   public class TestWatchListView : IWatchListView
   {
      void IWatchListView.Refill() { }
      bool IWatchListView.CanExecuteStandardCommand(Guid commandGuid) => default;
      void IWatchListView.ExecuteStandardCommand(Guid commandGuid) { }
      Control IWatchListView.Control { get => default; }
      Guid IWatchListView.PersistenceGuid { get => default; set { } }
      bool IWatchListView.ReadOnly { get => default; set { } }
      string IWatchListView.InstancePath { get => default; set { } }
      /// <summary>
      /// IDisposable is implemented explicitly, so Dispose is reachable only through an IDisposable
      /// reference or a using statement.
      /// </summary>
      void IDisposable.Dispose() { }
   }

   /// <summary>
   /// The breakpoint manager stub, whose explicit members show that IBPManager7 inherits IBPManager
   /// through IBPManager6. It sets, clears and creates nothing, so breakpoint lookups answer null
   /// and its four events never fire.
   /// </summary>
   [TypeGuid("{8DF2ECB4-7478-4665-9C19-1D0AD32D9B72}")]
   public class TestBPManager7 : IBPManager7
   {
      IBP[] IBPManager7.GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid) => default;
      IBP[] IBPManager7.GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid, string stInstancePath) => default;
      /// <summary>
      /// C# requires every out parameter to be assigned before returning, so each one gets default.
      /// The method reports false with null position and length arrays.
      /// </summary>
      bool IBPManager7.GetBreakpointPositions(Guid guidApplication, int nProjectHandle, Guid objectGuid, out long[] positions, out int[] lengths) { positions = default; lengths = default; return default; }
      bool IBPManager7.GetImplicitReturnPosition(int nProjectHandle, Guid objectGuid, out long nPosition, out int nLength) { nPosition = default; nLength = default; return default; }
      /// <summary>
      /// All eight out values are reset. The false result says there is no current statement,
      /// regardless of the application GUID passed in.
      /// </summary>
      bool IBPManager7.GetStatementOnCallstack(Guid applicationGuid, out int nProjectHandle, out Guid objectGuid, out long nPosition, out int nLength, out string stInstancePath, out string stTask, out int nCurrentHitCount, out bool bIsOnStackTop) { nProjectHandle = default; objectGuid = default; nPosition = default; nLength = default; stInstancePath = default; stTask = default; nCurrentHitCount = default; bIsOnStackTop = default; return default; }
      IBPHelper IBPManager7.CreateBreakpointHelper() => default;
      event BPEventHandler IBPManager7.BreakpointSet { add { } remove { } }
      event BPEventHandler IBPManager7.BreakpointCleared { add { } remove { } }
      event BPEventHandler IBPManager7.BreakpointChanged { add { } remove { } }
      event EventHandler IBPManager7.CurrentStatementChanged { add { } remove { } }
      IBP[] IBPManager.GetBreakpoints(Guid applicationGuid) => default;
      /// <summary>
      /// SetBreakpoint answers false and ClearBreakpoint does nothing, so the breakpoint lists
      /// above stay null.
      /// </summary>
      bool IBPManager.SetBreakpoint(IBP ibp) => default;
      void IBPManager.ClearBreakpoint(IBP ibp) { }
      void IBPManager4.UpdateBreakpointHitCount(Guid guidApplication, ushort usAreaBP, uint uiOffsetBP, bool bReached, bool bExecuted, int iCurrentHitCount) { }
      uint IBPManager4.GetExecutionpointsCRC(Guid guidApplication) => default;
      IBP5 IBPManager5.CreateDataBreakpoint(Guid applicationGuid, int nProjectHandle, string stData, int nDataLength, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat) => default;
      IBP6 IBPManager6.CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, System.Collections.Generic.IEnumerable<string> instancePaths, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat) => default;
   }

   /// <summary>
   /// Auto-declare is never offered: Invoke answers null for any view and preselection.
   /// </summary>
   [TypeGuid("{BB517090-8698-44E2-A311-16A5BF04DBA5}")]
   public class TestAutoDeclareService3 : IAutoDeclareService3
   {
      IAutoDeclare IAutoDeclareService3.Invoke(IEditorView editorView, string stPreselectedType, string stPreselectedVariable) => default;
   }

   /// <summary>
   /// The language model manager stub; its explicit members show that ILanguageModelManager27
   /// inherits versions 22, 21, 16 and 25. Only CreateScanner returns an object. Builders, parsers,
   /// typifiers, contexts, signatures and variable lists all come back null.
   /// </summary>
   [TypeGuid("{2844AC88-548B-4228-98A0-22D668FBAAFD}")]
   public class TestLanguageModelManager27 : ILanguageModelManager27
   {
      IConverterToIEC ILanguageModelManager27.GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => default;
      int ILanguageModelManager27.CalculatePointerSize(Guid guidApplication) => default;
      IVarRef[] ILanguageModelManager27.GetAllVarReferences(Guid objectGuid, string stInstancePath, IPreCompileContext context) => default;
      IVarRef[] ILanguageModelManager27.GetAllVarReferences(Guid objectGuid, Guid guidApplication, string stInstancePath, IPreCompileContext context) => default;
      IVarRef[] ILanguageModelManager27.GetAllFlowVarReferences(Guid objectGuid, Guid guidApplication, string stInstancePath, IPreCompileContext context) => default;
      /// <summary>
      /// False, so a caller that checks this flag sees the precompile information as out of date.
      /// </summary>
      bool ILanguageModelManager27.PrecompileInformationUpToDate { get => default; }
      ISignature6 ILanguageModelManager22.GetSignatureForPrecompileID(int nPrecompileId) => default;
      IPreCompileContext ILanguageModelManager22.GetPrecompileContextOfSignature(ISignature signature) => default;
      Guid ILanguageModelManager22.GetApplicationGuidByName(string stApplicationName) => default;
      void ILanguageModelManager22.SaveToProject(int nProjectHandle) { }
      void ILanguageModelManager22.ClearAll(bool bClearReferenceContexts) { }
      void ILanguageModelManager22.RemoveLanguageModelOfProject(string stProjectId) { }
      IPreCompileContext ILanguageModelManager22.GetLibraryPrecompileContext(string stProjectId) => default;
      IPreCompileContext ILanguageModelManager22.CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) => default;
      void ILanguageModelManager22.EnqueueSetLibraryPreCompileContextFromArchive(Stream stream, Guid archiveReaderTypeGuid, string stProjectId, ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) { }
      void ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(IArchiveReader reader, string stProjectId) { }
      void ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(IArchiveReader2 reader, string stProjectId, ISharedDataStorage sharedDataStorage) { }
      event EventHandler ILanguageModelManager22.AfterClearAll { add { } remove { } }
      event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> ILanguageModelManager22.SetLibraryPreCompileContextCompletionPostProcess { add { } remove { } }
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => default;
      /// <summary>
      /// Each call builds a new TestScanner and ignores the text and the four flags, so scanners
      /// never share state.
      /// </summary>
      IScanner ILanguageModelManager21.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new TestScanner();
      IParser ILanguageModelManager21.CreateParser(IScanner scanner) => default;
      IExpressionTypifier ILanguageModelManager21.CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => default;
      ICompileContext ILanguageModelManager21.GetCompileContext(Guid guidApplication) => default;
      IPreCompileContext ILanguageModelManager21.GetPrecompileContext(Guid guidApplication) => default;
      /// <summary>
      /// The out context is set to null alongside the null signature for any object GUID.
      /// </summary>
      ISignature ILanguageModelManager21.FindSignature(Guid guidObject, out IPreCompileContext context) { context = default; return default; }
      IVariable[] ILanguageModelManager21.GetAllVariables(ISignature2 signature) => default;
      IPreCompileContext[] ILanguageModelManager21.AllPreCompileContexts(bool bApplications, bool bLibraries) => default;
      bool ILanguageModelManager21.IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => default;
      void ILanguageModelManager21.PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) { }
      void ILanguageModelManager21.RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { }
      void ILanguageModelManager21.ForceRebuildAll(Guid guidApplication) { }
      void ILanguageModelManager21.ClearDownloadContext(Guid guidApplication) { }
      /// <summary>
      /// Execution-point logging reads as disabled for every application.
      /// </summary>
      bool ILanguageModelManager21.ExecutionpointLoggingEnabled(Guid guidApplication) => default;
      ICompileContext ILanguageModelManager21.GetReferenceContextIfAvailable(Guid guidApplication) => default;
      string ILanguageModelManager21.GetApplicationNameByGuid(Guid guidApplication) => default;
      int ILanguageModelManager21.PendingLibrariesInLoadQueue { get => default; }
      ITypeInfo ILanguageModelManager21.TypeInfo { get => default; }
      IPreCompileContext[] ILanguageModelManager21.LibraryContexts { get => default; }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add { } remove { } }
      event CompileEventHandler ILanguageModelManager21.BeforeCompile { add { } remove { } }
      event EventHandler ILanguageModelManager21.AfterLazyLibraryLoad { add { } remove { } }
      ISignature[] ILanguageModelManager16.FindSignaturesByName(int nProjectHandle, Guid guidObject, string stName) => default;
      IExprement ILanguageModelManager16.FindExpressionAtSourcePosition(ISourcePosition position, WhatToFind whatToFind, out IPreCompileContext context) { context = default; return default; }
      void ILanguageModelManager25.ProcessQueuedLibraryPreCompileContexts(bool bWait) { }
      event CompileEventHandler ILanguageModelManager25.AfterLocation { add { } remove { } }
      event EventHandler ILanguageModelManager25.BeforeClearAll { add { } remove { } }
   }

   /// <summary>
   /// ScanLine answers null for both the next line context and the token array, whatever line,
   /// context or token-collecting flag it is given.
   /// </summary>
   [TypeGuid("{6224EB5D-FE76-465A-8A4B-3677EB98E2FE}")]
   public class TestLineScanner : ILineScanner
   {
      ILineScannerContext ILineScanner.ScanLine(IScanner scanner, string stLine, ILineScannerContext context, bool bCollectTokens, out ILineScannerToken[] tokens) { tokens = default; return default; }
   }

   [TypeGuid("{5AFCC5CF-C51B-421B-B393-A7A95FACB245}")]
   public class TestToolTipService : IToolTipService
   {
      /// <summary>
      /// No tooltip text is produced, so both the watch box and the symbol info tooltip come back
      /// null.
      /// </summary>
      string IToolTipService.CreateWatchBoxToolTip(IOnlineVarRef onlineVarRef, IVarRef varRef, string stFullValue) => default;
      string IToolTipService.CreateSymbolInfoToolTip(IPreCompileContext context, ISignature signature, IVariable variable) => default;
   }

   /// <summary>
   /// The browser command helper: every selection query answers with null strings and contexts.
   /// </summary>
   [TypeGuid("{9E9B9DA7-77D5-4090-A399-7F1CF38CDB6A}")]
   public class TestBrowserCommandHelper4 : IBrowserCommandHelper4
   {
      void IBrowserCommandHelper3.GetCurrentSelection(WhatToFind expressionTypeToFind, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc) { stExpression = default; objectGuid = default; pcc = default; }
      void IBrowserCommandHelper3.GetCurrentSelection(WhatToFind expressionTypeToFind, out IExpression6 expFound, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc) { expFound = default; stExpression = default; objectGuid = default; pcc = default; }
      /// <summary>
      /// The only out parameter among these stubs given a value other than its default: the project
      /// handle comes back -1, while the expression, object GUID and context are defaults.
      /// </summary>
      void IBrowserCommandHelper3.GetSelectionFromSelectionString(string selectionString, out string expression, out int projectHandle, out Guid objectGuid, out IPreCompileContext pcc) { expression = default; projectHandle = -1; objectGuid = default; pcc = default; }
      string IBrowserCommandHelper4.GetSelectedInstancePath(ISourcePosition sourcePosition, OnlineState onlineState) => default;
      string IBrowserCommandHelper4.GetSelectedType(ISourcePosition sourcePosition, OnlineState onlineState) => default;
   }

   /// <summary>
   /// All three cross-reference lists come back null rather than empty, whatever signature or
   /// variable id is given.
   /// </summary>
   [TypeGuid("{26F94555-481B-412B-B387-9FED71AD3D8A}")]
   public class TestPrecompileCrossReferenceService2 : IPrecompileCrossReferenceService2
   {
      IList<ICrossReferenceNode> IPrecompileCrossReferenceService2.GetSignatureCrossReferences(int nSignatureId) => default;
      IList<ICrossReferenceNode> IPrecompileCrossReferenceService2.GetVariableCrossReferences(int nSignatureId, int nVariableId) => default;
      IList<ICrossReferenceNode> IPrecompileCrossReferenceService2.GetDirectSignatureCrossReferences(int nSignatureId) => default;
   }

   /// <summary>
   /// ContainsDeclaration is false for any text, and the structure-initialisation access path is
   /// null.
   /// </summary>
   [TypeGuid("{C7D79779-CD40-4677-AEF9-F4975072BBE0}")]
   public class TestIntellisenseHelper : IIntellisenseHelper
   {
      bool IIntellisenseHelper.ContainsDeclaration(string stText) => default;
      string IIntellisenseHelper.DetermineAccessPathInCaseOfStructureInitialization(string stDeclarationSnippet) => default;
   }

   /// <summary>
   /// All three GetIcon overloads answer null.
   /// </summary>
   [TypeGuid("{662C7DB6-2DED-47A4-9B65-126C5FA067B6}")]
   public class TestIntellisenseIconProvidingService : IIntellisenseIconProvidingService
   {
      Icon IIntellisenseIconProvidingService.GetIcon(IIdentifierInfo iii) => default;
      Icon IIntellisenseIconProvidingService.GetIcon(VarFlag eVarFlag) => default;
      Icon IIntellisenseIconProvidingService.GetIcon(IVariable variable, bool bInstance) => default;
   }

   /// <summary>
   /// LeadsToLibrary reports false and sets the library search string to null.
   /// </summary>
   [TypeGuid("{A2C84A46-AC73-4C84-B52E-F6D1D38EFD8D}")]
   public class TestOnlineHelpUtilities : IOnlineHelpUtilities
   {
      bool IOnlineHelpUtilities.LeadsToLibrary(IExprement exprement, Guid gSourceObject, out string librarySearch) { librarySearch = default; return default; }
   }

   /// <summary>
   /// The token list is null for any text, not an empty list.
   /// </summary>
   [TypeGuid("{47983A05-C5BA-4A66-BD39-909089E325FE}")]
   public class TestWhiteParserService2 : IWhiteParserService2
   {
      IList<IWhiteToken> IWhiteParserService2.GetTokenList(string stText) => default;
   }

   /// <summary>The host engine: a frame without views; its resource manager hands out the name of a text and no icons.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine10")]
   public class TestEngine10 : IEngine10, IResourceManager
   {
      /// <summary>
      /// The initializer runs once per engine, so every read returns the same TestFrame.
      /// </summary>
      public IFrame Frame { get; } = new TestFrame();
      public IMessageService MessageService => null;
      /// <summary>
      /// The engine acts as its own resource manager, so the GetString, GetIcon and GetObject
      /// members below serve the resource manager interface.
      /// </summary>
      public IResourceManager ResourceManager => this;
      public IOEMCustomization OEMCustomization => null;
      /// <summary>
      /// Runs the delegate at once on the calling thread through DynamicInvoke, ignoring bAsync,
      /// and returns its result. An exception thrown by the delegate arrives wrapped in
      /// TargetInvocationException.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event EngineStateHandler UIReady { add { } remove { } }
      public event ExitingEventHandler Exiting { add { } remove { } }
      /// <summary>
      /// Hands back the requested name as the text, so GetString(type, "Save") gives "Save"; the
      /// type and the culture are ignored.
      /// </summary>
      public string GetString(Type type, string stName) => stName;
      public string GetString(Type type, string stName, System.Globalization.CultureInfo culture) => stName;
      /// <summary>
      /// No images, cursors or resource objects are available: these answer null for any type and
      /// name.
      /// </summary>
      public Icon GetIcon(Type type, string stResourceName) => null;
      public Bitmap GetBitmap(Type type, string stResourceName) => null;
      public Cursor GetCursor(Type type, string stResourceName) => null;
      public object GetObject(Type type, string stName) => null;
      public object GetObject(Type type, string stName, System.Globalization.CultureInfo culture) => null;
   }

   /// <summary>The compiler's scanner (not rebuilt): a language without keywords, operators or types.</summary>
   public class TestScanner : IScanner2
   {
      /// <summary>
      /// TestScanner has no TypeGuid attribute and is created by the language model manager stub's
      /// CreateScanner. Keywords, operators, data types and conversion operators come back as new
      /// empty arrays on each call, so callers can loop over them without a null check.
      /// </summary>
      Operator[] IScanner2.GetKeywords(IECLanguage language) => new Operator[0];
      Operator[] IScanner2.GetOperators(IECLanguage language) => new Operator[0];
      Operator[] IScanner2.GetDataTypes() => new Operator[0];
      IEnumerable<string> IScanner2.GetConversionOperators() => new string[0];
      bool IScanner2.IncludePositionPragmas { get => default; set { } }
      int IScanner2.SourceOffset { get => default; }
      Operator IScanner.GetOperator(IToken token) => default;
      string IScanner.GetOperatorText(Operator op) => default;
      void IScanner.SetPosition(IToken token) { }
      string IScanner.GetSingleByteString(IToken token) => default;
      string IScanner.GetPragma(IToken token) => default;
      /// <summary>
      /// GetNext returns the enum's zero value with a null token, whatever text was given to
      /// Initialize.
      /// </summary>
      TokenType IScanner.GetNext(out IToken token) { token = default; return default; }
      string IScanner.GetIdentifier(IToken token) => default;
      /// <summary>
      /// Initialize ignores its text, and SetPosition keeps no position, so the scanner holds no
      /// state at all.
      /// </summary>
      void IScanner.Initialize(string stText) { }
      int IScanner.Match(TokenType type, bool bConsume, out IToken token) { token = default; return default; }
      void IScanner.GetDuration(IToken token, out uint nMilliseconds, out bool bOverflow) { nMilliseconds = default; bOverflow = default; }
      string IScanner.GetTokenText(IToken token) => default;
      /// <summary>
      /// Every literal decoder assigns its out values to default, as C# requires of out parameters,
      /// and reports no sign, brackets or overflow.
      /// </summary>
      void IScanner.GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign) { ulValue = default; bHasBrackets = default; typePrefix = default; bHasSign = default; }
      void IScanner.GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow) { ulNanoseconds = default; bOverflow = default; }
      void IScanner.GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange) { value = default; typeOperator = default; bOutOfRange = default; }
      void IScanner.GetConversion(IToken token, out Operator from, out Operator to) { from = default; to = default; }
      IToken IScanner.CurrentToken { get => default; }
      bool IScanner.AllowMultipleUnderlines { get => default; set { } }
      bool IScanner.IncludeWhitespaces { get => default; set { } }
   }

   /// <summary>The host's main window (not rebuilt): it holds no views.</summary>
   public class TestFrame : IFrame
   {
      /// <summary>
      /// The frame opens no editor views, so the tests build their views themselves through the
      /// factories.
      /// </summary>
      IEditorView IFrame.OpenEditorView(IMetaObjectStub metaObject, Guid factoryGuid, string stInstanceData) => default;
      /// <summary>
      /// The view lists are null rather than empty arrays, for any object stub or handle.
      /// </summary>
      IEditorView[] IFrame.GetEditorViews() => default;
      IEditorView[] IFrame.GetEditorViews(IMetaObjectStub metaObject) => default;
      IEditorView[] IFrame.GetEditorViews(int nProjectHandle, Guid objectGuid) => default;
      IView IFrame.OpenView(Guid factoryGuid, string stInstanceData) => default;
      void IFrame.CloseView(IView view) { }
      IView[] IFrame.GetViews() => default;
      IView[] IFrame.GetViews(Guid factoryGuid) => default;
      void IFrame.UpdateCaption(IView view) { }
      /// <summary>
      /// StartLengthyOperation answers null, so no progress callback is available for long
      /// operations.
      /// </summary>
      IProgressCallback IFrame.StartLengthyOperation() => default;
      void IFrame.DisplayContextMenu(Guid defaultCommandGuid, Guid[] additionalCommandGuids, ContextMenuFilterCallback filterCallback, Control control, Point clientPos) { }
      Guid IFrame.SelectEditorViewFactory(IMetaObjectStub mos) => default;
      Icon IFrame.GetIconForObject(IMetaObjectStub mos, bool bLargeIcon) => default;
      Icon IFrame.GetCommonIcon(string stIconName) => default;
      /// <summary>
      /// The frame has no main form; Form reads null.
      /// </summary>
      Form IFrame.Form { get => default; }
      IViewFactoryManager IFrame.ViewFactoryManager { get => default; }
      /// <summary>
      /// Assigning the active or front view is discarded, and reading either one answers null.
      /// </summary>
      IView IFrame.ActiveView { get => default; set { } }
      IEditorView IFrame.EditorViewInFront { get => default; set { } }
      IMessageService IFrame.MessageService { get => default; }
      bool IFrame.FullScreen { get => default; set { } }
      /// <summary>
      /// Open and close notifications keep no handlers and are never raised.
      /// </summary>
      event ViewCancelEventHandler IFrame.ViewOpening { add { } remove { } }
      event ViewEventHandler IFrame.ViewOpened { add { } remove { } }
      event ViewEventHandler IFrame.ViewClosed { add { } remove { } }
   }
}
