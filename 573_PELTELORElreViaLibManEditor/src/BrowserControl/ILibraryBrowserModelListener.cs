/*
 * Model-to-view callbacks that set visibility, grouping and expert mode. They also list companies
 * with an index to select, and show a table model. UpdateLibrarySelection runs an action with a
 * wait cursor unless told otherwise.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
	interface ILibraryBrowserModelListener
	{
		void SetVisible(EEditorPosition eEditorPosition, bool bVisible);
		void ShowGroupByCategory(bool bGroupByCategory);
		void ShowExpertMode(bool bExpertMode);
		void ShowCompanies(IEnumerable<string> companies, int iIndexToSelect);
		void ShowTableModel(LibraryBrowserModel model);
		void UpdateLibrarySelection(GenericLibrarySelectionModifyingAction action, bool bShowWaitCursor = true);
	}
}
