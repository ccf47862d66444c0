/*
 * Base for actions on a row of the alarm notification tree table. It stores the node, row and
 * column, starts with undo/redo disabled, and computes the editor position for that cell once,
 * when the action is built.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable
{
	internal abstract class AbstractAlarmNotificationTreeTableNodeAction : AbstractAction
	{
		protected AlarmNotificationTreeTableNode _node;

		protected int _iRow;

		protected int _iCol;

		/// <summary>
		/// Derived constructors set this to true only once they have what they need; until then
		/// Undo and Redo do nothing but return the position.
		/// </summary>
		protected bool _bUndoRedoPossible;

		protected EditorPosition _editorPosition;

		protected AbstractAlarmNotificationTreeTableNodeAction(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			this._node = node;
			this._iRow = iRow;
			this._iCol = iCol;
			this._bUndoRedoPossible = false;
			// The column is narrowed to a byte, so values above 255 wrap.
			this._editorPosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AlarmNotificationTreeTable, iRow, (byte)iCol);
		}
	}
}
