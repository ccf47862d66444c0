/*
 * View-to-model calls: initialize with the browser control, report selection changes, read the
 * selection infos, discard.
 */
using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl;
using System.Collections.Generic;
using System;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
	interface IAddManagedLibraryViewListener
	{
		void Initialize(int projectHandle, Guid objectGuid, IAddManagedLibraryBrowserControl libraryBrowser);
		void LibraryBrowserSelectionChanged();
		IReadOnlyList<LibrarySelectionInfo> GetSelectionInfo();
		void DiscardChanges();
	}
}
