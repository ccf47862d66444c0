// Test helper: the host services that the NVL object and its declaration object ask for (the IDE host and its
// compiler are not rebuilt). The engine hands out the part's own resources, the project manager a primary project in a
// folder of the test run; the language model manager's scanner splits a declaration into words, blanks, comments and
// signs and records the models put to it. The other members are not reached by the tests.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Refactoring;

namespace NvlObject.Tests
{
   /// <summary>
   /// The host's engine, registered under the engine's system interface name; it also acts as its
   /// own resource manager.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine3, IResourceManager
   {
      /// <summary>
      /// This is static so that a test can set the frame before or after the engine is created;
      /// with null, the engine has no frame.
      /// </summary>
      public static PELTELOR.ElreVia.Core.Views.IFrame TestFrame { get; set; }
      /// <summary>
      /// The frame is read on each access, so a change to TestFrame takes effect at once;
      /// FrameFormTests relies on this when it switches windows.
      /// </summary>
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => TestFrame;
      /// <summary>
      /// No message service is provided; code that asks for one gets null.
      /// </summary>
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => this;
      public IOEMCustomization OEMCustomization => null;
      /// <summary>
      /// The delegate runs at once on the calling thread, and bAsync is ignored; its return value
      /// is passed back.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// Handlers are accepted and dropped, so subscribing always succeeds and the event is never
      /// raised.
      /// </summary>
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
      /// <summary>
      /// Icons are read from the manifest resources of the asking type's assembly, so stName must
      /// be the full manifest resource name.
      /// </summary>
      public Icon GetIcon(Type type, string stName) => new Icon(type.Assembly.GetManifestResourceStream(stName));
      /// <summary>
      /// A call that reaches an unsupported resource kind throws, so the test fails where it
      /// happens.
      /// </summary>
      public Bitmap GetBitmap(Type type, string stName) => throw new NotSupportedException();
      public Cursor GetCursor(Type type, string stName) => throw new NotSupportedException();
      public object GetObject(Type type, string stName) => throw new NotSupportedException();
      public object GetObject(Type type, string stName, CultureInfo culture) => throw new NotSupportedException();
      /// <summary>
      /// With no culture given, the current UI culture is used.
      /// </summary>
      public string GetString(Type type, string stName) => GetString(type, stName, CultureInfo.CurrentUICulture);
      /// <summary>
      /// Each call builds a new ResourceManager for the .resources named after the type and looks
      /// up the string for that culture.
      /// </summary>
      public string GetString(Type type, string stName, CultureInfo culture) => new ResourceManager(type).GetString(stName, culture);
   }

