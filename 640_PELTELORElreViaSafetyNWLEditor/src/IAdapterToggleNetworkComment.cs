/*
 * Declares network comment toggling for a single network, given by index and network object, and
 * for a multiple selection.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety.NWLObject;

	public interface IAdapterToggleNetworkComment
	{
		void PerformToggleNetworkComment(NWLEditor editor, Int32 iIndexNW, INetwork curSelNetwork);

		/// <summary>
		/// Unlike the single-network call, this one returns a Boolean to the editor.
		/// </summary>
		Boolean PerformToggleNetworkCommentForMultiSelect(NWLEditor editor, INWLImplementationObject implObjDisplay, NWLCurrentSelection nwlcursel);
	}
}
