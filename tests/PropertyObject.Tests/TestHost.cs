/*
 * Test host services, each marked with the SystemInterface name or TypeGuid it is found by. Most
 * members throw NotSupportedException, so a plug-in that calls a service these tests do not expect
 * fails at that call instead of going on with some value. Event accessors accept and drop
 * handlers, so plug-ins may subscribe while loading, but no event is ever raised. The resource
 * manager does real work: it reads icons from a type's assembly and texts from a type's resources.
 * The structured types category setters and the smart coding service getter also give harmless
 * results instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Refactoring;

namespace PropertyObject.Tests
{
   /// <summary>The host engine (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine11
   {
      /// <summary>
      /// Reading Frame or MessageService through IEngine throws, so neither service can be reached
      /// from the engine in these tests.
      /// </summary>
      PELTELOR.ElreVia.Core.Views.IFrame IEngine.Frame { get => throw new NotSupportedException(); }
      IMessageService IEngine.MessageService { get => throw new NotSupportedException(); }
      /// <summary>
      /// Each read returns a new TestResourceManager; it keeps no state, so separate instances give
      /// the same icons and texts.
      /// </summary>
      IResourceManager IEngine.ResourceManager { get => new TestResourceManager(); }
      /// <summary>
      /// Empty add and remove accept a handler and keep nothing, so UIReady is never raised; the
      /// same holds for Exiting and Initialized below.
      /// </summary>
      event EngineStateHandler IEngine.UIReady { add { } remove { } }
      IOEMCustomization IEngine3.OEMCustomization { get => throw new NotSupportedException(); }
      event ExitingEventHandler IEngine3.Exiting { add { } remove { } }
      /// <summary>
      /// No call is handed to another thread: the synchronous and the asynchronous form both throw.
      /// </summary>
      object IEngine3.InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) { throw new NotSupportedException(); }
      event EngineStateHandler IEngine9.Initialized { add { } remove { } }
   }

   /// <summary>The host resource manager: the icons a plug-in keeps in its assembly (views ask for them when they open), and the texts a type keeps in its resources (else the text's name).</summary>
   public class TestResourceManager : IResourceManager
   {
      /// <summary>
      /// The stream is read from the manifest resources of the type's assembly, so stResourceName
      /// must be the full manifest name. An unknown name gives a null stream, and the Icon
      /// constructor then throws.
      /// </summary>
      public System.Drawing.Icon GetIcon(Type type, string stResourceName) => new System.Drawing.Icon(type.Assembly.GetManifestResourceStream(stResourceName));
      /// <summary>
      /// Bitmaps, cursors and other resource objects are not offered; each of these four members
      /// throws.
      /// </summary>
      public System.Drawing.Bitmap GetBitmap(Type type, string stResourceName) { throw new NotSupportedException(); }
      public Cursor GetCursor(Type type, string stResourceName) { throw new NotSupportedException(); }
      public object GetObject(Type type, string stName) { throw new NotSupportedException(); }
      public object GetObject(Type type, string stName, System.Globalization.CultureInfo culture) { throw new NotSupportedException(); }
      /// <summary>
      /// A null culture lets ResourceManager use the current UI culture.
      /// </summary>
      public string GetString(Type type, string stName) => GetString(type, stName, null);
      public string GetString(Type type, string stName, System.Globalization.CultureInfo culture)
      {
         try
         {
            // The resource base name is the type's full name, so texts must sit in a resource
            // named after the type in the type's own assembly; a type A.B looks in A.B.resources.
            // A missing key yields null, and the name itself is returned: GetString(t, "Title")
            // with no such entry gives "Title".
            return new System.Resources.ResourceManager(type.FullName, type.Assembly).GetString(stName, culture) ?? stName;
         }
         catch (System.Resources.MissingManifestResourceException)
         {
            // A type with no such resource at all makes ResourceManager throw on lookup; the
            // exception is caught here, so that case also returns the text's name.
            return stName;
         }
      }
   }

   /// <summary>The host message service (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// Errors, warnings and information texts all throw, so a plug-in that reports a message
      /// during these tests fails at that point.
      /// </summary>
      void IMessageServiceWithKeys.Error(string stMessage, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      void IMessageServiceWithKeys.Warning(string stMessage, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      void IMessageServiceWithKeys.Information(string stMessage, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      /// <summary>
      /// Every prompt overload throws rather than picking a PromptResult, so no code path can go on
      /// as if a user had answered.
      /// </summary>
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = default; throw new NotSupportedException(); }
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      /// <summary>
      /// There are no stored prompt answers to reset; this throws as well.
      /// </summary>
      void IMessageServiceWithKeys.ResetStoredResult(string stStoredResultKey) { throw new NotSupportedException(); }
   }

   /// <summary>The host language model (the compiler is not rebuilt; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager22
   {
      /// <summary>
      /// The signature, clear-all, library-completion, compile and lazy-load events accept handlers
      /// and drop them. A plug-in can therefore subscribe to the language model without failing,
      /// though none of these events ever fires.
      /// </summary>
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add { } remove { } }
      /// <summary>
      /// Building, scanning, parsing and typing code all throw, so nothing is compiled or analysed
      /// through this manager.
      /// </summary>
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => throw new NotSupportedException();
      event EventHandler ILanguageModelManager22.AfterClearAll { add { } remove { } }
      event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> ILanguageModelManager22.SetLibraryPreCompileContextCompletionPostProcess { add { } remove { } }
      /// <summary>
      /// Every lookup of signatures, contexts, applications and libraries throws, as do the members
      /// that save, clear or remove language models.
      /// </summary>
      ISignature6 ILanguageModelManager22.GetSignatureForPrecompileID(int nPrecompileId) { throw new NotSupportedException(); }
      IPreCompileContext ILanguageModelManager22.GetPrecompileContextOfSignature(ISignature signature) { throw new NotSupportedException(); }
      Guid ILanguageModelManager22.GetApplicationGuidByName(string stApplicationName) { throw new NotSupportedException(); }
      void ILanguageModelManager22.SaveToProject(int nProjectHandle) { throw new NotSupportedException(); }
      void ILanguageModelManager22.ClearAll(bool bClearReferenceContexts) { throw new NotSupportedException(); }
      void ILanguageModelManager22.RemoveLanguageModelOfProject(string stProjectId) { throw new NotSupportedException(); }
      IPreCompileContext ILanguageModelManager22.GetLibraryPrecompileContext(string stProjectId) { throw new NotSupportedException(); }
      IPreCompileContext ILanguageModelManager22.CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) { throw new NotSupportedException(); }
      /// <summary>
      /// Loading a library's precompile context throws, whether queued or direct; the completion
      /// handler passed to the queued form is never called.
      /// </summary>
      void ILanguageModelManager22.EnqueueSetLibraryPreCompileContextFromArchive(System.IO.Stream stream, Guid archiveReaderTypeGuid, string stProjectId, ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) { throw new NotSupportedException(); }
      void ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(IArchiveReader reader, string stProjectId) { throw new NotSupportedException(); }
      void ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(IArchiveReader2 reader, string stProjectId, ISharedDataStorage sharedDataStorage) { throw new NotSupportedException(); }
      /// <summary>
      /// These properties throw on read, so not even the count of pending libraries or the list of
      /// library contexts is available.
      /// </summary>
      int ILanguageModelManager21.PendingLibrariesInLoadQueue { get => throw new NotSupportedException(); }
      ITypeInfo ILanguageModelManager21.TypeInfo { get => throw new NotSupportedException(); }
      IPreCompileContext[] ILanguageModelManager21.LibraryContexts { get => throw new NotSupportedException(); }
      event CompileEventHandler ILanguageModelManager21.BeforeCompile { add { } remove { } }
      event EventHandler ILanguageModelManager21.AfterLazyLibraryLoad { add { } remove { } }
      IScanner ILanguageModelManager21.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) { throw new NotSupportedException(); }
      IParser ILanguageModelManager21.CreateParser(IScanner scanner) { throw new NotSupportedException(); }
      IExpressionTypifier ILanguageModelManager21.CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) { throw new NotSupportedException(); }
      ICompileContext ILanguageModelManager21.GetCompileContext(Guid guidApplication) { throw new NotSupportedException(); }
      IPreCompileContext ILanguageModelManager21.GetPrecompileContext(Guid guidApplication) { throw new NotSupportedException(); }
      ISignature ILanguageModelManager21.FindSignature(Guid guidObject, out IPreCompileContext context) { context = default; throw new NotSupportedException(); }
      IVariable[] ILanguageModelManager21.GetAllVariables(ISignature2 signature) { throw new NotSupportedException(); }
      IPreCompileContext[] ILanguageModelManager21.AllPreCompileContexts(bool bApplications, bool bLibraries) { throw new NotSupportedException(); }
      /// <summary>
      /// Build-exclusion checks, storing or removing a language model, rebuilding, and clearing
      /// download contexts all throw.
      /// </summary>
      bool ILanguageModelManager21.IsExcludedFromBuild(int nProjectHandle, Guid guidObject) { throw new NotSupportedException(); }
      void ILanguageModelManager21.PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) { throw new NotSupportedException(); }
      void ILanguageModelManager21.RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { throw new NotSupportedException(); }
      void ILanguageModelManager21.ForceRebuildAll(Guid guidApplication) { throw new NotSupportedException(); }
      void ILanguageModelManager21.ClearDownloadContext(Guid guidApplication) { throw new NotSupportedException(); }
      bool ILanguageModelManager21.ExecutionpointLoggingEnabled(Guid guidApplication) { throw new NotSupportedException(); }
      ICompileContext ILanguageModelManager21.GetReferenceContextIfAvailable(Guid guidApplication) { throw new NotSupportedException(); }
      string ILanguageModelManager21.GetApplicationNameByGuid(Guid guidApplication) { throw new NotSupportedException(); }
   }

   /// <summary>The compiler version manager (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
   public class TestCompilerVersionManager : ICompilerVersionManager6
   {
      /// <summary>
      /// The version change event never fires, and any version comparison throws rather than
      /// answering true or false.
      /// </summary>
      event EventHandler<CompilerVersionChangedEventArgs> ICompilerVersionManager6.CompilerVersionChanged { add { } remove { } }
      bool ICompilerVersionManager6.CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) { throw new NotSupportedException(); }
   }

   /// <summary>The language model services (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
   public class TestLMServiceProvider : ILMServiceProvider
   {
      /// <summary>
      /// Every service getter throws except PreCompileSmartCodingService.
      /// </summary>
      ILMCachingService ILMServiceProvider.CachingService { get => throw new NotSupportedException(); }
      ILMDownloadedApplicationService ILMServiceProvider.DownloadedApplicationService { get => throw new NotSupportedException(); }
      ILMCreatorService ILMServiceProvider.CreatorService { get => throw new NotSupportedException(); }
      ILMPreCompileService ILMServiceProvider.PreCompileService { get => throw new NotSupportedException(); }
      ILMCompileService ILMServiceProvider.CompileService { get => throw new NotSupportedException(); }
      ILMLanguageModelProviderService ILMServiceProvider.LanguageModelProviderService { get => throw new NotSupportedException(); }
      /// <summary>
      /// Returns null instead of throwing, so a caller finds no smart coding service rather than
      /// failing.
      /// </summary>
      ILMPreCompileSmartCodingService ILMServiceProvider.PreCompileSmartCodingService { get => null; }
   }

   /// <summary>The cross reference service (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICrossReferenceService")]
   public class TestCrossReferenceService : ICrossReferenceService2
   {
      /// <summary>
      /// Creating source positions, access infos and cross reference nodes all throw.
      /// </summary>
      ISourcePosition ICrossReferenceService2.CreateSourcePosition(int nProjectHandle, Guid objectGuid, long nLineId, short? sColumn, short sLength) { throw new NotSupportedException(); }
      IAccessInfo2 ICrossReferenceService2.CreateAccessInfo(ISourcePosition position, AccessFlag flags, Guid applicationGuid, Guid contextGuid) { throw new NotSupportedException(); }
      ICrossReferenceNode ICrossReferenceService2.CreateNode(string stName, IAccessInfo accessInfo, IVariable variable, ISignature signature, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType) { throw new NotSupportedException(); }
      /// <summary>
      /// Implemented through ICrossReferenceService, which ICrossReferenceService2 extends; asking
      /// for related signatures throws.
      /// </summary>
      IEnumerable<IRelatedSignature> ICrossReferenceService.GetRelatedSignatures(ISignature signature, SignatureRelationFlags flags) { throw new NotSupportedException(); }
   }

   /// <summary>The refactoring service (part 254 is not built; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Refactoring.IRefactoringService")]
   public class TestRefactoringService : IRefactoringService
   {
      /// <summary>
      /// The configuration, the factories and both helpers throw on read.
      /// </summary>
      IRefactoringConfiguration IRefactoringService.Configuration { get => throw new NotSupportedException(); }
      IRefactoringFactories IRefactoringService.Factories { get => throw new NotSupportedException(); }
      IRefactoringHelper IRefactoringService.Helper { get => throw new NotSupportedException(); }
      IAutomaticRefactoringHelper IRefactoringService.AutomaticRefactoringHelper { get => throw new NotSupportedException(); }
      /// <summary>
      /// All seven refactoring events accept and drop handlers, so none of them fires.
      /// </summary>
      event EventHandler<RefactoringCancelEventArgs> IRefactoringService.RefactoringPreconfiguring { add { } remove { } }
      event EventHandler<RefactoringCollectDependingRefactoringsEventArgs> IRefactoringService.CollectingDependentRefactorings { add { } remove { } }
      event EventHandler<RefactoringCancelEventArgs> IRefactoringService.RefactoringPrepared { add { } remove { } }
      event EventHandler<RefactoringExecutionEventArgs> IRefactoringService.RefactoringPerforming { add { } remove { } }
      event EventHandler<RefactoringExecutionEventArgs> IRefactoringService.RefactoringPerformed { add { } remove { } }
      event EventHandler<RefactoringCommittedEventArgs> IRefactoringService.RefactoringCommitted { add { } remove { } }
      event EventHandler<RefactoringAbortedEventArgs> IRefactoringService.RefactoringAborted { add { } remove { } }
      /// <summary>
      /// No refactoring runs: performing one throws instead of returning true or false.
      /// </summary>
      bool IRefactoringService.PerformRefactoring(IRefactoringOperation operation, IRefactoringUI ui) { throw new NotSupportedException(); }
   }

   /// <summary>The input assistant dialog (512's implementation is not built; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.InputAssistant.IInputAssistantService")]
   public class TestInputAssistantService : IInputAssistantService
   {
      /// <summary>
      /// Opening the input assistant throws for any set of categories and formatters, so no dialog
      /// is shown.
      /// </summary>
      string IInputAssistantService.Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, int nProjectHandle, Guid objectGuid, System.Windows.Forms.IWin32Window owner) { throw new NotSupportedException(); }
   }

   /// <summary>The input assistant's standard types (not used by these jobs).</summary>
   [TypeGuid("{6E1D5C0A-8B9F-4E53-9A2D-1F3C4B5A6D71}")]
   public class TestStandardTypesCategory : IStandardTypesInputAssistantCategory
   {
      /// <summary>
      /// Unlike the structured types category, this one throws when a caller sets its callback, so
      /// any attempt to set it up fails.
      /// </summary>
      AcceptOperatorEventHandler IStandardTypesInputAssistantCategory.CallbackOperator { set => throw new NotSupportedException(); }
      string IInputAssistantCategory.Name { get => throw new NotSupportedException(); }
      bool IInputAssistantCategory.EnableStructuredView { get => throw new NotSupportedException(); }
      bool IInputAssistantCategory2.Sorted { get => throw new NotSupportedException(); }
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) { throw new NotSupportedException(); }
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) { throw new NotSupportedException(); }
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) { throw new NotSupportedException(); }
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) { throw new NotSupportedException(); }
      /// <summary>
      /// Name is implemented twice, once for IInputAssistantCategory and once for
      /// INamedInputAssistantCategory; here both reading and writing throw.
      /// </summary>
      string INamedInputAssistantCategory.Name { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
   }

   /// <summary>The input assistant's structured types (not used by these jobs; the alarm editors' tests (018) set it up, as an editor does).</summary>
   [TypeGuid("{7F2E6D1B-9C0A-4F64-8B3E-2A4D5C6B7E82}")]
   public class TestStructuredTypesCategory : IStructuredTypesInputAssistantCategory
   {
      /// <summary>
      /// The POU types and the signature callback can be set and are discarded, so a caller can
      /// configure this category; every read still throws.
      /// </summary>
      Operator[] IStructuredTypesInputAssistantCategory.POUTypes { set { } }
      AcceptSignatureEventHandler IStructuredTypesInputAssistantCategory.CallbackSignature { set { } }
      string IInputAssistantCategory.Name { get => throw new NotSupportedException(); }
      bool IInputAssistantCategory.EnableStructuredView { get => throw new NotSupportedException(); }
      bool IInputAssistantCategory2.Sorted { get => throw new NotSupportedException(); }
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) { throw new NotSupportedException(); }
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) { throw new NotSupportedException(); }
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) { throw new NotSupportedException(); }
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) { throw new NotSupportedException(); }
      /// <summary>
      /// Setting the name is accepted and ignored, while reading it throws.
      /// </summary>
      string INamedInputAssistantCategory.Name { get => throw new NotSupportedException(); set { } }
   }

   /// <summary>The project compare's text comparer (part 632 is not built; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.ProjectCompare.IIECTextComparer")]
   public class TestTextComparer : IIECTextComparer
   {
      /// <summary>
      /// Text comparison throws for any inputs and flags.
      /// </summary>
      bool IIECTextComparer.CheckEquality(string stLeftText, string stRightText, bool bIgnoreWhitespace, bool bIgnoreComments) { throw new NotSupportedException(); }
   }

   /// <summary>The project compare's line merger (part 632 is not built; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.ProjectCompare.IString3WayMerger")]
   public class TestTextMerger : IString3WayMerger
   {
      /// <summary>
      /// Reading the supported flags throws, as do both merge overloads, so no merge result is
      /// produced and destinationObject keeps its value.
      /// </summary>
      MergeFlags IString3WayMerger.SupportedMergeFlags { get => throw new NotSupportedException(); }
      MergeResult IString3WayMerger.Merge(MergeFlags flags, ref string destinationObject, string baseObject, string incomingObject) { throw new NotSupportedException(); }
      MergeResult IString3WayMerger.Merge(MergeFlags flags, ref string destinationObject, string baseObject, string incomingObject, string olderObject) { throw new NotSupportedException(); }
   }

   /// <summary>The host's generic interface extension (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider")]
   public class TestGenericInterfaceExtensionProvider : IGenericInterfaceExtensionProvider
   {
      /// <summary>
      /// Every function call, event raise, and attach or detach call throws, so no extension
      /// function is available.
      /// </summary>
      bool IGenericInterfaceExtensionProvider.IsFunctionAvailable(string stFunction) { throw new NotSupportedException(); }
      XmlDocument IGenericInterfaceExtensionProvider.CallFunction(string stFunction, XmlDocument xmlInput) { throw new NotSupportedException(); }
      void IGenericInterfaceExtensionProvider.RaiseEvent(string stEvent, XmlDocument eventData) { throw new NotSupportedException(); }
      void IGenericInterfaceExtensionProvider.AttachToEvent(string stEvent, GenericEventDelegate callback) { throw new NotSupportedException(); }
      void IGenericInterfaceExtensionProvider.DetachFromEvent(string stEvent, GenericEventDelegate callback) { throw new NotSupportedException(); }
   }
}
