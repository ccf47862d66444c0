// Test helper: the host services that the unit conversion object's and editor's dependency bags ask for (the IDE host,
// its compiler and the plug-ins of parts not built yet are not rebuilt). The engine hands out the parts' own
// resources; the compiler and the visualization profile are the newest; the language model's parser reads an IEC
// expression as its variable accesses; the single-line IEC editor is a text box. The other members are not reached.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualElemRepository;
using _3S.ElreVia.ProjectCompare;

namespace UnitConversion.Tests
{
   /// <summary>
   /// Serves as both the engine and its own resource manager, so the resource lookups of the code
   /// under test land on the members below, which read from the assembly of the type they are
   /// given. Frame and MessageService are null, so a caller that reaches those through the engine
   /// gets null and no service.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine, IResourceManager
   {
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      /// <summary>
      /// Returning this instance sends the engine's resource requests to GetIcon and GetString in
      /// this same class.
      /// </summary>
      public IResourceManager ResourceManager => this;
      /// <summary>
      /// Adding or removing a UIReady handler does nothing, so the event is never raised.
      /// </summary>
      public event EngineStateHandler UIReady { add { } remove { } }
      /// <summary>
      /// Reads stName as a manifest resource name from the assembly that declares type and builds
      /// the icon from that stream. When no resource has that name, GetManifestResourceStream
      /// returns null and the Icon constructor throws.
      /// </summary>
      public Icon GetIcon(Type type, string stName) => new Icon(type.Assembly.GetManifestResourceStream(stName));
      /// <summary>
      /// Bitmap, cursor and object lookups throw NotSupportedException. A caller that asks for one
      /// fails at once and does not get an empty value.
      /// </summary>
      public Bitmap GetBitmap(Type type, string stName) => throw new NotSupportedException();
      public Cursor GetCursor(Type type, string stName) => throw new NotSupportedException();
      public object GetObject(Type type, string stName) => throw new NotSupportedException();
      public object GetObject(Type type, string stName, CultureInfo culture) => throw new NotSupportedException();
      /// <summary>
      /// Forwards to the three-argument overload with CurrentUICulture, so strings come in the test
      /// thread's UI culture.
      /// </summary>
      public string GetString(Type type, string stName) => GetString(type, stName, CultureInfo.CurrentUICulture);
      /// <summary>
      /// Builds a new ResourceManager for type on each call. It looks for the resources named after
      /// the type's full name in that type's assembly and falls back through parent cultures. For
      /// example, GetString(typeof(X), "Title") looks up "Title" in X's resources and returns null
      /// when the key is absent.
      /// </summary>
      public string GetString(Type type, string stName, CultureInfo culture) => new ResourceManager(type).GetString(stName, culture);
   }

