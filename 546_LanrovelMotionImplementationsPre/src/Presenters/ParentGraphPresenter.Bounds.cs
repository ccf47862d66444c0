/*
 * Exports a component's graph points to a text file and edits function parameters in response to
 * editor commands. Each handler reads its inputs from a dictionary keyed by ParameterName, fetches
 * the model, adapters and number set through AppStateManager and PresenterSession, and returns a
 * CommandResult whose ExecutionState is set to Successful only when the change or export actually
 * happened. The bound and section handlers also put the value they replaced into ResultParameters.
 * Defining CODE_ANALYSIS keeps the SuppressMessage attributes, because that attribute is
 * conditional on this symbol.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Motion.Common.Constants;
using Lanrovel.Motion.Common.Extensions;
using Lanrovel.Motion.Common.Interface;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Implementations.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    /// <summary>
    /// This class handles all the functions related to Creating a profile.
    /// </summary>
    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter, IPresenter
    {
        /// <summary>
        /// Always returns true, so the ImportPointTable command is never disabled; the command
        /// context is ignored.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [Command("ImportPointTable", CommandHandlerType.CanExecute, CommandType.Execute)]
        private Boolean CanImportPointTable(CommandContext2 commandContext)
        {
            return true;
        }

        /// <summary>
        /// Writes the point list of the graphical object with the given component id to the file at
        /// Path, one point per line. The result is Successful only when that object is found.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult ImportPointTable2(IView control, Dictionary<ParameterName, Object> inputParameter, CommandContext eventArgs)
        {
            var result = new CommandResult();
            // The component id must be present and boxed as an Int32; a missing key throws
            // KeyNotFoundException and any other boxed type throws InvalidCastException.
            var componentId = (Int32)inputParameter[ParameterName.ComponentId];
            var path = inputParameter[ParameterName.Path].ToString();
            var graphadapter = AppStateManager.GetAdapter<IGraphAdapter>();
            // Any existing file at the path is removed first, so the output never keeps rows from
            // an earlier export.
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            // The writer wraps this stream and is closed at the end of the method, which also
            // closes the stream.
            var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
            var writer = new StreamWriter(fileStream);

            // When no matching object exists, the file is still created but stays empty and the
            // result keeps its default state.
            var graphicalObject = graphadapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter>(componentId);
            if (graphicalObject != null)
            {
                // The CSV check is a substring test on the lowercased path, so the CSV extension
                // anywhere in the path selects delimited output.
                if (path.ToLower(CultureInfo.InvariantCulture).Contains(LanrovelLibraryFileExtension.CsvFile))
                {
                    // Comma for the English and Chinese cultures, semicolon otherwise. The numbers
                    // below are concatenated with current-culture formatting, so in a culture that
                    // writes 1.5 as "1,5" a comma delimiter would split one value into two fields.
                    var delimiter = CultureInfo.CurrentCulture.Equals(CultureInfo.GetCultureInfo(Constants.EnglishCultureName)) || CultureInfo.CurrentCulture.Equals(CultureInfo.GetCultureInfo(Constants.ChineseCultureName)) ? Constants.CommaString : Constants.SemicolonString;

                    // The type of the first point picks the row layout for the whole list. This
                    // needs at least one point, and every point must be an ExtendedPoint when the
                    // first one is, or the cast in the loop throws.
                    if (graphicalObject.Points[0] is ExtendedPoint)
                    {
                        // Rows are Phi, X, Y; for example Phi 10, X 2, Y 3 with a comma delimiter
                        // gives "10,2,3".
                        graphicalObject.Points.ToList().ForEach(e => writer.WriteLine(((ExtendedPoint)e).Phi + delimiter + e.X + delimiter + e.Y));
                    }
                    else
                    {
                        // Plain points have no Phi, so each row holds only X and Y.
                        graphicalObject.Points.ToList().ForEach(e => writer.WriteLine(e.X + delimiter + e.Y));
                    }
                    result.ExecutionState = ExecutionState.Successful;
                }
                else
                {
                    // Any path without the CSV extension gets space-separated columns, whatever
                    // the culture; the numbers are still formatted with the current culture.
                    if (graphicalObject.Points[0] is ExtendedPoint)
                    {
                        graphicalObject.Points.ToList().ForEach(e => writer.WriteLine(((ExtendedPoint)e).Phi + " " + e.X + " " + e.Y));
                    }
                    else
                    {
                        graphicalObject.Points.ToList().ForEach(e => writer.WriteLine(e.X + " " + e.Y));
                    }
                    result.ExecutionState = ExecutionState.Successful;
                }
            }
            // Closing flushes the writer's buffered lines to disk; without it the file could stay
            // short or empty.
            writer.Close();

            return result;
        }

        /// <summary>
        /// Always returns true; the command context is ignored.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private Boolean CanApplyBounds(CommandContext2 commandContext)
        {
            return true;
        }
        
        /// <summary>
        /// Changes one bound of an interpolation function. An UpperBound parameter takes precedence
        /// over LowerBound, and with neither nothing changes. In SyncMoveXY mode both bounds shift
        /// by the same amount; otherwise only the named bound changes. Neighbouring segments are
        /// then moved to stay joined, and the change is undone if a neighbour does not follow.
        /// </summary>
        [Command("SetUpperLowerBound", CommandHandlerType.Application, CommandType.Execute)]
        [Command("SetUpperLowerBound", CommandHandlerType.GraphEditor, CommandType.Execute)]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult SetUpperLowerBound(IView control, Dictionary<ParameterName, Object> inputParameters, CommandContext eventArgs)
        {
            var result = new CommandResult();
            var numberModel = AppStateManager.GetModel<IModelFactory>();
            // The adapter is cast to the concrete GraphAdapter, so another IGraphAdapter
            // implementation makes this throw InvalidCastException.
            var graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            var numberSetDe = (INumberSet)PresenterSession.NumberSet;
            // The length measure system's RangeMin and RangeMax limit where a synchronously moved
            // interval may go.
            var measureSystemAdapter = AppStateManager.GetAppliedMeasureSystemAdapter<ISystemMeasureAdapter>(MeasureSystemKind.Length);
            var componentId = (Int32)inputParameters[ParameterName.ComponentId];
            var component = numberModel.GetComponent<IInterpolationFunction>(componentId);
            // A null component leaves the result unsuccessful with no parameters.
            if (component != null)
            {
                INumber value;
                INumber changedValue;
                if (inputParameters.ContainsKey(ParameterName.UpperBound))
                {
                    // The new bound is parsed with the invariant culture, so the input text must
                    // use '.' as decimal separator.
                    value = numberSetDe.CreateNumber(inputParameters[ParameterName.UpperBound].ToString(), CultureInfo.InvariantCulture);
                    // The old upper bound is kept both for the success test and as the value
                    // reported back.
                    changedValue = component.UpperBound;
                    if (component.ResizeMode == ResizeMode.SyncMoveXY)
                    {
                        var oldValue = component.LowerBound;
                        // The lower bound moves by the same delta as the upper: bounds 10..20 with
                        // new upper 25 give delta 5, so the lower becomes 15 and the width stays
                        // 10.
                        var newValue = component.LowerBound.Add(value.Sub(component.UpperBound));
                        // Both moved ends must stay inside the measure range. With RangeMin 0 and
                        // bounds 10..20, a new upper of 5 gives a lower of -5, so nothing changes.
                        if (value.IsLessOrEqualThan(measureSystemAdapter.RangeMax) && newValue.IsGreaterOrEqualThan(measureSystemAdapter.RangeMin))
                        {
                            // Set when a neighbouring segment cannot be moved to meet this
                            // component, which triggers the rollback below.
                            var callbackRequired = false;
                            var componentOldValue = component.UpperBound;
                            var componentOldValueLower = component.LowerBound;
                            component.UpperBound = value;
                            component.LowerBound = newValue;
                            // The segment adapter is looked up through the component's segment id
                            // and used without a null check, so the component must belong to a
                            // segment.
                            var segment = graphAdapter.GetSegmentAdapter(graphAdapter.GetSegmentIdByComponentId(component.ComponentId));
                            if (segment.LeftSegmentAdapter != null)
                            {
                                // The left neighbour is handled only when its index is lower, that
                                // is when it really precedes this segment.
                                if (segment.Index > segment.LeftSegmentAdapter.Index)
                                {
                                    var segmentBefore = numberModel.GetComponentBySegementId(segment.LeftSegmentAdapter.SegmentId) as IFunctionComponent;
                                    if (segmentBefore != null)
                                    {
                                        // A non-zero offset means the new bounds left a vertical
                                        // gap between the previous segment's end and this
                                        // component's start.
                                        var yOffset = component.Position.Y.Sub(segmentBefore.EndPosition.Y);
                                        var prevEndPos = segmentBefore.EndPosition;
                                        if (!yOffset.IsEqualTo(0))
                                        {
                                            // Keeps the previous segment's start and moves its end
                                            // onto this component's start.
                                            segmentBefore.SetPosition(segmentBefore.Position, component.Position);
                                            // If the end Y is unchanged after SetPosition, the
                                            // neighbour did not take the new position, so the
                                            // bound change must be rolled back.
                                            if (segmentBefore.EndPosition.Y.IsEqualTo(prevEndPos.Y))
                                            {
                                                callbackRequired = true;
                                            }
                                        }
                                    }
                                }
                            }
                            // The right neighbour is checked only when the left side has not
                            // already forced a rollback.
                            if (!callbackRequired && segment.RightSegmentAdapter != null)
                            {
                                // The right neighbour must have a higher index, so that it really
                                // follows this segment.
                                if (segment.Index < segment.RightSegmentAdapter.Index)
                                {
                                    var segmentAfter = numberModel.GetComponentBySegementId(segment.RightSegmentAdapter.SegmentId) as IFunctionComponent;
                                    if (segmentAfter != null)
                                    {
                                        // Gap between this component's end Y and the start Y of
                                        // the following segment.
                                        var yOffset = component.EndPosition.Y.Sub(segmentAfter.Position.Y);
                                        var prevPos = segmentAfter.Position;
                                        if (!yOffset.IsEqualTo(0))
                                        {
                                            // Moves the following segment's start onto this
                                            // component's end and keeps its own end.
                                            segmentAfter.SetPosition(component.EndPosition, segmentAfter.EndPosition);
                                            if (segmentAfter.Position.Y.IsEqualTo(prevPos.Y))
                                            {
                                                callbackRequired = true;
                                            }
                                        }
                                    }
                                }
                            }

                            // Restores both bounds to their values from before the move.
                            if (callbackRequired)
                            {
                                component.UpperBound = componentOldValue;
                                component.LowerBound = componentOldValueLower;
                            }

                            // Success needs both bounds to differ from their originals. A
                            // rollback, or a new upper equal to the old one (delta 0), leaves the
                            // result unsuccessful with no parameters.
                            if (!component.UpperBound.IsEqualTo(changedValue) && !component.LowerBound.IsEqualTo(oldValue))
                            {
                                result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                                result.ResultParameters.Add(ParameterName.UpperBound, changedValue);
                                result.ExecutionState = ExecutionState.Successful;
                            }
                        }
                    }
                    else
                    {
                        // Outside SyncMoveXY only the upper bound changes, and no measure range
                        // check is made.
                        var callbackRequired = false;
                        var componentOldValue = component.UpperBound;
                        component.UpperBound = value;

                        // The neighbour handling below is the same as in the synchronous branch.
                        var segment = graphAdapter.GetSegmentAdapter(graphAdapter.GetSegmentIdByComponentId(component.ComponentId));
                        if (segment.LeftSegmentAdapter != null)
                        {
                            if (segment.Index > segment.LeftSegmentAdapter.Index)
                            {
                                var segmentBefore = numberModel.GetComponentBySegementId(segment.LeftSegmentAdapter.SegmentId) as IFunctionComponent;
                                if (segmentBefore != null)
                                {
                                    var yOffset = component.Position.Y.Sub(segmentBefore.EndPosition.Y);
                                    var prevEndPos = segmentBefore.EndPosition;
                                    if (!yOffset.IsEqualTo(0))
                                    {
                                        segmentBefore.SetPosition(segmentBefore.Position, component.Position);
                                        if (segmentBefore.EndPosition.Y.IsEqualTo(prevEndPos.Y))
                                        {
                                            callbackRequired = true;
                                        }
                                    }
                                }
                            }
                        }
                        if (!callbackRequired && segment.RightSegmentAdapter != null)
                        {
                            if (segment.Index < segment.RightSegmentAdapter.Index)
                            {
                                var segmentAfter = numberModel.GetComponentBySegementId(segment.RightSegmentAdapter.SegmentId) as IFunctionComponent;
                                if (segmentAfter != null)
                                {
                                    var yOffset = component.EndPosition.Y.Sub(segmentAfter.Position.Y);
                                    var prevPos = segmentAfter.Position;
                                    if (!yOffset.IsEqualTo(0))
                                    {
                                        segmentAfter.SetPosition(component.EndPosition, segmentAfter.EndPosition);
                                        if (segmentAfter.Position.Y.IsEqualTo(prevPos.Y))
                                        {
                                            callbackRequired = true;
                                        }
                                    }
                                }
                            }
                        }
                        // Only the upper bound was changed in this branch, so only it is restored.
                        if (callbackRequired)
                        {
                            component.UpperBound = componentOldValue;
                        }

                        // Setting the current value again, or a rollback, leaves the result
                        // unsuccessful.
                        if (!component.UpperBound.IsEqualTo(changedValue))
                        {
                            result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                            result.ResultParameters.Add(ParameterName.UpperBound, changedValue);
                            result.ExecutionState = ExecutionState.Successful;
                        }
                    }
                }
                else if (inputParameters.ContainsKey(ParameterName.LowerBound))
                {
                    // Same invariant-culture parsing as for the upper bound; the old lower bound
                    // becomes the reported value.
                    value = numberSetDe.CreateNumber(inputParameters[ParameterName.LowerBound].ToString(), CultureInfo.InvariantCulture);
                    changedValue = component.LowerBound;
                    if (component.ResizeMode == ResizeMode.SyncMoveXY)
                    {
                        var oldValue = component.UpperBound;
                        // The upper bound follows the lower by the same delta: bounds 10..20 with
                        // new lower 12 give delta 2 and upper 22.
                        var newValue = component.UpperBound.Add(value.Sub(component.LowerBound));
                        // The new lower must be at least RangeMin and the shifted upper at most
                        // RangeMax, or nothing changes.
                        if (value.IsGreaterOrEqualThan(measureSystemAdapter.RangeMin) && newValue.IsLessOrEqualThan(measureSystemAdapter.RangeMax))
                        {
                            var callbackRequired = false;
                            var componentOldValueUpper = component.UpperBound;
                            var componentOldValue = component.LowerBound;
                            // The lower bound is set before the upper here, the reverse of the
                            // upper-bound branch.
                            component.LowerBound = value;
                            component.UpperBound = newValue;
                            var segment = graphAdapter.GetSegmentAdapter(graphAdapter.GetSegmentIdByComponentId(component.ComponentId));
                            if (segment.LeftSegmentAdapter != null)
                            {
                                if (segment.Index > segment.LeftSegmentAdapter.Index)
                                {
                                    var segmentBefore = numberModel.GetComponentBySegementId(segment.LeftSegmentAdapter.SegmentId) as IFunctionComponent;
                                    if (segmentBefore != null)
                                    {
                                        // Gap between the previous segment's end Y and this
                                        // component's start Y after the shift.
                                        var yOffset = component.Position.Y.Sub(segmentBefore.EndPosition.Y);
                                        var prevEndPos = segmentBefore.EndPosition;
                                        if (!yOffset.IsEqualTo(0))
                                        {
                                            segmentBefore.SetPosition(segmentBefore.Position, component.Position);
                                            if (segmentBefore.EndPosition.Y.IsEqualTo(prevEndPos.Y))
                                            {
                                                callbackRequired = true;
                                            }
                                        }
                                    }
                                }
                            }

                            // The right neighbour is checked only if the left one did not force a
                            // rollback.
                            if (!callbackRequired && segment.RightSegmentAdapter != null)
                            {
                                if (segment.Index < segment.RightSegmentAdapter.Index)
                                {
                                    var segmentAfter = numberModel.GetComponentBySegementId(segment.RightSegmentAdapter.SegmentId) as IFunctionComponent;
                                    if (segmentAfter != null)
                                    {
                                        // Gap between this component's end Y and the next
                                        // segment's start Y.
                                        var yOffset = component.EndPosition.Y.Sub(segmentAfter.Position.Y);
                                        var prevPos = segmentAfter.Position;
                                        if (!yOffset.IsEqualTo(0))
                                        {
                                            segmentAfter.SetPosition(component.EndPosition, segmentAfter.EndPosition);
                                            if (segmentAfter.Position.Y.IsEqualTo(prevPos.Y))
                                            {
                                                callbackRequired = true;
                                            }
                                        }
                                    }
                                }
                            }

                            // Both bounds return to their values from before the shift.
                            if (callbackRequired)
                            {
                                component.UpperBound = componentOldValueUpper;
                                component.LowerBound = componentOldValue;
                            }
                            
                            // As in the upper branch, both bounds must differ from their originals
                            // for the result to count as Successful.
                            if (!component.LowerBound.IsEqualTo(changedValue) && !component.UpperBound.IsEqualTo(oldValue))
                            {
                                result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                                result.ResultParameters.Add(ParameterName.LowerBound, changedValue);
                                result.ExecutionState = ExecutionState.Successful;
                            }
                        }
                    }
                    else
                    {
                        // Outside SyncMoveXY only the lower bound changes, with no range check.
                        var callbackRequired = false;
                        var componentOldValue = component.LowerBound;
                        component.LowerBound = value;

                        // Neighbour reconnection is the same as in the branches above.
                        var segment = graphAdapter.GetSegmentAdapter(graphAdapter.GetSegmentIdByComponentId(component.ComponentId));
                        if (segment.LeftSegmentAdapter != null)
                        {
                            if (segment.Index > segment.LeftSegmentAdapter.Index)
                            {
                                var segmentBefore = numberModel.GetComponentBySegementId(segment.LeftSegmentAdapter.SegmentId) as IFunctionComponent;
                                if (segmentBefore != null)
                                {
                                    var yOffset = component.Position.Y.Sub(segmentBefore.EndPosition.Y);
                                    var prevEndPos = segmentBefore.EndPosition;
                                    if (!yOffset.IsEqualTo(0))
                                    {
                                        segmentBefore.SetPosition(segmentBefore.Position, component.Position);
                                        if (segmentBefore.EndPosition.Y.IsEqualTo(prevEndPos.Y))
                                        {
                                            callbackRequired = true;
                                        }
                                    }
                                }
                            }
                        }
                        if (!callbackRequired && segment.RightSegmentAdapter != null)
                        {
                            if (segment.Index < segment.RightSegmentAdapter.Index)
                            {
                                var segmentAfter = numberModel.GetComponentBySegementId(segment.RightSegmentAdapter.SegmentId) as IFunctionComponent;
                                if (segmentAfter != null)
                                {
                                    var yOffset = component.EndPosition.Y.Sub(segmentAfter.Position.Y);
                                    var prevPos = segmentAfter.Position;
                                    if (!yOffset.IsEqualTo(0))
                                    {
                                        segmentAfter.SetPosition(component.EndPosition, segmentAfter.EndPosition);
                                        if (segmentAfter.Position.Y.IsEqualTo(prevPos.Y))
                                        {
                                            callbackRequired = true;
                                        }
                                    }
                                }
                            }
                        }
                        // Only the lower bound changed in this branch, so only it is restored.
                        if (callbackRequired)
                        {
                            component.LowerBound = componentOldValue;
                        }

                        // The old lower bound is reported only when the new one stuck.
                        if (!component.LowerBound.IsEqualTo(changedValue))
                        {
                            result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                            result.ResultParameters.Add(ParameterName.LowerBound, changedValue);
                            result.ExecutionState = ExecutionState.Successful;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Always true; the bound handler does its own checks and signals failure through
        /// ExecutionState instead.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [Command("SetUpperLowerBound", CommandHandlerType.CanExecute, CommandType.Execute)]
        private Boolean CanSetUpperLowerBound(CommandContext2 commandContext)
        {
            return true;
        }

        /// <summary>
        /// Sets the C coefficient of a sine-line combination function from the Amplitude parameter
        /// and returns the previous C under the same key.
        /// </summary>
        [Command("SetSection", CommandHandlerType.Application, CommandType.Execute)]
        [Command("SetSection", CommandHandlerType.GraphEditor, CommandType.Execute)]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult SetSection(IView control, Dictionary<ParameterName, Object> inputParameters, CommandContext eventArgs)
        {
            var result = new CommandResult();
            var numberModel = AppStateManager.GetModel<IModelFactory>();
            var numberSetDe = (INumberSet)PresenterSession.NumberSet;
            var componentId = (Int32)inputParameters[ParameterName.ComponentId];
            // Unlike the bound handler, this parses with the current culture, so the decimal
            // separator must match the user's locale.
            var amplitude = numberSetDe.CreateNumber(inputParameters[ParameterName.Amplitude].ToString(), CultureInfo.CurrentCulture);
            var component = numberModel.GetComponent<ISineLineCombinationFunction>(componentId);
            // When the component is not found, the result stays unsuccessful.
            if (component != null)
            {
                // Only values in the inclusive range 0 to 1 are applied: 0 and 1 are accepted, 1.2
                // or -0.1 change nothing.
                if (amplitude.IsLessOrEqualThan(1) && amplitude.IsGreaterOrEqualThan(0))
                {
                    // The old C is saved before the assignment so it can be returned with the
                    // result.
                    var oldValue = component.C;
                    component.C = amplitude;
                    result.ResultParameters.Add(ParameterName.ComponentId, componentId);
                    result.ResultParameters.Add(ParameterName.Amplitude, oldValue);
                    result.ExecutionState = ExecutionState.Successful;
                }
            }
            return result;
        }
    }
}
