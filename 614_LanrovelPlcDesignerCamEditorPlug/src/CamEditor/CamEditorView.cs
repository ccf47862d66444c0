/*
 * Connects a cam editor control to a project object that is a cam track, a tappet track, a track
 * group, or a reference to a cam or tappet track. CreateCamWrapperControl, which is handed to the
 * facade factory in the constructor and is also called from Reload after an error panel, builds
 * the editor from the object's stored settings and registers one data storage handler per edited
 * track. Reload re-reads the object and pushes ranges, units, limits, reference velocity and
 * modify permission into the facade. Changes made in the control come back through callbacks that
 * check the object out for modification, write it, and release it. While the parent application is
 * online, three variables derived from the master position variable name are watched and fed to
 * the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.UserManagement;
using System.Runtime.InteropServices;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using Lanrovel.Motion.Contracts.EditorFacade;
using DataModel = Lanrovel.Motion.Contracts.EditorFacade.DataModel;
using PointDistribution = Lanrovel.Motion.Contracts.EditorFacade.PointDistribution;
using System.Linq;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor
{
    /// <summary>
    /// Enthaelt alle relevanten Funktionen, durch welche die CamEditor-Oberflaeche an die ElreVia-Umgebung angebunden wird.
    /// </summary>
    [TypeGuid("{7BF947BF-E81B-4DF8-B2F7-2C1C78304D98}")]
    [AssociatedOnlineHelpTopic("LanrovelCamEditor.chm::/LanrovelCamEditor_600000.html#wp1171021")]
    public class CamEditorView : UserControl, IEditorView, PELTELOR.ElreVia.Core.Views.IView, IEditor, INotifyOnVisibilityChanged, IHasAssociatedOnlineHelpTopic
    {
        #region "Instance variables"
        /// <summary>
        /// Every operation on the editor control goes through this facade; it is created once in
        /// the constructor and never replaced.
        /// </summary>
        private readonly ICamEditorFacade editorFacade;
        /// <summary>
        /// Cached meta object of the edited object. SetObject and Reload set it to null;
        /// GetObjectToRead fills it lazily, and GetObjectToModify may replace it with a writable
        /// instance, which later reads then return.
        /// </summary>
        private IMetaObject _metaObject;
        private Guid _objectGuid;
        /// <summary>
        /// Holds the edited object and its chain of parents, built by
        /// PreparePropertyModifierWatchList; OnObjectPropertyModified ignores property changes on
        /// any object not in this list.
        /// </summary>
        private readonly List<IMetaObject> _watchList;
        /// <summary>
        /// Static, so the flag is shared by every view instance. OnPropertyUpdated sets it only
        /// around writing an added segment or tappet count to a referenced track, and any Reload
        /// that runs while it is set stops after the permission check without re-reading data.
        /// </summary>
        private static bool _isCountOfSegmentOrTappetChanged;

        /// <summary>
        /// The three watches are non-null only between RegisterOnlineMonitoring and
        /// UnregisterOnlineMonitoring; RegisterOnlineMonitoring tests them to decide whether an
        /// earlier registration must be torn down first.
        /// </summary>
        private IOnlineVarRef _onlineVarRefActXPos = null;
        private IOnlineVarRef _onlineVarRefDataActive = null;
        private IOnlineVarRef _onlineVarRefDataCrc = null;

        /// <summary>
        /// Gets or sets MotionType.
        /// </summary>
        public MotionObjectType MotionType { get; set; }
        #endregion

        /// <summary>
        /// CamEditor Constructor.
        /// </summary>
        /// <param name="motionType"> The motion type. </param>
        public CamEditorView(MotionObjectType motionType)
        {
            // The method group is passed so the facade can build the wrapper control itself; the
            // same method is also called directly by Reload when an error panel has to be replaced
            // by a real editor.
            editorFacade = CamEditorFacadeFactory.CreateNewCamEditorFacade(this.CreateCamWrapperControl);
            // The motion type set here, not the runtime type of the edited object, selects the
            // branch taken in OnPropertyUpdated.
            MotionType = motionType;
            // The watch list exists before any control is built, because CreateCamWrapperControl
            // fills it for cam and tappet tracks.
            _watchList = new List<IMetaObject>();
            // Layout setup runs after the facade exists; it only sets the name, scaling mode and
            // size of this user control.
            InitializeComponent();
        }

        #region "Methods"

        #region "IEditorView"

        /// <summary>
        /// Dieser Methode uebergibt ElreVia beim Erzeugen der Objekte von DLL-eigenen Klassen die noetigen Eingabeinformationen.
        /// </summary>
        /// <param name="nProjectHandle"> Das Projekthandle. </param>
        /// <param name="objectGuid"> Der Guid des Objektes. </param>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // The handle stays -1 until this call, and GetObjectToRead returns null while it is
            // -1.
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            // Dropping the cached meta object makes the next GetObjectToRead fetch the newly
            // assigned object instead of the previous one.
            _metaObject = null;
        }

        /// <summary>
        /// Reloads the data of the track from ElreVia into the camEditor control.
        /// </summary>
        public void Reload()
        {
            // The facade decides whether a reload can run at all; when it cannot, nothing is read
            // and IsLoading is left untouched.
            if (!this.editorFacade.IsReloadPossible())
            {
                return;
            }

            // While IsLoading is true Save returns without writing, so values pushed into the
            // control during the reload are not written back; the outer finally clears the flag on
            // every exit path, including the early returns.
            this.editorFacade.IsLoading = true;
            try
            {
                var trackNameList = new List<string>();
                var camTrackName = string.Empty;
                // Becomes true when the modify permission of the edited object differs from the
                // value the facade held; the cam and tappet branches below then ask the host to
                // reload all editors of this object.
                bool hasViewChanged = false;

                // Check if permission changed in ElreVia after openeing the editor window and update the underlying views accordingly.
                if (editorFacade.CamEditorControlExists)
                {
                    // Permission is checked on the view's own object here; the reference and group
                    // branches below can only lower the resulting value by checking the tracks
                    // they point to.
                    bool hasAccessToModify = Common.HasPermission(this.ProjectHandle, this.ObjectGuid, ObjectPermissionKind.Modify);
                    hasViewChanged = hasAccessToModify != this.editorFacade.CamEditorHasAccessToModify;
                    this.editorFacade.CamEditorHasAccessToModify = hasAccessToModify;
                }

                // The permission update above still happens during a count write from
                // OnPropertyUpdated; only the data re-read is skipped, and the finally still
                // resets IsLoading.
                if (_isCountOfSegmentOrTappetChanged)
                {
                    return;
                }

                // Clearing the cache forces GetObjectToRead to fetch the current state of the
                // object rather than a copy cached before the change.
                _metaObject = null;
                // These locals keep their zero or null defaults when no cam or tappet track can be
                // resolved, for example a reference whose target cannot be read, and are then
                // passed unchanged to the measure system update at the end.
                double xMin = 0, xMax = 0, yMin = 0, yMax = 0, referenceVelocity = 0;
                int amountOfPoints = 0;
                string xUnit = null, yUnit = null;
                int maxSegments = 0, maxTappets = 0;
                DataModel dataModel = default(DataModel);
                PointDistribution pointDistribution = default(PointDistribution);

                var objMeta = GetObjectToRead();
                // Each cast yields null unless the object implements that interface; the branches
                // below test each variable separately, and the reference and group branches
                // overwrite camTrack or tappetTrack with the track they resolve.
                ICamTrack camTrack = objMeta.Object as ICamTrack;
                ITappetTrack tappetTrack = objMeta.Object as ITappetTrack;
                ITrackGroup trackGroup = objMeta.Object as ITrackGroup;
                ICamRef camRef = objMeta.Object as ICamRef;
                ITappetRef tappetRef = objMeta.Object as ITappetRef;

                // For a cam reference the data shown is that of the referenced curve track, while
                // the scale ranges come from the reference object itself.
                if (camRef != null)
                {
                    // A reference without a target, or one whose targets cannot all be read, ends
                    // the reload with the control unchanged.
                    if (camRef.CurveTrackGuid.Equals(Guid.Empty) || !this.CheckMotionObjectReferenceIsPresent())
                    {
                        return;
                    }

                    // Without view permission on the referenced track the editor is replaced by an
                    // error panel and no data is loaded.
                    if (!Common.HasPermission(this.ProjectHandle, camRef.CurveTrackGuid, ObjectPermissionKind.View))
                    {
                        this.editorFacade.DisplayErrorPanel(Resources.ViewAccessError);
                        return;
                    }

                    // If an error panel was shown earlier, for example before view permission was
                    // granted, the editor control is rebuilt before data is pushed into it.
                    if (this.editorFacade.IsErrorPanelDisplayed)
                    {
                        this.CreateCamWrapperControl();
                    }

                    // Modify access is only ever lowered here: a view that may modify the
                    // reference still becomes read-only when the referenced track itself cannot be
                    // modified.
                    if (this.editorFacade.CamEditorHasAccessToModify)
                    {
                        if (!Common.HasPermission(this.ProjectHandle, camRef.CurveTrackGuid, ObjectPermissionKind.Modify))
                        {
                            this.editorFacade.CamEditorHasAccessToModify = false;
                        }
                    }

                    if (this.editorFacade.IsCamEditorControlExisting)
                    {
                        // IsMaxLimitChanged acts as a one-shot flag on the reference; it is
                        // cleared right after the new segment limit is applied so the next reload
                        // does not apply it again.
                        if (camRef.IsMaxLimitChanged)
                        {
                            bool valueBased = dataModel == DataModel.ValueBased;
                            this.editorFacade.CamEditorUpdateMaxSegmentLimit(camRef.CamTrackMaxSegmentLimit, valueBased);
                            camRef.IsMaxLimitChanged = false;
                        }
                    }

                    if (this.editorFacade.IsCamEditorControlExisting)
                    {
                        // When the reference now points to another track, the handlers are
                        // replaced so that loads and saves go to the new target track instead of
                        // the old one.
                        if (this.HasRefTrackChanged(camRef))
                        {
                            this.editorFacade.RemoveAllDataStorageHandlers();
                            this.editorFacade.AddDataStorageHandler(new DataStorageHandler(this.ProjectHandle, camRef.CurveTrackGuid, this));
                        }
                    }

                    // Assigning this property re-registers online monitoring when the application
                    // is online, because the watched variable paths are derived from this name.
                    this.MasterXPositionVariableName = camRef.Name;
                    camTrackName = camRef.Name;

                    // Replacing camTrack with the referenced track makes the shared block further
                    // down read ranges, units and limits from the target track.
                    IMetaObject objectToRead = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, camRef.CurveTrackGuid);
                    if (objectToRead != null)
                    {
                        camTrack = objectToRead.Object as ICamTrack;
                    }

                    // The ref's own stored visible ranges are applied to the control, not the
                    // ranges of the referenced track.
                    this.editorFacade.CamEditorModifyMinMaxMeasureSystem(camRef.XScaleActualRangeMin, camRef.XScaleActualRangeMax, camRef.YScaleActualRangeMin, camRef.YScaleActualRangeMax);
                }

                // Tappet references follow the same steps as cam references, except that the
                // tappet limit update runs without checking that the control exists and the
                // displayed name is taken later from the tappet track.
                if (tappetRef != null)
                {
                    if (tappetRef.TappetTrackGuid.Equals(Guid.Empty) || !this.CheckMotionObjectReferenceIsPresent())
                    {
                        return;
                    }

                    if (!Common.HasPermission(this.ProjectHandle, tappetRef.TappetTrackGuid, ObjectPermissionKind.View))
                    {
                        this.editorFacade.DisplayErrorPanel(Resources.ViewAccessError);
                        return;
                    }

                    if (this.editorFacade.IsErrorPanelDisplayed)
                    {
                        this.CreateCamWrapperControl();
                    }

                    if (this.editorFacade.CamEditorHasAccessToModify)
                    {
                        if (!Common.HasPermission(this.ProjectHandle, tappetRef.TappetTrackGuid, ObjectPermissionKind.Modify))
                        {
                            this.editorFacade.CamEditorHasAccessToModify = false;
                        }
                    }

                    // Same one-shot limit flag as for cam references, here applied to the tappet
                    // count limit and cleared once used.
                    if (tappetRef.IsMaxLimitChanged)
                    {
                        this.editorFacade.CamEditorUpdateMaxTappetLimit(tappetRef.TappetTrackMaxSegmentLimit);
                        tappetRef.IsMaxLimitChanged = false;
                    }

                    if (this.editorFacade.IsCamEditorControlExisting)
                    {
                        if (this.HasRefTrackChanged(tappetRef))
                        {
                            this.editorFacade.RemoveAllDataStorageHandlers();
                            this.editorFacade.AddDataStorageHandler(new DataStorageHandler(this.ProjectHandle, tappetRef.TappetTrackGuid, this));
                        }
                    }

                    // The reference name becomes the master position variable, which drives the
                    // online watch paths in RegisterOnlineMonitoring.
                    this.MasterXPositionVariableName = tappetRef.Name;

                    IMetaObject objectToRead = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, tappetRef.TappetTrackGuid);
                    if (objectToRead != null)
                    {
                        // As with cam references, tappetTrack now points at the target track so
                        // the shared tappet block below reads its values.
                        tappetTrack = objectToRead.Object as ITappetTrack;
                    }

                    if (this.editorFacade.IsCamEditorControlExisting)
                    {
                        this.editorFacade.CamEditorModifyMinMaxMeasureSystem(tappetRef.XScaleActualRangeMin, tappetRef.XScaleActualRangeMax, tappetRef.YScaleActualRangeMin, tappetRef.YScaleActualRangeMax);
                    }
                }

                // A track group bundles one cam track, identified by the first entry of
                // CamTrackGuids, and any number of tappet tracks; the group stores its own visible
                // ranges, reference velocity and master variable name.
                if (trackGroup != null)
                {
                    // Groups with missing guid lists, or whose tracks cannot all be read, are left
                    // as they are.
                    if (trackGroup.CamTrackGuids == null || trackGroup.TappetTrackGuids == null || !this.CheckMotionObjectReferenceIsPresent())
                    {
                        return;
                    }

                    // View permission is needed on the first cam track and on every tappet track;
                    // the check runs only while the editor panel exists.
                    if (this.editorFacade.CamEditorPanelExists)
                    {
                        if (!Common.HasPermission(this.ProjectHandle, trackGroup.CamTrackGuids[0], ObjectPermissionKind.View) || !CheckTappetTracksViewGranted(this.ProjectHandle, trackGroup.TappetTrackGuids))
                        {
                            this.editorFacade.DisplayErrorPanel(Resources.ViewAccessError);
                            return;
                        }
                    }

                    if (this.editorFacade.IsErrorPanelDisplayed)
                    {
                        this.CreateCamWrapperControl();
                    }

                    this.MasterXPositionVariableName = trackGroup.MasterXPositionVariableName;

                    // Modify access stays granted only if every cam and tappet track in the group
                    // can be modified; a single read-only track makes the whole editor read-only.
                    if (this.editorFacade.CamEditorHasAccessToModify)
                    {
                        List<Guid> trackReferences = new List<Guid>();
                        trackReferences.AddRange(trackGroup.CamTrackGuids);
                        trackReferences.AddRange(trackGroup.TappetTrackGuids);
                        this.editorFacade.CamEditorReferenceVelocity = trackGroup.ReferenceVelocity;
                        if (!trackReferences.All(trackReference => Common.HasPermission(this.ProjectHandle, trackReference, ObjectPermissionKind.Modify)))
                        {
                            this.editorFacade.CamEditorHasAccessToModify = false;
                        }
                    }

                    if (this.editorFacade.CamEditorControlExists && camTrack != null)
                    {
                        this.editorFacade.CamEditorModifyMinMaxMeasureSystem(trackGroup.XScaleActualRangeMin, trackGroup.XScaleActualRangeMax, trackGroup.YScaleActualRangeMin, trackGroup.YScaleActualRangeMax);
                    }

                    // The group records which of its views had its limit changed; for a cam view
                    // the segment limit is updated, for a tappet view only the tappet view at
                    // AffectedTrackViewIndex gets its new limit.
                    if (this.editorFacade.CamEditorControlExists && trackGroup.IsMaxLimitChanged)
                    {
                        if ((TrackType)trackGroup.AffectedTrackType == TrackType.Cam)
                        {
                            this.editorFacade.CamEditorUpdateMaxSegmentLimit(trackGroup.MaxSegmentsOfAffectedCamView, true);
                            trackGroup.IsMaxLimitChanged = false;
                        }
                        else if ((TrackType)trackGroup.AffectedTrackType == TrackType.Tappet)
                        {
                            this.editorFacade.CamEditorUpdateMaxTappetLimitOfSpecifiedView(trackGroup.MaxTappetsOfAffectedTappetView, trackGroup.AffectedTrackViewIndex);
                            trackGroup.IsMaxLimitChanged = false;
                        }
                    }

                    IMetaObject objectToRead = null;
                    try
                    {
                        // The first cam track is read when the group has one; with no cam tracks
                        // the else branch falls back to the first tappet track. For example, a
                        // group with zero cam tracks and two tappet tracks ends with camTrack null
                        // and tappetTrack set to the first tappet track.
                        objectToRead = trackGroup.CamTrackGuids.Count > 0 ? Common.ObjectManager.GetObjectToRead(this.ProjectHandle, trackGroup.CamTrackGuids[0]) : null;
                        if (objectToRead != null)
                        {
                            camTrack = objectToRead.Object as ICamTrack;
                        }
                        else
                        {
                            try
                            {
                                objectToRead = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, trackGroup.TappetTrackGuids[0]);
                                tappetTrack = objectToRead.Object as ITappetTrack;
                            }
                            catch (InvalidObjectGuidException)
                            {
                                // do nothing
                            }
                        }
                    }
                    catch (InvalidObjectGuidException)
                    {
                        // An unreadable cam track guid leaves the group without a cam track for
                        // the shared block below, so tappet values are used if tappetTrack is set.
                        camTrack = null;
                    }

                    // The control's tracks are rebuilt only when the group's track guids no longer
                    // match the guids of the registered data storage handlers, compared by
                    // HasTracksChanged.
                    if (this.editorFacade.IsCamEditorControlExisting && this.HasTracksChanged(trackGroup))
                    {
                        if (camTrack != null)
                        {
                            this.editorFacade.CamEditorTrackName = camTrack.Name;
                        }

                        List<string> tappetTrackNameList = trackGroup.TappetTrackGuids.Select(t => Common.ObjectManager.GetObjectToRead(this.ProjectHandle, t).Name).ToList();
                        this.editorFacade.CamEditorTrackNames = tappetTrackNameList;
                        this.editorFacade.CamEditorReferenceVelocity = trackGroup.ReferenceVelocity;
                        // The cam track handler is added first and the tappet handlers after it;
                        // HasTracksChanged relies on this order, comparing index 0 with the cam
                        // track and indices 1 to n with the tappet tracks.
                        this.editorFacade.RemoveAllDataStorageHandlers();
                        this.editorFacade.AddDataStorageHandler(new DataStorageHandler(this.ProjectHandle, trackGroup.CamTrackGuids[0], this));
                        try
                        {
                            // Updates of the tappet view are suspended while tracks are removed
                            // and added; the finally resumes them even when a step throws.
                            this.editorFacade.CamEditorSuspendAndUpdateControl("TappetView", false);
                            // Removes as many tracks from the control as the group has marked for
                            // deletion.
                            this.editorFacade.CamEditorRemoveTracks(trackGroup.TappetTrackGuidsToBeDeleted.Count);

                            if (trackGroup.TappetTrackGuids.Count > 0)
                            {
                                this.editorFacade.CamEditorSetTrackType(TrackType.Tappet);
                                List<string> tappetTrackNames = new List<string>();
                                List<int> tappetTrackMaxValues = new List<int>();

                                // tappet track list has to be recreated in each reload
                                for (int k = 0; k < trackGroup.TappetTrackGuids.Count; k++)
                                {
                                    IMetaObject metaObject = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, trackGroup.TappetTrackGuids[k]);
                                    if (metaObject != null)
                                    {
                                        ITappetTrack currentTappetTrack = metaObject.Object as ITappetTrack;
                                        tappetTrackNames.Add(currentTappetTrack.Name);
                                        tappetTrackMaxValues.Add(currentTappetTrack.MaxTappets);
                                    }
                                }

                                this.editorFacade.CamEditorAddTracks(trackGroup.TappetTrackGuids.Count, tappetTrackNames, tappetTrackMaxValues);
                            }
                            else
                            {
                                // A group without tappet tracks is shown as a plain cam editor.
                                this.editorFacade.CamEditorSetTrackType(TrackType.Cam);
                            }

                            // add dataStorageHandler for all tappedTracks in the trackGroup
                            this.editorFacade.AddDataStorageHandlers(trackGroup.TappetTrackGuids.Select(t => new DataStorageHandler(this.ProjectHandle, t, this)));
                        }
                        finally
                        {
                            this.editorFacade.CamEditorSuspendAndUpdateControl("TappetView", true);
                        }
                    }

                    // Collects the names of all readable tappet tracks for the measure system
                    // update; tappetTrack ends as the last tappet track read, or null when the
                    // last one fails to resolve.
                    foreach (var trackReference in trackGroup.TappetTrackGuids)
                    {
                        try
                        {
                            objectToRead = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, trackReference);
                            tappetTrack = objectToRead.Object as ITappetTrack;
                            trackNameList.Add(tappetTrack.Name);
                        }
                        catch (InvalidObjectGuidException)
                        {
                            tappetTrack = null;
                        }
                    }

                    if (this.editorFacade.IsCamEditorControlExisting)
                    {
                        this.editorFacade.CamEditorModifyMinMaxMeasureSystem(trackGroup.XScaleActualRangeMin, trackGroup.XScaleActualRangeMax, trackGroup.YScaleActualRangeMin, trackGroup.YScaleActualRangeMax);
                    }
                }

                // Shared block: whichever track was resolved above, directly or through a
                // reference or group, supplies the measuring range, units, data model and limits
                // used for the final update.
                if (camTrack != null)
                {
                    camTrackName = camTrack.Name;
                    xMin = camTrack.XMinRange;
                    xMax = camTrack.XMaxRange;
                    yMin = camTrack.YMinRange;
                    yMax = camTrack.YMaxRange;
                    xUnit = camTrack.XUnit;
                    yUnit = camTrack.YUnit;
                    // The stored data model and point distribution are cast to the facade's enums;
                    // the numeric values of both enums have to line up for the cast to keep its
                    // meaning.
                    dataModel = (DataModel)camTrack.DataModel;
                    pointDistribution = (PointDistribution)camTrack.PointDistribution;
                    amountOfPoints = camTrack.AmountOfPoints;
                    maxSegments = camTrack.MaxSegments;
                    referenceVelocity = camTrack.ReferenceVelocity;

                    // Groups push their own reference velocity in their branch, so only single
                    // tracks and references set it from the cam track here.
                    if (trackGroup == null)
                    {
                        if (this.editorFacade.IsCamEditorControlExisting)
                        {
                            this.editorFacade.CamEditorReferenceVelocity = camTrack.ReferenceVelocity;
                        }
                    }

                    // Only a cam track opened directly supplies its own master variable name;
                    // references and groups have already set theirs.
                    if (camRef == null && trackGroup == null)
                    {
                        this.MasterXPositionVariableName = camTrack.MasterXPositionVariableName;
                    }

                    if (hasViewChanged)
                    {
                        // A change in modify permission makes the host reload every editor of this
                        // object, so other open views pick up the new read-only or writable state.
                        Common.ReloadEditors(this.ProjectHandle, this.ObjectGuid);
                    }
                }
                else if (tappetTrack != null)
                {
                    camTrackName = tappetTrack.Name;
                    xMin = tappetTrack.XMinRange;
                    xMax = tappetTrack.XMaxRange;
                    // Tappet tracks have no vertical unit, so the vertical axis is fixed at 0 to
                    // 360 and the data model is always value based, whatever the track stores.
                    yMin = 0;
                    yMax = 360;
                    xUnit = tappetTrack.XUnit;
                    yUnit = string.Empty;
                    dataModel = DataModel.ValueBased;
                    referenceVelocity = tappetTrack.ReferenceVelocity;
                    maxTappets = tappetTrack.MaxTappets;

                    if (tappetRef == null)
                    {
                        // A tappet track opened directly supplies its own master variable name; a
                        // tappet reference has already set the reference name.
                        MasterXPositionVariableName = tappetTrack.MasterXPositionVariableName;
                    }

                    // The tappet track's name is appended to the track names handed to the control
                    // in the measure system update.
                    trackNameList.Add(camTrackName);
                    if (hasViewChanged)
                    {
                        Common.ReloadEditors(this.ProjectHandle, this.ObjectGuid);
                    }
                }

                if (trackGroup != null)
                {
                    // For groups the group's reference velocity always wins over the one copied
                    // from its cam track.
                    referenceVelocity = trackGroup.ReferenceVelocity;
                }

                // Reading this.Control has a side effect: when the facade has no interim control
                // yet, the cam control is added to this view and docked to fill it.
                if (this.Control != null && this.editorFacade.IsCamEditorControlExisting)
                {
                    bool valueBased = dataModel == DataModel.ValueBased;
                    this.editorFacade.CamEditorUpdateCamEditorDataModel(valueBased);

                    // Visible ranges come from the edited object itself when it carries track
                    // settings, which covers tracks, references and groups alike.
                    var settings = objMeta.Object as ITrackSetting;
                    if (settings != null)
                    {
                        this.editorFacade.CamEditorXScaleActualRangeMin = settings.XScaleActualRangeMin;
                        this.editorFacade.CamEditorXScaleActualRangeMax = settings.XScaleActualRangeMax;
                        this.editorFacade.CamEditorYScaleActualRangeMin = settings.YScaleActualRangeMin;
                        this.editorFacade.CamEditorYScaleActualRangeMax = settings.YScaleActualRangeMax;
                    }

                    // cam
                    if (camTrack != null)
                    {
                        this.editorFacade.CamEditorXMinRange = camTrack.XMinRange;
                        this.editorFacade.CamEditorXMaxRange = camTrack.XMaxRange;
                        this.editorFacade.CamEditorXUnit = camTrack.XUnit;
                        this.editorFacade.CamEditorYMinRange = camTrack.YMinRange;
                        this.editorFacade.CamEditorYMaxRange = camTrack.YMaxRange;
                        this.editorFacade.CamEditorYUnit = camTrack.YUnit;
                        // For cam data the control receives both axes and their units; for tappet
                        // data only the horizontal axis is set, because the vertical axis is
                        // fixed.
                        this.editorFacade.CamEditorCamTrackName = camTrack.Name;
                    }

                    // tappet
                    else if (tappetTrack != null)
                    {
                        this.editorFacade.CamEditorXMinRange = tappetTrack.XMinRange;
                        this.editorFacade.CamEditorXMaxRange = tappetTrack.XMaxRange;
                        this.editorFacade.CamEditorXUnit = tappetTrack.XUnit;
                        this.editorFacade.CamEditorTappetTrackNames = new List<string> { tappetTrack.Name };
                    }

                    // The loading flag is cleared before the data load and raised again only
                    // around the measure system update below; the outer finally clears it once
                    // more at the end.
                    this.editorFacade.IsLoading = false;
                    this.editorFacade.CamEditorLoadCamData();
                    if (camTrack != null)
                    {
                        bool valueBasedModel = dataModel == DataModel.ValueBased;
                        this.editorFacade.CamEditorUpdateMaxSegmentLimit(maxSegments, valueBasedModel);
                        // The full visible range of the track is applied only when the track is
                        // the edited object; references and groups applied their own ranges
                        // earlier in their branches.
                        if (objMeta.Object is ICamTrack)
                        {
                            this.editorFacade.CamEditorModifyMinMaxMeasureSystem(camTrack.XScaleActualRangeMin, camTrack.XScaleActualRangeMax, camTrack.YScaleActualRangeMin, camTrack.YScaleActualRangeMax);
                        }
                    }
                    else if (tappetTrack != null)
                    {
                        this.editorFacade.CamEditorUpdateMaxTappetLimit(maxTappets);
                        if (objMeta.Object is ITappetTrack)
                        {
                            this.editorFacade.CamEditorModifyMinMaxMeasureSystem(tappetTrack.XScaleActualRangeMin, tappetTrack.XScaleActualRangeMax, tappetTrack.YScaleActualRangeMin, tappetTrack.YScaleActualRangeMax);
                        }
                    }

                    if (trackGroup != null && objMeta.Object is ITrackGroup)
                    {
                        this.editorFacade.CamEditorModifyMinMaxMeasureSystem(trackGroup.XScaleActualRangeMin, trackGroup.XScaleActualRangeMax, trackGroup.YScaleActualRangeMin, trackGroup.YScaleActualRangeMax);
                    }

                    // The flag value after the data load is kept and restored, so the measure
                    // system update runs as loading without changing the state left by the load.
                    bool cachedIsLoadingEditor = this.editorFacade.IsLoading;
                    try
                    {
                        this.editorFacade.IsLoading = true;
                        this.editorFacade.CamEditorModifyMeasureSystemParameters(camTrackName, trackNameList, xMin, xMax, xUnit, yMin, yMax, yUnit, dataModel, pointDistribution, amountOfPoints, referenceVelocity);
                        this.editorFacade.CamEditorSetActualRangeInMeasuringSystem();
                    }
                    finally
                    {
                        this.editorFacade.IsLoading = cachedIsLoadingEditor;
                    }
                }
            }
            finally
            {
                this.editorFacade.IsLoading = false;
            }
        }

        /// <summary>
        /// Compares the referenced track with the first handler guid. For example, a cam reference
        /// whose CurveTrackGuid is B while the handlers hold [A] returns true; any object that is
        /// neither reference type returns false.
        /// </summary>
        private bool HasRefTrackChanged(IObject refObject)
        {
            // The handler guids come back in the order the handlers were added, which is what lets
            // index 0 stand for the track a reference points to.
            List<Guid> objectList = this.editorFacade.GetDataStorageHandlersTrackGuids();
            if (refObject is ICamRef)
            {
                if (((ICamRef)refObject).CurveTrackGuid != objectList[0])
                {
                    return true;
                }
            }
            else if (refObject is ITappetRef)
            {
                if (((ITappetRef)refObject).TappetTrackGuid != objectList[0])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Handler guids are expected as [cam, tappet1, ..., tappetN]. Example: handlers [C, T1,
        /// T2] and a group with cam C and tappets [T1, T2] give 2 == 3 - 1, then T1 and T2 match,
        /// so false; a group with tappets [T1] gives 1 != 2, so true.
        /// </summary>
        private bool HasTracksChanged(ITrackGroup trackGroup)
        {
            var objectList = this.editorFacade.GetDataStorageHandlersTrackGuids();
            if (trackGroup.CamTrackGuids[0] != objectList[0])
            {
                return true;
            }

            if (trackGroup.TappetTrackGuids.Count == objectList.Count - 1)
            {
                // The index is shifted by one because handler index 0 holds the cam track and
                // tappet k sits at handler index k + 1.
                for (int i = 1; i <= trackGroup.TappetTrackGuids.Count; i++)
                {
                    if (objectList[i] != trackGroup.TappetTrackGuids[i - 1])
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Saves the data of the camEditor control and sets it in ElreVia.
        /// </summary>
        /// <param name="bCommit"> A flag that indicates if the data is to be committed. </param>
        public void Save(bool bCommit)
        {
            // Only commit requests write; a non-committing call leaves the data in the control.
            if (!bCommit)
            {
                return;
            }

            // Save calls that arrive while Reload pushes data into the control are ignored, so
            // reload values are never written back as user edits.
            if (this.editorFacade.IsLoading)
            {
                return;
            }

            // Writes only when the view's own object may be modified; permissions on referenced or
            // grouped tracks are not checked here.
            if (Common.HasPermission(_nProjectHandle, _objectGuid, ObjectPermissionKind.Modify))
            {
                editorFacade.CamEditorSaveCamData();
            }
        }

        #region "IGenericView"

        /// <summary>
        /// Liest den in der Baumansicht ausgewaehlten Track aus der ElreVia Datenbank und wird bspw. fuer den ExceptionDialog verwendet.
        /// </summary>
        /// <returns>Gibt den Track als IMetaObject zurueck.</returns>
        public IMetaObject GetObjectToRead()
        {
            // The object is fetched only once and then served from the cache until SetObject or
            // Reload clears it; with no project handle assigned yet the result is null.
            if (_metaObject == null && _nProjectHandle != -1)
            {
                _metaObject = SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            }

            return _metaObject;
        }

        /// <summary>
        /// Liest den in der Baumansicht ausgewaehlten Track aus der ElreVia Datenbank.
        /// </summary>
        /// <returns>Gibt den Track als IMetaObject zurueck.</returns>
        public IMetaObject GetObjectToModify()
        {
            // Returns null without modify permission and on any exception, so every caller must
            // check for null before writing.
            if (!Common.HasPermission(this._nProjectHandle, this._objectGuid, ObjectPermissionKind.Modify))
            {
                return null;
            }

            try
            {
                // A cached object that is already checked out for modification is reused;
                // otherwise a writable copy is requested and stored as the new cache, which
                // GetObjectToRead then returns too.
                if (this._metaObject == null || !SystemInstances.ObjectMgr.IsObjectToModify(this._metaObject))
                {
                    this._metaObject = SystemInstances.ObjectMgr.GetObjectToModify(this._nProjectHandle, _objectGuid);
                    return this._metaObject;
                }
                else
                {
                    return this._metaObject;
                }
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region "IMetaObject"
        /// <summary>
        /// Gets ProjectHandle.
        /// </summary>
        public int ProjectHandle
        {
            get { return this._nProjectHandle; }
        }

        /// <summary>
        /// Gets ObjectGuid.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }
        #endregion

        #region "IEditor"

        /// <summary>
        /// Notifies the editor to mark a text area with the highlighting mode idTag.
        /// </summary>
        /// <param name="nPosition"> The start position of the text area. </param>
        /// <param name="nLength"> The length of the text area. </param>
        /// <param name="tag"> The identification of the highlighting mode. </param>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        /// <summary>
        /// Notifies the editor to reset the highlighting mode idTag.
        /// </summary>
        /// <param name="tag"> The identification of the highlighting mode. </param>
        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// Notifies the editor to select the specified text area.
        /// </summary>
        /// <remarks> Not required since no editor functions can be accessed by the code generator. If you regard
        /// this interface method as superfluous, flag it with a DelegatedException attribute and do a dummy
        /// implementation. </remarks>
        /// <param name="nPosition"> The start position of the text area. </param>
        /// <param name="nLength"> The length of the text area. </param>
        public void Select(long nPosition, int nLength)
        {
        }

        /// <summary>
        /// Gets the selection of the editor.
        /// </summary>
        /// <remarks> Not required since no editor functions can be accessed by the code generator. If you regard
        /// this interface method as superfluous, flag it with a DelegatedException attribute and do a dummy
        /// implementation. </remarks>
        /// <param name="nPosition">Input Parameter</param>
        /// <param name="nLength">Input Parameter</param>
        public void GetSelection(out long nPosition, out int nLength)
        {
            // The editor has no text selection, so the selection is always empty at position zero.
            nPosition = 0;
            nLength = 0;
        }

        /// <summary>
        /// Compares the two specified positions.
        /// </summary>
        /// <remarks> Not required since no editor functions can be accessed by the code generator. If you regard
        /// this interface method as superfluous, flag it with a DelegatedException attribute and do a dummy
        /// implementation. </remarks>
        /// <param name="nPosition1">First Position</param>
        /// <param name="nPosition2">Second Position</param>
        /// <returns>0 - Both positions are identical</returns>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            // Every pair of positions compares as equal because the editor has no text positions.
            return 0;
        }

        /// <summary>
        /// Returns a COM object that encapsulates this IEditor.
        /// </summary>
        /// <returns> Gets Editor. </returns>
        public IEditor Editor
        {
            // The view itself is the editor, which Equals relies on when it reads the other view's
            // project handle and object guid.
            get { return this; }
        }

        /// <summary>
        /// Returns wether a standardCommand should be enabled or not.
        /// </summary>
        /// <param name="commandGuid"> The command guid. </param>
        /// <returns> True if execution is possible. </returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard command is available while the facade has no cam editor control.
            if (!editorFacade.IsCamEditorControlExisting)
            {
                return false;
            }

            // Each known command guid maps to one facade flag; any other guid is reported as not
            // executable.
            if (commandGuid == Common.EDITUNDO)
            {
                return this.editorFacade.CanEditUndo;
            }

            if (commandGuid == Common.EDITREDO)
            {
                return this.editorFacade.CanEditRedo;
            }

            if (commandGuid == Common.EDITCUT)
            {
                return this.editorFacade.CanEditCut;
            }

            if (commandGuid == Common.EDITCOPY)
            {
                return this.editorFacade.CanEditCopy;
            }

            if (commandGuid == Common.EDITPASTE)
            {
                return this.editorFacade.CanEditPaste;
            }

            if (commandGuid == Common.EDITDELETE)
            {
                return this.editorFacade.CanEditDelete;
            }

            if (commandGuid == Common.EDITSELECTALL)
            {
                return this.editorFacade.CanEditSelectAll;
            }

            return false;
        }

        /// <summary>
        /// Executes the StandardCommand.
        /// </summary>
        /// <param name="commandGuid"> The command guid. </param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // The guid is compared against each command in turn and the matching facade action
            // runs; unknown guids do nothing. Unlike the query above, no check for an existing
            // control is made here.
            if (commandGuid == Common.EDITUNDO)
            {
                this.editorFacade.EditUndo();
            }

            if (commandGuid == Common.EDITREDO)
            {
                this.editorFacade.EditRedo();
            }

            if (commandGuid == Common.EDITCUT)
            {
                this.editorFacade.EditCut();
            }

            if (commandGuid == Common.EDITCOPY)
            {
                this.editorFacade.EditCopy();
            }

            if (commandGuid == Common.EDITPASTE)
            {
                this.editorFacade.EditPaste();
            }

            if (commandGuid == Common.EDITDELETE)
            {
                this.editorFacade.EditDelete();
            }

            if (commandGuid == Common.EDITSELECTALL)
            {
                this.editorFacade.EditSelectAll();
            }
        }
        #endregion

        /// <summary>
        /// Gets the Control property.
        /// </summary>
        /// <returns>The control to hold.</returns>
        public new Control Control
        {
            get
            {
                // When the facade has no interim control, the cam control is added to this view's
                // Controls and docked to fill it; the return value is the interim instance as read
                // after that step.
                if (this.editorFacade.InterimControlInstance == null)
                {
                    Control camEditorControl = this.editorFacade.CamControlInstance;
                    Controls.Add(camEditorControl);
                    camEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
                }

                return this.editorFacade.InterimControlInstance;
            }
        }

        /// <summary>
        /// Gets the ICamEditorControl and initializes the CamEditor.
        /// </summary>
        /// <returns>The CamEditorControl.</returns>
        protected Control CreateCamWrapperControl()
        {
            // Any exception while building the editor is caught below and replaced by the generic
            // error panel, so this method returns a control instead of throwing.
            try
            {
                var session = Common.UserManagement.GetSession(ProjectHandle);
                if (session != null)
                {
                    // Removing each handler before adding it keeps a single subscription when this
                    // method runs again, as it does from Reload after an error panel.
                    session.LoggedIn -= OnLoggedInChanged;
                    session.LoggedOut -= OnLoggedInChanged;
                    session.LoggedIn += OnLoggedInChanged;
                    session.LoggedOut += OnLoggedInChanged;
                }

                var objMgr = Common.ObjectManager;
                // Same remove-then-add pattern for property changes, so repeated builds do not
                // deliver each change twice.
                objMgr.ObjectPropertyModified -= OnObjectPropertyModified;
                objMgr.ObjectPropertyModified += OnObjectPropertyModified;

                // The object is read once per interface; the checks below take the first match in
                // the order cam track, tappet track, group, cam reference, tappet reference.
                ICamTrack camTrack = objMgr.GetObjectToRead(ProjectHandle, ObjectGuid).Object as ICamTrack;
                ITappetTrack tappetTrack = objMgr.GetObjectToRead(ProjectHandle, ObjectGuid).Object as ITappetTrack;
                ITrackGroup trackGroup = objMgr.GetObjectToRead(ProjectHandle, ObjectGuid).Object as ITrackGroup;

                ICamRef camRef = objMgr.GetObjectToRead(ProjectHandle, ObjectGuid).Object as ICamRef;
                ITappetRef tappetRef = objMgr.GetObjectToRead(ProjectHandle, ObjectGuid).Object as ITappetRef;

                var trackNameList = new List<string>();
                var visibleTappets = new List<int>();
                // Stays empty unless a view permission check fails; the empty value then selects
                // the generic error text for the panel.
                var errorString = string.Empty;

                #region Determine type of object and read its settings from ElreVia

                if (camTrack != null)
                {
                    // A track with null or empty file content is created as a new, initialized
                    // cam; for references and groups this is always false.
                    bool initCam = (camTrack.FileContent == null) || (camTrack.FileContent.Length == 0);

                    // The control is created with the modify permission of the edited object and
                    // the current online state.
                    this.editorFacade.CamEditorCreateNew(TrackType.Cam, Common.HasPermission(ProjectHandle, this.ObjectGuid, ObjectPermissionKind.Modify), initCam, this.IsOnline, CamPlugInFacade.Instance);
                    CamTrackEditorDataObject camTrackEditorDataObject = new CamTrackEditorDataObject(this.ProjectHandle, this.ObjectGuid);

                    // The point-count warning is added at most once per object, guarded by
                    // IsMessageDisplayed.
                    if (camTrackEditorDataObject.IsDataModelPointBased && camTrackEditorDataObject.IsPointAmountExceeded)
                    {
                        if (!Common.IsMessageDisplayed(this.ProjectHandle, this.ObjectGuid))
                        {
                            SystemInstances.MessageStorage.AddMessage(Common.GetMessageCategory(), Common.CreateWarningMessage(Resources.WarningPointCountExceeded, this.ProjectHandle, this.ObjectGuid));
                        }
                    }

                    // The data object is passed to the handler, so cam tracks are loaded and saved
                    // through it.
                    this.editorFacade.AddDataStorageHandler(new DataStorageHandler(this.ProjectHandle, this.ObjectGuid, this, camTrackEditorDataObject));
                    // A single cam track has no tappet tracks, so the visible tappet list and
                    // track name list stay empty and the tappet count is zero.
                    this.editorFacade.CamEditorSetMeasureSystemParameters(camTrack.Name, camTrack.XMinRange, camTrack.XMaxRange, camTrack.XUnit, camTrack.YMinRange, camTrack.YMaxRange, camTrack.YUnit, (DataModel)camTrack.DataModel, (PointDistribution)camTrack.PointDistribution, camTrack.AmountOfPoints, camTrack.MaxSegments, visibleTappets, 0, trackNameList, camTrack.ReferenceVelocity);

                    ITrackSetting trackSetting = camTrack;
                    // if all actual range values are still 0, then no motion settings have been set
                    if (camTrack.XScaleActualRangeMin.Equals(0) && camTrack.XScaleActualRangeMax.Equals(0) && camTrack.YScaleActualRangeMin.Equals(0) && camTrack.YScaleActualRangeMax.Equals(0))
                    {
                        // then set actual range values to min and max value of the corresponding axis from Measuring system
                        camTrack.XScaleActualRangeMin = Convert.ToSingle(camTrack.XMinRange);
                        camTrack.XScaleActualRangeMax = Convert.ToSingle(camTrack.XMaxRange);
                        camTrack.YScaleActualRangeMin = Convert.ToSingle(camTrack.YMinRange);
                        camTrack.YScaleActualRangeMax = Convert.ToSingle(camTrack.YMaxRange);
                    }

                    // Visible tappet tracks are passed as null because a cam track alone has none.
                    this.editorFacade.CamEditorSetMotionSettings(trackSetting.TimeBasedHorizontalScaling, (VerticalScaling)trackSetting.VerticalScaling, trackSetting.MotionProfileTrackVisibility, trackSetting.DerivationTrackVisibility, trackSetting.TappetTrackVisibility, null, camTrack.ProfileVisibility, camTrack.InnerSplitterDistance, camTrack.OuterSplitterDistance, camTrack.XScaleActualRangeMin, camTrack.XScaleActualRangeMax, camTrack.YScaleActualRangeMin, camTrack.YScaleActualRangeMax, trackSetting.TableViewColumnVisibililty);
                    // Only directly edited cam and tappet tracks get a watch list; for references
                    // and groups it stays as it was.
                    this.PreparePropertyModifierWatchList(this.ProjectHandle, this.ObjectGuid);
                }
                else if (tappetTrack != null)
                {
                    // The single tappet track contributes its maximum tappet count and name, and
                    // its measure system is given a fixed vertical range of 0 to 1 with one tappet
                    // track.
                    visibleTappets.Add(tappetTrack.MaxTappets);
                    trackNameList.Add(tappetTrack.Name);

                    bool initCam = (tappetTrack.FileContent == null) || (tappetTrack.FileContent.Length == 0);

                    this.editorFacade.CamEditorCreateNew(TrackType.Tappet, Common.HasPermission(ProjectHandle, this.ObjectGuid, ObjectPermissionKind.Modify), initCam, this.IsOnline, CamPlugInFacade.Instance);

                    this.editorFacade.AddDataStorageHandler(new DataStorageHandler(this.ProjectHandle, this.ObjectGuid, this));
                    this.editorFacade.CamEditorSetMeasureSystemParameters(tappetTrack.Name, tappetTrack.XMinRange, tappetTrack.XMaxRange, tappetTrack.XUnit, 0, 1, string.Empty, DataModel.ValueBased, PointDistribution.Equidistant, 0, 0, visibleTappets, 1, trackNameList, tappetTrack.ReferenceVelocity);

                    ITrackSetting trackSetting = tappetTrack;
                    // if all actual range values are still 0, then no motion settings have been set
                    if ((trackSetting.XScaleActualRangeMin == 0) && (trackSetting.XScaleActualRangeMax == 0) && (trackSetting.YScaleActualRangeMin == 0) && (trackSetting.YScaleActualRangeMax == 0))
                    {
                        // then set actual range values to min and max value of the corresponding axis from Measuring system
                        trackSetting.XScaleActualRangeMin = Convert.ToSingle(tappetTrack.XMinRange);
                        trackSetting.XScaleActualRangeMax = Convert.ToSingle(tappetTrack.XMaxRange);
                    }

                    // Profile visibility 0 and splitter distances -1 are passed for tappet tracks
                    // instead of stored values.
                    this.editorFacade.CamEditorSetMotionSettings(trackSetting.TimeBasedHorizontalScaling, (VerticalScaling)trackSetting.VerticalScaling, trackSetting.MotionProfileTrackVisibility, trackSetting.DerivationTrackVisibility, trackSetting.TappetTrackVisibility, null, 0, -1, -1, trackSetting.XScaleActualRangeMin, trackSetting.XScaleActualRangeMax, trackSetting.YScaleActualRangeMin, trackSetting.YScaleActualRangeMax, trackSetting.TableViewColumnVisibililty);
                    this.PreparePropertyModifierWatchList(this.ProjectHandle, this.ObjectGuid);
                }
                else if (trackGroup != null)
                {
                    // When the first cam track cannot be read, nothing is created and the generic
                    // error panel is shown below.
                    var camMetaObject = objMgr.GetObjectToRead(ProjectHandle, trackGroup.CamTrackGuids[0]);
                    if (camMetaObject != null)
                    {
                        if (Common.HasPermission(ProjectHandle, trackGroup.CamTrackGuids[0], ObjectPermissionKind.View) && CheckTappetTracksViewGranted(ProjectHandle, trackGroup.TappetTrackGuids))
                        {
                            bool accessToModify = Common.HasPermission(ProjectHandle, this.ObjectGuid, ObjectPermissionKind.Modify);
                            // Group editors open as cam editors and never start as new, empty
                            // cams.
                            this.editorFacade.CamEditorCreateNew(TrackType.Cam, accessToModify, false, this.IsOnline, CamPlugInFacade.Instance);
                            CamTrackEditorDataObject camTrackEditorDataObject = new CamTrackEditorDataObject(this.ProjectHandle, trackGroup.CamTrackGuids[0]);

                            if (camTrackEditorDataObject.IsDataModelPointBased && camTrackEditorDataObject.IsPointAmountExceeded)
                            {
                                if (!Common.IsMessageDisplayed(this.ProjectHandle, trackGroup.CamTrackGuids[0]))
                                {
                                    SystemInstances.MessageStorage.AddMessage(Common.GetMessageCategory(), Common.CreateWarningMessage(Resources.WarningPointCountExceeded, this.ProjectHandle, trackGroup.CamTrackGuids[0]));
                                }
                            }

                            this.editorFacade.AddDataStorageHandler(new DataStorageHandler(this.ProjectHandle, trackGroup.CamTrackGuids[0], this, camTrackEditorDataObject));

                            // Modify access is narrowed track by track: once any cam or tappet
                            // track denies modification, later checks are skipped and the editor
                            // stays read-only.
                            if (this.editorFacade.CamEditorHasAccessToModify)
                            {
                                this.editorFacade.CamEditorHasAccessToModify = Common.HasPermission(this.ProjectHandle, trackGroup.CamTrackGuids[0], ObjectPermissionKind.Modify);
                            }

                            foreach (var trackReference in trackGroup.TappetTrackGuids)
                            {
                                var tappetMetaObject = objMgr.GetObjectToRead(ProjectHandle, trackReference);
                                var currentTappetTrack = tappetMetaObject.Object as ITappetTrack;
                                if (currentTappetTrack != null)
                                {
                                    trackNameList.Add(currentTappetTrack.Name);
                                    visibleTappets.Add(currentTappetTrack.MaxTappets);
                                    if (this.editorFacade.CamEditorHasAccessToModify)
                                    {
                                        this.editorFacade.CamEditorHasAccessToModify = Common.HasPermission(this.ProjectHandle, currentTappetTrack.MetaObject.ObjectGuid, ObjectPermissionKind.Modify);
                                    }
                                }

                                // Tappet handlers follow the cam handler in group order, the
                                // layout that HasTracksChanged expects when Reload compares them.
                                this.editorFacade.AddDataStorageHandler(new DataStorageHandler(this.ProjectHandle, trackReference, this));

                                // to display the contextmenutitle "add tappet"
                                this.editorFacade.CamEditorTrackFileType = TrackType.Tappet;
                            }

                            objMgr.ObjectPropertyModified -= OnObjectPropertyModified;
                            objMgr.ObjectPropertyModified += OnObjectPropertyModified;

                            var camTrackToShow = camMetaObject.Object as ICamTrack;
                            if (camTrackToShow != null)
                            {
                                // For groups the tappet count, the collected names and limits, and
                                // the group's reference velocity are passed instead of the cam
                                // track's own velocity.
                                this.editorFacade.CamEditorSetMeasureSystemParameters(camTrackToShow.Name, camTrackToShow.XMinRange, camTrackToShow.XMaxRange, camTrackToShow.XUnit, camTrackToShow.YMinRange, camTrackToShow.YMaxRange, camTrackToShow.YUnit, (DataModel)camTrackToShow.DataModel, (PointDistribution)camTrackToShow.PointDistribution, camTrackToShow.AmountOfPoints, camTrackToShow.MaxSegments, visibleTappets, trackGroup.TappetTrackGuids.Count, trackNameList, trackGroup.ReferenceVelocity);

                                // if all actual range values are still 0, then no motion settings have been set
                                if ((trackGroup.XScaleActualRangeMin == 0) && (trackGroup.XScaleActualRangeMax == 0) && (trackGroup.YScaleActualRangeMin == 0) && (trackGroup.YScaleActualRangeMax == 0))
                                {
                                    // then set actual range values to min and max value of the corresponding axis from Measuring system
                                    trackGroup.XScaleActualRangeMin = Convert.ToSingle(camTrackToShow.XMinRange);
                                    trackGroup.XScaleActualRangeMax = Convert.ToSingle(camTrackToShow.XMaxRange);
                                    trackGroup.YScaleActualRangeMin = Convert.ToSingle(camTrackToShow.YMinRange);
                                    trackGroup.YScaleActualRangeMax = Convert.ToSingle(camTrackToShow.YMaxRange);
                                }
                            }

                            // Groups pass their stored visible tappet tracks and a second column
                            // visibility value for the tappet table.
                            this.editorFacade.CamEditorSetMotionSettings(trackGroup.TimeBasedHorizontalScaling, (VerticalScaling)trackGroup.VerticalScaling, trackGroup.MotionProfileTrackVisibility, trackGroup.DerivationTrackVisibility, trackGroup.TappetTrackVisibility, trackGroup.VisibleTappetTracks, trackGroup.ProfileVisibility, trackGroup.InnerSplitterDistance, trackGroup.OuterSplitterDistance, trackGroup.XScaleActualRangeMin, trackGroup.XScaleActualRangeMax, trackGroup.YScaleActualRangeMin, trackGroup.YScaleActualRangeMax, trackGroup.TableViewColumnVisibililty, trackGroup.TappetTableViewColumnVisibililty);
                        }
                        else
                        {
                            // An access error is recorded instead of throwing, so the panel below
                            // shows the access message rather than the generic one.
                            errorString = Resources.ViewAccessError;
                        }
                    }
                }
                else if (camRef != null)
                {
                    // An empty target guid is never looked up; the reference then ends without a
                    // control and the generic error panel appears.
                    var curveTrackMetaObject = camRef.CurveTrackGuid != Guid.Empty ? objMgr.GetObjectToRead(ProjectHandle, camRef.CurveTrackGuid) : null;
                    if (curveTrackMetaObject != null)
                    {
                        if (Common.HasPermission(ProjectHandle, camRef.CurveTrackGuid, ObjectPermissionKind.View))
                        {
                            this.editorFacade.CamEditorCreateNew(TrackType.Cam, Common.HasPermission(ProjectHandle, this.ObjectGuid, ObjectPermissionKind.Modify), false, this.IsOnline, CamPlugInFacade.Instance);
                            // The handler is registered for the referenced curve track, so edits
                            // are saved to the target track and not to the reference.
                            this.editorFacade.AddDataStorageHandler(new DataStorageHandler(this.ProjectHandle, camRef.CurveTrackGuid, this, new CamTrackEditorDataObject(this.ProjectHandle, camRef.CurveTrackGuid)));

                            var camTrackToShow = curveTrackMetaObject.Object as ICamTrack;
                            objMgr.ObjectPropertyModified -= OnObjectPropertyModified;
                            objMgr.ObjectPropertyModified += OnObjectPropertyModified;

                            if (camTrackToShow != null)
                            {
                                this.editorFacade.CamEditorSetMeasureSystemParameters(camTrackToShow.Name, camTrackToShow.XMinRange, camTrackToShow.XMaxRange, camTrackToShow.XUnit, camTrackToShow.YMinRange, camTrackToShow.YMaxRange, camTrackToShow.YUnit, (DataModel)camTrackToShow.DataModel, (PointDistribution)camTrackToShow.PointDistribution, camTrackToShow.AmountOfPoints, camTrackToShow.MaxSegments, visibleTappets, 0, trackNameList, camTrackToShow.ReferenceVelocity);

                                // Modify access is lowered when the referenced track itself cannot
                                // be modified, even if the reference can.
                                if (this.editorFacade.CamEditorHasAccessToModify)
                                {
                                    this.editorFacade.CamEditorHasAccessToModify = Common.HasPermission(camTrackToShow.MetaObject.ProjectHandle, camTrackToShow.MetaObject.ObjectGuid, ObjectPermissionKind.Modify);
                                }

                                // if all actual range values are still 0, then no motion settings have been set
                                if ((camRef.XScaleActualRangeMin == 0) && (camRef.XScaleActualRangeMax == 0) && (camRef.YScaleActualRangeMin == 0) && (camRef.YScaleActualRangeMax == 0))
                                {
                                    // then set actual range values to min and max value of the corresponding axis from Measuring system
                                    camRef.XScaleActualRangeMin = Convert.ToSingle(camTrackToShow.XMinRange);
                                    camRef.XScaleActualRangeMax = Convert.ToSingle(camTrackToShow.XMaxRange);
                                    camRef.YScaleActualRangeMin = Convert.ToSingle(camTrackToShow.YMinRange);
                                    camRef.YScaleActualRangeMax = Convert.ToSingle(camTrackToShow.YMaxRange);
                                }
                            }

                            this.editorFacade.CamEditorSetMotionSettings(camRef.TimeBasedHorizontalScaling, (VerticalScaling)camRef.VerticalScaling, camRef.MotionProfileTrackVisibility, camRef.DerivationTrackVisibility, camRef.TappetTrackVisibility, null, camRef.ProfileVisibility, camRef.InnerSplitterDistance, camRef.OuterSplitterDistance, camRef.XScaleActualRangeMin, camRef.XScaleActualRangeMax, camRef.YScaleActualRangeMin, camRef.YScaleActualRangeMax, camRef.TableViewColumnVisibililty);
                        }
                        else
                        {
                            errorString = Resources.ViewAccessError;
                        }
                    }
                }
                else if (tappetRef != null)
                {
                    // Tappet references mirror cam references with tappet parameters: fixed
                    // vertical range 0 to 1, one tappet track, no profile visibility and splitter
                    // distances of -1.
                    var tappetTrackMetaObject = tappetRef.TappetTrackGuid != Guid.Empty ? objMgr.GetObjectToRead(ProjectHandle, tappetRef.TappetTrackGuid) : null;
                    if (tappetTrackMetaObject != null)
                    {
                        if (Common.HasPermission(ProjectHandle, tappetRef.TappetTrackGuid, ObjectPermissionKind.View))
                        {
                            this.editorFacade.CamEditorCreateNew(TrackType.Tappet, Common.HasPermission(ProjectHandle, this.ObjectGuid, ObjectPermissionKind.Modify), false, this.IsOnline, CamPlugInFacade.Instance);
                            this.editorFacade.AddDataStorageHandler(new DataStorageHandler(this.ProjectHandle, tappetRef.TappetTrackGuid, this));

                            var tappetTrackToShow = tappetTrackMetaObject.Object as ITappetTrack;
                            objMgr.ObjectPropertyModified -= OnObjectPropertyModified;
                            objMgr.ObjectPropertyModified += OnObjectPropertyModified;

                            if (tappetTrackToShow != null)
                            {
                                visibleTappets.Add(tappetTrackToShow.MaxTappets);
                                trackNameList.Add(tappetTrackToShow.Name);
                                this.editorFacade.CamEditorSetMeasureSystemParameters(tappetTrackToShow.Name, tappetTrackToShow.XMinRange, tappetTrackToShow.XMaxRange, tappetTrackToShow.XUnit, 0, 1, string.Empty, DataModel.ValueBased, PointDistribution.Equidistant, 0, 0, visibleTappets, 1, trackNameList, tappetTrackToShow.ReferenceVelocity);

                                if (this.editorFacade.CamEditorHasAccessToModify)
                                {
                                    this.editorFacade.CamEditorHasAccessToModify = Common.HasPermission(tappetTrackToShow.MetaObject.ProjectHandle, tappetTrackToShow.MetaObject.ObjectGuid, ObjectPermissionKind.Modify);
                                }

                                // if all actual range values are still 0, then no motion settings have been set
                                if ((tappetRef.XScaleActualRangeMin == 0) && (tappetRef.XScaleActualRangeMax == 0) && (tappetRef.YScaleActualRangeMin == 0) && (tappetRef.YScaleActualRangeMax == 0))
                                {
                                    // then set actual range values to min and max value of the corresponding axis from Measuring system
                                    tappetRef.XScaleActualRangeMin = Convert.ToSingle(tappetTrackToShow.XMinRange);
                                    tappetRef.XScaleActualRangeMax = Convert.ToSingle(tappetTrackToShow.XMaxRange);
                                }
                            }

                            this.editorFacade.CamEditorSetMotionSettings(tappetRef.TimeBasedHorizontalScaling, (VerticalScaling)tappetRef.VerticalScaling, tappetRef.MotionProfileTrackVisibility, tappetRef.DerivationTrackVisibility, tappetRef.TappetTrackVisibility, null, 0, -1, -1, tappetRef.XScaleActualRangeMin, tappetRef.XScaleActualRangeMax, tappetRef.YScaleActualRangeMin, tappetRef.YScaleActualRangeMax, tappetRef.TableViewColumnVisibililty);
                        }
                        else
                        {
                            errorString = Resources.ViewAccessError;
                        }
                    }
                }
                #endregion

                // Callbacks and online handlers are attached only when a real editor exists; the
                // online handlers are removed again in OnHandleDestroyed.
                if (this.editorFacade.IsCamEditorControlExisting)
                {
                    SystemInstances.OnlineMgr.AfterApplicationLogin += OnlineMgr_AfterApplicationLogin;
                    SystemInstances.OnlineMgr.AfterApplicationLogout += OnlineMgr_AfterApplicationLogout;

                    // These callbacks are the only path by which changes made in the control reach
                    // the host's object storage.
                    this.editorFacade.CamEditorInitializeInstance(this.OnMotionSettingChanged, this.OnProfileVisibilityChanged, this.CamEditorControl_HandleDestroyed, this.OnPropertyUpdated, this.IsOnline);
                }
                else
                {
                    // Shows the access message when a permission check failed, otherwise the
                    // generic error text.
                    this.editorFacade.DisplayErrorPanel(errorString == string.Empty ? Resources.ErrorPanel : errorString);
                }
            }
            catch (Exception)
            {
                this.editorFacade.DisplayErrorPanel(Resources.ErrorPanel);
            }

            // Returns the interim control in both the success and error cases, so the caller
            // always receives what the facade currently displays.
            return this.editorFacade.InterimControlInstance;
        }

        /// <summary>
        /// Returns true when every guid is viewable and also for an empty list; it stops at the
        /// first guid without view permission.
        /// </summary>
        private bool CheckTappetTracksViewGranted(int ProjectHandle, List<Guid> list)
        {
            foreach (var elem in list)
            {
                if (!Common.HasPermission(ProjectHandle, elem, ObjectPermissionKind.View))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs when the cam control's handle is destroyed and drops the session and property
        /// subscriptions made in CreateCamWrapperControl.
        /// </summary>
        private void CamEditorControl_HandleDestroyed(object sender, EventArgs e)
        {
            Common.UserManagement.GetSession(ProjectHandle).LoggedIn -= OnLoggedInChanged;
            Common.UserManagement.GetSession(ProjectHandle).LoggedOut -= OnLoggedInChanged;
            Common.ObjectManager.ObjectPropertyModified -= OnObjectPropertyModified;
        }

        /// <summary>
        /// Writes a single view setting reported by the control into the object's stored settings;
        /// without a writable object, for lack of permission or on an error, the change is dropped.
        /// </summary>
        private void OnMotionSettingChanged(object sender, MotionSettingChangedFacadeEventArgs e)
        {
            IMetaObject metaObject = this.GetObjectToModify();
            if (metaObject == null)
            {
                return;
            }

            try
            {
                // Single tracks and references store settings through ITrackSetting; groups use
                // ITrackGroupSetting, which also has visible tappet tracks and a separate tappet
                // table column setting.
                if (this.editorFacade.CamEditorTrackFileType != TrackType.TrackGroup)
                {
                    ITrackSetting track = metaObject.Object as ITrackSetting;
                    if (track == null)
                    {
                        return;
                    }

                    // Each case casts PropertyValue to the type its property needs; a value of
                    // another type throws InvalidCastException after the finally has released the
                    // object. Unknown property names write nothing.
                    switch (e.PropertyName)
                    {
                        case "HorizontalScaling":
                            {
                                track.TimeBasedHorizontalScaling = (bool)e.PropertyValue;
                                Common.ObjectManager.SetObject(track.MetaObject, true, this);
                                break;
                            }

                        case "VerticalScaling":
                            {
                                track.VerticalScaling = (int)e.PropertyValue;
                                Common.ObjectManager.SetObject(track.MetaObject, true, this);
                                break;
                            }

                        case "MotionProfileTrackVisibility":
                            {
                                track.MotionProfileTrackVisibility = (bool)e.PropertyValue;
                                Common.ObjectManager.SetObject(track.MetaObject, true, this);
                                break;
                            }

                        case "DerivationTrackVisibility":
                            {
                                track.DerivationTrackVisibility = (bool)e.PropertyValue;
                                Common.ObjectManager.SetObject(track.MetaObject, true, this);
                                break;
                            }

                        case "TappetTrackVisibility":
                            {
                                track.TappetTrackVisibility = (bool)e.PropertyValue;
                                Common.ObjectManager.SetObject(track.MetaObject, true, this);
                                break;
                            }

                        case "InnerSplitterDistance":
                            {
                                track.InnerSplitterDistance = (int)e.PropertyValue;
                                Common.ObjectManager.SetObject(track.MetaObject, true, this);
                                break;
                            }

                        case "OuterSplitterDistance":
                            {
                                track.OuterSplitterDistance = (int)e.PropertyValue;
                                Common.ObjectManager.SetObject(track.MetaObject, true, this);
                                break;
                            }

                        // Both table column events write the same setting for single tracks, since
                        // these objects have only one column visibility value.
                        case "TableViewColumn":
                        case "TappetTableViewColumn":
                            {
                                track.TableViewColumnVisibililty = (int)e.PropertyValue;
                                Common.ObjectManager.SetObject(track.MetaObject, true, this);
                                break;
                            }

                        case "ZoomSettings":
                            {
                                // The dictionary maps an axis key to [min, max]. Example: {"X":
                                // [10, 90]} sets the visible X range to 10 to 90 and leaves Y
                                // unchanged; a missing key leaves that axis as stored.
                                Dictionary<string, List<float>> ZoomFactors = (Dictionary<string, List<float>>)e.PropertyValue;
                                if (ZoomFactors.ContainsKey("X"))
                                {
                                    track.XScaleActualRangeMin = ZoomFactors["X"][0];
                                    track.XScaleActualRangeMax = ZoomFactors["X"][1];
                                }

                                if (ZoomFactors.ContainsKey("Y"))
                                {
                                    track.YScaleActualRangeMin = ZoomFactors["Y"][0];
                                    track.YScaleActualRangeMax = ZoomFactors["Y"][1];
                                }
                                Common.ObjectManager.SetObject(track.MetaObject, true, this);
                                break;
                            }

                        case "ActualRange":
                            {
                                // Actual range updates use the same dictionary layout as zoom
                                // settings and are stored in the same four fields.
                                Dictionary<string, List<float>> ActualRange = (Dictionary<string, List<float>>)e.PropertyValue;
                                if (ActualRange.ContainsKey("X"))
                                {
                                    track.XScaleActualRangeMin = ActualRange["X"][0];
                                    track.XScaleActualRangeMax = ActualRange["X"][1];
                                }

                                if (ActualRange.ContainsKey("Y"))
                                {
                                    track.YScaleActualRangeMin = ActualRange["Y"][0];
                                    track.YScaleActualRangeMax = ActualRange["Y"][1];
                                }

                                Common.ObjectManager.SetObject(track.MetaObject, true, this);
                                break;
                            }
                    }
                }
                else
                {
                    ITrackGroupSetting trackGroup = metaObject.Object as ITrackGroupSetting;
                    if (trackGroup == null)
                    {
                        return;
                    }

                    switch (e.PropertyName)
                    {
                        case "HorizontalScaling":
                            {
                                trackGroup.TimeBasedHorizontalScaling = (bool)e.PropertyValue;
                                Common.ObjectManager.SetObject(trackGroup.MetaObject, true, this);
                                break;
                            }

                        case "VerticalScaling":
                            {
                                trackGroup.VerticalScaling = (int)e.PropertyValue;
                                Common.ObjectManager.SetObject(trackGroup.MetaObject, true, this);
                                break;
                            }

                        case "MotionProfileTrackVisibility":
                            {
                                trackGroup.MotionProfileTrackVisibility = (bool)e.PropertyValue;
                                Common.ObjectManager.SetObject(trackGroup.MetaObject, true, this);
                                break;
                            }

                        case "DerivationTrackVisibility":
                            {
                                trackGroup.DerivationTrackVisibility = (bool)e.PropertyValue;
                                Common.ObjectManager.SetObject(trackGroup.MetaObject, true, this);
                                break;
                            }

                        case "TappetTrackVisibility":
                            {
                                trackGroup.TappetTrackVisibility = (bool)e.PropertyValue;
                                Common.ObjectManager.SetObject(trackGroup.MetaObject, true, this);
                                break;
                            }

                        case "VisibleTappetTracks":
                            {
                                // Groups store which tappet tracks are visible as an int array
                                // taken directly from the event.
                                trackGroup.VisibleTappetTracks = (int[])e.PropertyValue;
                                Common.ObjectManager.SetObject(trackGroup.MetaObject, true, this);
                                break;
                            }

                        case "InnerSplitterDistance":
                            {
                                trackGroup.InnerSplitterDistance = (int)e.PropertyValue;
                                Common.ObjectManager.SetObject(trackGroup.MetaObject, true, this);
                                break;
                            }

                        case "OuterSplitterDistance":
                            {
                                trackGroup.OuterSplitterDistance = (int)e.PropertyValue;
                                Common.ObjectManager.SetObject(trackGroup.MetaObject, true, this);
                                break;
                            }

                        case "TableViewColumn":
                            {
                                trackGroup.TableViewColumnVisibililty = (int)e.PropertyValue;
                                Common.ObjectManager.SetObject(trackGroup.MetaObject, true, this);
                                break;
                            }

                        case "TappetTableViewColumn":
                            {
                                trackGroup.TappetTableViewColumnVisibililty = (int)e.PropertyValue;
                                Common.ObjectManager.SetObject(trackGroup.MetaObject, true, this);
                                break;
                            }

                        case "ZoomSettings":
                            {
                                Dictionary<string, List<float>> ZoomFactors = (Dictionary<string, List<float>>)e.PropertyValue;
                                if (ZoomFactors.ContainsKey("X"))
                                {
                                    trackGroup.XScaleActualRangeMin = ZoomFactors["X"][0];
                                    trackGroup.XScaleActualRangeMax = ZoomFactors["X"][1];
                                }

                                if (ZoomFactors.ContainsKey("Y"))
                                {
                                    trackGroup.YScaleActualRangeMin = ZoomFactors["Y"][0];
                                    trackGroup.YScaleActualRangeMax = ZoomFactors["Y"][1];
                                }
                                Common.ObjectManager.SetObject(trackGroup.MetaObject, true, this);
                                break;
                            }

                        case "ActualRange":
                            {
                                Dictionary<string, List<float>> ActualRange = (Dictionary<string, List<float>>)e.PropertyValue;
                                if (ActualRange.ContainsKey("X"))
                                {
                                    trackGroup.XScaleActualRangeMin = ActualRange["X"][0];
                                    trackGroup.XScaleActualRangeMax = ActualRange["X"][1];
                                }

                                if (ActualRange.ContainsKey("Y"))
                                {
                                    trackGroup.YScaleActualRangeMin = ActualRange["Y"][0];
                                    trackGroup.YScaleActualRangeMax = ActualRange["Y"][1];
                                }

                                Common.ObjectManager.SetObject(trackGroup.MetaObject, true, this);
                                break;
                            }
                    }
                }
            }
            finally
            {
                // A still checked-out object is released without saving, on every exit path
                // including the early returns above.
                if (metaObject.IsToModify)
                {
                    Common.ObjectManager.SetObject(metaObject, false, this);
                }
            }
        }

        private void OnProfileVisibilityChanged(object sender, ProfileVisibilityChangedFacadeEventArgs e)
        {
            IMetaObject metaObject = this.GetObjectToModify();
            if (metaObject == null)
            {
                return;
            }

            try
            {
                // Builds a flag set from the three booleans. Example: velocity and jerk on,
                // acceleration off gives HasVelocity | HasJerk, stored as an int.
                ProfileVisibilities profileVisibilities = 0;
                profileVisibilities = e.Velocity ? profileVisibilities | ProfileVisibilities.HasVelocity : profileVisibilities;
                profileVisibilities = e.Acceleration ? profileVisibilities | ProfileVisibilities.HasAcceleration : profileVisibilities;
                profileVisibilities = e.Jerk ? profileVisibilities | ProfileVisibilities.HasJerk : profileVisibilities;

                // Tappet editors have no motion profile, so for them the change is not stored.
                if (this.editorFacade.CamEditorTrackFileType != TrackType.Tappet)
                {
                    ITrackSetting track = metaObject.Object as ITrackSetting;
                    if (track != null)
                    {
                        track.ProfileVisibility = (int)profileVisibilities;
                        Common.ObjectManager.SetObject(track.MetaObject, true, this);
                    }
                }
            }
            finally
            {
                if (metaObject.IsToModify)
                {
                    Common.ObjectManager.SetObject(metaObject, false, this);
                }
            }
        }

        /// <summary>
        /// Runs on login and logout in the project session. Modify access is recomputed, the editor
        /// is reloaded, and all editors of this object are reloaded too.
        /// </summary>
        private void OnLoggedInChanged(object sender, UserEventArgs e)
        {
            bool hasAccessToModify = Common.HasPermission(this.ProjectHandle, this.ObjectGuid, ObjectPermissionKind.Modify);
            if (_metaObject != null)
            {
                // References and groups may only be edited when their target tracks may be
                // modified as well.
                if (_metaObject.Object is ICamRef || _metaObject.Object is ITappetRef || _metaObject.Object is ITrackGroup)
                {
                    hasAccessToModify = hasAccessToModify && this.CheckAccessOfDependentObjects();
                }
            }

            if (this.editorFacade.CamEditorControlExists)
            {
                this.editorFacade.CamEditorHasAccessToModify = hasAccessToModify;
            }

            this.Reload();
            Common.ReloadEditors(this.ProjectHandle, this.ObjectGuid);
        }

        /// <summary>
        /// Expects _metaObject to be set, which the caller checks. Returns true for objects of any
        /// other type and for groups with empty guid lists.
        /// </summary>
        private bool CheckAccessOfDependentObjects()
        {
            if (_metaObject.Object is ICamRef camRef)
            {
                return Common.HasPermission(this.ProjectHandle, camRef.CurveTrackGuid, ObjectPermissionKind.Modify);
            }

            if (_metaObject.Object is ITappetRef tappetRef)
            {
                return Common.HasPermission(this.ProjectHandle, tappetRef.TappetTrackGuid, ObjectPermissionKind.Modify);
            }

            if (_metaObject.Object is ITrackGroup trackGroup)
            {
                foreach (var objectGuid in trackGroup.CamTrackGuids)
                {
                    if (!Common.HasPermission(this.ProjectHandle, objectGuid, ObjectPermissionKind.Modify))
                    {
                        return false;
                    }
                }

                foreach (var objectGuid in trackGroup.TappetTrackGuids)
                {
                    if (!Common.HasPermission(this.ProjectHandle, objectGuid, ObjectPermissionKind.Modify))
                    {
                        return false;
                    }
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// Called for property changes on any object in the project, so the watch list filters out
        /// objects unrelated to this editor.
        /// </summary>
        private void OnObjectPropertyModified(object sender, ObjectPropertyModifiedEventArgs e)
        {
            IMetaObject metaObject = Common.ObjectManager.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
            if (metaObject == null)
            {
                return;
            }

            // List.Contains compares with the meta object's Equals, so matching depends on how
            // IMetaObject defines equality.
            if (!_watchList.Contains(metaObject))
            {
                return;
            }

            // Only access property changes matter here; they can change the modify permission of
            // the edited object.
            if (e.NewProperty is IObjectAccessProperty)
            {
                editorFacade.CamEditorHasAccessToModify = Common.HasPermission(ProjectHandle, ObjectGuid, ObjectPermissionKind.Modify);
            }
        }

        /// <summary>
        /// Walks from the given object up its parent chain. Example: a track inside a folder inside
        /// an application yields [track, folder, application]. The list is cleared only on the
        /// first pass, and the walk stops at an empty parent guid or an unreadable object.
        /// </summary>
        private void PreparePropertyModifierWatchList(int projectHandle, Guid objectGuid, bool clear = true)
        {
            while (true)
            {
                if (clear)
                {
                    _watchList.Clear();
                }

                var metaObject = Common.ObjectManager.GetObjectToRead(projectHandle, objectGuid);
                if (metaObject == null)
                {
                    break;
                }

                _watchList.Add(metaObject);
                if (metaObject.ParentObjectGuid != Guid.Empty)
                {
                    objectGuid = metaObject.ParentObjectGuid;
                    clear = false;
                    continue;
                }

                break;
            }
        }
        #endregion

        #region "IView"

        /// <summary>
        /// Gets Panes.
        /// </summary>
        public Control[] Panes
        {
            // The view has no extra panes.
            get { return new Control[0]; }
        }

        /// <summary>
        /// Gets Caption.
        /// </summary>
        public string Caption
        {
            get
            {
                // Read fresh rather than from the cache, so a renamed object shows its new name;
                // the facade's editor name serves as a fallback.
                IMetaObject metaObject = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, this.ObjectGuid);
                if (metaObject == null)
                {
                    return this.editorFacade.CamEditorName;
                }

                return metaObject.Name;
            }
        }

        /// <summary>
        /// Gets Description.
        /// </summary>
        public string Description
        {
            get
            {
                // Same logic as Caption, so the description always equals the caption.
                IMetaObject metaObject = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, this.ObjectGuid);
                if (metaObject == null)
                {
                    return this.editorFacade.CamEditorName;
                }

                return metaObject.Name;
            }
        }

        /// <summary>
        /// Gets SmallIcon.
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                // The first matching interface picks the icon; an unknown or missing object gets
                // no icon.
                IMetaObject metaObject = GetObjectToRead();
                if (metaObject != null)
                {
                    if (metaObject.Object is ICamTrack) return Resources.CamTrack_16x16;
                    if (metaObject.Object is ITappetTrack) return  Resources.TappetTrack_16x16;
                    if (metaObject.Object is ITrackGroup) return  Resources.TrackGroup_16x16;
                    if (metaObject.Object is ICamRef) return  Resources.CamRef_16x16;
                    if (metaObject.Object is ITappetRef) return Resources.TappetRef_16x16;
                }
                return null;
            }
        }

        /// <summary>
        /// Ermittelt das zu dem im Editor geoeffneten Track gehoerige Icon und gibt es an ElreVia zum Anzeigen im Editorfenster zurueck.
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
                // Only tracks and groups get an icon here; references return null. The returned
                // resources are the same 16x16 icons used for the small icon.
                IMetaObject metaObject = GetObjectToRead();
                if (metaObject == null)
                {
                    return null;
                }

                if (metaObject.Object is ICamTrack)
                {
                    return Resources.CamTrack_16x16;
                }
                else if (metaObject.Object is ITappetTrack)
                {
                    return Resources.TappetTrack_16x16;
                }
                else if (metaObject.Object is ITrackGroup)
                {
                    return Resources.TrackGroup_16x16;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets DefaultDockingPosition.
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            // The view can only be docked as a document.
            get { return DockingPosition.Document; }
        }

        /// <summary>
        /// Gets PossibleDockingPositions.
        /// </summary>
        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Document; }
        }
        #endregion
        #endregion

        #region "Destructor"
        /// <summary>
        /// OnHandleDestoyed is an event handler for the handle destroyed event.
        /// </summary>
        /// <param name="e">Event parameter.</param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            // The facade stops online monitoring and the online handlers attached in
            // CreateCamWrapperControl are removed, so application login events no longer reach
            // this view.
            this.editorFacade.DeactivateOnlineMonitoring();
            SystemInstances.OnlineMgr.AfterApplicationLogin -= OnlineMgr_AfterApplicationLogin;
            SystemInstances.OnlineMgr.AfterApplicationLogout -= OnlineMgr_AfterApplicationLogout;
        }
        #endregion

        #region "Member variables"
        
        /// <summary>
        /// -1 marks a view that has not yet been given an object.
        /// </summary>
        private int _nProjectHandle = -1;

        private string _masterXPositionVariableName = string.Empty;
        #endregion
        #region Online Monitoring
        /// <summary>
        /// Name of the master position variable.
        /// </summary>
        public string MasterXPositionVariableName
        {
            get
            {
                return _masterXPositionVariableName;
            }

            set
            {
                // Every assignment re-registers when online, even with an unchanged name, because
                // the watch paths are derived from this name.
                _masterXPositionVariableName = value;
                if (IsOnline)
                {
                    RegisterOnlineMonitoring();
                }
            }
        }

        private bool IsOnline
        {
            get
            {
                // Without a cached meta object the view counts as offline, so nothing is
                // registered before the object is first read.
                if (_metaObject == null)
                {
                    return false;
                }

                // The online state belongs to the application that contains the object, not to the
                // object itself.
                IMetaObject objApplication = Common.FindParentApplication(_metaObject.ProjectHandle, this._metaObject.ObjectGuid);
                return objApplication != null && Common.IsOnline(this.ProjectHandle, objApplication.ObjectGuid);
            }
        }

        private void RegisterOnlineMonitoring()
        {
            try
            {
                // The facade decides, from the variable name, whether monitoring can start;
                // otherwise nothing is registered.
                if (!this.editorFacade.IsReadyForOnlineMonitoring(this.MasterXPositionVariableName))
                {
                    return;
                }

                // Existing watches are removed before new ones are created, so a repeated call
                // leaves one set of watches and handlers.
                if (_onlineVarRefActXPos != null || _onlineVarRefDataCrc != null || _onlineVarRefDataActive != null)
                {
                    UnregisterOnlineMonitoring();
                }

                string deviceName = Common.GetParentDeviceName(this.ProjectHandle, this.ObjectGuid);
                string applicationName = Common.GetParentApplicationName(this.ProjectHandle, this.ObjectGuid);
                string varName = MasterXPositionVariableName;
                // Example: device Dev, application App and variable Cam1 give
                // Dev.App.Cam1GVL.Cam1, to which each of the three member names below is appended.
                string camGVLPath = deviceName + "." + applicationName + "." + string.Format("{0}GVL", varName) + "." + varName;

                string referenceActualMasterPosition = camGVLPath + ".lrActXPos";
                string referenceDataCRC = camGVLPath + ".dwDataCRC";
                string referenceDataActive = camGVLPath + ".xDataActive";

                // Set when any of the three references cannot be resolved; watches already created
                // stay active, but the facade's monitoring is not started.
                bool isOnlineValueUnascertainable = false;

                IVarRef onlineReference = SystemInstances.LanguageModelMgr.GetVarReference(referenceActualMasterPosition);
                if (onlineReference != null)
                {
                    // Each watch is created, resumed, and then given its change handler.
                    _onlineVarRefActXPos = SystemInstances.OnlineMgr.CreateWatch(onlineReference);
                    _onlineVarRefActXPos.ResumeMonitoring();
                    _onlineVarRefActXPos.Changed += OnlineValueChangedActXPos;
                }
                else
                {
                    isOnlineValueUnascertainable = true;
                }

                onlineReference = SystemInstances.LanguageModelMgr.GetVarReference(referenceDataCRC);
                if (onlineReference != null)
                {
                    _onlineVarRefDataCrc = SystemInstances.OnlineMgr.CreateWatch(onlineReference);
                    _onlineVarRefDataCrc.ResumeMonitoring();
                    _onlineVarRefDataCrc.Changed += OnlineValueChangedDataCrc;
                }
                else
                {
                    isOnlineValueUnascertainable = true;
                }

                onlineReference = SystemInstances.LanguageModelMgr.GetVarReference(referenceDataActive);
                if (onlineReference != null)
                {
                    _onlineVarRefDataActive = SystemInstances.OnlineMgr.CreateWatch(onlineReference);
                    _onlineVarRefDataActive.ResumeMonitoring();
                    _onlineVarRefDataActive.Changed += OnlineValueChangedDataActive;
                }
                else
                {
                    isOnlineValueUnascertainable = true;
                }

                if (!isOnlineValueUnascertainable)
                {
                    this.editorFacade.StartOnlineMonitoring();
                }
            }
            catch (Exception)
            {
                // A failure anywhere in the setup leaves a warning instead of an exception.
                this.editorFacade.DisplayOnlineMonitoringWarning(Resources.MasterPositionValueUnascertainable);
            }
        }

        private void UnregisterOnlineMonitoring()
        {
            // The facade stops first; each watch then loses its handler, is suspended and set to
            // null, so a later registration starts from scratch.
            this.editorFacade.StopOnlineMonitoring();

            if (_onlineVarRefActXPos != null)
            {
                _onlineVarRefActXPos.Changed -= OnlineValueChangedActXPos;
                _onlineVarRefActXPos.SuspendMonitoring();
                _onlineVarRefActXPos = null;
            }

            if (_onlineVarRefDataCrc != null)
            {
                _onlineVarRefDataCrc.Changed -= OnlineValueChangedDataCrc;
                _onlineVarRefDataCrc.SuspendMonitoring();
                _onlineVarRefDataCrc = null;
            }

            if (_onlineVarRefDataActive != null)
            {
                _onlineVarRefDataActive.Changed -= OnlineValueChangedDataActive;
                _onlineVarRefDataActive.SuspendMonitoring();
                _onlineVarRefDataActive = null;
            }
        }

        private void OnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            // The online state reaches the control before the watches are registered.
            this.editorFacade.CamEditorSetOnlineState(true);
            RegisterOnlineMonitoring();
        }

        private void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            // The control goes offline before the watches are removed.
            this.editorFacade.CamEditorSetOnlineState(false);
            UnregisterOnlineMonitoring();
        }

        private void OnlineValueChangedActXPos(IOnlineVarRef varRef)
        {
            if (!this.editorFacade.CamEditorControlExists)
            {
                return;
            }

            // Values whose state is not Ok are ignored, keeping the last position shown in the
            // control.
            if (varRef.State != VarRefState.Ok)
            {
                return;
            }

            try
            {
                // Invariant culture makes a textual value such as "12.5" parse as 12.5 on any
                // system; values that cannot be converted show a type warning instead.
                var value = Convert.ToDouble(varRef.Value, CultureInfo.InvariantCulture);
                this.editorFacade.CamEditorSetOnlineValue(value);
            }
            catch (Exception)
            {
                this.editorFacade.DisplayOnlineMonitoringWarning(Resources.MasterPositionValueTypeError);
            }
        }

        private void OnlineValueChangedDataCrc(IOnlineVarRef varRef)
        {
            if (!this.editorFacade.IsCamEditorControlExisting)
            {
                return;
            }

            if (varRef.State != VarRefState.Ok)
            {
                return;
            }

            try
            {
                var dataCrc = Convert.ToUInt32(varRef.Value, CultureInfo.InvariantCulture);
                // Example: last written checksum 4711 and value read 4711 give consistent data, so
                // the different-version flag becomes false; any other value sets it to true.
                var dataIsConsistent = this.editorFacade.CamEditorLastWrittenCheckSum == dataCrc;
                this.editorFacade.CamEditorOnlineConnectorExecutingDifferentVersion = !dataIsConsistent;
            }
            catch (Exception)
            {
                this.editorFacade.DisplayOnlineMonitoringWarning(Resources.MasterPositionValueTypeError);
            }
        }

        private void OnlineValueChangedDataActive(IOnlineVarRef varRef)
        {
            if (!this.editorFacade.CamEditorControlExists)
            {
                return;
            }

            if (varRef.State != VarRefState.Ok)
            {
                return;
            }

            try
            {
                // The converted value tells the control whether its data is currently being
                // executed.
                this.editorFacade.CamEditorOnlineConnectorIsExecuting = Convert.ToBoolean(varRef.Value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                this.editorFacade.DisplayOnlineMonitoringWarning(Resources.MasterPositionValueTypeError);
            }
        }

        #endregion

        /// <summary>
        /// Two views are equal when they edit the same object in the same project, whatever their
        /// state.
        /// </summary>
        public override bool Equals(object obj)
        {
            var otherview = obj as CamEditorView;
            if (otherview == null)
            {
                return false;
            }

            // The other view's Editor is the other view itself, so its own handle and guid are
            // compared.
            if (ProjectHandle != otherview.Editor.ProjectHandle)
            {
                return false;
            }

            return ObjectGuid == otherview.Editor.ObjectGuid;
        }

        public override int GetHashCode()
        {
            // Combines the same two values that Equals compares, so equal views get equal hash
            // codes.
            return ProjectHandle.GetHashCode() ^ ObjectGuid.GetHashCode();
        }

        /// <summary>
        /// Stores the number of segments or tappets added in the control. The branch follows the
        /// motion type given to the constructor; groups and references write into the target track
        /// instead of the edited object.
        /// </summary>
        private void OnPropertyUpdated(object sender, TrackFileTypeFacadeEventArgs e)
        {
            var objMgr = Common.ObjectManager;
            if (this.MotionType == MotionObjectType.Cam)
            {
                var metaObject = this.GetObjectToModify();
                if (metaObject == null)
                {
                    return;
                }

                try
                {
                    var camTrackObject = metaObject.Object as ICamTrack;
                    if (camTrackObject == null)
                    {
                        return;
                    }

                    // The facade's count is written to the edited cam track and saved with this
                    // view as sender.
                    camTrackObject.ActualAddedSegmentCount = this.editorFacade.CamEditorActualAddedSegmentCount;
                    objMgr.SetObject(camTrackObject.MetaObject, true, this);
                }
                finally
                {
                    if (metaObject.IsToModify)
                    {
                        Common.ObjectManager.SetObject(metaObject, false, this);
                    }
                }
            }
            else if (this.MotionType == MotionObjectType.Tappet)
            {
                var tappetMetaObject = this.GetObjectToModify();
                if (tappetMetaObject != null)
                {
                    try
                    {
                        var tappetTrackObject = tappetMetaObject.Object as ITappetTrack;
                        if (tappetTrackObject == null)
                        {
                            return;
                        }

                        tappetTrackObject.ActualAddedTappetCount = this.editorFacade.CamEditorActualAddedTappetCount;
                        objMgr.SetObject(tappetTrackObject.MetaObject, true, this);
                    }
                    finally
                    {
                        if (tappetMetaObject.IsToModify)
                        {
                            Common.ObjectManager.SetObject(tappetMetaObject, false, this);
                        }
                    }
                }
            }
            else if (this.MotionType == MotionObjectType.TrackGroup)
            {
                // For a tappet change the track id counts from 1. Example: id 2 in a group with
                // three tappet tracks passes 3 > 1 and writes to index 1, the second tappet track.
                int trackId = e.TrackId;
                ITrackGroup trackGroup = this.GetObjectToRead().Object as ITrackGroup;

                if (trackGroup == null)
                {
                    return;
                }

                switch (e.TrackType)
                {
                    case TrackType.Cam:
                        var camTrackId = trackGroup.CamTrackGuids[0];
                        if (Common.HasPermission(this.ProjectHandle, camTrackId, ObjectPermissionKind.Modify))
                        {
                            var camTrackMetaObject = Common.ObjectManager.GetObjectToModify(this.ProjectHandle, camTrackId);
                            if (camTrackMetaObject != null)
                            {
                                try
                                {
                                    var camTrackObject = camTrackMetaObject.Object as ICamTrack;
                                    if (camTrackObject != null)
                                    {
                                        // The static flag makes any Reload during this write stop
                                        // early; the track is saved with null as sender, unlike
                                        // the writes to the edited object.
                                        _isCountOfSegmentOrTappetChanged = true;
                                        camTrackObject.ActualAddedSegmentCount = this.editorFacade.CamEditorActualAddedSegmentCount;
                                        Common.ObjectManager.SetObject(camTrackObject.MetaObject, true, null);
                                        _isCountOfSegmentOrTappetChanged = false;
                                    }
                                }
                                finally
                                {
                                    // Releases the checked-out track without saving again, on
                                    // every exit path.
                                    if (camTrackMetaObject.IsToModify)
                                    {
                                        Common.ObjectManager.SetObject(camTrackMetaObject, false, this);
                                    }
                                }
                            }
                        }

                        break;

                    case TrackType.Tappet:
                        if (trackGroup.TappetTrackGuids.Count > 0 && trackGroup.TappetTrackGuids.Count > trackId - 1)
                        {
                            var tappetTrackId = trackGroup.TappetTrackGuids[trackId - 1];
                            if (Common.HasPermission(this.ProjectHandle, tappetTrackId, ObjectPermissionKind.Modify))
                            {
                                var tappetTrackMetaObject = Common.ObjectManager.GetObjectToModify(this.ProjectHandle, tappetTrackId);
                                if (tappetTrackMetaObject != null)
                                {
                                    try
                                    {
                                        var tappetTrackObject = tappetTrackMetaObject.Object as ITappetTrack;
                                        if (tappetTrackObject != null)
                                        {
                                            _isCountOfSegmentOrTappetChanged = true;
                                            tappetTrackObject.ActualAddedTappetCount = this.editorFacade.CamEditorActualAddedTappetCount;
                                            Common.ObjectManager.SetObject(tappetTrackObject.MetaObject, true, null);
                                            _isCountOfSegmentOrTappetChanged = false;
                                        }
                                    }
                                    finally
                                    {
                                        if (tappetTrackMetaObject.IsToModify)
                                        {
                                            Common.ObjectManager.SetObject(tappetTrackMetaObject, false, this);
                                        }
                                    }
                                }
                            }
                        }

                        break;
                }
            }
            else if (this.MotionType == MotionObjectType.Ref)
            {
                // For references the count is written to the curve track the reference points to,
                // and only with modify permission on that track.
                ICamRef camRef = this.GetObjectToRead().Object as ICamRef;
                if (camRef == null)
                {
                    return;
                }

                var camTrackId = camRef.CurveTrackGuid;
                if (!Common.HasPermission(this.ProjectHandle, camTrackId, ObjectPermissionKind.Modify))
                {
                    return;
                }

                var camTrackMetaObject = Common.ObjectManager.GetObjectToModify(this.ProjectHandle, camTrackId);
                if (camTrackMetaObject == null)
                {
                    return;
                }

                try
                {
                    var camTrackObject = camTrackMetaObject.Object as ICamTrack;
                    if (camTrackObject == null)
                    {
                        return;
                    }

                    _isCountOfSegmentOrTappetChanged = true;
                    camTrackObject.ActualAddedSegmentCount = this.editorFacade.CamEditorActualAddedSegmentCount;
                    Common.ObjectManager.SetObject(camTrackObject.MetaObject, true, null);
                    _isCountOfSegmentOrTappetChanged = false;
                }
                finally
                {
                    if (camTrackMetaObject.IsToModify)
                    {
                        Common.ObjectManager.SetObject(camTrackMetaObject, false, this);
                    }
                }
            }
            else if (this.MotionType == MotionObjectType.TappetRef)
            {
                ITappetRef tappetRef = this.GetObjectToRead().Object as ITappetRef;
                if (tappetRef == null)
                {
                    return;
                }

                var tappetTrackId = tappetRef.TappetTrackGuid;
                if (!Common.HasPermission(this.ProjectHandle, tappetTrackId, ObjectPermissionKind.Modify))
                {
                    return;
                }

                var tappetTrackMetaObject = Common.ObjectManager.GetObjectToModify(this.ProjectHandle, tappetTrackId);
                if (tappetTrackMetaObject == null)
                {
                    return;
                }

                try
                {
                    var tappetTrackObject = tappetTrackMetaObject.Object as ITappetTrack;
                    if (tappetTrackObject == null)
                    {
                        return;
                    }

                    _isCountOfSegmentOrTappetChanged = true;
                    tappetTrackObject.ActualAddedTappetCount = this.editorFacade.CamEditorActualAddedTappetCount;
                    Common.ObjectManager.SetObject(tappetTrackObject.MetaObject, true, null);
                    _isCountOfSegmentOrTappetChanged = false;
                }
                finally
                {
                    if (tappetTrackMetaObject.IsToModify)
                    {
                        Common.ObjectManager.SetObject(tappetTrackMetaObject, false, this);
                    }
                }
            }
        }

        /// <inheritdoc />
        public void OnVisibilityChanged(bool bVisible)
        {
            // Becoming visible registers online watches when online and reloads the cam data into
            // the control.
            if (bVisible)
            {
                if (!this.CheckMotionObjectReferenceIsPresent())
                {
                    return;
                }

                if (this.IsOnline)
                {
                    this.RegisterOnlineMonitoring();
                }

                if (this.editorFacade.IsCamEditorControlExisting)
                {
                    this.editorFacade.CamEditorLoadCamData();
                }
            }
            else
            {
                // Becoming hidden removes the online watches and, when the control holds unsaved
                // edits, writes them to the host.
                if (!this.CheckMotionObjectReferenceIsPresent())
                {
                    return;
                }

                this.UnregisterOnlineMonitoring();
                if (!this.editorFacade.IsCamEditorControlExisting || !this.editorFacade.CamEditorIsDirty)
                {
                    return;
                }

                if (this.CheckMotionObjectReferenceIsPresent())
                {
                    // save cam data from editor to ElreVia dataBase
                    this.editorFacade.CamEditorSaveCamData();
                }
            }
        }

        /// <summary>
        /// Returns true when the object cannot be read or is neither a reference nor a group; false
        /// when any target track is missing or a guid is invalid.
        /// </summary>
        private bool CheckMotionObjectReferenceIsPresent()
        {
            IMetaObject objMeta = this.GetObjectToRead();
            if (objMeta != null)
            {
                ITrackGroup trackGroup = objMeta.Object as ITrackGroup;
                ICamRef viewRef = objMeta.Object as ICamRef;
                ITappetRef tappetRef = objMeta.Object as ITappetRef;

                try
                {
                    if (viewRef != null)
                    {
                        var reference = Common.ObjectManager.GetObjectToRead(objMeta.ProjectHandle, viewRef.CurveTrackGuid);
                        if (reference == null)
                        {
                            return false;
                        }
                    }

                    if (tappetRef != null)
                    {
                        var reference = Common.ObjectManager.GetObjectToRead(objMeta.ProjectHandle, tappetRef.TappetTrackGuid);
                        if (reference == null)
                        {
                            return false;
                        }
                    }

                    if (trackGroup != null)
                    {
                        // A group without a guid list fails, while an empty list passes, since the
                        // loops then run zero times.
                        if (trackGroup.CamTrackGuids == null)
                        {
                            return false;
                        }

                        if (trackGroup.CamTrackGuids.Count > 0)
                        {
                            foreach (var camTrackGuid in trackGroup.CamTrackGuids)
                            {
                                var reference = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, camTrackGuid);
                                if (reference == null)
                                {
                                    return false;
                                }
                            }
                        }

                        if (trackGroup.TappetTrackGuids == null)
                        {
                            return false;
                        }

                        if (trackGroup.TappetTrackGuids.Count > 0)
                        {
                            foreach (var tappetTrackGuid in trackGroup.TappetTrackGuids)
                            {
                                var reference = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, tappetTrackGuid);
                                if (reference == null)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                catch (InvalidObjectGuidException)
                {
                    // An invalid guid replaces the editor with an interim error panel and reports
                    // the target as missing.
                    editorFacade.CreateInterimPanelIfNotExisting();
                    editorFacade.DisplayErrorPanel(Resources.ErrorPanel);
                    return false;
                }
            }
            
            return true;
        }

        /// <inheritdoc />
        public void EnableVisibilityChangeNotification()
        {
        }


        /// <summary>
        /// Returns the keyword of an online help topic that is associated with this object. 
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            // No keyword is given; the topic is given only by the help URL.
            return null;
        }

        /// <summary>
        /// Returns an URL to an online help topics that is associated with this object. 
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            // Returns the same topic that the class attribute names.
            return "LanrovelCamEditor.chm::/LanrovelCamEditor_600000.html#wp1171021";
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only when Dispose is called explicitly and has been
            // assigned.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets font-based scaling, name and default size of this control; the editor content
        /// itself is added later through the Control property or the facade.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LanrovelCamEditorView";
            this.Size = new System.Drawing.Size(656, 370);
            this.ResumeLayout(false);
        }
    }
}
