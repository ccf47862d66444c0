using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// <see cref="T:QuotingHelper"/> is a class that helps to quote a string literal according
    /// to the references string literal type.
    /// </summary>
    public class QuotingHelper
    {

        /// <summary>
        /// A single-character quote, double for WSTRING and single for STRING. QuoteLiteral strips
        /// at most one matching quote at each end, and only this quote kind. Example: 'abc becomes
        /// 'abc', and a lone ' becomes ''. Quotes inside the literal are not escaped, and a STRING
        /// value wrapped in double quotes keeps them inside the single quotes.
        /// </summary>
        private string _stQuote;

        /// <summary>
        /// Initialize a new instance of <see cref="T:QuotingHelper"/>
        /// </summary>
        /// <param name="bWstringResult">Is the result a wstring</param>
        public QuotingHelper(bool bWstringResult)
        {
            //
            // Check which quote we should use as reference
            //
            if (bWstringResult)
            {
                //
                // If we are dealing with a WString then quote the
                // literal with "
                //
                _stQuote = new string('\"', 1);
            }
            else
            {
                //
                // Othewise use a ' as reference,
                // .e.g. normal string type
                //
                _stQuote = new string('\'', 1);
            }
        }

        /// <summary>
        /// Quotes the provided literal according to the desired type
        /// </summary>
        /// <param name="stLiteralToQuote">StringLiteral to be quoted</param>
        /// <returns>The quoted literal</returns>
        public string QuoteLiteral(string stLiteralToQuote)
        {
            //
            // Check if we have an empty literal
            if (string.IsNullOrEmpty(stLiteralToQuote))
                //
                // Nothing to do, just quote literal with the quote
                // reference we have
                //
                // Example: (empty) -> ""
                //
                return _stQuote + _stQuote;

            //
            // There is a chance that the provided literal
            // is partly quoted already, clean-up to make
            // sure there are no "stale" quotes on the edges of
            // the literal.
            //
            // Check if provided literal starts with our
            // reference quote
            //
            //
            if (stLiteralToQuote.StartsWith(_stQuote))
                //
                // Remove first character
                // so remove quote from start
                //
                stLiteralToQuote = stLiteralToQuote.Remove(0, 1);

            //
            // Check if provided literal ends with our
            // reference quote
            //
            if (stLiteralToQuote.EndsWith(_stQuote))
                //
                // Remove last quote, so remove a quote
                // which may be superfluous
                //
                stLiteralToQuote = stLiteralToQuote.Substring(0,
                    stLiteralToQuote.Length - 1);

            //
            // Quote the provided literal
            //
            return _stQuote + stLiteralToQuote + _stQuote;
        }

    }
}
