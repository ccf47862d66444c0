/*
 * Callbacks that let a task group controller set the model, enable positions, select nodes and
 * focus cells.
 */
using PELTELOR.ElreVia.TaskConfigEditor.Common;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups
{
	internal interface ITaskGroupModelListener
	{
		void SetTableModel( TaskGroupModel tableModel );
		void SetEnabled( EEditorPosition eEditorPosition, bool bEnable );
		void SelectNode( TaskGroupNode taskGroupNode );
		void FocusCell( int iRow, int iCol );
	}
}
