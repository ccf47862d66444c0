using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.View;
using TrackType = Lanrovel.Motion.Contracts.EditorFacade.TrackType;
using DataModel = Lanrovel.Motion.Contracts.EditorFacade.DataModel;
using PointDistribution = Lanrovel.Motion.Contracts.EditorFacade.PointDistribution;
using VerticalScaling = Lanrovel.Motion.Contracts.EditorFacade.VerticalScaling;

namespace Lanrovel.Motion.Implementations.EditorFacade.View
{
    /// <summary>
    /// Cam editor facade implementation
    /// </summary>
    public class CamEditorFacade : ICamEditorFacade
    {
        #region Members

        /// <summary>
        /// The cam editor control interim panel
        /// </summary>
        private StatusControl interimPanel;

        /// <summary>
        /// The on motion setting changed event handler
        /// </summary>
        private EventHandler<MotionSettingChangedFacadeEventArgs> onMotionSettingChangedHandler;

        /// <summary>
        /// The on profile visibility changed event handler
        /// </summary>
        private EventHandler<ProfileVisibilityChangedFacadeEventArgs> onProfileVisibilityChangedHandler;

        /// <summary>
        /// The on property updated event handler
        /// </summary>
        private EventHandler<TrackFileTypeFacadeEventArgs> onTrackFileTypeUpdatedEventHandler;

        #endregion

        #region Public functions

        /// <summary>
        /// cam editor create new 
        /// </summary>
        /// <param name="trackType">Defines the type of the track</param>
        /// <param name="hasAccessToModify">Flag if the user has permission to modify the cam</param>
        /// <param name="initialDirtyFlag">Defines the initial dirty flag</param>
        /// <param name="isOnline">defines whether the current editor instance is in online state</param>
        /// <param name="plugInFacade">The plugInFacade</param>
        public void CamEditorCreateNew(TrackType trackType, bool hasAccessToModify, bool initialDirtyFlag, bool isOnline,
            PlugInFacade plugInFacade)
        {
            // This needs an existing panel; call CreateInterimPanelIfNotExisting or
            // CamControlInstance first. The new presenter replaces any earlier one and has no
            // event subscriptions until CamEditorInitializeInstance runs.
            this.interimPanel.Presenter =
                new EditorFacadeView(plugInFacade)
                    {
                        HasModifyAccess = hasAccessToModify,
                        OnlineState = isOnline,
                        PendingSave = initialDirtyFlag,
                        SelectedTrackType = (Contracts.View.TrackType)trackType
                    };
        }

        /// <summary>
        /// Creates the interim instance if necessary and not done already
        /// </summary>
        public void CreateInterimPanelIfNotExisting()
        {
            // This can be called repeatedly; an existing panel, and the presenter it holds, is
            // kept.
            if (this.interimPanel == null)
            {
                this.interimPanel = new StatusControl();
            }
        }

        /// <summary>
        /// Determines whether the instance is waiting for provision of a print variable for the online connection
        /// </summary>
        /// <param name="masterXPositionVariableName">The position variable of the master axis</param>
        /// <returns>return true, if the print variable of a master axis has to be provided in order to start the online connection; otherwise false</returns>
        public bool IsReadyForOnlineMonitoring(string masterXPositionVariableName)
        {
            // The control instance does not exist
            if (this.interimPanel != null && this.interimPanel.Presenter == null)
            {
                // This returns false only when a panel exists without a presenter, or when the
                // name is null or empty. With no panel at all, a non-empty name gives true.
                return false;
            }

            // The axis reference is not present at all or the online monitor is not present
            if (string.IsNullOrEmpty(masterXPositionVariableName))
            {
                return false;
            }

            // The axis reference is present
            return true;
        }

        /// <summary>
        /// Start online monitoring
        /// </summary>
        public void StartOnlineMonitoring()
        {
            // Any missing link in the chain makes this a silent no-op.
            this.interimPanel?.Presenter?.CurrentOnlineConnector?.Start();
        }

        /// <summary>
        /// Stop online monitoring
        /// </summary>
        public void StopOnlineMonitoring()
        {
            this.interimPanel?.Presenter?.CurrentOnlineConnector?.Stop();
        }

        /// <summary>
        /// Deactivate online monitoring
        /// </summary>
        public void DeactivateOnlineMonitoring()
        {
            // Unlike StopOnlineMonitoring, this has no null checks, so it throws when the panel,
            // presenter or connector is missing.
            this.interimPanel.Presenter.CurrentOnlineConnector.Stop();
        }

