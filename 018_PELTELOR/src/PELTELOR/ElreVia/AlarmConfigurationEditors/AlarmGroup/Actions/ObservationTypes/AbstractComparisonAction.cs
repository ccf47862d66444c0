using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.ObservationTypes
{
	#region Class AbstractComparisonAction definition

	/// <summary>
	/// This is an abstract class for all (observation type) actions which have a comparison value.
	/// </summary>
	internal abstract class AbstractComparisonAction : AbstractObservationTypeAction
	{
		#region members
		/// <summary>
		/// The old (model) comparison operator.
		/// </summary>
		protected OperatorAdapter _oldOperator;
		/// <summary>
		/// The new (model) comparison operator.
		/// </summary>
		protected OperatorAdapter _newOperator;
		#endregion

		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="node">The node of the alarm</param>
		/// <param name="value">The new value</param>
		/// <param name="alarmGroupObjectModel">The model</param>
		/// <param name="alarmGroupObjectEditorModelListener">The listener for the presentation layer (has to be notified).</param>
		protected AbstractComparisonAction(AlarmTreeTableNode node, object value, 
			IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) : base(node, value, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
		}
		
		#region AbstractObservationTypeAction - Members

		/// <summary>
		/// Undo and redo hand this adapter to SetValue, so it must wrap a real operator.
		/// </summary>
		protected override object OldValue
		{
			get
			{
				return _oldOperator;
			}
		}

		/// <summary>
		/// The value given to the constructor, as an OperatorAdapter.
		/// </summary>
		protected override object NewValue
		{
			get 
			{ 
				return _newOperator; 
			}
		}

		#endregion
	}

	#endregion
}
