/*
 * Receives model notifications to enable the view, track focus moving between controls and tree
 * tables, and set a text selection.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
	/// <summary>
	/// Listener for events from <see cref="AlarmObjectEditorModel"/>.
	/// </summary>
	interface IAlarmObjectEditorModelListener
	{
		void SetEnabled(bool bEnabled);
		void FocusLost(Control control, AbstractTreeTableModel treeTableModel);
		/// <summary>
		/// Also carries the caret position where the focus landed.
		/// </summary>
		void FocusGot(Control control, AbstractTreeTableModel treeTableModel, int iCaretPosition);
        void SetSelection(long nPosition, int nLength);
	}
}
