using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.ObservationTypes
{
	#region Class ChangeSingleComparisonAction definition

	/// <summary>
	/// This is a change for a comparison operator of a single comparison observation type.
	/// </summary>
	internal sealed class ChangeSingleComparisonAction : AbstractComparisonAction
	{
		/// <summary>
		/// Factory-method for creating a new instance of this type.
		/// </summary>
		/// <param name="singleComparisonObservation">The model</param>
		/// <param name="node">The node of the alarm</param>
		/// <param name="operatorAdapter">The adapter for the new comparison operator</param>
		/// <param name="alarmGroupObjectModel">The containing model</param>
		/// <param name="alarmGroupObjectEditorModelListener">The listener for the presentation layer (has to be notified).</param>
		/// <returns>The created action or <code>null</code> if the new expression is the same as the current value.</returns> 
		internal static IUndoableAction CreateAction(ISingleComparisonObservation singleComparisonObservation, AlarmTreeTableNode node, OperatorAdapter operatorAdapter, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
		{
			IUndoableAction retVal = null;

			if (singleComparisonObservation != null)
			{
				Operator currentOperator = singleComparisonObservation.Comparison;
				// The check runs before any model access, so an unchanged operator produces
				// neither an action nor a listener call.
				if (operatorAdapter.Operator != currentOperator)
				{	// only return a changed-action if the value has changed

                    IAlarmGroupObject alarmGroupObject = alarmGroupObjectModel.AlarmGroupObjectToModify;
                    // Without a modifiable group object no undo step can be built, so the view is
                    // told the current operator again, which takes back the edit shown in the
                    // cell.
                    if (alarmGroupObject == null)
                    {
                        alarmGroupObjectEditorModelListener.CompareOperatorChanged(singleComparisonObservation.Type, OperatorAdapter.CreateInstance(currentOperator));
                    }
                    else
                    {
                        retVal = new ChangeSingleComparisonAction(node, operatorAdapter, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                    }
				}
			}

			// Null means nothing to record: no observation, an unchanged operator, or a group
			// object that cannot be modified.
			return retVal;
		}

		/// <summary>
		/// Use the factory-method for creating new instances of this type.
		/// </summary>
		/// <param name="node">The node of the alarm</param>
		/// <param name="value">The new value</param>
		/// <param name="alarmGroupObjectModel">The model</param>
		/// <param name="alarmGroupObjectEditorModelListener">The listener for the presentation layer (has to be notified).</param>
		private ChangeSingleComparisonAction(AlarmTreeTableNode node, object value, 
			IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) : base(node, value, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
			// Only the three edge and true observation types get a fixed position; any other type
			// keeps zero and the base property works the position out from the alarm and column.
			switch (_observationType)
			{
				case ObservationType.OnTrue:
                    EditorPosition = EditorPosition.ONTRUE_COMPARISON;	// EDITOR_POSITION
					break;
				case ObservationType.OnFallingEdge:
                    EditorPosition = EditorPosition.ONFALLINGEDGE_COMPARISON;	// EDITOR_POSITION
					break;
                case ObservationType.OnRisingEdge:
                    EditorPosition = EditorPosition.ONRISINGEDGE_COMPARISON;	// EDITOR_POSITION
					break;
			}
		}

		#region IUndoableAction - Members

		public override String Description
		{
			get
			{
				// Both operators are OperatorAdapter instances, so the description shows whatever
				// their string form gives.
				return string.Format(Strings.ChangeSingleComparison_Description, _oldOperator, _newOperator);
			}
		}

		#endregion

		protected override bool DetermineOldAndNewValue(IObservationType observationType, Object value)
		{
			bool retVal = false;

			// Set before the type check, so the new operator is kept even when false is returned.
			_newOperator = value as OperatorAdapter;
			ISingleComparisonObservation singleComparisonObservation = observationType as ISingleComparisonObservation;

			// False tells the base class that the observation has no single comparison, and the
			// old operator is then left unset.
			if (value != null && singleComparisonObservation != null)
			{	// only change if the model supports a single comparison observation
				retVal = true;
				// The old operator is wrapped in a new adapter so undo can hand it back in the
				// same form as a new value.
				_oldOperator = OperatorAdapter.CreateInstance(singleComparisonObservation.Comparison);
			}

			return retVal;
		}

		/// <summary>
		/// The casts assume the alarm still has a single comparison observation and the value is an
		/// OperatorAdapter; anything else throws.
		/// </summary>
		protected override void SetValue(IAlarm alarm, Object value)
		{
			((ISingleComparisonObservation) alarm.ObservationType).Comparison = ((OperatorAdapter)value).Operator;
		}

		protected override void NotifyPresentationLayer(IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener, Object value)
		{
			alarmGroupObjectEditorModelListener.CompareOperatorChanged(_observationType, (OperatorAdapter)value);
		}
	}

	#endregion
}
