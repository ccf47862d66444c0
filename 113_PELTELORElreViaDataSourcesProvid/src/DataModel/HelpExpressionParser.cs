/*
 * Turns a variable access path into a flat list of steps that can be followed one by one.
 * PlcHandlerExpressionParser pulls tokens from a PlcHandlerItemScanner and decides each one by the
 * previous accepted token. It emits a component for each identifier, a global-dot marker for a
 * leading '.', and an index for each bracketed list. On the first syntax error it records one
 * message and stops, so Result holds only what came before it; an empty Messages after Parse means
 * the whole text was accepted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel
{
    /// <summary>
    /// Marker base for the steps a parsed path consists of.
    /// </summary>
    public abstract class PlcHandlerHelpExpression
    {
        protected PlcHandlerHelpExpression()
        {
        }
    }

    [DebuggerDisplay("Compo: {_compo}")]
    public class PlcHandlerHelpExpressionCompo : PlcHandlerHelpExpression
    {
        /// <summary>
        /// Identifier text of one path step; it is protected so GlobalDot can fill it.
        /// </summary>
        protected string _compo;

        /// <summary>
        /// Parameterless constructor for the subclass, which sets _compo itself.
        /// </summary>
        internal PlcHandlerHelpExpressionCompo()
        {
        }

        public PlcHandlerHelpExpressionCompo(PlcHandlerItemToken token)
        {
            _compo = token.TokenText;
        }

        public string Component
        {
            get { return _compo; }
        }
    }

    /// <summary>
    /// Marks a path that begins with '.'; Component then holds the dot token's own text ".".
    /// </summary>
    [DebuggerDisplay("GlobalDot: {_compo}")]
    public class PlcHandlerHelpExpressionGlobalDot : PlcHandlerHelpExpressionCompo
    {
        public PlcHandlerHelpExpressionGlobalDot(PlcHandlerItemToken token)
        {
            _compo = token.TokenText;
        }
    }

    /// <summary>
    /// All indexes of one bracket in order, so a[1, 2] yields 1 and then 2.
    /// </summary>
    [DebuggerDisplay("Index: {DebuggerDims}")]
    public class PlcHandlerHelpExpressionIndex : PlcHandlerHelpExpression
    {
        private readonly List<int> _dimensions = new List<int>();

        public PlcHandlerHelpExpressionIndex()
        {
        }

        public IList<int> Dimensions
        {
            get { return _dimensions; }
        }

        private string DebuggerDims
        {
            // Debugger-only text such as "1, 2".
            get { return string.Join(", ", Fun.Map<int, string>(a => a.ToString(), _dimensions)); }
        }
    }

    /// <summary>
    /// The parser accepts component access in the form
    ///     VAR_GLOBAL
    ///     PRG.VAR_LOCAL
    ///     mystruct.field
    ///     structarray[3].field
    ///     .global.vartocast
    /// </summary>
    public class PlcHandlerExpressionParser
    {
        private readonly PlcHandlerItemScanner _scanner;
        private readonly List<string> _messages = new List<string>();
        private readonly List<PlcHandlerHelpExpression> _expressions = new List<PlcHandlerHelpExpression>();

        public PlcHandlerExpressionParser(PlcHandlerItemScanner scanner)
        {
            _scanner = scanner;
        }

        public IEnumerable<PlcHandlerHelpExpression> Result
        {
            get { return _expressions; }
        }

        /// <summary>
        /// After nothing or a dot, an identifier is required, or a dot at the very start. After an
        /// identifier, a dot or '[' may follow, and after a closing bracket, a dot or another '['.
        /// For structarray[3].field this gives Compo structarray, Index [3], Compo field; for
        /// .global.x it gives GlobalDot, Compo global, Compo x.
        /// </summary>
        public void Parse()
        {
            PlcHandlerItemToken last = null;
            PlcHandlerItemToken token;

            while (_scanner.Next(out token))
            {
                if (last == null || last.Type == PlcHandlerItemTokenType.Dot)
                {
                    // Only the very first token may be a dot; a dot after a dot, as in a..b, falls
                    // to the identifier check and fails.
                    if (last == null && token.Type == PlcHandlerItemTokenType.Dot)
                    {
                        _expressions.Add(new PlcHandlerHelpExpressionGlobalDot(token));
                    }
                    else
                    {
                        if (token.Type != PlcHandlerItemTokenType.Identifier)
                        {
                            if (last == null)
                                _messages.Add(string.Format(ErrorMessages.ExpectedIdentifierOrDotInsteadOf, token.TokenText));
                            else
                                _messages.Add(string.Format(ErrorMessages.ExpectedIdentifierInsteadOf, token.TokenText));
                            return;
                        }
                        _expressions.Add(new PlcHandlerHelpExpressionCompo(token));
                    }
                }
                else if (last.Type == PlcHandlerItemTokenType.Identifier)
                {
                    if (token.Type == PlcHandlerItemTokenType.Dot)
                    {
                        // Nothing to do
                    }
                    else if (token.Type == PlcHandlerItemTokenType.LeftBracket)
                    {
                        // ParseIndexAccess sets last to the closing bracket, so the loop continues
                        // and skips the last = token assignment below.
                        PlcHandlerHelpExpressionIndex access = ParseIndexAccess(out last);
                        if (access == null)
                            return;
                        _expressions.Add(access);
                        continue;
                    }
                    else
                    {
                        _messages.Add(string.Format(ErrorMessages.Expected1Of2InsteadOf, '.', '[', token.TokenText));
                        return;
                    }
                }
                else
                {
                    // Here last is a closing bracket: another bracket allows a[1][2], and a dot
                    // allows a[1].b.
                    if (token.Type == PlcHandlerItemTokenType.LeftBracket)
                    {
                        PlcHandlerHelpExpressionIndex access = ParseIndexAccess(out last);
                        if (access == null)
                            return;
                        _expressions.Add(access);
                        continue;
                    }
                    if (token.Type != PlcHandlerItemTokenType.Dot)
                    {
                        _messages.Add(string.Format(ErrorMessages.Expected1Of2InsteadOf, '.', '[', token.TokenText));
                        return;
                    }
                    // Nothing to do
                }
                last = token;
            }
            // Empty input and a trailing dot are both reported as a missing identifier at the end.
            if (last == null)
            {
                _messages.Add(ErrorMessages.ExpectedIdentifierInsteadOfEOF);
                return;
            }
            if (last.Type != PlcHandlerItemTokenType.Identifier && last.Type != PlcHandlerItemTokenType.RightBracket)
            {
                if (last.Type == PlcHandlerItemTokenType.Dot)
                {
                    _messages.Add(ErrorMessages.ExpectedIdentifierInsteadOfEOF);
                    return;
                }
                _messages.Add(ErrorMessages.UnexpectedEOF);
            }
            return;
        }

        /// <summary>
        /// Reads comma-separated integers up to ']', after the '[' has already been consumed; on
        /// success token ends as that ']'. [1, -2] gives 1 and -2, while [], [1,] or input ending
        /// inside the brackets each record a message and return null.
        /// </summary>
        private PlcHandlerHelpExpressionIndex ParseIndexAccess(out PlcHandlerItemToken token)
        {
            PlcHandlerHelpExpressionIndex index = new PlcHandlerHelpExpressionIndex();

            while (_scanner.Next(out token))
            {
                if (token.Type != PlcHandlerItemTokenType.Integer)
                {
                    _messages.Add(string.Format(ErrorMessages.ExpectedNumberInsteadOf, token.TokenText));
                    return null;
                }
                index.Dimensions.Add(((PlcHandlerItemIntegerToken)token).IntValue);
                if (!_scanner.Next(out token))
                {
                    _messages.Add(string.Format(ErrorMessages.Expected1Of2InsteadOfEOF, ',', ']'));
                    return null;
                }
                if (token.Type != PlcHandlerItemTokenType.Comma)
                {
                    if (token.Type == PlcHandlerItemTokenType.RightBracket)
                        break;
                    _messages.Add(string.Format(ErrorMessages.Expected1Of2InsteadOf, ',', ']', token.TokenText));
                    return null;
                }
            }
            // Reached when the input ends right after '[' or a comma, because the while condition
            // then fails on an Eof token.
            if (token.Type == PlcHandlerItemTokenType.Eof)
            {
                _messages.Add(string.Format(ErrorMessages.ExpectedNumberInsteadOfEOF, token.TokenText));
                return null;
            }
            return index;
        }

        public IEnumerable<string> Messages
        {
            get { return _messages; }
        }
    }
}
