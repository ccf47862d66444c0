/*
 * Splits a separator-delimited name into tokens, recording each token's start and length, so that
 * exactly one token can be read or replaced while the separators and other tokens stay intact. The
 * constructor checks the arguments and records the spans. Rename and GetValue then work on the
 * token chosen at construction.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    public class TokenBasedRenamer
    {
        /// <summary>
        /// Prepares renaming the token at the given index of the given tokenized string.
        /// </summary>
        public TokenBasedRenamer(string stValue, int iTokenIndex)
        {
            if (stValue == null)
            {
                throw new ArgumentNullException("stValue");
            }
            else if (iTokenIndex < 0)
            {
                throw new ArgumentOutOfRangeException("iTokenIndex", iTokenIndex, "negative values not allowed");
            }
            _stValue = stValue;
            _iTokenIndex = iTokenIndex;
            int iSearchIndex = 0;
            // Each separator closes one token. Empty tokens are kept, so "A--B" gives the spans
            // (0,1), (2,0) and (3,1), unlike TokenizedEntry, which drops them.
            while (true)
            {
                int iNextBarIndex = stValue.IndexOf(StyleControlStylesModel.TOKEN_SEPARATOR, iSearchIndex);
                if (iNextBarIndex < 0)
                {
                    break;
                }
                _tokens.Add(new Token(iSearchIndex, iNextBarIndex - iSearchIndex));
                iSearchIndex = iNextBarIndex + 1;
            }
            // The text after the last separator is always added, so "" yields one empty token and
            // "A-" yields (0,1) and (2,0).
            _tokens.Add(new Token(iSearchIndex, _stValue.Length - iSearchIndex));
            // The index is checked only after splitting, because the token count is known only
            // then.
            if (iTokenIndex >= _tokens.Count)
            {
                throw new ArgumentOutOfRangeException("iTokenIndex", iTokenIndex, "Token Index exceeds valid range");
            }
        }

        public string Rename(string st)
        {
            if (st == null)
            {
                throw new ArgumentNullException("st");
            }
            Token tokenToBeReplaced = _tokens[_iTokenIndex];
            // For "Font-Header-Bold" with index 1, the span is (5,6), so Rename("Title") returns
            // "Font-Title-Bold" and GetValue returns "Header".
            return _stValue.Remove(tokenToBeReplaced.startIndex, tokenToBeReplaced.length).Insert(tokenToBeReplaced.startIndex, st);
        }

        public string GetValue()
        {
            Token tokenToBeReplaced = _tokens[_iTokenIndex];
            return _stValue.Substring(tokenToBeReplaced.startIndex, tokenToBeReplaced.length);
        }

        private struct Token
        {
            public Token(int startIndex_, int length_)
            {
                startIndex = startIndex_;
                length = length_;
            }
            public int startIndex;
            public int length;
        }
        private string _stValue;
        private int _iTokenIndex;
        private List<Token> _tokens = new List<Token>();
    }
}
