using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.ObservationTypes
{
	#region Class ChangeLowerBoundComparisonAction definition

	/// <summary>
	/// This is a change for a lower bound comparison operator of an area observation type.
	/// </summary>
	internal sealed class ChangeLowerBoundComparisonAction : AbstractComparisonAction
	{
		/// <summary>
		/// Factory-method for creating a new instance of this type.
		/// </summary>
		/// <param name="areaObservation">The model</param>
		/// <param name="node">The node of the alarm</param>
		/// <param name="operatorAdapter">The adapter for the new comparison operator</param>
		/// <param name="alarmGroupObjectModel">The containing model</param>
		/// <param name="alarmGroupObjectEditorModelListener">The listener for the presentation layer (has to be notified).</param>
		/// <returns>The created action or <code>null</code> if the new expression is the same as the current value.</returns> 
		internal static IUndoableAction CreateAction(IAreaObservation areaObservation, AlarmTreeTableNode node, OperatorAdapter operatorAdapter, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
		{
			IUndoableAction retVal = null;

			if (areaObservation != null)
			{
				Operator currentOperator = areaObservation.ComparisonLowerBound;
				// Compares operators by value; an equal operator produces no action and no
				// listener call.
				if (operatorAdapter.Operator != currentOperator)
				{	// only return a changed-action if the value has changed
                    IAlarmGroupObject alarmGroupObject = alarmGroupObjectModel.AlarmGroupObjectToModify;
                    // No modifiable group object: the current lower operator goes back to the view
                    // and no undo step is built.
                    if (alarmGroupObject == null)
                    {
                        alarmGroupObjectEditorModelListener.LowerBoundOperatorChanged(areaObservation.Type, OperatorAdapter.CreateInstance(currentOperator));
                    }
                    else
                    {
                        retVal = new ChangeLowerBoundComparisonAction(node, operatorAdapter, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                    }
				}
			}

			// Null means nothing to undo.
			return retVal;
		}

		/// <summary>
		/// Use the factory-method for creating new instances of this type.
		/// </summary>
		/// <param name="node">The node of the alarm</param>
		/// <param name="value">The new value</param>
		/// <param name="alarmGroupObjectModel">The model</param>
		/// <param name="alarmGroupObjectEditorModelListener">The listener for the presentation layer (has to be notified).</param>
		private ChangeLowerBoundComparisonAction(AlarmTreeTableNode node, object value, 
			IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) : base(node, value, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
			// Other types keep position zero and fall back to the worked-out table position.
			switch (_observationType)
			{
				case ObservationType.OnAreaEnter:
					EditorPosition = EditorPosition.ONAREAENTER_COMPARISON2LOWERBOUND;	// EDITOR_POSITION
					break;
				case ObservationType.OnAreaLeave:
					EditorPosition = EditorPosition.ONAREALEAVE_COMPARISON2LOWERBOUND;	// EDITOR_POSITION
					break;
			}
		}

		#region IUndoableAction - Members

		public override String Description
		{
			get
			{
				return string.Format(Strings.ChangeLowerBoundComparison_Description, _oldOperator, _newOperator);
			}
		}

		#endregion

		protected override bool DetermineOldAndNewValue(IObservationType observationType, Object value)
		{
			bool retVal = false;

			// A non-adapter value becomes null, and the method then returns false.
			_newOperator = value as OperatorAdapter;
			IAreaObservation areaObservation = observationType as IAreaObservation;

			// Only area observations have a lower bound operator; otherwise false is returned.
			if (value != null && areaObservation != null)
			{	// only change if the model supports a area observation
				retVal = true;
				_oldOperator = OperatorAdapter.CreateInstance(areaObservation.ComparisonLowerBound);
			}

			return retVal;
		}

		/// <summary>
		/// The casts throw if the observation is no longer an area or the value is no adapter.
		/// </summary>
		protected override void SetValue(IAlarm alarm, Object value)
		{
			((IAreaObservation) alarm.ObservationType).ComparisonLowerBound = ((OperatorAdapter)value).Operator;
		}

		protected override void NotifyPresentationLayer(IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener, Object value)
		{
			alarmGroupObjectEditorModelListener.LowerBoundOperatorChanged(_observationType, (OperatorAdapter)value);
		}
	}

	#endregion
}
