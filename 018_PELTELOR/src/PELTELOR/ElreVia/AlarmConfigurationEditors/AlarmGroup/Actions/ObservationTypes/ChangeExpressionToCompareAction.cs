using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.ObservationTypes
{
	#region Class ChangeExpressionToCompareAction definition

	/// <summary>
	/// This is a change for an ExpressionToCompare of a single comparison observation type.
	/// </summary>
	internal sealed class ChangeExpressionToCompareAction : AbstractExpressionAction
	{
		/// <summary>
		/// Factory-method for creating a new instance of this type.
		/// </summary>
		/// <param name="singleComparisonObservation">The model</param>
		/// <param name="node">The node of the alarm</param>
		/// <param name="stExpression">The new value</param>
		/// <param name="alarmGroupObjectModel">The containing model</param>
		/// <param name="alarmGroupObjectEditorModelListener">The listener for the presentation layer (has to be notified).</param>
		/// <returns>The created action or <code>null</code> if the new expression is the same as the current value.</returns> 
		internal static IUndoableAction CreateAction(ISingleComparisonObservation singleComparisonObservation, AlarmTreeTableNode node, string stExpression, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
		{
			IUndoableAction retVal = null;

			if (singleComparisonObservation != null)
			{
				string stOldExpression = singleComparisonObservation.ExpressionToCompare;
				// The old expression may be null, but the new one must not be, since Equals is
				// called on it; the comparison is ordinal and case sensitive, so changing only the
				// letter case still counts as a change.
				if (!stExpression.Equals(stOldExpression))
				{   // only return a changed-action if the value has changed
                    IAlarmGroupObject alarmGroupObject = alarmGroupObjectModel.AlarmGroupObjectToModify;
                    // With no modifiable group object the view gets the old expression back, which
                    // reverts the cell instead of recording an undo step.
                    if (alarmGroupObject == null)
                    {
                        alarmGroupObjectEditorModelListener.CompareExpressionChanged(singleComparisonObservation.Type, stOldExpression);
                    }
                    else
                    {
                        retVal = new ChangeExpressionToCompareAction(node, stExpression, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                    }
				}
			}

			// Null when there is no observation, the text is unchanged, or the group object cannot
			// be modified.
			return retVal;
		}

		/// <summary>
		/// Use the factory-method for creating new instances of this type.
		/// </summary>
		/// <param name="node">The node of the alarm</param>
		/// <param name="value">The new value</param>
		/// <param name="alarmGroupObjectModel">The model</param>
		/// <param name="alarmGroupObjectEditorModelListener">The listener for the presentation layer (has to be notified).</param>
		private ChangeExpressionToCompareAction(AlarmTreeTableNode node, object value, 
			IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) : base(node, value, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
            // Only the true and edge types get a fixed position; any other type keeps zero, so the
            // base property works out a table position instead.
            switch (_observationType)
            {
                case ObservationType.OnTrue:
                    EditorPosition = EditorPosition.ONTRUE_EXPR2COMPARE;	// EDITOR_POSITION
					break;
                case ObservationType.OnFallingEdge:
                    EditorPosition = EditorPosition.ONFALLINGEDGE_EXPR2COMPARE;	// EDITOR_POSITION
					break;
                case ObservationType.OnRisingEdge:
                    EditorPosition = EditorPosition.ONRISINGEDGE_EXPR2COMPARE;	// EDITOR_POSITION
					break;
            }
		}

		#region IUndoableAction - Members

		public override String Description
		{
			get
			{
				return string.Format(Strings.ChangeCompareExpression_Description, _stOldExpression, _stNewExpression);
			}
		}

		#endregion

		protected override bool DetermineOldAndNewValue(IObservationType observationType, Object value)
		{
			bool retVal = false;

			// The cast to string yields null for any non-string value, and then the null check
			// below returns false.
			_stNewExpression = value as string;
			ISingleComparisonObservation singleComparisonObservation = observationType as ISingleComparisonObservation;
			// False means the observation has no expression to compare, and the old expression
			// then stays unset.
			if (value != null && singleComparisonObservation != null)
			{	// only change if the model supports a single comparison observation
				retVal = true;
				_stOldExpression = singleComparisonObservation.ExpressionToCompare;
			}

			return retVal;
		}

		/// <summary>
		/// The casts assume the observation type has not changed since the action was built.
		/// </summary>
		protected override void SetValue(IAlarm alarm, Object value)
		{
			((ISingleComparisonObservation) alarm.ObservationType).ExpressionToCompare = (string) value;
		}

		protected override void NotifyPresentationLayer(IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener, Object value)
		{
			alarmGroupObjectEditorModelListener.CompareExpressionChanged(_observationType, (string) value);
		}
	}

	#endregion
}
