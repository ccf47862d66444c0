/*
 * A language model manager and an IEC scanner for the tests. TestLanguageModelManager19 answers
 * most queries with the type's default, reports compiling and code generation as done and up to
 * date, and hands out a SafetyTestScanner from CreateScanner. The scanner splits its text into
 * boolean, integer, identifier and single-character operator tokens, which the caller pulls one at
 * a time with GetNext and then reads with the token getters.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;

namespace SafetyNwl.Tests
{
   /// <summary>The host language model in the version the safety application object subscribes to its compile and lazy
   /// library load events on (the compiler is not rebuilt: nothing is compiled here, no event is raised).</summary>
   public partial class TestLanguageModelManager19 : ILanguageModelManager30
   {
      /// <summary>
      /// Queries like these return default: null for references, false for bool, zero for int and
      /// Guid.Empty for Guid, so callers learn nothing.
      /// </summary>
      public IVarRef GetVarReference(Guid guidApplication, string stExpression) => default;
      public IVarRef GetVarReference(string stQualifiedExpression) => default;
      public IVarRef GetVarReference(Guid guidApplication, string stExpression, bool bAllowStackVariables) => default;
      public IVarRef GetVarReference(Guid guidApplication, string stSignature, string stExpression, int nPosition, Guid guidObject) => default;
      public IExpressionTypifier CreateTypifier(Guid guidApplication, IScope scope, bool b1, bool b2) => default;
      public void UpdateDownloadContext(Guid guidApplication) { }
      public IVariable GetVariable(string stQualifiedName, bool bIncludeHidden) => default;
      /// <summary>
      /// Download ids have no default answer: asking for them throws.
      /// </summary>
      public void GetDownloadIds(Guid guidApplication, out Guid codeId, out Guid dataId) => throw new NotSupportedException();
      public IDownloadInfo GetOnlineBootProjectInfo(Guid guidApplication) => default;
      public void UpdateDownloadContext(Guid guidApplication, bool bKeep) { }
      public void UpdateDownloadContextSynchWriteContext(Guid guidApplication) { }
      public void UpdateDownloadContextSynchWriteContext(Guid guidApplication, bool bKeep) { }
      public void CreateBootDuplicate(Guid guidApplication) { }
      public bool GenerateCodeForSystemApp(Guid guidApplication, string stLibraryId) => default;
      public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => default;
      public IApplicationContent BuildApplicationContentFromUpload(byte[] data, bool bPritatroByteOrder, bool bByteSupport) => default;
      /// <summary>
      /// Field-like events keep the handlers that are added, unlike the accessor events below,
      /// whose empty bodies drop them.
      /// </summary>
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
      public void EnqueueSetLibraryPreCompileContextFromArchive(Stream stream, Guid archiveReaderTypeGuid, string stProjectId, ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) { }
      public void SetLibraryPreCompileContextFromArchive(IArchiveReader reader, string stProjectId) { }
      public void SetLibraryPreCompileContextFromArchive(IArchiveReader2 reader, string stProjectId, ISharedDataStorage sharedDataStorage) { }
      public event EventHandler<SignatureChangedEventArgs> SignatureInserted;
      public event EventHandler<SignatureChangedEventArgs> SignatureChanged;
      /// <summary>
      /// Subscribing to these events is accepted and the handler discarded.
      /// </summary>
      public event EventHandler<SignatureChangedEventArgs> SignatureDeleted { add { } remove { } }
      public event EventHandler<LibraryContextDeletedEventArgs> LibraryContextDeleted { add { } remove { } }
      public event CompileEventHandler AfterCompile { add { } remove { } }
      public event CompileEventHandler BeforeCompile;
      public event EventHandler AfterLazyLibraryLoad;
      public int PendingLibrariesInLoadQueue => default;
      public ITypeInfo TypeInfo => default;
      public IPreCompileContext[] LibraryContexts => default;
      public ILanguageModelBuilder CreateLanguageModelBuilder() => default;
      /// <summary>
      /// The four flags are ignored: every scanner is a SafetyTestScanner over the given text.
      /// </summary>
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new SafetyTestScanner(stText);
      public IParser CreateParser(IScanner scanner) => default;
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => default;
      public ICompileContext GetCompileContext(Guid guidApplication) => default;
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => default;
      /// <summary>
      /// FindSignature throws instead of returning null with an out context.
      /// </summary>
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
      /// Explicit ILanguageModelManager30 members: CompiledPOUChanged drops its handlers and the
      /// IEC converter is null.
      /// </summary>
      event EventHandler<CompiledPOUChangedEventArgs> ILanguageModelManager30.CompiledPOUChanged { add { } remove { } }
      IConverterToIEC ILanguageModelManager30.GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => default;
      public event AddLanguageModelEventHandler AddLateLanguageModel { add { } remove { } }
      public event CompileEventHandler AfterGenerateCode { add { } remove { } }
      /// <summary>
      /// IsUpToDate, Compile and GenerateCode report success, so a caller that compiles or checks
      /// first goes on as if the application were built.
      /// </summary>
      public bool IsUpToDate(Guid guidApplication) => true;
      public bool Compile(Guid guidApplication) => true;
      public bool GenerateCode(Guid guidApplication) => true;
      /// <summary>
      /// As with GetDownloadIds, compiled ids are not offered: the call throws.
      /// </summary>
      public void GetCompiledIds(Guid guidApplication, out Guid codeId, out Guid dataId) => throw new NotSupportedException();
      /// <summary>
      /// No parent application, no base signature and no hidden signature; ReferenceContexts gives
      /// a new empty array on each read.
      /// </summary>
      public Guid GetParentApplicationGuid(Guid guidApplication) => Guid.Empty;
      public ISignature GetBaseSignature(ISignature2 signature) => null;
      public ICompileContext[] ReferenceContexts => new ICompileContext[0];
      public bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags) => false;
      public byte[] ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => default;
   }

   /// <summary>The host's IEC scanner for the literals the safety values are checked with (the compiler is not rebuilt):
   /// TRUE/FALSE, integers, identifiers and single-character operators.</summary>
   public class SafetyTestScanner : IScanner
   {
      private sealed class Token : IToken
      {
         public TokenType Type { get; set; }
         public string Text;
         public int Length => Text.Length;
         public int SourceLine => 0;
         public int SourceOffset => 0;
      }

      /// <summary>
      /// \G anchors each match at the start position passed to Match, so tokens are read in order
      /// with nothing skipped. Leading white space is consumed, then the first fitting alternative
      /// wins: TRUE or FALSE as a whole word, a run of digits, an identifier, or else one non-space
      /// character. TRUEX is an identifier because \b fails after TRUE, true is an identifier
      /// because the match is case-sensitive, and 12ab gives the integer 12 and then the identifier
      /// ab.
      /// </summary>
      private static readonly System.Text.RegularExpressions.Regex Tokens = new System.Text.RegularExpressions.Regex(@"\G\s*(?:(?<b>TRUE|FALSE)\b|(?<i>[0-9]+)|(?<w>[A-Za-z_][A-Za-z0-9_]*)|(?<o>\S))");
      private readonly string _stText;
      /// <summary>
      /// Index of the next character to scan; it only moves forward.
      /// </summary>
      private int _nPosition;

      /// <summary>
      /// A null text is read as empty, so the first GetNext reports end of file.
      /// </summary>
      public SafetyTestScanner(string stText) { _stText = stText ?? string.Empty; }

      /// <summary>
      /// Reads the next token and moves past it, leading white space included. For "  -12" the
      /// first call matches "  -", trims it to the Operator "-" and moves to index 3; the second
      /// gives IntegerLiteral 12 and moves to 5; the third finds nothing. A failed match has length
      /// zero, so the position stays and each later call returns EndOfFile again; text ending in
      /// white space ends the same way.
      /// </summary>
      public TokenType GetNext(out IToken token)
      {
         var match = Tokens.Match(_stText, _nPosition);
         _nPosition += match.Length;
         // Group order decides the type: b, then i, then w; a successful match with none of these
         // came from the o group and is an Operator.
         TokenType type = !match.Success ? TokenType.EndOfFile : match.Groups["b"].Success ? TokenType.BooleanLiteral : match.Groups["i"].Success ? TokenType.IntegerLiteral : match.Groups["w"].Success ? TokenType.Identifier : TokenType.Operator;
         token = new Token { Type = type, Text = match.Value.Trim() };
         return type;
      }

      /// <summary>
      /// The token must come from this scanner; any other IToken fails the cast.
      /// </summary>
      public string GetTokenText(IToken token) => ((Token)token).Text;
      /// <summary>
      /// Only "-" maps to an operator value (Minus); any other operator text, such as "+", gives
      /// Operator.None.
      /// </summary>
      public Operator GetOperator(IToken token) => ((Token)token).Text == "-" ? Operator.Minus : Operator.None;
      /// <summary>
      /// Parses the token text as an unsigned decimal: text that is not digits throws
      /// FormatException and a value above ulong.MaxValue throws OverflowException. Brackets, sign
      /// and type prefix are always reported absent, so "-5" arrives as a Minus token followed by
      /// the integer 5.
      /// </summary>
      public void GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign) { ulValue = ulong.Parse(((Token)token).Text); bHasBrackets = false; typePrefix = Operator.None; bHasSign = false; }
      public string GetIdentifier(IToken token) => ((Token)token).Text;
      /// <summary>
      /// The members from here on throw NotSupportedException, so the scanner offers reading in
      /// order through GetNext and the token getters above.
      /// </summary>
      public int Match(TokenType type, bool bConsume, out IToken token) => throw new NotSupportedException();
      public void Initialize(string stText) => throw new NotSupportedException();
      public void GetDuration(IToken token, out uint nMilliseconds, out bool bOverflow) => throw new NotSupportedException();
      public bool AllowMultipleUnderlines { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      public string GetOperatorText(Operator op) => throw new NotSupportedException();
      public void SetPosition(IToken token) => throw new NotSupportedException();
      public string GetSingleByteString(IToken token) => throw new NotSupportedException();
      public string GetPragma(IToken token) => throw new NotSupportedException();
      public IToken CurrentToken => throw new NotSupportedException();
      public bool IncludeWhitespaces { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      public void GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow) => throw new NotSupportedException();
      public void GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange) => throw new NotSupportedException();
      public void GetConversion(IToken token, out Operator fromType, out Operator toType) => throw new NotSupportedException();
   }
}
