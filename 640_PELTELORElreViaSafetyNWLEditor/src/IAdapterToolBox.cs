/*
 * Declares how the toolbox gets its items for an editor and how a toolbox item may run a command
 * specific to the standard editor.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	using PELTELOR.ElreVia.ToolBox;

	public interface IAdapterToolBox {
		IToolBoxItem[] GetToolBoxItems(NWLEditor editor);
		/// <summary>
		/// The Boolean result reports to the caller whether the item was handled here.
		/// </summary>
		Boolean MaybeExecuteStandardSpecificCommand(NWLEditor editor, Object oToolboxItem, String stPos);
	}
}
