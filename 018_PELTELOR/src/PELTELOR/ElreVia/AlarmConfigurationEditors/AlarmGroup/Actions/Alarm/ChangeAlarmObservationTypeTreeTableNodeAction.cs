using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm {
    /// <summary>
    /// Action, which handles a changed alarm observation type.
    /// </summary>
    internal sealed class ChangeAlarmObservationTypeTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction {

        #region Instance Variables

        /// <summary>
        /// Maps an observation type to the detail view to show; Combi and Other map to the
        /// undefined view.
        /// </summary>
        private static Dictionary<ObservationType, SubObject> s_MapObservationTypeToSubObject;

        private IObservationType _newObservationType;
        private IObservationType _oldObservationType;

        #endregion // Instance Variables

        #region Constructor

        /// <summary>
        /// A static constructor.
        /// </summary>
        static ChangeAlarmObservationTypeTreeTableNodeAction() {
            // Filled once per process in the static constructor; Add throws on a repeated key, so
            // each type may appear only once.
            s_MapObservationTypeToSubObject = new Dictionary<ObservationType, SubObject>();
            s_MapObservationTypeToSubObject.Add(ObservationType.Digital, SubObject.ObservationTypeDigital);
            s_MapObservationTypeToSubObject.Add(ObservationType.UpperLimit, SubObject.ObservationTypeUpperLimit);
            s_MapObservationTypeToSubObject.Add(ObservationType.LowerLimit, SubObject.ObservationTypeLowerLimit);
            s_MapObservationTypeToSubObject.Add(ObservationType.OutOfArea, SubObject.ObservationTypeOutOfArea);
            s_MapObservationTypeToSubObject.Add(ObservationType.ForbiddenArea, SubObject.ObservationTypeForbiddenArea);
            s_MapObservationTypeToSubObject.Add(ObservationType.Change, SubObject.ObservationTypeChange);
            s_MapObservationTypeToSubObject.Add(ObservationType.Combi, SubObject.SubObjectUndefined);
            s_MapObservationTypeToSubObject.Add(ObservationType.Other, SubObject.SubObjectUndefined);
        }

        /// <summary>
        /// Creates an instance of <see cref="ChangeAlarmObservationTypeTreeTableNodeAction" />
        /// </summary>
        /// <param name="node">The node with the changed alarm observation type</param>
        /// <param name="iCol">The column index of the changed alarm observation type</param>
        /// <param name="oldObservationType">The old alarm observation type before the change</param>
        /// <param name="newObservationType">The new alarm observation type</param>        
        /// <param name="alarmGroupObjectModel">The model containing the alarm group</param>
        /// <param name="alarmGroupObjectEditorModelListener">An instance of <see cref="IAlarmGroupObjectEditorModelListener" /></param>
        private ChangeAlarmObservationTypeTreeTableNodeAction(AlarmTreeTableNode node, int iCol, IObservationType oldObservationType, IObservationType newObservationType, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener) {

            _newObservationType = newObservationType;
            _oldObservationType = oldObservationType;
        }

        #endregion // Constructor

        #region Methods

        /// <summary>
        /// Creates an instance of <see cref="ChangeAlarmObservationTypeTreeTableNodeAction" /> if the given <paramref name="value" /> is an instance of <see cref="IObservationType" />
        /// and the alarm group is modifyable (working copy). 
        /// </summary>
        /// <param name="node">The node with the changed alarm observation type</param>
        /// <param name="iCol">The column index of the changed alarm observation type</param>
        /// <param name="value">The new value, should be an instance of <see cref="IObservationType" /></param>
        /// <param name="alarmGroupObjectModel">The model containing the alarm group</param>
        /// <param name="alarmGroupObjectEditorModelListener">An instance of <see cref="IAlarmGroupObjectEditorModelListener" /></param>
        /// <returns>An instance of <see cref="ChangeAlarmObservationTypeTreeTableNodeAction" /> if the given <paramref name="value" /> is an instance of <see cref="IObservationType" />
        /// and the alarm group is modifyable (working copy). Otherwise it returns null.</returns>
        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            IUndoableAction action = null;

            IObservationType oldObservationType = node.Alarm.ObservationType;
            IObservationType newObservationType = value as IObservationType;

            // Only the Type is compared, so a new object of the same type with other settings
            // creates no action; the old type is read without a null check.
            if (newObservationType != null && oldObservationType.Type != newObservationType.Type && alarmGroupObjectModel.AlarmGroupObjectToModify != null) {
                action = new ChangeAlarmObservationTypeTreeTableNodeAction(node, iCol, oldObservationType, newObservationType, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
            }

            return action;
        }

        #endregion // Methods to create the action 

        #region IUndoableAction Implementation

        public string Description {
            get {
                string curObservationType = "(none)";
                string newObservationType = "(none)";

                if (_oldObservationType != null) {
                    curObservationType = _oldObservationType.Name;
                }

                if (_newObservationType != null) {
                    newObservationType = _newObservationType.Name;
                }

                return string.Format(Strings.ChangeAlarmObservationTypeTreeTableNodeAction_Description, curObservationType, newObservationType);
            }
        }

        public object Undo() {
            return SetObservationType(_oldObservationType);
        }

        public object Redo() {
            return SetObservationType(_newObservationType);
        }

        #endregion // IUndoableAction Implementation

        #region Methods

        private EditorPosition SetObservationType(IObservationType observationType) {
            _node.Alarm.ObservationType = observationType;
            // Both the shown row and the working copy receive the same observation-type object.
            _alarmGroupObjectModel.AlarmGroupObjectToModify.GetAlarm(_node.Alarm.ID).ObservationType = observationType;

            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            // The detail views are refreshed after the row so they reflect the type now stored.
            HandleObservationTypeChanged(observationType, _alarmGroupObjectEditorModelListener);

            return this.EditorPosition;
        }

        /// <summary>
        /// Method, which handles a changed observation type.
        /// Needed by <see cref="ChangeAlarmObservationTypeTreeTableNodeAction" /> and <see cref="SetPasteAdapterValueToAlarm.ChangePasteValueItem" />.
        /// </summary>
        /// <param name="observationType">The selected observation type</param>
        /// <param name="alarmGroupObjectEditorModelListener">An instance of <see cref="IAlarmGroupObjectEditorModelListener" /></param>
        internal static void HandleObservationTypeChanged(IObservationType observationType, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) {
            // A type missing from the map leaves the undefined view, since TryGetValue writes the
            // default there, which the map also uses for Combi and Other.
            SubObject subObject = SubObject.SubObjectUndefined;
            s_MapObservationTypeToSubObject.TryGetValue(observationType.Type, out subObject);
            alarmGroupObjectEditorModelListener.ActivateDetailView(subObject, observationType);

            // The checks below are independent casts, so one type may implement several interfaces
            // and trigger several groups of listener calls in this order.
            IExpressionObservation expressionObservation = observationType as IExpressionObservation;
            if (expressionObservation != null) {
                alarmGroupObjectEditorModelListener.ObservedExpressionChanged(observationType.Type, expressionObservation.Expression);
                alarmGroupObjectEditorModelListener.SetSupportedOperators(expressionObservation, OperatorAdapter.CreateInstances(expressionObservation.SupportedOperators));
            }

            ISingleComparisonObservation compareObservation = observationType as ISingleComparisonObservation;
            if (compareObservation != null) {
                alarmGroupObjectEditorModelListener.CompareOperatorChanged(observationType.Type, OperatorAdapter.CreateInstance(compareObservation.Comparison));
                alarmGroupObjectEditorModelListener.CompareExpressionChanged(observationType.Type, compareObservation.ExpressionToCompare);
            }

            IHysteresisSupportingObservation hyteresisObservation = observationType as IHysteresisSupportingObservation;
            if (hyteresisObservation != null) {
                alarmGroupObjectEditorModelListener.HysteresisExpressionChanged(observationType.Type, hyteresisObservation.Hysteresis);
            }

            IAreaObservation areaObservation = observationType as IAreaObservation;
            if (areaObservation != null) {
                // The same operator list is passed twice, once for the lower bound and once for
                // the upper bound.
                alarmGroupObjectEditorModelListener.SetSupportedOperators(areaObservation, OperatorAdapter.CreateInstances(areaObservation.SupportedOperators), OperatorAdapter.CreateInstances(areaObservation.SupportedOperators));
                alarmGroupObjectEditorModelListener.LowerBoundOperatorChanged(observationType.Type, OperatorAdapter.CreateInstance(areaObservation.ComparisonLowerBound));
                alarmGroupObjectEditorModelListener.LowerBoundExpressionChanged(observationType.Type, areaObservation.LowerBound);
                alarmGroupObjectEditorModelListener.UpperBoundOperatorChanged(observationType.Type, OperatorAdapter.CreateInstance(areaObservation.ComparisonUpperBound));
                alarmGroupObjectEditorModelListener.UpperBoundExpressionChanged(observationType.Type, areaObservation.UpperBound);
            }
        }

        #endregion
    }
}
