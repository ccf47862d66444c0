/*
 * Lets a model set part visibility and enablement, list placeholder names and show search text.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
	interface IAddLibraryWithoutPlaceholderModelListener
	{
		void SetVisible(EEditorPosition eEditorPosition, bool bVisible);
		void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
		void ShowPlaceholderNames(IEnumerable<string> placeholderNames);
		void ShowSearchText(string stSearchText);
	}
}
