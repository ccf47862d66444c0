/*
 * Splits an access path into tokens one call at a time, keeping its read position in _scanOffset
 * between calls. GetNext skips whitespace and returns one of these: a single-character operator
 * ('.', '[', ']', ','), an identifier, an integer, or an error token. An error token holds a run
 * of characters that starts with neither a letter nor a number. At the end of the text GetNext
 * returns an Eof token, and it does so again on every later call. Next wraps GetNext for loops and
 * reports false only for Eof, so error tokens reach the caller as ordinary tokens.
 */
using System;
using System.Text;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel
{
    public class PlcHandlerItemScanner
    {
        private readonly string _text;
        private int _scanOffset;

        public PlcHandlerItemScanner(string text)
        {
            _text = text;
        }

        public bool Next(out PlcHandlerItemToken token)
        {
            token = GetNext();
            return token.Type != PlcHandlerItemTokenType.Eof;
        }

        /// <summary>
        /// Builds at most one pending run (identifier, number or error) and stops at the first
        /// character that cannot extend it, without consuming that character, so the next call
        /// starts there. "3a" yields Integer 3 and then Identifier a; "#x.y" yields Error #x, then
        /// Dot, then Identifier y.
        /// </summary>
        public PlcHandlerItemToken GetNext()
        {
            PlcHandlerItemToken result = null;
            StringBuilder curIdent = null;
            bool numberToken = false;
            StringBuilder curError = null;

            for (; _scanOffset < _text.Length; ++_scanOffset)
            {
                bool shortcut = false;

                // An operator token set on the previous pass ends the loop here, after the for
                // increment has already stepped past that operator.
                if (result != null)
                    break;

                // Leading whitespace is skipped; whitespace after a pending run ends the run
                // without being consumed.
                if (Char.IsWhiteSpace(Current))
                {
                    if (curIdent != null)
                        break;
                    if (curError == null)
                        continue;
                    break;
                }

                switch (Current)
                {
                    case '.':
                        HandleOperator(Current, PlcHandlerItemTokenType.Dot, curIdent, numberToken, curError, out shortcut, out result);
                        break;
                    case '[':
                        HandleOperator(Current, PlcHandlerItemTokenType.LeftBracket, curIdent, numberToken, curError, out shortcut, out result);
                        break;
                    case ']':
                        HandleOperator(Current, PlcHandlerItemTokenType.RightBracket, curIdent, numberToken, curError, out shortcut, out result);
                        break;
                    case ',':
                        HandleOperator(Current, PlcHandlerItemTokenType.Comma, curIdent, numberToken, curError, out shortcut, out result);
                        break;
                    default:
                        if (curError != null)
                            curError.Append(Current);
                        else if (curIdent == null)
                        {
                            if (IsIdentifierStartCharacter(Current))
                            {
                                curIdent = new StringBuilder();
                                curIdent.Append(Current);
                            }
                            else if (IsNumberStartCharacter(Current))
                            {
                                // A leading '-' starts a number, so -3 becomes a single integer
                                // token.
                                curIdent = new StringBuilder();
                                curIdent.Append(Current);
                                numberToken = true;
                            }
                            else
                            {
                                curError = new StringBuilder();
                                curError.Append(Current);
                            }
                        }
                        else
                        {
                            bool eatCharacter = false;
                            // A number grows only by digits, and an identifier by letters, digits
                            // and '_'. Any other character closes the run as the current token and
                            // is left for the next call.
                            if (numberToken)
                            {
                                if (IsNumberCharacter(Current))
                                    curIdent.Append(Current);
                                else
                                    eatCharacter = true;
                            }
                            else if (IsIdentifierCharacter(Current))
                                curIdent.Append(Current);
                            else
                                eatCharacter = true;
                            if (eatCharacter)
                            {
                                result = IdentOrNumber(curIdent, numberToken);
                                shortcut = true;
                            }
                        }
                        break;
                }
                if (shortcut)
                    break;
            }
            // The text ran out: a pending run is returned as it is; otherwise an Eof token with
            // empty text is returned.
            if (result == null)
            {
                if (curIdent != null)
                    return IdentOrNumber(curIdent, numberToken);
                if (curError != null)
                    return new PlcHandlerItemToken(curError.ToString(), PlcHandlerItemTokenType.Error);
                return new PlcHandlerItemToken(string.Empty, PlcHandlerItemTokenType.Eof);
            }
            return result;
        }

        /// <summary>
        /// Integer text that int.TryParse rejects, such as a lone '-' or a value beyond the int
        /// range, becomes an Error token rather than an Integer.
        /// </summary>
        private static PlcHandlerItemToken IdentOrNumber(StringBuilder content, bool number)
        {
            if (number)
            {
                int intValue;
                if (int.TryParse(content.ToString(), out intValue))
                    return new PlcHandlerItemIntegerToken(intValue, content.ToString());
                return new PlcHandlerItemToken(content.ToString(), PlcHandlerItemTokenType.Error);
            }
            return new PlcHandlerItemToken(content.ToString(), PlcHandlerItemTokenType.Identifier);
        }

        private char Current
        {
            get { return _text[_scanOffset]; }
        }

        /// <summary>
        /// When a run is pending, breakLoop makes GetNext stop without advancing, so the operator
        /// is read again on the next call. A bare operator leaves breakLoop false, so the loop
        /// steps past it.
        /// </summary>
        private static void HandleOperator(char c, PlcHandlerItemTokenType opToken, StringBuilder optCurIdent, bool number, StringBuilder optCurError, out bool breakLoop, out PlcHandlerItemToken result)
        {
            if (optCurIdent != null)
            {
                result = IdentOrNumber(optCurIdent, number);
                breakLoop = true;
            }
            else if (optCurError != null)
            {
                result = new PlcHandlerItemToken(optCurError.ToString(), PlcHandlerItemTokenType.Error);
                breakLoop = true;
            }
            else
            {
                result = new PlcHandlerItemToken(c.ToString(), opToken);
                breakLoop = false;
            }
        }

        private static bool IsNumberStartCharacter(char c)
        {
            return IsNumberCharacter(c) || c == '-';
        }

        private static bool IsNumberCharacter(char c)
        {
            return Char.IsNumber(c);
        }

        /// <summary>
        /// Only ASCII letters and '_' start an identifier; digits may follow, as
        /// IsIdentifierCharacter allows.
        /// </summary>
        private static bool IsIdentifierStartCharacter(char c)
        {
            if ('A' <= c && c <= 'Z' || 'a' <= c && c <= 'z' || c == '_')
                return true;
            return false;
        }

        internal static bool IsIdentifierCharacter(char c)
        {
            if ('A' <= c && c <= 'Z' || 'a' <= c && c <= 'z' || '0' <= c && c <= '9' || c == '_')
                return true;
            return false;
        }
    }
}
