namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;    
    using System.Diagnostics.CodeAnalysis;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Presenter.Commands;
    using Lanrovel.Motion.Contracts.Math;

    /// <summary>
    /// This interface represents the root node of a camming project tree structure.  
    /// A graph adapter is a seperate datafacade between the presenter and the view. 
    /// It hides the camming model specific logic from the view, which is instead contained in the presenter.
    /// Special benefits of this decoupling are that different camming models can share the same views 
    /// and that alternative views can easily get created.
    /// To accomedate these differences among diverse models
    /// the adapters contain generic methods and properties which are to be used by all presenters.
    /// </summary>
    public interface IGraphAdapter : IAdapterBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets a sequence of curve Id's which do not reuire template-tappets.
        /// </summary>
        ReadOnlyCollection<ICurveAdapter> SupportedCurves { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the segment of a multisegment model is locked for remote editing.
        /// </summary>
        bool IsSegmentLocked { get; set; }
        
        /// <summary>
        /// Gets an identifier that represents the type of the camming model.
        /// </summary>
        int ModelTypeKey { get; }
        
        /// <summary>
        /// Gets a value indicating whether the model is in zoomed mode or not.
        /// Zoom mode is entered when the user selects a zoom factor not equal to 1.
        /// </summary>
        bool IsZoomed { get; }

        /// <summary>
        /// Gets a value indicating whether zooming is allowed in this model.
        /// </summary>
        bool IsZoomEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether the reference line is visible or not.
        /// The reference line is an additional feature of a camming model.
        /// On its position a selected graph of graphical object will be visibly measured in a vertical ruler.
        /// </summary>
        bool IsReferenceLineVisible { get; }

        /// <summary>
        /// Gets a value indicating whether the function points are visible or not.
        /// The function points is an additional feature of a camming model.
        /// On its position a selected graph of graphical object will be marked by a cross in the graph.
        /// </summary>
        bool IsFunctionPointVisible { get; }

        /// <summary>
        /// Gets the position of the reference line.<br></br>
        /// The reference line is an additional feature of a camming model.
        /// On its position a selected graph of graphical object will be visibly measured in a vertical ruler.
        /// </summary>
        /// <seealso cref="RulerValue"/>
        /// <seealso cref="IsReferenceLineVisible"/>
        IPoint ReferenceLinePosition { get; }
        
        /// <summary>
        /// Gets the value of the ruler as selected by the reference line in the currently selected graphical object.<br></br>
        /// The reference line is an additional feature of a camming model.
        /// On its position a selected graph of graphical object will be visibly measured in a vertical ruler.
        /// </summary>
        /// <seealso cref="ReferenceLinePosition"/>
        /// <seealso cref="IsReferenceLineVisible"/>
        IMotionProfileAdapter RulerValue { get; }

        /// <summary>
        /// Gets the name of the lastly executed command. This is typically used by
        /// external components who want to perform special actions when a command
        /// was executed or regard command execution in a historical context.
        /// This may be as simple as logging commands to generating automatic macros.
        /// </summary>
        /// <seealso cref="CommandExecutionCompleted"/>
        /// <seealso cref="ControlUpdationSuspended"/>
        /// <seealso cref="OverrideControlSuspendUpdate"/>
        string LastExecutedCommand { get; }

        /// <summary>
        /// Gets a value representing the number of tracks in the camming model.
        /// </summary>
        int NoOfTracks { get; }

        /// <summary>
        /// Gets a read-only list of valid tappet-counts based upon NoOfTracs.
        /// Normally this value is 1, but special camming models are multi-tracked.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        List<int> MaxAllowedTappets { get; }

        /// <summary>
        /// Gets a value representing the maximum number of segments when attaching a new segment
        /// that would previously cause the maximum number of tappets to be exceeded.
        /// </summary>
        int MaxAllowedSegments { get; }

        /// <summary>
        /// Gets a value representing the number of logical segment lines.
        /// </summary>
        int LogicalSegmentLineCount { get; }

        /// <summary>
        /// return boolean value indicating whether the adapter contains adapter of particular component.
        /// </summary>
        /// <param name="componentId">component id.</param>
        /// <returns>return true if component id belongs to graphical object adapter else false.</returns>
        bool ContainsAdapter(int componentId);

        /// <summary>
        /// return the number (integer) of tappet adapters contained in the graphical component.
        /// </summary>
        /// <typeparam name="T">the adapter type to be counted.</typeparam>
        /// <returns>returns a number of components contained in the parent.</returns>
        int GetGraphicalObjectAdapterCount<T>() where T : IComponentAdapter;

        /// <summary>
        /// return the tappet adapter contained in the graphical object.
        /// </summary>
        /// <typeparam name="T">the adapter type to be retrieved.</typeparam>
        /// <param name="componentId">the component id of the component.</param>
        /// <returns>returns tappet adapters contained in the graphical object.</returns>
        T GetGraphicalObjectAdapter<T>(int componentId) where T : IComponentAdapter;

        /// <summary>
        /// Gets all visible tappet, property or function shape adapters.
        /// </summary>
        /// <typeparam name="T">the adapter type to be retrieved.</typeparam>
        /// <returns>returns tappet adapters contained in the graphical object.</returns>
        IEnumerable<T> GetGraphicalObjectAdapters<T>() where T : IComponentAdapter;

        /// <summary>
        /// return number of tappets selected by user.
        /// </summary>
        /// <typeparam name="T">the adapter type to be counted.</typeparam>
        /// <returns>The number of tappets selected by the user.</returns>
        int GetSelectedGraphicalObjectAdapterCount<T>() where T : IComponentAdapter;

        /// <summary>
        /// Gets the id of selected tappets.
        /// </summary>
        /// <typeparam name="T">the adapter type to be retrieved.</typeparam>
        /// <returns>returns the component id of tappets belonging to the parent.</returns>
        int[] GetSelectedGraphicalObjectAdapterIds<T>() where T : IComponentAdapter;

        /// <summary>
        /// return number of tappets selected by user.
        /// </summary>
        /// <typeparam name="T">the adapter type to be counted.</typeparam>
        /// <param name="selection">Graphical selection by the user.</param>
        /// <returns>The number of tappets selected by the user.</returns>
        int GetSelectedGraphicalObjectAdapterCount<T>(SelectionState selection) where T : IComponentAdapter;

        /// <summary>
        /// Gets the id of selected tappets.
        /// </summary>
        /// <typeparam name="T">the adapter type to be retrieved.</typeparam>
        /// <param name="selection">Graphical selection by the user.</param>
        /// <returns>returns the component id of tappets belonging to the parent.</returns>
        int[] GetSelectedGraphicalObjectAdapterIds<T>(SelectionState selection) where T : IComponentAdapter;

        /// <summary>
        /// The ids of the selected adapters of the type, in the given order (the cam editor's
        /// clipboard commands take them sorted by X position).
        /// </summary>
        int[] GetSelectedGraphicalObjectAdapterIds<T>(SortType sortType) where T : IComponentAdapter;

        /// <summary>
        /// return boolean value indicating whether the adapter contains adapter of particular segment.
        /// </summary>
        /// <param name="segmentId">segment id.</param>
        /// <returns>return true if segment id belongs to graphical object adapter else false.</returns>
        bool ContainsSegmentAdapter(int segmentId);

        /// <summary>
        /// Gets segment adapter which matches the passed segment Id.
        /// </summary>
        /// <param name="segmentId">The segment id.</param>
        /// <returns>returns the segment adapter.</returns>
        ISegmentAdapter GetSegmentAdapter(int segmentId);

        /// <summary>
        /// Gets segment adapter which matches the passed segment index.
        /// </summary>
        /// <param name="segmentIndex">The segment index.</param>
        /// <returns>returns the segment adapter.</returns>
        ISegmentAdapter GetSegmentAdapterByIndex(int segmentIndex);

        /// <summary>
        /// Gets all segment adapters contained in the graph.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        IEnumerable<ISegmentAdapter> AllSegmentAdapters { get; }
        
        /// <summary>
        /// Gets the segment Id using cammingview editor component id.
        /// </summary>
        /// <param name="componentId">Editor component id of tappet or property or function.</param>
        /// <returns>returns the cammingview component id.</returns>
        int GetSegmentIdByComponentId(int componentId);

        /// <summary>
        /// Gets the segment index using cammingview editor component id.
        /// </summary>
        /// <param name="componentId">Editor component id of tappet or property or function.</param>
        /// <returns>returns the cammingview component id.</returns>
        int GetSegmentIndexByComponentId(int componentId);

        /// <summary>
        /// Gets the component adapter associated with SegmentId.
        /// </summary>
        /// <param name="segmentId">The Id of the Segment for which plant type is to be retreived.</param>
        /// <returns>The associated plant type adapter currently applied to the specified segment.</returns>
        IScalableCurveAdapter GetComponentAdapterBySegmentId(int segmentId);

        /// <summary>
        /// Gets the read-only collection of measure system template ids.
        /// </summary>        
        ReadOnlyCollection<int> TemplateMeasureSystemIds { get; }

        /// <summary>
        /// Gets the status of measure system template ids.
        /// </summary>
        /// <param name="measureSystemId">The measure system id for which the status to be obtained.</param>
        /// <returns>True if the current state of the model contains the measurement system, false otherwise.</returns>        
        bool ContainsMeasureSystemAdapter(int measureSystemId);

        /// <summary>
        /// Gets the instance of a measure system template adapter for the Id passed.
        /// </summary>        
        /// <typeparam name="T">The requested measure system adapter.</typeparam>
        /// <param name="measureSystemId">The measure system id for which the adapter to be returned.</param>
        /// <returns>The adapter instance of the measurement system type, otherwise null if no matching type is available.</returns>
        T GetTemplateMeasureSystemAdapter<T>(int measureSystemId) where T : IMeasureSystemAdapter;

        /// <summary>
        /// Gets the instance of an actual measure system template adapter for the measure system class.
        /// </summary>        
        /// <typeparam name="T">The applied measure system adapter interface.</typeparam>
        /// <param name="type">The Measure system type for which the actual adapter is to be returned.</param>
        /// <returns>The adapter instance of the measurement system type, otherwise null if no matching type is available.</returns>
        T GetAppliedMeasureSystemAdapter<T>(MeasureSystemType type) where T : IMeasureSystemAppliedAdapter;

        /// <summary>
        /// The measure system applied to an axis of the graph (the graph and tappet views ask by axis).
        /// </summary>
        T GetAppliedMeasureSystemAdapter<T>(AxisScale axis) where T : IMeasureSystemAppliedAdapter;

        /// <summary>
        /// Occurs when a collection change of measure system template adapters has taken place.
        /// The argument <see cref="CollectionChangeEventArgs.Action"/> property designates the type of change.
        /// </summary>
        event CollectionChangeEventHandler TemplateMeasureSystemAdapterCollectionChanged;

        /// <summary>
        /// Occurs when a collection change of measure system applied adapters has taken place.
        /// The argument <see cref="CollectionChangeEventArgs.Action"/> property designates the type of change.
        /// </summary>
        event CollectionChangeEventHandler AppliedMeasureSystemAdapterCollectionChanged;

        /// <summary>
        /// Occurs when a collection change of graphical component adapters has taken place.
        /// The argument <see cref="CollectionChangeEventArgs.Action"/> property designates the type of change.
        /// </summary>
        event CollectionChangeEventHandler GraphicalAdapterCollectionChanged;

        /// <summary>
        /// Gets triggered when the segment adapter collection has been modified.
        /// </summary>
        event CollectionChangeEventHandler SegmentAdapterCollectionChanged;

        /// <summary>
        /// Gets triggered when the attachment of a segment has changed.
        /// </summary>
        event EventHandler<PositionStateEventArgs> SegmentAttachmentChanged;
        
        /// <summary>
        /// Gets a value representing the support status for a specified mathematical derivative of a curve curve.
        /// </summary>
        /// <param name="degree">The requested curve curve degree.</param>
        /// <returns><c>true</c> if supported; otherwise, <c>false</c>.</returns>
        bool CheckDerivativeSupported(int degree);

        /// <summary>
        /// Gets the currently active view.
        /// </summary>
        IView ActiveView { get; }
        
        /// <summary>
        /// Set the in-memory value of the current mouse position.
        /// </summary>        
        IPoint MousePosition { get; set; }

        /// <summary>
        /// Gets or sets the current view name for this adapter.
        /// </summary>
        string ViewName { get; set; }
        
        /// <summary>
        /// Gets or sets graph's scale unit.
        /// </summary>
        string ScaleUnit { get; set; }

        /// <summary>
        /// Gets or sets current scale key of the graph.
        /// </summary>
        byte SelectedScale { get; set; }

        /// <summary>
        /// Gets or sets the array index of the graph.
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// Determines where a segment is the last one.
        /// </summary>
        /// <returns>True if the segment with Id passed is the last segment else false.</returns>        
        bool IsLastSegment(int segmentId);

        /// <summary>
        /// Determines where a segment is the first one.
        /// </summary>
        /// <returns>True if the segment with Id passed is the first segment else false.</returns>
        bool IsFirstSegment(int segmentId);

        /// <summary>
        /// Occurs when a command has been successfully executed and execution was completed.
        /// </summary>
        /// <seealso cref="ControlUpdationSuspended"/>
        /// <seealso cref="ControlUpdationResumed"/>
        /// <seealso cref="LastExecutedCommand"/>
        /// <seealso cref="OverrideControlSuspendUpdate"/>
        event ExecutionCompletionEventHandler CommandExecutionCompleted;

        /// <summary>
        /// Occurs when an event has been suspended. Used by a Master presenter. Handles message and suspend updating the associated masterview.
        /// </summary>
        event EventHandler ControlUpdationSuspended;

        /// <summary>
        /// Occurs when an event has been resumed. Used by a Master presenter. Resumes updating the associated masterview.
        /// </summary>
        event EventHandler ControlUpdationResumed;

        /// <summary>
        /// This method alows a graph presenter to override the suspend status set by the
        /// calling presenter. It is called by a graph presenter if it realizes that a particular
        /// action requested by the user is allowed to force an update proceed, even if the current
        /// state of the editor raised a request for suspension of the event.
        /// </summary>
        /// <param name="sender">The view to be suspended or resumed.</param>
        /// <param name="reset">A flag indicating wether to resume updating (reset=true) or to suspend updating.</param>
        void OverrideControlSuspendUpdate(IView sender, bool reset);
        
        /// <summary>
        /// Gets a value indicating wether a certain version of camming graph for a modelTypeKey is supported.
        /// </summary>
        /// <param name="modelTypeKey">The identifier of the type of model.</param>
        /// <param name="classVersion">The version of the curve (curve) class to be checked.</param>
        /// <returns>A value indicating wether a certain version of camming graph for a modelTypeKey is supported.</returns>
        bool IsCurveVersionSupported(int modelTypeKey, string classVersion);

        /// <summary>
        /// Gets the camming class version.
        /// The camming model and version are important for class instantiation and data 
        /// exchange with PLC or PC.
        /// </summary>
        /// <param name="modelTypeKey">The identifier of the type of model.</param>
        /// <returns>Returns the class version of the camming controller.</returns>
        string GetClassVersion(int modelTypeKey);

        /// <summary>
        /// Gets number of tapppets in a track.
        /// </summary>
        /// <param name="trackId">The zero based track id.</param>
        /// <returns>Returns number of tappets.</returns>
        int GetTappetAdapterCount(int trackId);

        /// <summary>
        /// Gets tappet of a track.
        /// </summary>
        /// <param name="trackId">The zero based track id.</param>
        /// <returns>Returns track adapter.</returns>
        ITrackAdapter GetTrackAdapter(int trackId);

        /// <summary>
        /// Gets tappet by its id.
        /// </summary>
        /// <param name="tappetId">The zero based tappet id.</param>
        /// <returns>Returns tappet adapter.</returns>
        ITappetAdapter GetTappetAdapter(int tappetId);
        
        /// <summary>
        /// Gets a read-only collection of all track adapters.
        /// </summary>
        ReadOnlyCollection<ITrackAdapter> AllTrackAdapters { get; }

        /// <summary>
        ///  Gets collection of tappets in a track.
        /// </summary>
        /// <param name="trackId">The zero based track id.</param>                
        ReadOnlyCollection<ITappetAdapter> GetTappetAdaptersByTrackId(int trackId);

        /// <summary>
        /// Gets tappets of a track having the current selection.
        /// </summary>
        /// <param name="trackId">The zero based track id.</param>        
        ReadOnlyCollection<ITappetAdapter> GetSelectedTappetAdapterByTrackId(int trackId);

        /// <summary>
        /// Gets the track id of a tappet.
        /// </summary>
        /// <param name="tappetId">The zero based tappet id.</param>
        /// <returns>Returns track id of the tappet.</returns>
        int GetTrackIdOfTappet(int tappetId);

        /// <summary>
        /// Occurs when a track was added or deleted.
        /// This event works in conjunction with CollectionChangeEventHandler.
        /// </summary>
        event EventHandler<CollectionChangeEventArgs> TrackAdapterCollectionChanged;

        /// <summary>
        /// Sets a value indicating whether the camming model is segment based.
        /// </summary>
        /// <param name="isSegmentBased">true if segmented based traverse selected else false.</param>
        void SetSegmentBased(bool isSegmentBased);

        /// <summary>
        /// Gets the name of the cam track for the current graph.
        /// </summary>
        string CamTrackName { get; }

        /// <summary>
        /// register views whose painting logic is overriden on derived graph document type.
        /// </summary>
        /// <param name="view"> View whose painting logic is to be overriden.</param>
        void RegisterViewForOverridePaintingLogic(IView view);

        /// <summary>
        /// Gets a value indicating whether adapter contains multiple segment camming model.
        /// </summary>
        bool IsSegmentBased { get; }
    }
}
