/*
 * Implements the host services that the task configuration tests need, each class marked with a
 * SystemInterface attribute naming a host interface. Only a few members give real answers: the
 * engine returns null views and echoes resource names, the project manager builds Moq projects
 * from one shared static handle, the language model manager hands out a regex-based scanner,
 * version checks always pass and the online manager finds nothing. Nearly every other member
 * throws NotSupportedException, so an unexpected call fails the test at once, and the empty event
 * accessors keep no subscription. The scanner holds state between calls: GetNext consumes text and
 * keeps the last token for GetInteger, while Match keeps the identifier for GetIdentifier.
 */
using System;
using System.Text.RegularExpressions;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.UserManagement;

namespace TaskConfigObject.Tests
{
   /// <summary>The host engine: no frame; its resource manager hands out the key of a text.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine10, IResourceManager
   {
      /// <summary>
      /// Frame, message service and OEM customization are all null, so a caller gets null here, not
      /// an exception, and must check before using them.
      /// </summary>
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      /// <summary>
      /// The engine is its own resource manager, so the GetString below answers every resource
      /// lookup made through the engine.
      /// </summary>
      public IResourceManager ResourceManager => this;
      public IOEMCustomization OEMCustomization => null;
      /// <summary>
      /// Runs the delegate at once on the calling thread whatever bAsync says, and returns its
      /// result. DynamicInvoke wraps an exception thrown by the delegate in a
      /// TargetInvocationException, and args must match the delegate's parameters in count and
      /// type.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// Only this class can raise these events and it never does, so handlers attached to them
      /// never run.
      /// </summary>
      public event ExitingEventHandler Exiting;
      public event EngineStateHandler UIReady;
      /// <summary>
      /// Both overloads ignore type and culture: GetString(typeof(X), "Title") returns "Title", so
      /// assertions on shown text compare against the resource key.
      /// </summary>
      public string GetString(Type type, string stName) => stName;
      public string GetString(Type type, string stName, System.Globalization.CultureInfo culture) => stName;
      /// <summary>
      /// Every icon, bitmap, cursor and object lookup returns null, whatever type or name is
      /// passed.
      /// </summary>
      public System.Drawing.Icon GetIcon(Type type, string stResourceName) => null;
      public System.Drawing.Bitmap GetBitmap(Type type, string stResourceName) => null;
      public System.Windows.Forms.Cursor GetCursor(Type type, string stResourceName) => null;
      public object GetObject(Type type, string stName) => null;
      public object GetObject(Type type, string stName, System.Globalization.CultureInfo culture) => null;
   }

