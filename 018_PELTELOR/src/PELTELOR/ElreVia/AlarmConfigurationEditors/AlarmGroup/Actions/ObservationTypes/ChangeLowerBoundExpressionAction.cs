using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.ObservationTypes
{
	#region Class ChangeLowerBoundExpressionAction definition

	/// <summary>
	/// This is a change for a LowerBound of an area observation type.
	/// </summary>
	internal sealed class ChangeLowerBoundExpressionAction : AbstractExpressionAction
	{
		/// <summary>
		/// Factory-method for creating a new instance of this type.
		/// </summary>
		/// <param name="areaObservation">The model</param>
		/// <param name="node">The node of the alarm</param>
		/// <param name="stExpression">The new value</param>
		/// <param name="alarmGroupObjectModel">The containing model</param>
		/// <param name="alarmGroupObjectEditorModelListener">The listener for the presentation layer (has to be notified).</param>
		/// <returns>The created action or <code>null</code> if the new expression is the same as the current value.</returns> 
		internal static IUndoableAction CreateAction(IAreaObservation areaObservation, AlarmTreeTableNode node, string stExpression, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
		{
			IUndoableAction retVal = null;

			if (areaObservation != null)
			{
				string stOldExpression = areaObservation.LowerBound;
				// A null new expression throws here; the check is ordinal and case sensitive.
				if (!stExpression.Equals(stOldExpression))
				{   // only return a changed-action if the value has changed
                    IAlarmGroupObject alarmGroupObject = alarmGroupObjectModel.AlarmGroupObjectToModify;
                    // No modifiable group object: the view is reset to the old lower bound and no
                    // undo step is made.
                    if (alarmGroupObject == null)
                    {
                        alarmGroupObjectEditorModelListener.LowerBoundExpressionChanged(areaObservation.Type, stOldExpression);
                    }
                    else
                    {
                        retVal = new ChangeLowerBoundExpressionAction(node, stExpression, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                    }
				}
			}

			// Null when there is no area observation, no change, or nothing can be modified.
			return retVal;
		}

		/// <summary>
		/// Use the factory-method for creating new instances of this type.
		/// </summary>
		/// <param name="node">The node of the alarm</param>
		/// <param name="value">The new value</param>
		/// <param name="alarmGroupObjectModel">The model</param>
		/// <param name="alarmGroupObjectEditorModelListener">The listener for the presentation layer (has to be notified).</param>
		private ChangeLowerBoundExpressionAction(AlarmTreeTableNode node, object value, 
			IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) : base(node, value, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
			// Other types keep position zero, so the table position is worked out from the alarm
			// and column.
			switch (_observationType)
			{
				case ObservationType.OnAreaEnter:
					EditorPosition = EditorPosition.ONAREAENTER_LOWERBOUND;	// EDITOR_POSITION
					break;
				case ObservationType.OnAreaLeave:
					EditorPosition = EditorPosition.ONAREALEAVE_LOWERBOUND;	// EDITOR_POSITION
					break;
			}
		}

		#region IUndoableAction - Members

		public override String Description
		{
			get
			{
				return string.Format(Strings.ChangeLowerBoundExpression_Description, _stOldExpression, _stNewExpression);
			}
		}

		#endregion

		protected override bool DetermineOldAndNewValue(IObservationType observationType, Object value)
		{
			bool retVal = false;

			// Non-string values become null and make the method return false.
			_stNewExpression = value as string;
			IAreaObservation areaObservation = observationType as IAreaObservation;
			// False when the observation is not an area; the old bound then stays unset.
			if (value != null && areaObservation != null)
			{	// only change if the model supports a area observation
				retVal = true;
				_stOldExpression = areaObservation.LowerBound;
			}

			return retVal;
		}

		/// <summary>
		/// Assumes the alarm still holds an area observation.
		/// </summary>
		protected override void SetValue(IAlarm alarm, Object value)
		{
			((IAreaObservation) alarm.ObservationType).LowerBound = (string) value;
		}

		protected override void NotifyPresentationLayer(IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener, Object value)
		{
			alarmGroupObjectEditorModelListener.LowerBoundExpressionChanged(_observationType, (string) value);
		}
	}

	#endregion
}
