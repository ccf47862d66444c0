// Test helper: the host services that the NWL object's dependency bag asks for beyond the property object tests'
// doubles (the IDE host and its compiler are not rebuilt). The engine hands out the customization a test sets; the
// language model knows no compiled signature (the objects of the tests stand in no application) and scans IEC text
// into identifiers, operators and punctuation. The other members are not reached by the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace NwlObject.Tests
{
   /// <summary>
   /// Engine double that acts as its own OEM customization, so every customization lookup the code
   /// under test makes lands in the static dictionary below. Because that dictionary is static, a
   /// value one test sets stays visible to later tests in the same process until it is removed.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine3")]
   public class TestEngine3 : IEngine3, IOEMCustomization
   {
      /// <summary>The customization values (section/key) a test sets.</summary>
      public static readonly Dictionary<string, object> Customization = new Dictionary<string, object>();
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => this;
      /// <summary>
      /// Runs the delegate at once on the calling thread and ignores bAsync. An exception thrown
      /// inside the delegate arrives wrapped in a TargetInvocationException, as DynamicInvoke does.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// Handlers are accepted and dropped, so these events are never raised.
      /// </summary>
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
      /// <summary>
      /// The key is the section and the key joined by "/". For example, section "A" with key "B"
      /// looks up "A/B", and a null section gives "/B", because string concatenation treats null as
      /// empty.
      /// </summary>
      public bool HasValue(string stSection, string stKey) => Customization.ContainsKey(stSection + "/" + stKey);
      /// <summary>
      /// The dictionary indexer throws KeyNotFoundException for an absent key, so callers must
      /// check HasValue first.
      /// </summary>
      public object GetValue(string stSection, string stKey) => Customization[stSection + "/" + stKey];
   }

   /// <summary>
   /// Extends the property object tests' manager double with the members below. Each is implemented
   /// explicitly, so only calls made through the interfaces reach them.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager16")]
   public class TestLanguageModelManager16 : PropertyObject.Tests.TestLanguageModelManager, ILanguageModelManager16
   {
      /// <summary>The objects stand in no compiled application: no signature, but the context knows the bit operators.</summary>
      ISignature ILanguageModelManager21.FindSignature(Guid guidObject, out IPreCompileContext context) { context = OperatorContext; return null; }

      /// <summary>A pre-compile context in which AND, OR and XOR are operators of two BOOL inputs and a BOOL result.</summary>
      private static readonly IPreCompileContext OperatorContext = CreateOperatorContext();

      /// <summary>
      /// Built once by the static field initializer and then shared by every FindSignature call.
      /// </summary>
      private static IPreCompileContext CreateOperatorContext()
      {
         var context = new Mock<IPreCompileContext>();
         var boolType = new Mock<IType>();
         // Every variable's type is this one mock, and its ToString reads "BOOL".
         boolType.Setup(t => t.ToString()).Returns("BOOL");
         // Any object guid gets a fresh loose scope mock with no setups.
         context.Setup(c => c.CreatePrecompileScope(It.IsAny<Guid>())).Returns(Mock.Of<IPrecompileScope>());
         // Matching ignores case, so "xor" and "XOR" both resolve. Any other name, including NOT
         // (which the scanner does know), yields an empty array rather than null.
         context.Setup(c => c.GetIdentifierInfo(It.IsAny<Guid>(), It.IsAny<string>())).Returns((Guid guid, string stName) =>
         {
            if (!new[] { "AND", "OR", "XOR" }.Contains(stName.ToUpperInvariant()))
               return new IIdentifierInfo[0];
            // The signature is rebuilt on each call, so two lookups of the same name return
            // distinct objects. The output takes the upper-cased name, so "or" gives inputs IN1
            // and IN2 and an output named "OR".
            ISignature signature = Mock.Of<ISignature>(sig => sig.POUType == Operator.OperatorCallNode
               && sig.Inputs == new[] { Mock.Of<IVariable>(v => v.OrgName == "IN1" && v.Type == boolType.Object), Mock.Of<IVariable>(v => v.OrgName == "IN2" && v.Type == boolType.Object) }
               && sig.Outputs == new[] { Mock.Of<IVariable>(v => v.OrgName == stName.ToUpperInvariant() && v.Type == boolType.Object) });
            return new[] { Mock.Of<IIdentifierInfo>(info => info.Signature == signature) };
         });
         return context.Object;
      }

      /// <summary>
      /// The four flags are ignored; the text alone decides the tokens.
      /// </summary>
      IScanner ILanguageModelManager21.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new TestScanner(stText);
      IParser ILanguageModelManager21.CreateParser(IScanner scanner) => new TestParser(scanner);
      ISignature[] ILanguageModelManager16.FindSignaturesByName(int nProjectHandle, Guid guidObject, string stName) => new ISignature[0];
      /// <summary>
      /// The out parameter has to be assigned before the throw.
      /// </summary>
      IExprement ILanguageModelManager16.FindExpressionAtSourcePosition(ISourcePosition position, WhatToFind whatToFind, out IPreCompileContext context) { context = null; throw new NotSupportedException(); }
   }

   /// <summary>The compiler version of the project, as a test sets it (the newest by default).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6")]
   public class TestCompilerVersionManager6 : ICompilerVersionManager6, ICompilerVersionManager4
   {
      /// <summary>
      /// Static and shared by all tests; a test that changes it affects the tests that run after
      /// it.
      /// </summary>
      public static Version Version = new Version(3, 5, 16, 0);
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => Version >= new Version(nMajor, nMinor, nServicePack, nPatch);
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
      /// <summary>
      /// The project handle is ignored; every project reports the same version.
      /// </summary>
      public Version CompilerVersionToUse(int nProjectHandle) => Version;
   }

   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
   public class TestLanguageModelUtilities : ILanguageModelUtilities
   {
      IPreCompileUtilities ILanguageModelUtilities.PreCompileUtils => throw new NotSupportedException();
   }

   /// <summary>The host's IEC scanner, for the tokens the NWL object reads: identifiers, the logic operators, literals and punctuation.</summary>
   public class TestScanner : IScanner
   {
      /// <summary>
      /// Lookup ignores case, so "and" maps to Operator.And. These four words become operator
      /// tokens instead of identifiers.
      /// </summary>
      private static readonly Dictionary<string, Operator> s_operators = new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase)
      {
         { "AND", Operator.And }, { "OR", Operator.Or }, { "XOR", Operator.xor }, { "NOT", Operator.Not }
      };
      private readonly List<Token> _tokens = new List<Token>();
      /// <summary>
      /// Index of the next unread token in _tokens.
      /// </summary>
      private int _nNext;

      /// <summary>
      /// SourceLine is always 0, and SourceOffset is the character index within the whole scanned
      /// text.
      /// </summary>
      private sealed class Token : IToken
      {
         public TokenType Type { get; set; }
         public string Text { get; set; }
         public int Length => Text.Length;
         public int SourceLine => 0;
         public int SourceOffset { get; set; }
      }

      public TestScanner(string stText) { Initialize(stText); }

      /// <summary>
      /// Alternatives are tried left to right at each position: whitespace runs, identifiers, digit
      /// runs, ":=", then any single other character. For example, "a := 1" gives identifier "a" at
      /// 0, operator ":=" at 2 and literal "1" at 5. "1.5" splits into literal, operator ".",
      /// literal. Null text yields no tokens.
      /// </summary>
      public void Initialize(string stText)
      {
         _tokens.Clear();
         _nNext = 0;
         foreach (System.Text.RegularExpressions.Match m in Regex.Matches(stText ?? string.Empty, @"\s+|[A-Za-z_][A-Za-z0-9_]*|[0-9]+|:=|\S"))
         {
            // A lone ":" is a colon, but ":=" starts with a non-letter and so becomes an operator.
            // Keywords from s_operators are operators even though they start with a letter.
            TokenType type = char.IsWhiteSpace(m.Value[0]) ? TokenType.Space
               : char.IsDigit(m.Value[0]) ? TokenType.Literal
               : m.Value == ":" ? TokenType.Colon
               : s_operators.ContainsKey(m.Value) || !(char.IsLetter(m.Value[0]) || m.Value[0] == '_') ? TokenType.Operator
               : TokenType.Identifier;
            // Whitespace is dropped, which is why offsets can skip characters.
            if (type != TokenType.Space)
               _tokens.Add(new Token { Type = type, Text = m.Value, SourceOffset = m.Index });
         }
      }

      public TokenType GetNext(out IToken token)
      {
         // Past the end, each call returns a new EndOfFile token with empty text, so reading can
         // continue indefinitely.
         token = _nNext < _tokens.Count ? _tokens[_nNext++] : new Token { Type = TokenType.EndOfFile, Text = string.Empty };
         return token.Type;
      }

      /// <summary>
      /// Only peeks unless bConsume is set. It returns the token's length on a match, or 0 with a
      /// null token. Matching EndOfFile at the end also gives 0, because no such token is stored.
      /// </summary>
      public int Match(TokenType type, bool bConsume, out IToken token)
      {
         token = _nNext < _tokens.Count && _tokens[_nNext].Type == type ? _tokens[_nNext] : null;
         if (token == null)
            return 0;
         if (bConsume)
            _nNext++;
         return token.Length;
      }

      /// <summary>
      /// The cast assumes tokens produced by this scanner; any other IToken throws
      /// InvalidCastException.
      /// </summary>
      public string GetIdentifier(IToken token) => ((Token)token).Text;
      public string GetTokenText(IToken token) => ((Token)token).Text;
      /// <summary>
      /// Text outside the four keywords, such as ":=" or "(", maps to Operator.None even though it
      /// was scanned as an operator.
      /// </summary>
      public Operator GetOperator(IToken token) => s_operators.TryGetValue(((Token)token).Text, out Operator op) ? op : Operator.None;
      /// <summary>
      /// Gives the enum name upper-cased, so Operator.xor reads "XOR".
      /// </summary>
      public string GetOperatorText(Operator op) => op.ToString().ToUpperInvariant();
      public void GetConversion(IToken token, out Operator from, out Operator to) { from = Operator.None; to = Operator.None; }
      public void GetDuration(IToken token, out uint nMilliseconds, out bool bOverflow) => throw new NotSupportedException();
      public bool AllowMultipleUnderlines { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      public void SetPosition(IToken token) => throw new NotSupportedException();
      public string GetSingleByteString(IToken token) => throw new NotSupportedException();
      public string GetPragma(IToken token) => throw new NotSupportedException();
      public IToken CurrentToken => throw new NotSupportedException();
      public bool IncludeWhitespaces { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      public void GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign) => throw new NotSupportedException();
      public void GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow) => throw new NotSupportedException();
      public void GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange) => throw new NotSupportedException();
   }

   /// <summary>The host's IEC parser, for what the NWL object asks of a text: a single operand (a variable or a literal) or an operator expression.</summary>
   public class TestParser : IParser2
   {
      private readonly IScanner _scanner;

      public TestParser(IScanner scanner) { _scanner = scanner; }

      /// <summary>
      /// Always consumes one token. An identifier becomes a variable expression carrying its name
      /// and a literal becomes a literal expression. Anything else, end of text included, returns
      /// null.
      /// </summary>
      public IExpression ParseOperand()
      {
         TokenType type = _scanner.GetNext(out IToken token);
         return type == TokenType.Identifier ? Mock.Of<IVariableExpression>(v => v.Name == _scanner.GetIdentifier(token))
            : type == TokenType.Literal ? Mock.Of<ILiteralExpression>()
            : (IExpression)null;
      }

      /// <summary>
      /// Only a single operand followed directly by end of text comes back as itself. "a AND b" or
      /// empty text yields a bare operator expression mock instead. The token after the operand is
      /// consumed by the check.
      /// </summary>
      public IExpression ParseExpression()
      {
         IExpression operand = ParseOperand();
         return operand != null && _scanner.GetNext(out IToken token) == TokenType.EndOfFile ? operand : Mock.Of<IOperatorExpression>();
      }

      public ICompiledType ParseTypeDeclaration() => throw new NotSupportedException();
   }

   /// <summary>
   /// The host's language-model builder, as far as the structured implementation uses it: a parsed ST snippet is a
   /// sequence with one statement a line, which reads as that line; a label statement reads as the label and a colon.
   /// </summary>
   public static class TestLanguageModelBuilder
   {
      /// <summary>
      /// Each read of Statements copies the list into a new array, so changes to that array do not
      /// reach the sequence.
      /// </summary>
      private sealed class Sequence : List<IStatement>, ISequenceStatement2
      {
         public IStatement[] Statements => ToArray();
         public void AddStatement(IStatement statement) => Add(statement);
         public void InsertStatement(int nIndex, IStatement statement) => Insert(nIndex, statement);
         public void AcceptVisitor(IExprVisitor visitor) => throw new NotSupportedException();
         public ILiteralValue Literal(IScope scope) => null;
         public ISourcePosition Position => null;
         public bool GetFlag(StatementFlag flag) => false;
      }

      /// <summary>
      /// The mock's ToString returns the given text; this is how a statement "reads as" its line.
      /// </summary>
      private static T Statement<T>(string stText) where T : class, IStatement
      {
         var statement = new Mock<T>();
         statement.Setup(st => st.ToString()).Returns(stText);
         return statement.Object;
      }

      /// <summary>
      /// Every call makes a new builder mock, and every created sequence is new because Returns is
      /// given a factory lambda.
      /// </summary>
      public static ILanguageModelBuilder5 Create()
      {
         var builder = new Mock<ILanguageModelBuilder5>();
         builder.Setup(b => b.CreateExprementPosition(It.IsAny<long>())).Returns(Mock.Of<IExprementPosition>());
         builder.Setup(b => b.CreateSequenceStatement(It.IsAny<IExprementPosition>())).Returns(() => new Sequence());
         // A label "L1" yields a statement reading "L1:".
         builder.Setup(b => b.CreateLabelStatement(It.IsAny<IExprementPosition>(), It.IsAny<string>())).Returns((IExprementPosition position, string stLabel) => Statement<ILabelStatement>(stLabel + ":"));
         builder.Setup(b => b.ParseSTSnippet(It.IsAny<string>(), It.IsAny<bool>())).Returns((string stText, bool bBody) =>
         {
            var sequence = new Sequence();
            // Splits on CRLF or LF and drops empty lines, while lines holding only spaces are
            // kept. bBody is ignored. For example, "a;\r\n\r\nb;" gives two statements.
            sequence.AddRange(stText.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Select(Statement<IStatement>));
            return sequence;
         });
         return builder.Object;
      }
   }
}
