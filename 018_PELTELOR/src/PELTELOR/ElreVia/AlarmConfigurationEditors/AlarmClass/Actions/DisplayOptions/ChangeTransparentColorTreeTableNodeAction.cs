/*
 * Undoable change of a display-options node's transparent color, built like the background color
 * action. The difference is that Undo and Redo share SetTransparentColor, passing either the old
 * color captured at construction or the new color derived from the cell value.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.DisplayOptions
{
	/// <summary>
	/// Undoable Action to change the transparent color.
	/// </summary>
	internal sealed class ChangeTransparentColorTreeTableNodeAction : AbstractColorTreeTableNodeAction, IUndoableAction
	{
		#region Construction

		internal ChangeTransparentColorTreeTableNodeAction(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			: base(node, iRow, iCol, value, alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			_oldColor = DisplayOptionsToStore.TransparentColor;
		}

		#endregion

		#region IUndoableAction Members

		public string Description
		{
			get
			{
				return string.Format(Strings.ChangeTransparentColorTreeTableNodeAction_Description, _oldColor, _newColor);
			}
		}

		public object Undo()
		{
			return SetTransparentColor(_oldColor);
		}

		public object Redo()
		{
			return SetTransparentColor(_newColor);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Writes the given color, which is null for an emptied color, to both the node's display
		/// options and the options to store, then refreshes the node. When undo and redo are not
		/// possible it changes nothing and only returns the editor position.
		/// </summary>
		private EditorPosition SetTransparentColor(INullableColor color)
		{
			if (_bUndoRedoPossible)
			{
				IDisplayOptions displayOptions = DisplayOptionsInNode;
				IDisplayOptions displayOptionsPos = DisplayOptionsToStore;
				displayOptions.TransparentColor = color;
				displayOptionsPos.TransparentColor = color;
				_alarmClassObjectModel.DisplayOptionsTreeTableModel.RaiseChanged(_node);
			}
			return _editorPosition;
		}
		#endregion
	}
}
