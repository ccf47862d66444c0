/*
 * Undoable change of the expression observed by an alarm's observation type. CreateAction is the
 * only way to build one. It returns an action only when the expression actually changes and a
 * group is being edited, and returns null otherwise. The action maps the observation type to an
 * editor position and keeps the old and new expressions in inherited fields. Undo and Redo write
 * the expression through IExpressionObservation.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.ObservationTypes
{
    internal sealed class ChangeObservedExpressionAction : AbstractExpressionAction
    {
        /// <summary>
        /// stExpression must not be null, since Equals is called on it. Example: old "a &gt; 5" and
        /// new "a &gt; 6" with a group being edited gives an action; new "a &gt; 5" gives null.
        /// </summary>
        internal static IUndoableAction CreateAction(IExpressionObservation expressionObservation, AlarmTreeTableNode node, string stExpression, IAlarmGroupObjectModel alarmGroupObjectModel,
            IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            IUndoableAction action = null;
            if (null != expressionObservation)
            {
                string stOldExpression = expressionObservation.Expression;
                if (!stExpression.Equals(stOldExpression))
                {
                    IAlarmGroupObject alarmGroup = alarmGroupObjectModel.AlarmGroupObjectToModify;
                    // Without a group no action is made, and the listener receives the old
                    // expression again.
                    if (null == alarmGroup)
                    {
                        alarmGroupObjectEditorModelListener.ObservedExpressionChanged(expressionObservation.Type, stOldExpression);
                    }
                    else
                    {
                        action = new ChangeObservedExpressionAction(node, stExpression, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                    }
                }
            }
            return action;
        }

        private ChangeObservedExpressionAction(AlarmTreeTableNode node, object value, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(node, value, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
        {
            // _observationType has already been set by the base constructor here. Types not listed
            // leave EditorPosition as the base set it.
            switch (_observationType)
            {
                case ObservationType.Online:
                    EditorPosition = EditorPosition.Alarm_ObservationTypeOline;
                    break;
                case ObservationType.Never:
                    EditorPosition = EditorPosition.Alarm_ObservationTypeNever;
                    break;
                case ObservationType.RisingEdge:
                    EditorPosition = EditorPosition.Alarm_ObservationTypeRisingEdge;
                    break;
                case ObservationType.FallingEdge:
                    EditorPosition = EditorPosition.Alarm_ObservationTypeFallingEdge;
                    break;
                case ObservationType.Range:
                    EditorPosition = EditorPosition.Alarm_ObservationTypeRange;
                    break;
                case ObservationType.Delta:
                    EditorPosition = EditorPosition.Alarm_ObservationTypeDelta;
                    break;
            }
        }

        public override string Description
        {
            get
            {
                return string.Format(Strings.ChangeObservedExpression_Description, _stOldExpression, _stNewExpression);
            }
        }

        /// <summary>
        /// Called from the base constructor, before this class's constructor body runs.
        /// </summary>
        protected override bool DetermineOldAndNewValue(IObservationType observationType, object value)
        {
            var result = false;
            // The new expression is stored even when the method returns false.
            _stNewExpression = value as string;
            var expressionObservation = observationType as IExpressionObservation;
            
            // A change is possible only for a non-null value and an observation that implements
            // IExpressionObservation; only then is the old expression recorded.
            if (null != value && null != expressionObservation)
            {
                result = true;
                _stOldExpression = expressionObservation.Expression;
            }
            return result;
        }

        /// <summary>
        /// Both casts are direct, so the alarm's observation must be an IExpressionObservation and
        /// the value a string; otherwise an InvalidCastException is thrown.
        /// </summary>
        protected override void SetValue(IAlarm alarm, object value)
        {
            ((IExpressionObservation)alarm.ObservationType).Expression = (string)value;
        }

        protected override void NotifyPresentationLayer(IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener, object value)
        {
            // Passes the type captured at construction, not the alarm's current type.
            alarmGroupObjectEditorModelListener.ObservedExpressionChanged(_observationType, (string)value);
        }
    };
}
