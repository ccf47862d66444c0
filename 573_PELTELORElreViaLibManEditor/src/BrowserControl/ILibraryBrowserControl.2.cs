using PELTELOR.ElreVia.LibManObject;
using System;

namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
	internal interface ILibraryBrowserControl
	{
		/// <summary>
		/// Takes separate callbacks for filtering libraries and for blacklisting display names.
		/// </summary>
		void Initialize(bool bInsertMode, bool bEnableSimpleMode, Guid persistencyKey, LibraryBrowserFilterCallback filterCallback, LibraryBrowserBlacklistCallback blacklistCallback);
		string[] SelectedDisplayNames { get; }
		void GetDisplayedLibraries(out IManagedLibrary[] libraries, out IManagedLibraryRepository[] repositories);
		/// <summary>
		/// Sets the search text and the library filter in a single call.
		/// </summary>
		void SetFulltextSearchString(string findWhat, string[] libraryFilter);
		void Cancel();
	}
}
