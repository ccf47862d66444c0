/*
 * Splits an array declaration string such as ARRAY[1..N] OF INT into tokens, each tagged with the
 * index of the bound it belongs to. It then rebuilds the string, replacing chosen bounds with
 * values or identifiers taken from IArrayBoundDescription entries. ParseArrayExpression fills
 * Tokens and tracks the current bound index in _bound. ChangeBounds and ChangeBounds2 read Tokens
 * and write the result into _sbMain, using _sbTemp to hold the text of one bound at a time.
 * ParseArrayExpression must therefore run before either ChangeBounds method on the same instance,
 * because all of them keep their state in instance fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	#region Helper Classes for Array-Parser

    /// <summary>
    /// Used for a single (Identifier, Operator, Integer) in an array-Expression. Necessary due to Tokens.Clear.
    /// </summary>
    public class SingleExprToken
    {
        public TokenType Type { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// Zero-based index of the array bound this token belongs to, counting each lower and upper
        /// bound separately; -1 marks tokens outside any bound, including the "[", "..", "," and
        /// "]" delimiters themselves.
        /// </summary>
        public int Bound { get; set; }
        public SingleExprToken(string token, TokenType tokenType, int bound)
        {
            Token = token;
            Type = tokenType;
            Bound = bound;
        }
    }

    /// <summary>
    /// Used to parse single 'key'-strings for arrays. (i.e. Axis[1..3, 1..2, 4..7] --> contains dimensions and bounds)  
    /// </summary>
    public class ParseArrayHelper
    {
        public void ParseArrayExpression(string expression, out bool isArray)
        {
            IToken tok;
            StringBuilder singleVar = new StringBuilder();
            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(expression, false, false, false, true);

            isArray = false;

            // Dotted identifiers such as A.B are collected in singleVar across several tokens and
            // are added to Tokens as one Identifier token only when a different kind of token
            // arrives or the input ends.
            while (true)
            {
                scanner.GetNext(out tok);
                if (tok.Type == TokenType.End)
                {
                    if (!string.IsNullOrEmpty(singleVar.ToString()))                           // Check if identifier still needs to be added
                    {
                        Tokens.Add(new SingleExprToken(singleVar.ToString(), TokenType.Identifier, _bound)); 
                    }
                    break;
                }

                string value = scanner.GetTokenText(tok).ToUpper();

                switch (tok.Type)
                {
                    case TokenType.Operator:
                        // Delimiters get bound -1 themselves; any other operator, such as a minus
                        // sign inside a bound, keeps the current bound index.
                        int bound = CheckForBoundReset(value) ? -1 : _bound;    // Check if current token has no/new bound
                        Parse_operators(value, singleVar, Tokens, tok.Type, bound);
                        // For "[1..N]": "[" moves _bound from -1 to 0, so "1" gets 0; ".." moves
                        // it to 1, so "N" gets 1; "]" resets it to -1. Each "," starts the next
                        // dimension's lower bound.
                        _bound = CheckForBoundNext(value, _bound);              // Check for new bound, which starts with next token
                        if (value.ToUpper().Equals("ARRAY"))
                        {
                            isArray = true;
                        }
                        break;
                    case TokenType.Identifier:
                        ParseExpression_ident(value, singleVar);
                        // When the pending identifier is flushed in ParseExpression_default, it is
                        // tagged with this saved value rather than with the bound passed for the
                        // current token, which is -1 for a delimiter such as the "]" after N.
                        _boundForIdentifier = _bound;   // Keep the bound for later use, in case it needs to be executed in ParseExpression_default
                        break;
                    case TokenType.Literal:
                        ParseExpression_integer(value, singleVar, Tokens, tok.Type);
                        break;
                    // On a scanner error, all tokens collected so far are discarded, so later
                    // ChangeBounds calls add nothing new to _sbMain.
                    case TokenType.Error:
                        Tokens.Clear();
                        return;
                    default:
                        ParseExpression_default(value, singleVar, Tokens, tok.Type, _bound);
                        break;
                }
            }
        }

        int _bound = -1;
        int _boundForIdentifier = -1;

        int CheckForBoundNext(string value, int bound)
        {
            if (value.Equals("]"))
            {
                return -1;
            }
            else if (value.Equals("[") || value.Equals("..") || value.Equals(","))
            {
                bound++;
            }

            return bound;
        }
        bool CheckForBoundReset(string value)
        {
            if (value.Equals("[") || value.Equals("..") || value.Equals(",") || value.Equals("]"))
            {
                return true;
            }
            return false;
        }

        private void Parse_operators(string value, StringBuilder singleVar, List<SingleExprToken> tokens, TokenType type, int bound)
        {
            // A "." joins struct member names into the pending identifier instead of becoming a
            // separate token.
            if (value == ".") // For structs
            {
                singleVar.Append(value);    // no add here!
                return;
            }

            ParseExpression_default(value, singleVar, tokens, type, bound);
        }

        private void ParseExpression_ident(string value, StringBuilder singleVar)
        {
            singleVar.Append(value);
        }

        /// <summary>
        /// Defines Integer-Bsp (like generated it from Scanner) as own token
        /// </summary>
        void ParseExpression_integer(string value, StringBuilder singleVar, List<SingleExprToken> tokens, TokenType type)
        {
            ParseExpression_default(value, singleVar, tokens, type, _bound);
        }

        /// <summary>
        /// Flushes any pending identifier before adding the current token, so Tokens stay in source
        /// order.
        /// </summary>
        void ParseExpression_default(string value, StringBuilder singleVar, List<SingleExprToken> tokens, TokenType type, int bound)
        {
            if (!string.IsNullOrEmpty(singleVar.ToString()))
            {
                tokens.Add(new SingleExprToken(singleVar.ToString(), TokenType.Identifier, _boundForIdentifier));
                singleVar.Clear();
            }
            tokens.Add(new SingleExprToken(value, type, bound));
        }

        /// <summary>
        /// Replaces only bounds that contain an identifier. For example, in ARRAY[1..N] the "1"
        /// stays and N takes the first description. useValue chooses BoundValue over
        /// BoundIdentifier.
        /// </summary>
        public string ChangeBounds(IArrayBoundDescription[] arrayBoundDescriptions, bool useValue)
        {
            return ChangeBounds(arrayBoundDescriptions, useValue, true);
        }

        /// <summary>
        /// Replaces every bound with its description's BoundValue in order, so in ARRAY[1..N] the
        /// "1" takes entry 0's value and N takes entry 1's.
        /// </summary>
        public string ChangeBounds2(IArrayBoundDescription[] arrayBoundDescriptions)
        {
            return ChangeBounds(arrayBoundDescriptions, true, false);
        }

        /// <summary>
        /// Walks Tokens and groups consecutive tokens that share a Bound. Tokens with bound -1 are
        /// copied straight to _sbMain. A bound's text collects in _sbTemp and is written out,
        /// possibly replaced, when the next token has a different Bound.
        /// </summary>
        private string ChangeBounds(IArrayBoundDescription[] arrayBoundDescriptions, bool useValue, bool onlyLiterals)
        {
            var tokenArr = Tokens.ToArray();
            bool containLiteral = false,
                checkForLiteral = false;
            int ixBound = -1,
                oldBound = -1;

            // ixBound advances only for bounds that qualify for replacement, so descriptions are
            // used up in order by those bounds rather than matched to bound position.
            for (int i = 0; i < tokenArr.Length; i++)
            {
                IsLiteral(checkForLiteral, tokenArr[i], onlyLiterals, ref containLiteral);

                if (oldBound == tokenArr[i].Bound)
                {
                    CheckForSameBound(oldBound, tokenArr[i].Token);
                }
                else
                {
                    // A change away from bound -1 has no pending bound text to flush.
                    if(oldBound != -1)
                    {
                        CheckForLiteralBound(containLiteral, arrayBoundDescriptions, useValue, ref ixBound);
                    }
                    containLiteral = checkForLiteral = false;
                    _sbTemp.Clear();
                    CheckForToken(tokenArr[i], onlyLiterals, ref checkForLiteral, ref containLiteral);
                    oldBound = tokenArr[i].Bound;
                }
            }
            return _sbMain.ToString();
        }

        void CheckForSameBound(int oldBound, string sToken)
        {
            if(oldBound == -1)
            {
                _sbMain.Append(sToken);
                return;
            }
            _sbTemp.Append(sToken);
        }

        void CheckForLiteralBound(bool containLiteral, IArrayBoundDescription[] arrayBoundDescriptions, bool useValue, ref int ixBound)
        {
            string sToken = _sbTemp.ToString();
            if(containLiteral)
            {
                ixBound += 1;
                // An index past the end of arrayBoundDescriptions, or a null array, throws here
                // and is swallowed by the empty catch. In that case, as with a null entry, the
                // original bound text stays in sToken.
                try
                {
                    if (arrayBoundDescriptions[ixBound] != null)
                    {
                        if (useValue)
                        {
                            sToken = arrayBoundDescriptions[ixBound].BoundValue.ToString();
                        }
                        else
                        {
                            sToken = arrayBoundDescriptions[ixBound].BoundIdentifier;
                        }
                    }
                }
                catch { }
            }

            _sbMain.Append(sToken);
        }

        /// <summary>
        /// Starts a new group: a -1 token goes straight to the output, while the first token of a
        /// bound sets checkForLiteral so that the bound's later tokens are checked too.
        /// </summary>
        void CheckForToken(SingleExprToken token, bool onlyLiterals, ref bool checkForLiteral, ref bool containLiteral)
        {
            if(token.Bound == -1)
            {
                _sbMain.Append(token.Token);
                return;
            }
            checkForLiteral = true;
            IsLiteral(checkForLiteral, token, onlyLiterals, ref containLiteral);
            _sbTemp.Append(token.Token);
        }

        /// <summary>
        /// With onlyLiterals true, this marks a bound for replacement only when it holds a
        /// non-empty Identifier token; with onlyLiterals false, every bound is marked.
        /// </summary>
        void IsLiteral(bool checkForLiteral, SingleExprToken token, bool onlyLiterals, ref bool containLiteral)
        {
            if (onlyLiterals)
            {
                if (checkForLiteral && token.Type == TokenType.Identifier && !string.IsNullOrEmpty(token.Token))
                {
                    containLiteral = true;
                }
            }
            else
            {
                containLiteral = true;
            }
        }

        readonly StringBuilder _sbMain = new StringBuilder();   // tokenstring which will be changed
        /// <summary>
        /// Holds the text of the bound currently being read; it is cleared at each change of Bound.
        /// </summary>
        readonly StringBuilder _sbTemp = new StringBuilder();

        /// <summary>
        /// Filled by ParseArrayExpression and read by ChangeBounds and ChangeBounds2.
        /// </summary>
        public List<SingleExprToken> Tokens { get; } = new List<SingleExprToken>(10);
    }

	#endregion

}
