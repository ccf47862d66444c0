namespace Lanrovel.Motion.Implementations.Model
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Collections.Generic;

    using Contracts.Model;
    using Contracts.Model.Functions;
    using Contracts.Math;
    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Implementations.Model.Functions.Base;
    using Lanrovel.Motion.Implementations.Model.Functions;
    using Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions;

    /// <summary>
    /// Used to create new segment and component instances. The new instances are registered in
    /// the model factory.
    /// </summary>
    public partial class ModelFactory : IModelFactory
    {
        /// <summary>
        /// Clones the component and adds it in the model factory.
        /// </summary>
        /// <param name="component">Component to be cloned and added in model factory.</param>
        public void AddClonedComponent(IModelFunction component)
        {
            ModelFunctionBase iComp
               = component as ModelFunctionBase;
            // Assigns the next component id, so a clone never keeps the id of its source; the cast
            // requires a ModelFunctionBase.
            iComp.Initialize(++NextComponentId, component.Position);

            components[iComp.ComponentId] = component;

            OnComponentsChanged(CollectionChangeAction.Add, component);
        }

        /// <summary>
        /// Indicator if a component exists in the factory.
        /// </summary>
        /// <param name="componentId">Id of component.</param>
        /// <returns>Indicate if the component exists in the factory.</returns>
        public bool ContainComponent(int componentId)
        {
            return components.ContainsKey(componentId);
        }

        /// <summary>
        /// Indicates that there are changes in the component collection, either add or remove
        /// </summary>
        public event CollectionChangeEventHandler ComponentCollectionChanged
        {
            add { InternalCollectionChanged += value; }
            remove { InternalCollectionChanged -= value; }
        }

        /// <summary>
        /// Creates new segment instance and register it in the model factory.
        /// </summary>
        /// <param name="numberFactory">Provider for new number instances</param>
        /// <param name="position">Position of the segment</param>
        /// <param name="width">Width of the segment</param>
        /// <returns>new segment instance</returns>
        public ISegment CreateSegment(INumberSet numberFactory, INumber position, INumber width)
        {
            var segment = new FunctionSegment();
            segment.Initialize(numberFactory, ++NextSegmentId, position, width);
            this.AddSegment(segment);
            return segment;
        }

        /// <summary>
        /// Get the count of the segment.
        /// </summary>
        /// <returns>Count of segment.</returns>
        public int GetSegmentCount()
        {
            return segments.Count;
        }

        /// <summary>
        /// Indicates if the segment exists in the factory.
        /// </summary>
        /// <param name="segmentId">Id of the segment.</param>
        /// <returns>Indicates if the segment exists.</returns>
        public bool ContainSegment(int segmentId)
        {
            return segments.ContainsKey(segmentId);
        }

        /// <summary>
        /// Gets the specified segment.
        /// </summary>
        /// <param name="segmentId">Id of segment.</param>
        /// <returns>The segment.</returns>
        public ISegment GetSegment(int segmentId)
        {
            if (segments.ContainsKey(segmentId))
            {
                return segments[segmentId];
            }

            return null;
        }

        /// <summary>
        /// Get the segment that near the mouse cursor.
        /// </summary>
        /// <param name="mouseClickLocation">The mouse location.</param>
        /// <returns>The segment.</returns>
        public ISegment GetSegment(INumber mouseClickLocation)
        {
            var comparer = new CoordinateComparer();
            // Picks the segment with the greatest start at or before the location; null when the
            // location is before every segment.
            var sortedSegments = segments.Values.Where(p => p.Position.LessOrEqual(mouseClickLocation)).OrderBy(p => p.Position, comparer).ToArray();
            if (sortedSegments.Length > 0)
            {
                // Both branches return the last element of the sorted array; with one element
                // First and Last are the same.
                return sortedSegments.Length > 1 ? sortedSegments.Last() : sortedSegments.First();
            }
            return null;
        }

        /// <summary>
        /// Gets the component that is attached to the specified segment.
        /// </summary>
        /// <param name="segmentId">Id of the segment.</param>
        /// <returns>The component attached to the specified segment.</returns>
        public IModelFunction GetComponentBySegementId(int segmentId)
        {
            if (componentIdsBySegmentId.ContainsKey(segmentId))
            {
                int componentIdIn = componentIdsBySegmentId[segmentId];
                if (components.ContainsKey(componentIdIn))
                {
                    return components[componentIdIn];
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the segment to which the specified component is attached.
        /// </summary>
        /// <param name="componentId">Id of the component.</param>
        /// <returns>The segment to which the component is attached.</returns>
        public ISegment GetSegmentByComponentId(int componentId)
        {
            if (componentIdsBySegmentId.ContainsValue(componentId))
            {
                // Several segments may hold the same component id; only the first match from the
                // dictionary enumeration is used.
                int segmentId = componentIdsBySegmentId.Where(p => p.Value == componentId).Select(p => p.Key).First();
                if (segments.ContainsKey(segmentId))
                {
                    return segments[segmentId];
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the specified segment.
        /// </summary>
        /// <param name="segmentId">Id of the segment to remove.</param>
        /// <param name="forceClear">
        /// Indicates if there are segments left, since there should be at least two segments in
        /// factory if forceClear is false.
        /// </param>
        /// <returns>If the factory doesn't have enough segments, returns null, else returns the removed segment.</returns>
        public ISegment RemoveSegment(int segmentId, bool forceClear = false)
        {
            // Unless forceClear is set, the last remaining segment is never removed and null is
            // returned.
            if (forceClear || segments.Count > 1)
            {
                ISegment result = null;

                if (segments.ContainsKey(segmentId))
                {
                    result = segments[segmentId];
                    this.RemoveSegmentAndRelink(result);
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// Attaches the component to the specified segment.
        /// </summary>
        /// <param name="componentId">Id of the component to attach.</param>
        /// <param name="segmentId">Id of the segment for attachment.</param>
        public void AttachComponentToSegment(int componentId, int segmentId)
        {
            if (components.ContainsKey(componentId) && segments.ContainsKey(segmentId))
            {
                ISegment currentSegment = segments[segmentId];
                IModelFunction attachmentComponent = components[componentId];

                if (attachmentComponent is FunctionComponent attachableComponent)
                {
                    // The component is snapped to the segment's start and end on X, keeping its
                    // own Y values, so it always covers exactly the segment.
                    bool isPositionMatch = (((IModelFunction)attachableComponent).Position.X.IsEqualTo(currentSegment.Position)
                        && attachableComponent.EndPosition.X.IsEqualTo(currentSegment.EndPosition) );

                    if (!isPositionMatch)
                    {
                        attachableComponent.SetPosition(new ExtremumPoint2(currentSegment.Position, ((IModelFunction)attachableComponent).Position.Y),
                            new ExtremumPoint2(currentSegment.EndPosition, attachableComponent.EndPosition.Y));
                    }
                    // Attaching to a segment that already has a component replaces the mapping;
                    // the previous component's handlers are not removed here.
                    if (!componentIdsBySegmentId.ContainsKey(segmentId))
                    {
                        componentIdsBySegmentId.Add(segmentId, componentId);
                        if (componentAttached != null)
                        {
                            componentAttached(this, new ComponentAttachedEventArgs(segmentId, componentId, true));
                        }
                    }
                    else
                    {
                        componentIdsBySegmentId[segmentId] = componentId;
                        if (componentAttached != null)
                        {
                            componentAttached(this, new ComponentAttachedEventArgs(segmentId, componentId, true));
                        }
                    }

                    // Handlers are added on every attach, so attaching the same pair twice
                    // subscribes twice.
                    attachableComponent.PropertyChanged += this.OnFunctionPropertyChanged;
                    currentSegment.PropertyChanged += this.OnSegmentPropertyChanged;

                    // Range limits and margin sync with other components are only propagated when
                    // more than one component exists.
                    if (components.Count > 1)
                    {
                        this.PropagateRangeLimits(attachableComponent);
                        this.PropagateMarginSynchronization(attachableComponent);
                    }

                    // Margin settings are numbered 1 and 2; both are synchronised for the attached
                    // component.
                    for (byte i = 1; i <= 2; i++)
                    {
                        this.SynchronizeMarginState(attachableComponent, i);
                        this.SynchronizeMarginToNeighbour(attachableComponent, i);
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the component to the specified segment.
        /// </summary>
        /// <param name="componentId">Component id.</param>
        /// <param name="segmentId">Segment id.</param>
        public void DetachComponentToSegment(int componentId, int segmentId)
        {
            if (componentIdsBySegmentId.ContainsKey(segmentId))
            {
                // The indexers throw KeyNotFoundException if the segment or component id is not
                // registered.
                ISegment currentSegment = segments[segmentId];
                IModelFunction attachmentComponent = components[componentId];

                if (attachmentComponent is FunctionComponent)
                {
                    (attachmentComponent as FunctionBase).PropertyChanged -= this.OnFunctionPropertyChanged;
                    currentSegment.PropertyChanged -= this.OnSegmentPropertyChanged;

                    componentIdsBySegmentId.Remove(segmentId);
                }
            }
        }
        /// <summary>
        /// This event occurs when segment collection is changed.
        /// </summary>
        public event CollectionChangeEventHandler SegmentCollectionChanged
        {
            add { ChildCollectionChanged += value; }
            remove { ChildCollectionChanged -= value; }
        }
        public event PropertyChangedEventHandler CamTrackPropertyChange
        {
            add { InternalPropertyChanged += value; }
            remove { InternalPropertyChanged -= value; }
        }

        /// <summary>
        /// Adds segment.
        /// </summary>
        /// <param name="segment">Segment to add.</param>
        public void AddSegment(ISegment segment)
        {
            FunctionSegment
                 newSegment = segment as FunctionSegment;

            var comparer = new CoordinateComparer();
            FunctionSegment previousSegment = null;
            FunctionSegment nextSegment = null;

            // Re-adding an id replaces the stored segment, then the whole set is re-sorted by
            // position and every Index is rewritten.
            if (!segments.ContainsKey(segment.SegmentId))
            {
                segments.Add(segment.SegmentId, newSegment);
            }
            else
            {
                segments[segment.SegmentId] = newSegment;
            }

            ISegment[] sortedSegments = segments.Values.OrderBy(p => p.Position, comparer).Select(p => p).ToArray();

            for (int i = 0; i < sortedSegments.Length; i++)
            {
                if (sortedSegments[i].Equals(segment))
                {
                    if (i > 0)
                    {
                        previousSegment = sortedSegments[i - 1] as FunctionSegment;
                    }

                    if (i < (sortedSegments.Length - 1))
                    {
                        nextSegment = sortedSegments[i + 1] as FunctionSegment;
                    }
                }

                (sortedSegments[i] as FunctionSegment).Index = i;
            }

            // Only the new segment and its direct neighbours are relinked; a segment without a
            // neighbour on a side gets null there.
            if (previousSegment != null)
            {
                previousSegment.RightSegment = newSegment;

                newSegment.LeftSegment = previousSegment;
            }
            else
            {
                newSegment.LeftSegment = null;
            }

            if (nextSegment != null)
            {
                nextSegment.LeftSegment = newSegment;

                newSegment.RightSegment = nextSegment;
            }
            else
            {
                newSegment.RightSegment = null;
            }

            // Linking the ends runs after the neighbour links so the null ends set above are
            // replaced in a cyclic profile.
            if (((MeasureSystem)this.GetAppliedMeasureSystem(AppliedMeasureSystemKind.Default)).TraverseType == TraverseType2.Cyclic)
            {
                this.LinkWrapAroundSegments();
            }

            this.OnSegmentsChanged(CollectionChangeAction.Add, newSegment);
        }

        private void LinkWrapAroundSegments()
        {
            var comparer = new CoordinateComparer();

            ISegment[] sortedSegments = segments.Values
                        .OrderBy(p => p.Position, comparer)
                        .Select(p => p).ToArray();
            if (sortedSegments.Count() > 0)
            {
                FunctionSegment segmentLeft = sortedSegments[0] as FunctionSegment;
                FunctionSegment segmentRight = sortedSegments[sortedSegments.Count() - 1] as FunctionSegment;

                segmentLeft.LeftSegment = segmentRight;

                segmentRight.RightSegment = segmentLeft;
            }
        }
        /// <summary>
        /// Remove Segment
        /// </summary>
        /// <param name="segmentToRemove">
        /// The segment to remove.
        /// </param>
        private void RemoveSegmentAndRelink(ISegment segmentToRemove)
        {
            // During bulk removal only the dictionary entry is dropped; neighbour links, indexes,
            // widths and margins are left as they are.
            if (isBulkRemoving)
            {
                segments.Remove(segmentToRemove.SegmentId);

                OnSegmentsChanged(CollectionChangeAction.Refresh, segmentToRemove);
                return;
            }
            FunctionSegment removedSegment = segmentToRemove as FunctionSegment;

            var comparer = new CoordinateComparer();
            FunctionSegment previousSegment = null;
            FunctionSegment nextSegment = null;

            List<ISegment> sortedSegments = segments.Values.OrderBy(p => p.Position, comparer).Select(p => p).ToList();

            for (int i = 0; i < sortedSegments.Count; i++)
            {
                if (sortedSegments[i].Equals(removedSegment))
                {
                    if (i > 0)
                    {
                        previousSegment = sortedSegments[i - 1] as FunctionSegment;
                    }

                    if (i < (sortedSegments.Count - 1))
                    {
                        nextSegment = sortedSegments[i + 1] as FunctionSegment;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            ISegment left = null;
            // A following segment takes over the removed segment's start and grows leftwards to
            // keep its end. Example: removed at 40, next spanning 60 to 100, so the next becomes
            // 40 with width 60.
            if (nextSegment != null)
            {
                left = nextSegment;
                nextSegment.LeftSegment = removedSegment.LeftSegment;

                var valueNext = removedSegment.Position;
                var newWidth = nextSegment.EndPosition.Sub(valueNext);
                nextSegment.MoveBoundary(valueNext, newWidth);
            }
            else if (previousSegment != null)
            {
                left = previousSegment;

                InterpolationFunction attachmentComponent = GetComponentBySegementId(previousSegment.SegmentId) as InterpolationFunction;

                ISegment segment = previousSegment;

                // Walks leftwards while each segment's function resizes by boundary, shifting each
                // of those segments right by the removed width without changing its width, so the
                // gap at the end is closed by moving boundaries rather than by stretching.
                while (attachmentComponent != null && attachmentComponent.ResizeMode
                    == ResizeKind.BOUNDARY_RESIZE && segment.LeftSegment != null)
                {
                    segment.MoveBoundary(segment.Position.Add(removedSegment.Width), segment.Width);
                    segment = segment.LeftSegment;
                    attachmentComponent = GetComponentBySegementId(segment.SegmentId) as InterpolationFunction;
                }

                // The first segment reached whose function does not resize by boundary, that has
                // no interpolation function, or that is the first segment of the track, absorbs the
                // removed width. Example: removing a last segment of width 10 after a segment at 0
                // with width 20 gives that segment width 30.
                segment.MoveBoundary(segment.Position, segment.Width.Add(removedSegment.Width));
            }

            if (previousSegment != null)
            {
                previousSegment.RightSegment = removedSegment.RightSegment;
            }

            // The index is taken from the sorted list before removal; every segment after it
            // shifts down by one so Index keeps matching sorted position.
            int index = sortedSegments.IndexOf(removedSegment);
            sortedSegments.RemoveAt(index);
            segments.Remove(segmentToRemove.SegmentId);

            OnSegmentsChanged(CollectionChangeAction.Refresh, removedSegment);

            for (int i = index; i < sortedSegments.Count; i++)
            {
                (sortedSegments[i] as FunctionSegment).Index = i;
            }

            // Raises a detach-style notice (false) for the component on the segment that absorbed
            // the gap, keyed by that segment's id.
            if (nextSegment != null || previousSegment != null)
            {
                int componentIdOut = nextSegment != null ? nextSegment.SegmentId : previousSegment.SegmentId;

                IModelFunction componentOut = GetComponentBySegementId(componentIdOut);
                if (componentAttached != null && componentOut != null)
                {
                    componentAttached(this, new ComponentAttachedEventArgs(componentIdOut, componentOut.ComponentId, false));
                }
            }
            // Removal above overwrote the wrap-around links of the first and last segments with
            // plain neighbours, so in a cyclic profile they are restored here.
            if (((MeasureSystem)this.GetAppliedMeasureSystem(AppliedMeasureSystemKind.Default)).TraverseType == TraverseType2.Cyclic)
            {
                this.LinkWrapAroundSegments();
            }

            // Margins are only resynchronised when the segment that absorbed the gap has a left
            // neighbour that carries a function component.
            if (left == null || left.LeftSegment == null)
            {
                return;
            }

            FunctionComponent leftComponent = GetComponentBySegementId(left.LeftSegment.SegmentId) as FunctionComponent;

            if (leftComponent == null)
            {
                return;
            }

            this.AdjustRightMargin(leftComponent);

            // Margin settings 1 and 2 are copied from the facing sides of the neighbours so the
            // surviving segment agrees with both of them.
            for (byte i = 1; i <= 2; i++)
            {
                if (left.LeftSegment != null)
                {
                    bool totalContinuous = left.LeftSegment.IsMarginValueSettingSynchronized(MarginSetting.Right, i);

                    left.SetMarginValueSettingSynchronized(MarginSetting.Left, i, totalContinuous);
                }

                if (left.RightSegment != null)
                {
                    bool totalContinuous = left.RightSegment.IsMarginValueSettingSynchronized(MarginSetting.Left, i);

                    left.SetMarginValueSettingSynchronized(MarginSetting.Right, i, totalContinuous);
                }

                this.SynchronizeMarginToNeighbour(leftComponent, i);
            }
        }

        private void UnlinkWrapAroundSegments()
        {
            var comparer = new CoordinateComparer();

            List<ISegment> sortedSegments = segments.Values.OrderBy(p => p.Position, comparer).Select(p => p).ToList();

            // Throws when no segments are registered, since element 0 is read without a count
            // check.
            FunctionSegment firstSegment = sortedSegments[0] as FunctionSegment;
            FunctionSegment lastSegment = sortedSegments[sortedSegments.Count - 1] as FunctionSegment;
            firstSegment.LeftSegment = null;
            lastSegment.RightSegment = null;
        }

        /// <summary>
        /// Links or unlinks the first and last segment depending on the traverse type.
        /// </summary>
        public void AppyTraverseType(TraverseType2 traverseType)
        {
            if (traverseType == TraverseType2.Cyclic)
            {
                this.LinkWrapAroundSegments();
            }
            else
            {
                this.UnlinkWrapAroundSegments();
            }
        }
    }
}
