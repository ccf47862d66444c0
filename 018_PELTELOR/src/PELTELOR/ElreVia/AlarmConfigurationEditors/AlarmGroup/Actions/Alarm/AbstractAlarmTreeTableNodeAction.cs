using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
	#region Class AbstractAlarmTreeTableNodeAction definition

	/// <summary>
	/// This is an abstract class for all (alarm tree table node) actions.
	/// </summary>
	internal abstract class AbstractAlarmTreeTableNodeAction : AbstractAction
	{
		#region members
		/// <summary>
		/// The node of the alarm.
		/// </summary>
		protected AlarmTreeTableNode _node;
		/// <summary>
		/// The index of the column where the change occurs.
		/// </summary>
		private int _iCol;
		/// <summary>
		/// Indication for the presentation layer if an undo or redo operation is possible for this action.
		/// </summary>
		protected bool _bUndoRedoPossible;
		/// <seealso cref="EditorPosition">The corresponding property</seealso> 
		private EditorPosition _editorPosition;
		#endregion

		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="node">The node of the alarm</param>
		/// <param name="iCol">The index of the column where the change occurs.</param>
		/// <param name="alarmGroupObjectModel">The model</param>
		/// <param name="alarmGroupObjectEditorModelListener">The listener for the presentation layer (has to be notified).</param>
		protected AbstractAlarmTreeTableNodeAction(AlarmTreeTableNode node, int iCol, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) : base(alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
			_node = node;
			_iCol = iCol;
			_bUndoRedoPossible = false;
			_editorPosition = 0;
		}

		/// <summary>
		/// Returns a new editor position or sets a hard coded value.
		/// </summary>
		protected EditorPosition EditorPosition
		{
			get
			{
				// Zero means no fixed position was set, so the position is worked out on every
				// read.
				if (_editorPosition != 0)
				{
					return _editorPosition;
				}

				int iIdentifier = 0;
				// With no alarm the identifier stays 0, so such nodes share one position per
				// column.
				if (_node.Alarm != null)
				{
					iIdentifier = _node.Alarm.ID.GetHashCode();
				}
				// The column is cast to a byte, which keeps only its low eight bits: column 260
				// becomes 4.
				return APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.TABLE, iIdentifier, (byte) _iCol); 
			}
			set
			{
				_editorPosition = value;
			}
		}
	}

	#endregion
}
