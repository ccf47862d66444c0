/*
 * Restores graph pieces described by a list of RemovedElementsInfo entries. For each entry it
 * finds the segment that now covers the piece's span and makes room by shifting a run of
 * proportional neighbours or by trimming that segment. It then re-adds the saved segment and
 * function and rewrites velocity, acceleration and jerk boundary conditions at the joins. The
 * handler reads two command arguments, the entry list and a ComponentStates dictionary, and
 * changes the shared model obtained from AppStateManager. Model updates and margin synchronization
 * are off during the pass and are switched back on in a finally block; the handler returns the
 * restored component ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lanrovel.Motion.Implementations.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    /// <summary>
    /// Graph editor presenter implementation for parent graph.
    /// </summary>
    /// <seealso cref="CorePresenter" />
    /// <seealso cref="Lanrovel.Motion.Contracts.Presenter.Presenters.IParentGraphPresenter" />
    public partial class ParentGraphPresenter : CorePresenter, Contracts.Presenter.Presenters.IParentGraphPresenter, Contracts.EditorFacade.IPresenter
    {
        /// <summary>
        /// Handler bound to the "RemoveGraphicalObject" user-interaction command; view and context
        /// are not read, which is why the unused-parameter warning is suppressed. commandArguments
        /// must hold a List&lt;RemovedElementsInfo&gt; under RemovedElementsInfo and a
        /// Dictionary&lt;int, ComponentState&gt; under ComponentStates, otherwise the indexer or
        /// the casts throw before or during the pass.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("RemoveGraphicalObject", Contracts.Presenter.CommandHandlerType.UserInteraction)]
        private Contracts.Presenter.ICommandResult RemoveGraphicalObject2(Contracts.EditorFacade.IView view,
            Dictionary<Contracts.Presenter.ParameterName, object> commandArguments,
            Contracts.Presenter.CommandContext context)
        {
            CommandResult result = new CommandResult();
            // The same model factory is used for every lookup and mutation below, so segments and
            // components added for one entry are visible to the lookups made for the next entry.
            Contracts.Model.IModelFactory modelFactory = AppStateManager.GetModel<Contracts.Model.IModelFactory>();
            // Direct cast to the concrete GraphAdapter, so an adapter of another IGraphAdapter
            // type makes this throw InvalidCastException before anything is changed.
            GraphAdapter graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<Contracts.Presenter.Adapters.IGraphAdapter>();
            // Collects the component id of each processed entry; it is returned to the caller as
            // RemovedElementsIds.
            List<int> removedComponentIds = new List<int>();
            List<RemovedElementsInfo> removedElementInfoCollection =
                (List<RemovedElementsInfo>)commandArguments[Contracts.Presenter.ParameterName.RemovedElementsInfo];

            // Everything from here runs with updates suspended; the finally block re-enables them
            // even if a lookup or cast throws, although the exception still propagates and no
            // result is returned.
            try
            {
                // Disable model update for all components
                foreach (Contracts.Model.Functions.IComponent function in
                    (modelFactory.GetComponents<Contracts.Model.Functions.IComponent>()))
                {
                    // Only components present at this point are switched off; the restored
                    // function is added later and is switched off separately after it is attached.
                    function.IsModelUpdateActive = false;
                }

                // Disable margin synchronization
                modelFactory.IsMarginSynchronizationActive = false;

                // List<T>.Reverse works in place, so the list stored in commandArguments is
                // reordered too and entries are handled last-recorded first.
                removedElementInfoCollection.Reverse();

                foreach (RemovedElementsInfo removedElementInfo in removedElementInfoCollection)
                {
                    // A fresh sync helper per entry; it only receives a segment once the entry's
                    // segment has been re-added to the model.
                    BothSegmentsSyncCapture segmentSync = new BothSegmentsSyncCapture();
                    Contracts.Presenter.Adapters.ISegmentAdapter removeGraphicalObject =
                        graphAdapter.GetSegmentAdapterByIndex(removedElementInfo.SegmentIndex);

                    // When no segment adapter exists at the recorded index, the one at the
                    // previous index is tried; if that also fails, the entry is skipped but its id
                    // is still recorded at the end of the loop.
                    if (removeGraphicalObject == null)
                    {
                        removeGraphicalObject = graphAdapter.GetSegmentAdapterByIndex(removedElementInfo.SegmentIndex - 1);
                    }

                    segmentSync.Segment = null;

                    Contracts.Model.Functions.IFunctionComponent parentFunction = null;
                    Contracts.Model.Functions.IFunctionComponent restoredFunction = null;

                    if (removeGraphicalObject != null)
                    {
                        // The parent segment is the one that currently spans the removed piece's
                        // range: normally the segment at the recorded index, or its left neighbour
                        // when the piece ended exactly where that segment starts.
                        Contracts.Model.Functions.ISegment currentSegment = modelFactory.GetSegment(removeGraphicalObject.SegmentId);
                        Contracts.Model.Functions.ISegment parentSegment = currentSegment;

                        if (removedElementInfo.Segment.EndPosition.IsEqualTo(currentSegment.Position))
                        {
                            parentSegment = currentSegment.LeftSegment;
                        }

                        // The 'as' cast leaves parentFunction null for components that are not
                        // function components; the proportional branch then is not taken because
                        // the interpolation cast below is also null.
                        parentFunction = modelFactory.GetComponentBySegementId(parentSegment.SegmentId) as Contracts.Model.Functions.IFunctionComponent;

                        Contracts.Model.Functions.ScaledFunctions.IInterpolationFunction parentInterpolationFunction =
                            parentFunction as Contracts.Model.Functions.ScaledFunctions.IInterpolationFunction;

                        // bwd lists pair each collected function with its order relative to the
                        // parent (parent 0, right neighbours 1, 2, …, left neighbours -1, -2, …);
                        // tp lists pair the component id with its vertical jump (end Y minus start
                        // Y).
                        List<Tuple<Contracts.Model.Functions.IComponent, int>> bwdRightFunctionCollection = new List<Tuple<Contracts.Model.Functions.IComponent, int>>();
                        List<Tuple<Contracts.Model.Functions.IComponent, int>> bwdLeftFunctionCollection = new List<Tuple<Contracts.Model.Functions.IComponent, int>>();

                        // Anchors: the first non-proportional function met on each side of the
                        // run; they absorb the width change when the run is shifted.
                        Contracts.Model.Functions.IComponent nextRightFunction = null;
                        Contracts.Model.Functions.IComponent previousLeftFunction = null;

                        List<Tuple<int, Contracts.Math.INumber>> tpLeftFunctionCollection = new List<Tuple<int, Contracts.Math.INumber>>();
                        List<Tuple<int, Contracts.Math.INumber>> tpRightFunctionCollection = new List<Tuple<int, Contracts.Math.INumber>>();

                        DiscreteObjectAdapter discreteObjectAdapter;
                        Contracts.Model.Functions.IVelocityStartFunction velocityControlledParentInterpolationFunction;
                        Contracts.Model.Functions.IAccelerationStartAdjustable accelerationControlledParentInterpolationFunction;
                        Contracts.Model.Functions.IJerkStartAdjustable jerkControlledParentInterpolationFunction;
                        Contracts.Model.Functions.IVelocityEndFunction velocityControlledLeftInterpolationFunction;
                        Contracts.Model.Functions.IAccelerationEndAdjustable accelerationControlledLeftInterpolationFunction;
                        Contracts.Model.Functions.IJerkEndAdjustable jerkControlledLeftInterpolationFunction;
                        Contracts.Model.Functions.IVelocityStartFunction velocityControlledInterpolationFunction;
                        Contracts.Model.Functions.IVelocityEndFunction velocityControlledRightInterpolationFunction;
                        Contracts.Model.Functions.IAccelerationStartAdjustable accelerationControlledInterpolationFunction;
                        Contracts.Model.Functions.IAccelerationEndAdjustable accelerationControlledRightInterpolationFunction;
                        Contracts.Model.Functions.IJerkStartAdjustable jerkControlledInterpolationFunction;
                        Contracts.Model.Functions.IJerkEndAdjustable jerkControlledRightInterpolationFunction;

                        // Proportional path: the parent and every proportional neighbour found are
                        // switched to SingleSegment while positions are rewritten; the chain loops
                        // below set each one they move back to Proportional.
                        if (parentInterpolationFunction != null && parentInterpolationFunction.ResizeMode == Contracts.Model.ResizeMode.Proportional)
                        {
                            parentInterpolationFunction.ResizeMode = Contracts.Model.ResizeMode.SingleSegment;
                            if (parentSegment.RightSegment != null)
                            {
                                var rightSegment = parentSegment.RightSegment;

                                int rightIndex = 1;

                                // Walks right until the first function that is not a proportional
                                // interpolation function, which becomes nextRightFunction; the
                                // index check stops the walk if the chain does not keep
                                // increasing.
                                while (rightSegment != null && rightSegment.Index > parentSegment.Index)
                                {
                                    Contracts.Model.Functions.IComponent function = modelFactory.GetComponentBySegementId(rightSegment.SegmentId);
                                    Contracts.Model.Functions.ScaledFunctions.IInterpolationFunction scaledFunction =
                                        function as Contracts.Model.Functions.ScaledFunctions.IInterpolationFunction;

                                    if (scaledFunction != null && scaledFunction.ResizeMode == Contracts.Model.ResizeMode.Proportional)
                                    {
                                        var mathematicalObject = function as Contracts.Model.Functions.IFunctionComponent;

                                        // Vertical jump of this function, recorded so that after
                                        // its start Y changes its end can be placed the same
                                        // distance above or below.
                                        Contracts.Math.INumber bwdJumpY = mathematicalObject.EndPosition.Y.Sub(mathematicalObject.Position.Y);

                                        tpRightFunctionCollection.Add(new Tuple<int, Contracts.Math.INumber>(scaledFunction.ComponentId, bwdJumpY));
                                        bwdRightFunctionCollection.Add(new Tuple<Contracts.Model.Functions.IComponent, int>(scaledFunction, rightIndex));

                                        scaledFunction.ResizeMode = Contracts.Model.ResizeMode.SingleSegment;

                                        rightSegment = rightSegment.RightSegment;
                                        rightIndex++;
                                    }
                                    else
                                    {
                                        nextRightFunction = function;
                                        break;
                                    }
                                }
                            }

                            // The left side is scanned when the right side found no anchor or the
                            // restored piece does not start at the parent's start.
                            // That covers a run of proportional functions that reaches the right
                            // edge of the graph.
                            if ((nextRightFunction == null || !removedElementInfo.Segment.Position.IsEqualTo(parentSegment.Position)) && parentSegment.LeftSegment != null)
                            {
                                var leftSegment = parentSegment.LeftSegment;

                                int leftIndex = -1;

                                // Mirror of the right scan: walks left collecting proportional
                                // functions with indices -1, -2, … until a non-proportional
                                // function becomes previousLeftFunction.
                                while (leftSegment != null && leftSegment.Index < parentSegment.Index)
                                {
                                    Contracts.Model.Functions.IComponent function = modelFactory.GetComponentBySegementId(leftSegment.SegmentId);
                                    Contracts.Model.Functions.ScaledFunctions.IInterpolationFunction scaledFunction =
                                        function as Contracts.Model.Functions.ScaledFunctions.IInterpolationFunction;

                                    if (scaledFunction != null && scaledFunction.ResizeMode == Contracts.Model.ResizeMode.Proportional)
                                    {
                                        var mathematicalObject = function as Contracts.Model.Functions.IFunctionComponent;

                                        Contracts.Math.INumber bwdJumpY = mathematicalObject.EndPosition.Y.Sub(mathematicalObject.Position.Y);

                                        tpLeftFunctionCollection.Add(new Tuple<int, Contracts.Math.INumber>(scaledFunction.ComponentId, bwdJumpY));
                                        bwdLeftFunctionCollection.Add(new Tuple<Contracts.Model.Functions.IComponent, int>(scaledFunction, leftIndex));

                                        scaledFunction.ResizeMode = Contracts.Model.ResizeMode.SingleSegment;

                                        leftSegment = leftSegment.LeftSegment;
                                        leftIndex = leftIndex - 1;
                                    }
                                    else
                                    {
                                        previousLeftFunction = function;
                                        break;
                                    }
                                }
                            }

                            // Flags record whether the parent was already added as item 0 on one
                            // side, so the branches below do not add it twice.
                            bool isFirstInterpolationFunctionOnRightSide = false;
                            bool isFirstInterpolationFunctionOnLeftSide = false;

                            // When the piece covers exactly the parent's span, the parent is
                            // queued on the right side if a right anchor exists, else on the left
                            // side if a left anchor exists.
                            if (removedElementInfo.Segment.Position.IsEqualTo(parentSegment.Position) &&
                                removedElementInfo.Segment.EndPosition.IsEqualTo(parentSegment.EndPosition))
                            {
                                if (parentInterpolationFunction != null && nextRightFunction != null)
                                {
                                    tpRightFunctionCollection.Add(new Tuple<int, Contracts.Math.INumber>(parentInterpolationFunction.ComponentId,
                                           parentInterpolationFunction.EndPosition.Y.Sub(parentInterpolationFunction.Position.Y)));
                                    bwdRightFunctionCollection.Add(new Tuple<Contracts.Model.Functions.IComponent, int>(parentInterpolationFunction, 0));
                                    isFirstInterpolationFunctionOnRightSide = true;
                                }
                                else if (parentInterpolationFunction != null && previousLeftFunction != null)
                                {
                                    tpLeftFunctionCollection.Add(new Tuple<int, Contracts.Math.INumber>(parentInterpolationFunction.ComponentId,
                                           parentInterpolationFunction.EndPosition.Y.Sub(parentInterpolationFunction.Position.Y)));
                                    bwdLeftFunctionCollection.Add(new Tuple<Contracts.Model.Functions.IComponent, int>(parentInterpolationFunction, 0));
                                    isFirstInterpolationFunctionOnLeftSide = true;
                                }
                            }

                            // Right shift: the piece starts at the parent's start, so the parent
                            // and its proportional run move right by the piece's width and the
                            // right anchor absorbs the difference.
                            if (removedElementInfo.Segment.Position.IsEqualTo(parentSegment.Position) && nextRightFunction != null)
                            {
                                if (!isFirstInterpolationFunctionOnRightSide)
                                {
                                    // Piece only partly overlaps the parent here, so the parent is
                                    // queued now; parentInterpolationFunction is non-null because
                                    // this code is inside the proportional branch.
                                    tpRightFunctionCollection.Add(new Tuple<int, Contracts.Math.INumber>(parentInterpolationFunction.ComponentId,
                                        parentInterpolationFunction.EndPosition.Y.Sub(parentInterpolationFunction.Position.Y)));
                                    bwdRightFunctionCollection.Add(new Tuple<Contracts.Model.Functions.IComponent, int>(parentInterpolationFunction, 0));
                                }

                                Contracts.Model.Functions.IFunctionComponent mathematicalObject = removedElementInfo.MathematicalObject;
                                // deltaY carries the Y where the next shifted function must start;
                                // the chain begins at the restored piece's end Y so the curve
                                // stays continuous.
                                Contracts.Math.INumber deltaY = removedElementInfo.MathematicalObject.EndPosition.Y;
                                List<Tuple<Contracts.Model.Functions.ISegment, Contracts.Math.INumber, Contracts.Math.INumber>> bwdList =
                                    new List<Tuple<Contracts.Model.Functions.ISegment, Contracts.Math.INumber, Contracts.Math.INumber>>();

                                // Example: a piece at x 2..5 gives width 3, so a parent currently
                                // at 2..6 is moved to 5..9.
                                Contracts.Math.INumber width = removedElementInfo.Segment.EndPosition.Sub(removedElementInfo.Segment.Position);

                                // Ascending order puts the parent (0) first, then right neighbours
                                // 1, 2, …, so each function is placed after the one to its left.
                                bwdRightFunctionCollection = bwdRightFunctionCollection.OrderBy(item => item.Item2).ToList();

                                foreach (Tuple<Contracts.Model.Functions.IComponent, int> bwdItem in bwdRightFunctionCollection)
                                {
                                    Contracts.Model.Functions.ScaledFunctions.IInterpolationFunction scaledItem =
                                        bwdItem.Item1 as Contracts.Model.Functions.ScaledFunctions.IInterpolationFunction;

                                    // Starts at zero (a value minus itself) and is replaced by the
                                    // recorded jump when the component id is found in
                                    // tpRightFunctionCollection.
                                    Contracts.Math.INumber deltaJumpY = bwdItem.Item1.Position.Y.Sub(bwdItem.Item1.Position.Y);

                                    foreach (Tuple<int, Contracts.Math.INumber> tpItem in tpRightFunctionCollection)
                                    {
                                        if (tpItem.Item1 == bwdItem.Item1.ComponentId)
                                        {
                                            deltaJumpY = tpItem.Item2;
                                            break;
                                        }
                                    }

                                    Contracts.Math.INumber startXPos = scaledItem.Position.X.Add(width);
                                    Contracts.Math.INumber endXPos = scaledItem.EndPosition.X.Add(width);

                                    // Start Y is the running deltaY and end Y adds the recorded
                                    // jump; e.g. deltaY 10 and jump 4 place the function from Y 10
                                    // to 14.
                                    scaledItem.SetPosition(new Contracts.Math.Point2D(startXPos, deltaY), new Contracts.Math.Point2D(endXPos, deltaY.Add(deltaJumpY)));

                                    bwdList.Add(new Tuple<Contracts.Model.Functions.ISegment, Contracts.Math.INumber, Contracts.Math.INumber>
                                         (modelFactory.GetSegmentByComponentId(bwdItem.Item1.ComponentId), startXPos, endXPos.Sub(startXPos)));

                                    // The next function in the chain starts where this one ends,
                                    // e.g. at Y 14 after the example above.
                                    deltaY = scaledItem.EndPosition.Y;

                                    scaledItem.ResizeMode = Contracts.Model.ResizeMode.Proportional;
                                    // Tracks the last moved function; the anchor's start is taken
                                    // from it below.
                                    mathematicalObject = bwdItem.Item1 as Contracts.Model.Functions.IFunctionComponent;
                                }

                                Contracts.Model.Functions.IFunctionComponent nextRightMathematicalObject =
                                    nextRightFunction as Contracts.Model.Functions.IFunctionComponent;

                                // The right anchor keeps its end point and only its start moves to
                                // the end of the shifted run, so it shrinks by the width the run
                                // gained; in the example its start becomes x 9.
                                Contracts.Math.INumber nextRightStartX = mathematicalObject.EndPosition.X;
                                Contracts.Math.INumber nextRightEndX = nextRightMathematicalObject.EndPosition.X;

                                nextRightMathematicalObject.SetPosition(
                                    new Contracts.Math.Point2D(nextRightStartX, mathematicalObject.EndPosition.Y),
                                    nextRightMathematicalObject.EndPosition);

                                bwdList.Add(new Tuple<Contracts.Model.Functions.ISegment, Contracts.Math.INumber, Contracts.Math.INumber>
                                     (modelFactory.GetSegmentByComponentId(nextRightFunction.ComponentId),
                                     nextRightStartX, nextRightEndX.Sub(nextRightStartX)));

                                // Boundaries are applied in segment index order, left to right,
                                // whatever order the entries were queued in.
                                bwdList = bwdList.OrderBy(item => item.Item1.Index).ToList();

                                foreach (Tuple<Contracts.Model.Functions.ISegment, Contracts.Math.INumber, Contracts.Math.INumber> item in bwdList)
                                {
                                    item.Item1.MoveBoundary(item.Item2, item.Item3);
                                }
                            }
                            else if (removedElementInfo.Segment.EndPosition.IsEqualTo(parentSegment.EndPosition) && previousLeftFunction != null)
                            {
                                // Functions collected by the right scan are not moved in this
                                // branch, so their Proportional mode is restored here.
                                foreach (Tuple<Contracts.Model.Functions.IComponent, int> rightItem in bwdRightFunctionCollection)
                                {
                                    ((Contracts.Model.Functions.ScaledFunctions.IInterpolationFunction)rightItem.Item1).ResizeMode = Contracts.Model.ResizeMode.Proportional;
                                }

                                if (!isFirstInterpolationFunctionOnLeftSide)
                                {
                                    tpLeftFunctionCollection.Add(new Tuple<int, Contracts.Math.INumber>(parentInterpolationFunction.ComponentId,
                                        parentInterpolationFunction.EndPosition.Y.Sub(parentInterpolationFunction.Position.Y)));
                                    bwdLeftFunctionCollection.Add(new Tuple<Contracts.Model.Functions.IComponent, int>(parentInterpolationFunction, 0));
                                }

                                Contracts.Model.Functions.IFunctionComponent mathematicalObject = removedElementInfo.MathematicalObject;
                                // Here deltaY carries the Y where the next function must end,
                                // starting at the restored piece's start Y.
                                Contracts.Math.INumber deltaY = removedElementInfo.MathematicalObject.Position.Y;
                                List<Tuple<Contracts.Model.Functions.ISegment, Contracts.Math.INumber, Contracts.Math.INumber>> fwdList =
                                    new List<Tuple<Contracts.Model.Functions.ISegment, Contracts.Math.INumber, Contracts.Math.INumber>>();

                                Contracts.Math.INumber width = removedElementInfo.Segment.EndPosition.Sub(removedElementInfo.Segment.Position);

                                // Descending order puts the parent (0) first, then -1, -2, …, so
                                // the chain is laid out from the piece leftwards.
                                bwdLeftFunctionCollection = bwdLeftFunctionCollection.OrderByDescending(item => item.Item2).ToList();

                                foreach (Tuple<Contracts.Model.Functions.IComponent, int> bwdItem in bwdLeftFunctionCollection)
                                {
                                    Contracts.Model.Functions.ScaledFunctions.IInterpolationFunction scaledItem =
                                        bwdItem.Item1 as Contracts.Model.Functions.ScaledFunctions.IInterpolationFunction;

                                    Contracts.Math.INumber deltaJumpY = bwdItem.Item1.Position.Y.Sub(bwdItem.Item1.Position.Y);

                                    foreach (Tuple<int, Contracts.Math.INumber> tpItem in tpLeftFunctionCollection)
                                    {
                                        if (tpItem.Item1 == bwdItem.Item1.ComponentId)
                                        {
                                            deltaJumpY = tpItem.Item2;
                                            break;
                                        }
                                    }

                                    {
                                        // Example: width 3 moves a parent at x 5..9 to 2..6.
                                        Contracts.Math.INumber startXPos = scaledItem.Position.X.Sub(width);

                                        {
                                            Contracts.Math.INumber endXPos = scaledItem.EndPosition.X.Sub(width);

                                            // End Y is the running deltaY and start Y subtracts
                                            // the recorded jump, e.g. deltaY 10 and jump 4 give Y
                                            // 6 to 10.
                                            scaledItem.SetPosition(new Contracts.Math.Point2D(startXPos, deltaY.Sub(deltaJumpY)),
                                            new Contracts.Math.Point2D(endXPos, deltaY));

                                            fwdList.Add(new Tuple<Contracts.Model.Functions.ISegment, Contracts.Math.INumber, Contracts.Math.INumber>
                                                (modelFactory.GetSegmentByComponentId(bwdItem.Item1.ComponentId), startXPos, endXPos.Sub(startXPos)));

                                            // The next function to the left must end where this
                                            // one starts.
                                            deltaY = scaledItem.Position.Y;

                                            scaledItem.ResizeMode = Contracts.Model.ResizeMode.Proportional;
                                            mathematicalObject = bwdItem.Item1 as Contracts.Model.Functions.IFunctionComponent;
                                        }
                                    }
                                }

                                Contracts.Model.Functions.IFunctionComponent previousMathematicalObject = previousLeftFunction as Contracts.Model.Functions.IFunctionComponent;

                                Contracts.Math.INumber previousStartX = previousMathematicalObject.Position.X;
                                // The left anchor keeps its start and its end is pulled to the
                                // start of the last shifted function, so it shrinks by the width
                                // the run moved left.
                                Contracts.Math.INumber prevEndX = mathematicalObject.Position.X;

                                previousMathematicalObject.SetPosition(previousMathematicalObject.Position, new Contracts.Math.Point2D(prevEndX, mathematicalObject.Position.Y));

                                fwdList.Add(new Tuple<Contracts.Model.Functions.ISegment, Contracts.Math.INumber, Contracts.Math.INumber>
                                    (modelFactory.GetSegmentByComponentId(previousLeftFunction.ComponentId),
                                      previousStartX, prevEndX.Sub(previousStartX)));
                                // Applied left to right by segment index, as on the right-shift
                                // path.
                                fwdList = fwdList.OrderBy(item => item.Item1.Index).ToList();

                                foreach (Tuple<Contracts.Model.Functions.ISegment, Contracts.Math.INumber, Contracts.Math.INumber> item in fwdList)
                                {
                                    item.Item1.MoveBoundary(item.Item2, item.Item3);
                                }
                            }
                        }
                        else
                        {
                            // Non-proportional path: the parent itself is trimmed to free the
                            // piece's span; a piece that touches neither end of the parent leaves
                            // it unchanged.
                            Contracts.Model.Functions.IFunctionComponent removedFunction = modelFactory.GetComponentBySegementId(parentSegment.SegmentId) as Contracts.Model.Functions.IFunctionComponent;
                            Contracts.Model.Functions.IFunctionComponent removeMath = removedElementInfo.MathematicalObject;

                            if (removedElementInfo.Segment.Position.IsEqualTo(parentSegment.Position))
                            {
                                // Piece at the parent's start: example parent 2..8 and piece 2..5
                                // give a new parent start of x 5 and width 3, with start Y set to
                                // the piece's end Y.
                                Contracts.Math.INumber startX = removedElementInfo.Segment.EndPosition;
                                Contracts.Math.INumber width = parentSegment.EndPosition.Sub(startX);

                                removedFunction.SetPosition(new Contracts.Math.Point2D(startX, removeMath.EndPosition.Y), removedFunction.EndPosition);
                                parentSegment.MoveBoundary(parentSegment.Position.Add(removedElementInfo.Segment.Width), width);
                            }
                            else if (removedElementInfo.Segment.EndPosition.IsEqualTo(parentSegment.EndPosition))
                            {
                                // Piece at the parent's end: example parent 2..8 and piece 5..8
                                // give a new parent end of x 5 and width 3, with end Y set to the
                                // piece's start Y.
                                Contracts.Math.INumber endX = removedElementInfo.Segment.Position;
                                Contracts.Math.INumber width = endX.Sub(parentSegment.Position);

                                removedFunction.SetPosition(removedFunction.Position, new Contracts.Math.Point2D(endX, removeMath.Position.Y));
                                parentSegment.MoveBoundary(parentSegment.Position, width);
                            }
                        }

                        // The saved segment is re-added only after room has been made, so its left
                        // and right neighbours are set up by the model against the adjusted
                        // positions.
                        segmentSync.Segment = removedElementInfo.Segment;
                        modelFactory.AddSegment(segmentSync.Segment);

                        // SyncBothMarginsB is called once for each value in this list, in the
                        // listed order.
                        new List<byte>() { 1, 4, 5 }.ForEach(segmentSync.SyncBothMarginsB);

                        restoredFunction = removedElementInfo.MathematicalObject;
                        // The saved function object itself is re-added, so its component id
                        // matches the id recorded in removedComponentIds.
                        modelFactory.AddComponent(restoredFunction);

                        // Sync comment
                        discreteObjectAdapter = graphAdapter.GetGraphicalObjectAdapter<Contracts.Presenter.Adapters.GraphicalObjectAdapter2>(restoredFunction.ComponentId) as DiscreteObjectAdapter;

                        if (discreteObjectAdapter != null)
                        {
                            discreteObjectAdapter.Comment = removedElementInfo.Comment;
                        }

                        // The function was added after the global disable loop, so it is switched
                        // off here; the finally loop switches it back on with the others.
                        restoredFunction.IsModelUpdateActive = false;

                        AppStateManager.GetModel<Contracts.Model.IModelFactory>().AttachComponentToSegment(restoredFunction.ComponentId, segmentSync.Segment.SegmentId);

                        // The parent's start conditions take the values recorded at the piece's
                        // right end, for each kind only when the function exposes it and marks it
                        // adjustable.
                        velocityControlledParentInterpolationFunction = parentFunction as Contracts.Model.Functions.IVelocityStartFunction;
                        if (velocityControlledParentInterpolationFunction != null && velocityControlledParentInterpolationFunction.IsVelocityStartConditionAdjustable)
                        {
                            velocityControlledParentInterpolationFunction.VelocityStartCondition = removedElementInfo.ComponentState.RightVelocity;
                        }

                        accelerationControlledParentInterpolationFunction = parentFunction as Contracts.Model.Functions.IAccelerationStartAdjustable;
                        if (accelerationControlledParentInterpolationFunction != null && accelerationControlledParentInterpolationFunction.IsAccelerationStartConditionAdjustable)
                        {
                            accelerationControlledParentInterpolationFunction.AccelerationStartCondition = removedElementInfo.ComponentState.RightAcceleration;
                        }

                        jerkControlledParentInterpolationFunction = parentFunction as Contracts.Model.Functions.IJerkStartAdjustable;
                        if (jerkControlledParentInterpolationFunction != null && jerkControlledParentInterpolationFunction.IsJerkStartConditionAdjustable)
                        {
                            jerkControlledParentInterpolationFunction.JerkStartCondition = removedElementInfo.ComponentState.RightJerk;
                        }

                        // When the restored segment has a left neighbour after insertion,
                        // that neighbour's end conditions take the state recorded at the piece's
                        // left end.
                        Contracts.Model.Functions.IComponent leftFunction = segmentSync.Segment.LeftSegment != null
                            ? modelFactory.GetComponentBySegementId(segmentSync.Segment.LeftSegment.SegmentId)
                            : null;

                        velocityControlledLeftInterpolationFunction = leftFunction as Contracts.Model.Functions.IVelocityEndFunction;
                        if (velocityControlledLeftInterpolationFunction != null && velocityControlledLeftInterpolationFunction.IsVelocityEndConditionAdjustable)
                        {
                            velocityControlledLeftInterpolationFunction.VelocityEndCondition = removedElementInfo.ComponentState.LeftVelocity;
                        }

                        accelerationControlledLeftInterpolationFunction = leftFunction as Contracts.Model.Functions.IAccelerationEndAdjustable;
                        if (accelerationControlledLeftInterpolationFunction != null && accelerationControlledLeftInterpolationFunction.IsAccelerationEndConditionAdjustable)
                        {
                            accelerationControlledLeftInterpolationFunction.AccelerationEndCondition = removedElementInfo.ComponentState.LeftAcceleration;
                        }

                        jerkControlledLeftInterpolationFunction = leftFunction as Contracts.Model.Functions.IJerkEndAdjustable;
                        if (jerkControlledLeftInterpolationFunction != null && jerkControlledLeftInterpolationFunction.IsJerkEndConditionAdjustable)
                        {
                            jerkControlledLeftInterpolationFunction.JerkEndCondition = removedElementInfo.ComponentState.LeftJerk;
                        }

                        // The restored function's start conditions take the recorded left-end
                        // values and its end conditions the right-end values; non-adjustable
                        // conditions are left as they are.
                        velocityControlledInterpolationFunction = restoredFunction as Contracts.Model.Functions.IVelocityStartFunction;
                        if (velocityControlledInterpolationFunction != null && velocityControlledInterpolationFunction.IsVelocityStartConditionAdjustable)
                        {
                            velocityControlledInterpolationFunction.VelocityStartCondition = removedElementInfo.ComponentState.LeftVelocity;
                        }

                        velocityControlledRightInterpolationFunction = restoredFunction as Contracts.Model.Functions.IVelocityEndFunction;
                        if (velocityControlledRightInterpolationFunction != null && velocityControlledRightInterpolationFunction.IsVelocityEndConditionAdjustable)
                        {
                            velocityControlledRightInterpolationFunction.VelocityEndCondition = removedElementInfo.ComponentState.RightVelocity;
                        }

                        accelerationControlledInterpolationFunction = restoredFunction as Contracts.Model.Functions.IAccelerationStartAdjustable;
                        if (accelerationControlledInterpolationFunction != null && accelerationControlledInterpolationFunction.IsAccelerationStartConditionAdjustable)
                        {
                            accelerationControlledInterpolationFunction.AccelerationStartCondition = removedElementInfo.ComponentState.LeftAcceleration;
                        }

                        accelerationControlledRightInterpolationFunction = restoredFunction as Contracts.Model.Functions.IAccelerationEndAdjustable;
                        if (accelerationControlledRightInterpolationFunction != null && accelerationControlledRightInterpolationFunction.IsAccelerationEndConditionAdjustable)
                        {
                            accelerationControlledRightInterpolationFunction.AccelerationEndCondition = removedElementInfo.ComponentState.RightAcceleration;
                        }

                        jerkControlledInterpolationFunction = restoredFunction as Contracts.Model.Functions.IJerkStartAdjustable;
                        if (jerkControlledInterpolationFunction != null && jerkControlledInterpolationFunction.IsJerkStartConditionAdjustable)
                        {
                            jerkControlledInterpolationFunction.JerkStartCondition = removedElementInfo.ComponentState.LeftJerk;
                        }

                        jerkControlledRightInterpolationFunction = restoredFunction as Contracts.Model.Functions.IJerkEndAdjustable;
                        if (jerkControlledRightInterpolationFunction != null && jerkControlledRightInterpolationFunction.IsJerkEndConditionAdjustable)
                        {
                            jerkControlledRightInterpolationFunction.JerkEndCondition = removedElementInfo.ComponentState.RightJerk;
                        }
                    }

                    // Added for every entry, including entries skipped because no segment adapter
                    // was found.
                    removedComponentIds.Add(removedElementInfo.MathematicalObject.ComponentId);
                }

                // Applied after all entries so these saved states overwrite any boundary
                // conditions set per entry above.
                Dictionary<int, ComponentState> componentStateDict = (Dictionary<int, ComponentState>)commandArguments[
                    Contracts.Presenter.ParameterName.ComponentStates];

                foreach (ComponentState componentState in componentStateDict.Values)
                {
                    // Components no longer in the model are skipped; for the rest, start
                    // conditions take Left values and end conditions take Right values.
                    Contracts.Model.Functions.IFunctionComponent mathObject = modelFactory.GetComponent<Contracts.Model.Functions.IFunctionComponent>(componentState.ComponentId);

                    if (mathObject != null)
                    {
                        Contracts.Model.Functions.IVelocityStartFunction velocityControlledScaledFunctionRight =
                            mathObject as Contracts.Model.Functions.IVelocityStartFunction;
                        if (velocityControlledScaledFunctionRight != null && velocityControlledScaledFunctionRight.IsVelocityStartConditionAdjustable)
                        {
                            velocityControlledScaledFunctionRight.VelocityStartCondition = componentState.LeftVelocity;
                        }
                        Contracts.Model.Functions.IVelocityEndFunction velocityControlledLeftInterpolationFunction =
                            mathObject as Contracts.Model.Functions.IVelocityEndFunction;
                        if (velocityControlledLeftInterpolationFunction != null && velocityControlledLeftInterpolationFunction.IsVelocityEndConditionAdjustable)
                        {
                            velocityControlledLeftInterpolationFunction.VelocityEndCondition = componentState.RightVelocity;
                        }

                        Contracts.Model.Functions.IAccelerationStartAdjustable accelerationControlledScaledFunctionRight =
                            mathObject as Contracts.Model.Functions.IAccelerationStartAdjustable;
                        if (accelerationControlledScaledFunctionRight != null && accelerationControlledScaledFunctionRight.IsAccelerationStartConditionAdjustable)
                        {
                            accelerationControlledScaledFunctionRight.AccelerationStartCondition = componentState.LeftAcceleration;
                        }
                        Contracts.Model.Functions.IAccelerationEndAdjustable accelerationControlledLeftInterpolationFunction =
                            mathObject as Contracts.Model.Functions.IAccelerationEndAdjustable;
                        if (accelerationControlledLeftInterpolationFunction != null && accelerationControlledLeftInterpolationFunction.IsAccelerationEndConditionAdjustable)
                        {
                            accelerationControlledLeftInterpolationFunction.AccelerationEndCondition = componentState.RightAcceleration;
                        }

                        Contracts.Model.Functions.IJerkStartAdjustable jerkControlledScaledFunctionRight =
                            mathObject as Contracts.Model.Functions.IJerkStartAdjustable;
                        if (jerkControlledScaledFunctionRight != null && jerkControlledScaledFunctionRight.IsJerkStartConditionAdjustable)
                        {
                            jerkControlledScaledFunctionRight.JerkStartCondition = componentState.LeftJerk;
                        }
                        Contracts.Model.Functions.IJerkEndAdjustable jerkControlledLeftInterpolationFunction =
                            mathObject as Contracts.Model.Functions.IJerkEndAdjustable;
                        if (jerkControlledLeftInterpolationFunction != null && jerkControlledLeftInterpolationFunction.IsJerkEndConditionAdjustable)
                        {
                            jerkControlledLeftInterpolationFunction.JerkEndCondition = componentState.RightJerk;
                        }
                    }
                }
            }
            finally
            {
                // Enable model update for all components
                foreach (var function in modelFactory.GetComponents<Contracts.Model.Functions.IComponent>())
                {
                    // Re-enables every component the factory returns now, including restored ones,
                    // regardless of their state before the command ran.
                    function.IsModelUpdateActive = true;
                }

                // Enable margin synchronization
                modelFactory.IsMarginSynchronizationActive = true;
            }

            // Continue lets command processing go on; the restored ids are returned in the order
            // the entries were processed, which is the reverse of the input list.
            result.ExecutionState = Contracts.Presenter.ExecutionState.Continue;
            result.ResultParameters.Add(Contracts.Presenter.ParameterName.RemovedElementsIds, removedComponentIds.ToArray());
            return result;
        }
    }
}
