using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace _3S.ElreVia.IECTextEditor
{
	/// <summary>
	/// abstract base class for specific token markers
	/// used for syntax highlighting, intellisense and code completion
	/// </summary>
	internal abstract class AbstractTokenMarker : ITokenMarker
	{
		/// <summary>
		/// Token ids handed to HandleToken; they must stay distinct from each other and from
		/// Token.WHITESPACE and Token.END, which the shown code also passes to the handler.
		/// </summary>
		public const byte BOOLEAN = 10;
		public const byte DATE = 11;
		public const byte DATE_AND_TIME = 12;
		public const byte DURATION = 13;
		public const byte TIME_OF_DAY = 14;
		public const byte DOUBLE_BYTE_STRING = 15;
		public const byte SINGLE_BYTE_STRING = 16;
		public const byte INTEGER = 17;
		public const byte REAL = 18;
		public const byte COMMENT = 19;
		public const byte PRAGMA = 20;
		public const byte DIRECT_VARIABLE = 21;
		public const byte IDENTIFIER = 22;
		public const byte OPERATOR = 23;
		public const byte KEYWORD = 24;
		public const byte DOC_COMMENT = 25;
		public const byte REGION_PRAGMA = 26;
		public const byte ERROR = 100;
		public const byte UNUSED = 105;
		public const byte WHITESPACE = 253;
		/// <summary>
		/// Marks whitespace that contains tabs, so that width is measured with the font's own tab
		/// width.
		/// </summary>
		public const byte TAB = 254; // TAB is used to mark whitespaces containing tabs and using the original font width for a tab



		/// <summary>
		/// adapter around the scanner classes that handles the context and divides the scanned tokens into
		/// lines
		/// </summary>
		private readonly PELTELOR.ElreVia.Core.LanguageModel.ILineScanner _lineScanner;


		/// <summary>
		/// scanner used to scan the tokens
		/// </summary>
		private readonly IScanner _scanner;

		/// <summary>
		/// This method could be used to change the control's state after a key down event.
		/// </summary>
		/// <param name="syned">A reference back to the SynEdControl.</param>
		/// <param name="e">The key event info.</param>
		/// <returns>true if redraw is necessary, else false.</returns>
		public abstract bool AfterKeyDown( SynEdControl syned, System.Windows.Forms.KeyEventArgs e );


		/// <summary>
		/// This method could be used to change the control's state after a character input.
		/// </summary>
		/// <param name="control">A reference back to the SynEdControl.</param>
		/// <param name="ch">The character that was input.</param>
		/// <returns>true if redraw is necessary, else false.</returns>
		public abstract bool AfterUserInput(SynEdControl control, char ch);


		/// <summary>
		/// This method could be used to manage indent.
		/// </summary>
		/// <param name="control">A reference back to the SynEdControl.</param>
		/// <param name="nLine">The line number of the new line.</param>
		/// <returns>The indent whitespace characters of the new line.</returns>
		public abstract string AutoIndent(SynEdControl control, int nLine);


		/// <summary>
		/// This method could be used to change the control's state before a character input.
		/// </summary>
		/// <param name="control">A reference back to the SynEdControl.</param>
		/// <param name="ch">The character to be inserted.</param>
		/// <returns>false to continue the event, true to cancel it.</returns>
		public abstract bool BeforeUserInput(SynEdControl control, char ch);


		/// <summary>
		/// Finds matching bracket.
		/// </summary>
		/// <param name="control">A reference back to the SynEdControl.</param>
		/// <param name="nLine">The line of the bracket.</param>
		/// <param name="nLineOffset">The offset of the token.</param>
		/// <param name="bCancelIfTooSlow">Do a quick and dirty search</param>
		public abstract void FindMatchingBracket( SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength );


		/// <summary>
		/// finds the preselected token at the given position
		/// </summary>
		/// <param name="syned"></param>
		/// <param name="nPosition"></param>
		/// <param name="nLineToken"></param>
		/// <returns></returns>
		public abstract Token FindPreSelectionToken(PELTELOR.ElreVia.Controls.Controls.SynEdControl syned, int nPosition, out int nLineToken);

		public abstract int GetIndentForLine(SynEdControl control, int nLine);

		public abstract bool OpenIntellisenseOnUserInput(SynEdControl syned);

		/// <summary>
		/// Whether a token must be replaced in case the intelliSense is inserted
		/// </summary>
		/// <param name="control"></param>
		/// <param name="token"></param>
		/// <returns></returns>
		public abstract bool ReplaceIntelliSenseToken(SynEdControl control, Token token);

		/// <summary>
		/// method to pass token before marking the token
		/// this method could be overwritten to do some actions before the token is marked
		/// or to mark a token differently
		/// </summary>
		/// <param name="tokenHandler"></param>
		/// <param name="nId"></param>
		/// <param name="nLine"></param>
		/// <param name="stLine"></param>
		/// <param name="nLineOffset"></param>
		/// <param name="nLength"></param>
		protected abstract void HandleToken( ITokenHandler tokenHandler, byte nId, int nLine, string stLine, int nLineOffset, int nLength, Graphics graphics );


        public abstract bool QueryContinueQuickTip(PELTELOR.ElreVia.Controls.Controls.SynEdControl syned, int position, ref PELTELOR.ElreVia.Controls.Controls.QuickTipData quickTipData, ref int quickTipPosition);

		/// <summary>
		/// 
		/// </summary>
		/// <param name="syned"></param>
		/// <param name="position"></param>
        public abstract void QueryStartQuickTip( PELTELOR.ElreVia.Controls.Controls.SynEdControl syned, int position);

		/// <summary>
		/// Scanner creation failures are swallowed so the marker can still be built; both fields
		/// are then null and MarkTokens falls back to plain identifier colouring.
		/// </summary>
		protected AbstractTokenMarker()
		{
            try
            {
                _scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, true, true, true, true);
                IScanner2 scan2 = _scanner as IScanner2;
                if( scan2 != null )
                {
                    scan2.IncludePositionPragmas = true;
                }
                _lineScanner = APEnvironment.CreateLineScanner();
            }
            catch
            {
                _scanner = null;
                _lineScanner = null;
            }
		}

		/// <summary>
		/// method to do the syntax highlighting
		/// this method is called for each line
		/// </summary>
		/// <param name="prevContext">scan context of the previous line (null if this is the 1st line of the text file)</param>
		/// <param name="currentContext">scan context at end of previous line (before the last token was scanned, null if this is the 1st line of the text file)</param>
		/// <param name="tokenHandler">The handler that should receive the tokens.</param>
		/// <param name="nLine">The linenumber.</param>
		/// <param name="stLine">The line string.</param>
		/// <param name="graphics">The graphic object where the token will be painted.</param>
		/// <param name="bNextLineRequested">out: true if function needs more text (e.g. multiline token)</param>
		/// <returns></returns>
		public object MarkTokens( object prevContext, object currentContext, ITokenHandler tokenHandler, int nLine, string stLine, Graphics graphics, out bool bNextLineRequested )
		{


			// Fallback path: the whole line becomes one IDENTIFIER token, and no context is
			// carried to the next line.
			if (_scanner == null || _lineScanner == null)
			{
				// fallback if scan engine is not available
				HandleToken(tokenHandler, IDENTIFIER, nLine, stLine, 0, stLine.Length, graphics);
				bNextLineRequested = false;
				return null;
			}

			ILineScannerToken[] tokens;
			ILineScannerContext newContext = _lineScanner.ScanLine(_scanner, stLine, prevContext as ILineScannerContext, true, out tokens);

			foreach( ILineScannerToken tok in tokens )
			{
				switch (tok.Type)
				{
					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCBoolean:
						HandleToken(tokenHandler, BOOLEAN, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCLineTokenComment:
						HandleToken(tokenHandler, COMMENT, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCLineTokenDocComment:
						HandleToken(tokenHandler, DOC_COMMENT, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCLineTokenPragma:
						if (IsRegionPragma(stLine))
							HandleToken(tokenHandler, REGION_PRAGMA, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						else
							HandleToken(tokenHandler, PRAGMA, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCDate:
					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCLDate:
						HandleToken(tokenHandler, DATE, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCDateAndTime:
					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCLDateAndTime:
						HandleToken(tokenHandler, DATE_AND_TIME, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCDirectVariable:
					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCIncompleteDirectVariable:
						HandleToken(tokenHandler, DIRECT_VARIABLE, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCWString:
						HandleToken(tokenHandler, DOUBLE_BYTE_STRING, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCTime:
					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCLTime:
						HandleToken(tokenHandler, DURATION, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCIdentifier:
						HandleToken(tokenHandler, IDENTIFIER, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCInteger:
						HandleToken(tokenHandler, INTEGER, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCKeyword:
						// Keywords beginning with a letter or underscore are coloured as keywords;
						// symbolic keywords such as operators are coloured as OPERATOR. This
						// assumes tok.LineOffset lies inside stLine.
						if( Char.IsLetter( stLine[tok.LineOffset] ) || stLine[tok.LineOffset] == '_' )
    						HandleToken(tokenHandler, KEYWORD, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						else
							HandleToken(tokenHandler, OPERATOR, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCReal:
						HandleToken(tokenHandler, REAL, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCString:
					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCTypedString:
						HandleToken(tokenHandler, SINGLE_BYTE_STRING, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCTimeOfDay:
					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCLTimeOfDay:
						HandleToken(tokenHandler, TIME_OF_DAY, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCWhiteSpace:
						// Whitespace uses Token.WHITESPACE, not this class's WHITESPACE constant.
						HandleToken(tokenHandler, Token.WHITESPACE, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCUnexpectedEndOfLineInPragmaOrComment:
						HandleToken(tokenHandler, ERROR, nLine, stLine, tok.LineOffset, tok.Length, graphics);
						break;

					case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCLineTokenUnused:
						HandleToken(tokenHandler, UNUSED, nLine, stLine, tok.LineOffset, tok.Length, graphics);
                        break;

                    case PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCOperatorKeyword:
                        HandleToken(tokenHandler, KEYWORD, nLine, stLine, tok.LineOffset, tok.Length, graphics);
                        break;
           
					default:
						// other token types are not marked
						break;
				}
			}


			// END is always sent after the tokens and is placed at the line length, so the handler
			// can close the line.
			tokenHandler.HandleToken(Token.END, stLine.Length, 0, graphics, null);


            // More lines are requested while a token is still open at the end of this line or at
            // the end of the previous one, or when the resulting context differs from the stored
            // one, because later lines must then be rescanned.
            bNextLineRequested = (newContext.IncompleteTokenType != PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCNone) ||
                                              ((currentContext as ILineScannerContext) != null && ((ILineScannerContext)currentContext).IncompleteTokenType != PELTELOR.ElreVia.Core.LanguageModel.TokenType.CCNone) ||
                                               (newContext.Equals(currentContext) == false);

			return newContext;
		}

		/// <summary>
		/// detects whether a pragma actually is a region pragma
		/// </summary>
		/// <param name="stLine">interior text of the pragma</param>
		/// <returns></returns>
		private bool IsRegionPragma(string stLine)
		{
			// Only the first '{' on the line counts; the result is true if it starts "{region" or
			// "{endregion", ignoring case, and false otherwise, including when no '{' is found.
			for (int i = 0; i < stLine.Length; i++)
			{
				if (stLine[i] == '{')
				{
					string stRegion = stLine.Substring(i);
					if (stRegion.StartsWith("{region", StringComparison.InvariantCultureIgnoreCase))
						return true;
					else if (stRegion.StartsWith("{endregion", StringComparison.InvariantCultureIgnoreCase))
						return true;
					else 
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// These characters are treated as part of a word, so identifiers containing them are
		/// selected as a single word.
		/// </summary>
		public string NoWordSep
		{
			get { return "_#%"; }
		}


		public string WordBreakChars
		{
			get { return string.Empty; }
		}
	}
}
