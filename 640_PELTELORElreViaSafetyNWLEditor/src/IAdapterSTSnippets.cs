/*
 * Declares how ST snippets receive the online state and visibility, and how their current text
 * selection is read.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.OnlineUI;

	public interface IAdapterSTSnippets {
		void ApplyOnlineStateForSTSnippets(OnlineState onlineState, Boolean bVisible);

		/// <summary>
		/// Returns a Boolean and hands back the start as Int64 and the length as Int32.
		/// </summary>
		Boolean GetSelectionInSTSnippets(out Int64 nPosition, out Int32 nLength);
	}
}
