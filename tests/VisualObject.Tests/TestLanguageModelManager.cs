/*
 * Supplies the language-model manager that the visual object code asks for, reduced to a scanner.
 * CreateScanner hands back a DeclarationScanner over the given text, the events and
 * IsExcludedFromBuild answer without effect, and every other manager member throws
 * NotSupportedException. DeclarationScanner walks its text once, left to right. Each GetNext call
 * classifies the character at the current position, advances past one token and returns it with
 * its text and start offset, and GetOperator, GetTokenText and GetIdentifier then read that text
 * back. Keywords and punctuation are recognised through one static table, while operator texts are
 * written from a second one.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VisualObject;
using Moq;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The host's language model (the compiler is not rebuilt): only its scanner is used by these jobs.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager22
   {
      /// <summary>
      /// The four flags are ignored, and each call gets a fresh scanner positioned at the start of
      /// stText, so scanners share no position.
      /// </summary>
      IScanner ILanguageModelManager21.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => new DeclarationScanner(stText);
      /// <summary>
      /// Subscriptions are accepted and discarded, so this event and the others written the same
      /// way never reach a handler.
      /// </summary>
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add { } remove { } }
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => throw new NotSupportedException();
      event EventHandler ILanguageModelManager22.AfterClearAll { add { } remove { } }
      event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> ILanguageModelManager22.SetLibraryPreCompileContextCompletionPostProcess { add { } remove { } }
      ISignature6 ILanguageModelManager22.GetSignatureForPrecompileID(int nPrecompileId) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager22.GetPrecompileContextOfSignature(ISignature signature) => throw new NotSupportedException();
      Guid ILanguageModelManager22.GetApplicationGuidByName(string stApplicationName) => throw new NotSupportedException();
      void ILanguageModelManager22.SaveToProject(int nProjectHandle) => throw new NotSupportedException();
      void ILanguageModelManager22.ClearAll(bool bClearReferenceContexts) => throw new NotSupportedException();
      void ILanguageModelManager22.RemoveLanguageModelOfProject(string stProjectId) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager22.GetLibraryPrecompileContext(string stProjectId) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager22.CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) => throw new NotSupportedException();
      void ILanguageModelManager22.EnqueueSetLibraryPreCompileContextFromArchive(Stream stream, Guid archiveReaderTypeGuid, string stProjectId, PELTELOR.ElreVia.Core.Objects.ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) => throw new NotSupportedException();
      void ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(PELTELOR.ElreVia.Core.Objects.IArchiveReader reader, string stProjectId) => throw new NotSupportedException();
      void ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(PELTELOR.ElreVia.Core.Objects.IArchiveReader2 reader, string stProjectId, PELTELOR.ElreVia.Core.Objects.ISharedDataStorage sharedDataStorage) => throw new NotSupportedException();
      int ILanguageModelManager21.PendingLibrariesInLoadQueue => throw new NotSupportedException();
      ITypeInfo ILanguageModelManager21.TypeInfo => throw new NotSupportedException();
      IPreCompileContext[] ILanguageModelManager21.LibraryContexts => throw new NotSupportedException();
      event CompileEventHandler ILanguageModelManager21.BeforeCompile { add { } remove { } }
      event EventHandler ILanguageModelManager21.AfterLazyLibraryLoad { add { } remove { } }
      IParser ILanguageModelManager21.CreateParser(IScanner scanner) => throw new NotSupportedException();
      IExpressionTypifier ILanguageModelManager21.CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => throw new NotSupportedException();
      ICompileContext ILanguageModelManager21.GetCompileContext(Guid guidApplication) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager21.GetPrecompileContext(Guid guidApplication) => throw new NotSupportedException();
      ISignature ILanguageModelManager21.FindSignature(Guid guidObject, out IPreCompileContext context) { context = default; throw new NotSupportedException(); }
      IVariable[] ILanguageModelManager21.GetAllVariables(ISignature2 signature) => throw new NotSupportedException();
      IPreCompileContext[] ILanguageModelManager21.AllPreCompileContexts(bool bApplications, bool bLibraries) => throw new NotSupportedException();
      /// <summary>
      /// Answers that no object is excluded from the build, for any project handle and guid,
      /// instead of throwing like the members around it.
      /// </summary>
      bool ILanguageModelManager21.IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => false;
      void ILanguageModelManager21.PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => throw new NotSupportedException();
      void ILanguageModelManager21.RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      void ILanguageModelManager21.ForceRebuildAll(Guid guidApplication) => throw new NotSupportedException();
      void ILanguageModelManager21.ClearDownloadContext(Guid guidApplication) => throw new NotSupportedException();
      bool ILanguageModelManager21.ExecutionpointLoggingEnabled(Guid guidApplication) => throw new NotSupportedException();
      ICompileContext ILanguageModelManager21.GetReferenceContextIfAvailable(Guid guidApplication) => throw new NotSupportedException();
      string ILanguageModelManager21.GetApplicationNameByGuid(Guid guidApplication) => throw new NotSupportedException();
   }

   /// <summary>The host's scanner for a declaration: keywords and punctuation as operators, identifiers, blanks, line
   /// ends, comments and pragmas as their own tokens; the texts of the operators the expression generator writes.</summary>
   public class DeclarationScanner : IScanner
   {
      /// <summary>
      /// The token object GetNext hands out; the scanner's other methods cast an IToken back to
      /// this class, so a token from another source gives an InvalidCastException.
      /// </summary>
      private sealed class Token : IToken
      {
         public TokenType Type { get; set; }
         public string Text { get; set; }
         public int Length => Text.Length;
         /// <summary>
         /// Lines are not tracked; a token's place is given only by SourceOffset, its start index
         /// in the text.
         /// </summary>
         public int SourceLine => 0;
         public int SourceOffset { get; set; }
      }

      /// <summary>
      /// Maps the exact, case-sensitive text of a keyword or punctuation mark to its Operator.
      /// GetNext uses it to tell keyword words from identifiers, and GetOperator uses it to name a
      /// token. Words not in it, such as VAR or INT, scan as Ident.
      /// </summary>
      private static readonly System.Collections.Generic.Dictionary<string, Operator> s_operators = new System.Collections.Generic.Dictionary<string, Operator>
      {
         { "FUNCTION_BLOCK", Operator.function_block }, { "EXTENDS", Operator.Extends }, { "TYPE", Operator.Type },
         { "STRUCT", Operator.Struct }, { "VAR_INPUT", Operator.VariablesInput }, { "END_VAR", Operator.EndVariables },
         { ":", Operator.Colon }, { ":=", Operator.Assign }, { ";", Operator.Semicolon },
      };

      /// <summary>
      /// Serves only GetOperatorText, for three operators. It is separate from s_operators, so ':='
      /// scans as Operator.Assign while Operator.Assignment is the operator that writes ':='.
      /// </summary>
      private static readonly System.Collections.Generic.Dictionary<Operator, string> s_operatorTexts = new System.Collections.Generic.Dictionary<Operator, string>
      {
         { Operator.And, "AND" }, { Operator.Assignment, ":=" }, { Operator.ReverseAssignment, "=:" },
      };

      private readonly string _stText;
      /// <summary>
      /// Index of the next unread character; only GetNext moves it, and at the end of the text it
      /// stays put, so further calls keep returning EOF.
      /// </summary>
      private int _nPosition;

      public DeclarationScanner(string stText) => _stText = stText;

      /// <summary>
      /// The order of the tests matters: '\r' and '\n' also count as white space, so the line-end
      /// test must come before the blank test to give them a token of their own.
      /// </summary>
      public TokenType GetNext(out IToken token)
      {
         // The token's start, kept so that its text and SourceOffset can be cut out after the
         // branch below has advanced _nPosition.
         int nStart = _nPosition;
         TokenType type;
         if (_nPosition >= _stText.Length)
            type = TokenType.EOF;
         else if (_stText[_nPosition] == '\r' || _stText[_nPosition] == '\n')
         {
            type = TokenType.EndOfLine;
            // A CRLF pair is one token of two characters, and a lone '\r' or '\n' is one
            // character; for "A\r\nB" at index 1 this gives EndOfLine "\r\n" and moves on to index
            // 3.
            _nPosition += _stText.IndexOf("\r\n", _nPosition, StringComparison.Ordinal) == _nPosition ? 2 : 1;
         }
         else if (char.IsWhiteSpace(_stText[_nPosition]))
         {
            type = TokenType.Space;
            // Only spaces and tabs are gathered into the run, so "  \tX" yields one Space token of
            // three characters and stops at X.
            while (_nPosition < _stText.Length && (_stText[_nPosition] == ' ' || _stText[_nPosition] == '\t'))
               _nPosition++;
         }
         else if (_stText[_nPosition] == '{' || string.CompareOrdinal(_stText, _nPosition, "(*", 0, 2) == 0)
         {
            type = _stText[_nPosition] == '{' ? TokenType.Pragma : TokenType.Comment;
            string stEnd = _stText[_nPosition] == '{' ? "}" : "*)";
            _nPosition = _stText.IndexOf(stEnd, _nPosition, StringComparison.Ordinal) + stEnd.Length;
         }
         else if (char.IsLetter(_stText[_nPosition]) || _stText[_nPosition] == '_')
         {
            // A word runs over letters, digits and underscores, so "VAR_INPUT" and "i1" each come
            // out as a single word.
            while (_nPosition < _stText.Length && (char.IsLetterOrDigit(_stText[_nPosition]) || _stText[_nPosition] == '_'))
               _nPosition++;
            // A word is an Operator only if it is exactly a key of s_operators: "END_VAR" is one,
            // while "end_var" or "INT" is an Ident.
            type = s_operators.ContainsKey(_stText.Substring(nStart, _nPosition - nStart)) ? TokenType.Operator : TokenType.Ident;
         }
         else
         {
            // Any other character becomes a one-character operator token, except that ":=" is
            // taken whole. For example, "iCount : INT;" yields Ident, Space, Operator ":", Space,
            // Ident "INT" and Operator ";".
            _nPosition += string.CompareOrdinal(_stText, _nPosition, ":=", 0, 2) == 0 ? 2 : 1;
            type = TokenType.Operator;
         }
         token = new Token { Type = type, Text = _stText.Substring(nStart, _nPosition - nStart), SourceOffset = nStart };
         return type;
      }

      /// <summary>
      /// A character scanned as an operator but missing from s_operators, such as '(', gives
      /// Operator.None rather than an error.
      /// </summary>
      public Operator GetOperator(IToken token) => s_operators.TryGetValue(((Token)token).Text, out Operator op) ? op : Operator.None;
      /// <summary>
      /// This and GetIdentifier both return the raw token text, so an identifier keeps its case as
      /// written.
      /// </summary>
      public string GetTokenText(IToken token) => ((Token)token).Text;
      public string GetIdentifier(IToken token) => ((Token)token).Text;
      /// <summary>
      /// Throws KeyNotFoundException for any operator other than And, Assignment and
      /// ReverseAssignment.
      /// </summary>
      public string GetOperatorText(Operator op) => s_operatorTexts[op];
      public void SetPosition(IToken token) => throw new NotSupportedException();
      public string GetSingleByteString(IToken token) => throw new NotSupportedException();
      public string GetPragma(IToken token) => throw new NotSupportedException();
      public int Match(TokenType type, bool bConsume, out IToken token) => throw new NotSupportedException();
      public void GetDuration(IToken token, out uint nMilliseconds, out bool bOverflow) => throw new NotSupportedException();
      public void GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign) => throw new NotSupportedException();
      public void GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow) => throw new NotSupportedException();
      public void GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange) => throw new NotSupportedException();
      public void GetConversion(IToken token, out Operator from, out Operator to) => throw new NotSupportedException();
      public void Initialize(string stText) => throw new NotSupportedException();
      public IToken CurrentToken => throw new NotSupportedException();
      /// <summary>
      /// Settable, but GetNext reads neither flag: blanks and line ends come back as tokens
      /// whatever IncludeWhitespaces holds.
      /// </summary>
      public bool AllowMultipleUnderlines { get; set; }
      public bool IncludeWhitespaces { get; set; }
   }
}
