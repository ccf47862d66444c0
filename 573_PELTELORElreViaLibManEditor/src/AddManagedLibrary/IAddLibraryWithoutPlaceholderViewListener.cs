/*
 * View-to-model calls. Initialize passes the project handle, object GUID and two browser controls.
 * Later calls report placeholder, search text and selection changes, and open the repository
 * dialog or details. The flow ends with ApplyChanges, which returns the chosen libraries, or with
 * DiscardChanges.
 */
using System;
using PELTELOR.ElreVia.LibManEditor.BrowserControl;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
	interface IAddLibraryWithoutPlaceholderViewListener
	{
		void Initialize(int nProjectHandle, Guid objectGuid, ILibraryBrowserControl libraryBrowser, ILibraryBrowserControl defaultLibraryBrowser);
		void DeterminePlaceholders();
		void PlaceholderNameChanged(string stPlaceholderName);
		void SearchTextChanged(string stSearchText);
		void ActiveLibrarySelectionChanged(EEditorPosition eCurrActiveLibrarySelection);
		void LibraryBrowserSelectionChanged();
		void OpenLibraryRepositoryDialog();
		void ShowDetails();
		bool ApplyChanges(out string[] selectedLibraries);
		void DiscardChanges();
    }
}
