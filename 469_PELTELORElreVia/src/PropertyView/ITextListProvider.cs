using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Interface to implement in plug-in objects that provide textlists
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface ITextListProvider
	{
		/// <summary>
		/// Gets all text lists that satisfy a specific criteria from the object arrangement
		/// </summary>
		/// <param name="iProjectHandle">project handle</param>
		/// <param name="gdApp">application GUID</param>
		/// <returns>all relevant texlist MetaObjectStubs</returns>
		IMetaObjectStub[] GetAllTextLists(int iProjectHandle, Guid gdApp);

		/// <summary>
		/// Determines if a passed text list is relevant to be considered a valid text list
		/// </summary>
		/// <param name="mos">MetaObjectStub of the textlist</param>
		/// <returns>true, if the text list is relevant</returns>
		bool IsRelevantTextList(IMetaObjectStub mos);

		/// <summary>
		/// Returns all relevant and dynamic text lists, even if not stored in the object arrangement
		/// </summary>
		/// <returns>all relevant dynamic text lists</returns>
		ArrayList GetDynamicTextsLists();

	}
}
