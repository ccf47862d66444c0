using System;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// Represents the view types in a curve
    /// </summary>
    public enum ViewType
    {
        /// <summary>
        /// Parent view.
        /// </summary>
        Parent,

        /// <summary>
        /// Derivation view.
        /// </summary>
        Derivation,

        /// <summary>
        /// Tappet view.
        /// </summary>
        Tappet,

        /// <summary>
        /// Individual tappet.
        /// </summary>
        TappetIndividualTrack,

        // The names the cam editor and its views (548) use.
        Derived = Derivation,
        DerivedView = Derivation,
        BaseView = Parent,
        MultitrackView = Tappet,
        TappetTrack = TappetIndividualTrack,
        IndividualTrackView = TappetIndividualTrack,
    }

    /// <summary>
    /// The EventArgs used to notify the cam editor commander(host) about an changes in GraphView, Tabelview and Tappetview
    /// </summary>
    public class GraphViewChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the GraphViewChangedEventArgs class.
        /// </summary>
        /// <param name="viewType">Represents the views that has to be dealeed in the event.</param>
        /// <param name="isSelected">Represents whether the specified view is to be shown or not.</param>
        public GraphViewChangedEventArgs(ViewType viewType, bool isSelected)
        {
            // Both values are read-only after construction, so a handler cannot change what other
            // handlers see.
            ViewType = viewType;
            Selected = isSelected;
        }

        /// <summary>
        /// Gets the View that has to be visible or invisible.
        /// </summary>
        public ViewType ViewType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether the specified view is to be shown or not.
        /// </summary>
        public bool Selected
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// EventArgs for the <code>TabelViewChanged</code> event.
    /// </summary>
    public class TableViewChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for the EventArgs
        /// </summary>
        /// <param name="showCurveTable">New state of the curve table ( show == true )</param>
        /// <param name="showTappetTable">New state of the tappet table ( show == true )</param>
        public TableViewChangedEventArgs(bool showCurveTable, bool showTappetTable)
        {
            // Carries both table states together, so a handler can set each table visible or
            // hidden from one event.
            ShowCurveTable = showCurveTable;
            ShowTappetTable = showTappetTable;
        }

        /// <summary>
        /// Gets the show table flag. 
        /// </summary>
        public bool ShowCurveTable
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the show tappettable flag. 
        /// </summary>
        public bool ShowTappetTable
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// EventArgs to notify the tappet view changes in Host
    /// </summary>
    public class TappetViewChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the TappetViewChangedEventArgs class.
        /// </summary>
        /// <param name="checkedTrackCount">TappetTrackCount selection count</param>
        /// <param name="selected">Flag to indicate if new track is selected or not</param>
        public TappetViewChangedEventArgs(int checkedTrackCount, bool selected)
        {
            // The constructor takes the count first and the flag second, while the assignments run
            // in the opposite order.
            TrackSelected = selected;
            CheckedTrackCount = checkedTrackCount;
        }

        /// <summary>
        /// Gets the TappetTrackCount selection count.
        /// </summary>
        public int CheckedTrackCount
        {
            // Number of tappet tracks checked at the time the event is raised.
            get;
            private set;
        }

        /// <summary>
        /// Gets flag to indicate if new track is selected or not.
        /// </summary>
        public bool TrackSelected
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// EventArgs to notify when tappet added/removed in HostView
    /// </summary>
    public class TappetViewAddRemoveEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the TappetViewAddRemoveEventArgs class.
        /// </summary>
        /// <param name="isTrackAdded">Flag to inidicate whether tappet is added/Deleted</param>
        public TappetViewAddRemoveEventArgs(bool isTrackAdded)
        {
            // True means a tappet was added and false means one was deleted.
            IsTrackAdded = isTrackAdded;
        }

        /// <summary>
        /// Gets Flag to inidicate whether tappet is added/Deleted
        /// </summary>
        public bool IsTrackAdded
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// EventArgs to notify the host on the show/hide of propertyview.
    /// </summary>
    public class ShowHidePropertyViewEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the ShowHidePropertyViewEventArgs class.
        /// </summary>
        /// <param name="visible">Flag to indicate whether property view is visible or not</param>
        public ShowHidePropertyViewEventArgs(bool visible)
        {
            // Carries the target visibility rather than a toggle, so handlers apply it as given.
            Visible = visible;
        }

        /// <summary>
        /// Gets a value indicating whether propertyview is visible or not
        /// </summary>
        public bool Visible
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// EventArgs to notify the host on the time based scale.
    /// </summary>
    public class TimeBasedScaleEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the TimeBasedScaleEventArgs class.
        /// </summary>
        /// <param name="timeBased">Flag to indicate whether time scale is visible</param>
        public TimeBasedScaleEventArgs(bool timeBased)
        {
            // Carries whether the time based scale is shown, not a change request, so handlers
            // copy the value as given.
            TimeBased = timeBased;
        }

        /// <summary>
        /// Gets a value indicating whehter timebased scale is visible
        /// </summary>
        public bool TimeBased
        {
            get;
            private set;
        }
    }

    ///<summary>
    /// EventArgs to notify the host(Cam commander) on the grid change.
    /// </summary>
    public class ReferenceLineModeEventArgs : EventArgs
    {
        //Reference line mode
        private RulerState rulerStates;

        /// <summary>
        /// Gets the current reference line mode.
        /// </summary>
        public RulerState RulerStates
        {
            get
            {
                // Exposes a single RulerState value, Off, Manual or Auto, despite the plural name.
                return rulerStates;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ReferenceLineModeEventArgs class.
        /// </summary>
        /// <param name="rulerState">Grid Mode as Auto/Manual/Off</param>
        public ReferenceLineModeEventArgs(RulerState rulerState)
        {
            rulerStates = rulerState;
        }
    }
}
