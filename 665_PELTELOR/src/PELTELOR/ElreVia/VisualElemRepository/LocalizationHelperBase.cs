/*
 * Shared base for localization helpers. It splits a combined "list.id" text id and resolves a text
 * list from the protected _textLists collection, either by list name or by taking the first list
 * that contains the text id.
 */
using System;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	public abstract class LocalizationHelperBase
	{
		/// <summary>
		/// Empty segments are dropped, so "A..B" gives list A and id B, and ".B" gives only id B
		/// with a null list. Three or more parts, or none at all, return false.
		/// </summary>
		protected bool SplitTextListId(string combinedTextId, out string stTextList, out string stTextId)
		{
			System.Diagnostics.Debug.Assert(combinedTextId != null);

			stTextList = stTextId = null;
			string[] textListParts = combinedTextId.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

			if (textListParts.Length == 1)
			{
				stTextId = textListParts[0];
				return true;
			}
			else if (textListParts.Length == 2)
			{
				stTextList = textListParts[0];
				stTextId = textListParts[1];
				return true;
			}

			return false;
		}
	}

	public abstract class PersistantTextListObjectsBasedLocalizationHelper : LocalizationHelperBase
	{
		#region members
		protected PersistantTextListObjects _textLists;
		#endregion members

		protected PersistantTextListObject GetTextList(string stTextListId, string stTextId)
		{
			if (_textLists == null)
				return null;

			// A null list name means the id named no list, so every list is searched for the text
			// id.
			if (stTextListId == null)
				return FindFirstTextListWithText(stTextId);

			PersistantTextListObject ptlo;
			_textLists.TryGetValue(stTextListId, out ptlo);
			return ptlo;
		}

		private PersistantTextListObject FindFirstTextListWithText(string stTextId)
		{
			System.Diagnostics.Debug.Assert(_textLists != null, "_textLists != null");

			foreach (PersistantTextListObject ptlo in this._textLists.AllTextLists)
			{
				PersistantTextListEntry ptle;
				if (ptlo.TryGetValue(stTextId, out ptle))
					return ptlo;
			}
			return null;
		}
	}
}
