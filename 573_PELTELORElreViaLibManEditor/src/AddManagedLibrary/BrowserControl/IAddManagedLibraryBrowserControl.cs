/*
 * Delegates let the host filter libraries and blacklist display names. The interface gives the
 * browser control setup, a selection readout and cancel.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
	public delegate bool FilterCallback(PELTELOR.ElreVia.LibManObject.IManagedLibrary library);
	public delegate bool BlacklistCallback(string stDisplayName);

	internal interface IAddManagedLibraryBrowserControl
	{
		void Initialize(FilterCallback filterCallback, BlacklistCallback blacklistCallback);
		bool GetSelection(out IEnumerable<SelectionInfo> result);
		void Cancel();
	}
}
