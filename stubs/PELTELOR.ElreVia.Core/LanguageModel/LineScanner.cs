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
      // The EtherCAT editor's (035) name.
      INT_LITERAL = IntegerLiteral,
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
      // Read by the paint commands (667): the single- and double-byte string literals.
      SingleByteString = StrConstS, DoubleByteString = StrConstD,
      // Read by the breakpoints (022).
      Period = 2400,
      CDT_END = EndOfFile,
      // Read by the trace object (654).
      Name,
      // Read by the NVL object (336).
      Identifier = Ident,
      // The PROFINET IO configuration's (279) names of a plain identifier.
      TEXT = Ident, MultiCharId = Ident,
      Eof = EndOfFile,
      KeyWord,
      // Read by the NWL object (595).
      Id = Ident,
      EOS = EndOfFile,
      // Read by the safety network's structured snippet (639).
      EndOfText = EndOfFile,
      Space,
      NewLine,
      Literal,
      Colon,
      // Read by the safety network (639).
      identifier = Ident,
      // The EXTERN keyword, which the visual editor's (661) frame argument matcher looks for.
      EXTERN = 13700,
      colon = Colon,
      Delimiter = 3900,
      Declaration = 3901,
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
      // As the library manager editor (573) names it.
      eIdentifier = Ident,
      Integer = IntegerLiteral,
      // The line scanner's tokens that the IEC text editor (506) colours; CCNone where a line leaves no token open.
      CCNone = None,
      CCBoolean = 1000, CCDate, CCLDate, CCDateAndTime, CCLDateAndTime, CCDirectVariable, CCIncompleteDirectVariable, CCWString, CCTime,
      CCLTime, CCIdentifier, CCInteger, CCKeyword, CCOperatorKeyword, CCReal, CCString, CCTypedString, CCTimeOfDay, CCLTimeOfDay,
      CCWhiteSpace, CCLineTokenComment, CCLineTokenDocComment, CCLineTokenPragma, CCLineTokenUnused,
      CCUnexpectedEndOfLineInPragmaOrComment, SFCACTION_QUALIFIER, PREPROCESS,
      // The names the editor's printer (506) gives the same tokens.
      BOOLEAN = CCBoolean, COMMENT = CCLineTokenComment, COMMENT_DOC = CCLineTokenDocComment, COMMENT_PRAGMA = CCLineTokenPragma,
      DATE = CCDate, DATE_AND_TIME = CCDateAndTime, DIRECTVARIABLE = CCDirectVariable, DOUBLEBYTESTRING = CCWString, DURATION = CCTime,
      LDURATION = CCLTime, INTEGER = CCInteger, KEYWORD = CCKeyword, REAL = CCReal, SINGLEBYTESTRING = CCString,
      WIDE_SINGLEBYTESTRING = CCTypedString, TIME_OF_DAY = CCTimeOfDay, WHITESPACE = CCWhiteSpace,
      ERROR = CCUnexpectedEndOfLineInPragmaOrComment, UNUSED = CCLineTokenUnused,
      // The scanner's tokens that the editor (506) reads.
      Keyword = 1100, KeywordDirect, Boolean, Date, DateAndTime, TimeOfDay, Real, DirectVariable, End, Error, EndScan,
      FloatNumber, ValueDefault, VariableType, Identifier2,
      OPERATOR = Operator,
      // Read by the EtherCAT editor (035) when it checks an SDO's default value list.
      BOOL = CCBoolean, STRING = CCString, COMMA = 4250,
      // Read by the cross-reference view (404).
      Unknown = 300,
      // The literals the GVL editor's network settings (238) check values with.
      BooleanLiteral = BoolLit, SingleByteCharacterString = StringLit, DoubleByteCharacterString = WideString, RealLiteral = FloatLit,
      DurationLiteral = Duration, LongDurationLiteral = LDuration, DateAndTimeLiteral = DateAndTimeLit, TimeOfDayLiteral = TimeOfDay,
      // The names the refactoring (254) uses.
      ttEOF = EndOfFile,
      EndOfInput = EndOfFile,
      ttWhiteSpace = Space,
      WhiteSpace = Space,
      ttLineFeed = EndOfLine,
      EndOfLine = 3002,
      ttOperatorSymbol = Operator,
      ttLineComment = Comment,
      SingleLineComment = Comment,
      MultiLineComment = 3000,
      ttBlockComment = MultiLineComment,
      ttPragmaStart = 3001,
      // Read by the input assistant (512): names of other versions pointed at the existing members, the rest its own.
      BoolType = BoolLit, FloatLiteral = FloatLit, StringLiteral = StringLit, WStringLiteral = WideString,
      L_Duration = LDuration, L_TimeOfDay = TimeOfDay, Ending = End, VariableOpenParenthesis = 4000,
      VariableCloseParenthesis = 4001,
      // Read by the machine-module tool (572): names of other versions pointed at the existing members.
      UserIdentifier = Ident, Int = IntegerLiteral,
      // The names the safety NWL editor (640) reads.
      Noop = 7500,
      // The generated visualization's (671) names of the integer and string literals and the end of the text
      LexInteger = IntegerLiteral, LexString = StringLit, EndOfStream = EndOfFile, EOF_TOKEN = EndOfFile,
      // The element model's input utilities (663) read an identifier under this name (alias).
      QUALIFIED_IDENTIFIER = Ident,
      // The literal tokens the visual object's data sources (666) keep from replacement that no member above stands for;
      // no file gives their number.
      UnsignedIntegerLiteral = 14000, WCharLiteral = 14001, ValueLiteral = 14002, MultiBitLiteral = 14003, BitLiteral = 14004,
      // The sign of a negative literal, which the visual editor's integrated visualization (661) reads before the literal;
      // no file gives its number.
      NEGATIVE = 15350,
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
      ILineScannerContext ScanLine(IScanner scanner, string stLine, ILineScannerContext context, bool bCollectTokens, out ILineScannerToken[] tokens);
   }
}