        /// <summary>
        /// Display the online monitoring warning
        /// </summary>
        /// <param name="text">The warning message</param>
        public void DisplayOnlineMonitoringWarning(string text)
        {
            // If the panel is null, both checks are skipped and nothing is reported.
            if (this.interimPanel != null && this.interimPanel.Presenter == null)
            {
                // Nothing to do, not even reporting, since the presenter has not yet been instantiated
                return;
            }

            if (this.interimPanel != null)
            {
                // Only an IPresenterSession gives access to the warning service; any other
                // session, or null, ends the call silently.
                if (!(this.interimPanel.Presenter.Session is IPresenterSession session))
                {
                    // Nothing to do, not even reporting, since the presenter has not yet been instantiated
                    return;
                }

                // The heading comes from the string resolver; the given text is the message body.
                session.GetService<IWarningNotificationService>().AddWarningMessage(StringResolver.GetString(38460), text, false);
            }
        }

        /// <summary>
        /// Display the error panel
        /// </summary>
        /// <param name="errorMessage">The error message</param>
        public void DisplayErrorPanel(string errorMessage)
        {
            // With no panel, the message is dropped and IsErrorPanelDisplayed stays false.
            this.interimPanel?.ShowMessage(errorMessage);
        }

        /// <summary>
        /// Gets a value indicating whether the error panel is being displayed
        /// </summary>
        public bool IsErrorPanelDisplayed => this.interimPanel?.IsMessageShown == true;

