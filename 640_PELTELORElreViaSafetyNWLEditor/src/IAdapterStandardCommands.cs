/*
 * Declares a single check that decides from the current selection whether paste is allowed.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	public interface IAdapterStandardCommands {
		Boolean CanPaste(NWLCurrentSelection curSel);
	}
}
