/*
 * Moves a set of model components horizontally or vertically by one distance and keeps the change
 * only if every step succeeds. TrySlideModelComponents sorts the components by segment index and
 * builds a list of FunctionCall records, each naming a function, which end point to set, and the
 * target point. While it builds the list it switches off model updates on the components it
 * collects. ApplyAllSlides then applies the records in order through TryApplySlideRecord. On the
 * first failure it undoes the applied records in reverse, and the finally block switches model
 * updates back on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.Tappets;
using Lanrovel.Motion.Implementations.Model.Functions.Base;

namespace Lanrovel.Motion.Implementations.Model
{
    public partial class ModelFactory : IModelFactory
    {
        private bool isModelReady;
        private Dictionary<int, ParameterMapping> componentRecords;
        private Dictionary<int, IModelFunction> components;
        private Dictionary<int, ISegment> segments;
        private Dictionary<int, int> componentIdsBySegmentId;
        private Dictionary<int, IModelItem> modelItems;
        private IVerticalMeasureSystem configuration;
        private List<ICurveKey> modelNodes;
        private CollectionChangeEventHandler componentsChanged;
        private CollectionChangeEventHandler childCollectionChanged;
        private PropertyChangedEventHandler internalPropertyChanged;
        private EventHandler<ComponentChangedEventArgs> componentChanged;
        private HorizontalMeasureSystem appliedMeasureSystem;
        private Dictionary<int, ITappet2> tappetGroups;
        private Dictionary<int, List<int>> componentGroups;
        private Dictionary<int, string> componentNames;
        private bool isBulkRemoving;
        private bool isLoaded;
        private string camTrackName;
        private EventHandler<CollectionChangeEventArgs> collectionChanged;
        private EventHandler<ComponentAttachedEventArgs> componentAttached;
        private bool isDirty;
        private int nextComponentId;
        private int nextSegmentId;
        private IModelPart dataModel;
        private IModelSource modelSource;
        private int amountOfPoints;
        private CollectionChangeEventHandler itemsChangedHandler;
        private CollectionChangeEventHandler appliedMeasureSystemChangedHandler;
        private int selectedIndex;
        private List<int> maxAllowedTappetList;
        private int activeIndex;
        private List<string> pendingNames;

        /// <summary>
        /// Returns the result of ApplyAllSlides, so true means every record was applied and false
        /// means the model was rolled back. An empty componentIds array yields no records, and
        /// ApplyAllSlides returns true for that.
        /// </summary>
        public bool TrySlideModelComponents(int[] componentIds, INumber deltaDistance, MovingDirection movingDirection, INumberSet numberFactory, SlideDirection slideDirection)
        {
            List<FunctionCall> valueSets;
            // Keyed by component id so each component has its updates switched off once and
            // switched back on once in the finally block, even if it is reached again as a
            // neighbour.
            var activeModelUpdateComponents = new Dictionary<int, FunctionComponent>();
            try
            {
                valueSets = new List<FunctionCall>();

                // The ids are mapped to segment ids, sorted by segment index and mapped back. For
                // components whose segments have indices 3, 1 and 2, Up processes them as 3, 2, 1,
                // while any other direction processes them as 1, 2, 3.
                if (slideDirection == SlideDirection.Up)
                {
                    componentIds = componentIds.Select(id => GetSegmentIdForComponent(id)).OrderByDescending(id => FindSegmentIndex(id)).Select(id => LookupComponentId(id)).ToArray();
                }
                else
                {
                    componentIds = componentIds.Select(id => ReadSegmentIdForComponent(id)).OrderBy(id => ReadSegmentIndex(id)).Select(id => ReadComponentIdForSegment(id)).ToArray();
                }

                // These are assigned only when the current segment has a neighbour on that side,
                // and otherwise they keep whatever value they already hold.
                FunctionComponent previousComponent = null, nextComponent = null;
                foreach (var componentId in componentIds)
                {
                    var component = GetComponent<FunctionComponent>(componentId);
                    var segment = GetSegmentByComponentId(component.ComponentId);

                    if (segment.LeftSegment != null)
                    {
                        previousComponent = GetComponentBySegementId(segment.LeftSegment.SegmentId) as FunctionComponent;
                    }
                    if (segment.RightSegment != null)
                    {
                        nextComponent = GetComponentBySegementId(segment.RightSegment.SegmentId) as FunctionComponent;
                    }
                    
                    // Model updates are switched off before any point is changed, and the
                    // component is remembered so the finally block can switch them on again.
                    if (!activeModelUpdateComponents.ContainsKey(component.ComponentId))
                    {
                        component.IsModelUpdateActive = false;
                        activeModelUpdateComponents.Add(component.ComponentId, component);
                    }

                    FunctionCall valueSet = null;
                    if (movingDirection == MovingDirection.Horizontal)
                    {
                        // For Up, the left neighbour's end point moves first, then this
                        // component's end point, then its start point. Each moves along X by
                        // deltaDistance with Y unchanged.
                        if (slideDirection == SlideDirection.Up)
                        {
                            if (previousComponent != null)
                            {
                                valueSet = new FunctionCall
                                {
                                    Function = previousComponent,
                                    Owner = FunctionOwner.EndPosition,
                                    Argument1 = new ExtremumPoint2(previousComponent.EndPosition.X.Add(deltaDistance), previousComponent.EndPosition.Y)
                                };

                                // List.Contains compares through FunctionCall's equality, so the
                                // outcome of this duplicate test depends on how FunctionCall
                                // defines equality.
                                if (!valueSets.Contains(valueSet))
                                {
                                    valueSets.Add(valueSet);
                                }
                            }

                            valueSet = new FunctionCall
                            {
                                Function = component,
                                Owner = FunctionOwner.EndPosition,
                                Argument1 = new ExtremumPoint2(component.EndPosition.X.Add(deltaDistance), component.EndPosition.Y)
                            };
                            if (!valueSets.Contains(valueSet))
                            {
                                valueSets.Add(valueSet);
                            }


                            valueSet = new FunctionCall
                            {
                                Function = component,
                                Owner = FunctionOwner.InitialPosition,
                                Argument1 = new ExtremumPoint2(component.Position.X.Add(deltaDistance), component.Position.Y)
                            };

                            // The continue only skips the final Add, because nothing else follows
                            // in this iteration.
                            if (valueSets.Contains(valueSet))
                            {
                                continue;
                            }

                            valueSets.Add(valueSet);
                        }
                        else
                        {
                            // For any other slide direction the order mirrors Up. The right
                            // neighbour's start point moves first, then this component's start
                            // point, then its end point.
                            if (nextComponent != null)
                            {
                                valueSet = new FunctionCall
                                {
                                    Function = nextComponent,
                                    Owner = FunctionOwner.InitialPosition,
                                    Argument1 = new ExtremumPoint2(nextComponent.Position.X.Add(deltaDistance), nextComponent.Position.Y)
                                };

                                if (!valueSets.Contains(valueSet))
                                {
                                    valueSets.Add(valueSet);
                                }
                            }

                            valueSet = new FunctionCall
                            {
                                Function = component,
                                Owner = FunctionOwner.InitialPosition,
                                Argument1 = new ExtremumPoint2(component.Position.X.Add(deltaDistance), component.Position.Y)
                            };

                            if (!valueSets.Contains(valueSet))
                            {
                                valueSets.Add(valueSet);
                            }

                            valueSet = new FunctionCall
                            {
                                Function = component,
                                Owner = FunctionOwner.EndPosition,
                                Argument1 = new ExtremumPoint2(component.EndPosition.X.Add(deltaDistance), component.EndPosition.Y)
                            };

                            if (valueSets.Contains(valueSet))
                            {
                                continue;
                            }

                            valueSets.Add(valueSet);
                        }
                    }
                    else if (movingDirection == MovingDirection.Vertical)
                    {
                        // A vertical slide shifts both ends of the component along Y by
                        // deltaDistance and leaves X as it is.
                        valueSet = new FunctionCall
                        {
                            Function = component,
                            Owner = FunctionOwner.InitialPosition,
                            Argument1 = new ExtremumPoint2(component.Position.X, component.Position.Y.Add(deltaDistance))
                        };
                        if (!valueSets.Contains(valueSet))
                        {
                            valueSets.Add(valueSet);
                        }

                        valueSet = new FunctionCall
                        {
                            Function = component,
                            Owner = FunctionOwner.EndPosition,
                            Argument1 = new ExtremumPoint2(component.EndPosition.X, component.EndPosition.Y.Add(deltaDistance))
                        };
                        if (!valueSets.Contains(valueSet))
                        {
                            valueSets.Add(valueSet);
                        }

                        // The left neighbour's end point is adjusted only when that segment has a
                        // lower index. If its Y already equals its RangeMax, Y is kept. For
                        // example, with RangeMax 10, end Y 10 and delta 2, the target Y stays 10;
                        // with end Y 7 it becomes 9.
                        if (previousComponent != null && segment.LeftSegment != null && segment.LeftSegment.Index < segment.Index)
                        {
                            // The neighbour's updates are switched off as well, so the finally
                            // block restores it too.
                            if (!activeModelUpdateComponents.ContainsKey(previousComponent.ComponentId))
                            {
                                previousComponent.IsModelUpdateActive = false;
                                activeModelUpdateComponents.Add(previousComponent.ComponentId, previousComponent);
                            }

                            valueSet = new FunctionCall
                            {
                                Function = previousComponent,
                                Owner = FunctionOwner.EndPosition,
                                Argument1 = new ExtremumPoint2(previousComponent.EndPosition.X,
                                    previousComponent.EndPosition.Y.IsEqualTo(previousComponent.VerticalDisplacementMeasureSystem.RangeMax) ? previousComponent.EndPosition.Y : previousComponent.EndPosition.Y.Add(deltaDistance))
                            };

                            if (!valueSets.Contains(valueSet))
                            {
                                valueSets.Add(valueSet);
                            }
                        }

                        // The same rule applies on the right for a segment with a higher index.
                        // The neighbour's start Y is kept when it already equals RangeMin,
                        // otherwise it is shifted by deltaDistance.
                        if (nextComponent != null && segment.RightSegment != null && segment.RightSegment.Index > segment.Index)
                        {
                            if (!activeModelUpdateComponents.ContainsKey(nextComponent.ComponentId))
                            {
                                nextComponent.IsModelUpdateActive = false;
                                activeModelUpdateComponents.Add(nextComponent.ComponentId, nextComponent);
                            }

                            valueSet = new FunctionCall
                            {
                                Function = nextComponent,
                                Owner = FunctionOwner.InitialPosition,
                                Argument1 = new ExtremumPoint2(nextComponent.Position.X,
                                    nextComponent.Position.Y.IsEqualTo(nextComponent.VerticalDisplacementMeasureSystem.RangeMin) ? nextComponent.Position.Y : nextComponent.Position.Y.Add(deltaDistance))
                            }; 
                            
                            if (!valueSets.Contains(valueSet))
                            {
                                valueSets.Add(valueSet);
                            }
                        }

                        // The collected list and delta are handed to PropagateChanges for the
                        // component and each neighbour. previousComponent or nextComponent can be
                        // null at this point.
                        PropagateChanges(component, valueSets, deltaDistance, ComponentSide.Right);
                        PropagateChanges(previousComponent, valueSets, deltaDistance, ComponentSide.Left);
                        PropagateChanges(nextComponent, valueSets, deltaDistance, ComponentSide.Right);
                    }
                }
                // Nothing is written to the model until every component has contributed its
                // records. The records are then applied in the order they were added.
                return ApplyAllSlides(valueSets.ToArray(), numberFactory);
            }
            finally
            {
                // This runs on success, on failure and on exceptions, so no collected component is
                // left with model updates switched off.
                foreach (var activeModelUpdateComponent in activeModelUpdateComponents.Values)
                {
                    activeModelUpdateComponent.IsModelUpdateActive = true;
                }
            }
        }

        /// <summary>
        /// Applies the records in order and stops at the first one that fails, so later records are
        /// never tried. Given records A, B and C where B fails, C is skipped, and the reverse pass
        /// restores A (and B only if it was marked). The method then returns false.
        /// </summary>
        private static bool ApplyAllSlides(FunctionCall[] valueSets, INumberSet numberFactory)
        {
            var valid = false;
            foreach (var valueSet in valueSets)
            {
                // valid turns true when a record fails, so here it means that a rollback is
                // needed.
                valid = TryApplySlideRecord(valueSet, numberFactory) == false;
                if (valid)
                {
                    break;
                }
            }

            if (valid)
            {
                // The reverse order undoes the records last-applied first, so a point changed
                // twice returns to its oldest value. Only records that TryApplySlideRecord marked
                // IsValid are undone.
                foreach (var valueSet in valueSets.Reverse())
                {
                    if (valueSet.IsValid)
                    {
                        // Argument2 holds the point the function had before the record was
                        // applied. Reapplying the record with it restores that point.
                        valueSet.Argument1 = valueSet.Argument2;
                        TryApplySlideRecord(valueSet, numberFactory);
                    }
                }
            }
            // The result is true when no record failed, including the case of an empty array.
            return valid == false;
        }

        /// <summary>
        /// Writes Argument1 to the function's end or start point and keeps it only if the write
        /// sticks. The old point is saved in Argument2 for a later rollback. Returns true and sets
        /// IsValid only on success.
        /// </summary>
        private static bool TryApplySlideRecord(FunctionCall valueSet, INumberSet numberFactory)
        {
            var valid = false;
            NormalizedFunctionBase segment;
            // The tolerance is zero unless the function is a NormalizedFunctionBase, so for other
            // functions the read-back Y must match exactly.
            INumber positionTolerance = numberFactory.CreateNumber(0);
            switch (valueSet.Owner)
            {
                case FunctionOwner.EndPosition:
                    segment = valueSet.Function as NormalizedFunctionBase;
                    if (segment != null)
                    {
                        positionTolerance = segment.PositionTolerance;
                    }

                    // The vertical range check applies only to NormalizedFunctionBase functions.
                    // For example, with RangeMin 0 and RangeMax 10, a target Y of 12 fails here,
                    // and the function is left untouched.
                    if (segment == null ||
                        (((ExtremumPoint)valueSet.Argument1).Y.IsLessOrEqualThan(segment.VerticalDisplacementMeasureSystem.RangeMax) &&
                        ((ExtremumPoint)valueSet.Argument1).Y.IsGreaterOrEqualThan(segment.VerticalDisplacementMeasureSystem.RangeMin)))
                    {
                        // End points are set only through FunctionBase. A function of any other
                        // type leaves this record unapplied and returns false.
                        FunctionBase haupt = valueSet.Function as FunctionBase;
                        if (haupt != null)
                        {
                            valueSet.Argument2 = haupt.EndPosition;
                            haupt.EndPosition = (ExtremumPoint)valueSet.Argument1;

                            // The point is read back after the setter runs. X must equal the
                            // target exactly and Y must be within positionTolerance. With
                            // tolerance 0.01, a target Y of 5.000 read back as 5.004 is accepted,
                            // while 5.02 is not.
                            if (haupt.EndPosition.X.IsEqualTo(((ExtremumPoint)valueSet.Argument1).X) &&
                                haupt.EndPosition.Y.IsEqualTo(((ExtremumPoint)valueSet.Argument1).Y, positionTolerance))
                            {
                                valueSet.IsValid = true;
                                valid = true;
                            }
                            else
                            {
                                // A rejected write restores the saved point, so a failed record
                                // leaves the function as it was.
                                haupt.EndPosition = (ExtremumPoint)valueSet.Argument2;
                            }
                        }
                    }
                    break;
                case FunctionOwner.InitialPosition:
                    segment = valueSet.Function as NormalizedFunctionBase;
                    if (segment != null)
                    {
                        positionTolerance = segment.PositionTolerance;
                    }

                    if (segment == null ||
                        (((ExtremumPoint)valueSet.Argument1).Y.IsLessOrEqualThan(segment.VerticalDisplacementMeasureSystem.RangeMax) &&
                        ((ExtremumPoint)valueSet.Argument1).Y.IsGreaterOrEqualThan(segment.VerticalDisplacementMeasureSystem.RangeMin)))
                    {

                        // Start points are set through the Position property of the function
                        // itself, so no type cast is needed here.
                        var component = valueSet.Function;
                        valueSet.Argument2 = component.Position;
                        component.Position = (ExtremumPoint)valueSet.Argument1;

                        // The same read-back rule applies as for end points: X must match exactly
                        // and Y within positionTolerance.
                        if (component.Position.X.IsEqualTo(((ExtremumPoint)valueSet.Argument1).X) &&
                            component.Position.Y.IsEqualTo(((ExtremumPoint)valueSet.Argument1).Y, positionTolerance))
                        {

                            valueSet.IsValid = true;
                            valid = true;
                        }
                        else
                        {
                            component.Position = (ExtremumPoint)valueSet.Argument2;
                        }
                    }
                    break;
            }
            // Owner values other than EndPosition and InitialPosition match no case and return
            // false, which counts as a failure in ApplyAllSlides.
            return valid;
        }
    }
}
