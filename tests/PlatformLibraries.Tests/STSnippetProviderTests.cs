/*
 * Checks the ST snippet provider, created through the component manager by its GUID: it prefixes
 * each document line with a "{p id}" marker unless the line starts inside a block comment left
 * open above. CommentLineScanner, supplied with a TypeGuid as the host's line scanner, tracks only
 * whether a block comment is open at a line's end, and CompilerVersionManager reports a fixed
 * version. LinesDocument is an in-memory document whose line ids are 10 plus the line index.
 * TestScanner throws on every member, so the test passing shows that no scanner member is called
 * on this path.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.STSnippetProvider;
using PELTELOR.ElreVia.TextDocument;
using Xunit;

namespace PlatformLibraries.Tests
{
   public class STSnippetProviderTests
   {
      [Fact]
      public void TheSnippetMarksEachLineThatNoOpenCommentContinues()
      {
         var provider = (ISTSnippetProvider)ComponentManager.Singleton.CreateInstance(new Guid("{A74FEBE2-C68C-48be-868E-A2DBD099AD27}"));
         var document = new LinesDocument("x := 1; (* open", "still comment *)", "y := 2;");

         string snippet = provider.GetLanguageModelSnippet(document, new TestScanner());

         Assert.Equal("{p 10}x := 1; (* open\nstill comment *)\n{p 12}y := 2;\n", snippet);
         // A null scanner is refused with ArgumentNullException.
         Assert.Throws<ArgumentNullException>(() => provider.GetLanguageModelSnippet(document, null));
      }

      /// <summary>
      /// Every member throws NotSupportedException, so any call to it fails the test.
      /// </summary>
      private sealed class TestScanner : IScanner
      {
         public bool AllowMultipleUnderlines { get; set; }

         public TokenType GetNext(out IToken token) => throw new NotSupportedException();

         public void GetReal(IToken token, out double value, out Operator typeOperator, out bool bOutOfRange) => throw new NotSupportedException();

         public string GetIdentifier(IToken token) => throw new NotSupportedException();
         public string GetTokenText(IToken token) => throw new NotSupportedException();
         public void Initialize(string stText) => throw new NotSupportedException();
         public int Match(TokenType type, bool bConsume, out IToken token) => throw new NotSupportedException();
         public void GetDuration(IToken token, out uint nMilliseconds, out bool bOverflow) => throw new NotSupportedException();
         public Operator GetOperator(IToken token) => throw new NotSupportedException();
         public string GetOperatorText(Operator op) => throw new NotSupportedException();
         public void GetConversion(IToken token, out Operator from, out Operator to) => throw new NotSupportedException();
         public void SetPosition(IToken token) => throw new NotSupportedException();
         public string GetSingleByteString(IToken token) => throw new NotSupportedException();
         public string GetPragma(IToken token) => throw new NotSupportedException();
         public IToken CurrentToken => throw new NotSupportedException();
         public bool IncludeWhitespaces { get; set; }
         public void GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign) => throw new NotSupportedException();
         public void GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow) => throw new NotSupportedException();
      }

      /// <summary>
      /// Carries the comment state from one scanned line to the next.
      /// </summary>
      private sealed class Context : ILineScannerContext
      {
         public TokenType IncompleteTokenType { get; set; }
      }

      /// <summary>The host's line scanner, handed in as a plug-in: it follows only block comments.</summary>
      [TypeGuid("{5D0A8C1E-7D33-4E0B-9C61-3A1F6B2E0C11}")]
      public sealed class CommentLineScanner : ILineScanner
      {
         /// <summary>
         /// The scanner and bCollectTokens are ignored and no tokens are ever reported; only
         /// whether a comment is open at the line's end is computed.
         /// </summary>
         public ILineScannerContext ScanLine(IScanner scanner, string stLine, ILineScannerContext context, bool bCollectTokens, out ILineScannerToken[] tokens)
         {
            tokens = new ILineScannerToken[0];
            // Starts from the previous line's state; a null context counts as outside a comment.
            bool bOpen = context != null && context.IncompleteTokenType == TokenType.Comment;
            int nOpen = stLine.LastIndexOf("(*", StringComparison.Ordinal);
            int nClose = stLine.LastIndexOf("*)", StringComparison.Ordinal);
            // Only the last "(*" and the last "*)" count: if either appears, the comment is open
            // when the last opener comes after the last closer, otherwise the previous state
            // carries over. For "x := 1; (* open" the opener is at 8 with no closer, so open; in
            // "still comment *)" the closer at 14 wins, so closed; "y := 2;" has neither and stays
            // closed. In "(*)" the opener at 0 lies before the closer at 1, so it counts as
            // closed.
            bOpen = nOpen >= 0 || nClose >= 0 ? nOpen > nClose : bOpen;
            // A new context is returned each time; the one passed in is not changed.
            return new Context { IncompleteTokenType = bOpen ? TokenType.Comment : TokenType.None };
         }
      }

      /// <summary>The host's compiler version manager, handed in as a plug-in.</summary>
      [TypeGuid("{0B8E1F52-3C4A-4D7E-8F90-1A2B3C4D5E6F}")]
      public sealed class CompilerVersionManager : ICompilerVersionManager6
      {
         /// <summary>
         /// The accessors do nothing, so handlers are never called.
         /// </summary>
         public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
         public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch)
         {
            return new Version(3, 5, 17, 0) >= new Version(nMajor, nMinor, nServicePack, nPatch);
         }
      }

      /// <summary>
      /// Holds the lines as given; only reading lines, their count, lengths, ids and the joined
      /// text is supported, and the other members throw.
      /// </summary>
      private sealed class LinesDocument : ITextDocument
      {
         private readonly string[] _lines;

         public LinesDocument(params string[] lines) { _lines = lines; }

         /// <summary>
         /// Each line counts with one extra character for its break, so the three test lines of 15,
         /// 16 and 7 characters give 41.
         /// </summary>
         public int Length => _lines.Sum(l => l.Length + 1);
         public int LineCount => _lines.Length;
         public string GetLineText(int nLine) => _lines[nLine];
         /// <summary>
         /// These ids appear in the snippet's "{p ...}" markers.
         /// </summary>
         public long GetLineId(int nLine) => 10 + nLine;
         public string Text { get => string.Join("\n", _lines); set => throw new NotSupportedException(); }
         public void SetUniqueIdGenerator(IUniqueIdGenerator idGen) => throw new NotSupportedException();
         public int FindLineByOffset(int nOffset) => throw new NotSupportedException();
         public int GetLineStartOffset(int nLine) => throw new NotSupportedException();
         public int GetLineEndOffset(int nLine) => throw new NotSupportedException();
         public int GetLineLength(int nLine) => _lines[nLine].Length;
         public string GetText(int nOffset, int nLength) => throw new NotSupportedException();
         public void Insert(int nOffset, string stText) => throw new NotSupportedException();
         public void AppendEmptyLine(long nLineId) => throw new NotSupportedException();
         public void Remove(int nOffset, int nLength) => throw new NotSupportedException();
         public int FindLineById(long nLineId) => throw new NotSupportedException();
         public IArchivable GetLineTag(int nLine) => throw new NotSupportedException();
         public void SetLineTag(int nLine, IArchivable tag) => throw new NotSupportedException();
      }
   }
}
