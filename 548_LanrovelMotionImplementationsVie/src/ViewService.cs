/*
 * Moves curve and track data between the editor and the Windows clipboard under one custom format,
 * and drives the editor's presenters without a visible window to load or save PLC data. Clipboard
 * data is kept in a single ClipboardData object, so curve and track copies are merged into
 * whatever is already stored rather than replacing it. For PLC work, a private DummyView is
 * initialised first so the container and toolbar presenters register their commands under its
 * name; those commands are then looked up and run in a fixed order. ValidatePLCData stops and
 * returns false at the first command that does not finish as Completed.
 */
namespace Lanrovel.Motion.Implementations.View
{
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.Presenter.Presenters;
    using Lanrovel.Motion.Contracts.View;
    using Lanrovel.Motion.Gui.GraphControl.Contracts;
    using Lanrovel.Motion.Implementations.View.Views;
    using TrackType = Lanrovel.Motion.Contracts.View.TrackType;
    using DataModel = Lanrovel.Motion.Contracts.View.DataModel;
    using PointDistribution = Lanrovel.Motion.Contracts.View.PointDistribution;
    using TraverseType = Lanrovel.Motion.Contracts.Presenter.Adapters.TraverseMode;
    using ExecutionState = Lanrovel.Motion.Contracts.Presenter.ExecutionStatus;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    public class ViewService : IViewService
    {
        /// <summary>
        /// Clipboard format name that every method here reads and writes, so data copied by one
        /// method is found by the others.
        /// </summary>
        private string ClipboardDataformat = "LANROVEL_CAM_EDITOR";

        /// <summary>
        /// Adds the clipboard object to a clipboard of a windows
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="clipboardObject">The clipboard objects.</param>
        /// <param name="xMeasurementSystem">The x measurement system.</param>
        /// <param name="yMeasurementSystem">The y measurement system.</param>
        public void AddCurveClipboardObject(ClipboardAction action, CurveClipboardObject[] clipboardObject, MeasurementSystemClipboardObject xMeasurementSystem, MeasurementSystemClipboardObject yMeasurementSystem)
        {
            // The clipboard is treated as holding at most one ClipboardData under this format;
            // curve content is put into it and the object is written back.
            var dataObj = Clipboard.GetDataObject();
            if (dataObj.GetDataPresent(this.ClipboardDataformat))
            {
                // Reusing the stored object keeps any track and tappet data already copied, so a
                // curve copy does not erase a track copy.
                var clipboardData = (ClipboardData)dataObj.GetData(this.ClipboardDataformat);
                // Whether or not curve objects are already stored, the action and curve set are
                // replaced and the object is written back to the clipboard.
                if (clipboardData.CurveObjects != null)
                {
                    clipboardData.CurveAction = action;
                    clipboardData.SetCurveDataObject(clipboardObject);
                    Clipboard.SetData(this.ClipboardDataformat, clipboardData);
                    // Lets pending window messages be processed after the clipboard write.
                    Application.DoEvents();
                }
                else
                {
                    clipboardData.CurveAction = action;
                    clipboardData.SetCurveDataObject(clipboardObject);
                    Clipboard.SetData(this.ClipboardDataformat, clipboardData);
                    Application.DoEvents();
                }
                clipboardData.XMeasurementSystem = xMeasurementSystem;
                clipboardData.YMeasurementSystem = yMeasurementSystem;
            }
            else
            {
                // No editor data on the clipboard yet, so a new container is built holding only
                // the curves and both measurement systems.
                var clipboardData = new ClipboardData(action, clipboardObject, xMeasurementSystem, yMeasurementSystem);
                Clipboard.SetData(this.ClipboardDataformat, clipboardData);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Adds the track clipboard object.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="trackClipboardObject">The track clipboard object.</param>
        /// <param name="clipboardObjectCollection">The clipboard object collection.</param>
        /// <param name="xMeasurementSystem">The x measurement system.</param>
        /// <param name="yMeasurementSystem">The y measurement system.</param>
        public void AddTrackClipboardObject(ClipboardAction action, TrackClipboardObject trackClipboardObject, IList<TappetClipboardObject> clipboardObjectCollection, MeasurementSystemClipboardObject xMeasurementSystem, MeasurementSystemClipboardObject yMeasurementSystem)
        {
            // Mirrors AddCurveClipboardObject: existing ClipboardData is reused so stored curve
            // objects survive a track copy.
            if (Clipboard.ContainsData(this.ClipboardDataformat))
            {
                var clipboardData = (ClipboardData)Clipboard.GetData(this.ClipboardDataformat);
                clipboardData.TrackAction = action;
                clipboardData.TrackClipboardObject = trackClipboardObject;
                // The tappet list is emptied and refilled in place, so the stored list ends up
                // holding exactly the items passed in; clipboardObjectCollection must not be null
                // or the loop throws.
                clipboardData.TappetObjectCollection.Clear();
                foreach (TappetClipboardObject tappetClipboardObject in clipboardObjectCollection)
                {
                    clipboardData.TappetObjectCollection.Add(tappetClipboardObject);
                }

                Clipboard.SetData(this.ClipboardDataformat, clipboardData);
                Application.DoEvents();
                clipboardData.XMeasurementSystem = xMeasurementSystem;
                clipboardData.YMeasurementSystem = yMeasurementSystem;
            }
            else
            {
                // First copy under this format: the container is built with the track, its tappets
                // and both measurement systems.
                var clipboardData = new ClipboardData(action, trackClipboardObject, clipboardObjectCollection,
                    xMeasurementSystem, yMeasurementSystem);
                Clipboard.SetData(this.ClipboardDataformat, clipboardData);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Gets the clipboard object.
        /// </summary>
        public object ClipboardObject
        {
            get
            {
                // Returns null when nothing in this format is stored; otherwise the raw stored
                // object, which callers cast themselves.
                if (!Clipboard.ContainsData(this.ClipboardDataformat))
                    return null;

                return Clipboard.GetData(this.ClipboardDataformat);
            }
        }

        /// <summary>
        /// Determines whether [is clipboard contains data] [the specified data object].
        /// </summary>
        /// <param name="typeOfData">The data object.</param>
        /// <returns>True - if present</returns>
        public bool IsClipboardContainsData(Type typeOfData)
        {
            if (!Clipboard.ContainsData(this.ClipboardDataformat))
                return false;

            // The stored object is assumed to be ClipboardData; any other type under this format
            // makes the cast throw.
            var clipboardData = (ClipboardData)Clipboard.GetData(this.ClipboardDataformat);
            // Curves count as present when the curve array exists at all, even if empty; tappets
            // need at least one item. Any other type asked for gives false.
            if (typeOfData == typeof(CurveClipboardObject))
                return clipboardData.CurveObjects != null;
            if (typeOfData == typeof(TappetClipboardObject))
                return clipboardData.TappetObjectCollection != null && clipboardData.TappetObjectCollection.Count > 0;
            return false;
        }

        /// <summary>
        /// Clears the clipboard data.
        /// </summary>
        public void ClearClipboardData()
        {
            // Empties the whole Windows clipboard, including data placed there in other formats by
            // other programs.
            Clipboard.Clear();
        }

        /// <summary>
        /// Sets the plc detail.
        /// </summary>
        /// <param name="viewSession">The view session.</param>
        /// <param name="trackType">Type of the track.</param>
        /// <param name="dataStorageHandler">The data storage handler.</param>
        /// <param name="isSegmentBased">if set to <c>true</c> [is segment based].</param>
        /// <param name="referenceVelocity">The reference velocity.</param>
        /// <param name="xMinRange">The x min range.</param>
        /// <param name="xMaxRange">The x max range.</param>
        /// <param name="xUnit">The x unit.</param>
        /// <param name="yMinRange">The y min range.</param>
        /// <param name="yMaxRange">The y max range.</param>
        /// <param name="yUnit">The y unit.</param>
        /// <param name="dataModel">The data model.</param>
        /// <param name="pointDistribution">The point distribution.</param>
        /// <param name="amountOfPoints">The amount of points.</param>
        /// <param name="maxSegments"></param>
        /// <param name="maxAllowedTracks"></param>
        /// <param name="trackNames"></param>
        public bool ValidatePLCData(IViewSession viewSession, TrackType trackType, IDataStorageHandler[] dataStorageHandler,
bool isSegmentBased, double referenceVelocity, double xMinRange, double xMaxRange, string xUnit, double yMinRange, double yMaxRange, string yUnit, DataModel dataModel, PointDistribution pointDistribution, int amountOfPoints, int maxSegments, int maxAllowedTracks, List<string> trackNames, List<int> maxTappets)
        {
            // Sets up a hidden editing session for PLC data in six command steps: create the
            // master (X) axis, create the slave (Y) axis, set track and tappet counts for tappet
            // tracks, load the stored data, set the segment or tappet limit, and apply the
            // settings. Each step needs the previous one done, and any step that is not Completed
            // makes the method return false. False is also returned when either presenter or one
            // of the four checked commands is missing.
            var numberSet = (INumberSet)viewSession.NumberSet;
            var containerPresenter = viewSession.GetPresenter<IContainerPresenter>();
            var toolBarPresenter = viewSession.GetPresenter<IToolBarPresenter>();
            // Commands are registered and looked up by view name, so the dummy view must be
            // initialised before any GetCommand call below.
            DummyView dummyView = new DummyView();
            ((IView)dummyView).Initialize(viewSession);
            if (containerPresenter != null && toolBarPresenter != null)
            {
                var createMeasureSys = containerPresenter.GetCommand("CreateMeasureSystem", ((IView)dummyView).ViewName);
                var loadPLCDataCommand = toolBarPresenter.GetCommand("LoadPLCData", ((IView)dummyView).ViewName);
                var modifySettingCommand = toolBarPresenter.GetCommand("ModifySettings", ((IView)dummyView).ViewName);
                var setMaxAllowedSegmenet = containerPresenter.GetCommand("SetMaxAllowedSegments", ((IView)dummyView).ViewName);
                var SetMaxTappetNoCmmand = containerPresenter.GetCommand("UpdateMaxTappetLimit", ((IView)dummyView).ViewName);
                var SetNoOfTracksAndTappets = containerPresenter.GetCommand("SetNoOfTracksAndTappets", ((IView)dummyView).ViewName);
                if (createMeasureSys != null && loadPLCDataCommand != null && modifySettingCommand != null && setMaxAllowedSegmenet != null)
                {
                    Dictionary<ParameterName, object> parameter = new Dictionary<ParameterName, object>();
                    MeasureSystem measureSystem = null;
                    // An empty Y unit falls back to degrees and a Y maximum of 0 to 360, so a call
                    // with yMinRange 0, yMaxRange 0 and no unit gives a 0 to 360 ° cyclic slave
                    // axis. The defaulted values are also the ones stored in the settings at the
                    // end.
                    if (string.IsNullOrEmpty(yUnit))
                    {
                        yUnit = "°";
                    }

                    if (yMaxRange == 0)
                    {
                        yMaxRange = 360;
                    }
                    //Create axis with specific range.
                    measureSystem = new MeasureSystem(ScaleType.Linear, "Master", xUnit, TraverseType.Other, numberSet.CreateNumber(xMinRange),
    numberSet.CreateNumber(xMaxRange), numberSet.CreateNumber(Single.MinValue), numberSet.CreateNumber(Single.MaxValue), numberSet.CreateNumber(360), false);
                    parameter.Add(ParameterName.XScaleType, measureSystem.ScaleType);
                    parameter.Add(ParameterName.XMeasurementType, measureSystem.MeasureSystemType);
                    parameter.Add(ParameterName.XUnit, measureSystem.ScaleUnit);
                    parameter.Add(ParameterName.XTraverseType, measureSystem.TraverseType);
                    parameter.Add(ParameterName.XRangeMin, measureSystem.RangeMin);
                    parameter.Add(ParameterName.XRangeMax, measureSystem.RangeMax);
                    parameter.Add(ParameterName.XMinRangeLimit, measureSystem.MinRangeLimit);
                    parameter.Add(ParameterName.XMaxRangeLimit, measureSystem.MaxRangeLimit);
                    parameter.Add(ParameterName.XReferenceVelocity, measureSystem.ReferenceVelocity);
                    parameter.Add(ParameterName.XIsScalable, measureSystem.IsScalable);
                    var result = createMeasureSys.Execute(dummyView, parameter, false); // When updating the parameter the event handler has to be updated to get the parameters

                    if (result.ExecutionState != ExecutionState.Completed)
                    {
                        return false;
                    }

                    // Slave axis: circular and cyclic over yMinRange to yMaxRange, same float
                    // limits and velocity of 360, and scalable.
                    measureSystem = new MeasureSystem(ScaleType.Circular, "Slave", yUnit, TraverseType.Cyclic, numberSet.CreateNumber(yMinRange),
                            numberSet.CreateNumber(yMaxRange), numberSet.CreateNumber(Single.MinValue), numberSet.CreateNumber(Single.MaxValue), numberSet.CreateNumber(360), true);

                    // The second call uses the same X-prefixed keys as the first; only the values
                    // differ.
                    parameter.Clear();
                    parameter.Add(ParameterName.XScaleType, measureSystem.ScaleType);
                    parameter.Add(ParameterName.XMeasurementType, measureSystem.MeasureSystemType);
                    parameter.Add(ParameterName.XUnit, measureSystem.ScaleUnit);
                    parameter.Add(ParameterName.XTraverseType, measureSystem.TraverseType);
                    parameter.Add(ParameterName.XRangeMin, measureSystem.RangeMin);
                    parameter.Add(ParameterName.XRangeMax, measureSystem.RangeMax);
                    parameter.Add(ParameterName.XMinRangeLimit, measureSystem.MinRangeLimit);
                    parameter.Add(ParameterName.XMaxRangeLimit, measureSystem.MaxRangeLimit);
                    parameter.Add(ParameterName.XReferenceVelocity, measureSystem.ReferenceVelocity);
                    parameter.Add(ParameterName.XIsScalable, measureSystem.IsScalable);

                    result = createMeasureSys.Execute(dummyView, parameter, false);

                    if (result.ExecutionState != ExecutionState.Completed)
                    {
                        return false;
                    }

                    // For curve tracks this step does not run, and the check below re-tests the
                    // result of the slave-axis call, which has already passed.
                    if (trackType == TrackType.TappetTrack)
                    {
                        parameter.Clear();
                        parameter.Add(ParameterName.SetNoOftracksAndTappets, maxAllowedTracks);
                        parameter.Add(ParameterName.TrackNames, trackNames);
                        parameter.Add(ParameterName.MaxTappets, maxTappets);
                        result = SetNoOfTracksAndTappets.Execute(dummyView, parameter, false);
                    }
                    if (result.ExecutionState != ExecutionState.Completed)
                    {
                        return false;
                    }
                    parameter.Clear();
                    parameter[ParameterName.TrackType] = trackType;

                    // A curve track loads from the first handler only, so the array needs at least
                    // one element; a tappet track passes all handlers as a list. Other track types
                    // get only the track type.
                    switch (trackType)
                    {
                        case TrackType.CurveTrack:
                            parameter[ParameterName.DataStorageCollectionHandler] = dataStorageHandler[0];
                            break;

                        case TrackType.TappetTrack:
                            parameter[ParameterName.DataStorageHandlerList] = dataStorageHandler.ToList();
                            break;
                    }
                    result = loadPLCDataCommand.Execute(dummyView, parameter, false);

                    if (result.ExecutionState != ExecutionState.Completed)
                    {
                        return false;
                    }
                    // maxSegments is added for both track types, but each track type then runs its
                    // own command; a tappet track sends only the first entry of maxTappets, so
                    // that list must not be empty.
                    parameter.Clear();
                    parameter.Add(ParameterName.MaximumAllowedSegment, maxSegments);
                    if (trackType == TrackType.CurveTrack)
                    {
                        parameter.Add(ParameterName.IsSegmentBased, isSegmentBased);
                        result = setMaxAllowedSegmenet.Execute(dummyView, parameter, false);
                    }
                    if (trackType == TrackType.TappetTrack)
                    {
                        parameter.Add(ParameterName.MaxTappets, maxTappets[0]);
                        result = SetMaxTappetNoCmmand.Execute(dummyView, parameter, false);
                    }
                    if (result.ExecutionState != ExecutionState.Completed)
                    {
                        return false;
                    }

                    // The settings repeat the ranges and units given to the axes, and add
                    // velocity, data model, point distribution and counts; amountOfPoints goes in
                    // as MinSegmentsRequierd, the track name list as NoOfTracks, and the profile
                    // name is left empty.
                    parameter.Clear();
                    Dictionary<SettingsIdentifier, object> settings = new Dictionary<SettingsIdentifier, object>();
                    settings.Add(SettingsIdentifier.XRangeMin, xMinRange);
                    settings.Add(SettingsIdentifier.XRangeMax, xMaxRange);
                    settings.Add(SettingsIdentifier.YRangeMin, yMinRange);
                    settings.Add(SettingsIdentifier.YRageMax, yMaxRange);
                    settings.Add(SettingsIdentifier.DefaultVelocity, referenceVelocity);
                    settings.Add(SettingsIdentifier.XUnit, xUnit);
                    settings.Add(SettingsIdentifier.YUnit, yUnit);
                    settings.Add(SettingsIdentifier.DataModel, dataModel);
                    settings.Add(SettingsIdentifier.PointDistribution, pointDistribution);
                    settings.Add(SettingsIdentifier.MinSegmentsRequierd, amountOfPoints);
                    settings.Add(SettingsIdentifier.NoOfTracks, trackNames);
                    settings.Add(SettingsIdentifier.ProfileName, string.Empty);
                    parameter.Add(ParameterName.SettingsParameter, settings);

                    result = modifySettingCommand.Execute(dummyView, parameter, false);
                    if (result.ExecutionState != ExecutionState.Completed)
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// View with no window, used only to give the presenters a view name ("Dummy") to register
        /// and find commands under; its event and show/hide methods do nothing.
        /// </summary>
        private class DummyView : IView
        {
            private bool _isInitialized;

            public IViewSession Session { get; private set; }

            public string ViewName { get; private set; }

            public bool Refreshing { get; set; }

            public void Initialize(IViewSession session)
            {
                // Runs once per instance: both presenters register their commands for this view,
                // then the container presenter validates its commands. The session must supply
                // both presenters, as they are used without a null check.
                if (!this._isInitialized)
                {
                    this.Session = session;
                    this.ViewName = "Dummy";
                    var containerPresenter = Session.GetPresenter<IContainerPresenter>();
                    var toolBarPresenter = Session.GetPresenter<IToolBarPresenter>();
                    ((IPresenter)containerPresenter).InitializeCommands(this);
                    ((IPresenter)toolBarPresenter).InitializeCommands(this);
                    containerPresenter.ValidateCommands();
                    this._isInitialized = true;
                }
            }

            public void RegisterEvents()
            {
            }

            public void UnregisterEvents()
            {
            }

            public void ShowView()
            {
            }

            public void HideView()
            {
            }
        }

        /// <summary>
        /// Saves the pLC data.
        /// </summary>
        /// <param name="viewSession">The view session.</param>
        /// <param name="trackType">Type of the track.</param>
        /// <param name="dataStorageHandler">The data storage handler.</param>
        public void SavePLCData(IViewSession viewSession, TrackType trackType, IDataStorageHandler[] dataStorageHandler)
        {
            // Runs the toolbar save command that matches the track type, always with the first
            // data storage handler; a track type other than curve or tappet finds no command and
            // nothing is saved. The command result is not returned to the caller.
            IUndoableCommand command = null;
            var toolBarPresenter = viewSession.GetPresenter<IToolBarPresenter>();
            IGraphAdapter graphAdapter = toolBarPresenter.GetAdapter<IGraphAdapter>();
            // As in ValidatePLCData, the dummy view must be initialised before its name can be
            // used to look up commands.
            DummyView dummyView = new DummyView();
            ((IView)dummyView).Initialize(viewSession);
            var parameter = new Dictionary<ParameterName, object>();
            if (trackType == TrackType.CurveTrack)
            {
                command = toolBarPresenter.GetCommand("SaveCurveTrackFile", ((IView)dummyView).ViewName);
                parameter[ParameterName.TrackType] = Contracts.View.TrackType.CurveTrack;
            }

            if (trackType == TrackType.TappetTrack)
            {
                command = toolBarPresenter.GetCommand("SaveTappetTrackFile", ((IView)dummyView).ViewName);
                parameter[ParameterName.TrackType] = Contracts.View.TrackType.TappetTrack;
                // For tappet tracks the save targets the first track adapter, so the graph adapter
                // must hold at least one track.
                parameter[ParameterName.TrackID] = graphAdapter.AllTrackAdapters[0].Id;
            }
            parameter[ParameterName.DataStorageHandler] = dataStorageHandler[0];


            if (command != null)
            {
                command.Execute(dummyView, parameter, false);
            }

        }
    }
}
