/*
 * Base class for the display-option color actions: the constructor turns the edited cell value
 * into the new color, and each subclass records the old color and writes one or the other back on
 * Undo and Redo. Only a System.Drawing.Color value sets _bUndoRedoPossible here; any other value
 * leaves the flag as the base class set it.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.DisplayOptions
{
	/// <summary>
	/// Abstract Undoable Action to change colors of an alarm display options.
	/// </summary>
	internal abstract class AbstractColorTreeTableNodeAction : AbstractDisplayOptionsTreeTableNodeAction
	{
		protected INullableColor _oldColor;
		protected INullableColor _newColor;
		#region Construction

		internal AbstractColorTreeTableNodeAction(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			: base(node, iRow, iCol, value, alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			if (value is System.Drawing.Color)
			{
				// An empty Color becomes a null new color instead of a nullable-color object that
				// holds an empty color.
				if (((System.Drawing.Color)value).IsEmpty)
					_newColor = null;
				else
				{
					_newColor = APEnvironment.CreateNullableColor();
					_newColor.Color = (System.Drawing.Color)value;
				}
				_bUndoRedoPossible = true;
			}
		}

		#endregion
	}
}
