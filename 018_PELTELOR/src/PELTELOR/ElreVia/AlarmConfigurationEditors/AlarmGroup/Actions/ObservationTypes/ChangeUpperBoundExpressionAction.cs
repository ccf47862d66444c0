using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.ObservationTypes
{
	#region Class ChangeUpperBoundExpressionAction definition

	/// <summary>
	/// This is a change for an UpperBound of an area observation type.
	/// </summary>
	internal sealed class ChangeUpperBoundExpressionAction : AbstractExpressionAction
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
				string stOldExpression = areaObservation.UpperBound;
				// Throws on a null new expression; the comparison is ordinal and case sensitive.
				if (!stExpression.Equals(stOldExpression))
				{   // only return a changed-action if the value has changed
                    IAlarmGroupObject alarmGroupObject = alarmGroupObjectModel.AlarmGroupObjectToModify;
                    // No modifiable group object: the old upper bound goes back to the view and no
                    // undo step is built.
                    if (alarmGroupObject == null)
                    {
                        alarmGroupObjectEditorModelListener.UpperBoundExpressionChanged(areaObservation.Type, stOldExpression);
                    }
                    else
                    {
                        retVal = new ChangeUpperBoundExpressionAction(node, stExpression, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                    }
				}
			}

			// Null when nothing changed or nothing can be modified.
			return retVal;
		}

		/// <summary>
		/// Use the factory-method for creating new instances of this type.
		/// </summary>
		/// <param name="node">The node of the alarm</param>
		/// <param name="value">The new value</param>
		/// <param name="alarmGroupObjectModel">The model</param>
		/// <param name="alarmGroupObjectEditorModelListener">The listener for the presentation layer (has to be notified).</param>
		private ChangeUpperBoundExpressionAction(AlarmTreeTableNode node, object value, 
			IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) : base(node, value, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
			// Other types keep position zero and fall back to the worked-out table position.
			switch (_observationType)
			{
				case ObservationType.OnAreaEnter:
					EditorPosition = EditorPosition.ONAREAENTER_UPPERBOUND;	// EDITOR_POSITION
					break;
				case ObservationType.OnAreaLeave:
					EditorPosition = EditorPosition.ONAREALEAVE_UPPERBOUND;	// EDITOR_POSITION
					break;
			}
		}

		#region IUndoableAction - Members

		public override String Description
		{
			get
			{
				return string.Format(Strings.ChangeUpperBoundExpression_Description, _stOldExpression, _stNewExpression);
			}
		}

		#endregion

		/// <summary>
		/// False when the observation is not an area; the old upper bound then stays unset.
		/// </summary>
		protected override bool DetermineOldAndNewValue(IObservationType observationType, Object value)
		{
			bool retVal = false;

			_stNewExpression = value as string;
			IAreaObservation areaObservation = observationType as IAreaObservation;
			if (value != null && areaObservation != null)
			{	// only change if the model supports a area observation
				retVal = true;
				_stOldExpression = areaObservation.UpperBound;
			}

			return retVal;
		}

		protected override void SetValue(IAlarm alarm, Object value)
		{
			((IAreaObservation) alarm.ObservationType).UpperBound = (string) value;
		}

		protected override void NotifyPresentationLayer(IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener, Object value)
		{
			alarmGroupObjectEditorModelListener.UpperBoundExpressionChanged(_observationType, (string) value);
		}
	}

	#endregion
}
