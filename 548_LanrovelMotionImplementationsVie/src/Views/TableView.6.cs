namespace Lanrovel.Motion.Implementations.View.Views
{
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.View;
    using Lanrovel.Motion.Gui.GraphControl.Implementation;
    using Lanrovel.Motion.Gui.TableControl.Implementation.Data;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public partial class TableView : ViewBase, IContextMenuSupported
    {
        /// <summary>
        /// Called when [remove graphical object].
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        private void OnRemoveGraphicalObject(object identifier)
        {
            // The remove command takes an array of source ids, so the single row id is wrapped in
            // a one-element array. The cast throws if the identifier is not a boxed int.
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>
            {
                { ParameterName.SourceIds, new[] { (int)identifier } }
            };

            _removeGraphicalObjectCommand.Execute(this, parameters, true);
        }

        /// <summary>
        /// Called when [table control add graphical object].
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        private void OnTableControlAddGraphicalObject(object identifier)
        {
            var disrecordParameter = new Dictionary<ParameterName, object>();
            // First throws if no discrete adapter has this component id. The add command is then
            // never reached.
            var discreteAdapter = _graphAdapter.GetGraphicalObjectAdapters<IDiscreteTimingComponentAdapter>().First(discreteObject => discreteObject.ComponentId == Convert.ToInt32(identifier, CultureInfo.CurrentCulture));
            // The new discrete object is placed halfway along the selected one in X, at its end Y.
            // For example, X from 2 to 6 with end Y 5 gives the point (4, 5).
            IPoint modifiedPosition = new Point(discreteAdapter.Position.X.Add(discreteAdapter.EndPosition.X).Div(2), discreteAdapter.EndPosition.Y);
            disrecordParameter.Add(ParameterName.CurveType, CurveDrawMode.Discrete);
            disrecordParameter.Add(ParameterName.Position, modifiedPosition);
            _addGraphicalObjectCommand.Execute(this, disrecordParameter, true);
        }

        /// <summary>
        /// Called when [table manager data changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataChangedEventArgs"/> instance containing the event data.</param>
        private void OnTableManagerDataChanged(object sender, DataChangedEventArgs e)
        {
            // The adapter is looked up from the row identifier. Every case except the limit and
            // curve-type columns dereferences it.
            var adapter = _graphAdapter.GetGraphicalObjectAdapter<IDiscreteTimingComponentAdapter>(Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
            ICommandResult commandResult = null;
            IPoint oldPosition = default(IPoint);
            IPoint newPosition = default(IPoint);
            var id = 0;
            var number = default(INumber);
            var parameters = new Dictionary<ParameterName, object>();
            var locations = new Dictionary<ConditionValueRange, INumber>();
            ISegmentAdapter selectedSegment = null;
            ISegmentAdapter previousSegment = null;
            // The edited value is handled as text here, and each column parses it in its own way.
            string eValueValString = e.Value.Val.ToString();
            // Column names are matched as literal strings. Renaming a table column without
            // updating these cases makes the edit run no command and skip the revert.
            switch (e.DataPropertyName)
            {
                // The start X of a row is the end of the previous segment, so the move targets the
                // segment one index earlier. If the selected segment is the first one, the lookup
                // uses index -1.
                case "X0":
                    int segmentId = _graphAdapter.GetSegmentIdByComponentId(adapter.ComponentId);
                    selectedSegment = _graphAdapter.GetSegmentAdapter(segmentId);
                    previousSegment = _graphAdapter.GetSegmentAdapterByIndex(selectedSegment.Index - 1);
                    parameters.Clear();
                    parameters.Add(ParameterName.SegmentId, previousSegment.SegmentId);
                    // Parsed with the current thread culture, while the other columns pass
                    // CurrentCulture explicitly. Text that does not parse throws here, before any
                    // command runs.
                    parameters.Add(ParameterName.ModifiedPosition, Convert.ToSingle(eValueValString));
                    parameters.Add(ParameterName.OldPosition, previousSegment.EndPosition.ToSingle());
                    parameters.Add(ParameterName.XYAxisTolerance, _numberFactory.ToleranceOffsetValue.ToSingle());
                    parameters.Add(ParameterName.SnappingType, GraphLogicalActionType.On);
                    commandResult = _moveSegmentCommand.Execute(this, parameters, true);
                    break;

                case "X1":
                    int segmentId1 = _graphAdapter.GetSegmentIdByComponentId(adapter.ComponentId);
                    selectedSegment = _graphAdapter.GetSegmentAdapter(segmentId1);
                    parameters.Clear();
                    parameters.Add(ParameterName.SegmentId, segmentId1);
                    parameters.Add(ParameterName.ModifiedPosition, Convert.ToSingle(eValueValString));
                    parameters.Add(ParameterName.OldPosition, selectedSegment.EndPosition.ToSingle());
                    parameters.Add(ParameterName.XYAxisTolerance, _numberFactory.ToleranceOffsetValue.ToSingle());
                    parameters.Add(ParameterName.SnappingType, GraphLogicalActionType.On);
                    commandResult = _moveSegmentCommand.Execute(this, parameters, true);
                    break;

                case "Y0":
                    number = _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture);
                    oldPosition = adapter.Position;
                    // Leaves without a command or revert when the value did not change, so
                    // retyping the same number does not add a command.
                    if (oldPosition.Y.IsEqualTo(number))
                    {
                        return;
                    }

                    newPosition = new Point(oldPosition.X, number);
                    id = 0;
                    parameters.Add(ParameterName.SourceId, adapter.ComponentId);
                    // Index 0 addresses the start control point of the component. Y1 uses the
                    // adapter's EndPositionIndex instead.
                    parameters.Add(ParameterName.PositionIndex, id);
                    parameters.Add(ParameterName.OldPosition, oldPosition);
                    parameters.Add(ParameterName.ModifiedPosition, newPosition);
                    parameters.Add(ParameterName.SnappingType, GraphLogicalActionType.On);
                    commandResult = _moveControlPointCommand.Execute(this, parameters, true);
                    // Reads the position again after the command runs, so the revert check below
                    // compares what the adapter actually holds with the requested point. A
                    // rejected or snapped move leaves them unequal and triggers a revert.
                    oldPosition = adapter.Position;
                    break;

                case "Y1":
                    number = _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture);
                    oldPosition = adapter.EndPosition;
                    if (oldPosition.Y.IsEqualTo(number))
                    {
                        return;
                    }

                    newPosition = new Point(oldPosition.X, number);
                    id = adapter.EndPositionIndex;
                    parameters.Add(ParameterName.SourceId, adapter.ComponentId);
                    parameters.Add(ParameterName.PositionIndex, id);
                    parameters.Add(ParameterName.OldPosition, oldPosition);
                    parameters.Add(ParameterName.ModifiedPosition, newPosition);
                    parameters.Add(ParameterName.SnappingType, GraphLogicalActionType.On);
                    commandResult = _moveControlPointCommand.Execute(this, parameters, true);
                    // Same re-read as for Y0, done here for the end point.
                    oldPosition = adapter.EndPosition;
                    break;

                case "V0":
                    // Each limit column maps to its own ConditionValueRange key, and only that one
                    // rule goes into the dictionary. The command therefore receives a single-entry
                    // rule set per edit.
                    locations.Add(ConditionValueRange.FromMin, _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.SourceId, Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.Rules, locations);
                    commandResult = _setConditionCommand.Execute(this, parameters, true);
                    break;

                case "A0":
                    locations.Add(ConditionValueRange.BetweenFromMinAndValue, _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.SourceId, Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.Rules, locations);
                    commandResult = _setConditionCommand.Execute(this, parameters, true);
                    break;

                case "J0":
                    locations.Add(ConditionValueRange.BetweenValueAndToMax, _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.SourceId, Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.Rules, locations);
                    commandResult = _setConditionCommand.Execute(this, parameters, true);
                    break;

                case "V1":
                    locations.Add(ConditionValueRange.ToMax, _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.SourceId, Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.Rules, locations);
                    commandResult = _setConditionCommand.Execute(this, parameters, true);
                    break;

                case "A1":
                    locations.Add(ConditionValueRange.GreaterThanToMax, _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.SourceId, Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.Rules, locations);
                    commandResult = _setConditionCommand.Execute(this, parameters, true);
                    break;

                case "J1":
                    locations.Add(ConditionValueRange.GreaterThanZeroAndLessThanToMax, _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.SourceId, Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.Rules, locations);
                    commandResult = _setConditionCommand.Execute(this, parameters, true);
                    break;

                case "CurveType":
                    var curveSegmentId = _graphAdapter.GetSegmentIdByComponentId(Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
                    // Matches the curve by its display name. If no name matches, FirstOrDefault
                    // yields the default ModeId, and that value is still sent to the command.
                    var curveId = _supportedCurveTypes.Where(curve => curve.ModeName == eValueValString).Select(curve => curve.ModeId).FirstOrDefault();
                    parameters.Add(ParameterName.SegmentId, curveSegmentId);
                    parameters.Add(ParameterName.CurveType, curveId);
                    commandResult = _changeCurveTypeCommand.Execute(this, parameters, true);
                    break;
            }

            // Reverts on a failed command, and also after a Y0/Y1 move when the adapter, read
            // again, still differs from the requested Y. A failed move therefore restores the old
            // cell value. The X edits never set oldPosition or newPosition, so only the command
            // state applies to them.
            if ((commandResult != null && commandResult.ExecutionState != CommandExecutionState.ExecutedSuccessfully)
                || (oldPosition?.Y != null && newPosition?.Y != null && !oldPosition.Y.IsEqualTo(newPosition.Y)))
            {
                RevertToPreviosValue(e.DataPropertyName, adapter);
            }
        }
    }
}
