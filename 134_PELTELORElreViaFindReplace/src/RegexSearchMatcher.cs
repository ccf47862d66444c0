using System;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// Implements a search using regular expressions.
	/// </summary>
	/// <remarks>
	/// Only makes sense for searching downwards obviously.
	/// </remarks>
	internal class RegexSearchMatcher : ISearchMatcher
	{
		#region Private members

		/// <summary>
		/// This is kept unwrapped. The compiled _regex may carry extra word-boundary anchors.
		/// </summary>
		private string _stFindWhat;     // The regular expression to search for
		private string _stReplaceWith;  // Replace string; backslash notation specifies subexpressions
		private bool _bMatchCase;       // Should we match case?
		private bool _bMatchWholeWord;  // Should we only match whole words?
		private Regex _regex;           // Regular expression object used to search

		#endregion

		#region Public methods

		/// <summary>
		/// Initializes a new instance of the RegexSearchMatcher class.
		/// </summary>
		/// <param name="stFindWhat">A string indicating what to search for.</param>
		/// <param name="stReplaceWith">A string indicating what to replace what 
		/// we found with.</param>
		/// <param name="bMatchCase">A bool indicating whether the match should
		/// be case sensitive.</param>
		/// <param name="bMatchWholeWord">A bool indicating whether only whole
		/// words should be matched.</param>
		public RegexSearchMatcher(string stFindWhat, string stReplaceWith,
			bool bMatchCase, bool bMatchWholeWord)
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

			if (_bMatchWholeWord) {
				// Wrapping the pattern in \b anchors gives whole-word matching. For example, "ab"
				// becomes \b(?:ab)\b, so "ab" in "xab" is skipped. The group makes every branch of
				// an alternation such as a|b bind to the anchors.
				stFindWhat = @"\b(?:" + stFindWhat + @")\b";
			}
			if (_bMatchCase) {
				// Multiline makes ^ and $ match at each line start and end inside the block, not
				// only at its ends.
				_regex = new Regex(stFindWhat, RegexOptions.Multiline);
			}
			else {
				_regex = new Regex(stFindWhat, RegexOptions.IgnoreCase | RegexOptions.Multiline);
			}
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

			Match match;

			// Use a try/catch block around this search since if it fails
			// we just want to ignore it and return false
			// e.g. if nOffset is after the length of the string,
			// it will throw an exception
			try {
				// A negative offset or one past the end of the block throws here. It is handled as
				// no match instead.
				match = _regex.Match(stBlock, nOffset);
			}
			catch {
				match = null;
			}

			if (match != null && match.Success) {
				nOffset = match.Index;
				nLength = match.Length;
				// This allows the replace string to specify \t,\n and \r
				string stUnescapedReplaceWith = Regex.Unescape(_stReplaceWith);
				// The replacement is built from this match, so it expands against the match as
				// found in the surrounding block.
				stReplacement = match.Result(stUnescapedReplaceWith);
				// nOffset still points at the empty match. Reporting length 1 makes callers that
				// advance by the length move forward and stop looping on the same spot.
				if (nLength == 0) {
					// This stops a really subtle bug whereby empty strings
					// match too often and things just go really weird.
					// A particularly bad regex is ^ which continually
					// matches the empty string at the start of the line
					nLength = 1;
				}
				return true;
			}
			else {
				// On failure nOffset is left as passed in, not set to -1, so callers must rely on
				// the return value.
				nLength = 0;
				stReplacement = string.Empty;
				return false;
			}
		}

		#endregion
	}
}
