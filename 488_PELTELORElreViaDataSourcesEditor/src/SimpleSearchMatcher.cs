using System;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesEditor.Browse;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	/// <summary>
	/// a helper class used to do a "search & replace" on strings.
	/// </summary>
	class SimpleSearchMatcher
	{
		private string _stFindWhat;
		private string _stReplaceWith;
		private bool _bMatchCase;
		private bool _bMatchWholeWord;
		private bool _bSearchUp;


		/// <summary>
		/// class constructor. 
		/// </summary>
		/// <param name="stFindWhat"></param>
		/// <param name="stReplaceWith"></param>
		/// <param name="bMatchCase"></param>
		/// <param name="bMatchWholeWord"></param>
		/// <param name="bSearchUp"></param>
		public SimpleSearchMatcher(string stFindWhat, string stReplaceWith,
									bool bMatchCase, bool bMatchWholeWord, bool bSearchUp)
		{
			// Null is rejected here because the lengths of both strings are used later without
			// checks.
			if (stFindWhat == null)	{ throw new ArgumentNullException("stFindWhat"); }
			if (stReplaceWith == null) { throw new ArgumentNullException("stReplaceWith"); }
			
			_stFindWhat = stFindWhat;
			_stReplaceWith = stReplaceWith;
			_bMatchCase = bMatchCase;
			_bMatchWholeWord = bMatchWholeWord;
			_bSearchUp = bSearchUp;
		}

		/// <summary>
		/// search next instance of the string "stFindWhat" in the string "stBlock" and optionally replace it with the string "stReplaceWith".
		/// </summary>
		/// <param name="stBlock"></param>
		/// <param name="nOffset"></param>
		/// <param name="nLength"></param>
		/// <param name="stReplacement"></param>
		/// <returns></returns>
		public bool NextMatch(string stBlock, ref int nOffset, out int nLength, out string stReplacement)
		{
			if (stBlock == null)
			{
				throw new ArgumentNullException("stBlock");
			}

			var comparisonType = _bMatchCase ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;

			// An offset outside the block means no match. An empty block always returns false.
			searchAgain:
			if (nOffset < 0 || nOffset >= stBlock.Length)
			{
				nOffset = -1;
			}
			else if (_bSearchUp) // find LAST occurence of the searched term
			{
				// When the whole block equals the search term, offset 0 is returned directly,
				// which skips the LastIndexOf start-index handling.
				if (string.Equals(stBlock, _stFindWhat, comparisonType))
				{
					nOffset = 0;
				}
				else
				{
					nOffset = stBlock.LastIndexOf(_stFindWhat, nOffset, comparisonType);
				}
			}
			else // search forward, find FIRST occurence of the searched term
			{
				nOffset = stBlock.IndexOf(_stFindWhat, nOffset, comparisonType);
			}

			// search the string, and limit the search result? check if that sentence we just found has been not yet changed by a former replacement.
			nLength = _stFindWhat.Length;
			stReplacement = _stReplaceWith;
			if (nOffset >= 0)
			{
				// Looks back by the growth in length to check whether the hit lies inside text
				// that was already replaced. Example: find "a", replace "ab"; a hit at 5 checks
				// the substring at 4 of length 2.
				int posCheckNoFormerReplacement = nOffset - (_stReplaceWith.Length - _stFindWhat.Length);
				string stPossibleFormerReplacement = string.Empty;
				if (nOffset > 0 && posCheckNoFormerReplacement >= 0)
				{
					stPossibleFormerReplacement = stBlock.Substring(posCheckNoFormerReplacement, _stReplaceWith.Length);
				}

				// This guard applies only when the replacement is longer than the search term,
				// which is the case where repeated replacing could match its own output.
				if (!string.IsNullOrEmpty(stPossibleFormerReplacement) && stPossibleFormerReplacement.Equals(_stReplaceWith) &&
					_stReplaceWith.Length > _stFindWhat.Length)
				{
					return false;
				}

				if (_bMatchWholeWord)
				{
					// The block's edges count as delimiters.
					char nBefore = nOffset > 0 ? stBlock[nOffset - 1] : ' ';
					char nAfter = (nOffset + _stFindWhat.Length <= stBlock.Length - 1) ? stBlock[nOffset + _stFindWhat.Length] : ' ';
					if (!IsWordDelimiter(nBefore) || !IsWordDelimiter(nAfter))
					{
						if (_bSearchUp)
						{
							nOffset = nOffset - 1;
						}
						else
						{
							nOffset = nOffset + 1;
						}

						// Moves one character and searches again, without adding a stack frame
						// per hit that is not a whole word.
						goto searchAgain;
					}
				}
				return true;
			}
			return false;
		}



		/// <summary>
		/// check, whether the given string character belongs to a specific set of search delimiters.
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		private bool IsWordDelimiter( char c )
		{
			// Underscore counts as part of a word, as it does in identifiers.
			return !Char.IsLetterOrDigit( c ) && c != '_';
		}
	}
}
