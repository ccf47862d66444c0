/*
 * Holds the persisted settings of one track group: the ordered cam and tappet track GUID lists,
 * the scaling, visibility, splitter and scale-range values of its views, and a record of which
 * view last had its maximum segment or tappet limit changed. Every stored property carries a
 * serialization key and deep duplication, so a copy gets its own lists. CheckName keeps a name
 * unique among track groups of the same motion data container, which is resolved through Common
 * from the attached MetaObject. UpdateMaxSegment and UpdateMaxTappet write the limit fields on
 * this instance and then open, and hand back, a track group through the object manager.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using ELREVIA.Objects.Attributes;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    [TypeGuid("{449A5106-1EDD-4816-B6E8-C22AF3A61885}")]
    [StorageVersion("3.9.0.0")]
    public class TrackGroup : GenericObject2, ITrackGroup, ITrackGroupSetting, ITrackSetting, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Static, so every TrackGroup instance returns this same generator from UniqueIdGenerator.
        /// </summary>
        private static readonly IUniqueIdGenerator _uniqueIdGenerator = new LocalUniqueIdGenerator();
        internal const string TypeName = "TrackGroup";
        /// <summary>
        /// Backing field of TappetTrackGuids, whose setter also drives TappetTrackVisibility.
        /// </summary>
        private List<Guid> _tappetTrackGuids;
        private double _referenceVelocity;

        /// <summary>
        /// Sets the defaults a new group starts with; stored values loaded later through the
        /// serialized properties replace them. VisibleTappetTracks starts null, and
        /// MasterXPositionVariableName starts empty rather than null, matching its
        /// StorageDefaultValue.
        /// </summary>
        public TrackGroup()
        {
            TimeBasedHorizontalScaling = false;
            VerticalScaling = 1;
            MotionProfileTrackVisibility = true;
            DerivationTrackVisibility = true;
            TappetTrackVisibility = false;
            VisibleTappetTracks = null;
            ProfileVisibility = 0x07; //0000 0111
            OuterSplitterDistance = -1;
            InnerSplitterDistance = -1;
            TableViewColumnVisibililty = 0xFFFFFF; //default column visibility.
            TappetTableViewColumnVisibililty = 0xFFFFFF;
            MasterXPositionVariableName = string.Empty;
        }

        /// <summary>
        /// Returns false for a name that is not a valid filename. Returns true without further
        /// checks while the object has no MetaObject or no motion data container is found.
        /// Otherwise it looks up every object in the project carrying the name and throws
        /// ObjectNameNotUniqueException, with a freshly generated GUID, as soon as one is a track
        /// group under the same motion data container. A name used by a group in another container,
        /// or by an object that is not a track group, is accepted.
        /// </summary>
        public bool CheckName(string stName)
        {
            if (!Common.IsValidFilename(stName))
                return false;

            if (MetaObject == null)
                return true;

            var motionDataContainer = MotionDataContainer;

            if (motionDataContainer == null)
                return true;

            var modelGuid = motionDataContainer.ObjectGuid;

            foreach (var guid in Common.ObjectManager.GetAllObjects(ProjectHandle, stName))
            {
                var metaObj = Common.ObjectManager.GetObjectToRead(ProjectHandle, guid);
                if (metaObj != null && metaObj.Object != null && metaObj.Object is ITrackGroup)
                {
                    if (Common.GetMotionDataContainer(metaObj.ProjectHandle, metaObj.ObjectGuid).ObjectGuid == modelGuid)
                        throw new ObjectNameNotUniqueException(ProjectHandle, Guid.NewGuid(), stName);
                }
            }

            return true;
        }

        public void HandleRenamed() { }
        public string GetPositionText(long nPosition) { return string.Empty; }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) { return string.Empty; }

        /// <summary>
        /// Track groups may only sit under a track group folder, and AcceptsChildObject below keeps
        /// them leaf nodes.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject) { return parentObject is ITrackGroupFolder; }

        #region IObject's properties and methods

        public bool AcceptsChildObject(Type childObjectType) { return false; }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects) { return (int)CheckRelationshipsResult.OK; }

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace { get { return Guid.Empty; } }

        public bool CanRename { get { return true; } }

        /// <summary>
        /// Callers get null here, not an empty array.
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects { get { return null; } }

        public IUniqueIdGenerator UniqueIdGenerator { get { return _uniqueIdGenerator; } }

        public bool AcceptsTopLevel(int nProjectHandle) { return false; }

        #endregion

        #region Properties
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("Name")]
        [StorageVersion("3.9.0.0")]
        public string Name { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("CamTrackGuids")]
        [StorageVersion("3.9.0.0")]
        public List<Guid> CamTrackGuids { get; set; }

        /// <summary>
        /// Assigning the list also resets TappetTrackVisibility: a list with at least one GUID
        /// makes it true, while null or an empty list makes it false, overwriting any value set
        /// before. The order in which the two properties are assigned therefore decides the final
        /// visibility.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("TappetTrackGuids")]
        [StorageVersion("3.9.0.0")]
        public List<Guid> TappetTrackGuids
        {
            get { return _tappetTrackGuids; }
            set
            {
                _tappetTrackGuids = value;
                TappetTrackVisibility = false;
                if (value != null && value.Count > 0)
                {
                    TappetTrackVisibility = true;
                }
            }
        }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("TappetTrackGuidsToBeDeleted")]
        [StorageVersion("3.9.0.0")]
        public List<Guid> TappetTrackGuidsToBeDeleted { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("ReferenceVelocity")]
        [StorageVersion("3.9.0.0")]
        public double ReferenceVelocity
        {
            get { return _referenceVelocity; }
            set { _referenceVelocity = value; }
        }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("MasterXPositionVariableName")]
        [StorageVersion("3.9.0.0")]
        [StorageDefaultValue("")]
        public string MasterXPositionVariableName { get; set; }

        /// <summary>
        /// Resolved anew on each read from this object's project handle and GUID, and null while no
        /// MetaObject is attached; CheckName relies on that null to skip its uniqueness check.
        /// </summary>
        internal virtual IMetaObject MotionDataContainer
        {
            get { return (MetaObject != null) ? Common.GetMotionDataContainer(MetaObject.ProjectHandle, MetaObject.ObjectGuid) : null; }
        }

        /// <summary>
        /// Falls back to the primary project handle while no MetaObject is attached.
        /// </summary>
        public int ProjectHandle
        {
            get { return (MetaObject != null) ? MetaObject.ProjectHandle : Common.GetPrimaryProjectHandle(); }
        }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("MaxSegmentsOfAffectedCamView")]
        [StorageVersion("3.9.0.0")]
        public int MaxSegmentsOfAffectedCamView { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("MaxTappetsOfAffectedTappetView")]
        [StorageVersion("3.9.0.0")]
        public int MaxTappetsOfAffectedTappetView { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("AffectedTrackViewIndex")]
        [StorageVersion("3.9.0.0")]
        public int AffectedTrackViewIndex { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("AffectedTrackType")]
        [StorageVersion("3.9.0.0")]
        public int AffectedTrackType { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("IsMaxLimitChanged")]
        [StorageVersion("3.9.0.0")]
        public bool IsMaxLimitChanged { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("TimeBasedHorizontalScaling")]
        [StorageVersion("3.9.0.0")]
        public bool TimeBasedHorizontalScaling { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("VerticalScaling")]
        [StorageVersion("3.9.0.0")]
        public int VerticalScaling { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("MotionProfileTrackVisibility")]
        [StorageVersion("3.9.0.0")]
        public bool MotionProfileTrackVisibility { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("DerivationTrackVisibility")]
        [StorageVersion("3.9.0.0")]
        public bool DerivationTrackVisibility { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("TappetTrackVisibility")]
        [StorageVersion("3.9.0.0")]
        public bool TappetTrackVisibility { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("VisibleTappetTracks")]
        [StorageVersion("3.9.0.0")]
        public int[] VisibleTappetTracks { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("ProfileVisibility")]
        [StorageVersion("3.9.0.0")]
        public int ProfileVisibility { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("InnerSplitterDistance")]
        [StorageVersion("3.9.0.0")]
        public int InnerSplitterDistance { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("OuterSplitterDistance")]
        [StorageVersion("3.9.0.0")]
        public int OuterSplitterDistance { get; set; }

        /// <summary>
        /// The storage key differs from the property name, so the property can be renamed without
        /// touching stored data, while changing the key changes where the value is stored.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("TableViewColumnList")]
        [StorageVersion("3.9.0.0")]
        public int TableViewColumnVisibililty { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("TappetTableViewColumnList")]
        [StorageVersion("3.9.0.0")]
        public int TappetTableViewColumnVisibililty { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("XScaleActualRangeMin")]
        [StorageVersion("3.9.0.0")]
        public float XScaleActualRangeMin { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("XScaleActualRangeMax")]
        [StorageVersion("3.9.0.0")]
        public float XScaleActualRangeMax { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("YScaleActualRangeMin")]
        [StorageVersion("3.9.0.0")]
        public float YScaleActualRangeMin { get; set; }

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("YScaleActualRangeMax")]
        [StorageVersion("3.9.0.0")]
        public float YScaleActualRangeMax { get; set; }

        /// <summary>
        /// Update Max Segment
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="maxSegments"></param>
        /// <param name="trackGroupId"></param>
        public void UpdateMaxSegment(Guid objectId, int maxSegments, Guid trackGroupId)
        {
            // IndexOf yields -1 when objectId is not in CamTrackGuids, and that -1 is stored as
            // AffectedTrackViewIndex. A null CamTrackGuids throws NullReferenceException here,
            // before any field is changed.
            int camIndex = CamTrackGuids.IndexOf(objectId);
            IObjectManager objectManager = Common.ObjectManager;
            MaxSegmentsOfAffectedCamView = maxSegments;
            // 0 marks the cam-track case; UpdateMaxTappet records 1.
            AffectedTrackType = 0;
            AffectedTrackViewIndex = camIndex;
            IsMaxLimitChanged = true;
            // MetaObject must be set, since its project handle is read here. If the object manager
            // returns null for trackGroupId, the fields above stay set on this instance but no
            // object is handed back.
            IMetaObject metaObject = objectManager.GetObjectToModify(MetaObject.ProjectHandle, trackGroupId);
            if (metaObject != null)
            {
                try
                {
                    ITrackGroup trackGroup = metaObject.Object as ITrackGroup;
                    if (trackGroup != null)
                    {
                        // Handed back with true only when the opened object is an ITrackGroup; the
                        // finally block covers the case where it is not, or where this call
                        // throws.
                        objectManager.SetObject(trackGroup.MetaObject, true, this);
                    }
                }
                finally
                {
                    // Still open for modification when the object was not an ITrackGroup or
                    // SetObject above threw, so it is handed back with false rather than left
                    // open.
                    if (metaObject.IsToModify)
                    {
                        Common.ObjectManager.SetObject(metaObject, false, this);
                    }
                }
            }
        }

        /// <summary>
        /// Update Max Tappet
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="maxTappets"></param>
        /// <param name="trackGroupId"></param>
        public void UpdateMaxTappet(Guid objectId, int maxTappets, Guid trackGroupId)
        {
            // Same steps as UpdateMaxSegment, but indexing into TappetTrackGuids, storing
            // MaxTappetsOfAffectedTappetView and recording AffectedTrackType 1; the -1 and null
            // cases apply in the same way.
            int tappetIndex = TappetTrackGuids.IndexOf(objectId);
            IObjectManager objectManager = Common.ObjectManager;
            MaxTappetsOfAffectedTappetView = maxTappets;
            AffectedTrackViewIndex = tappetIndex;
            AffectedTrackType = 1;
            IsMaxLimitChanged = true;
            IMetaObject metaObject = objectManager.GetObjectToModify(MetaObject.ProjectHandle, trackGroupId);
            if (metaObject != null)
            {
                try
                {
                    ITrackGroup trackGroup = metaObject.Object as ITrackGroup;
                    if (trackGroup != null)
                    {
                        objectManager.SetObject(trackGroup.MetaObject, true, this);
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
        }
        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// Returns null, leaving GetOnlineHelpUrl as the only help reference given.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "LanrovelCamEditor.chm::/LanrovelCamEditor_100090.html#wp1083248";             //OBSERVE: the generic help-URL for this object should always be stated as the URL reference.
        }
        #endregion
    }
}
