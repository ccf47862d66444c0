namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model;
    using Lanrovel.Motion.Contracts.Model.Functions;
    using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.Presenter.Presenters;
    using Lanrovel.Motion.Contracts.View;
    using System.Linq;
    using System.Globalization;

    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter
    {
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("SetOneToOneStatus", CommandHandlerType.ActivePresenter, CommandType.Internal)]
        private ICommandResult SetOneToOneStatus(IView view, Dictionary<ParameterName, object> inputParameters, CommandContext context)
        {
            // Returned as it stands on every early exit, so a validation failure yields a result
            // with no ResultParameters; the old position, mode and diffs are added only after the
            // resize has run or been skipped.
            CommandResult commandResult = new CommandResult();

            // get data from input parameters
            IModelFactory factory = AppStateManager.GetModel<IModelFactory>();
            // The adapter supplies the view-side sizes (OriginalWidth, UpperBound, LowerBound)
            // that the checks compare against, while the factory supplies model components and
            // segments.
            IGraphAdapter adapter = AppStateManager.GetAdapter<IGraphAdapter>();
            IDialogService dialogService = PresenterSession.GetService<IDialogService>();
            int graphicalObjectId = (int)inputParameters[ParameterName.GraphicalObjectId];
            // The requested mode comes in as a bool; true maps to OneToOne and false to
            // NotOneToOne, and that mode is applied only once the resize has succeeded.
            ResizeMode defaultResizeKind = (bool)inputParameters[ParameterName.IsOneToOne] ? ResizeMode.OneToOne : ResizeMode.NotOneToOne;

            // get the interpolation function to change
            IInterpolationFunction currentInterpFunc = factory.GetComponent<IInterpolationFunction>(graphicalObjectId);

            // save original values for the result
            IPoint originalPos = currentInterpFunc?.Position;
            // Captured before any SetPosition call so the result reports where the function was,
            // even though neighbours and the function itself are moved below.
            IPoint originalEndPos = currentInterpFunc?.EndPosition;
            // When no function exists for the id, the reported mode falls back to the requested
            // one; the result parameters are then skipped anyway because the block below is not
            // entered.
            ResizeMode originalResizeMode = currentInterpFunc?.ResizeMode ?? defaultResizeKind;

            // An unknown id is not an error: the command returns an empty result without touching
            // anything.
            if (currentInterpFunc != null)
            {
                // start with no width and height change
                INumber widthDiff = currentInterpFunc.OriginalWidth.Sub(currentInterpFunc.OriginalWidth);
                // Subtracting a value from itself gives a zero of the same INumber type, so the
                // diffs stay zero (and are reported as zero) on every path that does not resize.
                INumber heightDiff = currentInterpFunc.OriginalHeight.Sub(currentInterpFunc.OriginalHeight);
                GraphicalObjectAdapter interpFuncAdapter = adapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter>(graphicalObjectId);
                // Only the NotOneToOne to OneToOne direction needs fitting and neighbour shifting;
                // the reverse direction just flips the mode in the else branch.
                if (currentInterpFunc.ResizeMode == ResizeMode.NotOneToOne)
                {
                    // check if function fits within the original dimensions of the segment it's on
                    ISegment segment = factory.GetSegmentByComponentId(currentInterpFunc.ComponentId);

                    // check if _original_ width is larger than current width
                    if (segment.Width.IsLessThan(interpFuncAdapter.OriginalWidth))
                    {
                        // The message shows the original width with the X-axis unit, so the unit
                        // is read only when this check fails.
                        string unit = adapter.GetAppliedMeasureSystemAdapter<IMeasureAdapter>(MeasureSystemKind.XAxis).Unit.Trim();

                        // If unit is not % then concat space with unit.
                        if (unit != ResourceStringLoader.GetString(12622))
                        {
                            // Every unit except the one compared above gets a separator before it;
                            // that one is appended directly to the number.
                            unit = ResourceStringLoader.GetString(12642) + unit;
                        }

                        // A null OriginalWidth gives an empty string here, so the message then
                        // shows only the unit.
                        string width = interpFuncAdapter.OriginalWidth?.ToString() + unit;
                        // ResourceString30 takes the formatted width as its single placeholder.
                        var messageText = string.Format(CultureInfo.CurrentCulture, Resource.ResourceString30, width);
                        // Each validation failure shows an error and returns before
                        // IsModelUpdateActive is changed, so nothing needs to be restored on these
                        // paths.
                        dialogService.ShowMessage(adapter.OverrideControlSuspendUpdate, view, messageText, MessageType.Error);
                        // Returned with no result parameters, so a caller cannot read old
                        // positions from a rejected request.
                        return commandResult;
                    }

                    // throw error if we're trying to resize to OneToOne while the segment is locked
                    if (!segment.Width.IsEqualTo(interpFuncAdapter.OriginalWidth) && adapter.IsSegmentLocked)
                    {
                        // A locked segment cannot change width, so any mismatch between the
                        // segment width and the original width is refused rather than partly
                        // applied.
                        dialogService.ShowMessage(adapter.OverrideControlSuspendUpdate, view, Resource.ResourceString38, MessageType.Error);
                        // Reached only when the widths differ; with equal widths the lock does not
                        // matter because the width diff below is zero.
                        return commandResult;
                    }

                    // show error if the function's original width differs from the segment width and it is the only curve on the graph
                    if (adapter.GetGraphicalObjectAdapterCount<CurveAdapter>() == 1 &&
                        !currentInterpFunc.OriginalWidth.IsEqualTo(segment.Width))
                    {
                        // With only one curve on the graph there are no neighbouring segments to
                        // absorb a width change, so any mismatch is rejected.
                        dialogService.ShowMessage(adapter.OverrideControlSuspendUpdate, view, Resource.ResourceString39, MessageType.Error);
                        // This check reads OriginalWidth from the model, while the two checks
                        // above read it from the adapter.
                        return commandResult;
                    }

                    // The Y-axis range bounds the largest height a function may have, whatever its
                    // boundaries are.
                    IMeasureAdapter yMeasureAdapter = adapter.GetAppliedMeasureSystemAdapter<IMeasureAdapter>(MeasureSystemKind.YAxis);

                    // check if height can fit on the axis
                    if (interpFuncAdapter.OriginalHeight.IsGreaterThan(yMeasureAdapter.RangeMax.Sub(yMeasureAdapter.RangeMin)))
                    {
                        // ResourceString16 takes the original height as its single placeholder.
                        var messageText = string.Format(CultureInfo.CurrentCulture, Resource.ResourceString16, interpFuncAdapter.OriginalHeight);
                        dialogService.ShowMessage(adapter.OverrideControlSuspendUpdate, view, messageText, MessageType.Error);
                        // Rejected when the original height is larger than the whole Y range, e.g.
                        // a height of 120 on a range of 0 to 100.
                        return commandResult;
                    }

                    // check if we can fit _original_ height within the availabe space between the upper and lower boundaries
                    INumber upperLowerBoundaryDiff = interpFuncAdapter.UpperBound.Sub(interpFuncAdapter.LowerBound);
                    // Even if the axis fits, the height must also fit between the function's
                    // current upper and lower bounds.
                    if (upperLowerBoundaryDiff.IsLessThan(interpFuncAdapter.OriginalHeight))
                    {
                        // ResourceString15 takes the original height as its single placeholder.
                        var messageText = string.Format(CultureInfo.CurrentCulture, Resource.ResourceString15, interpFuncAdapter.OriginalHeight);
                        dialogService.ShowMessage(adapter.OverrideControlSuspendUpdate, view, messageText, MessageType.Error);
                        // Example: bounds 10 and 60 leave 50, so an original height of 70 is
                        // rejected here.
                        return commandResult;
                    }

                    // The finally block must turn IsModelUpdateActive back on for every component,
                    // otherwise the model would stop recalculating after any exception in the
                    // resize.
                    try
                    {
                        // update function width to _segment_ width, and height to _original_ height
                        widthDiff = segment.Width.Sub(currentInterpFunc.OriginalWidth);
                        // Positive heightDiff means the current bound span is taller than the
                        // original height; e.g. a span of 50 with an original height of 40 gives
                        // 10, and later the upper bound is lowered by 10.
                        heightDiff = upperLowerBoundaryDiff.Sub(currentInterpFunc.OriginalHeight);
                        // Turned off before any SetPosition or MoveBoundary call so each move does
                        // not trigger a recalculation that would disturb the positions read right
                        // after it.
                        foreach (IComponent component in factory.GetComponents<IComponent>())
                        {
                            // set flag so segments and boundaries won't get recalculated after resizeheight/resizewidth are set
                            component.IsModelUpdateActive = false;
                        }

                        // if no change we can just stop now
                        if (widthDiff.IsEqualTo(0) && heightDiff.IsEqualTo(0))
                        {
                            // With nothing to move, only the mode is switched; this still runs
                            // inside try so the flags are reset.
                            currentInterpFunc.ResizeMode = defaultResizeKind;
                            // NotExecuted is used on success paths too; the presenter refreshes
                            // from the model itself.
                            commandResult.ExecutionState = ExecutionState.NotExecuted;
                        }
                        else
                        {
                            // Kept so a failed height change can restore the bound exactly.
                            INumber originalInterpFuncUpperBound = currentInterpFunc.UpperBound;

                            // these bool's are used to increase readabiity.
                            // they replace a ton of (if true) checks with ones that should be easier to follow
                            bool heightUpdateFailed = false;
                            // Starts true and is set false by any step that cannot move; every
                            // later step checks it, so the first failure stops the chain.
                            bool performSegmentUpdate = true;

                            // this list lets us track component position changes for when we need to move the function up or down
                            var heightComponentPosSet = new List<Tuple<int, IPoint, IPoint>>();

                            // function positions changed on the left and on the right
                            Dictionary<int, StartXEndX> xStartDictionary = new Dictionary<int, StartXEndX>();
                            // Each entry keys a component id to its X start and end before moving,
                            // which is what the rollbacks restore; Y is taken from the component's
                            // current position at rollback time.
                            Dictionary<int, StartXEndX> xEndDictionary = new Dictionary<int, StartXEndX>();

                            // When only the height differs, no segments move and the height pass
                            // below runs directly.
                            if (!widthDiff.IsEqualTo(0))
                            {
                                // new segment sizes
                                Dictionary<int, StartXEndX> xDictionary = new Dictionary<int, StartXEndX>();
                                IPoint startPosition = null;
                                // Example for the width pass: a segment 80 wide with an original
                                // width of 60 gives widthDiff 20; the function end moves 20 left
                                // and the next segments shift 20 left until a non-OneToOne
                                // component absorbs the 20 by growing.
                                IPoint endPosition = null;
                                // The name reflects the loop walking through neighbours, not the
                                // component before the current one.
                                IFunctionComponent prevComponent = null;
                                IInterpolationFunction prevInterpFunc = null;
                                // Adjacency is by segment index, so a missing index ends the walk
                                // in that direction.
                                ISegment currComponentSegment = null;

                                // get segment at the right by index
                                ISegmentAdapter nextSegment = adapter.GetSegmentAdapterByIndex(segment.Index + 1);

                                // get the segment at the left by index
                                ISegmentAdapter prevSegment = adapter.GetSegmentAdapterByIndex(segment.Index - 1);

                                // We're resizing the function with PITF, so PI segments needs to be resized as well.

                                // check for a right-side PI segment
                                if (nextSegment != null)
                                {
                                    // check if we can move the segment one away
                                    if (!segment.CanMoveBoundaryTo(segment.Position, segment.Width.Sub(widthDiff)))
                                    {
                                        // If the own segment cannot shrink, the right-hand pass is
                                        // dropped and the left-hand pass is tried instead.
                                        performSegmentUpdate = false;
                                    }
                                    else
                                    {
                                        // record new segment size
                                        xDictionary.Add(segment.SegmentId, new StartXEndX(segment.Position, segment.Width.Sub(widthDiff)));
                                    }

                                    // The function end moves only if its segment can shrink;
                                    // otherwise the function is left untouched.
                                    if (performSegmentUpdate)
                                    {
                                        // adjust end position
                                        endPosition = currentInterpFunc.EndPosition;
                                        // Only the end X moves on this side, so the function keeps
                                        // its start and loses widthDiff of width.
                                        currentInterpFunc.SetPosition(currentInterpFunc.Position, new Point2D(currentInterpFunc.EndPosition.X.Sub(widthDiff), currentInterpFunc.EndPosition.Y));

                                        // stop if the end position didn't move
                                        if (endPosition.X.IsEqualTo(currentInterpFunc.EndPosition.X))
                                        {
                                            // SetPosition may refuse a move, so the position is
                                            // read back and compared rather than assumed to have
                                            // changed.
                                            performSegmentUpdate = false;
                                        }
                                        else
                                        {
                                            // record end position
                                            xEndDictionary.Add(currentInterpFunc.ComponentId, new StartXEndX(currentInterpFunc.Position.X, endPosition.X));
                                        }
                                    }

                                    // the component on the right segment is processed next
                                    prevComponent = factory.GetComponentBySegementId(nextSegment.SegmentId) as IFunctionComponent;
                                    // The component on the right segment may not be an
                                    // interpolation function; then the loop is skipped and it is
                                    // handled as the absorbing component below.
                                    prevInterpFunc = prevComponent as IInterpolationFunction;

                                    // look for further down-chain segments to resize
                                    while (performSegmentUpdate && prevInterpFunc != null && prevInterpFunc.ResizeMode == ResizeMode.OneToOne)
                                    {
                                        // get the segment for this next segment.
                                        currComponentSegment = factory.GetSegmentByComponentId(prevInterpFunc.ComponentId);
                                        // A OneToOne neighbour keeps its width and is only shifted
                                        // by widthDiff.
                                        if (!currComponentSegment.CanMoveBoundaryTo(currComponentSegment.Position.Sub(widthDiff), currComponentSegment.Width))
                                        {
                                            // segment can't move, abort
                                            performSegmentUpdate = false;
                                            // Breaking leaves any earlier shifted neighbours in
                                            // xEndDictionary, so the rollback below restores them.
                                            break;
                                        }

                                        // record new segment size
                                        xDictionary.Add(currComponentSegment.SegmentId, new StartXEndX(currComponentSegment.Position.Sub(widthDiff), currComponentSegment.Width));

                                        // move the start and end positions
                                        startPosition = prevInterpFunc.Position;
                                        // Captured before the move so it can be recorded for
                                        // rollback and compared afterwards.
                                        endPosition = prevInterpFunc.EndPosition;
                                        // Both ends move by the same amount, so the neighbour
                                        // keeps its width and its one-to-one size.
                                        prevInterpFunc.SetPosition(new Point2D(prevInterpFunc.Position.X.Sub(widthDiff), prevInterpFunc.Position.Y), new Point2D(prevInterpFunc.EndPosition.X.Sub(widthDiff), prevInterpFunc.EndPosition.Y));

                                        // stop if the start or end position didn't move
                                        if (prevInterpFunc.Position.X.IsEqualTo(startPosition.X) || prevInterpFunc.EndPosition.X.IsEqualTo(endPosition.X))
                                        {
                                            performSegmentUpdate = false;
                                            // The neighbour that failed to move is not yet
                                            // recorded, so rollback covers only neighbours that
                                            // did move.
                                            break;
                                        }

                                        // record new function position
                                        xEndDictionary.Add(prevInterpFunc.ComponentId, new StartXEndX(startPosition.X, endPosition.X));

                                        // continue on to the next one
                                        ISegmentAdapter nextSegmentAdapter = adapter.GetSegmentAdapterByIndex(currComponentSegment.Index + 1);
                                        // Reaching the last segment with only OneToOne functions
                                        // means nothing can absorb the shift, so this direction
                                        // fails.
                                        if (nextSegmentAdapter is null)
                                        {
                                            performSegmentUpdate = false;
                                            // That neighbour is already recorded in xEndDictionary
                                            // and gets rolled back.
                                            break;
                                        }
                                        prevComponent = factory.GetComponentBySegementId(nextSegmentAdapter.SegmentId) as IFunctionComponent;
                                        // The loop stops at the first component that is not a
                                        // OneToOne interpolation function; that component absorbs
                                        // the width change.
                                        prevInterpFunc = prevComponent as IInterpolationFunction;
                                    }

                                    // A null component here means the right segment held no
                                    // function component, so nothing absorbs the change and the
                                    // recorded moves are applied as they are.
                                    if (performSegmentUpdate && prevComponent != null)
                                    {
                                        // Check if we can now move the PI segment.
                                        currComponentSegment = factory.GetSegmentByComponentId(prevComponent.ComponentId);
                                        // The absorbing component starts widthDiff earlier and
                                        // grows by widthDiff, so its end boundary stays fixed.
                                        if (!currComponentSegment.CanMoveBoundaryTo(currComponentSegment.Position.Sub(widthDiff), currComponentSegment.Width.Add(widthDiff)))
                                        {
                                            // The new size is still recorded after a failure, but
                                            // the Clear below drops it.
                                            performSegmentUpdate = false;
                                        }

                                        // record new size
                                        xDictionary.Add(currComponentSegment.SegmentId, new StartXEndX(currComponentSegment.Position.Sub(widthDiff), currComponentSegment.Width.Add(widthDiff)));

                                        // move its start position as well
                                        startPosition = prevComponent.Position;
                                        // Only its start moves; its end stays, which makes it
                                        // wider by widthDiff.
                                        if (performSegmentUpdate)
                                        {
                                            prevComponent.SetPosition(new Point2D(prevComponent.Position.X.Sub(widthDiff), prevComponent.Position.Y), prevComponent.EndPosition);
                                        }

                                        // stop if the start position didn't move
                                        if (prevComponent.Position.X.IsEqualTo(startPosition.X))
                                        {
                                            // This component is not recorded in xEndDictionary, so
                                            // the rollback below does not restore its start.
                                            performSegmentUpdate = false;
                                        }
                                    }

                                    // if we failed, rollback function start and end positions modified by this loop
                                    if (!performSegmentUpdate)
                                    {
                                        // Functions are restored from the recorded X values, in
                                        // any order, because each entry holds that function's own
                                        // positions.
                                        foreach (KeyValuePair<int, StartXEndX> entry in xEndDictionary)
                                        {
                                            IFunctionComponent functionToRollback = factory.GetComponent<IFunctionComponent>(entry.Key);
                                            functionToRollback.SetPosition(
                                                new Point2D(entry.Value.StartX, functionToRollback.Position.Y),
                                                new Point2D(entry.Value.EndX, functionToRollback.EndPosition.Y));
                                        }

                                        // clean segments collection as we no longer use it
                                        xDictionary.Clear();
                                    }
                                }

                                // The left-hand pass runs when the right-hand pass failed or there
                                // is no right neighbour; a successful right-hand pass skips it.
                                if (!performSegmentUpdate || (nextSegment == null))
                                {
                                    // With no left neighbour either, performSegmentUpdate keeps
                                    // its earlier value, so a failed right pass stays failed and a
                                    // missing right neighbour leaves the flag true with nothing
                                    // recorded.
                                    if (prevSegment != null)
                                    {
                                        // Reset so a failed right-hand pass does not block the
                                        // left-hand attempt.
                                        performSegmentUpdate = true;

                                        // We're resizing the function with PIBF, so PI segments needs to be resized as well.

                                        // get the function's own segment.
                                        currComponentSegment = factory.GetSegmentByComponentId(currentInterpFunc.ComponentId);
                                        // On this side the segment's start moves right by
                                        // widthDiff and it loses that much width, keeping its end
                                        // fixed.
                                        if (!currComponentSegment.CanMoveBoundaryTo(currComponentSegment.Position.Add(widthDiff), currComponentSegment.Width.Sub(widthDiff)))
                                        {
                                            // Reached also when the right-hand pass already moved
                                            // the function end and then failed; that move was
                                            // rolled back above.
                                            performSegmentUpdate = false;
                                        }
                                        else
                                        {
                                            // record new segment
                                            xDictionary.Add(currComponentSegment.SegmentId, new StartXEndX(currComponentSegment.Position.Add(widthDiff), currComponentSegment.Width.Sub(widthDiff)));
                                        }

                                        if (performSegmentUpdate)
                                        {
                                            // move the function start X so the segment can still touch the function
                                            startPosition = currentInterpFunc.Position;
                                            // Only the start X moves here, the reverse of the
                                            // right-hand pass.
                                            currentInterpFunc.SetPosition(new Point2D(currentInterpFunc.Position.X.Add(widthDiff), currentInterpFunc.Position.Y), currentInterpFunc.EndPosition);

                                            // stop if the start position didn't move
                                            if (startPosition.X.IsEqualTo(currentInterpFunc.Position.X))
                                            {
                                                // Nothing is recorded, so the rollback below does
                                                // not touch the function.
                                                performSegmentUpdate = false;
                                            }
                                            else
                                            {
                                                // record the function position
                                                xStartDictionary.Add(currentInterpFunc.ComponentId, new StartXEndX(startPosition.X, currentInterpFunc.EndPosition.X));
                                            }
                                        }

                                        // to the left of current function is how this next one will be processed
                                        prevComponent = factory.GetComponentBySegementId(prevSegment.SegmentId) as IFunctionComponent;
                                        // Walks left with the same rule as the right-hand pass:
                                        // shift OneToOne functions and stop at the first that can
                                        // absorb.
                                        prevInterpFunc = prevComponent as IInterpolationFunction;

                                        // look for further down-chain segments to resize
                                        while (performSegmentUpdate && prevInterpFunc != null && prevInterpFunc.ResizeMode == ResizeMode.OneToOne)
                                        {
                                            // get the segment and check if we can move it one away
                                            currComponentSegment = factory.GetSegmentByComponentId(prevInterpFunc.ComponentId);
                                            // A OneToOne neighbour keeps its width and only shifts
                                            // right by widthDiff.
                                            if (!currComponentSegment.CanMoveBoundaryTo(currComponentSegment.Position.Add(widthDiff), currComponentSegment.Width))
                                            {
                                                performSegmentUpdate = false;
                                                // Breaking leaves already shifted neighbours in
                                                // xStartDictionary for the rollback below.
                                                break;
                                            }

                                            // record the new segment size
                                            xDictionary.Add(currComponentSegment.SegmentId, new StartXEndX(currComponentSegment.Position.Add(widthDiff), currComponentSegment.Width));

                                            // move the start and end position
                                            startPosition = prevInterpFunc.Position;
                                            // Captured before the move for the record and the
                                            // read-back check.
                                            endPosition = prevInterpFunc.EndPosition;
                                            // Both ends shift by the same amount so the
                                            // neighbour's width is unchanged.
                                            prevInterpFunc.SetPosition(new Point2D(prevInterpFunc.Position.X.Add(widthDiff), prevInterpFunc.Position.Y), new Point2D(prevInterpFunc.EndPosition.X.Add(widthDiff), prevInterpFunc.EndPosition.Y));

                                            // stop if the start or end position didn't move
                                            if (prevInterpFunc.Position.X.IsEqualTo(startPosition.X) || prevInterpFunc.EndPosition.X.IsEqualTo(endPosition.X))
                                            {
                                                performSegmentUpdate = false;
                                                // The failing neighbour is not recorded, so only the
                                                // functions that moved are restored.
                                                break;
                                            }

                                            // record function position
                                            xStartDictionary.Add(prevInterpFunc.ComponentId, new StartXEndX(startPosition.X, endPosition.X));

                                            // continue to the next segment
                                            ISegmentAdapter prevSegmentAdapter = adapter.GetSegmentAdapterByIndex(currComponentSegment.Index - 1);
                                            // Reaching the first segment with only OneToOne
                                            // functions leaves nothing to absorb the shift.
                                            if (prevSegmentAdapter is null)
                                            {
                                                performSegmentUpdate = false;
                                                // That neighbour is already in xStartDictionary and
                                                // is rolled back.
                                                break;
                                            }
                                            prevComponent = factory.GetComponentBySegementId(prevSegmentAdapter.SegmentId) as IFunctionComponent;
                                            // A component that is not a OneToOne interpolation
                                            // function ends the loop and absorbs the change.
                                            prevInterpFunc = prevComponent as IInterpolationFunction;
                                        }

                                        // if we're able to go as far as the left segment, we need to resize it
                                        if (performSegmentUpdate && prevComponent != null)
                                        {
                                            // Check if we can now move the PI segment.
                                            currComponentSegment = factory.GetSegmentByComponentId(prevComponent.ComponentId);
                                            // The absorbing segment keeps its start and grows by
                                            // widthDiff, ending where the shifted chain now
                                            // starts.
                                            if (!currComponentSegment.CanMoveBoundaryTo(currComponentSegment.Position, currComponentSegment.Width.Add(widthDiff)))
                                            {
                                                // Still recorded below, but the Clear in the
                                                // rollback drops it.
                                                performSegmentUpdate = false;
                                            }

                                            // record the PI segment position
                                            xDictionary.Add(currComponentSegment.SegmentId, new StartXEndX(currComponentSegment.Position, currComponentSegment.Width.Add(widthDiff)));

                                            // move PI segment end to the right
                                            endPosition = prevComponent.EndPosition;
                                            // Only its end moves right, so it widens by widthDiff.
                                            if (performSegmentUpdate)
                                            {
                                                prevComponent.SetPosition(
                                                    prevComponent.Position,
                                                    new Point2D(prevComponent.EndPosition.X.Add(widthDiff), prevComponent.EndPosition.Y));
                                            }

                                            // stop if the end position didn't move
                                            if (prevComponent.EndPosition.X.IsEqualTo(endPosition.X))
                                            {
                                                // This component is not recorded in
                                                // xStartDictionary, so the rollback below does not
                                                // restore its end.
                                                performSegmentUpdate = false;
                                            }
                                        }

                                        // rollback function positions if we can't resize all the way
                                        if (!performSegmentUpdate)
                                        {
                                            // Restores every start-side move recorded in this pass
                                            // from the stored X values.
                                            foreach (KeyValuePair<int, StartXEndX> entry in xStartDictionary)
                                            {
                                                IFunctionComponent functionToRollback = factory.GetComponent<IFunctionComponent>(entry.Key);
                                                // Y is taken from the current position, so this
                                                // rollback restores only X.
                                                functionToRollback.SetPosition(
                                                    new Point2D(entry.Value.StartX, functionToRollback.Position.Y),
                                                    new Point2D(entry.Value.EndX, functionToRollback.EndPosition.Y));
                                            }

                                            // clear the segments because they're no longer needed
                                            xDictionary.Clear();
                                        }
                                    }
                                }

                                // Segment boundaries are moved only now, after every function move
                                // in the chosen direction succeeded, so a failure never leaves
                                // segments half moved.
                                if (performSegmentUpdate)
                                {
                                    // if the height doesn't change, the resize is complete
                                    if (heightDiff.IsEqualTo(0))
                                    {
                                        // If a height change follows, the mode is set only after
                                        // it succeeds, so a failed height change leaves the mode
                                        // as it was.
                                        currentInterpFunc.ResizeMode = defaultResizeKind;
                                    }

                                    // apply captured changes
                                    foreach (int detectedSegments in xDictionary.Keys)
                                    {
                                        // StartX holds the new position and EndX the new width
                                        // here, as recorded above.
                                        StartXEndX detectedObject = xDictionary[detectedSegments];
                                        // Applied while IsModelUpdateActive is off, so the moves
                                        // do not trigger recalculation until the finally block.
                                        factory.GetSegment(detectedSegments).MoveBoundary(detectedObject.StartX, detectedObject.EndX);
                                    }

                                    // Reached only when the width pass succeeded.
                                    commandResult.ExecutionState = ExecutionState.NotExecuted; // ParentAdapterPresenter will automatically refresh for us
                                }
                                else
                                {
                                    // The width failure is reported here; the height pass below is
                                    // skipped because performSegmentUpdate is false.
                                    dialogService.ShowMessage(adapter.OverrideControlSuspendUpdate, view, Resource.ResourceString03, MessageType.Error);
                                }
                            }

                            // the height is checked on the second pass, so the width gets applied and results will still get reverted
                            if (performSegmentUpdate && (!heightDiff.IsEqualTo(0)))
                            {
                                // update function height to _original_ height
                                upperLowerBoundaryDiff = interpFuncAdapter.UpperBound.Sub(interpFuncAdapter.LowerBound);
                                // Recomputed from the adapter after the width pass, because the
                                // bounds may have changed since the first value was taken.
                                heightDiff = upperLowerBoundaryDiff.Sub(currentInterpFunc.OriginalHeight);
                                // Only the upper bound moves, so the lower bound stays fixed and
                                // the span becomes the original height.
                                currentInterpFunc.UpperBound = currentInterpFunc.UpperBound.Sub(heightDiff);

                                // find and process segments on function's boundaries
                                ISegmentAdapter currSegment = adapter.GetSegmentAdapter(adapter.GetSegmentIdByComponentId(currentInterpFunc.ComponentId));

                                // left neighbour
                                if (currSegment.LeftSegmentAdapter != null && currSegment.Index > currSegment.LeftSegmentAdapter.Index)
                                {
                                    // get PI segment and move the end position to match the function's start
                                    IFunctionComponent leftSegment = factory.GetComponentBySegementId(currSegment.LeftSegmentAdapter.SegmentId) as IFunctionComponent;
                                    // A left segment without a function component is left alone.
                                    if (leftSegment != null)
                                    {
                                        // difference in positions so we know if we need to move the pi segment
                                        INumber originalYDifference = currentInterpFunc.Position.Y.Sub(leftSegment.EndPosition.Y);

                                        // previous end position, to check whether it moved
                                        IPoint prevPos = leftSegment.EndPosition;

                                        // only move PI segment if we're not trying to set the start y pos to the current value
                                        if (!originalYDifference.IsEqualTo(0))
                                        {
                                            // Recorded before the move so a later failure on
                                            // either side can restore it.
                                            heightComponentPosSet.Add(new Tuple<int, IPoint, IPoint>(leftSegment.ComponentId, leftSegment.Position, leftSegment.EndPosition));
                                            // The left component's end is snapped to the
                                            // function's new start so the curve stays joined.
                                            leftSegment.SetPosition(leftSegment.Position, currentInterpFunc.Position);

                                            // if the end position didn't move, the height change fails
                                            if (leftSegment.EndPosition.Y.IsEqualTo(prevPos.Y))
                                            {
                                                // The left component could not follow, so the height
                                                // change is abandoned.
                                                heightUpdateFailed = true;

                                                // if we moved a pi element along with it, set the values back because we're rolling it all back
                                                foreach (Tuple<int, IPoint, IPoint> componentRecord in heightComponentPosSet)
                                                {
                                                    // Restores start and end, including Y, for every
                                                    // component moved in this height pass.
                                                    factory.GetComponent<IFunctionComponent>(componentRecord.Item1)
                                                        .SetPosition(componentRecord.Item2, componentRecord.Item3);
                                                }

                                                // Cleared so the right-hand check does not restore
                                                // the same components again.
                                                heightComponentPosSet.Clear();
                                            }
                                        }
                                    }
                                }

                                // Skipped after a left-hand failure because everything is already
                                // being rolled back.
                                if (!heightUpdateFailed && currSegment.RightSegmentAdapter != null && currSegment.Index < currSegment.RightSegmentAdapter.Index)
                                {
                                    // get pi segment and process it
                                    IFunctionComponent rightSegment = factory.GetComponentBySegementId(currSegment.RightSegmentAdapter.SegmentId) as IFunctionComponent;
                                    // A right segment without a function component is left alone.
                                    if (rightSegment != null)
                                    {
                                        // Zero means the right component already starts at the
                                        // function's end height.
                                        INumber originalYDifference = currentInterpFunc.EndPosition.Y.Sub(rightSegment.Position.Y);
                                        // Captured to detect whether SetPosition moved the start.
                                        IPoint prevPos = rightSegment.Position;

                                        // only move PI segment if we're not trying to set the end y pos to the current value
                                        if (!originalYDifference.IsEqualTo(0))
                                        {
                                            // Recorded before moving so both sides can be undone
                                            // together.
                                            heightComponentPosSet.Add(new Tuple<int, IPoint, IPoint>(rightSegment.ComponentId, rightSegment.Position, rightSegment.EndPosition));
                                            // The right component's start is snapped to the
                                            // function's new end.
                                            rightSegment.SetPosition(currentInterpFunc.EndPosition, rightSegment.EndPosition);

                                            // if the start position didn't move, the height change fails
                                            if (rightSegment.Position.Y.IsEqualTo(prevPos.Y))
                                            {
                                                // The right component could not follow, so the
                                                // height change fails and every component moved in
                                                // this pass is restored.
                                                heightUpdateFailed = true;
                                                foreach (Tuple<int, IPoint, IPoint> componentRecord in heightComponentPosSet)
                                                {
                                                    factory.GetComponent<IFunctionComponent>(componentRecord.Item1)
                                                        .SetPosition(componentRecord.Item2, componentRecord.Item3);
                                                }

                                                // Cleared so the restore is not applied twice.
                                                heightComponentPosSet.Clear();
                                            }
                                        }
                                    }
                                }

                                // A failed height change also undoes the width pass, so the
                                // command either applies both changes or neither.
                                if (heightUpdateFailed)
                                {
                                    // roll back function positions changed on the left
                                    if (xStartDictionary.Count > 0)
                                    {
                                        // Restores X values moved by the left-hand width pass.
                                        foreach (KeyValuePair<int, StartXEndX> entry in xStartDictionary)
                                        {
                                            IFunctionComponent functionToRollback = factory.GetComponent<IFunctionComponent>(entry.Key);
                                            // Y comes from the current position, which the height
                                            // restore has already set back.
                                            functionToRollback.SetPosition(
                                                new Point2D(entry.Value.StartX, functionToRollback.Position.Y),
                                                new Point2D(entry.Value.EndX, functionToRollback.EndPosition.Y));
                                        }
                                    }

                                    // roll back function positions changed on the right
                                    if (xEndDictionary.Count > 0)
                                    {
                                        // Restores X values moved by the right-hand width pass.
                                        foreach (KeyValuePair<int, StartXEndX> entry in xEndDictionary)
                                        {
                                            IFunctionComponent functionToRollback = factory.GetComponent<IFunctionComponent>(entry.Key);
                                            // X is taken from the record and Y from the current
                                            // position.
                                            functionToRollback.SetPosition(
                                                new Point2D(entry.Value.StartX, functionToRollback.Position.Y),
                                                new Point2D(entry.Value.EndX, functionToRollback.EndPosition.Y));
                                        }
                                    }

                                    // restore the height
                                    currentInterpFunc.UpperBound = originalInterpFuncUpperBound;
                                    // Multiplying by zero keeps the INumber type, so the result
                                    // reports zero change after a rollback.
                                    widthDiff = widthDiff.Mul(0);
                                    heightDiff = heightDiff.Mul(0);

                                    // tell the user the resize failed
                                    dialogService.ShowMessage(adapter.OverrideControlSuspendUpdate, view, Resource.ResourceString03, MessageType.Error);
                                }
                                else
                                {
                                    // Both the width and height changes succeeded, so the mode is
                                    // switched.
                                    currentInterpFunc.ResizeMode = defaultResizeKind;
                                    commandResult.ExecutionState = ExecutionState.NotExecuted;
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs on every path out of try, including exceptions, so components never
                        // stay with model updates switched off.
                        foreach (IComponent component in factory.GetComponents<IComponent>())
                        {
                            // allow segments and boundaries to be recalculated again
                            component.IsModelUpdateActive = true;
                        }
                    }
                }
                else
                {
                    // Else we're going from one to one to not one to one, safe to do this.
                    currentInterpFunc.ResizeMode = defaultResizeKind;
                    // Going from OneToOne to NotOneToOne needs no fitting, so the diffs stay zero.
                    commandResult.ExecutionState = ExecutionState.NotExecuted; // ParentAdapterPresenter will automatically refresh for us
                }

                // Reached after every path inside the block, including a resize that failed and
                // was rolled back.
                commandResult.ResultParameters.Add(ParameterName.GraphicalObjectId, graphicalObjectId);
                // The reported mode is the one before the command, so a caller can switch back to
                // it.
                var isOneToOne = originalResizeMode == ResizeMode.OneToOne;
                commandResult.ResultParameters.Add(ParameterName.IsOneToOne, isOneToOne);
                // Despite the parameter name, this holds the whole old start point, not just its
                // X.
                commandResult.ResultParameters.Add(ParameterName.StartPosX, originalPos);
                // Despite the parameter name, this holds the whole old end point.
                commandResult.ResultParameters.Add(ParameterName.EndPosX, originalEndPos);
                // This parameter carries the width diff, not a Y position; it is zero when nothing
                // was resized.
                commandResult.ResultParameters.Add(ParameterName.StartPosY, widthDiff);
                // This parameter carries the height diff; it is zero when nothing was resized.
                commandResult.ResultParameters.Add(ParameterName.EndPosY, heightDiff);
            }

            // Returned with no result parameters when the id has no interpolation function.
            return commandResult;
        }
    }
}
