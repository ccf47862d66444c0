using System;
using System.Collections;

namespace PELTELOR.ElreVia.TextList
{
	public static class TextListMergeHelper
	{
		/// <summary>
		/// Merge the source text list into the target text list.
		/// </summary>
		/// <param name="targetTextList">Text list to change.</param>
		/// <param name="sourceTextList">Text list to merge from.</param>
		public static void MergeTextLists(GlobalTextListObject targetTextList, GlobalTextListObject sourceTextList)
		{
			// Languages are added first, so every incoming row finds all its languages in the
			// target.
			AddMissingLanguages(targetTextList, sourceTextList);

			for (int iRow = 0; iRow < sourceTextList.Count; iRow++)
			{
				int index;
				ITextListRow row = sourceTextList.GetTextListRowAt(iRow);
				// Matches by default text; an existing target row is removed and replaced by the
				// incoming row, which keeps the target id.
				if (targetTextList.ContainsText(row.Default, 1, out index))
				{
					// When an entry with the same default text is availabe in both text lists, the Id of the
					// row from the target text list takes precedence over the Id of the row from the incomming
					// text list. This is important to preserve existing references in the object.
					row.ID = targetTextList.GetTextListRowAt(index).ID;
					targetTextList.RemoveRow(index);
				}
				else
					row.ID = targetTextList.GetUniqueIDString();

				FitRowToTargetTextList(row, sourceTextList.Languages, targetTextList.Languages);
				// Replaced rows move to the end of the list rather than keeping their old
				// position.
				targetTextList.AddRow(row);
			}
		}

		/// <summary>
		/// Add the missing languages from <paramref name="source"/> to <paramref name="target"/>
		/// </summary>
		/// <param name="target">Target object to change.</param>
		/// <param name="source">Source object to copy from.</param>
		private static void AddMissingLanguages(GlobalTextListObject target, GlobalTextListObject source)
		{
			foreach (object language in source.Languages)
			{
				if (!(target.Languages.Contains(language)))
					target.AddLanguage(language.ToString());
			}
		}

		/// <summary>
		/// Create a row that fits into the target text list. Languages that do not exist in the merge target, are
		/// simple removed. Missing languages are inserted with an empty string.
		/// </summary>
		/// <param name="row">Row to convert.</param>
		/// <param name="rowLanguages">Language ids availabe in <paramref name="row"/>.</param>
		/// <param name="targetLanguages">Language ids availabe in the merge target.</param>
		private static void FitRowToTargetTextList(ITextListRow row, ArrayList rowLanguages, ArrayList targetLanguages)
		{
			ArrayList texts = new ArrayList(targetLanguages.Count);
			foreach (object targetLanguage in targetLanguages)
			{
				// Texts are reordered to the target language order, e.g. source [de, en] into
				// target [en, de, fr] gives [en text, de text, ""].
				int index = rowLanguages.IndexOf(targetLanguage);
				if (index >= 0)
					texts.Add(row.LanguageTexts[index]);
				else
					texts.Add(string.Empty);
			}
			row.LanguageTexts = texts;
		}
	}
}
