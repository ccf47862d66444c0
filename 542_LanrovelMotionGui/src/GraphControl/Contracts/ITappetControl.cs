// Written from its callers in this part: the motion GUI's contract, declared by no part.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.PropertyControl;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The graph control as the tappet view uses it.
    /// </summary>
    public interface ITappetControl : IControl
    {
        /// <summary>
        /// These four events match WinForms Control's ClientSizeChanged, DragEnter, DragDrop and
        /// DragOver in name and delegate type. A Control-derived implementation satisfies them with
        /// the events it inherits, and the tappet view can subscribe through this interface alone.
        /// </summary>
        event System.EventHandler ClientSizeChanged;

        event System.Windows.Forms.DragEventHandler DragEnter;

        event System.Windows.Forms.DragEventHandler DragDrop;

        event System.Windows.Forms.DragEventHandler DragOver;

        // The members the tappet view (548) calls; the graph control view holds them.
        event EventHandler<ActualRangeChangedEventArgs> ActualRangeChanged;

        /// <summary>
        /// The Changing and Changed events both carry ActualRangeChangedEventArgs, the type that
        /// IGraphControlEvents hands to FireActualRangeChanging and FireActualRangeChanged.
        /// </summary>
        event EventHandler<ActualRangeChangedEventArgs> ActualRangeChanging;

        ToolStripMenuItem AddContextMenuItem(string text, string actionName, Image image, string shortcutKeyDisplayString);

        void AddContextMenuItemSeparator();

        void AddShortcutKeyAction(string strAction, ModifierShortcutKeys mMSKey, Keys cKey);

        /// <summary>
        /// The trackID given here is the key for the other track members: RemoveTrack, SelectTrack,
        /// SetTrackMode, SetTrackName, SetTrackVisiblity, SetTrackWorkingDirection and
        /// CreateTappetObject all name a track by it.
        /// </summary>
        void AddTrack(int trackID, string trackName, WorkingDirection workingDirection, bool visible);

        event EventHandler<AspectRatioChangeEventArgs> AspectRatioChanging;

        bool AutoReferenceMode { get; set; }

        void ChangeSegmentColor(int ID, bool bColor);

        System.Drawing.Color ClockColor { get; set; }

        void CloseContextMenu();

        event EventHandler<CancelEventArgs> ContextMenuOpenning;

        Bitmap CreateGraphImage(byte scaleId, byte[] segmentInputs, float heightWidthRatio, int yScaleWidth, string unitLabel);

        /// <summary>
        /// Takes a track's id, the tappet's own id and a byte Y position in the track, and returns
        /// the new ITappet.
        /// </summary>
        ITappet CreateTappetObject(int trackID, int tappetID, byte yTrackPosition, Operabilities operabilities, bool visible);

        event EventHandler<CreationStateUpdatedEventArgs> CreationStateUpdated;

        Implementation.GraphDrawMode DrawMode { get; set; }

        bool ExecutingDifferentVersion { get; set; }

        /// <summary>
        /// Graphical objects are addressed by an int id plus a byte sub index here and in
        /// SelectGraphicalObject. SelectedGraphicalObjectIds reports them as UniqueId values
        /// instead.
        /// </summary>
        IGraphicalObject GetGraphicalObject(int iID, byte cSubIndex);

        ISegment GetSegment(int ID);

        int GetYScaleWidth(byte scaleId, string format);

        event EventHandler GraphControlActivated;

        event EventHandler<GraphicalObjectSelectionChangedEventArgs> GraphicalObjectSelectionChanged;

        event EventHandler<GraphicalObjectsUpdatedEventArgs> GraphicalObjectsUpdated;

        event EventHandler<GraphicalObjectsUpdatingEventArgs> GraphicalObjectsUpdating;

        void InvalidateAndUpdateControl(Boolean forceUpdate);

        bool IsExecuting { get; set; }

        bool IsInReadOnlyMode { get; set; }

        IGraphicalElement LastMouseClickedobject { get; set; }

        event EventHandler<MergeEventArgs> MergeTappets;

        System.Drawing.Color MergeableControlPointColor { get; set; }

        event EventHandler<MousePositionChangeEventArgs> MousePositionChange;

        event EventHandler<EventArgs> MousePositionLeave;

        System.Drawing.Color ReferenceLineColor { get; set; }

        event EventHandler<ReferenceLinePositionEventArgs> ReferenceLinePositionChanged;

        void RemoveTappet(int iD);

        void RemoveTrack(int trackID);

        void ResetCreationState();

        /// <summary>
        /// Pairs with SuspendUpdate further down.
        /// </summary>
        void ResumeUpdate();

        bool SegmentLock { get; set; }

        /// <summary>
        /// Segment updates reuse the Updated and Updating argument types of the graphical object
        /// events above. These are the types IGraphControlEvents passes to FireUpdateObjects and
        /// FireUpdatingObjects.
        /// </summary>
        event EventHandler<GraphicalObjectsUpdatedEventArgs> SegmentObjectUpdated;

        event EventHandler<GraphicalObjectsUpdatingEventArgs> SegmentObjectUpdating;

        event EventHandler<SegmentSelectionChangedEventArgs> SegmentSelected;

        void SelectGraphicalObject(int iID, byte cSubIndex, bool bSelect, bool bNotDeSelectAnother);

        void SelectSegment(int ID, bool bSelect);

        void SelectTrack(int trackID, bool selected);

        /// <summary>
        /// A ReadOnlyCollection has no Add or Remove, so callers cannot change the selection
        /// through this list; SelectGraphicalObject is the call for that.
        /// </summary>
        ReadOnlyCollection<UniqueId> SelectedGraphicalObjectIds { get; }

        System.Drawing.Color SelectionBorderColor { get; set; }

        System.Drawing.Color SelectionColor { get; set; }

        /// <summary>
        /// Ranges are plain floats, not INumber, so a caller converts its model numbers first, for
        /// example with INumber.ToSingle. The minimum comes before the maximum here and in
        /// SetRange.
        /// </summary>
        void SetActualRange(byte scaleIndex, ScaleType scaleType, float minimum, float maximum);

        void SetBoundary(int ID, float fStartPoint, float fEndPoint);

        void SetDefaultColors(ReadOnlyCollection<Color> colors);

        void SetEndControlPointColors(ReadOnlyCollection<Color> colors);

        void SetRange(byte scaleIndex, ScaleType scaleType, float minimum, float maximum);

        void SetReferenceLinePosition(PointF position);

        /// <summary>
        /// The longer overload adds tooltip data and whether the tooltip stays fixed. UpdateToolTip
        /// below has the same plain and ToolTipData[] overloads.
        /// </summary>
        void SetReferenceLinePosition(PointF position, ToolTipData[] tooltips, bool isTooltipFixed);

        void SetStartControlPointColors(ReadOnlyCollection<Color> colors);

        void SetTrackMode(int trackId, TrackMode trackMode);

        void SetTrackName(int trackID, string name);

        void SetTrackVisiblity(int trackId, bool isVisible);

        void SetTrackWorkingDirection(int trackId, WorkingDirection workingDirection);

        void SetXScaleTraverseType(TraverseType InTraverseType);

        event EventHandler<ActionNameEventArgs> ShortcutKeyPress;

        bool ShowCurveVersionInfo { get; set; }

        bool ShowScaleReferenceLine { get; set; }

        void SuspendUpdate();

        int TappetControlHeight { get; }

        int TrackHeight { get; set; }

        event EventHandler<TrackSelectionChangedEventArgs> TrackSelectionChanged;

        void UpdateToolTip(PointF position, ToolTipPriority toolTipPriority);

        void UpdateToolTip(PointF position, ToolTipPriority toolTipPriority, ToolTipData[] tooltips);

        IScale XScale { get; }

        int XScaleHeight { get; }

        /// <summary>
        /// Same name and type as IGraphControlState.YPaddingPixels, so one public property on an
        /// implementation can serve both interfaces.
        /// </summary>
        int YPaddingPixels { get; set; }

        bool ZoomEnabled { get; set; }

        event EventHandler<SelectionRectangleChangedEventArgs> Zoomed;
    }
}
