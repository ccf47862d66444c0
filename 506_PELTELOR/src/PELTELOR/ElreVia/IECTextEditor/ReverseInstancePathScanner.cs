/*
 * Recovers the instance-path text that ends at the caret, such as "a.b[i]^.c", by walking the
 * token list backwards. The public entry computes an absolute offset, tokenizes the whole text and
 * finds the token at that offset. It then runs a fresh scanner, whose bracket counters and last
 * token kind live for one scan only. Tokens are prepended during the recursive walk until a stop
 * condition, and leading and trailing whitespace or comments are trimmed before the texts are
 * joined.
 */
namespace PELTELOR.ElreVia.IECTextEditor
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	using ELREVIA.WhiteParseTrees;

	using PELTELOR.ElreVia.Controls.Controls;

	/// <summary>
	/// Class REINSCAN (for Reverse Instance Path Scanner)
	/// </summary>
	internal class ReverseInstancePathScanner
	{
		/// <summary>
		/// Because the walk runs backwards, closing brackets increment these counters and opening
		/// brackets decrement them. A negative value means an opening bracket had no matching
		/// close, and that ends the path.
		/// </summary>
		private int _iClosingBrackets;
		private int _iClosingArrays;
		/// <summary>
		/// LessThan increments this and GreaterThan decrements it; it counts as being in brackets
		/// only when it equals exactly 1 in declaration mode.
		/// </summary>
		private int _iGenericGreater;
		private readonly bool _inDeclaration;
		/// <summary>
		/// Holds the kind of the last significant token accepted. A Dot, Identifier or Pointer that
		/// repeats this kind stops the walk.
		/// </summary>
		private WhiteTokenType _lastSignificantTokenType;

		public static string ParseReverseInstancePath(SynEdControl syned, bool bDeclaration, Token tokenCurrent, int nLineCurrent)
		{
			string stText = syned.Text;
			// The scan starts just past the end of the current token, so the current token itself
			// is included.
			int iOffset = syned.Buffer.GetLineStartOffset(nLineCurrent) + tokenCurrent.Offset + tokenCurrent.Length;
			return ParseReverseInstancePath(stText, iOffset, bDeclaration);
		}

		private static string ParseReverseInstancePath(string stText, int nOffset, bool bDeclaration)
		{
			IList<IWhiteToken> tokens = APEnvironment.WhiteParserService.GetTokenList(stText);

			if (!GetTokenAtOffset(nOffset, tokens, out var index)) {
				return string.Empty;
			}

			ReverseInstancePathScanner scanner = new ReverseInstancePathScanner(bDeclaration);
			scanner.ReadReverseInstancePath(tokens, index);
			return scanner.GetInstancePathText();
		}

		/// <summary>
		/// Token spans are inclusive at both ends, so an offset on a boundary picks the earlier
		/// token. With "a" then ".", offset 1 selects "a". An offset past the text gives -1 and
		/// false.
		/// </summary>
		private static bool GetTokenAtOffset(int iOffset, IList<IWhiteToken> tokens, out int index)
		{
			int iStartOffset = 0;
			int iTokenIndex = -1;
			for (int i = 0; i < tokens.Count; i++)
			{
				if (iOffset >= iStartOffset && iOffset <= iStartOffset+tokens[i].Text.Length)
				{
					iTokenIndex = i;
					index = iTokenIndex;
					return true;
				}
				iStartOffset += tokens[i].Text.Length;
			}
			index = iTokenIndex;
			return false;
		}

		private readonly List<IWhiteToken> _instpath = new List<IWhiteToken>();

		private ReverseInstancePathScanner(bool inDeclaration) {
			_inDeclaration = inDeclaration;
		}

		private string GetInstancePathText()
		{
			TrimInstancePath();
			var builder = new StringBuilder();
			foreach (IWhiteToken token in _instpath)
			{
				builder.Append(token.Text);
			}
			return builder.ToString();
		}

		private static bool IsWhitespaceOrComment(IWhiteToken token)
		{
			return token.Type == WhiteTokenType.Whitespace || token.Type == WhiteTokenType.Comment;
		}
		/// <summary>
		/// Whitespace and comments are prepended during the walk, so they can end up at either end
		/// of the path.
		/// </summary>
		private void TrimInstancePath()
		{
			while (_instpath.Any() && IsWhitespaceOrComment(_instpath[0]))
			{
				_instpath.RemoveAt(0);
			}

			while (_instpath.Any() && IsWhitespaceOrComment(_instpath[_instpath.Count - 1]))
			{
				_instpath.RemoveAt(_instpath.Count - 1);
			}
		}

		/// <summary>
		/// Inside parentheses or square brackets, every token is taken without any kind check.
		/// </summary>
		private bool InBrackets => _iClosingBrackets > 0 || _iClosingArrays > 0 || (_iGenericGreater == 1 && _inDeclaration);

		/// <summary>
		/// The counters are updated before the check. For "(x.y" read from "y", the "(" drives the
		/// count to -1 and the path stays "x.y".
		/// </summary>
		private bool CountBracketsAndCheckForEndOfInstancePath(IWhiteToken token)
		{
			switch (token.Type)
			{
				case WhiteTokenType.BracketOpen:
					{
						_iClosingBrackets += 1;
						break;
					}
				case WhiteTokenType.BracketClose:
					{
						_iClosingBrackets -= 1;
						break;
					}
				case WhiteTokenType.SquareBracketOpen:
					{
						_iClosingArrays += 1;
						break;
					}
				case WhiteTokenType.SquareBracketClose:
					{
						_iClosingArrays -= 1;
						break;
					}
				case WhiteTokenType.GreaterThan:
					{
						_iGenericGreater -= 1;
						break;
					}
				case WhiteTokenType.LessThan:
					{
						_iGenericGreater += 1;
						break;
					}
			}

			return _iClosingBrackets < 0 || _iClosingArrays < 0;
		}

		/// <summary>
		/// recursive function - ReadReverseInstancePathAndAppendToString
		/// </summary>
		private void ReadReverseInstancePathAndAppendToString(IWhiteToken tokenToAdd, IList<IWhiteToken> tokens, int index)
		{
			_instpath.Insert(0, tokenToAdd);
			ReadReverseInstancePath(tokens, index);
		}

		/// <summary>
		/// recursive function ReadReverseInstancePath
		/// </summary>
		private void ReadReverseInstancePath(IList<IWhiteToken> tokens, int index)
		{
			if (index == -1) {
				return;
			}

			var token = tokens[index];
			if (CountBracketsAndCheckForEndOfInstancePath(token)) {
				return;
			}

			if (InBrackets) {
				ReadReverseInstancePathAndAppendToString(token, tokens, index - 1);
				return;
			}

			switch (token.Type)
			{
				case WhiteTokenType.Comment:
				case WhiteTokenType.Whitespace:
					ReadReverseInstancePathAndAppendToString(token, tokens, index - 1);
					break;
				case WhiteTokenType.Dot:
				case WhiteTokenType.Identifier:
				case WhiteTokenType.Pointer:
					// Two tokens of the same kind in a row end the instance path.
					if (_lastSignificantTokenType != token.Type)
					{
						_lastSignificantTokenType = token.Type;
						ReadReverseInstancePathAndAppendToString(token, tokens, index - 1);
					}
					break;
				case WhiteTokenType.Literal:
				case WhiteTokenType.BracketClose:
				case WhiteTokenType.SquareBracketClose:
					// Literals and closing brackets are always accepted and reset the last kind,
					// so "a[1].b" keeps reading past "]".
					_lastSignificantTokenType = token.Type;
					ReadReverseInstancePathAndAppendToString(token, tokens, index - 1);
					break;
				case WhiteTokenType.GreaterThan:
					// ">" joins the path only in declaration mode; elsewhere it ends the path.
					if (_inDeclaration)
					{
						_lastSignificantTokenType = token.Type;
						ReadReverseInstancePathAndAppendToString(token, tokens, index - 1);
					}
					break;

				// Stop token for this recursion
				case WhiteTokenType.OpenBrace:
				// A brace is kept as the first token and stops the walk. Trimming does not remove
				// it.
				case WhiteTokenType.CloseBrace:
					_instpath.Insert(0, token);
					break;
				// Any other token kind ends the path without being added.
				default:
					break;
			}
		}
	}
}
