/*
 * Contract the host uses to drive a cam editor whose implementation is loaded through
 * CamEditorFacadeFactory.CreateNewCamEditorFacade. It covers creation and initialization,
 * measurement ranges and track, segment and tappet limits, motion display settings, online
 * monitoring, loading and saving through attached IDataStorageHandler instances, and the standard
 * edit commands with their Can* query properties. Event callbacks are passed in once through
 * CamEditorInitializeInstance rather than declared as events.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface ICamEditorFacade {
        /// <summary>
        /// The plug-in is received only as the abstract PlugInFacade, whose single member is
        /// ResetReloadedEditorsList.
        /// </summary>
        void CamEditorCreateNew(TrackType trackType, bool hasAccessToModify, bool initialDirtyFlag, bool isOnline,
            PlugInFacade plugInFacade);

        void CreateInterimPanelIfNotExisting();

        bool IsReadyForOnlineMonitoring(string masterXPositionVariableName);

        void StartOnlineMonitoring();

        void StopOnlineMonitoring();

        void DeactivateOnlineMonitoring();

        void DisplayOnlineMonitoringWarning(string text);

        void DisplayErrorPanel(string errorMessage);

        bool IsErrorPanelDisplayed { get; }

        bool IsReloadPossible();

        bool IsLoading { get; set; }

        bool CamEditorControlExists { get; }

        bool CamEditorPanelExists { get; }

        bool CamEditorHasAccessToModify { get; set; }

        double CamEditorReferenceVelocity { get; set; }

        /// <summary>
        /// These float actual-range bounds are separate from the double CamEditorXMinRange and
        /// related properties below. The same four float values are also parameters of
        /// CamEditorModifyMinMaxMeasureSystem and of both CamEditorSetMotionSettings overloads.
        /// </summary>
        float CamEditorXScaleActualRangeMin { get; set; }

        float CamEditorXScaleActualRangeMax { get; set; }

        float CamEditorYScaleActualRangeMin { get; set; }

        float CamEditorYScaleActualRangeMax { get; set; }

        /// <summary>
        /// Configured range bounds are doubles and units are strings. The same values are passed in
        /// bulk to CamEditorSetMeasureSystemParameters and CamEditorModifyMeasureSystemParameters.
        /// </summary>
        double CamEditorXMinRange { get; set; }

        double CamEditorXMaxRange { get; set; }

        string CamEditorXUnit { get; set; }

        double CamEditorYMinRange { get; set; }

        double CamEditorYMaxRange { get; set; }

        string CamEditorYUnit { get; set; }

        string CamEditorTrackName { get; set; }

        string CamEditorCamTrackName { get; set; }

        /// <summary>
        /// TrackType includes All (alias TrackGroup), so this can describe a whole group as well as
        /// a single curve or tappet track.
        /// </summary>
        TrackType CamEditorTrackFileType { get; set; }

        List<string> CamEditorTrackNames { get; set; }

        List<string> CamEditorTappetTrackNames { get; set; }

        void CamEditorSuspendAndUpdateControl(string viewName, bool reset);

        void CamEditorRemoveTracks(int trackId);

        void CamEditorSetTrackType(TrackType trackType);

        /// <summary>
        /// The list element types match the trackNames and maxTappets parameters of
        /// CamEditorSetMeasureSystemParameters and IDataFacade.ValidatePlcData.
        /// </summary>
        void CamEditorAddTracks(
            int maxAllowedTracks,
            List<string> trackNames,
            List<int> maxTappets
        );

        /// <summary>
        /// Segment-based is a bool here, while the measure-system methods take a DataModel with
        /// three values.
        /// </summary>
        void CamEditorUpdateCamEditorDataModel(bool isSegmentBased);

        void CamEditorUpdateMaxSegmentLimit(
            int segmentLimit,
            bool isSegmentBased
        );

        void CamEditorUpdateMaxTappetLimitOfSpecifiedView(int maxTappetsOfAffectedTappetView, int affectedTrackViewIndex);

        void CamEditorModifyMinMaxMeasureSystem(float xScaleActualRangeMin, float xScaleActualRangeMax,
            float yScaleActualRangeMin, float yScaleActualRangeMax);

        void CamEditorUpdateMaxTappetLimit(int maxAllowedTappets);

        /// <summary>
        /// The Set variant takes one trackName plus limits: maxSegments, maxTappets, maxTracks and
        /// trackNames. The Modify variant below takes a cam track name and tappet track names
        /// instead, and no limits.
        /// </summary>
        void CamEditorSetMeasureSystemParameters(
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
            double referenceVelocity);

        void CamEditorModifyMeasureSystemParameters(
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
            double referenceVelocity);

        void CamEditorSetActualRangeInMeasuringSystem();

        /// <summary>
        /// The two overloads differ only by the trailing tappetTableViewColumnVisibility. Splitter
        /// distances and visibility settings are passed as ints, and visible tappet tracks as an
        /// int array.
        /// </summary>
        void CamEditorSetMotionSettings(bool isTimeBased, VerticalScaling verticalVerticalScalingType,
            bool motionProfileTrackVisibility, bool derivationTrackVisibility,
            bool tappetTrackVisibility,
            int[] visibleTappetTracks,
            int profileVisibility, int innerSplitterDistance, int outerSplitterDistance, float XScaleActualRangeMin,
            float XScaleActualRangeMax, float YScaleActualRangeMin, float YScaleActualRangeMax,
            int tabViewColumnVisibility);

        void CamEditorSetMotionSettings(bool isTimeBased, VerticalScaling verticalVerticalScalingType,
            bool motionProfileTrackVisibility, bool derivationTrackVisibility,
            bool tappetTrackVisibility,
            int[] visibleTappetTracks,
            int profileVisibility, int innerSplitterDistance, int outerSplitterDistance, float XScaleActualRangeMin,
            float XScaleActualRangeMax, float YScaleActualRangeMin, float YScaleActualRangeMax,
            int tabViewColumnVisibility,
            int tappetTableViewColumnVisibility);

        void CamEditorSetOnlineState(bool isOnline);

        void CamEditorSetOnlineValue(double onlineValue);

        bool CamEditorOnlineConnectorExecutingDifferentVersion { get; set; }

        bool CamEditorIsDirty { get; }

        /// <summary>
        /// Typed uint here, while IDataStorageHandler.LastWrittenChecksum is an int.
        /// </summary>
        uint CamEditorLastWrittenCheckSum { get; }

        bool CamEditorOnlineConnectorIsExecuting { get; set; }

        int CamEditorActualAddedSegmentCount { get; }

        int CamEditorActualAddedTappetCount { get; }

        /// <summary>
        /// Guid-bearing handlers are IDataStorageHandlerWithGuid, but AddDataStorageHandler accepts
        /// the base interface.
        /// </summary>
        List<Guid> GetDataStorageHandlersTrackGuids();

        void CamEditorLoadCamData();

        void CamEditorSaveCamData();

        System.Windows.Forms.Control InterimControlInstance { get; }

        System.Windows.Forms.Control CamControlInstance { get; }

        string CamEditorName { get; }

        bool IsCamEditorControlExisting { get; }

        /// <summary>
        /// All callbacks arrive in this one call. onHandleDestroyed is a plain EventHandler; the
        /// others carry the facade EventArgs types defined in this assembly.
        /// </summary>
        void CamEditorInitializeInstance(
            EventHandler<MotionSettingChangedFacadeEventArgs> onMotionSettingChanged,
            EventHandler<ProfileVisibilityChangedFacadeEventArgs> onProfileVisibilityChanged,
            EventHandler onHandleDestroyed,
            EventHandler<TrackFileTypeFacadeEventArgs> onPropertyUpdated,
            bool isOnline
        );

        void RemoveAllDataStorageHandlers();

        void AddDataStorageHandler(IDataStorageHandler storageHandler);

        void AddDataStorageHandlers(IEnumerable<IDataStorageHandler> storageHandlers);

        /// <summary>
        /// Each Can* property pairs with the Edit* method of the same suffix, for example
        /// CanEditPaste with EditPaste, so a host can query a command's state before invoking it.
        /// </summary>
        bool CanEditUndo { get; }

        bool CanEditRedo { get; }

        bool CanEditCut { get; }

        bool CanEditCopy { get; }

        bool CanEditPaste { get; }

        bool CanEditDelete { get; }

        bool CanEditSelectAll { get; }

        void EditUndo();

        void EditRedo();

        void EditCut();

        void EditCopy();

        void EditPaste();

        void EditDelete();

        void EditSelectAll();

        /// <summary>
        /// CamEditorFacadeFactory assigns this right after construction, and only when loading
        /// succeeded.
        /// </summary>
        ControlCreatorDelegate CreateCamWrapperControl { get; set; }
    }
}
