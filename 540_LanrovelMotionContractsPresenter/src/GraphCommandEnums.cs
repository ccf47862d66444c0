namespace Lanrovel.Motion.Contracts.Presenter
{
    /// <summary>
    /// How a graph command was started: by dragging with the mouse, or by a key or double click
    /// (ParameterName.InitiatedBy).
    /// </summary>
    public enum GraphCommandInitiatorType
    {
        ClickAndDrag = 0,
        KeyboardOrDBClick = 1,
    }

    /// <summary>
    /// Which point stays fixed when a control point is moved by a typed value
    /// (ParameterName.PivotingStrategy).
    /// </summary>
    public enum PivottingStrategy
    {
        ModifyMarginPosition = 0,
    }

    /// <summary>
    /// How the graph data of a tappet command is computed (ParameterName.GraphdataCalculationMode).
    /// </summary>
    public enum GraphDataCalculationMode
    {
        ByUpdate = 0,
        ByCallbackAndUpdate = 1,
    }

    /// <summary>
    /// Attributes of a graphical object's point (ParameterName.FlagAttr).
    /// </summary>
    public enum AdapterAttributeFlag
    {
        None = 0,
        Static = 1,
    }
}

namespace Lanrovel.Motion.Contracts.Presenter
{
    /// <summary>
    /// Whether a selection command relays its execution to the other views
    /// (ParameterName.NoRelayCommandExecution).
    /// </summary>
    public enum RelayCommandExecution
    {
        Relayed = 0,
        Skipped = 1,
    }
}

namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    using System;
    using Lanrovel.Motion.Contracts.Math;

    /// <summary>
    /// The mouse position a graph or tappet view reports to the cam editor's status bar: the
    /// position in the view's numbers, the unit and index of its Y scale, and the control's index
    /// at that position (on a tappet track, 0 when no tappet is on).
    /// </summary>
    public class SegmentCoordinatesChangedEventArgs : EventArgs
    {
        public SegmentCoordinatesChangedEventArgs(string viewName, IPoint coordinates, string yUnit, byte profileType, int toggleState)
        {
            this.ViewName = viewName;
            this.Coordinates = coordinates;
            this.YUnit = yUnit;
            this.ProfileType = profileType;
            this.ToggleState = toggleState;
        }

        public string ViewName { get; }

        public IPoint Coordinates { get; }

        public string YUnit { get; }

        public byte ProfileType { get; }

        public int ToggleState { get; }
    }
}

namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    using System.ComponentModel;

    /// <summary>
    /// A measure system applied to (or taken from) an axis of the graph
    /// (IGraphAdapter.AppliedMeasureSystemAdapterCollectionChanged), as the graph views read it.
    /// </summary>
    public interface IEditorMeasureSystemCollectionChangeEventArgs
    {
        AxisScale Scale { get; }

        IMeasureSystemAppliedAdapter Element { get; }
    }

    /// <summary>
    /// The arguments an applied measure system's registration raises: the axis and the system.
    /// </summary>
    public class AppliedMeasureSystemAdapterRegistrationArgs : CollectionChangeEventArgs, IEditorMeasureSystemCollectionChangeEventArgs
    {
        public AppliedMeasureSystemAdapterRegistrationArgs(CollectionChangeAction action, AxisScale scale, IMeasureSystemAppliedAdapter measureSystemAdapter)
            : base(action, measureSystemAdapter)
        {
            this.Scale = scale;
            this.MeasureSystemAdapter = measureSystemAdapter;
        }

        public AxisScale Scale { get; }

        public AxisScale PScale => this.Scale;

        public AxisScale ScaleType => this.Scale;

        public IMeasureSystemAppliedAdapter AddedOrRemovedItem => this.MeasureSystemAdapter;

        public IMeasureSystemAppliedAdapter MeasureSystemAdapter { get; }

        IMeasureSystemAppliedAdapter IEditorMeasureSystemCollectionChangeEventArgs.Element => this.MeasureSystemAdapter;
    }
}

namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    /// <summary>
    /// A curve with a single inner handle (an extruded or motion-cycle object): when flipped
    /// horizontally, the handle stands for the end margin instead of the start margin. The graph
    /// views (548) show its handle so.
    /// </summary>
    public interface IExtrudeObject : IScalableCurveAdapter
    {
    }
}

namespace Lanrovel.Motion.Contracts.Presenter
{
    /// <summary>
    /// What a selection command's ids name (ParameterName.SelectionCategory): graphical objects or
    /// the segments they lie on.
    /// </summary>
    public enum GraphCommandSelectionCategory
    {
        GraphicalObject = 0,
        Segment = 1,
    }
}

namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    using Lanrovel.Motion.Contracts.Math;

    /// <summary>
    /// A point table's point with a third value A beside X and Y; the property view (548) shows
    /// the A column when the table's points carry it.
    /// </summary>
    public interface IPointXYA : IPoint
    {
        INumber A { get; }
    }
}

namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    /// <summary>
    /// The order the graph adapter gives selected ids in.
    /// </summary>
    public enum SortType
    {
        None = 0,
        SegmentByXPosition = 1,
    }
}
