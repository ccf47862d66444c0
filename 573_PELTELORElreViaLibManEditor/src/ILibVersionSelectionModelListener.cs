using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal interface ILibVersionSelectionModelListener
	{
		/// <summary>
		/// The listener is handed a complete ITreeTableModel to display.
		/// </summary>
		void SetTableModel(ITreeTableModel tableModel);
		void ShowHint(string stHint);

		// NOTE: Only to ensure updating handles after added/removed nodes
		void FinalizeEditingAction();
	}
}
