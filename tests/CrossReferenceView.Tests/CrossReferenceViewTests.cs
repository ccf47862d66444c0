/*
 * Tests the cross-reference view inside a component host whose services come from the small
 * classes declared here. The scanner splits text into identifiers and one-character operators, the
 * project manager holds one primary project, and the cross reference service finds names by
 * regular expression in POU declarations. Each test first builds a project with two POUs through
 * the object manager. It then opens the view through its factory and asks it to browse a name. The
 * results are read back from the message storage under the view's message category: the reference
 * rows, followed by one count line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;
using LegacyView = PELTELOR.ElreVia.LegacyCrossReferenceView.CrossReferenceView;
using LegacyMessageCategory = PELTELOR.ElreVia.LegacyCrossReferenceView.CrossRefMessageCategory;

namespace CrossReferenceView.Tests
{
   /// <summary>
   /// The compiler's language model manager (not rebuilt) as the IEC text editor's tests give it, with a scanner of
   /// identifiers, dots and other single-character operators, and a parser that finds no direct address.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager24")]
   public class TestLanguageModelManager24 : IECTextEditor.Tests.TestLanguageModelManager27, ILanguageModelManager21
   {
      /// <summary>
      /// Every flag is ignored, and each call gets a fresh scanner over the given text, so scanning
      /// position is never shared between callers.
      /// </summary>
      IScanner ILanguageModelManager21.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new IdentifierScanner(stText);
      /// <summary>
      /// The scanner argument is not read, and the parser returned yields a null operand for any
      /// input.
      /// </summary>
      IParser ILanguageModelManager21.CreateParser(IScanner scanner) => new NoAddressParser();
   }

   /// <summary>
   /// Splits text into tokens on demand; the position moves forward across calls to GetNext, so one
   /// instance walks one text from start to end until Initialize restarts it.
   /// </summary>
   public class IdentifierScanner : IScanner
   {
      /// <summary>
      /// Holds each token's text and start offset; GetOperator and the text accessors read them
      /// back by casting to this class.
      /// </summary>
      private sealed class Token : IToken
      {
         public TokenType Type { get; set; }
         public string Text { get; set; }
         /// <summary>
         /// Length follows Text, so the end-of-text token has length 0.
         /// </summary>
         public int Length => Text.Length;
         public int SourceLine => 0;
         public int SourceOffset { get; set; }
      }

      private string _stText;
      /// <summary>
      /// Index of the next unread character; it only grows until Initialize sets it back to 0.
      /// </summary>
      private int _nPosition;

      public IdentifierScanner(string stText) => Initialize(stText);

      public void Initialize(string stText)
      {
         // A null text scans as empty, so the first GetNext returns Unknown at offset 0.
         _stText = stText ?? string.Empty;
         _nPosition = 0;
      }

      /// <summary>Identifiers and one-character operators; Unknown past the end of the text.</summary>
      public TokenType GetNext(out IToken token)
      {
         // Whitespace, line breaks included, only separates tokens and never becomes one.
         while (_nPosition < _stText.Length && char.IsWhiteSpace(_stText[_nPosition]))
            _nPosition++;
         // Past the end the scanner keeps answering Unknown with empty text at the text length, so
         // a caller loops until it sees Unknown.
         if (_nPosition >= _stText.Length)
         {
            token = new Token { Type = TokenType.Unknown, Text = string.Empty, SourceOffset = _nPosition };
            return TokenType.Unknown;
         }
         int nStart = _nPosition;
         // A letter or underscore starts an identifier that runs over letters, digits and
         // underscores; a digit starts none, so "nCount.12" gives nCount at 0, "." at 6, "1" at 7
         // and "2" at 8.
         if (char.IsLetter(_stText[_nPosition]) || _stText[_nPosition] == '_')
         {
            while (_nPosition < _stText.Length && (char.IsLetterOrDigit(_stText[_nPosition]) || _stText[_nPosition] == '_'))
               _nPosition++;
            token = new Token { Type = TokenType.Identifier, Text = _stText.Substring(nStart, _nPosition - nStart), SourceOffset = nStart };
         }
         else
         {
            // Any other character, digit or punctuation, becomes a one-character operator token.
            _nPosition++;
            token = new Token { Type = TokenType.Operator, Text = _stText.Substring(nStart, 1), SourceOffset = nStart };
         }
         return token.Type;
      }

      /// <summary>
      /// Only tokens made by this scanner can be passed, since any other IToken fails the cast with
      /// InvalidCastException; unmapped text such as "+" or a digit comes back as Operator.Plus.
      /// </summary>
      public Operator GetOperator(IToken token)
      {
         switch (((Token)token).Text)
         {
            case ".": return Operator.Dot;
            case "^": return Operator.Deref;
            case "(": return Operator.BeginParenthesis;
            case ")": return Operator.EndParenthesis;
            default: return Operator.Plus;
         }
      }

      /// <summary>
      /// Both accessors return the exact substring the scanner cut out, with its case kept.
      /// </summary>
      public string GetIdentifier(IToken token) => ((Token)token).Text;
      public string GetTokenText(IToken token) => ((Token)token).Text;
      /// <summary>
      /// Each member from here down to CurrentToken throws NotSupportedException whenever it is
      /// called.
      /// </summary>
      public string GetOperatorText(Operator op) => throw new NotSupportedException();
      public void SetPosition(IToken token) => throw new NotSupportedException();
      public string GetSingleByteString(IToken token) => throw new NotSupportedException();
      public string GetPragma(IToken token) => throw new NotSupportedException();
      public int Match(TokenType type, bool bConsume, out IToken token) => throw new NotSupportedException();
      public void GetDuration(IToken token, out uint nMilliseconds, out bool bOverflow) => throw new NotSupportedException();
      public void GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign) => throw new NotSupportedException();
      public void GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow) => throw new NotSupportedException();
      public void GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange) => throw new NotSupportedException();
      public void GetConversion(IToken token, out Operator from, out Operator to) => throw new NotSupportedException();
      public IToken CurrentToken => throw new NotSupportedException();
      /// <summary>
      /// Both flags are stored but GetNext never reads them, so underscores and whitespace are
      /// handled the same whatever they hold.
      /// </summary>
      public bool AllowMultipleUnderlines { get; set; }
      public bool IncludeWhitespaces { get; set; }
   }

   public class NoAddressParser : IParser
   {
      /// <summary>
      /// Returns null whatever has been scanned; parsing a type declaration throws.
      /// </summary>
      public IExpression ParseOperand() => null;
      public ICompiledType ParseTypeDeclaration() => throw new NotSupportedException();
   }

   /// <summary>The host's projects: the project the test opened is the primary one.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// CreateProject sets this after loading the project; until then Projects is empty and every
      /// handle lookup gives null.
      /// </summary>
      public IProject PrimaryProject { get; set; }
      /// <summary>
      /// A new array is built on each read, holding the primary project when one is set.
      /// </summary>
      public IProject[] Projects => PrimaryProject != null ? new[] { PrimaryProject } : new IProject[0];
      /// <summary>
      /// Only the primary project's handle finds a project; any other handle gives null.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Projects.FirstOrDefault(p => p.Handle == nProjectHandle);
      public bool IsFunctionAvailable(string stFunction) => false;
      public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument xmlInput) => throw new NotSupportedException();
      /// <summary>
      /// The event accessors drop their handlers, so subscribers are never told of a project
      /// switch.
      /// </summary>
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   public class TestProject : IProject
   {
      /// <summary>
      /// The handle is the one LoadProject returned, which ties this project to the objects added
      /// under it.
      /// </summary>
      public TestProject(int nHandle) { Handle = nHandle; }
      public int Handle { get; }
      /// <summary>
      /// Path always reads null and its setter discards the value.
      /// </summary>
      public string Path { get => null; set { } }
      public string Id { get; set; } = "Test";
      public Guid ActiveApplication { get; set; }
      public bool Library => false;
      public ISVNode[] SelectedSVNodes { get => new ISVNode[0]; set { } }
      public bool HasAttribute(Guid attribute) => false;
      public bool HasAttribute(ProjectAttributes attribute) => false;
      public bool GetProfile(out Profile profile, out string stProfileName) => throw new NotSupportedException();
      public event ProjectChangedEventHandler SelectionChanged { add { } remove { } }
      public event ProjectPathChangedHandler PathChanged { add { } remove { } }
      public event ActiveApplicationChangedEventHandler ActiveApplicationChanged { add { } remove { } }
   }

   /// <summary>The host's online services (no device: nothing is online).</summary>
   [SystemInterface("PELTELOR.ElreVia.OnlineUI.IOnlineUIServices")]
   public class TestOnlineUIServices : IOnlineUIServices
   {
      public void BeginPreselectOnlineState(OnlineState onlineState) => throw new NotSupportedException();
      public void EndPreselectOnlineState() => throw new NotSupportedException();
      public bool SelectOnlineState(int nProjectHandle, Guid objectGuid, out OnlineState onlineState) => throw new NotSupportedException();
      public bool SelectOnlineStateFormatted(int nProjectHandle, Guid objectGuid, IInstanceFormatter formatter, out OnlineState onlineState) => throw new NotSupportedException();
      public event AfterLoginEventHandler AfterLogin { add { } remove { } }
      public event AfterLogoutEventHandler AfterLogout { add { } remove { } }
      public void Login(Guid appGuid) => throw new NotSupportedException();
      /// <summary>
      /// Every object answers false, so nothing counts as used online.
      /// </summary>
      public bool IsUsedOnline(IMetaObjectStub mos) => false;
      public void BeginAllowOnlineModification() => throw new NotSupportedException();
      public void EndAllowOnlineModification() => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.Core.Printing.IPrintEngine")]
   public class TestPrintEngine : IPrintEngine
   {
      public void Print(IPrintableObject printableObject) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveReader")]
   public class TestArchiveReader : IArchiveReader
   {
      /// <summary>
      /// Every reader method throws, so any attempt to read an archive fails with
      /// NotSupportedException.
      /// </summary>
      public void Initialize(string stFileName) => throw new NotSupportedException();
      public void Initialize(Stream stream) => throw new NotSupportedException();
      public IArchivable Load() => throw new NotSupportedException();
      public void Fill(IArchivable obj) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities3")]
   public class TestObjectManagerUtilities3 : IObjectManagerUtilities3
   {
      /// <summary>
      /// Each utility throws NotSupportedException; the cross reference service below walks the
      /// project's objects through IObjectManager instead.
      /// </summary>
      public IMetaObjectStub FindOwningObject(int nProjectHandle, Guid guidObjectChild, Type typeToFind) => throw new NotSupportedException();
      public List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind) => throw new NotSupportedException();
      public List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind, Guid guidObjectParent) => throw new NotSupportedException();
      public List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind) => throw new NotSupportedException();
      public List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind, Guid guidObjectParent) => throw new NotSupportedException();
      public int GetChildObjectCount(IObject parentObject, Type childType) => throw new NotSupportedException();
      public IMetaObject FindObject(int nProjectHandle, Type typeToFind, string stObjectName) => throw new NotSupportedException();
      public bool HasParent(IMetaObjectStub mosChild, IMetaObjectStub mosParent) => throw new NotSupportedException();
      public bool HasParent(IMetaObject moChild, IMetaObjectStub mosParent) => throw new NotSupportedException();
      public List<IMetaObjectStub> FindOwningObjects(int nProjectHandle, Guid guidObjectChild, Type typeToFind) => throw new NotSupportedException();
      public IMetaObjectStub FindObject(int nProjectHandle, Type typeToFind, string stQualifiedPath, ICollection<Type> typesInPath) => throw new NotSupportedException();
      public string GetFullApplicationName(IMetaObjectStub mosApp) => throw new NotSupportedException();
      public bool HaveSameParent(IMetaObjectStub mos1, IMetaObjectStub mos2, Type parentType) => throw new NotSupportedException();
      public bool HaveSameParent(IMetaObject mo1, IMetaObject mo2, Type parentType) => throw new NotSupportedException();
      public bool HaveSameParent(IMetaObject mo, IMetaObjectStub mos, Type parentType) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
   public class TestLanguageModelUtilities : ILanguageModelUtilities
   {
      /// <summary>
      /// Reading PreCompileUtils throws NotSupportedException.
      /// </summary>
      public IPreCompileUtilities PreCompileUtils => throw new NotSupportedException();
   }

   /// <summary>The input assistant dialog (part 512's, not built): the view opens it only on a click.</summary>
   [SystemInterface("PELTELOR.ElreVia.InputAssistant.IInputAssistantService2")]
   public class TestInputAssistantService2 : IInputAssistantService2
   {
      /// <summary>
      /// Both Invoke overloads throw NotSupportedException, so opening the dialog fails.
      /// </summary>
      public string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, int nProjectHandle, Guid objectGuid, System.Windows.Forms.IWin32Window owner) => throw new NotSupportedException();
      public string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, int nProjectHandle, Guid objectGuid, IList<Guid> liAppGuids, System.Windows.Forms.IWin32Window owner, out Guid selectedPccGuid) => throw new NotSupportedException();
   }

   /// <summary>The input assistant's category of watch variables (part 512's, not built), asked for by its type guid.</summary>
   [TypeGuid("{5E0439CE-2CCA-4606-ABDD-05A9527695A2}")]
   public class TestWatchVariablesInputAssistantCategory : IInputAssistantCategory
   {
      public string Name => "Watch variables";
      public bool EnableStructuredView => false;
      /// <summary>
      /// The category offers no items for any project or object, whichever view is asked for.
      /// </summary>
      public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[0];
   }

   public class TestAccessInfo : IAccessInfo2
   {
      /// <summary>
      /// Only Access carries data; the position is null and both guids are Guid.Empty.
      /// </summary>
      public ISourcePosition Position => null;
      public AccessFlag Access { get; set; }
      public Guid ApplicationGuid => Guid.Empty;
      public Guid MessageGuid => Guid.Empty;
   }

   /// <summary>A place in a POU's declaration where the searched name stands.</summary>
   public class TestCrossReferenceNode : ICrossReferenceNode
   {
      /// <summary>
      /// Find sets Position to the zero-based line index within the declaration text and
      /// PositionOffset to the character index in that line.
      /// </summary>
      public Guid ObjectGuid { get; set; }
      public IMetaObject MetaObject { get; set; }
      public long Position { get; set; }
      public short PositionOffset { get; set; }
      public short Length { get; set; }
      public int ProjectHandle { get; set; }
      /// <summary>
      /// Holds the matched text as it stands in the source, so a case-insensitive search for nCount
      /// can put NCOUNT here.
      /// </summary>
      public string Name { get; set; }
      public string NameText => Name;
      public string Location { get; set; }
      public string AccessText => string.Empty;
      public string TypeText => string.Empty;
      public string ScopeTypeText => string.Empty;
      public string AddressText => string.Empty;
      public string CommentText => string.Empty;
      public bool Visible => true;
      /// <summary>
      /// Always Read, even when AccessInfo marks the place as a Declaration.
      /// </summary>
      public CrossReferenceNodeType Type => CrossReferenceNodeType.Read;
      public ISignature Signature => null;
      public IVariable Variable => null;
      public IIdentifierInfo IdentifierInfo => null;
      public IAccessInfo AccessInfo { get; set; }
      public CrossReferenceMatchType MatchType { get; set; }
      public CrossRefOccurence Occurence { get; set; }
      public CrossRefSearchType SearchType { get; set; }
   }

   /// <summary>
   /// The compiler's cross reference service (not rebuilt): it finds a name (or the names a pattern matches), whole
   /// word and ignoring case, in the declarations of the primary project's POUs, one reference for each place.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICrossReferenceService3")]
   public class TestCrossReferenceService3 : ICrossReferenceService3
   {
      /// <summary>
      /// Looked up on each use, so it follows whatever object manager the component manager returns
      /// at that moment.
      /// </summary>
      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>
      /// Walks every object of the primary project and keeps only POUs. It matches the expression
      /// line by line against each POU's declaration text and adds one node per match.
      /// PrimaryProject must be set first: with none, reading its Handle throws
      /// NullReferenceException.
      /// </summary>
      private static IList<ICrossReferenceNode> Find(Regex regex, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType)
      {
         var nodes = new List<ICrossReferenceNode>();
         int nHandle = ComponentManager.Singleton.GetSystemInstance<IProjectManager>().PrimaryProject.Handle;
         // Nodes come in the order the object manager lists objects, then by line, then by
         // position in the line.
         foreach (Guid objectGuid in ObjectMgr.GetAllObjects(nHandle))
         {
            IMetaObject metaObject = ObjectMgr.GetObjectToRead(nHandle, objectGuid);
            // Objects that are not POUs are skipped; a POU whose Interface is no
            // ITextVarDeclObject makes the cast below throw InvalidCastException.
            if (!(metaObject.Object is POUObject pou))
               continue;
            // CRLF is folded to LF before splitting, so line indices are the same for either line
            // ending.
            string[] lines = ((ITextVarDeclObject)pou.Interface).TextDocument.Text.Replace("\r\n", "\n").Split('\n');
            // A match is a Declaration when the rest of its line starts with optional whitespace,
            // a colon and a character other than '='. In "  nCount : INT;" the rest " : INT;"
            // qualifies, while in "nLimit : INT := nCount;" the rest ";" gives Read.
            for (int nLine = 0; nLine < lines.Length; nLine++)
               foreach (Match match in regex.Matches(lines[nLine]))
                  nodes.Add(new TestCrossReferenceNode
                  {
                     ObjectGuid = objectGuid, MetaObject = metaObject, ProjectHandle = nHandle, Name = match.Value, Location = metaObject.Name,
                     Position = nLine, PositionOffset = (short)match.Index, Length = (short)match.Length,
                     AccessInfo = new TestAccessInfo { Access = Regex.IsMatch(lines[nLine].Substring(match.Index + match.Length), @"^\s*:[^=]") ? AccessFlag.Declaration : AccessFlag.Read },
                     SearchType = searchType, Occurence = occurence, MatchType = matchType
                  });
         }
         // With no match the caller gets an empty list, not null.
         return nodes;
      }

      /// <summary>
      /// Escaping makes the name match literally, and the word boundaries stop it matching inside a
      /// longer name. For nCount, "  nCountMax : INT;" gives no match, while "NCOUNT + 1" does
      /// because case is ignored.
      /// </summary>
      private static Regex WholeWord(string stName) => new Regex(@"\b" + Regex.Escape(stName) + @"\b", RegexOptions.IgnoreCase);

      /// <summary>
      /// Only the pattern text of the given regex is kept, and its options give way to IgnoreCase.
      /// \w* on each side widens every hit to the whole word, so the pattern Count matches nCount,
      /// nCountMax and FB_Counter.
      /// </summary>
      private static Regex WholeWord(Regex regex) => new Regex(@"\b\w*" + regex + @"\w*\b", RegexOptions.IgnoreCase);

      /// <summary>
      /// The project and the project-and-source-libraries overloads search the same primary
      /// project; neither the object guid nor the scope is read.
      /// </summary>
      public IList<ICrossReferenceNode> GetCrossReferenceNodesWithinProject(Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType) => Find(WholeWord(regex), searchType, occurence, matchType);
      public IList<ICrossReferenceNode> GetCrossReferenceNodesWithinProject(string stName, string stScope, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType) => Find(WholeWord(stName), searchType, occurence, matchType);
      public IList<ICrossReferenceNode> GetCrossReferenceNodesWithinProjectAndSourceLibraries(Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType) => Find(WholeWord(regex), searchType, occurence, matchType);
      public IList<ICrossReferenceNode> GetCrossReferenceNodesWithinProjectAndSourceLibraries(string stName, string stScope, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType) => Find(WholeWord(stName), searchType, occurence, matchType);
      /// <summary>
      /// Searches within a signature or an application, related signatures and the create methods
      /// all throw NotSupportedException.
      /// </summary>
      public IList<ICrossReferenceNode> GetCrossReferenceNodesWithinSignature(Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidSignature) => throw new NotSupportedException();
      public IList<ICrossReferenceNode> GetCrossReferenceNodesWithinSignature(string stName, string stScope, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidSignature) => throw new NotSupportedException();
      public IList<ICrossReferenceNode> GetCrossReferenceNodesWithinApplication(Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication) => throw new NotSupportedException();
      public IList<ICrossReferenceNode> GetCrossReferenceNodesWithinApplication(string stName, string stScope, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication) => throw new NotSupportedException();
      public IEnumerable<IRelatedSignature> GetRelatedSignatures(ISignature signature, SignatureRelationFlags flags) => throw new NotSupportedException();
      public ISourcePosition CreateSourcePosition(int nProjectHandle, Guid objectGuid, long nLineId, short? sColumn, short sLength) => throw new NotSupportedException();
      public IAccessInfo2 CreateAccessInfo(ISourcePosition position, AccessFlag flags, Guid applicationGuid, Guid contextGuid) => throw new NotSupportedException();
      public ICrossReferenceNode CreateNode(string stName, IAccessInfo accessInfo, IVariable variable, ISignature signature, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType) => throw new NotSupportedException();
   }

   /// <summary>
   /// The cross-reference view (part 404): the host creates the view through its factory and lists in its messages
   /// pane where a name is used in the project.
   /// </summary>
   public class CrossReferenceViewTests
   {
      /// <summary>
      /// Type guids by which the component manager creates the view factory and the POU factory.
      /// The implementation factory guid is a string constant because the POU factory takes its
      /// settings as a string array.
      /// </summary>
      private static readonly Guid LegacyViewFactoryTypeGuid = new Guid("{9642A0A0-11C3-4090-998F-03CB7E33B921}");
      private static readonly Guid POUObjectFactoryTypeGuid = new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}");
      private const string TestImplementationObjectFactoryTypeGuid = "{8D4F2A63-1C7B-4E95-A0D2-5B3E6F7A8C14}";

      /// <summary>
      /// Runs before any member of this class is used, so the component manager looks for plug-ins
      /// in the test assembly's own folder before the first Singleton lookup.
      /// </summary>
      static CrossReferenceViewTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(CrossReferenceViewTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>A primary project with a function block that declares nCount and a program that uses it.</summary>
      private static void CreateProject()
      {
         // Loads the project from a minimal XML document held in memory; the handle returned
         // identifies it in every later object call. Each test calls CreateProject again and so
         // gets a new project and handle. The primary project is set only after both POUs are
         // added, because the service reads its handle.
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         // These declarations give three whole-word uses of nCount: its declaration in FB_Counter,
         // the initializer of nLimit and the upper-case NCOUNT in nNext; nCountMax is a longer
         // name and does not count.
         AddPou(nHandle, "FB_Counter", "FUNCTION_BLOCK FB_Counter\nVAR\n  nCount : INT;\n  nCountMax : INT;\nEND_VAR");
         AddPou(nHandle, "PLC_PRG", "PROGRAM PLC_PRG\nVAR\n  nLimit : INT := nCount;\n  nNext : INT := NCOUNT + 1;\nEND_VAR");
         ((TestProjectManager)ComponentManager.Singleton.GetSystemInstance<IProjectManager>()).PrimaryProject = new TestProject(nHandle);
      }

      /// <summary>
      /// Creates a POU through its factory from strings (the implementation factory guid, the
      /// declaration text and the POU level as a number), then adds it to the project under the
      /// given name.
      /// </summary>
      private static void AddPou(int nHandle, string stName, string stDeclaration)
      {
         var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTypeGuid);
         IObject pou = factory.Create(new[] { "", TestImplementationObjectFactoryTypeGuid, "", stDeclaration, ((int)POULevel.Application).ToString() });
         // The guid is made here and not returned; the tests identify results by the POU name
         // alone.
         ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), pou, stName, -1);
      }

      /// <summary>The legacy view as the host opens it: created by its factory, which the component manager finds.</summary>
      private static LegacyView OpenLegacyView()
      {
         // The factory's view is cast to the legacy class, so a factory that builds another view
         // type fails with InvalidCastException.
         var factory = (IViewFactory)ComponentManager.Singleton.CreateInstance(LegacyViewFactoryTypeGuid);
         return (LegacyView)factory.Create();
      }

      /// <summary>
      /// Reads what the view has listed so far from the message storage, filtered by the view's
      /// message category.
      /// </summary>
      private static IMessage[] Listed() =>
         ComponentManager.Singleton.GetSystemInstance<IMessageStorage3>().GetMessages(new LegacyMessageCategory());

      [Fact]
      public void TheViewListsEveryUseOfAVariableThenTheirCount()
      {
         CreateProject();
         LegacyView view = OpenLegacyView();

         // The cross reference service declared above reads no object guid, so Guid.Empty limits
         // nothing.
         view.BrowseCrossReference("nCount", Guid.Empty);

         IMessage[] listed = Listed();
         // Three reference rows and one count line: the references come first in service order,
         // and the count line comes last.
         Assert.Equal(4, listed.Length);
         // Column 6 of each reference row shows the name of the POU the reference was found in.
         Assert.Equal(new[] { "FB_Counter", "PLC_PRG", "PLC_PRG" }, listed.Take(3).Select(m => ((ITreeTableNode)m).GetValue(6)).ToArray());
         Assert.Equal("3 cross references found for nCount", listed[3].Text);
      }

      [Fact]
      public void ANameUsedNowhereOrATextThatIsNoNameListsOnlyANoughtCount()
      {
         CreateProject();
         LegacyView view = OpenLegacyView();

         view.BrowseCrossReference("nUnknown", Guid.Empty);
         Assert.Equal(new[] { "0 cross references found for nUnknown" }, Listed().Select(m => m.Text).ToArray());

         // an operator outside parentheses: not searched at all
         view.BrowseCrossReference("nCount + 1", Guid.Empty);
         // Only the new count line remains, so each browse replaces the rows of the one before.
         Assert.Equal(new[] { "0 cross references found for nCount + 1" }, Listed().Select(m => m.Text).ToArray());
      }

      [Fact]
      public void ALineNumberAfterTheNameIsCutOffBeforeTheSearch()
      {
         CreateProject();
         LegacyView view = OpenLegacyView();

         // The scanner splits this into nCount, ".", "1" and "2"; the search then finds the same 3
         // references as for the plain name.
         view.BrowseCrossReference("nCount.12", Guid.Empty);

         Assert.Equal("3 cross references found for nCount", Listed().Last().Text);
      }

      [Fact]
      public void TheViewCommandTakesNoArguments()
      {
         // The command is created by its type guid alone, with no project created and no view
         // opened first.
         var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{5ED0375D-1278-4af6-B4C8-29BEAFF95F43}"));

         // A null argument array is refused with ArgumentNullException, and a single argument
         // already counts as too many.
         Assert.Throws<ArgumentNullException>(() => command.ExecuteBatch(null));
         Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "nCount" }));
      }
   }
}
