using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.ObservationTypes
{
	#region Class ChangeHysteresisAction definition


	/// <summary>
	/// This is a change for a Hysteresis of a hysteresis supporting observation type.
	/// </summary>
	internal sealed class ChangeHysteresisAction : AbstractExpressionAction
	{
		/// <summary>
		/// Factory-method for creating a new instance of this type.
		/// </summary>
		/// <param name="hysteresisSupportingObservation">The model</param>
		/// <param name="node">The node of the alarm</param>
		/// <param name="stExpression">The new value</param>
		/// <param name="alarmGroupObjectModel">The containing model</param>
		/// <param name="alarmGroupObjectEditorModelListener">The listener for the presentation layer (has to be notified).</param>
		/// <returns>The created action or <code>null</code> if the new expression is the same as the current value.</returns> 
		internal static IUndoableAction CreateAction(IHysteresisSupportingObservation hysteresisSupportingObservation, AlarmTreeTableNode node, string stExpression, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
		{
			IUndoableAction retVal = null;

			if (hysteresisSupportingObservation != null)
			{
				string stOldExpression = hysteresisSupportingObservation.Hysteresis;
				// Equals on the new text throws if it is null; an old value of null counts as
				// different.
				if (!stExpression.Equals(stOldExpression))
				{   // only return a changed-action if the value has changed
                    IAlarmGroupObject alarmGroupObject = alarmGroupObjectModel.AlarmGroupObjectToModify;
                    // Without a modifiable group object the view is handed the old hysteresis,
                    // which undoes the displayed edit; no undo step is created.
                    if (alarmGroupObject == null)
                    {
                        alarmGroupObjectEditorModelListener.HysteresisExpressionChanged(hysteresisSupportingObservation.Type, stOldExpression);
                    }
                    else
                    {
                        retVal = new ChangeHysteresisAction(node, stExpression, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                    }
				}
			}

			// Null means there is nothing to undo.
			return retVal;
		}

		/// <summary>
		/// Use the factory-method for creating new instances of this type.
		/// </summary>
		/// <param name="node">The node of the alarm</param>
		/// <param name="value">The new value</param>
		/// <param name="alarmGroupObjectModel">The model</param>
		/// <param name="alarmGroupObjectEditorModelListener">The listener for the presentation layer (has to be notified).</param>
		private ChangeHysteresisAction(AlarmTreeTableNode node, object value, 
			IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) : base(node, value, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
			// Hysteresis exists for edge and area types only; on true and others keep position
			// zero, so the position is worked out from the alarm and column.
			switch (_observationType)
			{
				case ObservationType.OnRisingEdge:
					EditorPosition = EditorPosition.ONRISINGEDGE_HYSTERESIS;	// EDITOR_POSITION
					break;
				case ObservationType.OnFallingEdge:
					EditorPosition = EditorPosition.ONFALLINGEDGE_HYSTERESIS;	// EDITOR_POSITION
					break;
				case ObservationType.OnAreaEnter:
					EditorPosition = EditorPosition.ONAREAENTER_HYSTERESIS;	// EDITOR_POSITION
					break;
				case ObservationType.OnAreaLeave:
					EditorPosition = EditorPosition.ONAREALEAVE_HYSTERESIS;	// EDITOR_POSITION
					break;
			}
		}

		#region IUndoableAction - Members

		public override String Description
		{
			get
			{
				return string.Format(Strings.ChangeHysteresis_Description, _stOldExpression, _stNewExpression);
			}
		}

		#endregion

		protected override bool DetermineOldAndNewValue(IObservationType observationType, Object value)
		{
			bool retVal = false;

			// Stored before the check, so the new value is set even if false is returned.
			_stNewExpression = value as string;
			IHysteresisSupportingObservation hysteresisSupportingObservation = observationType as IHysteresisSupportingObservation;
			// Only observations that support hysteresis are changed; otherwise false is returned
			// and the old value stays null.
			if (value != null && hysteresisSupportingObservation != null)
			{	// only change if the model supports a hysteresis supporting observation
				retVal = true;
				_stOldExpression = hysteresisSupportingObservation.Hysteresis;
			}

			return retVal;
		}

		/// <summary>
		/// Throws if the alarm's observation type no longer supports hysteresis.
		/// </summary>
		protected override void SetValue(IAlarm alarm, Object value)
		{
			((IHysteresisSupportingObservation) alarm.ObservationType).Hysteresis = (string) value;
		}

		protected override void NotifyPresentationLayer(IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener, Object value)
		{
			alarmGroupObjectEditorModelListener.HysteresisExpressionChanged(_observationType, (string) value);
		}
	}

	#endregion
}