   /// <summary>The host's projects: no project is a library.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// The primary project is the project with handle 0. GetProjectByHandle builds it again on
      /// every read.
      /// </summary>
      public IProject PrimaryProject => GetProjectByHandle(0);
      /// <summary>
      /// Holds a single element, the primary project, and each read builds a new array and a new
      /// mock.
      /// </summary>
      public IProject[] Projects => new[] { PrimaryProject };
      /// <summary>
      /// Moq builds a mock whose Handle equals the requested handle and whose Library is false. For
      /// example, GetProjectByHandle(3).Handle is 3. Every call returns a new object, so two calls
      /// with the same handle give two different instances.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Mock.Of<IProject>(p => p.Handle == nProjectHandle && p.Library == false);
      /// <summary>
      /// No function is available, and CallFunction returns null whatever it is asked.
      /// </summary>
      public bool IsFunctionAvailable(string stFunction) => false;
      public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument xmlInput) => null;
      /// <summary>
      /// All three project-switch events drop their handlers, so no switch is ever reported.
      /// </summary>
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>
   /// Error and Warning become exceptions that carry the message text, so a test stops at the point
   /// where the code under test reports a problem. Information is dropped, and every prompt answers
   /// with its default.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// stMessage becomes the text of the InvalidOperationException. The key and the arguments are
      /// not used.
      /// </summary>
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => throw new InvalidOperationException(stMessage);
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => throw new InvalidOperationException(stMessage);
      /// <summary>
      /// Information messages are ignored, so they never interrupt a test.
      /// </summary>
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      /// <summary>
      /// Returns defaultResult, as if the user had taken the default choice.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// The selection out parameter is set to null, so a caller that reads the chosen items gets
      /// null and no array.
      /// </summary>
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// Resetting a stored result does nothing, because no prompt result is ever stored.
      /// </summary>
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>The project compiles with the newest compiler.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6")]
   public class TestCompilerVersionManager : ICompilerVersionManager6
   {
      /// <summary>
      /// Returns true for any version numbers, so every path that needs a minimum compiler version
      /// is taken.
      /// </summary>
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => true;
      /// <summary>
      /// CompilerVersionChanged handlers are dropped, so the version never changes.
      /// </summary>
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
   }

   /// <summary>The newest visualization profile is active (the profile manager, 665, is not built).</summary>
   [SystemInterface("PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager6")]
   public class TestVisualizationProfileManager : IVisualizationProfileManager6
   {
      /// <summary>
      /// Stays null until something sets it. LoadedProfile and FindNewestProfile both return this
      /// same value.
      /// </summary>
      public IVisualizationProfile ActiveProfile { get; set; }
      /// <summary>
      /// Every profile version check passes, so features gated on a visualization profile version
      /// count as present.
      /// </summary>
      public bool VisualizationProfileVersionGreaterEq(ushort Generation, ushort Version, ushort ServicePack, ushort Patch) => true;
      public bool AlwaysUseNewest { get; set; }
      /// <summary>
      /// Available profiles and both extension lists are empty arrays, and each read builds a new
      /// one.
      /// </summary>
      public IVisualizationProfile[] AvailableProfiles => new IVisualizationProfile[0];
      public IVisualizationProfile LoadedProfile => ActiveProfile;
      /// <summary>
      /// The flag reports the profile information as loaded, while ActiveProfileInformationLoaded
      /// never fires. A caller that checks the flag sees the information as already present.
      /// </summary>
      public bool ProfileInformationLoaded => true;
      public IVisualizationProfile[] AvailableExtensions => new IVisualizationProfile[0];
      public IVisualizationProfile[] ActiveExtensions => new IVisualizationProfile[0];
      /// <summary>
      /// The library, update and feature-search operations throw NotSupportedException when a
      /// caller reaches them.
      /// </summary>
      public void AddNecessaryLibraries(Guid gdParentApplication) => throw new NotSupportedException();
      public void AddNecessaryLibrariesFromNewestProfile(int nProjectHandle, Guid gdParentApplication) => throw new NotSupportedException();
      public void ExecuteUpdates(PELTELOR.ElreVia.VisualObject.IVisualObject visu, IVisualizationProfile currentObjectProfile, IVisualizationProfile destinationProfile) => throw new NotSupportedException();
      public IVisualizationProfile2 FindOldestProfileWithFeature(VisualizationProfileFeatures feature) => throw new NotSupportedException();
      /// <summary>
      /// Returns ActiveProfile, so the active profile counts as the newest. The result is null when
      /// no profile has been set.
      /// </summary>
      public IVisualizationProfile FindNewestProfile() => ActiveProfile;
      public event VisualizationProfileChangingEventHandler BeforeActiveProfileChanging { add { } remove { } }
      public event VisualizationProfileChangedEventHandler AfterActiveProfileChanged { add { } remove { } }
      public event VisualizationProfileEventHandler ProfileAdded { add { } remove { } }
      public event VisualizationProfileEventHandler ProfileRemoved { add { } remove { } }
      public event VisualizationProfileEventHandler ActiveProfileInformationLoaded { add { } remove { } }
      public event VisualizationExtensionsChangingEventHandler BeforeActiveExtensionsChanging { add { } remove { } }
      public event VisualizationExtensionsChangedEventHandler AfterActiveExtensionsChanged { add { } remove { } }
   }

   /// <summary>
   /// The host's language model as far as the conversions use it: the parser reads an expression as an operator over its
   /// operands, each variable access (a name, or names joined by dots) a variable expression that reads as its text.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22")]
   public class TestLanguageModelManager : ILanguageModelManager22
   {
      /// <summary>
      /// Keeps the text each scanner was created for, so CreateParser can find it again from the
      /// scanner alone. Entries are never removed, so each CreateScanner call adds one for the life
      /// of this manager.
      /// </summary>
      private readonly Dictionary<IScanner, string> _texts = new Dictionary<IScanner, string>();

      /// <summary>
      /// The four flags are ignored. The scanner is an empty Moq mock that serves only as the key
      /// to its text.
      /// </summary>
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4)
      {
         // Each Mock.Of call yields a new object, so each scanner gets its own entry even when two
         // are created for the same text.
         IScanner scanner = Mock.Of<IScanner>();
         _texts[scanner] = stText;
         return scanner;
      }

      public IParser CreateParser(IScanner scanner)
      {
         // Throws KeyNotFoundException for a scanner that did not come from CreateScanner on this
         // same instance.
         string stText = _texts[scanner];
         // Mocks IParser2 and returns it through IParser, so callers that cast to IParser2 still
         // get a parser.
         var parser = new Mock<IParser2>();
         // Returns is given a function, so the regex runs again on each ParseExpression call and
         // every call builds a fresh expression.
         parser.Setup(p => p.ParseExpression()).Returns(() =>
         {
            // Matches an identifier, optionally followed by dot-joined identifiers. The lookbehind
            // rejects a start just after a word character or a dot, and the lookahead rejects a
            // name followed by a word character or "(". For "a.b * 2 + SQRT(c)" the matches are
            // "a.b" and "c": "SQRT" is followed by "(" and "2" does not start with a letter. For
            // "fb.Run(x)" the match backs off to "fb", then "x" matches. Keywords such as AND
            // match as names too.
            IExpression[] operands = Regex.Matches(stText, @"(?<![\w.])[A-Za-z_]\w*(\.[A-Za-z_]\w*)*(?![\w(])").Cast<System.Text.RegularExpressions.Match>()
               .Select(m => Named<IVariableExpression>(m.Value)).ToArray();
            // The result is always one operator expression whose Operands are the matched names in
            // text order. That holds for a single name too, and a text with no names gives an
            // empty Operands array.
            return Mock.Of<IOperatorExpression>(op => op.Operands == operands);
         });
         return parser.Object;
      }

      /// <summary>
      /// Mocks the requested expression interface with ToString set up to return the matched text.
      /// Code that reads a variable access as text gets back the name as written, for example
      /// "a.b".
      /// </summary>
      private static IExpression Named<T>(string stText) where T : class, IExpression
      {
         var expression = new Mock<T>();
         expression.Setup(e => e.ToString()).Returns(stText);
         return expression.Object;
      }

      /// <summary>
      /// Signature and library events drop their handlers, so the language model never reports a
      /// change.
      /// </summary>
      public event EventHandler<SignatureChangedEventArgs> SignatureInserted { add { } remove { } }
      public event EventHandler<SignatureChangedEventArgs> SignatureChanged { add { } remove { } }
      /// <summary>
      /// The members below that build, load or query compile and precompile contexts throw
      /// NotSupportedException. Conversion code that reaches one of them fails the test with that
      /// exception.
      /// </summary>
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
      public void EnqueueSetLibraryPreCompileContextFromArchive(System.IO.Stream stream, Guid archiveReaderTypeGuid, string stProjectId, ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(IArchiveReader reader, string stProjectId) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(IArchiveReader2 reader, string stProjectId, ISharedDataStorage sharedDataStorage) => throw new NotSupportedException();
      public int PendingLibrariesInLoadQueue => throw new NotSupportedException();
      public ITypeInfo TypeInfo => throw new NotSupportedException();
      public IPreCompileContext[] LibraryContexts => throw new NotSupportedException();
      public event CompileEventHandler BeforeCompile { add { } remove { } }
      public event EventHandler AfterLazyLibraryLoad { add { } remove { } }
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => throw new NotSupportedException();
      public ICompileContext GetCompileContext(Guid guidApplication) => throw new NotSupportedException();
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => throw new NotSupportedException();
      /// <summary>
      /// Finds no signature and gives a null context. A lookup by object guid therefore returns
      /// nothing and does not throw.
      /// </summary>
      public ISignature FindSignature(Guid guidObject, out IPreCompileContext context) { context = null; return null; }
      public IVariable[] GetAllVariables(ISignature2 signature) => throw new NotSupportedException();
      public IPreCompileContext[] AllPreCompileContexts(bool bApplications, bool bLibraries) => throw new NotSupportedException();
      public bool IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => throw new NotSupportedException();
      /// <summary>
      /// Removing an object's language model does nothing and succeeds.
      /// </summary>
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { }
      public void ForceRebuildAll(Guid guidApplication) => throw new NotSupportedException();
      public void ClearDownloadContext(Guid guidApplication) => throw new NotSupportedException();
      public bool ExecutionpointLoggingEnabled(Guid guidApplication) => throw new NotSupportedException();
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => throw new NotSupportedException();
      public string GetApplicationNameByGuid(Guid guidApplication) => throw new NotSupportedException();
   }

   /// <summary>The refactoring service (part 254 is not built).</summary>
   [SystemInterface("PELTELOR.ElreVia.Refactoring.IRefactoringService")]
   public class TestRefactoringService : IRefactoringService
   {
      /// <summary>
      /// Every refactoring property and PerformRefactoring throw NotSupportedException. The events
      /// drop their handlers, so no refactoring is ever announced.
      /// </summary>
      public IRefactoringConfiguration Configuration => throw new NotSupportedException();
      public IRefactoringFactories Factories => throw new NotSupportedException();
      public IRefactoringHelper Helper => throw new NotSupportedException();
      public IAutomaticRefactoringHelper AutomaticRefactoringHelper => throw new NotSupportedException();
      public event EventHandler<RefactoringCancelEventArgs> RefactoringPreconfiguring { add { } remove { } }
      public event EventHandler<RefactoringCollectDependingRefactoringsEventArgs> CollectingDependentRefactorings { add { } remove { } }
      public event EventHandler<RefactoringCancelEventArgs> RefactoringPrepared { add { } remove { } }
      public event EventHandler<RefactoringExecutionEventArgs> RefactoringPerforming { add { } remove { } }
      public event EventHandler<RefactoringExecutionEventArgs> RefactoringPerformed { add { } remove { } }
      public event EventHandler<RefactoringCommittedEventArgs> RefactoringCommitted { add { } remove { } }
      public event EventHandler<RefactoringAbortedEventArgs> RefactoringAborted { add { } remove { } }
      public bool PerformRefactoring(IRefactoringOperation operation, IRefactoringUI ui) => throw new NotSupportedException();
   }

   /// <summary>The input assistant's variables (512's implementation is not built): it offers none.</summary>
   [SystemInterface("PELTELOR.ElreVia.InputAssistant.IVariablesInputAssistantCategory")]
   public class TestVariablesCategory : IVariablesInputAssistantCategory
   {
      /// <summary>
      /// The type class filter and both callbacks are discarded when set, so what a caller passes
      /// in has no effect.
      /// </summary>
      public TypeClass[] typeClasses { set { } }
      public AcceptSignatureEventHandler CallbackSignature { set { } }
      public AcceptVariableEventHandler CallbackVariable { set { } }
      /// <summary>
      /// Name is the only value that is stored; a caller can set it and read it back.
      /// </summary>
      public string Name { get; set; }
      public bool EnableStructuredView => false;
      public bool Sorted => true;
      /// <summary>
      /// Returns an empty array for any project and object, and IsEmpty agrees by returning true.
      /// </summary>
      public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[0];
      /// <summary>
      /// GetFlag is always false, because SetFlag ignores both of its arguments.
      /// </summary>
      public bool GetFlag(CategoryFlags cfFlag) => false;
      public void SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
      public bool IsEmpty(int nProjectHandle, Guid objectGuid) => true;
   }

   [SystemInterface("PELTELOR.ElreVia.InputAssistant.IInputAssistantService")]
   public class TestInputAssistantService : IInputAssistantService
   {
      /// <summary>
      /// Throws NotSupportedException, so code that opens the input assistant fails the test.
      /// </summary>
      public string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, int nProjectHandle, Guid objectGuid, IWin32Window owner) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.InputAssistant.IIntelliSenseBuilder")]
   public class TestIntelliSenseBuilder : IIntelliSenseBuilder
   {
      /// <summary>
      /// Categories are discarded, and GetItems returns no items for any access path.
      /// </summary>
      public IInputAssistantCategory[] Categories { set { } }
      public IInputAssistantItem[] GetItems(string stAccessPath, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[0];
   }

   /// <summary>The single-line IEC editor: a text box.</summary>
   [SystemInterface("PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor")]
   public class TestSingleLineIECTextEditor : ISingleLineIECTextEditor
   {
      /// <summary>
      /// Created with the editor, this text box backs the text, bounds, colors, font, selection and
      /// tab setting. Setting one of these through the editor changes the control that Control
      /// returns.
      /// </summary>
      private readonly TextBox _textBox = new TextBox();
      public Control Control => _textBox;
      /// <summary>
      /// Passes straight through to the text box, so text typed into Control is what Text returns.
      /// </summary>
      public string Text { get => _textBox.Text; set => _textBox.Text = value; }
      public Rectangle Bounds { get => _textBox.Bounds; set => _textBox.Bounds = value; }
      public Color BackColor { get => _textBox.BackColor; set => _textBox.BackColor = value; }
      public Color ForeColor { get => _textBox.ForeColor; set => _textBox.ForeColor = value; }
      public Font Font { get => _textBox.Font; set => _textBox.Font = value; }
      /// <summary>
      /// The input assistant categories and ToolTip are only stored; they are never applied to the
      /// text box.
      /// </summary>
      public IInputAssistantCategory[] InputAssistantCategories { get; set; }
      public int SelectionStart => _textBox.SelectionStart;
      public int SelectionLength => _textBox.SelectionLength;
      /// <summary>
      /// Select and SelectAll act on the text box, so SelectionStart and SelectionLength read back
      /// the selection they set.
      /// </summary>
      public void Select(int nStart, int nLength) => _textBox.Select(nStart, nLength);
      public void SelectAll() => _textBox.SelectAll();
      /// <summary>
      /// Both callbacks are accepted and dropped, so the editor never calls them.
      /// </summary>
      public void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback) { }
      public void SetUserInputCallback(UserInputCallback callback) { }
      public string ToolTip { get; set; }
      public bool AcceptsTab { get => _textBox.AcceptsTab; set => _textBox.AcceptsTab = value; }
      /// <summary>
      /// TextChanged and KeyPress handlers are attached to the text box itself. They fire for edits
      /// made on Control, and their sender is the TextBox, not this editor.
      /// </summary>
      public event EventHandler TextChanged { add => _textBox.TextChanged += value; remove => _textBox.TextChanged -= value; }
      public event KeyPressEventHandler KeyPress { add => _textBox.KeyPress += value; remove => _textBox.KeyPress -= value; }
      /// <summary>
      /// CaretUpdated handlers are dropped, so caret moves are never reported.
      /// </summary>
      public event CaretUpdateCallback CaretUpdated { add { } remove { } }
   }

   /// <summary>The project compare's generic diff (part 632 is not built; the editor only names it).</summary>
   [SystemInterface("PELTELOR.ElreVia.ProjectCompare.IDiffGenericViewer")]
   public class TestDiffGenericViewer : IDiffGenericViewer
   {
      /// <summary>
      /// Every member of this viewer throws NotSupportedException, so a compare path that reaches
      /// the generic viewer fails the test.
      /// </summary>
      public void Initialize(IDiffGenericContentProvider contentProvider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel) => throw new NotSupportedException();
      public bool IgnoreWhitespace => throw new NotSupportedException();
      public bool IgnoreComments => throw new NotSupportedException();
      public IDiffGenericNodePair GetParentNode(IDiffGenericNode child) => throw new NotSupportedException();
      public IDiffGenericNodePair GetParentNode(IDiffGenericNodePair child) => throw new NotSupportedException();
      public IEnumerable<IDiffGenericNodePair> FindNodes(string stAttribute) => throw new NotSupportedException();
      public IEnumerable<IDiffGenericNodePair> GetChildren(IDiffGenericNodePair parent) => throw new NotSupportedException();
      public IEnumerable<IDiffGenericNodePair> SelectedNodes => throw new NotSupportedException();
      public bool ReadOnly => throw new NotSupportedException();
      public void SetAllAcceptStates(AcceptState state) => throw new NotSupportedException();
      public void SetBlockAcceptState(AcceptState state) => throw new NotSupportedException();
      public void SetSingleAcceptState(AcceptState state) => throw new NotSupportedException();
      public DiffDisplayMode CurrentDisplayMode => throw new NotSupportedException();
      public DiffDisplayMode SupportedDisplayModes => throw new NotSupportedException();
      public void SetDisplayMode(DiffDisplayMode mode) => throw new NotSupportedException();
      public AcceptState? CurrentAcceptState => throw new NotSupportedException();
      public DiffState? CurrentDiffState => throw new NotSupportedException();
      public int? GetAcceptionCount(DiffState state) => throw new NotSupportedException();
      public bool IsEverythingAccepted() => throw new NotSupportedException();
      public void UpdateContents(bool bOpposeChanges) => throw new NotSupportedException();
      public void Finish(bool bCommit) => throw new NotSupportedException();
      public Control EmbeddedControl => throw new NotSupportedException();
      public Control[] Panes => throw new NotSupportedException();
      public bool CanNextDiff => throw new NotSupportedException();
      public void NextDiff() => throw new NotSupportedException();
      public bool CanPreviousDiff => throw new NotSupportedException();
      public void PreviousDiff() => throw new NotSupportedException();
      public bool CanAcceptBlock => throw new NotSupportedException();
      public void AcceptBlock() => throw new NotSupportedException();
      public bool CanAcceptSingle => throw new NotSupportedException();
      public void AcceptSingle() => throw new NotSupportedException();
      public bool CanAcceptProperties => throw new NotSupportedException();
      public void AcceptProperties() => throw new NotSupportedException();
      public bool CanOpposeChanges => throw new NotSupportedException();
      public string LeftLabel => throw new NotSupportedException();
      public string RightLabel => throw new NotSupportedException();
      public bool CanHandleIgnoreWhitespace => throw new NotSupportedException();
      public bool CanHandleIgnoreComments => throw new NotSupportedException();
      public bool CanHandleIgnoreProperties => throw new NotSupportedException();
      public int AdditionsCount => throw new NotSupportedException();
      public int DeletionsCount => throw new NotSupportedException();
      public int ChangesCount => throw new NotSupportedException();
      public bool IsDirty() => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.ProjectCompare.IDiffGenericModificationsTable")]
   public class TestDiffModificationsTable : IDiffGenericModificationsTable
   {
      /// <summary>
      /// Every member of the modifications table throws NotSupportedException, whatever node or
      /// object it is given.
      /// </summary>
      public bool IsDirty() => throw new NotSupportedException();
      public void AssignModifications(IObject modifiableObject) => throw new NotSupportedException();
      public void AcceptValueModification(IDiffGenericNodePair nodes) => throw new NotSupportedException();
      public bool TryGetAcceptValue(IDiffGenericNode node, out object value) => throw new NotSupportedException();
      public void AcceptDeletionFromList(IDiffGenericListNode listNode, IDiffGenericListMemberNode deletedLeftNode) => throw new NotSupportedException();
      public bool TryGetDeletions(IDiffGenericListNode listNode, out IEnumerable<IDiffGenericListMemberNode> deletedNodes) => throw new NotSupportedException();
      public void AcceptInsertionToList(IDiffGenericListNode listNode, IDiffGenericListMemberNode insertedNode) => throw new NotSupportedException();
      public bool TryGetInsertions(IDiffGenericListNode listNode, out IEnumerable<IDiffGenericListMemberNode> insertedNodes) => throw new NotSupportedException();
      public void AcceptChildReplacements(IDiffGenericNodeWithReplacableChildren nodeParent, int childIndex, IDiffGenericNode replacementChild) => throw new NotSupportedException();
      public bool TryGetChildReplacements(IDiffGenericNodeWithReplacableChildren parent, out IEnumerable<IDiffGenericChildReplacement> replacements) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.ProjectCompare.IDiffGenericComparisonService")]
   public class TestDiffComparisonService : IDiffGenericComparisonService
   {
      /// <summary>
      /// Throws NotSupportedException, so no generic comparison result is ever produced.
      /// </summary>
      public IDiffGenericComparisonResult Compare(IDiffGenericContentProvider contentProvider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties) => throw new NotSupportedException();
   }
}