        /// <summary>
        /// The check if further buttons could be enabled or not
        /// </summary>
        /// <returns>The reload button flag</returns>
        public bool IsReloadPossible()
        {
            // Reload is refused while data is being saved or applied, or while the view is active.
            // With no presenter it is always allowed.
            if (this.interimPanel?.Presenter != null && this.interimPanel.Presenter.IsSavingData)
            {
                return false;
            }

            if (this.interimPanel?.Presenter != null && this.interimPanel.Presenter.IsApplyingData)
            {
                return false;
            }

            if (this.interimPanel?.Presenter != null && this.interimPanel.Presenter.IsActiveView)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the cam editor is in loading state preparing data
        /// </summary>
        public bool IsLoading
        {
            get
            {
                // This reads false when there is no panel or no presenter.
                return this.interimPanel?.Presenter?.IsApplyingData == true;
            }

            set
            {
                // With no presenter the value is discarded, so the getter keeps returning false.
                if (this.interimPanel?.Presenter != null)
                {
                    this.interimPanel.Presenter.IsApplyingData = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the cam editor control exist or not
        /// </summary>
        public bool CamEditorControlExists
        {
            get
            {
                return this.interimPanel?.Presenter != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the interim panel exist or not
        /// </summary>
        public bool CamEditorPanelExists
        {
            get
            {
                return this.interimPanel != null;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user has access to modify the Cam
        /// </summary>
        public bool CamEditorHasAccessToModify
        {
            get
            {
                return this.interimPanel?.Presenter?.HasModifyAccess == true;
            }

            set
            {
                // Without a presenter the flag is not stored; set it again after creating the
                // presenter.
                if (this.interimPanel?.Presenter != null)
                {
                    this.interimPanel.Presenter.HasModifyAccess = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the reference velocity value
        /// </summary>
        public double CamEditorReferenceVelocity
        {
            get
            {
                // This and the following pass-through members dereference the panel and presenter
                // without checks and throw if either is missing; check CamEditorControlExists
                // first.
                return this.interimPanel.Presenter.ReferenceVelocity;
            }

            set
            {
                this.interimPanel.Presenter.ReferenceVelocity = value;
            }
        }

        /// <summary>
        /// Gets or sets cam editor x scale actual value range min.
        /// </summary>
        public float CamEditorXScaleActualRangeMin
        {
            get
            {
                return this.interimPanel.Presenter.actualStartX;
            }

            set
            {
                this.interimPanel.Presenter.actualStartX = value;
            }
        }

        /// <summary>
        /// Gets or sets cam editor x scale actual value range max.
        /// </summary>
        public float CamEditorXScaleActualRangeMax
        {
            get
            {
                return this.interimPanel.Presenter.actualStartY;
            }

            set
            {
                this.interimPanel.Presenter.actualStartY = value;
            }
        }

        /// <summary>
        /// Gets or sets cam editor y scale actual value range min.
        /// </summary>
        public float CamEditorYScaleActualRangeMin
        {
            get
            {
                return this.interimPanel.Presenter.actualEndX;
            }

            set
            {
                this.interimPanel.Presenter.actualEndX = value;
            }
        }

        /// <summary>
        /// Gets or sets cam editor y scale actual value range max.
        /// </summary>
        public float CamEditorYScaleActualRangeMax
        {
            get
            {
                return this.interimPanel.Presenter.actualEndY;
            }

            set
            {
                this.interimPanel.Presenter.actualEndY = value;
            }
        }

        /// <summary>
        /// Gets or sets the x-axis range minimum.
        /// </summary>
        public double CamEditorXMinRange
        {
            get
            {
                return this.interimPanel.Presenter.MeasureOffset;
            }

            set
            {
                this.interimPanel.Presenter.MeasureOffset = value;
            }
        }

        /// <summary>
        /// Gets or sets the x-axis range maximum.
        /// </summary>
        public double CamEditorXMaxRange
        {
            get
            {
                return this.interimPanel.Presenter.MeasureFactor;
            }

            set
            {
                this.interimPanel.Presenter.MeasureFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal or time unit.
        /// </summary>
        public string CamEditorXUnit
        {
            get
            {
                return this.interimPanel.Presenter.MeasureUnit;
            }

            set
            {
                this.interimPanel.Presenter.MeasureUnit = value;
            }
        }

        /// <summary>
        /// Gets or sets the y-axis range minimum.
        /// </summary>
        public double CamEditorYMinRange
        {
            get
            {
                return this.interimPanel.Presenter.MeasureMinimum;
            }

            set
            {
                this.interimPanel.Presenter.MeasureMinimum = value;
            }
        }

        /// <summary>
        /// Gets or sets the y-axis range maximum.
        /// </summary>
        public double CamEditorYMaxRange
        {
            get
            {
                return this.interimPanel.Presenter.MeasureMaximum;
            }

            set
            {
                this.interimPanel.Presenter.MeasureMaximum = value;
            }
        }

        /// <summary>
        /// Gets or sets the unit of the y-axis
        /// </summary>
        public string CamEditorYUnit
        {
            get
            {
                return this.interimPanel.Presenter.MeasureLabel;
            }

            set
            {
                this.interimPanel.Presenter.MeasureLabel = value;
            }
        }

        /// <summary>
        /// Gets or sets the track name.
        /// </summary>
        public string CamEditorTrackName
        {
            get
            {
                return this.interimPanel.Presenter.TrackName;
            }

            set
            {
                this.interimPanel.Presenter.TrackName = value;
            }
        }

        /// <summary>
        /// Gets or sets the cam track name.
        /// </summary>
        public string CamEditorCamTrackName
        {
            get
            {
                return this.interimPanel.Presenter.MeasureSystemName;
            }

            set
            {
                this.interimPanel.Presenter.MeasureSystemName = value;
            }
        }

        /// <summary>
        /// Gets or sets the track file type.
        /// </summary>
        public TrackType CamEditorTrackFileType
        {
            get
            {
                return (TrackType)this.interimPanel.Presenter.SelectedTrackType;
            }

            set
            {
                this.interimPanel.Presenter.SelectedTrackType = (Contracts.View.TrackType)value;
            }
        }

        /// <summary>
        /// Gets or sets the track names of all tracks.
        /// </summary>
        public List<string> CamEditorTrackNames
        {
            get
            {
                return this.interimPanel.Presenter.TrackNames;
            }

            set
            {
                this.interimPanel.Presenter.TrackNames = value;
            }
        }

        /// <summary>
        /// Gets or sets the tappet track names of all tappet tracks.
        /// </summary>
        public List<string> CamEditorTappetTrackNames
        {
            get
            {
                return this.interimPanel.Presenter.PendingTrackNames;
            }

            set
            {
                this.interimPanel.Presenter.PendingTrackNames = value;
            }
        }

        /// <summary>
        /// Update the cam editor control
        /// </summary>
        /// <param name="viewName">The view which shall get focus</param>
        /// <param name="reset">The flag indicating whether all views shall be reset or not</param>
        public void CamEditorSuspendAndUpdateControl(string viewName, bool reset)
        {
            this.interimPanel.Presenter.SuspendControlUpdates(viewName, reset);
        }

        /// <summary>
        /// Remove the track with the given TrackId from the track list
        /// </summary>
        /// <param name="trackId">Selected track id to remove</param>
        public void CamEditorRemoveTracks(int trackId)
        {
            this.interimPanel.Presenter.RemoveTracks(trackId);
        }

        /// <summary>
        /// Change track type to the one the user has selected
        /// </summary>
        /// <param name="trackType">The track type the user has selected</param>
        public void CamEditorSetTrackType(TrackType trackType)
        {
            this.interimPanel.Presenter.SelectTrackType((Contracts.View.TrackType)trackType);
        }

        /// <summary>
        /// Adding Tracks to model
        /// </summary>
        /// <param name="maxAllowedTracks">indicates the maximum amount of tracks that are allowed to add.</param>
        /// <param name="trackNames">a list of track names</param>
        /// <param name="maxTappets">a list of max tappets allowed in the track</param>
        public void CamEditorAddTracks(
            int maxAllowedTracks,
            List<string> trackNames,
            List<int> maxTappets)
        {
            this.interimPanel.Presenter.SetTrackAndTappetCounts(maxAllowedTracks, trackNames, maxTappets);
        }

        /// <summary>
        /// Initialize the model for presentation
        /// </summary>
        /// <param name="isSegmentBased">Indicates the model data based on segments</param>
        public void CamEditorUpdateCamEditorDataModel(bool isSegmentBased)
        {
            this.interimPanel.Presenter.SetCamEditorDataModel(isSegmentBased);
        }

        /// <summary>
        /// Update the value of maximum segment limit
        /// </summary>
        /// <param name="segmentLimit">New segment limit</param>
        /// <param name="isSegmentBased">Indicates the model data based on segments</param>
        public void CamEditorUpdateMaxSegmentLimit(int segmentLimit, bool isSegmentBased)
        {
            this.interimPanel.Presenter.SetMaxSegmentLimit(segmentLimit, isSegmentBased);
        }

        /// <summary>
        /// Update the value of maximum tappets limit
        /// </summary>
        /// <param name="maxTappetsOfAffectedTappetView">New max tappets limit</param>
        /// <param name="affectedTrackViewIndex">Tappets track view index</param>
        public void CamEditorUpdateMaxTappetLimitOfSpecifiedView(int maxTappetsOfAffectedTappetView, int affectedTrackViewIndex)
        {
            this.interimPanel.Presenter.SetMaxTappetLimitOfView(
                maxTappetsOfAffectedTappetView,
                affectedTrackViewIndex);
        }

        /// <summary>
        /// Modify measure system on presentation based on new mimimum and maximum ranges
        /// </summary>
        /// <param name="xScaleActualRangeMin">Indicates the minimum range of x-scale</param>
        /// <param name="xScaleActualRangeMax">Indicates the maximum range of x-scale</param>
        /// <param name="yScaleActualRangeMin">Indicates the minimum range of y-scale</param>
        /// <param name="yScaleActualRangeMax">Indicates the maximum range of y-scale</param>
        public void CamEditorModifyMinMaxMeasureSystem(
            float xScaleActualRangeMin,
            float xScaleActualRangeMax,
            float yScaleActualRangeMin,
            float yScaleActualRangeMax)
        {
            // Unlike most setters here, this is a silent no-op when the panel or presenter is
            // missing.
            this.interimPanel?.Presenter?.SetActualRange(xScaleActualRangeMin, xScaleActualRangeMax, yScaleActualRangeMin, yScaleActualRangeMax);
        }

        /// <summary>
        /// Update the value of maximum limit of selected track type
        /// </summary>
        /// <param name="maxAllowedTappets">New tappets value</param>
        public void CamEditorUpdateMaxTappetLimit(int maxAllowedTappets)
        {
            this.interimPanel.Presenter.SetMaxTappetLimit(maxAllowedTappets);
        }

        /// <summary>
        /// Set the measure system parameters.
        /// </summary>
        /// <param name="trackName">The track name</param>
        /// <param name="xMinRange">The x-axis minimum range</param>
        /// <param name="xMaxRange">The x-axis maximum range</param>
        /// <param name="xUnit">The unit of the x-axis</param>
        /// <param name="yMinRange">The y-axis minimum range</param>
        /// <param name="yMaxRange">The y-axis maximum range</param>
        /// <param name="yUnit">The unit of the y-axis</param>
        /// <param name="dataModel">The data model</param>
        /// <param name="pointDistribution">The distribution of segment points</param>
        /// <param name="amountOfPoints">The amount of nodes per segment</param>
        /// <param name="maxSegments">Maximum allowed segments</param>
        /// <param name="maxTappets">Maximum allowed list of tappets</param>
        /// <param name="maxTracks">Indicates maximum allowed tracks</param>
        /// <param name="trackNames">list of track names</param>
        /// <param name="referenceVelocity">The reference velocity</param>
        public void CamEditorSetMeasureSystemParameters(
            string trackName,
            double xMinRange,
            double xMaxRange,
            string xUnit,
            double yMinRange,
            double yMaxRange,
            string yUnit,
            DataModel dataModel,
            PointDistribution pointDistribution,
            int amountOfPoints,
            int maxSegments,
            List<int> maxTappets,
            int maxTracks,
            List<string> trackNames,
            double referenceVelocity)
        {
            this.interimPanel.Presenter.UpdateTrackParameters(
                trackName,
                xMinRange,
                xMaxRange,
                xUnit,
                yMinRange,
                yMaxRange,
                yUnit,
                (Contracts.View.DataModel)dataModel,
                (Contracts.View.PointDistribution)pointDistribution,
                amountOfPoints,
                maxSegments,
                maxTappets,
                maxTracks,
                trackNames,
                referenceVelocity);
        }

        /// <summary>
        /// Set the measure system parameters.
        /// </summary>
        /// <param name="camTrackName">The camTrack name</param>
        /// <param name="tappetTrackNames">The tappet track names</param>
        /// <param name="xMinRange">The x-axis minimum range</param>
        /// <param name="xMaxRange">The x-axis maximum range</param>
        /// <param name="xUnit">The unit of the x-axis</param>
        /// <param name="yMinRange">The y-axis minimum range</param>
        /// <param name="yMaxRange">The y-axis maximum range</param>
        /// <param name="yUnit">The unit of the y-axis</param>
        /// <param name="dataModel">The data model</param>
        /// <param name="pointDistribution">The distribution of segment points</param>
        /// <param name="amountOfPoints">The amount of nodes per segment</param>
        /// <param name="referenceVelocity">The reference velocity</param>
        public void CamEditorModifyMeasureSystemParameters(
            string camTrackName,
            List<string> tappetTrackNames,
            double xMinRange,
            double xMaxRange,
            string xUnit,
            double yMinRange,
            double yMaxRange,
            string yUnit,
            DataModel dataModel,
            PointDistribution pointDistribution,
            int amountOfPoints,
            double referenceVelocity)
        {
            this.interimPanel.Presenter.UpdateMeasureSystemParameters(
                camTrackName,
                tappetTrackNames,
                xMinRange,
                xMaxRange,
                xUnit,
                yMinRange,
                yMaxRange,
                yUnit,
                (Contracts.View.DataModel)dataModel,
                (Contracts.View.PointDistribution)pointDistribution,
                amountOfPoints,
                referenceVelocity);
        }

        /// <summary>
        /// Set the actual range of the measurement system from the control
        /// </summary>
        public void CamEditorSetActualRangeInMeasuringSystem()
        {
            this.interimPanel.Presenter.ApplyActualRange();
        }

        /// <summary>
        /// Set the cam editor motion settings
        /// </summary>
        /// <param name="isTimeBased">Indicates if the plot is drawn based on time</param>
        /// <param name="verticalVerticalScalingType">Indicates the vertical scaling type</param>
        /// <param name="motionProfileTrackVisibility">Indicates the visibility of motion profile track</param>
        /// <param name="derivationTrackVisibility">Indicates the visibility of derivation track</param>
        /// <param name="tappetTrackVisibility">Indicates the visibility of tappet track</param>
        /// <param name="visibleTappetTracks">The visible tappet tracks</param>
        /// <param name="profileVisibility">The profile velocity blink setting</param>
        /// <param name="innerSplitterDistance">The inner splitter distance</param>
        /// <param name="outerSplitterDistance">The outer splitter distance</param>
        /// <param name="XScaleActualRangeMin">The actual range minimum on x scale</param>
        /// <param name="XScaleActualRangeMax">The actual range maximum on x scale</param>
        /// <param name="YScaleActualRangeMin">The actual range minimum on y scale</param>
        /// <param name="YScaleActualRangeMax">The actual range maximum on y scale</param>
        /// <param name="tabViewColumnVisibility">The tab view column visibility</param>
        public void CamEditorSetMotionSettings(
            bool isTimeBased,
            VerticalScaling verticalVerticalScalingType,
            bool motionProfileTrackVisibility,
            bool derivationTrackVisibility,
            bool tappetTrackVisibility,
            int[] visibleTappetTracks,
            int profileVisibility,
            int innerSplitterDistance,
            int outerSplitterDistance,
            float XScaleActualRangeMin,
            float XScaleActualRangeMax,
            float YScaleActualRangeMin,
            float YScaleActualRangeMax,
            int tabViewColumnVisibility)
        {
            this.interimPanel.Presenter.ApplyMotionSettingsWithoutProfile(
                isTimeBased,
                (Contracts.View.VerticalScaling)verticalVerticalScalingType,
                motionProfileTrackVisibility,
                derivationTrackVisibility,
                tappetTrackVisibility,
                visibleTappetTracks,
                profileVisibility,
                innerSplitterDistance,
                outerSplitterDistance,
                XScaleActualRangeMin,
                XScaleActualRangeMax,
                YScaleActualRangeMin,
                YScaleActualRangeMax,
                tabViewColumnVisibility);
        }

        /// <summary>
        ///  Set the motion settings
        /// </summary>
        /// <param name="isTimeBased">Indicates if the plot is drawn based on time</param>
        /// <param name="verticalVerticalScalingType">Indicates the vertical scaling</param>
        /// <param name="motionProfileTrackVisibility">Indicates the visibility of motion profile track</param>
        /// <param name="derivationTrackVisibility">Indicates the visibility of derivation track</param>
        /// <param name="tappetTrackVisibility">Indicates the visibility of tappet track</param>
        /// <param name="visibleTappetTracks">The visible tappet tracks</param>
        /// <param name="profileVisibility">The profile velocity blink setting</param>
        /// <param name="innerSplitterDistance">The inner splitter distance</param>
        /// <param name="outerSplitterDistance">The outer splitter distance</param>
        /// <param name="XScaleActualRangeMin">The actual range minimum on x scale</param>
        /// <param name="XScaleActualRangeMax">The actual range maximum on x scale</param>
        /// <param name="YScaleActualRangeMin">The actual range minimum on y scale</param>
        /// <param name="YScaleActualRangeMax">The actual range maximum on y scale</param>
        /// <param name="tabViewColumnVisibility">The tab view column visibility</param>
        /// <param name="tappetTableViewColumnVisibility">The tappet table view column visibility</param>
        public void CamEditorSetMotionSettings(bool isTimeBased,
            VerticalScaling verticalVerticalScalingType,
            bool motionProfileTrackVisibility,
            bool derivationTrackVisibility,
            bool tappetTrackVisibility,
            int[] visibleTappetTracks,
            int profileVisibility,
            int innerSplitterDistance,
            int outerSplitterDistance,
            float XScaleActualRangeMin,
            float XScaleActualRangeMax,
            float YScaleActualRangeMin,
            float YScaleActualRangeMax,
            int tabViewColumnVisibility,
            int tappetTableViewColumnVisibility)
        {
            this.interimPanel.Presenter.ApplyMotionSettings(
                isTimeBased,
                (Contracts.View.VerticalScaling)verticalVerticalScalingType,
                motionProfileTrackVisibility,
                derivationTrackVisibility,
                tappetTrackVisibility,
                visibleTappetTracks,
                profileVisibility,
                innerSplitterDistance,
                outerSplitterDistance,
                XScaleActualRangeMin,
                XScaleActualRangeMax,
                YScaleActualRangeMin,
                YScaleActualRangeMax,
                tabViewColumnVisibility,
                tappetTableViewColumnVisibility);
        }

        /// <summary>
        /// Set the state of the online connector.
        /// </summary>
        /// <param name="isOnline">Determine if the editor shall be switched to online or offline</param>
        public void CamEditorSetOnlineState(bool isOnline)
        {
            // The connector is dereferenced without a check, so it must exist when the online
            // state is switched.
            this.interimPanel.Presenter.CurrentOnlineConnector.SetOnlineState(isOnline);
        }

        /// <summary>
        /// Update the online connector of the cam editor control.
        /// </summary>
        /// <param name="onlineValue">Current online value</param>
        public void CamEditorSetOnlineValue(double onlineValue)
        {
            this.interimPanel.Presenter.CurrentOnlineConnector.SetOnlineValue(onlineValue);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the connected axis is executing another version
        /// </summary>
        public bool CamEditorOnlineConnectorExecutingDifferentVersion
        {
            get
            {
                return this.interimPanel.Presenter.CurrentOnlineConnector.ExecutingDifferentVersion;
            }

            set
            {
                this.interimPanel.Presenter.CurrentOnlineConnector.ExecutingDifferentVersion = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the cam editor control is in dirty state
        /// </summary>
        public bool CamEditorIsDirty
        {
            get
            {
                return this.interimPanel.Presenter.PendingSave;
            }
        }

        /// <summary>
        /// Gets the last written checksum
        /// </summary>
        public uint CamEditorLastWrittenCheckSum
        {
            get
            {
                // Only the first storage handler is used. This throws if no handler is registered,
                // and the value is cast to uint.
                return (uint)
                       this.interimPanel.Presenter.DataStorageHandlers[0].LastWrittenChecksum;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the online connector is currently executing a data update
        /// </summary>
        public bool CamEditorOnlineConnectorIsExecuting
        {
            get
            {
                return this.interimPanel.Presenter.CurrentOnlineConnector.IsExecuting;
            }

            set
            {
                this.interimPanel.Presenter.CurrentOnlineConnector.IsExecuting = value;
            }
        }

        /// <summary>
        /// Gets the actual amount of segments to add
        /// </summary>
        public int CamEditorActualAddedSegmentCount
        {
            get
            {
                return this.interimPanel.Presenter.AddedSegmentCount;
            }
        }

        /// <summary>
        /// Gets the actual amount of tappets to add
        /// </summary>
        public int CamEditorActualAddedTappetCount
        {
            get
            {
                return this.interimPanel.Presenter.AddedTappetCount;
            }
        }

        /// <summary>
        /// Get all guids of the cam track and tappet tracks
        /// </summary>
        /// <returns>a list consists of all ordered guids of cam, tappet tracks</returns>
        public List<Guid> GetDataStorageHandlersTrackGuids()
        {
            var result = new List<Guid>();

            // Handlers that do not carry a Guid are skipped, so the list can be shorter than the
            // handler list. The order follows the registration order.
            foreach (var dsHandler in this.interimPanel.Presenter.DataStorageHandlers)
            {
                if (dsHandler is IDataStorageHandlerWithGuid interactive)
                {
                    result.Add(interactive.ObjectGuid);
                }
            }

            return result;
        }

        /// <summary>
        /// The event handler for the load event
        /// </summary>
        public void CamEditorLoadCamData()
        {
            // Loading has no null checks and needs an existing presenter.
            this.interimPanel.Presenter.LoadViewData();
        }

        /// <summary>
        /// Save Cam data
        /// </summary>
        public void CamEditorSaveCamData()
        {
            // No track type and no extra data are given, and nothing happens when there is no
            // panel or presenter.
            this.interimPanel?.Presenter?.SaveViewData(Contracts.View.TrackType.Invalid, null);
        }

        #endregion

        /// <summary>
        /// Gets the interim control instance.
        /// </summary>
        public Control InterimControlInstance => this.interimPanel;

        /// <summary>
        /// Gets the cam control instance.
        /// </summary>
        public Control CamControlInstance
        {
            get
            {
                // Once a panel exists it is returned as is, so the creation callback runs only on
                // the first call that finds no panel.
                if (this.interimPanel != null)
                {
                    return this.interimPanel;
                }

                try
                {
                    // The panel is assigned before the callback runs, so a throwing callback still
                    // leaves a panel that can show the error message. On this first call the
                    // getter returns the callback's control; every later call returns the panel.
                    this.interimPanel = new StatusControl();

                    // Call user callback to create instance of cam editor wrapper control
                    return this.CreateCamWrapperControl();
                }
                catch (Exception)
                {
                    // The panel is already set unless the StatusControl constructor itself threw,
                    // so in that case the message is dropped and null is returned.
                    this.interimPanel?.ShowMessage(Resources.ResourceString15);
                    return this.interimPanel;
                }
            }
        }

        /// <summary>
        /// Gets the cam editor name
        /// </summary>
        public string CamEditorName => CamEditorDefinitions.CamEditorName;

        /// <summary>
        /// Gets a value indicating whether the cam editor control instance exists
        /// </summary>
        public bool IsCamEditorControlExisting => this.interimPanel?.Presenter != null;

        /// <summary>
        /// cam editor initialize instance
        /// </summary>
        /// <param name="onMotionSettingChanged">The event handler to relay the motion setting changed events.</param>
        /// <param name="onProfileVisibilityChanged">The event handler to relay the profile visibility changed events.</param>
        /// <param name="onHandleDestroyed">The event handler to relay the handle destroyed events.</param>
        /// <param name="onPropertyUpdated">The event handler to relay the property update events</param>
        /// <param name="isOnline">Defines whether the instance is in online state</param>
        public void CamEditorInitializeInstance(
            EventHandler<MotionSettingChangedFacadeEventArgs> onMotionSettingChanged,
            EventHandler<ProfileVisibilityChangedFacadeEventArgs> onProfileVisibilityChanged,
            EventHandler onHandleDestroyed,
            EventHandler<TrackFileTypeFacadeEventArgs> onPropertyUpdated,
            bool isOnline)
        {
            // This requires that CamEditorCreateNew has already set the presenter. Each call adds
            // another subscription to the presenter events, so calling it twice for the same
            // presenter relays every event twice.
            this.interimPanel.Presenter.Dock = DockStyle.Fill;

            this.onMotionSettingChangedHandler = onMotionSettingChanged;
            this.interimPanel.Presenter.MotionSettingChanged +=
                this.CamEditorControl_MotionSettingChanged;

            this.onProfileVisibilityChangedHandler = onProfileVisibilityChanged;
            this.interimPanel.Presenter.ProfileVisibilityChanged +=
                this.CamEditorControl_ProfileVisibilityChanged;
            // The host handler is attached directly, without a relay method, so the presenter
            // itself is passed as sender.
            this.interimPanel.Presenter.HandleDestroyed += onHandleDestroyed;

            this.onTrackFileTypeUpdatedEventHandler = onPropertyUpdated;
            this.interimPanel.Presenter.PropertyUpdated +=
                this.CamEditorControl_TrackFileTypeUpdated;

            this.interimPanel.Presenter.OnlineState = isOnline;

            // Add cam editor control to panel control
            this.interimPanel.ContentPanel.Controls.Clear();
            // The content panel is cleared first, so it only ever holds the current presenter and
            // never a previous one.
            this.interimPanel.ContentPanel.Controls.Add(this.interimPanel.Presenter);

            // Content is shown only after the presenter has been added, which replaces any message
            // shown earlier.
            this.interimPanel.ShowContent();
        }

        /// <summary>
        /// Provides motion setting changed notifications
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void CamEditorControl_MotionSettingChanged(object sender, MotionSettingChangedEventArgs e)
        {
            // With no host handler, the event is dropped rather than raised.
            if (this.onMotionSettingChangedHandler == null)
            {
                // Nothing to do
                return;
            }

            // The presenter event data is copied into the facade argument type, so the host never
            // sees the presenter's own event types.
            var content = new MotionSettingChangedFacadeEventArgs(
                              e.PropertyName,
                              e.PropertyValue);

            // The original sender is passed on unchanged.
            this.onMotionSettingChangedHandler(sender, content);
        }

        /// <summary>
        /// Provides profile visibility changed notifications
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void CamEditorControl_ProfileVisibilityChanged(
            object sender,
            ProfileVisibilityChangedEventArgs e)
        {
            if (this.onProfileVisibilityChangedHandler == null)
            {
                // Nothing to do
                return;
            }

            var content = new ProfileVisibilityChangedFacadeEventArgs(
                              e.Velocity,
                              e.Acceleration,
                              e.Jerk);

            this.onProfileVisibilityChangedHandler(sender, content);
        }

        /// <summary>
        /// Provides the update for the track file type after the initial save
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void CamEditorControl_TrackFileTypeUpdated(object sender, TrackFileTypeEventArgs e)
        {
            if (this.onTrackFileTypeUpdatedEventHandler == null)
            {
                // Nothing to do
                return;
            }

            // Track id and type are forwarded so the host can record the track type that was set
            // after the first save.
            var content = new TrackFileTypeFacadeEventArgs(
                e.TrackId,
                (TrackType)e.TrackType);

            this.onTrackFileTypeUpdatedEventHandler(sender, content);
        }

        /// <summary>
        /// Removes all currently registered data storage handler instances
        /// </summary>
        public void RemoveAllDataStorageHandlers()
        {
            // After this, CamEditorLastWrittenCheckSum throws and GetDataStorageHandlersTrackGuids
            // returns an empty list until handlers are added again.
            this.interimPanel.Presenter.DataStorageHandlers.Clear();
        }

        /// <summary>
        /// Adds a data storage handler instance
        /// </summary>
        /// <param name="storageHandler">The storage handler instance</param>
        public void AddDataStorageHandler(IDataStorageHandler storageHandler)
        {
            // Registration order matters, because the first handler supplies the last written
            // checksum.
            this.interimPanel.Presenter.DataStorageHandlers.Add(storageHandler);
        }

        /// <summary>
        /// Adds a bunch of data storage handler instances
        /// </summary>
        /// <param name="storageHandlers">The storage handler instances</param>
        public void AddDataStorageHandlers(IEnumerable<IDataStorageHandler> storageHandlers)
        {
            this.interimPanel.Presenter.DataStorageHandlers.AddRange(storageHandlers);
        }

        #region EventHandlers

        /// <summary>
        /// Gets a value indicating whether the undo operation is enabled
        /// </summary>
        public bool CanEditUndo => this.interimPanel?.Presenter?.CanRemoveSegment() == true;

        /// <summary>
        /// Gets a value indicating whether the redo operation is enabled
        /// </summary>
        public bool CanEditRedo => this.interimPanel?.Presenter?.CanMoveUp() == true;

        /// <summary>
        /// Gets a value indicating whether the cut operation is enabled
        /// </summary>
        public bool CanEditCut => this.interimPanel?.Presenter?.CanAddTrack() == true;

        /// <summary>
        /// Gets a value indicating whether the copy operation is enabled
        /// </summary>
        public bool CanEditCopy => this.interimPanel?.Presenter?.CanDeleteTrack() == true;

        /// <summary>
        /// Gets a value indicating whether the paste operation is enabled
        /// </summary>
        public bool CanEditPaste => this.interimPanel?.Presenter?.CanAddSegment() == true;

        /// <summary>
        /// Gets a value indicating whether the delete operation is enabled
        /// </summary>
        public bool CanEditDelete => this.interimPanel?.Presenter?.CanMoveDown() == true;

        /// <summary>
        /// Gets a value indicating whether the select all operation is enabled
        /// </summary>
        public bool CanEditSelectAll => this.interimPanel?.Presenter?.CanRename() == true;

        /// <summary>
        /// Execute the undo operation
        /// </summary>
        public void EditUndo()
        {
            // Each edit command is a silent no-op when there is no panel or no presenter.
            this.interimPanel?.Presenter?.ExecuteRemoveSegment();
        }

        /// <summary>
        /// Execute the redo operation
        /// </summary>
        public void EditRedo()
        {
            this.interimPanel?.Presenter?.ExecuteMoveUp();
        }

        /// <summary>
        /// Execute the cut operation
        /// </summary>
        public void EditCut()
        {
            this.interimPanel?.Presenter?.ExecuteAddTrack();
        }

        /// <summary>
        /// Execute the copy operation
        /// </summary>
        public void EditCopy()
        {
            this.interimPanel?.Presenter?.ExecuteDeleteTrack();
        }

        /// <summary>
        /// Execute the paste operation
        /// </summary>
        public void EditPaste()
        {
            this.interimPanel?.Presenter?.ExecuteAddSegment();
        }

        /// <summary>
        /// Execute the delete operation
        /// </summary>
        public void EditDelete()
        {
            this.interimPanel?.Presenter?.ExecuteMoveDown();
        }

        /// <summary>
        /// Execute the select all operation
        /// </summary>
        public void EditSelectAll()
        {
            this.interimPanel?.Presenter?.ExecuteRename();
        }

        #endregion

        /// <summary>
        /// Gets or sets a user defined callback to create the cam editor wrapper control instance (planned for different kinds of applications)
        /// </summary>
        public Contracts.EditorFacade.ControlCreatorDelegate CreateCamWrapperControl { get; set; }

    }
}
