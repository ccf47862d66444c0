// Test helper: the host's language model for integer literals only (the IEC compiler is not rebuilt).
using System;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace OnlineExpression.Tests
{
   /// <summary>
   /// One class plays the language model manager, compile context, typifier, scanner and parser at
   /// once. CreateScanner makes a fresh instance that holds the text, CreateParser hands that same
   /// object back as the parser, and ParseExpression turns the text into a 64-bit literal when the
   /// whole text is an integer. The remaining members mostly give fixed answers such as null,
   /// false, zero, Guid.Empty or the instance itself, or throw NotSupportedException.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22")]
   public class TestLanguageModel : ILanguageModelManager22, IScanner, IParser2, IExpressionTypifier2, ICompileContext
   {
      public Guid ApplicationGuid => Guid.Empty;
      /// <summary>
      /// Add and remove accessors with empty bodies discard subscribers, so signature events never
      /// fire and keep no references to handlers.
      /// </summary>
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add { } remove { } }
      /// <summary>
      /// Building a language model is not supported; a caller that reaches this gets
      /// NotSupportedException.
      /// </summary>
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => throw new NotSupportedException();
      /// <summary>
      /// Source text for this instance's scanner and parser. It is set only by CreateScanner's
      /// initializer or by Initialize, and read by ParseExpression. On the manager instance itself
      /// it stays null, and a null text makes ParseExpression return null.
      /// </summary>
      private string _stText;
      /// <summary>
      /// No compiled program units exist, so every object guid gives null.
      /// </summary>
      public ICompiledPOU GetCompiledPOU(Guid objectGuid) => null;
      public bool AllowMultipleUnderlines { get; set; }
      /// <summary>
      /// Creates a separate instance instead of storing the text on this one, so each scanner has
      /// its own text. The four flags are ignored.
      /// </summary>
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) { return new TestLanguageModel { _stText = stText }; }
      /// <summary>
      /// Casts rather than wraps. The scanner from CreateScanner is a TestLanguageModel, which is
      /// also a parser, so the parser reads the same _stText. A scanner of another type that is not
      /// an IParser makes this cast throw InvalidCastException.
      /// </summary>
      public IParser CreateParser(IScanner scanner) { return (IParser)scanner; }
      /// <summary>
      /// The typifier is the manager itself, and the application guid, position and flags are
      /// ignored.
      /// </summary>
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) { return this; }
      /// <summary>
      /// The compile context is the manager too, the same object that
      /// GetReferenceContextIfAvailable returns.
      /// </summary>
      public ICompileContext GetCompileContext(Guid guidApplication) { return this; }
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) { return null; }
      public Guid GetApplicationGuidByName(string stApplicationName) { return Guid.Empty; }
      /// <summary>
      /// The token stream is empty: the first call already reports end of file with a null token.
      /// Token-based parsing therefore sees nothing, and only ParseExpression reads the text.
      /// </summary>
      public TokenType GetNext(out IToken token) { token = null; return TokenType.EndOfFile; }
      public string GetIdentifier(IToken token) { return null; }
      public string GetTokenText(IToken token) { return null; }
      public ICompiledType ParseTypeDeclaration() { return null; }
      public IExpression ParseOperand() { throw new NotSupportedException(); }
      public bool IncludeWhitespaces { get; set; }
      public void GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign) { throw new NotSupportedException(); }
      public void GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow) { throw new NotSupportedException(); }
      /// <summary>
      /// Example: "42" parses to 42 and yields a LiteralNode, while "42 +" fails TryParse and
      /// yields null. long.TryParse also accepts surrounding whitespace and a leading sign, so " -7
      /// " gives -7. A value outside the Int64 range fails and gives null as well.
      /// </summary>
      public IExpression ParseExpression() { long l; return long.TryParse(_stText, out l) ? new LiteralNode(l) : null; }
      /// <summary>
      /// Does nothing, so a literal keeps the type class its node reports.
      /// </summary>
      public void TypifyExpression(IExpression expression) { }
      public ISignature GetSignatureById(int nSignatureId) { return null; }
      public IScope CreateGlobalIScope() { return null; }
      /// <summary>
      /// Sets the text on an existing instance, as an alternative to CreateScanner's initializer.
      /// </summary>
      public void Initialize(string stText) { _stText = stText; }
      /// <summary>
      /// Never matches: it returns 0 with a null token, whatever type is asked for.
      /// </summary>
      public int Match(TokenType type, bool bConsume, out IToken token) { token = null; return 0; }
      /// <summary>
      /// Reports overflow for every duration, with zero milliseconds.
      /// </summary>
      public void GetDuration(IToken token, out uint nMilliseconds, out bool bOverflow) { nMilliseconds = 0; bOverflow = true; }
      public void GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange) => throw new NotSupportedException();
      public ISignature GetSignature(Guid objectGuid) => throw new NotSupportedException();
      /// <summary>
      /// No token maps to an operator, and operator texts are null.
      /// </summary>
      public Operator GetOperator(IToken token) { return Operator.None; }
      public string GetOperatorText(Operator op) { return null; }
      public void GetConversion(IToken token, out Operator from, out Operator to) { throw new NotSupportedException(); }
      public void SetPosition(IToken token) { }
      public string GetSingleByteString(IToken token) { return null; }
      public string GetPragma(IToken token) { return null; }
      public IToken CurrentToken { get { return null; } }
      public ISignature6 GetSignatureForPrecompileID(int nPrecompileId) { return null; }
      public IPreCompileContext GetPrecompileContextOfSignature(ISignature signature) { return null; }
      /// <summary>
      /// Compile events are accepted and dropped, like the signature events above.
      /// </summary>
      public event CompileEventHandler BeforeCompile { add { } remove { } }
      public event EventHandler AfterLazyLibraryLoad { add { } remove { } }
      /// <summary>
      /// No library loading is modelled: nothing is pending and there is no type information.
      /// </summary>
      public int PendingLibrariesInLoadQueue { get { return 0; } }
      public ITypeInfo TypeInfo { get { return null; } }
      /// <summary>
      /// Returns a new empty array on each read rather than null, so callers can iterate without a
      /// null check. AllPreCompileContexts does the same.
      /// </summary>
      public IPreCompileContext[] LibraryContexts { get { return new IPreCompileContext[0]; } }
      /// <summary>
      /// No signature is found for any object, and the context out parameter is null too.
      /// </summary>
      public ISignature FindSignature(Guid guidObject, out IPreCompileContext context) { context = null; return null; }
      /// <summary>
      /// Reads from its argument: it returns the signature's All array as it stands.
      /// </summary>
      public IVariable[] GetAllVariables(ISignature2 signature) { return signature.All; }
      public IPreCompileContext[] AllPreCompileContexts(bool bApplications, bool bLibraries) { return new IPreCompileContext[0]; }
      public bool IsExcludedFromBuild(int nProjectHandle, Guid guidObject) { return false; }
      /// <summary>
      /// Updates and removals of language models are accepted and ignored, so the model never
      /// changes.
      /// </summary>
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) { }
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { }
      public void ForceRebuildAll(Guid guidApplication) { }
      public void ClearDownloadContext(Guid guidApplication) { }
      public bool ExecutionpointLoggingEnabled(Guid guidApplication) { return false; }
      public event EventHandler AfterClearAll { add { } remove { } }
      public event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> SetLibraryPreCompileContextCompletionPostProcess { add { } remove { } }
      public IPreCompileContext GetLibraryPrecompileContext(string stProjectId) => null;
      /// <summary>
      /// Compatibility checks and loading precompile contexts from archives are not supported;
      /// these members throw NotSupportedException.
      /// </summary>
      public IPreCompileContext CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) => throw new NotSupportedException();
      public void EnqueueSetLibraryPreCompileContextFromArchive(System.IO.Stream stream, Guid archiveReaderTypeGuid, string stProjectId, PELTELOR.ElreVia.Core.Objects.ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(PELTELOR.ElreVia.Core.Objects.IArchiveReader reader, string stProjectId) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(PELTELOR.ElreVia.Core.Objects.IArchiveReader2 reader, string stProjectId, PELTELOR.ElreVia.Core.Objects.ISharedDataStorage sharedDataStorage) => throw new NotSupportedException();
      /// <summary>
      /// Returns the manager itself for any application guid.
      /// </summary>
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) { return this; }
      /// <summary>
      /// Explicit members for the ICompileContext view. The application guid is Guid.Empty and name
      /// lookups find no signature, while scope creation and instance paths throw.
      /// </summary>
      Guid ICompileContext.ApplicationGuid => Guid.Empty;
      ISignature ICompileContext.GetSignature(string stName) => null;
      IScope ICompileContext.CreateIScope(int nSignatureId) => throw new NotSupportedException();
      string[] ICompileContext.InstancePaths(ISignature signature, out IVariable[] variables, out ISignature[] signatures) => throw new NotSupportedException();
      public string GetApplicationNameByGuid(Guid guidApplication) { return null; }
      public void SaveToProject(int nProjectHandle) { }
      public void ClearAll(bool bClearReferenceContexts) { }
      public void RemoveLanguageModelOfProject(string stProjectId) { }

      /// <summary>
      /// Node for a parsed integer that is its own literal value and its own compiled type, so Type
      /// and Literal both return the node itself. It reports the LINT type class with a size of 8
      /// bytes. The value is available through LongValue, SignedLong and ToString, while the
      /// unsigned and floating views read 0.
      /// </summary>
      private sealed class LiteralNode : ILiteralExpression, ILiteralValue, ICompiledType
      {
         public ISourcePosition Position => null;
         /// <summary>
         /// The parsed value, fixed at construction.
         /// </summary>
         private readonly long _l;
         public LiteralNode(long l) { _l = l; }
         public ICompiledType Type { get { return this; } }
         public TypeClass Class { get { return TypeClass.T_LINT; } }
         public ICompiledType BaseType { get { return null; } }
         public ICompiledType DeRefType { get { return null; } }
         public int Size(IScope scope) { return 8; }
         public long LongValue { get { return _l; } }
         /// <summary>
         /// Truth follows the value: 0 is false, and any other value, negatives included, is true.
         /// </summary>
         public bool Bool { get { return _l != 0; } }
         public bool IsInteger { get { return false; } }
         public bool IsLiteral { get { return true; } }
         /// <summary>
         /// Double dispatch: the visit overload is picked at compile time from this node's static
         /// type, LiteralNode.
         /// </summary>
         public void AcceptVisitor(IExprVisitor visitor) { visitor.visit(this); }
         public ILiteralValue Literal(IScope scope) { return this; }
         public KindOfLiteral KindOf { get { return KindOfLiteral.SignedLong; } }
         public long SignedLong { get { return _l; } }
         public ulong UnsignedLong { get { return 0; } }
         public double Float { get { return 0; } }
         /// <summary>
         /// Gives the decimal text of the value, so 42 prints as "42".
         /// </summary>
         public override string ToString() { return _l.ToString(); }
      }
   }

   /// <summary>
   /// Each member is an explicit interface implementation that throws NotSupportedException. The
   /// class meets the interface's shape, but any call through it ends in that exception.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Compiler.ICrossReferenceService4")]
   /// <summary>Present for the parts that inject it; no test here asks it anything.</summary>
   public class TestCrossReferenceService : ICrossReferenceService4
   {
      System.Collections.Generic.IEnumerable<IRelatedSignature> ICrossReferenceService.GetRelatedSignatures(ISignature s, PELTELOR.ElreVia.LanguageModelUtilities.SignatureRelationFlags f) => throw new NotSupportedException();
      IAccessInfo2 ICrossReferenceService2.CreateAccessInfo(ISourcePosition p, AccessFlag f, Guid a, Guid c) => throw new NotSupportedException();
      PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode ICrossReferenceService2.CreateNode(string n, IAccessInfo a, IVariable v, ISignature s, CrossRefSearchType t, CrossRefOccurence o, CrossReferenceMatchType m) => throw new NotSupportedException();
      ISourcePosition ICrossReferenceService2.CreateSourcePosition(int h, Guid g, long l, short? c, short n) => throw new NotSupportedException();
      System.Collections.Generic.IList<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> ICrossReferenceService3.GetCrossReferenceNodesWithinApplication(System.Text.RegularExpressions.Regex r, Guid g, CrossRefSearchType t, CrossRefOccurence o, CrossReferenceMatchType m, Guid a) => throw new NotSupportedException();
      System.Collections.Generic.IList<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> ICrossReferenceService3.GetCrossReferenceNodesWithinApplication(string n, string sc, Guid g, CrossRefSearchType t, CrossRefOccurence o, CrossReferenceMatchType m, Guid a) => throw new NotSupportedException();
      System.Collections.Generic.IList<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> ICrossReferenceService3.GetCrossReferenceNodesWithinProject(System.Text.RegularExpressions.Regex r, Guid g, CrossRefSearchType t, CrossRefOccurence o, CrossReferenceMatchType m) => throw new NotSupportedException();
      System.Collections.Generic.IList<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> ICrossReferenceService3.GetCrossReferenceNodesWithinProject(string n, string sc, Guid g, CrossRefSearchType t, CrossRefOccurence o, CrossReferenceMatchType m) => throw new NotSupportedException();
      System.Collections.Generic.IList<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> ICrossReferenceService3.GetCrossReferenceNodesWithinProjectAndSourceLibraries(System.Text.RegularExpressions.Regex r, Guid g, CrossRefSearchType t, CrossRefOccurence o, CrossReferenceMatchType m) => throw new NotSupportedException();
      System.Collections.Generic.IList<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> ICrossReferenceService3.GetCrossReferenceNodesWithinProjectAndSourceLibraries(string n, string sc, Guid g, CrossRefSearchType t, CrossRefOccurence o, CrossReferenceMatchType m) => throw new NotSupportedException();
      System.Collections.Generic.IList<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> ICrossReferenceService3.GetCrossReferenceNodesWithinSignature(System.Text.RegularExpressions.Regex r, Guid g, CrossRefSearchType t, CrossRefOccurence o, CrossReferenceMatchType m, Guid sg) => throw new NotSupportedException();
      System.Collections.Generic.IList<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> ICrossReferenceService3.GetCrossReferenceNodesWithinSignature(string n, string sc, Guid g, CrossRefSearchType t, CrossRefOccurence o, CrossReferenceMatchType m, Guid sg) => throw new NotSupportedException();
      PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode ICrossReferenceService4.CreateNode(string n, IAccessInfo a, CrossRefSearchType t, CrossRefOccurence o, CrossReferenceMatchType m) => throw new NotSupportedException();
      System.Collections.Generic.IList<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> ICrossReferenceService4.GetCrossReferenceNodesWithinApplication(ISignature s, IVariable v, string n, CrossRefSearchType t, CrossRefOccurence o, CrossReferenceMatchType m, Guid a) => throw new NotSupportedException();
      string ICrossReferenceService4.GetQualifiedNameOfSignature(ISignature s) => throw new NotSupportedException();
   }

   /// <summary>
   /// GetOnlineDevice returns null for every object guid. The five login, logout and state events
   /// accept handlers and discard them, so no subscriber is ever called.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
   public class TestOnlineManager : IOnlineManager { public IOnlineDevice GetOnlineDevice(Guid objectGuid) { return null; } public event AfterApplicationLoginEventHandler AfterApplicationLogin { add { } remove { } } public event AfterApplicationLogoutEventHandler AfterApplicationLogout { add { } remove { } } public event AfterDeviceLoginEventHandler AfterDeviceLogin { add { } remove { } } public event AfterDeviceLogoutEventHandler AfterDeviceLogout { add { } remove { } } public event ApplicationStateChangedEventHandler ApplicationStateChanged { add { } remove { } } }
}
