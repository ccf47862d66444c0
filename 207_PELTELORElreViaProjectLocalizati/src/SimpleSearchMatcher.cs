/*
 * Finds a fixed search text inside a string block, forward or backward, with optional case
 * sensitivity and whole-word matching, and reports a fixed replacement. The caller passes a start
 * offset by ref; NextMatch overwrites it with the match position or -1, and also returns the match
 * length and the replacement text.
 */
using System;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    internal class SimpleSearchMatcher
	{
		#region Member

        string _stFindWhat;
		string _stReplaceWith;
        bool   _bMatchCase;
        bool   _bMatchWholeWord;
        bool   _bSearchUp;

		#endregion

		#region Constructor

        /// <summary>
        /// Both texts are fixed for the lifetime of the matcher; null for either throws at
        /// construction.
        /// </summary>
        public SimpleSearchMatcher(string stFindWhat, string stReplaceWith, bool bMatchCase, bool bMatchWholeWord, bool bSearchUp)
		{
			if (stFindWhat == null)
				throw new ArgumentNullException("stFindWhat");

			if (stReplaceWith == null)
				throw new ArgumentNullException("stReplaceWith");

            _stFindWhat      = stFindWhat;
			_stReplaceWith   = stReplaceWith;
			_bMatchCase      = bMatchCase;
			_bMatchWholeWord = bMatchWholeWord;
            _bSearchUp       = bSearchUp;
		}

                       #endregion

		#region Methods - Internal

		/// <summary>
		/// An offset outside 0 to Length-1 yields -1 and false without searching. Going backward,
		/// the offset is the last index a match may cover.
		/// </summary>
		public bool NextMatch(string stBlock, ref int nOffset, out int nLength, out string stReplacement)
		{
			if (stBlock == null)
				throw new ArgumentNullException("stBlock");

			// Comparison is ordinal both ways; ignoring case uses OrdinalIgnoreCase instead of
			// culture rules.
			StringComparison comp = (_bMatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);

			// slow search
			if (nOffset < 0 || nOffset >= stBlock.Length)
				nOffset = -1;
            else if (_bSearchUp)
            {
                // Equality with the whole block is checked first, so a block that is exactly the
                // search text matches at 0.
                if (String.Equals(stBlock, _stFindWhat, comp))
                    nOffset = 0;
                else
                    nOffset = stBlock.LastIndexOf(_stFindWhat, nOffset, comp);
            }
            else
                nOffset = stBlock.IndexOf(_stFindWhat, nOffset, comp);

            // Rejected partial-word hits are skipped until a whole word is found or the search
            // runs out. Going forward, the next search starts one position after the hit. Going
            // backward, it ends one character before the hit's last character. Example: in "ab
            // xab", searching backward for "ab" from 5 finds 4 (preceded by x), then searches up
            // to 4 and finds 0, which is a whole word.
            while (_bMatchWholeWord && nOffset >= 0 && !IsWholeWord(stBlock, nOffset))
            {
                int nNext = (_bSearchUp ? nOffset + _stFindWhat.Length - 2 : nOffset + 1);
                if (nNext < 0 || nNext >= stBlock.Length)
                    nOffset = -1;
                else
                    nOffset = (_bSearchUp ? stBlock.LastIndexOf(_stFindWhat, nNext, comp) : stBlock.IndexOf(_stFindWhat, nNext, comp));
            }
			
			// Set even when nothing matched, because out parameters must be assigned.
			nLength = _stFindWhat.Length;
			stReplacement = _stReplaceWith;

			if (nOffset >= 0)
			{
				return true;
			}
			return false;
		}

		#endregion

        #region Methods - Private

        private bool IsWordDelimiter(char c)
        {
            // Anything other than a letter, digit or underscore separates words.
            return (!Char.IsLetterOrDigit(c) && (c != '_'));
        }

        private bool IsWholeWord(string stBlock, int nOffset)
        {
            // A hit is whole when both of its boundaries are the block edges or delimiters.
            int nEnd = nOffset + _stFindWhat.Length;
            return (nOffset == 0 || IsWordDelimiter(stBlock[nOffset - 1]))
                && (nEnd >= stBlock.Length || IsWordDelimiter(stBlock[nEnd]));
        }

        #endregion

	}
}