   /// <summary>The host's projects: the primary one is set by the tests.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// Static, so it is shared by every instance and every test in the process. It starts at 0,
      /// and a test sets it before reading PrimaryProject.
      /// </summary>
      public static int PrimaryHandle;
      /// <summary>
      /// Builds a new project on each read, so two reads give equal handles but different objects;
      /// compare projects by Handle, not by reference.
      /// </summary>
      public IProject PrimaryProject => GetProjectByHandle(PrimaryHandle);
      /// <summary>
      /// Always exactly one project, the primary one.
      /// </summary>
      public IProject[] Projects => new[] { PrimaryProject };
      /// <summary>
      /// Moq's Mock.Of sets up Handle and Library from the predicate, and every other member
      /// returns Moq's default (null, 0, false). Any handle yields a project: GetProjectByHandle(5)
      /// gives a non-library project whose Handle is 5.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Mock.Of<IProject>(p => p.Handle == nProjectHandle && p.Library == false);
      /// <summary>
      /// The switch events are declared for the interface only; nothing in this class raises them.
      /// </summary>
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched, AfterPrimaryProjectSwitched;
   }

   /// <summary>The host language model (the compiler is not rebuilt): a scanner for identifiers only.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager17
   {
      /// <summary>
      /// No object is ever excluded from build, whatever handle or GUID is asked for.
      /// </summary>
      public bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid) => false;
      /// <summary>
      /// The four flags are ignored, and each call gets a new scanner over stText, so two scanners
      /// never share a position.
      /// </summary>
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new TestScanner(stText);
      /// <summary>
      /// Members that would load, change or query compiled state throw NotSupportedException, so a
      /// test that reaches them fails.
      /// </summary>
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => throw new NotSupportedException();
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      public event SimulationModeChangedEventHandler AfterSimulationModeChanged;
      /// <summary>
      /// The scanner argument is ignored; the Moq parser answers every call with default values.
      /// </summary>
      public IParser CreateParser(IScanner scanner) => Mock.Of<IParser>();   // finds no operand (the editor checks a task's event)
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition) => throw new NotSupportedException();
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => throw new NotSupportedException();
      public IConverterFromIEC GetConverterFromIEC() => throw new NotSupportedException();
      public ILiteralConverter GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => throw new NotSupportedException();
      public byte[] ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => throw new NotSupportedException();
   }

   /// <summary>The host's IEC scanner, for identifiers and integer literals only.</summary>
   public class TestScanner : IScanner, IToken
   {
      /// <summary>
      /// Text not yet scanned: GetNext cuts tokens off its front, while Match reads it without
      /// consuming anything.
      /// </summary>
      private string _stText;
      /// <summary>
      /// Identifier found by the last Match, or empty if that Match failed; it stays null until
      /// Match is first called.
      /// </summary>
      private string _stIdentifier;
      /// <summary>
      /// Type of the last token from GetNext; it is Ident before the first call.
      /// </summary>
      private TokenType _type = TokenType.Ident;
      /// <summary>
      /// Raw text of the last token from GetNext, read back by GetInteger.
      /// </summary>
      private string _stToken;
      public TestScanner(string stText) { _stText = stText; }
      /// <summary>
      /// Replaces the text only; the last token and the last identifier are kept.
      /// </summary>
      public void Initialize(string stText) { _stText = stText; }
      public int Match(TokenType type, bool bConsume, out IToken token)
      {
         // The pattern is anchored at both ends, so it matches only when the whole remaining text
         // is one identifier: "Task_1" gives 6, while "Task 1" or "1Task" gives 0. Any type other
         // than Ident gives 0, and bConsume is ignored, so the text is never advanced here.
         _stIdentifier = type == TokenType.Ident ? Regex.Match(_stText, "^[A-Za-z_][A-Za-z0-9_]*$").Value : string.Empty;
         // On success the scanner itself serves as the token; on failure token is null and the
         // return value is 0.
         token = _stIdentifier.Length > 0 ? this : null;
         return _stIdentifier.Length;
      }
      /// <summary>
      /// Ignores its argument and returns the identifier from the latest Match.
      /// </summary>
      public string GetIdentifier(IToken token) => _stIdentifier;
      public TokenType Type => _type;
      /// <summary>
      /// Length follows Match, not GetNext.
      /// </summary>
      public int Length => _stIdentifier.Length;
      public int SourceLine => 0;
      public int SourceOffset => 0;
      public TokenType GetNext(out IToken token)
      {
         // Tries the alternatives in order at the start of the text: an integer literal with an
         // optional uppercase prefix and '#', an identifier, a run of whitespace, or any single
         // other character. The integer branch comes first and its prefix must be uppercase, so
         // "UINT#42" is one integer token, "t#20ms" splits into t, #, 20 and ms, and "16#FF"
         // splits into 16, # and FF.
         var m = Regex.Match(_stText, @"^(?:(?<i>(?:[A-Z]+#)?[0-9]+)|(?<n>[A-Za-z_][A-Za-z0-9_]*)|(?<s>\s+)|.)");
         _stToken = m.Value;
         // Consumes the matched token so the next call moves forward; an empty match leaves the
         // text unchanged.
         _stText = _stText.Substring(_stToken.Length);
         // Only empty remaining text gives an empty match, because whitespace, line breaks
         // included, falls to the \s+ branch and every other character to '.'. That empty match
         // becomes EndOfFile, and every later call returns EndOfFile again.
         _type = _stToken.Length == 0 ? TokenType.EndOfFile : m.Groups["i"].Success ? TokenType.IntegerLiteral : m.Groups["n"].Success ? TokenType.Ident : m.Groups["s"].Success ? TokenType.Space : TokenType.Operator;
         // The same scanner object is handed out every time, so the next GetNext overwrites this
         // token's data; read it before advancing.
         token = this;
         return _type;
      }
      /// <summary>
      /// Every other token detail throws NotSupportedException.
      /// </summary>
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
      /// <summary>
      /// Stored but never read: GetNext returns whitespace as Space tokens whatever this holds.
      /// </summary>
      public bool IncludeWhitespaces { get; set; }
      public void GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign)
      {
         // Drops everything up to and including '#': "UINT#42" parses as 42. Without a '#',
         // IndexOf gives -1, so the whole token "42" is parsed. On an identifier token ulong.Parse
         // throws FormatException, and a value above ulong.MaxValue throws OverflowException.
         ulValue = ulong.Parse(_stToken.Substring(_stToken.IndexOf('#') + 1));
         // Literals are reported without brackets, sign or type prefix, even when the text had a
         // prefix such as UINT#.
         bHasBrackets = bHasSign = false;
         typePrefix = Operator.None;
      }
      public void GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow) => throw new NotSupportedException();
      public void GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange) => throw new NotSupportedException();
   }

   /// <summary>The compiler version manager: the newest compiler.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
   public class TestCompilerVersionManager : ICompilerVersionManager6
   {
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged;
      /// <summary>
      /// Every version check passes, so code guarded by a minimum compiler version always takes the
      /// branch for that version or later.
      /// </summary>
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => true;
   }

   /// <summary>The language model services (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
   public class TestLMServiceProvider : ILMServiceProvider3
   {
      /// <summary>
      /// Explicit implementations: each service can be reached only through the interface, and
      /// reading it throws NotSupportedException.
      /// </summary>
      ILMCachingService ILMServiceProvider.CachingService => throw new NotSupportedException();
      ILMDownloadedApplicationService ILMServiceProvider.DownloadedApplicationService => throw new NotSupportedException();
      ILMCreatorService ILMServiceProvider.CreatorService => throw new NotSupportedException();
      ILMPreCompileService ILMServiceProvider.PreCompileService => throw new NotSupportedException();
      ILMCompileService ILMServiceProvider.CompileService => throw new NotSupportedException();
      ILMLanguageModelProviderService ILMServiceProvider.LanguageModelProviderService => throw new NotSupportedException();
      ILMPreCompileSmartCodingService ILMServiceProvider.PreCompileSmartCodingService => throw new NotSupportedException();
      ILMConfigurationService ILMServiceProvider3.ConfigurationService => throw new NotSupportedException();
      ITaskLMService ILMServiceProvider3.TaskLMService => throw new NotSupportedException();
   }

   /// <summary>The language model utilities (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
   public class TestLanguageModelUtilities : ILanguageModelUtilities
   {
      IPreCompileUtilities ILanguageModelUtilities.PreCompileUtils => throw new NotSupportedException();
   }

   /// <summary>The library manager's loader (part 574 needs the whole library manager; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader")]
   public class TestLibraryLoader : ILibraryLoader9
   {
      /// <summary>
      /// Explicit implementation lets members of the same name from different interface versions
      /// live side by side, such as the LoadSystemLibrary of ILibraryLoader and of ILibraryLoader4.
      /// Every member throws NotSupportedException.
      /// </summary>
      void ILibraryLoader.LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary) => throw new NotSupportedException();
      void ILibraryLoader.LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      void ILibraryLoader.UnloadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      int ILibraryLoader2.GetProjectHandle(string stPath) => throw new NotSupportedException();
      bool ILibraryLoader3.ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany) => throw new NotSupportedException();
      string[] ILibraryLoader3.GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany) => throw new NotSupportedException();
      bool ILibraryLoader3.ReplaceLibrary(int nProjectHandle, Guid applicationObjectGuid, string stDisplayNameExisting, string stDisplayNameNew, bool bPromptUser) => throw new NotSupportedException();
      void ILibraryLoader4.LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bLinkAll) => throw new NotSupportedException();
      /// <summary>
      /// Empty accessors: subscribing and unsubscribing do nothing and no handler is kept, so these
      /// events can never fire.
      /// </summary>
      event LoadLibrariesEventHandler ILibraryLoader5.BeforeLoadingAllLibraries { add { } remove { } }
      event LoadLibrariesEventHandler ILibraryLoader5.AfterLoadingAllLibraries { add { } remove { } }
      string ILibraryLoader6.LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary) => throw new NotSupportedException();
      string ILibraryLoader6.LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => throw new NotSupportedException();
      void ILibraryLoader6.UnloadSystemPlaceholderLibrary(string stPlaceholderName, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => throw new NotSupportedException();
      void ILibraryLoader7.ResolveAllLibraries(int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      string[] ILibraryLoader8.GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany, bool bRecursive, bool bDoResolution) => throw new NotSupportedException();
      string ILibraryLoader8.LoadTemporaryLibrary(IManagedLibrary library, string stPath, out PELTELOR.ElreVia.Core.External.IFileReference fr) => throw new NotSupportedException();
      void ILibraryLoader8.UnloadTemporaryLibrary(string stTemporaryLibraryId) => throw new NotSupportedException();
      string ILibraryLoader9.LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bLinkAll) => throw new NotSupportedException();
   }

   /// <summary>The host message service (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// Every message and prompt throws, so a test that reports an error or asks a question fails
      /// with NotSupportedException.
      /// </summary>
      void IMessageServiceWithKeys.Error(string stMessage, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      void IMessageServiceWithKeys.Warning(string stMessage, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      void IMessageServiceWithKeys.Information(string stMessage, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => throw new NotSupportedException();
      void IMessageServiceWithKeys.ResetStoredResult(string stStoredResultKey) => throw new NotSupportedException();
   }

   /// <summary>The online manager: nothing is online.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
   public class TestOnlineManager : IOnlineManager6
   {
      /// <summary>
      /// Nothing is online: every application and device lookup returns null, whatever GUID is
      /// passed.
      /// </summary>
      public IOnlineApplication GetApplication(Guid guidApplication) => null;
      public IOnlineDevice GetOnlineDevice(Guid objectGuid) => null;
      /// <summary>
      /// Only this class could raise these events and it never does.
      /// </summary>
      public event AfterApplicationLoginEventHandler AfterApplicationLogin;
      public event AfterApplicationLogoutEventHandler AfterApplicationLogout;
      public event AfterDeviceLoginEventHandler AfterDeviceLogin;
      public event AfterDeviceLogoutEventHandler AfterDeviceLogout;
      public event ApplicationStateChangedEventHandler ApplicationStateChanged;
      public event AfterApplicationDownloadEventHandler AfterApplicationDownload;
      public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout;
   }

   /// <summary>The input assistant (part 512's dialog is not built; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.InputAssistant.IInputAssistantService")]
   public class TestInputAssistantService : IInputAssistantService
   {
      /// <summary>
      /// Opening the input assistant throws NotSupportedException.
      /// </summary>
      string IInputAssistantService.Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, int nProjectHandle, Guid objectGuid, System.Windows.Forms.IWin32Window owner) => throw new NotSupportedException();
   }

   /// <summary>The input assistant's POU category (not used by these jobs).</summary>
   [TypeGuid("{2B8E4C51-7A03-4F6D-9E12-5C7A1D3F8B40}")]
   public class TestPOUsCategory : IPOUsInputAssistantCategory
   {
      /// <summary>
      /// The setters for the POU types and the signature callback throw, and so does every read.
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
      /// <summary>
      /// Two Name members come from different interfaces, one read-only and one read/write;
      /// explicit implementation keeps them apart, and both throw.
      /// </summary>
      string INamedInputAssistantCategory.Name { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
   }

   /// <summary>The host's binary archive reader (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveReader")]
   public class TestArchiveReader : IArchiveReader
   {
      /// <summary>
      /// Both initializers, Load and Fill all throw, so no archive is ever read.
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
      /// Initializing or saving any archive throws NotSupportedException.
      /// </summary>
      void IArchiveWriter.Initialize(string stFileName, System.Text.Encoding encoding) => throw new NotSupportedException();
      void IArchiveWriter.Initialize(System.IO.Stream stream, System.Text.Encoding encoding) => throw new NotSupportedException();
      void IArchiveWriter.Save(IArchivable rootObject) => throw new NotSupportedException();
   }

   /// <summary>The sandbox (not used by these jobs).</summary>
   [SystemInterface("ELREVIA.Engine.ISandboxService")]
   public class TestSandboxService : ELREVIA.Engine.ISandboxService
   {
      public string CommonAppDataPath => throw new NotSupportedException();
      /// <summary>
      /// Returns false, while reading CommonAppDataPath throws.
      /// </summary>
      public bool IsSandbox => false;
   }

   /// <summary>The refactoring service (part 254 is not built; not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Refactoring.IRefactoringService")]
   public class TestRefactoringService : IRefactoringService
   {
      /// <summary>
      /// All four services throw, and the refactoring events keep no handlers because their
      /// accessors are empty.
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
      /// <summary>
      /// Any attempt to perform a refactoring throws, so no operation runs.
      /// </summary>
      bool IRefactoringService.PerformRefactoring(IRefactoringOperation operation, IRefactoringUI ui) => throw new NotSupportedException();
   }

   /// <summary>The user management (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.UserManagement.IUserManagement")]
   public class TestUserManagement : IUserManagement
   {
      /// <summary>
      /// Every user, group, session and permission query throws, CheckPermission included, so code
      /// that checks a permission fails with NotSupportedException.
      /// </summary>
      IUserList IUserManagement.GetUsers(int nProjectHandle) => throw new NotSupportedException();
      IUserAuthentication IUserManagement.GetAuthentication(int nProjectHandle) => throw new NotSupportedException();
      IGroupList IUserManagement.GetGroups(int nProjectHandle) => throw new NotSupportedException();
      ISession IUserManagement.GetSession(int nProjectHandle) => throw new NotSupportedException();
      IGroup[] IUserManagement.GetGroupsOfUser(int nProjectHandle, Guid userId) => throw new NotSupportedException();
      bool IUserManagement.CheckPermission(int nProjectHandle, IPermissionChecker permissionChecker, Guid permissionId, bool bSilent) => throw new NotSupportedException();
      bool IUserManagement.CheckPermissionForGroup(int nProjectHandle, IPermissionChecker permissionChecker, Guid permissionId, Guid groupId) => throw new NotSupportedException();
      IPermissionCheckerFactory[] IUserManagement.GetAllPermissionCheckerFactories() => throw new NotSupportedException();
      /// <summary>
      /// Empty accessors, so no authorization request handler is ever kept.
      /// </summary>
      event RequestAuthorizationEventHandler IUserManagement.RequestAuthorization { add { } remove { } }
   }
}
