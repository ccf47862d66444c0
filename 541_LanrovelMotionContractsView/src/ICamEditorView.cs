using System.Collections.Generic; 
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Motion.Contracts.EditorFacade;
using System;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// The supported commands that can communicate from external to cam editor
    /// </summary>
    public enum ExternalCommand
    {
        /// <summary>
        /// Specified command is cut
        /// </summary>
        Cut,

        /// <summary>
        /// Specified command is copy
        /// </summary>
        Copy,

        /// <summary>
        /// Specified command is paste
        /// </summary>
        Paste,

        /// <summary>
        /// Specified command is delete
        /// </summary>
        Delete,

        /// <summary>
        /// Specified command is select all
        /// </summary>
        SelectAll,

        /// <summary>
        /// Specified command is undo
        /// </summary>
        Undo,

        /// <summary>
        /// Specified command is redo
        /// </summary>
        Redo,

        // The names the editor facade (544) uses.
        CutCommand = Cut,
        CopyCommand = Copy,
        PasteCommand = Paste,
        DeleteCommand = Delete,
        UndoCommand = Undo,
        RedoCommand = Redo,

        /// <summary>
        /// Deletes the segment at the selected index.
        /// </summary>
        DeleteSegmentBasedOnIndex,

        // The names the cam editor (548) uses.
        Remove = Delete,
        Select = SelectAll
    }

    /// <summary>
    /// Track types as communicated by the PLC Interface
    /// </summary>
    public enum TrackType
    {
        /// <summary>
        /// Curve track
        /// </summary>
        Curve,

        /// <summary>
        /// Switching track
        /// </summary>
        Tappet,

        /// <summary>
        /// The selected track is both curve and tappet
        /// </summary>
        All,

        /// <summary>
        /// No track type given.
        /// </summary>
        None = -1,

        // The names the editor facade (544) uses.
        CamTrack = Curve,
        CurveTrack = Curve,
        TappetTrack = Tappet,
        Invalid = None,

        // The cam editor and its views (548) name the curve-and-tappet track so.
        Both = All,

        // The toolbar view (548) hides its buttons for these tracks.
        GearingTrack = 3,
        UnsynchronizedTrack = 4
    }

    /// <summary>
    /// Interface for the Cam Editor view, used to commmunicate to the View Service
    /// The View Service communicates between the Host (e.g. CamCommander) and the Editor
    /// </summary>
	public interface ICamEditorView : IView
    {
        /// <summary>
        /// Returns a list of bitmaps of graph views
        /// </summary>
        ReadOnlyCollection<byte[]> GraphBitmaps { get; }

        /// <summary>
        /// Load requested views on track selection changes from PLC
        /// </summary>
        /// <param name="trackType">Track type selected from PLC</param>
        void LoadRequestedViews(TrackType trackType);

        /// <summary>
        /// Passes actual motion settings to the Cam editor
        /// </summary>
        /// <param name="trackName">Name of the track</param>
        /// <param name="xMinRange">X-Axis minimum settings value sent to the cam editor</param>
        /// <param name="xMaxRange">X-Axis maximum settings value sent to the cam editor</param>
        /// <param name="xUnit">X-unit communicated to the cam editor</param>
        /// <param name="yMinRange">Y-Axis minimum settings value sent to the cam editor</param>
        /// <param name="yMaxRange">Y-Axis maximum settings value sent to the cam editor</param>
        /// <param name="yUnit">Y-unit communicated to the cam editor</param>
        /// <param name="maxSegments">Maximum segment count</param>
        /// <param name="maxTappets">List of maximum tappet count</param>
        /// <param name="maxTracks">Maximum track count</param>
        /// <param name="trackNames">Name of tracks</param>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        void PassMeasureSystemParameters(string trackName, double xMinRange, double xMaxRange, string xUnit, double yMinRange, double yMaxRange, string yUnit, int maxSegments, List<int> maxTappets, int maxTracks, List<string> trackNames);

        /// <summary>
        /// Track type of the selected track in the PLC table
        /// </summary>
        TrackType TrackSelectedFromPLC
        {
            // Consumers choose which views to load from this value; All means both curve and
            // tappet views.
            get;
            set;
        }

        /// <summary>
        /// Data model selected from the motion settings for cam editor
        /// </summary>
        DataModel DataModel { get; set; }

        /// <summary>
        /// Point distribution selected from the motion settings for cam editor
        /// </summary>
        PointDistribution PointDistribution { get; set; }

        /// <summary>
        /// Amount of Points selected from the motion settings for cam editor
        /// </summary>
        int AmountOfPoints { get; set; }

        /// <summary>
        /// Reference velocity selected from the motion settings for cam editor
        /// </summary>
        double ReferenceVelocity { get; set; }


        /// <summary>
        /// Indicates whether the control is loaded on form load, curve load/track load
        /// </summary>
        bool ControlLoaded { get; set; }

		/// <summary>
		/// Initializes the view with the provided session, creating an initial graph, if required.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="createInitialGraph"></param>
		void Initialize(IViewSession session, bool createInitialGraph);
        
        /// <summary>
		/// Forces validation of the data present on the control and raise an exception if not valid.
		/// </summary>
		void ForceValidate();

        /// <summary>
        /// On Track update raised by cam editor on any track name updatation.
        /// </summary>
        event EventHandler<AffectedTrackTypeEventArgs> TrackUpdated;

        /// <summary>
        /// On graph propertychange for mode changes.
        /// </summary>
        event EventHandler<MotionSettingChangedEventArgs> MotionSettingChanged;

        /// <summary>
        /// Event is raised when On DataModel updation completed in cam editor.
        /// </summary>
        event EventHandler<ProfileVisibilityChangedEventArgs> ProfileVisibilityChanged;

        /// <summary>
        /// Event is raised when any property including curve mode/tappet mode/ graph view property(timebased scale)/
        /// working direction for track property is changed.
        /// </summary>
        event EventHandler<TrackFileTypeEventArgs> PropertyUpdated;

        /// <summary>
        /// Load Motionsetings view elements.
        /// </summary>
        /// <param name="timeBasedHorizontalScaling">Horizotal scaling property</param>
        /// <param name="verticalVerticalScaling">Vertical scaling property</param>
        /// <param name="motionProfileTrackVisibility">Motionprofile visibility flag</param>
        /// <param name="derivationTrackVisibility">Derivation visibility flag</param>
        /// <param name="tappetTrackVisibility">Tappet visibility flag</param>
        /// <param name="visibleTappetTrackIds">List of visible tappets</param>
        /// <param name="innerSplitterDistance">Inner splitter distance</param>
        /// <param name="outerSplitterDistance">Outer splitter distance</param>
        /// <param name="tableViewColumnVisibility">Column visibility flag for curve table</param>
        /// <param name="tappetTableViewColumnVisibility">Column visibility flag for tappet table</param>
        void LoadMotionSettings(bool timeBasedHorizontalScaling, VerticalScaling verticalVerticalScaling,
            bool motionProfileTrackVisibility, bool derivationTrackVisibility, bool tappetTrackVisibility,
            int[] visibleTappetTrackIds, int innerSplitterDistance, int outerSplitterDistance, int tableViewColumnVisibility, int tappetTableViewColumnVisibility);

        /// <summary>
        /// Get or sets the online connector instance which is passed while using online mode.
        /// </summary>
		IOnlineConnector OnlineConnector { get; set; }

        /// <summary>
        /// TrackName of the Cam track
        /// </summary>
        string TrackName { get; set; }

        /// <summary>
        /// Names of the tracks that can be altered by this Editor instance. 
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        List<string> TrackNames { get; set; }

        /// <summary>
        /// Number of added segments in cam editor
        /// </summary>
        int ActualAddedSegmentCount { get; }

        /// <summary>
        /// Number of added tappets in cam editor
        /// </summary>
        int ActualAddedTappetCount { get; }

        /// <summary>
        /// Loads the data at the specified storage handler. The Storage handler is an object that should be provided
        /// by an external entity and this way to get implementation independence.
        /// </summary>
        /// <param name="trackType">Type of the track in PLC</param>
        /// <param name="dataStorageHandler">The storage handler to load from</param>
        void LoadData(TrackType trackType, IDataStorageHandler[] dataStorageHandler);

        /// <summary>
        /// Stores the data at the specified storage handler. The Storage handler is an object that should be provided
        /// by an external entity and this way to get implementation independence.
        /// </summary>
        /// <param name="containerTackType">Type of the container track</param>
        /// <param name="affectedTrackType">Track type to save-curve or tappet-single</param>
        /// <param name="affectedTrackIds">Ids of the tracks affected</param>
        /// <param name="dataStorageHandler">The storage handler to use to store the data</param>
        void SaveData(TrackType containerTackType, TrackType affectedTrackType, int[] affectedTrackIds, IDataStorageHandler[] dataStorageHandler);

        /// <summary>
        /// Determines whether the specified external command can be executed.
        /// </summary>
        /// <param name="externalCommand">The command to test</param>
        /// <returns>true if the command can be executed; false otherwise</returns>
        bool CanEdit(ExternalCommand externalCommand);

        /// <summary>
        /// Executes the specified external command.
        /// </summary>
        /// <param name="externalCommand">The command to execute</param>
        void ExecuteCommand(ExternalCommand externalCommand);

        /// <summary>
        /// Updates profile visibility of all track views in cam editor.
        /// </summary>
        /// <param name="velocity">Velocity visibility flag</param>
        /// <param name="acceleration">Acceleration visibility flag</param>
        /// <param name="jerk">Jerk visibility flag</param>
        void UpdateProfileVisibility(bool velocity, bool acceleration, bool jerk);

        /// <summary>
        /// Modifies the measure system parameters.
        /// </summary>
        /// <param name="camTrackName">Name of the cam track</param>
        /// <param name="tappetTrackNames">Names of the tappet tracks</param>
        /// <param name="xMinRange">X-Axis minimum settings value sent to the cam editor</param>
        /// <param name="xMaxRange">X-Axis maximum settings value sent to the cam editor</param>
        /// <param name="xUnit">X-unit communicated to the cam editor</param>
        /// <param name="yMinRange">Y-Axis minimum settings value sent to the cam editor</param>
        /// <param name="yMaxRange">Y-Axis maximum settings value sent to the cam editor</param>
        /// <param name="yUnit">Y-unit communicated to the cam editor</param>
        /// <param name="dataModel">The data model as form PLC</param>
        /// <param name="pointDistribution">The point distribuation as from PLC</param>
        /// <param name="amountOfPoints">The amount of points to represent on conversion of curve to table</param>
        /// <param name="referenceVelocity">The refference velocity used to calculate the acceleration and jerk profile</param>
        void ModifyMeasureSystemParameters(string camTrackName, List<string> tappetTrackNames, double xMinRange, double xMaxRange, string xUnit, double yMinRange, double yMaxRange, string yUnit, DataModel dataModel, PointDistribution pointDistribution, int amountOfPoints, double referenceVelocity);

        /// <summary>
        /// Updates the maximum allowed switching points in the tappet graph of curve model.
        /// </summary>
        /// <param name="maxAllowedTappets">The maximum number of allowed tappet</param>
        void UpdateMaxTappetLimit(int maxAllowedTappets);

        /// <summary>
        /// Updates the cam editor data model-Is in SegmentBased or CommaSeperatedBase.
        /// </summary>
        /// <param name="isSegmentBased">Is motion profile in segment based or commaseperated based</param>
        void UpdateCamEditorDataModel(bool isSegmentBased);

        /// <summary>
        /// Updates the maximum allowed segments in the graph of all  views of cam editor.
        /// This method is filters down the event PropertyChanged to all the views.
        /// </summary>
        /// <param name="maxAllowedSegments">The maximum number of allowed segments</param>
        /// <param name="isSegmentBased">True is motion profile is segment based</param>
        void UpdateMaxSegmentLimit(int maxAllowedSegments, bool isSegmentBased);

        /// <summary>
        /// Updates the maximum allowed tappets of the specified view.
        /// </summary>
        /// <param name="maxTappetsOfAffectedTappetView"></param>
        /// <param name="affectedTrackViewIndex"></param>
        void UpdateMaxTappetLimitOfSpecifiedView(int maxTappetsOfAffectedTappetView, int affectedTrackViewIndex);

        /// <summary>
        /// Sets the actual range in measuring system.
        /// </summary>
        /// <param name="xScaleRangeMin">The x scale range min. in double</param>
        /// <param name="xScaleRangeMax">The x scale range max. in double</param>
        /// <param name="yScaleRangeMin">The y scale range min. in double</param>
        /// <param name="yScaleRangeMax">The y scale range max. in double</param>
        void SetActualRangeInMeasuringSystem(float xScaleRangeMin, float xScaleRangeMax, float yScaleRangeMin, float yScaleRangeMax);

        /// <summary>
        /// On file load, remove the tracks from the curve model based upon the command from PLC.
        /// </summary>
        /// <param name="trackId">Track id to remove from curve control</param>
        void RemoveTracks(int trackId);

        /// <summary>
        /// Set maximum allowed track count and reinitialize the trackNames.
        /// </summary>
        /// <param name="maxAllowedTracks">Maximum track count</param>
        /// <param name="trackNames">Name of tracks</param>
        /// <param name="maxTappets">List of maximum tappet count</param>
        void SetNoOfTracksAndTappets(int maxAllowedTracks, List<string> trackNames, List<int> maxTappets);

        /// <summary>
        /// On update refresh, resume the updation on control.
        /// </summary>
        /// <param name="viewName">Tracktype of name of track to refresh</param> 
        /// <param name="reset">True if reset is enabled</param> 
        void SuspendAndUpdateControl(string viewName, bool reset);
		
		/// <summary>
		/// Indicate whether the current user has accesses to modify curve.
		/// </summary>
		bool HasAccessToModify
		{
			// Implementations use this to decide whether edits to the curve are allowed.
			get;
			set;
		}
    }
}
