// Stand-in for the IDE platform's compiler interfaces that plug-ins call: the line scanner of the
// structured-text editor and the compiler version manager (the host's compiler is not rebuilt;
// the program that loads the plug-ins hands in their implementations). Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>
   /// Tells which compiler version the project is compiled with.
   /// </summary>
   [ReleasedInterface]
   public partial interface ICompilerVersionManager6 : ICompilerVersionManager
   {
      bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch);
   }

   /// <summary>
   /// The scanner of a language, which the line scanner splits a line with.
   /// </summary>
   [ReleasedInterface]
   public partial interface IScanner
   {
   }

   /// <summary>
   /// The kind of a token; None where a line leaves no token open.
   /// </summary>
   public enum TokenType
   {
      [ReleasedEnumMember]
      None,
      [ReleasedEnumMember]
      Comment,
      [ReleasedEnumMember]
      String,
      [ReleasedEnumMember]
      Ident,
      [ReleasedEnumMember]
      EndOfFile,
      [ReleasedEnumMember]
      Duration,
      Pragma, KwIterationHeader, StrConstD, StrConstS, TlOperand, KEYWORD_IDENTIFIER, ExtendedContent,
      Operator, DocuComment, Attribute,
      // Read by the action object (289).
      Section,
      // Literals the task configuration object (098) reads.
      IntegerLiteral, LDuration,
      // The literal tokens the GVL object (413) checks values with.
      IntLit = IntegerLiteral,
      // Read by the recipe manager object (634).
      BoolLit,
      CharacterLit,
      StringLit,
      FloatLit,
      LTimeLit = LDuration,
      DateLit,
      DateAndTimeLit,
      TimeLit = Duration,
      CDT_DURATION = Duration,
      EOF = EndOfFile,
      CDT_END = EndOfFile,
      // Read by the trace object (654).
      Name,
      // Read by the NVL object (336).
      Identifier = Ident,
      Eof = EndOfFile,
      KeyWord,
      // Read by the NWL object (595).
      Id = Ident,
      EOS = EndOfFile,
      Space,
      NewLine,
      Literal,
      Colon,
      WideString,
      MultilineString,
      // Read by the data sources object (299): an identifier that may hold several underscores.
      IdentifierExt,
      // Read by the PLCopenXML plug-in (370).
      ASSIGN = 200,
      EOI = EndOfFile,
      EofToken = EndOfFile,
      Number = IntegerLiteral,
      // Read by the IEC exchange plug-in (507).
      END = 201,
      IDENTIFIER = Ident,
      Integer = IntegerLiteral
   }

   /// <summary>
   /// A token that the line scanner found.
   /// </summary>
   [ReleasedInterface]
   public partial interface IToken
   {
   }

   /// <summary>
   /// What one scanned line hands on to the next: the token it left open.
   /// </summary>
   [ReleasedInterface]
   public interface ILineScannerContext
   {
      TokenType IncompleteTokenType { get; }
   }

   /// <summary>
   /// Scans text line by line, carrying the open token from one line to the next.
   /// </summary>
   [ReleasedInterface]
   public interface ILineScanner
   {
      ILineScannerContext ScanLine(IScanner scanner, string stLine, ILineScannerContext context, bool bCollectTokens, out IToken[] tokens);
   }
}
