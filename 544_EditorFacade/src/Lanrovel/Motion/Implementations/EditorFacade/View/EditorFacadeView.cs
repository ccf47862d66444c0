using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.View;
using TrackType = Lanrovel.Motion.Contracts.View.TrackType;
using DataModel = Lanrovel.Motion.Contracts.View.DataModel;
using PointDistribution = Lanrovel.Motion.Contracts.View.PointDistribution;
using VerticalScaling = Lanrovel.Motion.Contracts.View.VerticalScaling;
using ProfileVisibilities = Lanrovel.Motion.Contracts.View.ProfileVisibilities;

namespace Lanrovel.Motion.Implementations.EditorFacade.View
{
    /// <summary>
    /// Hosts the cam editor control, created on first Load, and relays its events, settings and
    /// commands. Values set before the editor exists are buffered in this view and handed over in
    /// one batch when it is built.
    /// </summary>
    internal class EditorFacadeView : UserControl, IView
    {
        private EventHandler<TrackFileTypeEventArgs> mPropertyUpdated;
        /// <summary>
        /// Event raised when the properties of the track are updated.
        /// </summary>
        public event EventHandler<TrackFileTypeEventArgs> PropertyUpdated
        {
            add { mPropertyUpdated = (EventHandler<TrackFileTypeEventArgs>)Delegate.Combine(mPropertyUpdated, value); }
            remove { mPropertyUpdated = (EventHandler<TrackFileTypeEventArgs>)Delegate.Remove(mPropertyUpdated, value); }
        }

        private EventHandler<MotionSettingChangedEventArgs> mMotionSettingChanged;
        /// <summary>
        /// Event raised when the motion setting of the track are updated.
        /// </summary>
        public event EventHandler<MotionSettingChangedEventArgs> MotionSettingChanged
        {
            add { mMotionSettingChanged = (EventHandler<MotionSettingChangedEventArgs>)Delegate.Combine(mMotionSettingChanged, value); }
            remove { mMotionSettingChanged = (EventHandler<MotionSettingChangedEventArgs>)Delegate.Remove(mMotionSettingChanged, value); }
        }

        private EventHandler<ProfileVisibilityChangedEventArgs> mProfileVisibilityChanged;
        /// <summary>
        /// Event raised when the profile visibility of the cam editor is changed.
        /// </summary>
        public event EventHandler<ProfileVisibilityChangedEventArgs> ProfileVisibilityChanged
        {
            add { mProfileVisibilityChanged = (EventHandler<ProfileVisibilityChangedEventArgs>)Delegate.Combine(mProfileVisibilityChanged, value); }
            remove { mProfileVisibilityChanged = (EventHandler<ProfileVisibilityChangedEventArgs>)Delegate.Remove(mProfileVisibilityChanged, value); }
        }

        private readonly PlugInFacade mParent;
        private IViewSession mSession;
        private Control childControl;
        /// <summary>
        /// Flag to confirm the modification.
        /// </summary>
        public bool PendingSave;
        private bool hasModifyAccess;
        private bool inEditor;
        private bool mOnline;
        private bool isEditorCompiled;
        private bool refreshing;
        private bool isSavingData;
        private bool isApplyingData;
        private readonly List<IDataStorageHandler> mDataStorages = new List<IDataStorageHandler>();
        private List<string> trackNames = new List<string>();
        private double referenceVelocity;
        private int actualMaximumSegmentCount;
        private int actualMaximumTappetCount;
        private IContainer components;

