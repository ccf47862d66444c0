/*
 * Provides the language model pieces that the value tests need from the host.
 * TestLanguageModelManager carries the SystemInterface attribute for ILanguageModelManager,
 * implements ILanguageModelManager21 explicitly, and hands out a TestScanner over the given text
 * from CreateScanner. TestScanner reads one token at a time with a single regular expression. Only
 * GetNext and the getters for token text, operators, integers and identifiers work; the other
 * members of both classes throw NotSupportedException, and the events ignore subscriptions.
 */
using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace GenericValue.Tests
{
   /// <summary>The host language model (the compiler is not rebuilt): only its scanner, over literals and operators.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager21
   {
      /// <summary>
      /// The four flags are ignored; the scanner sees only the text.
      /// </summary>
      IScanner ILanguageModelManager21.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new TestScanner(stText);
      /// <summary>
      /// Empty accessors accept and drop handlers, so subscribing works but nothing is ever raised.
      /// </summary>
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add { } remove { } }
      /// <summary>
      /// Every member from here on throws, so a caller needing more than a scanner fails at once
      /// with NotSupportedException.
      /// </summary>
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => throw new NotSupportedException();
      int ILanguageModelManager21.PendingLibrariesInLoadQueue { get => throw new NotSupportedException(); }
      ITypeInfo ILanguageModelManager21.TypeInfo { get => throw new NotSupportedException(); }
      IPreCompileContext[] ILanguageModelManager21.LibraryContexts { get => throw new NotSupportedException(); }
      event CompileEventHandler ILanguageModelManager21.BeforeCompile { add { } remove { } }
      event EventHandler ILanguageModelManager21.AfterLazyLibraryLoad { add { } remove { } }
      IParser ILanguageModelManager21.CreateParser(IScanner scanner) { throw new NotSupportedException(); }
      IExpressionTypifier ILanguageModelManager21.CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) { throw new NotSupportedException(); }
      ICompileContext ILanguageModelManager21.GetCompileContext(Guid guidApplication) { throw new NotSupportedException(); }
      IPreCompileContext ILanguageModelManager21.GetPrecompileContext(Guid guidApplication) { throw new NotSupportedException(); }
      ISignature ILanguageModelManager21.FindSignature(Guid guidObject, out IPreCompileContext context) { context = default; throw new NotSupportedException(); }
      IVariable[] ILanguageModelManager21.GetAllVariables(ISignature2 signature) { throw new NotSupportedException(); }
      IPreCompileContext[] ILanguageModelManager21.AllPreCompileContexts(bool bApplications, bool bLibraries) { throw new NotSupportedException(); }
      bool ILanguageModelManager21.IsExcludedFromBuild(int nProjectHandle, Guid guidObject) { throw new NotSupportedException(); }
      void ILanguageModelManager21.PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) { throw new NotSupportedException(); }
      void ILanguageModelManager21.RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { throw new NotSupportedException(); }
      void ILanguageModelManager21.ForceRebuildAll(Guid guidApplication) { throw new NotSupportedException(); }
      void ILanguageModelManager21.ClearDownloadContext(Guid guidApplication) { throw new NotSupportedException(); }
      bool ILanguageModelManager21.ExecutionpointLoggingEnabled(Guid guidApplication) { throw new NotSupportedException(); }
      ICompileContext ILanguageModelManager21.GetReferenceContextIfAvailable(Guid guidApplication) { throw new NotSupportedException(); }
      string ILanguageModelManager21.GetApplicationNameByGuid(Guid guidApplication) { throw new NotSupportedException(); }
   }

   /// <summary>A scanner for the literals the values are checked with: TRUE/FALSE, integers, identifiers and single-character operators.</summary>
   public class TestScanner : IScanner
   {
      /// <summary>
      /// Holds only a type and the trimmed text; line and offset are always 0.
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
      /// Anchored by \G at the current position, the pattern skips whitespace and then tries, in
      /// order: TRUE or FALSE as a whole word, a run of digits, an identifier, or any single
      /// non-space character. Because of that order, TRUEX and lowercase true become identifiers,
      /// and -5 splits into the operator - and the integer 5.
      /// </summary>
      private static readonly Regex Tokens = new Regex(@"\G\s*(?:(?<b>TRUE|FALSE)\b|(?<i>[0-9]+)|(?<w>[A-Za-z_][A-Za-z0-9_]*)|(?<o>\S))");
      private readonly string _stText;
      /// <summary>
      /// Where the next match must start; it only moves forward.
      /// </summary>
      private int _nPosition;

      public TestScanner(string stText) { _stText = stText; }

      public TokenType GetNext(out IToken token)
      {
         // With \G the token must start exactly at _nPosition; if only whitespace or nothing
         // remains, the match fails.
         Match match = Tokens.Match(_stText, _nPosition);
         // A failed match has length 0, so the position stays put and every later call returns
         // EndOfFile again.
         _nPosition += match.Length;
         // For the text " -12", the first call gives Operator with text -, the next gives
         // IntegerLiteral with text 12, and then EndOfFile.
         TokenType type = !match.Success ? TokenType.EndOfFile : match.Groups["b"].Success ? TokenType.Boolean : match.Groups["i"].Success ? TokenType.IntegerLiteral : match.Groups["w"].Success ? TokenType.Identifier : TokenType.Operator;
         // Trim drops the leading whitespace that the match consumed; a failed match gives empty
         // text.
         token = new Token { Type = type, Text = match.Value.Trim() };
         return type;
      }

      public string GetTokenText(IToken token) => ((Token)token).Text;
      /// <summary>
      /// Only - is recognized; any other operator character maps to Operator.None.
      /// </summary>
      public Operator GetOperator(IToken token) => ((Token)token).Text == "-" ? Operator.Minus : Operator.None;
      /// <summary>
      /// The digits are parsed as unsigned because a sign is always its own token, so bHasSign is
      /// always false; a number past ulong's range throws OverflowException.
      /// </summary>
      public void GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign) { ulValue = ulong.Parse(((Token)token).Text); bHasBrackets = false; typePrefix = Operator.None; bHasSign = false; }
      public string GetIdentifier(IToken token) => ((Token)token).Text;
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
