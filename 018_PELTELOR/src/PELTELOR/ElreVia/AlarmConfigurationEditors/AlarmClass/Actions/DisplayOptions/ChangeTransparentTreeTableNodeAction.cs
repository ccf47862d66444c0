/*
 * Undoable toggle of a display-options node's transparent flag. The constructor records the stored
 * flag as the old value and, for a bool cell value only, records the new value. Undo and Redo pass
 * one of the two to SetTransparentFlag, which writes it to both the node's display options and the
 * options to store and then raises a change for the node.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.DisplayOptions
{
	/// <summary>
	/// Undoable Action to change the transparent flag.
	/// </summary>
	internal sealed class ChangeTransparentTreeTableNodeAction : AbstractDisplayOptionsTreeTableNodeAction, IUndoableAction
	{
		#region Instance fields

		private bool _bOldFlag;
		private bool _bNewFlag;

		#endregion

		#region Construction

		internal ChangeTransparentTreeTableNodeAction(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			: base(node, iRow, iCol, value, alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			_bOldFlag = DisplayOptionsToStore.Transparent;
			// Only a bool value enables undo and redo here; for any other value _bNewFlag keeps
			// its default of false.
			if (value is bool)
			{
				_bNewFlag = (bool)value;
				_bUndoRedoPossible = true;
			}
		}

		#endregion

		#region IUndoableAction Members

		public string Description
		{
			get
			{
				return string.Format(Strings.ChangeTransparentTreeTableNodeAction_Description, _bOldFlag, _bNewFlag);
			}
		}

		public object Undo()
		{
			return SetTransparentFlag(_bOldFlag);
		}

		public object Redo()
		{
			return SetTransparentFlag(_bNewFlag);
		}

		#endregion

		#region Private methods

		private EditorPosition SetTransparentFlag(bool bTransparent)
		{
			if (_bUndoRedoPossible)
			{
				IDisplayOptions displayOptions = DisplayOptionsInNode;
				IDisplayOptions displayOptionsPos = DisplayOptionsToStore;
				// Setting both objects keeps the displayed node and the stored options in
				// agreement.
				displayOptions.Transparent = bTransparent;
				displayOptionsPos.Transparent = bTransparent;
				_alarmClassObjectModel.DisplayOptionsTreeTableModel.RaiseChanged(_node);
			}
			return _editorPosition;
		}
		#endregion

	}
}