        internal EditorFacadeView(PlugInFacade parent)
        {
            mParent = parent;
            InitializeComponent();
            Load += mCamEditorViewLoad;
        }
        private string trackName = string.Empty;
        /// <summary>
        /// Holds the track name.
        /// </summary>
        public string TrackName
        {
            get => trackName;
            set
            {
                trackName = value;
                // The value is stored here as well, so it survives until the editor is created and
                // is forwarded when it already exists.
                if (childControl is ICamEditorView camEditorView) camEditorView.TrackName = value;
            }
        }
        /// <summary>
        /// Gets or sets the measure offset.
        /// </summary>
        internal double MeasureOffset { get; set; }
        /// <summary>
        /// Gets or sets the measure factor.
        /// </summary>
        internal double MeasureFactor { get; set; }
        /// <summary>
        /// Gets or sets the measure unit.
        /// </summary>
        internal string MeasureUnit { get; set; }
        /// <summary>
        /// Gets or sets the measure minimum.
        /// </summary>
        internal double MeasureMinimum { get; set; }
        /// <summary>
        /// Gets or sets the measure maximum.
        /// </summary>
        internal double MeasureMaximum { get; set; }
        /// <summary>
        /// Gets or sets the measure label.
        /// </summary>
        internal string MeasureLabel { get; set; }
        /// <summary>
        /// Gets or sets the fraction digits.
        /// </summary>
        private int FractionDigits { get; set; }
        /// <summary>
        /// Gets or sets the table record index.
        /// </summary>
        private List<int> TableRecordIndex { get; set; }
        /// <summary>
        /// Gets or sets master loaded record view.
        /// </summary>
        private int MasterLoadedRecordView { get; set; }
        /// <summary>
        /// Holds Track names.
        /// </summary>
        public List<string> TrackNames
        {
            get => trackNames;
            set
            {
                trackNames = value;
                if (childControl is ICamEditorView camEditorView) camEditorView.TrackNames = value;
            }
        }
        /// <summary>
        /// Holds data model for track.
        /// </summary>
        public DataModel CamDataModel { get; set; }
        /// <summary>
        /// Holds point distribution option.
        /// </summary>
        public PointDistribution CamPointDistribution { get; set; }
        /// <summary>
        /// Holds number of points.
        /// </summary>
        public int AmountOfPoints { get; set; }
        /// <summary>
        /// Holds track type.
        /// </summary>
        public TrackType SelectedTrackType { get; set; }
        /// <summary>
        /// Holds reference velocity.
        /// </summary>
        public double ReferenceVelocity
        {
            get => referenceVelocity;
            set
            {
                referenceVelocity = value;
                if (childControl is ICamEditorView camEditorView) camEditorView.ReferenceVelocity = value;
            }
        }
        /// <summary>
        /// Handles the variable usableSegmentWidth.
        /// </summary>
        private bool usableSegmentWidth { get; set; }
        /// <summary>
        /// Handles the variable verticalScaling.
        /// </summary>
        private VerticalScaling verticalScaling { get; set; }
        /// <summary>
        /// Handles the variable acceleration.
        /// </summary>
        private bool acceleration { get; set; }
        /// <summary>
        /// Handles the variable velocity.
        /// </summary>
        private bool velocity { get; set; }
        /// <summary>
        /// Handles the variable curveWidth.
        /// </summary>
        private bool curveWidth { get; set; }
        /// <summary>
        /// Handles the variable shownProfileModes.
        /// </summary>
        private int[] shownProfileModes { get; set; }
        /// <summary>
        /// Handles the variable visibleProfiles.
        /// </summary>
        private ProfileVisibilities visibleProfiles { get; set; }
        /// <summary>
        /// Handles the variable maximumSegmentLimit.
        /// </summary>
        private int maximumSegmentLimit { get; set; }
        /// <summary>
        /// Handles the variable maximumTappetLimit.
        /// </summary>
        private int maximumTappetLimit { get; set; }
        /// <summary>
        /// Determines if editor has permissions to edit the data.
        /// </summary>
        public bool HasModifyAccess
        {
            get => hasModifyAccess;
            set
            {
                // Returns early for an unchanged value, so the session permission and editor
                // validation are not touched again.
                if (hasModifyAccess == value)
                {
                    return;
                }
                hasModifyAccess = value;
                // Before a session exists only the field is stored. InitializeEditor reads it when
                // it sets up the session and the editor.
                if (mSession == null)
                {
                    return;
                }

                ((IPresenterSession)mSession).UserPermission = hasModifyAccess ? Permission.Granted : Permission.Denied;

                if (!(childControl is ICamEditorView camEditorView))
                {
                    return;
                }

                camEditorView.HasAccessToModify = value;
                // Validation is forced again so the editor's edit state follows the new permission
                // straight away.
                camEditorView.ForceValidate();
            }
        }
        /// <summary>
        /// List of data storages.
        /// </summary>
        public List<IDataStorageHandler> DataStorageHandlers
        {
            get => mDataStorages;
        }
        /// <summary>
        /// Get the actual segment count.
        /// </summary>
        public int AddedSegmentCount
        {
            // Returns -1 when no editor is loaded, so callers can tell it apart from a real count.
            get
            {
                if (childControl is ICamEditorView actualSegmentControl) return actualSegmentControl.ActualAddedSegmentCount;
                else return -1;
            }
        }
        /// <summary>
        /// Get the actual tappet.
        /// </summary>
        public int AddedTappetCount
        {
            // Returns -1 when no editor is loaded.
            get
            {
                if (childControl is ICamEditorView actualTappetControl) return actualTappetControl.ActualAddedTappetCount;
                else return -1;
            }
        }
        /// <summary>
        /// Initializes the data.
        /// </summary>
        private void InitializeData()
        {
            // Guards against loading twice, since Load can fire again when the control is
            // re-parented.
            if (childControl != null)
            {
                return;
            }
            childControl = InitializeEditor();
            if (childControl == null)
            {
                return;
            }

            // Runs while childControl is set but before it is added to Controls. PendingSave is
            // normally false at this point, so nothing is written and the call returns early.
            SaveViewData(TrackType.CamTrack, null);

            childControl.Dock = DockStyle.Fill;
            Controls.Add(childControl);
            // This control is loaded.
            if (childControl is ICamEditorView camEditorView)
            {
                camEditorView.ControlLoaded = true;
            }
        }
        /// <summary>
        /// Method to handle the control load.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mCamEditorViewLoad(object sender, EventArgs e)
        {
            InitializeData();
        }
        /// <summary>
        /// Method to initialize the editor.
        /// </summary>
        /// <returns></returns>
        private Control InitializeEditor()
        {
            // While this flag is true, SaveViewData returns at once and TrackUpdated does no
            // saving or flushing. The editor raises events during setup that must not be written
            // back to storage as user edits.
            isEditorCompiled = true;

            try
            {
                mSession = SessionLoader.CreateSession();
                // Returns null when no session or editor instance can be created. InitializeData
                // then leaves the view without an editor.
                if (mSession == null) return null;

                ((IPresenterSession)mSession).UserPermission = HasModifyAccess ? Permission.Granted : Permission.Denied;

                var current =
                    SessionLoader.TryCreateInstance(
                        $@"{Path.Combine(Common.Environment.ResourcesFolderPath, "CamEditor")}", @"Lanrovel.Motion.Plugin.CamControl.CamEditorView") as ICamEditorView;
                if (current == null) return null;
                current.HasAccessToModify = HasModifyAccess;
                current.TrackSelectedFromPLC = SelectedTrackType;
                current.PassMeasureSystemParameters(TrackName, MeasureOffset, MeasureFactor, MeasureUnit, MeasureMinimum, MeasureMaximum, MeasureLabel, FractionDigits, TableRecordIndex, MasterLoadedRecordView, TrackNames);
                // Any value other than Tappet is mapped to Segment, so the editor only ever
                // receives one of those two models.
                current.DataModel = CamDataModel == Contracts.View.DataModel.Tappet
                              ? Contracts.View.DataModel.Tappet
                              : Contracts.View.DataModel.Segment;
                // Any value other than Age is mapped to Space.
                current.PointDistribution = CamPointDistribution == Contracts.View.PointDistribution.Age
                                      ? Contracts.View.PointDistribution.Age
                                      : Contracts.View.PointDistribution.Space;
                current.AmountOfPoints = AmountOfPoints;
                current.ReferenceVelocity = ReferenceVelocity;

                // Initialize must come after all parameters are pushed. Its second argument is
                // true only when the track type selected from the PLC is CamTrack.
                current.Initialize(mSession, TrackType.CamTrack == current.TrackSelectedFromPLC);

                ((IView)current).RegisterEvents();
                try
                {
                    // inEditor stops current_MotionSettingChanged from forwarding the settings
                    // that LoadMotionSettings echoes back. Only changes made after loading reach
                    // MotionSettingChanged subscribers.
                    inEditor = true;

                    current.LoadMotionSettings(usableSegmentWidth, verticalScaling, acceleration, velocity,
                         curveWidth, shownProfileModes, maximumSegmentLimit, maximumTappetLimit, actualMaximumSegmentCount, actualMaximumTappetCount);
                }
                finally
                {
                    inEditor = false;
                }

                current.UpdateProfileVisibility(visibleProfiles.HasFlag(ProfileVisibilities.Master),
                    visibleProfiles.HasFlag(ProfileVisibilities.Slave),
                    visibleProfiles.HasFlag(ProfileVisibilities.Distance));
                current.OnlineConnector =
                    new OnlineConnector((INumberSet)mSession.NumberSet, true, false);

                // Handlers are attached only after the settings are loaded, so the initial values
                // do not reach this view as changes.
                current.TrackUpdated += currentTrackInterface_TrackUpdated;
                current.ProfileVisibilityChanged += mTrack_ProfileVisibilityChanged;
                current.MotionSettingChanged += current_MotionSettingChanged;
                current.PropertyUpdated += currentTrackInterface_PropertyUpdated;
                // Pushes the online state in case OnlineState was set before the editor existed.
                // The setter on its own only reaches an existing editor.
                current.OnlineConnector?.SetOnlineState(OnlineState);
                childControl = current as Control;
                return childControl;
            }
            finally
            {
                // Reset in finally, so a failed editor load does not block saving for good.
                isEditorCompiled = false;
            }

        }
        /// <summary>
        /// Method to update the property value and notify the editor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void currentTrackInterface_PropertyUpdated(object sender, Contracts.View.TrackFileTypeEventArgs e)
        {
            if (mPropertyUpdated != null)
            {
                mPropertyUpdated(this, e);
            }
        }
        /// <summary>
        /// Method to handle visibility change notified.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mTrack_ProfileVisibilityChanged(object sender, ProfileVisibilityChangedEventArgs e)
        {
            if (mProfileVisibilityChanged != null) mProfileVisibilityChanged(this, e);
        }
        /// <summary>
        /// Gets online connector.
        /// </summary>
        internal IOnlineConnector CurrentOnlineConnector
        {
            get
            {
                return (childControl as ICamEditorView)?.OnlineConnector;
            }
        }
        /// <summary>
        /// Local variable to handle the actual start x value.
        /// </summary>
        internal float actualStartX;
        /// <summary>
        /// Local variable to handle the actual start y value.
        /// </summary>
        internal float actualStartY;
        /// <summary>
        /// Local variable to handle the actual end x value.
        /// </summary>
        internal float actualEndX;
        /// <summary>
        /// Local variable to handle the actual end y value.
        /// </summary>
        internal float actualEndY;
        /// <summary>
        /// Local variable to handle the in refreshing.
        /// </summary>
        private bool inRefresh = false;
        /// <summary>
        /// Current instance keeping track of refreshes.
        /// </summary>
        private static IView refreshingInstance;
        /// <summary>
        /// Handles motion setting change in the control and update to plugin.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void current_MotionSettingChanged(object sender, Contracts.View.MotionSettingChangedEventArgs e)
        {
            if (!inEditor)
            {
                if (mMotionSettingChanged != null)
                {
                    if (e.PropertyName.Equals(MsrConstants.MeasurementValueProperty, StringComparison.OrdinalIgnoreCase))
                    {
                        // Measurement updates are dropped while LoadViewData is pushing data into
                        // the editor, so the editor's own echoes do not overwrite the values being
                        // applied.
                        if (IsApplyingData) return;
                        var dict = ((Dictionary<String, List<float>>)e.PropertyValue);
                        if (dict.ContainsKey(MsrConstants.DisplayAzimuthValue))
                        {
                            // Index 0 is X and index 1 is Y. The list must hold at least two
                            // values, or an ArgumentOutOfRangeException is thrown.
                            actualStartX = dict[MsrConstants.DisplayAzimuthValue][0];
                            actualStartY = dict[MsrConstants.DisplayAzimuthValue][1];
                        }
                        if (dict.ContainsKey(MsrConstants.DisplayDistanceValue))
                        {
                            actualEndX = dict[MsrConstants.DisplayDistanceValue][0];
                            actualEndY = dict[MsrConstants.DisplayDistanceValue][1];
                        }
                        // The previous inRefresh value is kept and restored rather than cleared. A
                        // nested change raised during the forward then does not end the outer
                        // refresh early.
                        var store = inRefresh;
                        try
                        {
                            // Whole-handler flag: SaveViewData returns immediately while
                            // subscribers handle this event, so reacting to the change cannot
                            // trigger a save.
                            inRefresh = true;
                            mMotionSettingChanged(this, e);
                        }
                        finally
                        {
                            inRefresh = store;
                        }

                    }
                    else
                    {
                        // Operating-range changes update the stored range but, unlike measurement
                        // values, are forwarded even while data is being applied.
                        if (e.PropertyName.Equals(MsrConstants.OperatingRangeProperty, StringComparison.OrdinalIgnoreCase))
                        {
                            var dict = ((Dictionary<String, List<float>>)e.PropertyValue);
                            if (dict.ContainsKey(MsrConstants.DisplayAzimuthValue))
                            {
                                this.actualStartX = dict[MsrConstants.DisplayAzimuthValue][0];
                                this.actualStartY = dict[MsrConstants.DisplayAzimuthValue][1];
                            }
                            if (dict.ContainsKey(MsrConstants.DisplayDistanceValue))
                            {
                                this.actualEndX = dict[MsrConstants.DisplayDistanceValue][0];
                                this.actualEndY = dict[MsrConstants.DisplayDistanceValue][1];
                            }
                        }

                        var store = inRefresh;
                        try
                        {
                            inRefresh = true;
                            mMotionSettingChanged(this, e);
                        }
                        finally
                        {
                            inRefresh = store;
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Checks whether refreshes are concerning this instance.
        /// </summary>
        internal bool IsActiveView { get { return refreshingInstance == this; } }
        /// <summary>
        /// This event is thrown when the track is updated in view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void currentTrackInterface_TrackUpdated(object sender, AffectedTrackTypeEventArgs e)
        {
            // refreshingInstance is static, so while one view is inside this handler, TrackUpdated
            // from any other view is ignored. This keeps a save that the handler triggers from
            // starting a second nested save and flush round.
            if (refreshingInstance != null) // A refresh is already progressing, don't take part in it.
            {
                return;
            }
            if (IsApplyingData) return;
            try
            {
                refreshingInstance = this;
                // Marks the view dirty before saving. SaveViewData only writes when PendingSave is
                // true, and it resets the flag afterwards.
                PendingSave = true;
                if (!isEditorCompiled)
                {
                    SaveViewData(e.TrackType, e.TrackIds.ToArray());
                    mParent?.ResetReloadedEditorsList();

                    foreach (var trackId in e.TrackIds)
                    {
                        // Track ids in the range 0 to handler count minus 1 flush their own
                        // handler. For example, with 3 handlers, ids 0, 1 and 2 are flushed and id
                        // 5 is skipped.
                        if (trackId >= 0 && trackId < DataStorageHandlers.Count)
                        {
                            DataStorageHandlers[trackId].Flush();
                        }
                        else if (trackId == -1) // all tracks so flushing master
                        {
                            if (e.TrackType == TrackType.CamTrack || e.TrackType == TrackType.None)
                            {
                                DataStorageHandlers[0].Flush();
                            }
                        }
                    }
                }
            }
            finally
            {
                // Cleared in finally so that an exception from SaveViewData or Flush cannot leave
                // every view blocked from later refreshes.
                refreshingInstance = null;
            }
        }
        /// <summary>
        /// Determines online state.
        /// </summary>
        public bool OnlineState
        {
            get { return mOnline; }
            set
            {
                // The value is stored even without an editor. InitializeEditor applies it when the
                // connector is created.
                mOnline = value;
                if (!(childControl is ICamEditorView camEditorView))
                {
                    return;
                }
                var connector = camEditorView.OnlineConnector;
                connector?.SetOnlineState(value);
            }
        }

        /// <summary>
        /// Method to pass measure data to the view.
        /// </summary>
        public void UpdateTrackParameters(string trackName, double measureOffset, double measureFactor, string measureUnit,
            double measureMinimum, double measureMaximum, string measureLabel, DataModel dataModel, PointDistribution pointDistribution,
            int amountOfPoints, int fractionDigits, List<int> tableRecordIndex, int loadedMasterView, List<string> trackNames,
            double referenceVelocity)
        {
            this.TrackName = trackName;
            this.MeasureOffset = measureOffset;
            this.MeasureFactor = measureFactor;
            this.MeasureUnit = measureUnit;
            this.MeasureMinimum = measureMinimum;
            this.MeasureMaximum = measureMaximum;
            this.MeasureLabel = measureLabel;
            this.CamDataModel = dataModel;
            this.CamPointDistribution = pointDistribution;
            this.AmountOfPoints = amountOfPoints;
            this.FractionDigits = fractionDigits;
            this.TableRecordIndex = tableRecordIndex;
            this.MasterLoadedRecordView = loadedMasterView;
            this.TrackNames = trackNames;
            this.ReferenceVelocity = referenceVelocity;
        }
        /// <summary>
        /// Gets the session of the view.
        /// </summary>
        public IViewSession Session
        {
            get => mSession;
        }
        /// <summary>
        /// Gets the name of the view.
        /// </summary>
        public string ViewName
        {
            get => StringResolver.GetString(37809);
        }
        /// <summary>
        /// Determines if the view is refreshing.
        /// </summary>
        public bool Refreshing
        {
            get => refreshing;
            set => refreshing = value;
        }
        /// <summary>
        /// Determines if data is being saved.
        /// </summary>
        internal bool IsSavingData
        {
            get => isSavingData;
        }
        /// <summary>
        /// Determines if data is being applied to the editor.
        /// </summary>
        internal bool IsApplyingData
        {
            get => isApplyingData;
            set => isApplyingData = value;
        }
        /// <summary>
        /// Initializes the view with the given session.
        /// </summary>
        /// <param name="session"></param>
        public void Initialize(IViewSession session)
        {
            mSession = session;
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
        private void EditorFacadeView_Enter(object sender, EventArgs e)
        {
        }
        private void EditorFacadeView_Leave(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Gets the data from the editor.
        /// </summary>
        public void LoadViewData()
        {
            // Returns at once while applying or saving is already in progress, or when there is
            // nothing to load from. This prevents loads and saves from nesting inside each other.
            if (IsApplyingData) return;
            if (DataStorageHandlers.Count == 0) return;
            if (IsSavingData) return;
            isApplyingData = true;
            try
            {
                if (childControl is ICamEditorView camEditor)
                {
                    camEditor.LoadData(this.SelectedTrackType, DataStorageHandlers.ToArray());
                    // Re-applies the buffered measure-system values after LoadData. These may have
                    // been stored by UpdateMeasureSystemParameters while no editor existed.
                    camEditor.ModifyMeasureSystemParameters(this.MeasureSystemName, this.PendingTrackNames,
                        this.MeasureOffset, this.MeasureFactor, this.MeasureUnit, this.MeasureMinimum,
                        this.MeasureMaximum, this.MeasureLabel, this.PendingDataModel, this.PendingPointDistribution,
                        this.AmountOfPoints, this.ReferenceVelocity);
                    // The stored actual range is applied last so that it is not reset by the
                    // parameter change made just before.
                    camEditor.SetActualRangeInMeasuringSystem(actualStartX, actualStartY, actualEndX, actualEndY);
                }
            }
            finally
            {
                isApplyingData = false;
            }
        }//LoadViewData
        /// <summary>
        /// Saves the data to editor benign returned.
        /// </summary>
        public void SaveViewData(TrackType trackType = TrackType.CamTrack, int[] trackIds = null)
        {
            // Every guard returns without saving. A save asked for during editor setup, refresh,
            // another save or an apply is dropped, not queued, and PendingSave stays set for a
            // later call.
            if (isEditorCompiled)
            {
                return;
            }
            if (inRefresh)
            {
                return;
            }
            if (IsSavingData)
            {
                return;
            }
            if (IsApplyingData) return;
            if (DataStorageHandlers.Count == 0)
            {
                return;
            }

            isSavingData = true;
            try
            {
                // Returning here still runs the finally block, so isSavingData is reset even when
                // there is nothing to save.
                if (!PendingSave)
                {
                    return;
                }
                if (childControl is ICamEditorView mEditor)
                {
                    mEditor.SaveData(SelectedTrackType, trackType, trackIds, DataStorageHandlers.ToArray());
                }
                // Reached only if SaveData does not throw. On failure PendingSave stays true, so a
                // later save tries again.
                PendingSave = false;
            }
            finally
            {
                isSavingData = false;
            }


        }//SaveViewData
        /// <summary>
        /// Method to execute the cut command.
        /// </summary>
        public void ExecuteAddTrack()
        {
            if (childControl is ICamEditorView icontroller)
            {
                icontroller.ExecuteCommand(ExternalCommand.CutCommand);
            }
        }//ExecuteAddTrack
        /// <summary>
        /// Method to determine if the cut command is executable.
        /// </summary>
        /// <returns></returns>
        public bool CanAddTrack()
        {
            return (childControl is ICamEditorView editor) && editor.CanEdit(ExternalCommand.CutCommand);
        }//CanAddTrack
        /// <summary>
        /// Method to execute the copy command.
        /// </summary>
        public void ExecuteDeleteTrack()
        {
            if (childControl is ICamEditorView icontroller)
            {
                icontroller.ExecuteCommand(ExternalCommand.CopyCommand);
            }
        }//ExecuteDeleteTrack
        /// <summary>
        /// Method to determine if the copy command is executable.
        /// </summary>
        /// <returns></returns>
        public bool CanDeleteTrack()
        {
            return (childControl is ICamEditorView editor) && editor.CanEdit(ExternalCommand.CopyCommand);
        }//CanDeleteTrack
        /// <summary>
        /// Method to execute paste command.
        /// </summary>
        public void ExecuteAddSegment()
        {
            if (childControl is ICamEditorView icontroller)
            {
                icontroller.ExecuteCommand(ExternalCommand.PasteCommand);
            }
        }//ExecuteAddSegment
        /// <summary>
        /// Method to determine if paste command is executable.
        /// </summary>
        /// <returns></returns>
        public bool CanAddSegment()
        {
            return (childControl is ICamEditorView editor) && editor.CanEdit(ExternalCommand.PasteCommand);
        }//CanAddSegment
        /// <summary>
        /// Method to execute the delete command.
        /// </summary>
        public void ExecuteRemoveSegment()
        {
            if (childControl is ICamEditorView icontroller)
            {
                icontroller.ExecuteCommand(ExternalCommand.DeleteCommand);
            }
        }//ExecuteRemoveSegment
        /// <summary>
        /// Method to determine if the delete command is executable.
        /// </summary>
        /// <returns></returns>
        public bool CanRemoveSegment()
        {
            return (childControl is ICamEditorView editor) && editor.CanEdit(ExternalCommand.DeleteCommand);
        }//CanRemoveSegment
        /// <summary>
        /// Method to undo the executed command.
        /// </summary>
        public void ExecuteMoveUp()
        {
            if (childControl is ICamEditorView icontroller)
            {
                icontroller.ExecuteCommand(ExternalCommand.UndoCommand);
            }
        }//ExecuteMoveUp
        /// <summary>
        /// Method to determine if the undo operation is executable.
        /// </summary>
        /// <returns></returns>
        public bool CanMoveUp()
        {
            return (childControl is ICamEditorView editor) && editor.CanEdit(ExternalCommand.UndoCommand);
        }//CanMoveUp
        /// <summary>
        /// Method to redo the command.
        /// </summary>
        public void ExecuteMoveDown()
        {
            if (childControl is ICamEditorView icontroller)
            {
                icontroller.ExecuteCommand(ExternalCommand.RedoCommand);
            }
        }//ExecuteMoveDown
        /// <summary>
        /// Method to determine if the redo command is possible.
        /// </summary>
        /// <returns></returns>
        public bool CanMoveDown()
        {
            return (childControl is ICamEditorView editor) && editor.CanEdit(ExternalCommand.RedoCommand);
        }//CanMoveDown
        /// <summary>
        /// Method to delete segment based on index.
        /// </summary>
        public void ExecuteRename()
        {
            if (childControl is ICamEditorView icontroller)
            {
                icontroller.ExecuteCommand(ExternalCommand.DeleteSegmentBasedOnIndex);
            }

        }//ExecuteRename
        /// <summary>
        /// Method to determine if the segment is deletable based on index.
        /// </summary>
        /// <returns></returns>
        public bool CanRename()
        {
            return (childControl is ICamEditorView editor) && editor.CanEdit(ExternalCommand.DeleteSegmentBasedOnIndex);
        }//CanRename
        /// <summary>
        /// Method to pass the measure system parameters to the editor.
        /// </summary>
        internal void UpdateMeasureSystemParameters(string measureSystemName, List<string> trackNames, double measureOffset, double measureFactor, string measureUnit, double measureMinimum, double measureMaximum, string measureLabel, DataModel dataModel, PointDistribution pointDistribution, int amountOfPoints, double referenceVelocity)
        {
            // Ignored while saving, so a parameter change during SaveData cannot reach the editor
            // in the middle of a write.
            if (IsSavingData)
            {
                return;
            }

            var camEditorView = childControl as ICamEditorView;
            var localPointDistribution = pointDistribution == Contracts.View.PointDistribution.Age
                ? Contracts.View.PointDistribution.Age
                : Contracts.View.PointDistribution.Space;
            var localDataModel = dataModel == Contracts.View.DataModel.Tappet
                ? Contracts.View.DataModel.Tappet
                : Contracts.View.DataModel.Segment;
            // The values are always stored for LoadViewData. With an editor present, they also
            // go straight to it.
            MeasureSystemName = measureSystemName;
            PendingTrackNames = trackNames;
            MeasureOffset = measureOffset;
            MeasureFactor = measureFactor;
            MeasureUnit = measureUnit;
            MeasureMinimum = measureMinimum;
            MeasureMaximum = measureMaximum;
            MeasureLabel = measureLabel;
            PendingDataModel = localDataModel;
            PendingPointDistribution = localPointDistribution;
            AmountOfPoints = amountOfPoints;
            ReferenceVelocity = referenceVelocity;

            if (camEditorView != null)
            {
                camEditorView.ModifyMeasureSystemParameters(measureSystemName, trackNames, measureOffset, measureFactor,
                    measureUnit, measureMinimum, measureMaximum, measureLabel, localDataModel, localPointDistribution,
                    amountOfPoints, referenceVelocity);
            }
        }//UpdateMeasureSystemParameters
        /// <summary>
        /// Gets or sets the measure system name.
        /// </summary>
        internal string MeasureSystemName { get; set; }
        /// <summary>
        /// Gets or sets the track names to pass to the editor.
        /// </summary>
        internal List<string> PendingTrackNames { get; set; }
        /// <summary>
        /// Gets or sets the data model to pass to the editor.
        /// </summary>
        private DataModel PendingDataModel { get; set; }
        /// <summary>
        /// Gets or sets the point distribution to pass to the editor.
        /// </summary>
        private PointDistribution PendingPointDistribution { get; set; }
        /// <summary>
        /// Method to pass motion settings to the view.
        /// </summary>
        /// <param name="usableSegmentWidth"></param>
        /// <param name="verticalScaling"></param>
        /// <param name="acceleration"></param>
        /// <param name="velocity"></param>
        /// <param name="curveWidth"></param>
        /// <param name="shownProfileModes"></param>
        /// <param name="visibleProfiles"></param>
        /// <param name="maximumSegmentLimit"></param>
        /// <param name="maximumTappetLimit"></param>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="endX"></param>
        /// <param name="endY"></param>
        /// <param name="actualSegmentCount"></param>
        /// <param name="actualTappetCount"></param>
        internal void ApplyMotionSettings(bool usableSegmentWidth, VerticalScaling verticalScaling,
                bool acceleration, bool velocity,
                bool curveWidth, int[] shownProfileModes, int visibleProfiles, int maximumSegmentLimit,
                int maximumTappetLimit, float startX, float startY, float endX, float endY,
                int actualSegmentCount, int actualTappetCount)
        {
            // Only stores the values. They reach the editor only in InitializeEditor, so calling
            // this after the editor exists does not change it.
            this.usableSegmentWidth = usableSegmentWidth;
            this.verticalScaling = verticalScaling;
            this.acceleration = acceleration;
            this.velocity = velocity;
            this.curveWidth = curveWidth;
            this.shownProfileModes = shownProfileModes;
            // The int is cast to flags. InitializeEditor reads it later through the Master, Slave
            // and Distance checks.
            this.visibleProfiles = (ProfileVisibilities)visibleProfiles;
            this.maximumSegmentLimit = maximumSegmentLimit;
            this.maximumTappetLimit = maximumTappetLimit;
            actualStartX = startX;
            actualStartY = startY;
            actualEndX = endX;
            actualEndY = endY;
            actualMaximumSegmentCount = actualSegmentCount;
            actualMaximumTappetCount = actualTappetCount;

        }
        /// <summary>
        /// Method to load initial motion settings.
        /// </summary>
        /// <param name="usableSegmentWidth"></param>
        /// <param name="verticalScaling"></param>
        /// <param name="acceleration"></param>
        /// <param name="velocity"></param>
        /// <param name="curveWidth"></param>
        /// <param name="shownProfileModes"></param>
        /// <param name="visibleProfiles"></param>
        /// <param name="maximumSegmentLimit"></param>
        /// <param name="maximumTappetLimit"></param>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="endX"></param>
        /// <param name="endY"></param>
        /// <param name="actualSegmentCount"></param>
        internal void ApplyMotionSettingsWithoutProfile(bool usableSegmentWidth, VerticalScaling verticalScaling,
              bool acceleration, bool velocity,
              bool curveWidth, int[] shownProfileModes, int visibleProfiles, int maximumSegmentLimit,
              int maximumTappetLimit, float startX, float startY, float endX, float endY,
              int actualSegmentCount)
        {
            // Same as ApplyMotionSettings except that the actual tappet count is left as it was.
            this.usableSegmentWidth = usableSegmentWidth;
            this.verticalScaling = verticalScaling;
            this.acceleration = acceleration;
            this.velocity = velocity;
            this.curveWidth = curveWidth;
            this.shownProfileModes = shownProfileModes;
            this.visibleProfiles = (ProfileVisibilities)visibleProfiles;
            this.maximumSegmentLimit = maximumSegmentLimit;
            this.maximumTappetLimit = maximumTappetLimit;
            actualStartX = startX;
            actualStartY = startY;
            actualEndX = endX;
            actualEndY = endY;
            actualMaximumSegmentCount = actualSegmentCount;
        }
        /// <summary>
        /// Method to update maximum tappet limit.
        /// </summary>
        /// <param name="tappetNumber"></param>
        internal void SetMaxTappetLimit(int tappetNumber)
        {
            var currentSelectedDataModel = childControl as ICamEditorView;
            currentSelectedDataModel?.UpdateMaxTappetLimit(tappetNumber);
        }
        /// <summary>
        /// Method to update cameditor data model.
        /// </summary>
        /// <param name="isTappetDataModel"></param>
        internal void SetCamEditorDataModel(bool isTappetDataModel)
        {
            var CurrentSelectedDataModel = childControl as ICamEditorView;
            if (CurrentSelectedDataModel != null)
            {
                CurrentSelectedDataModel.UpdateCamEditorDataModel(isTappetDataModel);
                // The pending model is updated only when an editor exists. Without one, this call
                // has no effect.
                PendingDataModel = isTappetDataModel ? Contracts.View.DataModel.Tappet : Contracts.View.DataModel.Segment;
            }
        }
        /// <summary>
        /// Method to update maximum segment limit.
        /// </summary>
        /// <param name="segmentNumber"></param>
        /// <param name="actionTriggeredFromPLC"></param>
        internal void SetMaxSegmentLimit(int segmentNumber, bool actionTriggeredFromPLC)
        {
            var currentlySelectedDataModel = childControl as ICamEditorView;
            currentlySelectedDataModel?.UpdateMaxSegmentLimit(segmentNumber, actionTriggeredFromPLC);
        }
        /// <summary>
        /// Method to update maximum tappet in given view.
        /// </summary>
        /// <param name="tappetNumber"></param>
        /// <param name="tappetViewId"></param>
        internal void SetMaxTappetLimitOfView(int tappetNumber, int tappetViewId)
        {
            var currentlySelectedCamControl = childControl as ICamEditorView;
            currentlySelectedCamControl?.UpdateMaxTappetLimitOfSpecifiedView(tappetNumber, tappetViewId);
        }
        /// <summary>
        /// Method to remove tracks.
        /// </summary>
        /// <param name="trackType"></param>
        internal void RemoveTracks(int trackType)
        {
            var camEditorView = childControl as ICamEditorView;
            camEditorView?.RemoveTracks(trackType);
        }
        /// <summary>
        /// Method to set number of tracks and tappets.
        /// </summary>
        /// <param name="viewCount"></param>
        /// <param name="tracks"></param>
        /// <param name="tappets"></param>
        internal void SetTrackAndTappetCounts(int viewCount, List<string> tracks, List<int> tappets)
        {
            var editor = childControl as ICamEditorView;
            editor?.SetNoOfTracksAndTappets(viewCount, tracks, tappets);
        }
        /// <summary>
        /// Method to suspend and update control.
        /// </summary>
        /// <param name="correctTrackName"></param>
        /// <param name="adjustSwitchingLimits"></param>
        internal void SuspendControlUpdates(string correctTrackName, bool adjustSwitchingLimits)
        {
            var camEditorView = childControl as ICamEditorView;
            camEditorView?.SuspendAndUpdateControl(correctTrackName, adjustSwitchingLimits);
        }
        /// <summary>
        /// Method to load requested view.
        /// </summary>
        /// <param name="loadedTrackType"></param>
        internal void SelectTrackType(TrackType loadedTrackType)
        {
            // Stored first, so an editor created later still receives the selected type.
            SelectedTrackType = loadedTrackType;
            if (childControl is ICamEditorView camEditorView)
            {
                camEditorView.TrackSelectedFromPLC = loadedTrackType;
                camEditorView.LoadRequestedViews(loadedTrackType);
            }
        }
        /// <summary>
        /// Method to update user selected value.
        /// </summary>
        internal void SetActualRange(float startX, float startY, float endX, float endY)
        {
            // Only stores the range. ApplyActualRange or LoadViewData pushes it to the editor.
            actualStartX = startX;
            actualStartY = startY;
            actualEndX = endX;
            actualEndY = endY;

        }
        /// <summary>
        /// Method to set actual value.
        /// </summary>
        internal void ApplyActualRange()
        {
            var CurrentSelectedDataModel = childControl as ICamEditorView;
            CurrentSelectedDataModel?.SetActualRangeInMeasuringSystem(actualStartX, actualStartY, actualEndX, actualEndY);
        }
        /// <summary>
        /// Gets the control text if any.
        /// </summary>
        /// <returns></returns>
        public string GetHelpTopic()
        {
            return null;
        }
        /// <summary>
        /// Gets the control name.
        /// </summary>
        /// <returns></returns>
        public string GetHelpId()
        {
            return "CamEditorView";
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = StringResolver.GetString(37674);
            this.Enter += new EventHandler(EditorFacadeView_Enter);
            this.Leave += new EventHandler(EditorFacadeView_Leave);
            this.ResumeLayout(false);
        }
    }
}
