/*
 * Replaces each occurrence of a placeholder identifier in an expression with replacement text,
 * working on tokens from the language model scanner rather than on raw characters.
 * ReplacePlaceholder walks the token stream and records a TokenReplacement with the offset and
 * length of each matching identifier that stands where a variable may appear. Only after the scan
 * are all recorded replacements applied to a StringBuilder, from the last to the first. The out
 * flags tell the caller whether anything was replaced and whether the first identifier in variable
 * position was among those replaced.
 */
using System;
using System.Text;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation.Placeholder
{
    internal sealed class PlaceholderResolver
    {
        private PlaceholderResolver()
        {
        }

        /// <summary>
        /// Short overload that discards both result flags and passes no structured replacement
        /// object.
        /// </summary>
        internal static string ReplacePlaceholder(string stExpression, string stPlaceholder, 
            string stPlaceholderReplacement, bool bAllowReplacementWithinStringLiterals)
        {
            bool bTmp1, bTmp2;
            return ReplacePlaceholder(stExpression, stPlaceholder, stPlaceholderReplacement,
                bAllowReplacementWithinStringLiterals, out bTmp1, out bTmp2, null);
        }

        /// <summary>
        /// When placeholderReplacement is a font or text parameter structure, a placeholder
        /// followed by a dot and a member name is replaced by the value that structure assigns to
        /// the member, if it yields one; otherwise stPlaceholderReplacement is used.
        /// </summary>
        internal static string ReplacePlaceholder(string stExpression, string stPlaceholder,
            string stPlaceholderReplacement, bool bAllowReplacementWithinStringLiterals,
            out bool bReplacementPerformed, out bool bFirstTokenReplaced,
            object placeholderReplacement = null)
        {
            // An expression wrapped in single quotes is scanned without its quotes and quoted
            // again at the end, so a placeholder inside such a literal is found; for example 'P'
            // is scanned as P and returned as 'xy'.
            bool bStringLiteral = bAllowReplacementWithinStringLiterals && stExpression.StartsWith("'") &&
                                  stExpression.EndsWith("'");
            if (bStringLiteral)
            {
                stExpression = stExpression.Substring(1, stExpression.Length - 2);
            }

            string stReplacedExpression = stExpression;

            bReplacementPerformed = false;
            IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stExpression, false, false, false, false);
            bool bCouldBeVariable = true;   // if this is true, the next ident could be a variable
            List<ITokenProcessing> relevantTokens = new List<ITokenProcessing>();
            Operator theLastOperator = 0;
            string ident = null;
            IToken token = null;
            // Stays true until the first identifier in variable position is seen, whether or not
            // it matches; only that identifier's replacement is flagged as the first token.
            bool bFirstToken = true;

            TokenType tokenType = scanner.GetNext(out token);
            while (TokenType.None != tokenType)
            {
                bool bReplacementPossible = false;
                bool bGetNextToken = true;  // for avoiding to call GetNext twice within on loop

                if (TokenType.Ident == tokenType)
                {
                    // is variable?
                    if (bCouldBeVariable)
                    {
                        ident = scanner.GetTokenText(token);
                        bool bLastTokenFrameParameter = bFirstToken;
                        bFirstToken = false;
                        int iTextPosition = token.PositionOffset;

                        // Case-insensitive match; identifiers after a dot operator never reach
                        // this check, so in a member access such as x.P the P is left untouched.
                        if (Utilities.EqualsIgnoreCase(ident, stPlaceholder))
                        {
                            int iTextLength = token.Length;

                            // The token after the placeholder is read here to decide on
                            // bracketing; bGetNextToken set to false and the continue below make
                            // the next loop pass process this token instead of skipping it.
                            tokenType = scanner.GetNext(out token);
                            bGetNextToken = false;    // else for every symbol

                            // calculate reference to assignment
                            bReplacementPossible = false;
                            // Brackets are used only when an operator other than dot, comma or
                            // closing bracket follows; for example, with replacement xy, P+P
                            // becomes (xy)+xy, because the second P is followed by the end of
                            // input, not by an operator.
                            if (TokenType.Operator == tokenType)
                            {
                                
                                theLastOperator = scanner.GetOperator(token);
                                // a following operator indicates no replacement possibility
                                bReplacementPossible = (Operator.Dot != theLastOperator) &&
                                                        (Operator.Comma != theLastOperator) &&
                                                        (Operator.BracketClose != theLastOperator);

                                if (placeholderReplacement != null &&
                                     theLastOperator == Operator.Dot)
                                { 
                                    if (placeholderReplacement is VisuUtilities.FontParameterStructure ||
                                        placeholderReplacement is VisuUtilities.TextParameterStructure)
                                    {
                                        // A font structure is queried with the full text such as
                                        // P.M, a text structure only with the member name M; when
                                        // a value is found, the replaced span grows to the length
                                        // of that text (3 for P.M), so the whole member access is
                                        // replaced.
                                        string stMember = ident + ".";
                                        tokenType = scanner.GetNext(out token);
                                        if (tokenType == TokenType.Ident)
                                        {
                                            ident = scanner.GetTokenText(token);
                                            stMember += ident;

                                            VisuUtilities.FontParameterStructure parameterFont =
                                                placeholderReplacement as VisuUtilities.FontParameterStructure;

                                            VisuUtilities.TextParameterStructure parameterText =
                                                placeholderReplacement as VisuUtilities.TextParameterStructure;

                                            object varValue = null;
                                            if (parameterFont != null )
                                            {
                                                varValue = parameterFont.GetAssignmentValue(stMember);
                                            }
                                            else 
                                            {
                                                if (parameterText != null)
                                                { 
                                                    varValue = parameterText.GetAssignmentValue(ident);
                                                }
                                            }

                                            if (varValue != null)
                                            {
                                                stPlaceholderReplacement = varValue.ToString();
                                                iTextLength = stMember.Length;
                                            }
                                        }
                                    }
                                }
                            }

                            // The text used here is the value of stPlaceholderReplacement at this
                            // point, which the member branch above may have overwritten.
                            relevantTokens.Add(new TokenReplacement(iTextPosition, iTextLength,
                                bLastTokenFrameParameter, bReplacementPossible, stPlaceholderReplacement));

                            continue;   // analyzed successfully, don't increment string or token position
                        }
                        // unknown identifier - don't process it.
                    }
                }
                else
                    if (TokenType.Operator == tokenType)
                    {
                        theLastOperator = scanner.GetOperator(token);

                        // If the next token could be a variable, these following operators would be invalid, example:
                        //   aVariable.^;  <- $" not here!
                        //   aVariable.)
                        //   aVariable.,
                        bCouldBeVariable = !(Operator.Dot == theLastOperator);
                    }
                    else
                    {
                        // next token could be a another than operator or ident (item / keyword)
                        bCouldBeVariable = true;
                    }

                if (bGetNextToken)
                {
                    tokenType = scanner.GetNext(out token);
                }
            }
            
            bFirstTokenReplaced = false;
            if (relevantTokens.Count > 0)
            {
                ITokenProcessing[] allRelevantTokens = relevantTokens.ToArray();
                StringBuilder result = new StringBuilder(stExpression);
                // Offsets were taken from the unchanged expression, so replacements are applied
                // from the last to the first to keep earlier offsets valid; for P+P the matches
                // sit at 0 and 2, and replacing at 2 first leaves offset 0 untouched.
                for (int i = relevantTokens.Count - 1; i >= 0; i--)  // from end because of direct replacement, not relative to follows 
                {
                    ITokenProcessing tokenReplacement = allRelevantTokens[i];
                    bool bReplacementAtStart;
                    tokenReplacement.Perform(result, out bReplacementAtStart);
                    if (bReplacementAtStart)
                    {
                        bFirstTokenReplaced = true;
                    }
                }

                stReplacedExpression = result.ToString();
                // Set whenever at least one match was recorded, even if the replacement text
                // equals the placeholder.
                bReplacementPerformed = true;
            }

           if (bStringLiteral)
            {
                // The quotes stripped at the start are put back around the result, whether or not
                // anything was replaced.
                stReplacedExpression = string.Format("'{0}'", stReplacedExpression);
            }

            return stReplacedExpression;
        }

    }

    /// <summary>
    /// Replaces one recorded span of the expression, optionally wrapping the replacement in round
    /// brackets so that it keeps its grouping inside a larger expression.
    /// </summary>
    internal sealed class TokenReplacement : ITokenProcessing
    {
        string _stPlaceholderReplacement;
        int _iPosition;
        int _iLength;
        bool _bFirstToken;
        bool _bUseBrackets;

        internal TokenReplacement(int iPosition, int iLength, bool bFirstToken, 
            bool bUseBrackets, string stPlaceholderReplacement)
        {
            _iPosition = iPosition;
            _iLength = iLength;
            _bFirstToken = bFirstToken;
            _bUseBrackets = bUseBrackets;
            _stPlaceholderReplacement = stPlaceholderReplacement;  
        }

        #region ITokenProcessing Members

        public void Perform(StringBuilder sb, out bool bFirstTokenReplaced)
        {
            bFirstTokenReplaced = false;
            // Reported back so the caller can tell that the first identifier in variable position
            // was replaced.
            if (_bFirstToken)
            {
                bFirstTokenReplaced = true;
            }

            string stReplacement = _stPlaceholderReplacement;
            if (_bUseBrackets)
            {
                stReplacement = "(" + _stPlaceholderReplacement + ")";
            }

            // Because the original span is removed before inserting at the same offset, the
            // replacement may have any length; only text at or after _iPosition shifts.
            sb.Remove(_iPosition, _iLength);
            sb.Insert(_iPosition, stReplacement);
        }

        #endregion
    }
}
