/*
 * Gives the graph control its event-raising methods, its range setters and the public property
 * surface behind its interfaces. Most Fire methods pass the control itself as sender to whichever
 * handler field is subscribed. SetRange, SetActualRange and Synchronize share one order: change
 * xScale or yScale, notify graphPanel, then call InvalidateAndUpdateControl. The properties mostly
 * read and write private fields or forward to graphPanel, the scales and the graphicalObjects
 * dictionary. Several setters also clear tooltips, change MinimumAllowedPriority or trigger a
 * redraw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.PropertyControl;
using NLog;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    partial class GraphControlView : UserControl, IGraphControl, IControl, IGraphControlState, IGraphControlEvents, ITappetControl
    {
        #region Methods

        #region Events Fircing

        /// <summary>
        /// Raises the generic change event through genericChangeHandler. Like the other Fire
        /// methods here, it passes this control as sender.
        /// </summary>
        public void FireRefreshRequested(EventArgs e)
        {
            // The null check means nothing is invoked while no handler is attached, so raising
            // with no subscribers throws no NullReferenceException. Every Fire method below uses
            // the same guard.
            if (genericChangeHandler != null)
            {
                genericChangeHandler(this, e);
            }
        }

        public void FireGraphicalObjectsUpdating(GraphicalObjectsUpdatingEventArgs e)
        {
            if (graphicalObjectsUpdatingHandler != null)
            {
                graphicalObjectsUpdatingHandler(this, e);
            }
        }

        public void FireScalePropertiesChanged(ScalePropertiesChangedEventArgs e)
        {
            if (scalePropertiesChangedHandler != null)
            {
                scalePropertiesChangedHandler(this, e);
            }
        }

        /// <summary>
        /// The zoom notification travels through the selectionRectangleChanged handler field.
        /// </summary>
        public void FireZoom(SelectionRectangleChangedEventArgs e)
        {
            if (selectionRectangleChanged != null)
            {
                selectionRectangleChanged(this, e);
            }
        }

        public void FireActionRequested(ActionNameEventArgs e)
        {
            if (actionNameHandler != null)
            {
                actionNameHandler(this, e);
            }
        }

        public void FireReferenceLinePositionChanged(ReferenceLinePositionEventArgs e)
        {
            if (referenceLinePositionChanged != null)
            {
                referenceLinePositionChanged(this, e);
            }
        }

        public void FireControlActivated(EventArgs e)
        {
            if (controlActivated != null)
            {
                controlActivated(this, e);
            }
        }

        public void FireAspectRatioChanged(AspectRatioChangeEventArgs e)
        {
            if (aspectRatioChanged != null)
            {
                aspectRatioChanged(this, e);
            }
        }

        /// <summary>
        /// This raises aspectRatioChangingHandler, a different field from the aspectRatioChanged
        /// one used by FireAspectRatioChanged.
        /// </summary>
        public void FireScaleAspectRatioChanged(AspectRatioChangeEventArgs e)
        {
            if (aspectRatioChangingHandler != null)
            {
                aspectRatioChangingHandler(this, e);
            }
        }

        /// <summary>
        /// Any scaleType other than Horizontal updates yScale. After the scale changes, graphPanel
        /// is told through OnRangeChanged and the control is redrawn, so the panel never paints
        /// with stale limits.
        /// </summary>
        public void SetRange(byte scaleIndex, ScaleType scaleType, float minimum, float maximum)
        {
            if (scaleType == ScaleType.Horizontal)
            {
                xScale.SetRange(scaleIndex, minimum, maximum);
            }
            else
            {
                yScale.SetRange(scaleIndex, minimum, maximum);
            }

            // The panel must be notified after the scale update, because the scale now holds the
            // new limits that the panel reads.
            graphPanel.OnRangeChanged(this, EventArgs.Empty);

            InvalidateAndUpdateControl(NumericConstants.GetInt(2) != 0);
        }

        /// <summary>
        /// Sets the range currently displayed on one scale, then notifies graphPanel through
        /// OnActualRangeChanged and redraws. The vertical branch can return early, and then neither
        /// the notification nor the redraw happens.
        /// </summary>
        public void SetActualRange(byte scaleIndex, ScaleType scaleType, float minimum, float maximum)
        {
            if (scaleType == ScaleType.Horizontal)
            {
                xScale.SetActualRange(scaleIndex, minimum, maximum);
            }
            else
            {
                // In tappet mode a vertical request is dropped when it falls outside the bounds
                // stored in MinRanges and MaxRanges. Those bounds are taken at the fixed index
                // NumericConstants.GetInt(1), not at scaleIndex. For example, with stored bounds 0
                // to 10, a request for -1 to 5 returns here and leaves yScale unchanged.
                if (ControlAccessType == typeof(ITappetControl))
                {
                    float min = ((GraphScale)YScale).MinRanges[NumericConstants.GetInt(1)];
                    float max = ((GraphScale)YScale).MaxRanges[NumericConstants.GetInt(1)];
                    if (minimum < min || maximum > max)
                        return;
                }
                yScale.SetActualRange(scaleIndex, minimum, maximum);
            }

            graphPanel.OnActualRangeChanged(this, EventArgs.Empty);

            InvalidateAndUpdateControl(NumericConstants.GetInt(2) != 0);
        }

        /// <summary>
        /// Does only the second half of SetActualRange: it re-sends the actual-range notification
        /// and redraws without touching either scale. It pushes whatever range values the scales
        /// already hold to the panel.
        /// </summary>
        public void Synchronize()
        {
            graphPanel.OnActualRangeChanged(this, EventArgs.Empty);

            InvalidateAndUpdateControl(NumericConstants.GetInt(2) != 0);
        }
        public void FireEditingStatusChanged(ControlEditingEventArgs e)
        {
            if (controlEditingHandler != null)
            {
                controlEditingHandler(this, e);
            }
        }

        public void FireMousePositionChange(MousePositionChangeEventArgs e)
        {
            if (mousePositionChanged != null)
            {
                mousePositionChanged(this, e);
            }
        }

        public void FireSegmentSelected(SegmentSelectionChangedEventArgs e)
        {
            if (segmentSelected != null)
            {
                segmentSelected(this, e);
            }
        }

        /// <summary>
        /// Raises invalidatedHandler with a fresh EventArgs. It takes no argument from the caller.
        /// </summary>
        public void FireSegmentDelected()
        {
            if (invalidatedHandler != null)
            {
                invalidatedHandler.Invoke(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Turns registered keyboard shortcuts into action requests before normal key handling
        /// runs. Only messages whose id equals NumericConstants.GetInt(25) are examined. All other
        /// messages, and keys with no registered shortcut, go to base.ProcessCmdKey.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            if (msg.Msg == NumericConstants.GetInt(25))
            {
                // The key comes from the message WParam. It is combined with the live
                // Control.ModifierKeys state rather than with the modifiers in keyData.
                System.Windows.Forms.Keys key = (Keys)(int)msg.WParam;

                if (ContainsShortcutKey(Control.ModifierKeys, key))
                {
                    // The shortcut text from GetShortcutKeyText becomes the action name, so
                    // subscribers to the action event pick actions by that text.
                    string actionName = GetShortcutKeyText(Control.ModifierKeys, key);

                    FireActionRequested(new ActionNameEventArgs { ActionName = actionName });
                    // Returning here keeps base.ProcessCmdKey from seeing a key that was already
                    // turned into an action.
                    return NumericConstants.GetInt(2) != 0;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The sender parameter is ignored; the control forwards itself as sender through
        /// paintHandler. The three methods below do the same with clickHandler, resetHandler and
        /// mergeHandler.
        /// </summary>
        public void FireTappetUpdating(object sender, GraphicalObjectsUpdatingEventArgs e)
        {
            if (paintHandler != null)
                paintHandler(this, e);
        }

        public void FireTappetUpdated(object sender, GraphicalObjectsUpdatedEventArgs e)
        {
            if (clickHandler != null)
                clickHandler(this, e);
        }

        public void FireTappetSelectionChanged(object sender, GraphicalObjectSelectionChangedEventArgs e)
        {
            if (resetHandler != null)
                resetHandler(this, e);
        }

        public void FireMergeTappet(MergeEventArgs e)
        {
            if (mergeHandler != null)
                mergeHandler(this, e);
        }

        /// <summary>
        /// Track selection changes reach subscribers only when the control's access type is
        /// ITappetControl. In any other mode the event is silently dropped.
        /// </summary>
        public void FireTrackSelectionChanged(object sender, TrackSelectionChangedEventArgs e)
        {
            if (ControlAccessType == typeof(ITappetControl))
                if (trackSelectionChanged != null)
                    trackSelectionChanged(this, e);
        }

        #endregion Events Fircing

        #region Events (IGraphControl)

        /// <summary>
        /// The getter reads only graphPanel. The setter copies the name to the panel, both scales
        /// and the background panel so they stay consistent.
        /// </summary>
        public string GraphName
        {
            get
            {
                return graphPanel.GraphName;
            }
            set
            {
                graphPanel.GraphName = value;
                xScale.ScaleName = value;
                yScale.ScaleName = value;
                backgroundPanel.GraphName = value;
            }
        }

        /// <summary>
        /// In tappet mode, and only when Tracks is non-null and both the track count and
        /// TrackHeight exceed NumericConstants.GetInt(1), the height is derived from the tracks.
        /// For example, 3 tracks of height 20 with an x-scale 30 high give 20 * 3 + 30 = 90.
        /// Otherwise the base WinForms maximum is returned unchanged.
        /// </summary>
        public override Size MaximumSize
        {
            get
            {
                // Tracks is checked for null first because its getter returns null when
                // channelsByIndex has not been set.
                if (ControlAccessType == typeof(ITappetControl) && Tracks != null && Tracks.Count > NumericConstants.GetInt(1) && TrackHeight > NumericConstants.GetInt(1))
                {
                    return new Size(NumericConstants.GetInt(1), (TrackHeight * Tracks.Count) + XScale.Height);
                }
                else
                {
                    return base.MaximumSize;
                }
            }
            set
            {
                // The stored base value is only returned when the tappet condition in the getter
                // does not hold.
                base.MaximumSize = value;
            }
        }

        public IScale XScale
        {
            get
            {
                return xScale;
            }
        }

        public IScale YScale
        {
            get
            {
                return yScale;
            }
        }

        /// <summary>
        /// Both plot-area sizes come from the panel's client area, so they exclude any border or
        /// scale drawn outside graphPanel.
        /// </summary>
        public int PlotAreaWidth
        {
            get
            {
                return graphPanel.ClientSize.Width;
            }
        }

        public int PlotAreaHeight
        {
            get
            {
                return graphPanel.ClientSize.Height;
            }
        }

        public bool ZoomEnabled
        {
            get
            {
                return graphPanel.ZoomEnabled;
            }
            set
            {
                graphPanel.ZoomEnabled = value;
            }
        }

        /// <summary>
        /// Backed by the isUpdating field; the property applies no other logic.
        /// </summary>
        public bool SegmentLock
        {
            get
            {
                return isUpdating;
            }
            set
            {
                isUpdating = value;
            }
        }

        /// <summary>
        /// Returns the control's own dictionary, not a copy, so any change a caller makes alters
        /// the objects the control draws.
        /// </summary>
        public System.Collections.Generic.Dictionary<UniqueId, IGraphicalObject> GraphicalObjects
        {
            get
            {
                return graphicalObjects;
            }
        }

        /// <summary>
        /// Returns the first value enumerated from removedGraphicalObjects, but only when its count
        /// equals NumericConstants.GetInt(2). Otherwise it returns null, including when the
        /// dictionary is empty.
        /// </summary>
        public IGraphicalObject SingleSelectedGraphicalObject
        {
            get
            {
                if (removedGraphicalObjects.Count == NumericConstants.GetInt(2))
                {
                    // The loop returns on its first pass, so it serves only to fetch one value
                    // from the dictionary.
                    foreach (IGraphicalObject ob in removedGraphicalObjects.Values)
                        return ob;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the first enumerated entry of selectedSegments when its count equals
        /// NumericConstants.GetInt(2), and null for any other count.
        /// </summary>
        public ISegment SingleSelectedSegment
        {
            get
            {
                if (selectedSegments.Count == NumericConstants.GetInt(2))
                {
                    foreach (ISegment ob in selectedSegments.Values)
                        return ob;
                }
                return null;
            }
        }

        /// <summary>
        /// Backed by the isLoaded field.
        /// </summary>
        public bool UseDiscreteNativeTransform
        {
            get
            {
                return isLoaded;
            }
            set
            {
                isLoaded = value;
            }
        }

        /// <summary>
        /// This and the three properties that follow hand out the live dictionaries. A caller that
        /// clears or fills them changes the control's state directly.
        /// </summary>
        public System.Collections.Generic.Dictionary<UniqueId, IGraphicalObject> LastDeletedGraphicalObjects
        {
            get
            {
                return lastDeletedGraphicalObjects;
            }
        }

        public System.Collections.Generic.Dictionary<UniqueId, IGraphicalObject> LastSelectedGraphicalObjects
        {
            get
            {
                return lastSelectedGraphicalObjects;
            }
        }

        public System.Collections.Generic.Dictionary<UniqueId, ISegment> LastSegments
        {
            get
            {
                return lastSegments;
            }
        }

        public System.Collections.Generic.Dictionary<UniqueId, List<PointF?>> LastControlPointLocations
        {
            get
            {
                return lastControlPointLocations;
            }
        }

        /// <summary>
        /// Stored in the displayOptions field.
        /// </summary>
        public IControlPointLocation LastSelectedControlPointLocation
        {
            get
            {
                return displayOptions;
            }
            set
            {
                displayOptions = value;
            }
        }

        /// <summary>
        /// The flag is kept in isMouseDown. Setting it clears the panel tooltip, changes the
        /// minimum tooltip priority and pushes ReferenceLineColor to graphPanel before redrawing.
        /// </summary>
        public bool ShowScaleReferenceLine
        {
            get
            {
                return isMouseDown;
            }
            set
            {
                isMouseDown = value;
                graphPanel.ClearTooltip();

                if (value)
                {
                    MinimumAllowedPriority = (ToolTipPriority)NumericConstants.GetInt(4);
                }
                else
                {
                    // When the reference line is switched off, its position is reset to the point
                    // built from NumericConstants.GetFloat(15) on both axes. Through the
                    // ReferenceLinePosition setter, this can itself redraw when the mouse is off
                    // the control.
                    ReferenceLinePosition = new System.Drawing.PointF(NumericConstants.GetFloat(15), NumericConstants.GetFloat(15));

                    MinimumAllowedPriority = (ToolTipPriority)NumericConstants.GetInt(1);
                }

                graphPanel.ReferenceLineColor = ReferenceLineColor;

                InvalidateAndUpdateControl(NumericConstants.GetInt(2) != 0);
            }
        }

        public bool AutoReferenceMode
        {
            get
            {
                return autoReferenceMode;
            }
            set
            {
                autoReferenceMode = value;
            }
        }

        /// <summary>
        /// The position is stored in lastMousePosition. The setter redraws only while
        /// IsMouseOnControl is false, so with the mouse over the control a new position shows only
        /// after some other redraw.
        /// </summary>
        public System.Drawing.PointF ReferenceLinePosition
        {
            get
            {
                return lastMousePosition;
            }
            set
            {
                lastMousePosition = value;
                if (!IsMouseOnControl)
                    InvalidateAndUpdateControl(NumericConstants.GetInt(2) != 0);
            }
        }

        public bool IsExecuting
        {
            get
            {
                return isExecuting;
            }
            set
            {
                isExecuting = value;
            }
        }

        public bool ExecutingDifferentVersion
        {
            get
            {
                return executingDifferentVersion;
            }
            set
            {
                executingDifferentVersion = value;
            }
        }

        /// <summary>
        /// Backed by the isSnapping field.
        /// </summary>
        public bool ShowCurveVersionInfo
        {
            get
            {
                return isSnapping;
            }
            set
            {
                isSnapping = value;
            }
        }

        /// <summary>
        /// True once the graph holds a curve: on a displacement scale that is the displacement
        /// curve, and the panel can be edited.
        /// </summary>
        private bool DisplacementCurveAvailable
        {
            get { return graphicalObjects.Values.OfType<CurveObject>().Any(); }
        }

        public bool IsMouseOnControl
        {
            get
            {
                return isMouseOnControl;
            }
            set
            {
                isMouseOnControl = value;
            }
        }

        /// <summary>
        /// Returns the gridLineVisibility list itself.
        /// </summary>
        public System.Collections.Generic.List<bool> VisibleObjectsBySubId
        {
            get
            {
                return gridLineVisibility;
            }
        }

        /// <summary>
        /// Both scale counts have private setters, so only this class can change
        /// horizontalDivisions and verticalDivisions.
        /// </summary>
        public byte XScaleCount
        {
            get
            {
                return horizontalDivisions;
            }
            private set
            {
                horizontalDivisions = value;
            }
        }

        public byte YScaleCount
        {
            get
            {
                return verticalDivisions;
            }
            private set
            {
                verticalDivisions = value;
            }
        }

        /// <summary>
        /// Backed by the isSelectable field.
        /// </summary>
        public bool MouseMovementApproximationEnabled
        {
            get
            {
                return isSelectable;
            }
            set
            {
                isSelectable = value;
            }
        }

        public Dictionary<UniqueId, ISegment> Segments
        {
            get
            {
                return segments;
            }
        }

        public System.Drawing.Color DisplacementCurveIntermediateControlPointsColor
        {
            get
            {
                return displacementCurveIntermediateControlPointsColor;
            }
            set
            {
                displacementCurveIntermediateControlPointsColor = value;
            }
        }

        /// <summary>
        /// The velocity colour is held in hoverColor, and the jerk colour further down in
        /// foregroundColor.
        /// </summary>
        public System.Drawing.Color VelocityCurveColor
        {
            get
            {
                return hoverColor;
            }
            set
            {
                hoverColor = value;
            }
        }

        public System.Drawing.Color AccelerationCurveColor
        {
            get
            {
                return accelerationCurveColor;
            }
            set
            {
                accelerationCurveColor = value;
            }
        }

        public System.Drawing.Color JerkCurveColor
        {
            get
            {
                return foregroundColor;
            }
            set
            {
                foregroundColor = value;
            }
        }

        /// <summary>
        /// ReferenceLineColor is stored in axisColor. The ShowScaleReferenceLine setter copies it
        /// to graphPanel, so a change here reaches the panel only on the next toggle of that
        /// property.
        /// </summary>
        public System.Drawing.Color ReferenceLineColor
        {
            get
            {
                return axisColor;
            }
            set
            {
                axisColor = value;
            }
        }

        public System.Drawing.Color SelectionColor
        {
            get
            {
                return highlightColor;
            }
            set
            {
                highlightColor = value;
            }
        }

        public System.Drawing.Color SelectionBorderColor
        {
            get
            {
                return errorColor;
            }
            set
            {
                errorColor = value;
            }
        }

        public System.Drawing.Color ClockColor
        {
            get
            {
                return clockColor;
            }
            set
            {
                clockColor = value;
            }
        }

        /// <summary>
        /// The getter reads the first ITappet in the dictionary and falls back to a
        /// NumericConstants-derived value when none exists. The setter casts every graphical object
        /// to ITappet, so it expects only tappets in the dictionary. Any other object throws
        /// InvalidCastException.
        /// </summary>
        public bool IsTimeBased
        {
            get
            {
                if (graphicalObjects.Values.OfType<ITappet>().Any())
                    return graphicalObjects.Values.OfType<ITappet>().First().IsTimeBased;
                return NumericConstants.GetInt(1) != 0;
            }
            set
            {
                foreach (IGraphicalObject ob in graphicalObjects.Values)
                    ((ITappet)ob).IsTimeBased = value;
            }
        }

        /// <summary>
        /// Same pattern as IsTimeBased: the first tappet supplies the value, a cast constant is the
        /// fallback, and the setter requires that every object is an ITappet.
        /// </summary>
        public Lanrovel.Motion.Gui.PropertyControl.WorkingDirection WorkingDirection
        {
            get
            {
                if (graphicalObjects.Values.OfType<ITappet>().Any())
                    return graphicalObjects.Values.OfType<ITappet>().First().WorkingDirection;
                return (WorkingDirection)NumericConstants.GetInt(1);
            }
            set
            {
                foreach (IGraphicalObject ob in graphicalObjects.Values)
                    ((ITappet)ob).WorkingDirection = value;
            }
        }

        /// <summary>
        /// The getter looks only at the first ILinearGraphicalObject, but the setter writes the
        /// flag to every graphical object. It also clears the tooltip and changes
        /// MinimumAllowedPriority, as ShowScaleReferenceLine does.
        /// </summary>
        public bool ShowFunctionPoints
        {
            get
            {
                if (graphicalObjects.Values.OfType<ILinearGraphicalObject>().Any())
                {
                    return graphicalObjects.Values.OfType<ILinearGraphicalObject>().First().ShowFunctionPoints;
                }

                return NumericConstants.GetInt(1) != 0;
            }

            set
            {
                graphPanel.ClearTooltip();

                if (value)
                {
                    MinimumAllowedPriority = (ToolTipPriority)NumericConstants.GetInt(4);
                }
                else
                {
                    MinimumAllowedPriority = (ToolTipPriority)NumericConstants.GetInt(1);
                }

                foreach (IGraphicalObject item in graphicalObjects.Values)
                {
                    item.ShowFunctionPoints = value;
                }

                InvalidateAndUpdateControl(NumericConstants.GetInt(2) != 0);
            }
        }

        public System.Drawing.Font TooltipFont
        {
            get { return tooltipFont; }
            set { tooltipFont = value; }
        }

        /// <summary>
        /// Set by the ShowScaleReferenceLine and ShowFunctionPoints setters as well as by callers.
        /// </summary>
        public ToolTipPriority MinimumAllowedPriority
        {
            get { return minimumAllowedPriority; }
            set { minimumAllowedPriority = value; }
        }

        /// <summary>
        /// Kept in the layoutMode field.
        /// </summary>
        public ICoordinateEncoder ScalingStrategy
        {
            get
            {
                return layoutMode;
            }

            set
            {
                layoutMode = value;
            }
        }

        /// <summary>
        /// Backed by activeTrack. MaximumSize multiplies this value by the track count in tappet
        /// mode.
        /// </summary>
        public int TrackHeight
        {
            get
            {
                return activeTrack;
            }
            set
            {
                activeTrack = value;
            }
        }

        /// <summary>
        /// Derives from MaximumSize, so it is the track-based height only while the tappet
        /// condition there holds.
        /// </summary>
        public int TappetControlHeight
        {
            get
            {
                return MaximumSize.Height;
            }
        }

        public int XScaleHeight
        {
            get
            {
                return XScale.Height;
            }
        }

        /// <summary>
        /// Stored in gridColor.
        /// </summary>
        public System.Drawing.Color MergeableControlPointColor
        {
            get
            {
                return gridColor;
            }

            set
            {
                gridColor = value;
            }
        }

        public Type ControlAccessType
        {
            get
            {
                return accessType;
            }
        }

        /// <summary>
        /// Builds a new read-only list on every call. It keeps only tracks with non-zero Height,
        /// ordered by Order, and returns null when channelsByIndex is null. Callers that read Count
        /// and then index should cache one result.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ITrack> Tracks
        {
            get
            {
                if (channelsByIndex != null)
                    return channelsByIndex.Values.Where(x => x.Height != 0).OrderBy(x => x.Order).ToList<ITrack>().AsReadOnly();
                return null;
            }
        }

        public BackgroundPanel BackPanel
        {
            get
            {
                return backgroundPanel;
            }
        }

        /// <summary>
        /// Kept in hoveredElement; LastMouseClickedobject below is kept in focusedElement.
        /// </summary>
        public IGraphicalElement InitialMouseClickedObject
        {
            get
            {
                return hoveredElement;
            }

            set
            {
                hoveredElement = value;
            }
        }

        public IGraphicalElement LastMouseClickedobject
        {
            get
            {
                return focusedElement;
            }

            set
            {
                focusedElement = value;
            }
        }

        /// <summary>
        /// Backed by isCreating. The redraw runs only when the value actually changes, so setting
        /// the same value twice costs nothing.
        /// </summary>
        public bool IsInReadOnlyMode
        {
            get
            {
                return isCreating;
            }

            set
            {
                if (isCreating != value)
                {
                    isCreating = value;
                    InvalidateAndUpdateControl(NumericConstants.GetInt(2) != 0);
                }
            }
        }

        public bool Editable
        {
            get
            {
                return editable;
            }

            set
            {
                editable = value;
            }
        }

        public GraphDrawMode DrawMode
        {
            get
            {
                return drawMode;
            }

            set
            {
                drawMode = value;
            }
        }

        public CreationState CreationState
        {
            get
            {
                return creationState;
            }
            set
            {
                creationState = value;
            }
        }

        public ContextMenuStrip GraphContextMenu
        {
            get
            {
                return contextMenu;
            }
        }

        #endregion Events (IGraphControl)

        #endregion Methods
        #region Helpers

        /// <summary>
        /// Readable by anyone but settable only within this assembly, through isUpdationSuspended.
        /// </summary>
        public bool IsUpdationSuspended
        {
            get
            {
                return isUpdationSuspended;
            }

            internal set
            {
                isUpdationSuspended = value;
            }
        }
        #endregion Helpers
    }
}
