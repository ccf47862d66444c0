/*
 * Wraps string literals in either double or single quotes. Any one existing outer quote of the
 * chosen kind is stripped first, so quoting an already quoted literal does not double the quotes.
 */
using System;


namespace PELTELOR.ElreVia.VisualObject
{
    public class QuotingHelper
    {
        private string _stQuote;

        /// <summary>
        /// True selects the double quote and false the single quote.
        /// </summary>
        public QuotingHelper(Boolean bWstringResult)
        {
            if(bWstringResult)
            {
                _stQuote = "\"";
            }
            else
            {
                _stQuote = "'";
            }
        }

        /// <summary>
        /// Null or empty input gives an empty quoted pair. Inner quote characters are not escaped.
        /// Example with single quotes: "abc'" is stripped to "abc" and comes back as "'abc'".
        /// </summary>
        public string QuoteLiteral(string stLiteralToQuote)
        {
            if (String.IsNullOrEmpty(stLiteralToQuote))
            {
                return _stQuote + _stQuote;
            }
            stLiteralToQuote = UnquoteLiteral(stLiteralToQuote);
            return _stQuote + stLiteralToQuote + _stQuote;
        }

        /// <summary>
        /// Removes at most one leading and one trailing quote, each checked on its own, so a lone
        /// "'" becomes an empty string.
        /// </summary>
        public string UnquoteLiteral(string literal)
        {
            if (String.IsNullOrEmpty(literal))
                return literal;

            if (literal.StartsWith(_stQuote))
                literal = literal.Remove(0, 1);
            
            if (literal.EndsWith(_stQuote))
                literal = literal.Substring(0, literal.Length - 1);
            
            return literal;
        }
    }
}
