using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.ObservationTypes
{
	#region Class AbstractExpressionAction definition

	/// <summary>
	/// This is an abstract class for all (observation type) actions which have an Expression value (one IEC-Expression).
	/// </summary>
	internal abstract class AbstractExpressionAction : AbstractObservationTypeAction
	{
		#region members
		
		/// <summary>
		/// The old (model) expression.
		/// </summary>
		protected string _stOldExpression;
		/// <summary>
		/// The new (model) expression.
		/// </summary>
		protected string _stNewExpression;

		#endregion


		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="node">The node of the alarm</param>
		/// <param name="value">The new value</param>
		/// <param name="alarmGroupObjectModel">The model</param>
		/// <param name="alarmGroupObjectEditorModelListener">The listener for the presentation layer (has to be notified).</param>
		protected AbstractExpressionAction(AlarmTreeTableNode node, object value, 
			IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) : base(node, value, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
		}
		
		#region AbstractObservationTypeAction - Members

		/// <summary>
		/// Undo and redo swap between this and NewValue; both are plain strings and may be null
		/// when the value check failed.
		/// </summary>
		protected override object OldValue
		{
			get
			{
				return _stOldExpression;
			}
		}

		/// <summary>
		/// Holds the text given to the constructor, cast to string.
		/// </summary>
		protected override object NewValue
		{
			get 
			{ 
				return _stNewExpression; 
			}
		}

		#endregion
	}

	#endregion
}