   /// <summary>The host's projects: the primary project lies in a folder of the test run; no project is a library.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// The name is computed once per test run; the "N" format gives 32 hex digits without
      /// hyphens, so the name is a valid folder name.
      /// </summary>
      public static readonly string Folder = Path.Combine(Path.GetTempPath(), "NvlTests" + Guid.NewGuid().ToString("N"));
      /// <summary>
      /// Each NvlObjectTests constructor sets this to the handle of its new project.
      /// </summary>
      public static int PrimaryHandle;
      /// <summary>
      /// Each read returns a new mock with the current handle and the path Folder/Test.project;
      /// this path is how a list resolves a relative import file name into Folder.
      /// </summary>
      public IProject PrimaryProject => Mock.Of<IProject>(p => p.Handle == PrimaryHandle && p.Path == Path.Combine(Folder, "Test.project") && p.Library == false);
      public IProject[] Projects => new[] { PrimaryProject };
      /// <summary>
      /// Any handle gives a project that is not a library; it has no path set up.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Mock.Of<IProject>(p => p.Handle == nProjectHandle && p.Library == false);
      /// <summary>
      /// Handlers are dropped, so no test ever sees a switch of the primary project.
      /// </summary>
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>
   /// The host language model in the versions the NVL object and the GVL object's network settings ask for: a scanner
   /// of declarations, no parser (the compiler is not rebuilt); the models put to it are recorded.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager17, ILanguageModelManager25
   {
      /// <summary>
      /// This static list is shared by all instances and tests, and nothing removes entries except
      /// the tests that clear it.
      /// </summary>
      public static readonly List<ILanguageModelProvider> PutModels = new List<ILanguageModelProvider>();
      /// <summary>
      /// The four flags are ignored; each call returns a new scanner that starts at the beginning
      /// of the text.
      /// </summary>
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new TestScanner(stText);
      /// <summary>
      /// No parser is available; callers get null.
      /// </summary>
      public IParser CreateParser(IScanner scanner) => null;
      /// <summary>
      /// Each call adds an entry and bUpdate is ignored, so putting the same provider twice gives
      /// two entries.
      /// </summary>
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => PutModels.Add(provider);
      /// <summary>
      /// Members from here on throw, so any code path that reaches them fails the test.
      /// </summary>
      public bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid) => throw new NotSupportedException();
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      public event SimulationModeChangedEventHandler AfterSimulationModeChanged { add { } remove { } }
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition) => throw new NotSupportedException();
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => throw new NotSupportedException();
      public event EventHandler<SignatureChangedEventArgs> SignatureInserted { add { } remove { } }
      public event EventHandler<SignatureChangedEventArgs> SignatureChanged { add { } remove { } }
      public ILanguageModelBuilder CreateLanguageModelBuilder() => throw new NotSupportedException();
      public event EventHandler AfterClearAll { add { } remove { } }
      public event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> SetLibraryPreCompileContextCompletionPostProcess { add { } remove { } }
      public ISignature6 GetSignatureForPrecompileID(int nPrecompileId) => throw new NotSupportedException();
      public IPreCompileContext GetPrecompileContextOfSignature(ISignature signature) => throw new NotSupportedException();
      public Guid GetApplicationGuidByName(string stApplicationName) => throw new NotSupportedException();
      public void SaveToProject(int nProjectHandle) => throw new NotSupportedException();
      public void ClearAll(bool bClearReferenceContexts) => throw new NotSupportedException();
      public void RemoveLanguageModelOfProject(string stProjectId) => throw new NotSupportedException();
      public IPreCompileContext GetLibraryPrecompileContext(string stProjectId) => throw new NotSupportedException();
      public IPreCompileContext CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) => throw new NotSupportedException();
      public void EnqueueSetLibraryPreCompileContextFromArchive(Stream stream, Guid archiveReaderTypeGuid, string stProjectId, ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(IArchiveReader reader, string stProjectId) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(IArchiveReader2 reader, string stProjectId, ISharedDataStorage sharedDataStorage) => throw new NotSupportedException();
      public int PendingLibrariesInLoadQueue => throw new NotSupportedException();
      public ITypeInfo TypeInfo => throw new NotSupportedException();
      public IPreCompileContext[] LibraryContexts => throw new NotSupportedException();
      public event CompileEventHandler BeforeCompile { add { } remove { } }
      public event EventHandler AfterLazyLibraryLoad { add { } remove { } }
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => throw new NotSupportedException();
      public ICompileContext GetCompileContext(Guid guidApplication) => throw new NotSupportedException();
      public ISignature FindSignature(Guid guidObject, out IPreCompileContext context) => throw new NotSupportedException();
      public IVariable[] GetAllVariables(ISignature2 signature) => throw new NotSupportedException();
      public IPreCompileContext[] AllPreCompileContexts(bool bApplications, bool bLibraries) => throw new NotSupportedException();
      public void ForceRebuildAll(Guid guidApplication) => throw new NotSupportedException();
      public void ClearDownloadContext(Guid guidApplication) => throw new NotSupportedException();
      public bool ExecutionpointLoggingEnabled(Guid guidApplication) => throw new NotSupportedException();
      public string GetApplicationNameByGuid(Guid guidApplication) => throw new NotSupportedException();
      public event CompileEventHandler AfterLocation { add { } remove { } }
      public event EventHandler BeforeClearAll { add { } remove { } }
      public void ProcessQueuedLibraryPreCompileContexts(bool bWait) => throw new NotSupportedException();
      public IConverterFromIEC GetConverterFromIEC() => throw new NotSupportedException();
      public ILiteralConverter GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => throw new NotSupportedException();
      public byte[] ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => throw new NotSupportedException();
   }

   /// <summary>The host's scanner: words (AT and the VAR keywords are keywords), blanks, comments and single signs.</summary>
   public class TestScanner : IScanner
   {
      /// <summary>
      /// A token stores only its type and text; its length is the text length, and its source line
      /// and offset are always 0.
      /// </summary>
      private sealed class Token : IToken
      {
         public TokenType Type { get; set; }
         public string Text;
         public int Length => Text.Length;
         public int SourceLine => 0;
         public int SourceOffset => 0;
      }

      /// <summary>
      /// \G anchors each match at the scanner's position, so tokens follow each other without gaps.
      /// The alternatives are tried in order: a line or block comment, then a word, then a run of
      /// whitespace, then any single character. Singleline lets a block comment span lines and lets
      /// "." match a line end. An unclosed "(*" fails the comment alternative and is scanned as the
      /// single sign "(".
      /// </summary>
      private static readonly Regex Tokens = new Regex(@"\G(?:(?<c>//[^\r\n]*|\(\*.*?\*\))|(?<w>[A-Za-z_][A-Za-z0-9_]*)|(?<b>\s+)|(?<s>.))", RegexOptions.Singleline);
      /// <summary>
      /// Array.IndexOf uses ordinal comparison, so keywords match only in this exact case; INT and
      /// BOOL therefore scan as identifiers.
      /// </summary>
      private static readonly string[] KeyWords = { "AT", "VAR_GLOBAL", "END_VAR" };
      private readonly string _stText;
      /// <summary>
      /// The position moves forward by each match's length and never moves back.
      /// </summary>
      private int _nPosition;

      public TestScanner(string stText) { _stText = stText; }

      public TokenType GetNext(out IToken token)
      {
         // Example: "nCount : INT; // c" gives Identifier "nCount", a blank, Operator ":", a
         // blank, Identifier "INT", Operator ";", a blank and Comment "// c".
         System.Text.RegularExpressions.Match match = Tokens.Match(_stText, _nPosition);
         // The last alternative matches any character, so a match fails only at the end of the
         // text; from then on, every call returns Eof with empty text.
         if (!match.Success)
         {
            token = new Token { Type = TokenType.Eof, Text = string.Empty };
            return TokenType.Eof;
         }
         _nPosition += match.Length;
         // Blanks are reported as TokenType.None and any other single character as an operator.
         TokenType type = match.Groups["c"].Success ? TokenType.Comment
            : match.Groups["w"].Success ? (Array.IndexOf(KeyWords, match.Value) >= 0 ? TokenType.KeyWord : TokenType.Identifier)
            : match.Groups["b"].Success ? TokenType.None : TokenType.Operator;
         token = new Token { Type = type, Text = match.Value };
         return type;
      }

      public int Match(TokenType type, bool bConsume, out IToken token)
      {
         // The next token is always consumed, whatever bConsume says.
         GetNext(out token);
         // The result is the full text length only if this token has the wanted type and reaches
         // the end of the text; otherwise it is 0. For example, a scanner over "nCount" matched
         // for Identifier gives 6, while one over "nCount x" gives 0.
         return token.Type == type && _nPosition == _stText.Length ? _stText.Length : 0;
      }

      /// <summary>
      /// These casts require tokens made by this scanner.
      /// </summary>
      public string GetTokenText(IToken token) => ((Token)token).Text;
      /// <summary>
      /// Only the text AT maps to an operator; any other token gives Operator.None.
      /// </summary>
      public Operator GetOperator(IToken token) => ((Token)token).Text == "AT" ? Operator.At : Operator.None;
      public string GetIdentifier(IToken token) => ((Token)token).Text;
      public void Initialize(string stText) => throw new NotSupportedException();
      public void GetDuration(IToken token, out uint nMilliseconds, out bool bOverflow) => throw new NotSupportedException();
      public bool AllowMultipleUnderlines { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      public string GetOperatorText(Operator op) => throw new NotSupportedException();
      public void SetPosition(IToken token) => throw new NotSupportedException();
      public string GetSingleByteString(IToken token) => throw new NotSupportedException();
      public string GetPragma(IToken token) => throw new NotSupportedException();
      public IToken CurrentToken => throw new NotSupportedException();
      public bool IncludeWhitespaces { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      public void GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign) => throw new NotSupportedException();
      public void GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow) => throw new NotSupportedException();
      public void GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange) => throw new NotSupportedException();
      public void GetConversion(IToken token, out Operator fromType, out Operator toType) => throw new NotSupportedException();
   }

   /// <summary>The compiler version of the project: the newest.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
   public class TestCompilerVersionManager : ICompilerVersionManager7
   {
      /// <summary>
      /// Every version check passes, so code takes the paths for the newest compiler.
      /// </summary>
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => true;
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
      public Version CompilerVersionToUse(int nProjectHandle) => throw new NotSupportedException();
      public string MapFromInternalToOEMTextSave(Version version) => throw new NotSupportedException();
   }

   /// <summary>The refactoring service (part 254 is not built): its factories make the rename operations the NVL asks for.</summary>
   [SystemInterface("PELTELOR.ElreVia.Refactoring.IRefactoringService")]
   public class TestRefactoringService : IRefactoringService
   {
      /// <summary>
      /// The Moq mock is made once per service instance; the rename test takes it through
      /// GetSharedInstance and sets it up. Calls without a setup return default values.
      /// </summary>
      public IRefactoringFactories Factories { get; } = Mock.Of<IRefactoringFactories>();
      /// <summary>
      /// The remaining members are implemented explicitly and throw if they are reached.
      /// </summary>
      IRefactoringConfiguration IRefactoringService.Configuration => throw new NotSupportedException();
      IRefactoringHelper IRefactoringService.Helper => throw new NotSupportedException();
      IAutomaticRefactoringHelper IRefactoringService.AutomaticRefactoringHelper => throw new NotSupportedException();
      event EventHandler<RefactoringCancelEventArgs> IRefactoringService.RefactoringPreconfiguring { add { } remove { } }
      /// <summary>
      /// The event drops its handlers; the rename test calls the provider directly instead.
      /// </summary>
      event EventHandler<RefactoringCollectDependingRefactoringsEventArgs> IRefactoringService.CollectingDependentRefactorings { add { } remove { } }
      event EventHandler<RefactoringCancelEventArgs> IRefactoringService.RefactoringPrepared { add { } remove { } }
      event EventHandler<RefactoringExecutionEventArgs> IRefactoringService.RefactoringPerforming { add { } remove { } }
      event EventHandler<RefactoringExecutionEventArgs> IRefactoringService.RefactoringPerformed { add { } remove { } }
      event EventHandler<RefactoringCommittedEventArgs> IRefactoringService.RefactoringCommitted { add { } remove { } }
      event EventHandler<RefactoringAbortedEventArgs> IRefactoringService.RefactoringAborted { add { } remove { } }
      bool IRefactoringService.PerformRefactoring(IRefactoringOperation operation, IRefactoringUI ui) => throw new NotSupportedException();
   }

   /// <summary>
   /// The text comparer is registered so that looking it up succeeds; comparing text throws.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.ProjectCompare.IIECTextComparer")]
   public class TestTextComparer : IIECTextComparer
   {
      bool IIECTextComparer.CheckEquality(string stLeftText, string stRightText, bool bIgnoreWhitespace, bool bIgnoreComments) => throw new NotSupportedException();
   }

   /// <summary>
   /// The three-way text merger is registered so that looking it up succeeds; both merge overloads
   /// throw.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.ProjectCompare.IString3WayMerger")]
   public class TestTextMerger : IString3WayMerger
   {
      MergeFlags IString3WayMerger.SupportedMergeFlags => throw new NotSupportedException();
      MergeResult IString3WayMerger.Merge(MergeFlags flags, ref string destinationObject, string baseObject, string incomingObject) => throw new NotSupportedException();
      MergeResult IString3WayMerger.Merge(MergeFlags flags, ref string destinationObject, string baseObject, string incomingObject, string olderObject) => throw new NotSupportedException();
   }

   /// <summary>
   /// The cross reference service is registered so that looking it up succeeds; all of its members
   /// throw.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICrossReferenceService")]
   public class TestCrossReferenceService : ICrossReferenceService2
   {
      ISourcePosition ICrossReferenceService2.CreateSourcePosition(int nProjectHandle, Guid objectGuid, long nLineId, short? sColumn, short sLength) => throw new NotSupportedException();
      IAccessInfo2 ICrossReferenceService2.CreateAccessInfo(ISourcePosition position, AccessFlag flags, Guid applicationGuid, Guid contextGuid) => throw new NotSupportedException();
      ICrossReferenceNode ICrossReferenceService2.CreateNode(string stName, IAccessInfo accessInfo, IVariable variable, ISignature signature, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType) => throw new NotSupportedException();
      IEnumerable<IRelatedSignature> ICrossReferenceService.GetRelatedSignatures(ISignature signature, SignatureRelationFlags flags) => throw new NotSupportedException();
   }

   /// <summary>The host's generic interface extension: none.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider")]
   public class TestGenericInterfaceExtensionProvider : IGenericInterfaceExtensionProvider
   {
      /// <summary>
      /// None of the extension functions can be used; even asking whether one is available throws.
      /// </summary>
      bool IGenericInterfaceExtensionProvider.IsFunctionAvailable(string stFunction) => throw new NotSupportedException();
      XmlDocument IGenericInterfaceExtensionProvider.CallFunction(string stFunction, XmlDocument xmlInput) => throw new NotSupportedException();
      void IGenericInterfaceExtensionProvider.RaiseEvent(string stEvent, XmlDocument eventData) => throw new NotSupportedException();
      void IGenericInterfaceExtensionProvider.AttachToEvent(string stEvent, GenericEventDelegate callback) => throw new NotSupportedException();
      void IGenericInterfaceExtensionProvider.DetachFromEvent(string stEvent, GenericEventDelegate callback) => throw new NotSupportedException();
   }

   // The services the GVL object's dependency bag asks for when its network settings are created (not used by these jobs).

   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// The message service with keys is registered for the lookup only; any message or prompt
      /// throws.
      /// </summary>
      void IMessageServiceWithKeys.Error(string stMessage, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      void IMessageServiceWithKeys.Warning(string stMessage, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      void IMessageServiceWithKeys.Information(string stMessage, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      void IMessageServiceWithKeys.ResetStoredResult(string stStoredResultKey) => throw new NotSupportedException();
   }

   /// <summary>
   /// The language model service provider can be found, but each of its services throws when read.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
   public class TestLMServiceProvider : ILMServiceProvider
   {
      ILMCachingService ILMServiceProvider.CachingService => throw new NotSupportedException();
      ILMDownloadedApplicationService ILMServiceProvider.DownloadedApplicationService => throw new NotSupportedException();
      ILMCreatorService ILMServiceProvider.CreatorService => throw new NotSupportedException();
      ILMPreCompileService ILMServiceProvider.PreCompileService => throw new NotSupportedException();
      ILMCompileService ILMServiceProvider.CompileService => throw new NotSupportedException();
      ILMLanguageModelProviderService ILMServiceProvider.LanguageModelProviderService => throw new NotSupportedException();
      ILMPreCompileSmartCodingService ILMServiceProvider.PreCompileSmartCodingService => throw new NotSupportedException();
   }

   /// <summary>
   /// Target settings can be looked up through this provider, but both GetSetting overloads throw.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider")]
   public class TestTargetSettingsProvider : ITargetSettingsProvider
   {
      IRegisteredTargetSetting ITargetSettingsProvider.GetSetting(string path) => throw new NotSupportedException();
      IRegisteredTargetSetting ITargetSettingsProvider.GetSetting(string path, object defaultValue) => throw new NotSupportedException();
   }

   /// <summary>
   /// The object comparer answers no call; even AcceptsObjectType throws.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.ProjectCompare.IObjectComparer")]
   public class TestObjectComparer : IObjectComparer
   {
      bool IObjectComparer.AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes) => throw new NotSupportedException();
      bool IObjectComparer.CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties) => throw new NotSupportedException();
   }

   /// <summary>
   /// The embedded-object three-way merger can be found, but every member throws.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.ProjectCompare.IGenericEmbeddedObject3WayMerger")]
   public class TestGenericEmbeddedObject3WayMerger : IGenericEmbeddedObject3WayMerger
   {
      bool IGenericEmbeddedObject3WayMerger.AcceptsObjectType(Type[] embeddedObjectTypes) => throw new NotSupportedException();
      MergeFlags IGenericEmbeddedObject3WayMerger.GetSupportedMergeFlags(Type[] embeddedObjectTypes) => throw new NotSupportedException();
      MergeResult IGenericEmbeddedObject3WayMerger.Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject) => throw new NotSupportedException();
      MergeResult IGenericEmbeddedObject3WayMerger.Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject, IObject olderObject) => throw new NotSupportedException();
   }

   /// <summary>
   /// The language model utilities are registered, but reading PreCompileUtils throws.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
   public class TestLanguageModelUtilities : ILanguageModelUtilities
   {
      IPreCompileUtilities ILanguageModelUtilities.PreCompileUtils => throw new NotSupportedException();
   }

   /// <summary>
   /// The archive writer can be found, but initializing or saving throws, so nothing is written to
   /// disk through it.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveWriter")]
   public class TestArchiveWriter : IArchiveWriter
   {
      public void Initialize(string stFileName, Encoding encoding) => throw new NotSupportedException();
      public void Initialize(Stream stream, Encoding encoding) => throw new NotSupportedException();
      public void Save(IArchivable rootObject) => throw new NotSupportedException();
   }

   /// <summary>
   /// The archive reader can be found, but initializing, loading or filling throws.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveReader")]
   public class TestArchiveReader : IArchiveReader
   {
      public void Initialize(string stFileName) => throw new NotSupportedException();
      public void Initialize(Stream stream) => throw new NotSupportedException();
      public IArchivable Load() => throw new NotSupportedException();
      public void Fill(IArchivable obj) => throw new NotSupportedException();
   }

   /// <summary>
   /// The library loader implements each interface version explicitly, down to the first; every
   /// member throws, and its events drop their handlers.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader12")]
   public class TestLibraryLoader : ILibraryLoader12
   {
      string ILibraryLoader12.ResolvePlaceholderLibrary(int projectHandle, Guid appObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, Guid resolverGuid, out string resolutionInfo, out bool hasBeenRedirected) => throw new NotSupportedException();
      Guid ILibraryLoader12.DefaultPlaceholderResolverTypeGuid => throw new NotSupportedException();
      void ILibraryLoader4.LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bLinkAll) => throw new NotSupportedException();
      event LoadLibrariesEventHandler ILibraryLoader5.BeforeLoadingAllLibraries { add { } remove { } }
      event LoadLibrariesEventHandler ILibraryLoader5.AfterLoadingAllLibraries { add { } remove { } }
      string ILibraryLoader6.LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary) => throw new NotSupportedException();
      string ILibraryLoader6.LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => throw new NotSupportedException();
      void ILibraryLoader6.UnloadSystemPlaceholderLibrary(string stPlaceholderName, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => throw new NotSupportedException();
      void ILibraryLoader7.ResolveAllLibraries(int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      string[] ILibraryLoader8.GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany, bool bRecursive, bool bDoResolution) => throw new NotSupportedException();
      string ILibraryLoader8.LoadTemporaryLibrary(IManagedLibrary library, string stPath, out IFileReference fr) => throw new NotSupportedException();
      void ILibraryLoader8.UnloadTemporaryLibrary(string stTemporaryLibraryId) => throw new NotSupportedException();
      string ILibraryLoader9.LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bLinkAll) => throw new NotSupportedException();
      event EventHandler<LibrarySetChangedEventArgs> ILibraryLoader10.LibrarySetChanged { add { } remove { } }
      Stream ILibraryLoader11.GetLanguageModelStreamOfCompiledLibrary(int projectHandle) => throw new NotSupportedException();
      ILibraryResolutionContext ILibraryLoader11.CreateResolutionContext() => throw new NotSupportedException();
      void ILibraryLoader.LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary) => throw new NotSupportedException();
      void ILibraryLoader.LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      void ILibraryLoader.UnloadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      int ILibraryLoader2.GetProjectHandle(string stPath) => throw new NotSupportedException();
      bool ILibraryLoader3.ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany) => throw new NotSupportedException();
      string[] ILibraryLoader3.GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany) => throw new NotSupportedException();
      bool ILibraryLoader3.ReplaceLibrary(int nProjectHandle, Guid applicationObjectGuid, string stDisplayNameExisting, string stDisplayNameNew, bool bPromptUser) => throw new NotSupportedException();
   }
}
