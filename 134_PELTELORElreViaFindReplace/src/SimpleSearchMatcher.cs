using System;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// Implements a simple search.
	/// </summary>
	internal class SimpleSearchMatcher : ISearchMatcher
	{
		#region Private members

		private string _stFindWhat;         // What string exactly to search for?
		private string _stReplaceWith;      // What to replace the string with
		private bool _bMatchCase;           // Should we match case on the search?
		private bool _bMatchWholeWord;      // Should we only match whole words?
		private bool _bSearchUp;            // Search upwards or downwards?

		#endregion

		#region Public methods

		/// <summary>
		/// Initializes a new instance of the SimpleSearchMatcher class.
		/// </summary>
		/// <param name="stFindWhat">A string indicating what to search for.</param>
		/// <param name="stReplaceWith">A string indicating what to replace what 
		/// we found with.</param>
		/// <param name="bMatchCase">A bool indicating whether the match should
		/// be case sensitive.</param>
		/// <param name="bMatchWholeWord">A bool indicating whether only whole
		/// words should be matched.</param>
		/// <param name="bSearchUp">A bool indicating whether to search up or
		/// down.</param>
		public SimpleSearchMatcher(string stFindWhat, string stReplaceWith,
			bool bMatchCase, bool bMatchWholeWord, bool bSearchUp)
		{
			if (stFindWhat == null) {
				throw new ArgumentNullException("stFindWhat");
			}
			if (stReplaceWith == null) {
				throw new ArgumentNullException("stReplaceWith");
			}

			_stFindWhat = stFindWhat;
			_stReplaceWith = stReplaceWith;
			_bMatchCase = bMatchCase;
			_bMatchWholeWord = bMatchWholeWord;
			_bSearchUp = bSearchUp;
		}

		#endregion

		#region ISearchMatcher Members

		/// <summary>
		/// Performs a search in a given block.
		/// </summary>
		/// <param name="stBlock">The string to search in.</param>
		/// <param name="nOffset">Specifies the offset into the string to start 
		/// searching at.  If the search is a downwards search, then this
		/// value will typically be set to zero to specify that the search 
		/// should start at the beginning of the string, otherwise 
		/// (i.e. when searching up) it will typically be set to the end of
		/// the string.  This value is updated by the function to indicate
		/// the position of the match if a match is found, or to -1 if no
		/// match is found.</param>
		/// <param name="nLength">Returns the length of whatever was matched.</param>
		/// <param name="stReplacement">Returns the string that the matched
		/// string should be replaced with.</param>
		/// <returns>True if a match was found or false if no match was found.</returns>
		public bool NextMatch(string stBlock, ref int nOffset,
			out int nLength, out string stReplacement)
		{
			if (stBlock == null) {
				throw new ArgumentNullException("stBlock");
			}

			// Case-sensitive searches compare ordinally; otherwise OrdinalIgnoreCase is used, so
			// culture never affects matching.
			StringComparison comparison = (_bMatchCase ?
				StringComparison.Ordinal :
				StringComparison.OrdinalIgnoreCase);

			// An offset outside the block, including any offset on an empty block, reports no
			// match as -1 instead of letting IndexOf or LastIndexOf throw.
			searchAgain:
			if (nOffset < 0 || nOffset >= stBlock.Length) {
				nOffset = -1;
			}
			else {
				// When searching up, nOffset is the last index a match may start at or end within,
				// so a hit must lie at or before it.
				if (_bSearchUp) {
					// Check the first element since LastIndexOf does not check starting point
					if (string.Equals(stBlock, _stFindWhat, comparison)) {
						// A block equal to the search text is reported as a hit at the start
						// without calling LastIndexOf.
						nOffset = 0;
					}
					else {
						nOffset = stBlock.LastIndexOf(_stFindWhat, nOffset,
							comparison);
					}
				}
				else {
					nOffset = stBlock.IndexOf(_stFindWhat, nOffset, comparison);
				}
			}

			// The length is always the search text's length, even when no match is found, so
			// callers must check the return value first.
			nLength = _stFindWhat.Length;
			stReplacement = _stReplaceWith;

			// If we found it and we should only match a whole word
			// then ensure this is the case
			if (nOffset >= 0) {
				if (_bMatchWholeWord) {
					// Figure out the char before and after this match strings
					char chBefore = (nOffset > 0 ? stBlock[nOffset - 1] : ' ');
					// For example, with "ab" found at 3 in a 5-character block, 3 + 2 = 5 is past
					// the last index 4, so the char after counts as a space.
					char chAfter = (nOffset + _stFindWhat.Length
						<= stBlock.Length - 1 ? stBlock[nOffset
						+ _stFindWhat.Length] : ' ');

					// Make sure both sides are delimiters
					if (!IsWordDelimiter(chBefore) || !IsWordDelimiter(chAfter)) {
						// A match that is not a whole word is skipped by stepping one position in
						// the search direction and searching again. Each step jumps back to the
						// search, so no stack frame is added per skipped hit.
						if (_bSearchUp) {
							nOffset = nOffset - 1;
						}
						else {
							nOffset = nOffset + 1;
						}
						goto searchAgain;
					}
				}

				// A match has been found
				return true;
			}
			else {
				// No match has been found
				return false;
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Determines whether the given char is a word delimiter.
		/// </summary>
		private bool IsWordDelimiter(char c)
		{
			// Letters, digits and underscore make up words. Every other char, including the space
			// used for the block edges, counts as a delimiter.
			return (!char.IsLetterOrDigit(c) && c != '_');
		}
		#endregion
	}
}
