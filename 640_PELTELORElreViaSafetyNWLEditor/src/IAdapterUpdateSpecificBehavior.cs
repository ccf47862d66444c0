/*
 * Declares the update steps that vary by editor kind: updating the control from new and old
 * network arrays with width, height and a mark-everything flag, creating one network cell, and
 * finding a cell by id.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Safety.NWLObject;

	public interface IAdapterUpdateSpecificBehavior {

		void SafetySpecificUpdate(GfxEdControl gfxEdControl, INetwork[] inwl, INetwork[] inwlOld, Int32 xNetworkWidth, Int32 iHeight, Boolean bMarkEverythingAsChanged);

		/// <summary>
		/// Receives the running y by ref, so a caller that lays out networks in a loop can carry
		/// the value from one call to the next.
		/// </summary>
		GfxCell CreateNetworkCell(GfxEdControl gfxEdControl, INetwork[] inwl, INetwork[] inwlOld, Int32 i, Int32 iNetwork, NetworkOperation nwop, Int32 iHeight, Int32 xNetworkWidth, ref Int32 y);

		/// <summary>
		/// The search starts from the cell passed in and looks for the given Int64 id.
		/// </summary>
		GfxCell FindCell(Int64 nIdToFind, GfxCell cell);

	}
}
