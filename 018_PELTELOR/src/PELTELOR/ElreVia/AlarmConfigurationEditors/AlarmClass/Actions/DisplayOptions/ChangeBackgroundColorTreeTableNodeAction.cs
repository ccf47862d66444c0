/*
 * Undoable change of a display-options node's background color. The base constructor derives the
 * new color from the cell value, and this constructor captures the stored background color as the
 * old one. Undo and Redo write the old or the new color to both the node's display options and the
 * options to store. They then raise a change on the display options tree table so the node is
 * redrawn.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.DisplayOptions
{
	/// <summary>
	/// Undoable Action to change the background color.
	/// </summary>
	internal sealed class ChangeBackgroundColorTreeTableNodeAction : AbstractColorTreeTableNodeAction, IUndoableAction
	{
		#region Construction

		internal ChangeBackgroundColorTreeTableNodeAction(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			: base(node, iRow, iCol, value, alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			// This is captured at construction, before any Redo runs, so it holds the color this
			// action replaces.
			_oldColor = DisplayOptionsToStore.BackgroundColor;
		}
		#endregion

		#region IUndoableAction Members

		public string Description
		{
			get
			{
				return string.Format(Strings.ChangeBackgroundColorTreeTableNodeAction_Description, _oldColor, _newColor);
			}
		}

		public object Undo()
		{
			if (_bUndoRedoPossible)
			{
				IDisplayOptions displayOptions = DisplayOptionsInNode;
				IDisplayOptions displayOptionsPos = DisplayOptionsToStore;
				displayOptions.BackgroundColor = _oldColor;
				// Both objects are set so the node shown in the table and the options to be stored
				// stay in step.
				displayOptionsPos.BackgroundColor = _oldColor;
				_alarmClassObjectModel.DisplayOptionsTreeTableModel.RaiseChanged(_node);
			}
			return _editorPosition;
		}

		public object Redo()
		{
			if (_bUndoRedoPossible)
			{
				IDisplayOptions displayOptions = DisplayOptionsInNode;
				IDisplayOptions displayOptionsPos = DisplayOptionsToStore;
				displayOptions.BackgroundColor = _newColor;
				displayOptionsPos.BackgroundColor = _newColor;
				_alarmClassObjectModel.DisplayOptionsTreeTableModel.RaiseChanged(_node);
			}
			return _editorPosition;
		}
		#endregion
	}
}
