#region Using directives
using System;
using _3S.ElreVia.TextList;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Core.Components;
#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
#region Relevant Interface IVisualizationTextsLocalization
	/// <summary>
	/// Provides access to the localization functionality for a library
	/// </summary>
	[ReleasedInterface]
	public interface IVisualizationTextsLocalization
	{
		/// <summary>
		/// Initializes for a library and must be called first
		/// </summary>
		void Initialize(string stLibraryId);

		/// <summary>
		/// Provides a localized text from resource database file of a library using the library id. The library
		/// was specified with Initialize.
		/// </summary>
		string GetLocalizedText(string stDisplayTextId, string stLanguageIdentifier, out LocalizationResult result);
	}
	#endregion

#region Relevant Enum LocalizationResult
	/// <summary>
	/// Describes the result of a lookup of a text in a library. 
	/// </summary>
	public enum LocalizationResult 
	{
		/// Success.
		[ReleasedEnumMember] Success,
		/// The library does not exist in library manager.
		[ReleasedEnumMember] UnknownProject,
		/// There is something wrong with the ids, which contain displaytext id => textlistId@displaytextKey.
		[ReleasedEnumMember] InvalidTextIdFormat,
		/// Library found, but no resource database file exists containing a text list like found id textlistId.
		[ReleasedEnumMember] TextListNotFound,
		/// Text list found, but not a displayText like found id key.
		[ReleasedEnumMember] TextNotFound,
		/// Text found, but the wanted language for resource database file.
		[ReleasedEnumMember] LanguageTextNotFound,
		/// Text not found in the specific culture (e.g. "de-AT"): the caller may try the neutral one (e.g. "de"). The
		/// element model's localized properties (663) read it.
		[ReleasedEnumMember] FailedFallback,
		// The names 665's localization helpers use (aliases), and no text of the asked language.
		NoProject = UnknownProject,
		UnqualifiedTextListId = InvalidTextIdFormat,
		TextListTextNotFound = TextNotFound,
		TextListLanguageTextNotFound = LanguageTextNotFound,
		NoLanguageMatch = 10950,
		// The names 665's active profile localization helper uses: aliases, and no text library configured in the profile.
		TextIdNotFound = TextNotFound,
		InvalidInputString = InvalidTextIdFormat,
		NoLibraryConfigured = 10951,
	}
	#endregion

#region Relevant Interface IVisualizationTextsLocalization2
	/// <summary>
	/// Provides access to the localization functionality for a project
	/// </summary>
	[ReleasedInterface]
	public interface IVisualizationTextsLocalization2 : IVisualizationTextsLocalization
	{
		/// <summary>
		/// Initializes for a project and must be called first
		/// </summary>
		void Initialize(int iProjectHandle);
		
		/// <summary>
		/// Provides a localized text from a TextList which is contained in the given project. 
		/// </summary>
		string GetLocalizedText(string stDisplayTextId, string stLanguageIdentifier, ITextListObject textList, out LocalizationResult result);
	}
	#endregion

	#region Relevant Interface IVisualizationTextsLocalizationWithLocalizationContext
	/// <summary>
	/// Provides access to the localization functionality for a project
	/// </summary>
	[ReleasedInterface]
	public interface IVisualizationTextsLocalizationWithLocalizationContext
	{
		/// <summary>
		/// Initializes a Visualization TextList Localization service for a project by
		/// calling the Initialize method of the project's localization context
		/// Must be called after BeginAccess
		/// </summary>
		/// <param name="localizationContext"></param>
		void Initialize(ILocalizationContext localizationContext);
	}
	#endregion
}
