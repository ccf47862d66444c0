/*
 * Resolves localized texts for visualization elements from a persisted text-list collection that
 * is chosen at initialization. One of the Initialize overloads must run first. It fills the
 * inherited _textLists by library id from the active profile's repository content, falling back to
 * the active extensions. For an HTML5 control context, it instead builds a new collection from the
 * control's own texts plus a merged element-properties list. GetLocalizedText then splits the
 * combined id, finds the list and the entry, and reports the step that failed through a
 * LocalizationResult.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	[TypeGuid("{F5389F6F-27D7-497b-94D3-811B8CE5DA53}")]
	public class ActiveProfileLocalizationHelper : PersistantTextListObjectsBasedLocalizationHelper, IVisualizationTextsLocalization, IVisualizationTextsLocalizationWithLocalizationContext
	{
		public void Initialize(string stLibraryId)
		{
			// Try to get textlists from RepositoryContent of fist visu repository
			if (!PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualProfileManager.Singleton._ActiveProfile.RepositoryProfileInternal._Content.
				PersistantTexts.TryGetValue(stLibraryId, out _textLists))
			{
				// No textlist found in first visu repository - try to get textlists from RepositoryContent of following visu repositories
				if (PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualProfileManager.Singleton.ActiveExtensions != null)
				{
					// Extensions are searched in enumeration order, and the first one whose
					// repository content holds the library id wins. Profiles that are not
					// IVisualizationExtension, or whose content is not a RepositoryContent, are
					// skipped.
					foreach (IVisualizationProfile profile in PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualProfileManager.Singleton.ActiveExtensions)
					{
						IVisualizationExtension visuEx = profile as IVisualizationExtension;
						if (visuEx != null)
						{
							var repositoryContent = visuEx.RepositoryProfile.Content as RepositoryContent;
							if (repositoryContent != null &&
								repositoryContent.PersistantTexts.TryGetValue(stLibraryId, out _textLists))
							{
								// Textlist found
								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// For example, "MyList.Hello" looks up entry "Hello" in list "MyList", while a bare
		/// "Hello" uses the first list that contains it. When the entry has no text for the
		/// language, DefaultText is returned with NoLanguageMatch, so a non-null string can come
		/// back with a non-Success result.
		/// </summary>
		public string GetLocalizedText(string combinedTextId, string stLanguageIdentifier, out LocalizationResult result)
		{
			// Set when neither Initialize overload has supplied a collection yet.
			if (_textLists == null)
			{
				result = LocalizationResult.NoLibraryConfigured;
				return null;
			}

			string stTextList;
			string stTextId;
			if (!this.SplitTextListId(combinedTextId, out stTextList, out stTextId))
			{
				result = LocalizationResult.InvalidInputString;
				return null;
			}
			PersistantTextListObject ptlo = this.GetTextList(stTextList, stTextId);
			if (ptlo == null)
			{
				result = LocalizationResult.TextListNotFound;
				return null;
			}

			PersistantTextListEntry entry;
			if (!ptlo.TryGetValue(stTextId, out entry))
			{
				result = LocalizationResult.TextIdNotFound;
				return null;
			}

			string localizedText = entry.GetLanguageText(stLanguageIdentifier);
			// An empty language text counts as missing, so the entry's default text is used
			// instead.
			if (String.IsNullOrEmpty(localizedText))
			{
				result = LocalizationResult.NoLanguageMatch;
				return entry.DefaultText;
			}

			result = LocalizationResult.Success;
			return localizedText;
		}

		/// <summary>
		/// Library contexts are checked first. A context of neither kind leaves _textLists
		/// unchanged.
		/// </summary>
		public void Initialize(ILocalizationContext localizationContext)
		{
			if (localizationContext is ILibraryLocalizationContext)
			{
				Initialize(((ILibraryLocalizationContext)localizationContext).LibraryId);
				return;
			}
			IHtml5ControlLocalizationContext html5ControlLocalizationContext = localizationContext as IHtml5ControlLocalizationContext;
			if (html5ControlLocalizationContext != null)
			{
				InitializeHtml5Control(html5ControlLocalizationContext);
			}
		}

		#region Private Methods
		private PersistantTextListObjects DetermineVisuElemsTextListObjects()
		{
			return DetermineTextListObjectsForLibraryName("visuelems");
		}

		private PersistantTextListObjects DetermineVisuElemBaseTextListObjects()
		{
			return DetermineTextListObjectsForLibraryName("visuelembase");
		}

		/// <summary>
		/// Returns the first library id, in GetLibraryIDs order, that contains stLibraryName
		/// case-insensitively as a substring. For example, an id containing "visuelembase" matches
		/// that name but not "visuelems". A non-string id ends the search with null instead of
		/// being skipped.
		/// </summary>
		private static PersistantTextListObjects DetermineTextListObjectsForLibraryName(string stLibraryName)
		{
			PersistantTextsTable textsTable = PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualProfileManager.Singleton._ActiveProfile.RepositoryProfileInternal._Content.PersistantTexts;
			System.Collections.ICollection libIds = textsTable.GetLibraryIDs();
			if (libIds == null)
			{
				return null;
			}
			foreach (object o in libIds)
			{
				string libId = o as string;
				if (libId == null)
				{
					return null;
				}
				if (libId.IndexOf(stLibraryName, StringComparison.OrdinalIgnoreCase) >= 0 &&
					textsTable.TryGetValue(libId, out PersistantTextListObjects res))
				{
					return res;
				}
			}
			return null;
		}

		/// <summary>
		/// Looks for the first element whose company, version and name all match the context
		/// case-insensitively. On a match, _textLists is replaced by a new collection holding
		/// "ControlTexts" and, when available, "TL_ElementProperties". With no match, _textLists is
		/// left as it was.
		/// </summary>
		private void InitializeHtml5Control(IHtml5ControlLocalizationContext html5ControlLocalizationContext)
		{
			if (VisualProfileManager.Singleton.AvailableHtml5Controls == null)
			{
				return;
			}
			foreach (IRepositoryContent2 rep in VisualProfileManager.Singleton.AvailableHtml5Controls)
			{
				foreach (IVisualElementIdentification id in ((RepositoryContent)rep).Elements)
				{
					Html5ControlVisualElementIdentification h5Id = id as Html5ControlVisualElementIdentification;
					if (h5Id != null &&
						h5Id.Company.Equals(html5ControlLocalizationContext.Company, StringComparison.OrdinalIgnoreCase) &&
						h5Id.Version.Equals(html5ControlLocalizationContext.Version, StringComparison.OrdinalIgnoreCase) &&
						h5Id.Name.Equals(html5ControlLocalizationContext.ElementName, StringComparison.OrdinalIgnoreCase))
					{
						PersistantTextListObjects textsAll = new PersistantTextListObjects();
						textsAll.AddTextList("ControlTexts", h5Id.PersistantTexts);
						PersistantTextListObject mergedVisuElemsVisuElemBase = GeneratePersistantTextListObjectFromVisuElemsVisuElemBase();
						if (mergedVisuElemsVisuElemBase != null)
						{
							textsAll.AddTextList("TL_ElementProperties", mergedVisuElemsVisuElemBase);
						}
						this._textLists = textsAll;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Combines the "TL_ElementProperties" lists of the visuelems library and then the
		/// visuelembase library into one list. It returns null when neither library provides that
		/// list, so the caller leaves the entry out.
		/// </summary>
		private PersistantTextListObject GeneratePersistantTextListObjectFromVisuElemsVisuElemBase()
		{
			bool bHasLists = false;
			PersistantTextListObjects ptloVisuElems = this.DetermineVisuElemsTextListObjects();
			PersistantTextListObjects ptloVisuElemBase = this.DetermineVisuElemBaseTextListObjects();
			PersistantTextListObject mergedList = new PersistantTextListObject("TL_ElementProperties");

			if (ptloVisuElems != null)
			{
				if (ptloVisuElems.TryGetValue("TL_ElementProperties", out PersistantTextListObject tlElemProperties))
				{
					mergedList.Combine(tlElemProperties);
					bHasLists = true;
				}
			}
			if (ptloVisuElemBase != null)
			{
				if (ptloVisuElemBase.TryGetValue("TL_ElementProperties", out PersistantTextListObject tlElemBaseProperties))
				{
					mergedList.Combine(tlElemBaseProperties);
					bHasLists = true;
				}
			}

			if (!bHasLists)
			{
				return null;
			}
			return mergedList;
		}
		#endregion Private Methods
	}
}
