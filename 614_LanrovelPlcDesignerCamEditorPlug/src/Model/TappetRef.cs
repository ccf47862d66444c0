/*
 * Tappet reference object. It generates IEC global declarations for a tappet data array and an
 * L_MC2P_TappetRefFromFile instance that points at the linked tappet track file. It rejects a name
 * already used by a cam or tappet reference in the same motion data container. UpdateMaxTappet
 * writes a new segment limit into another TappetRef through the object manager's modify-and-store
 * cycle. Most remaining properties are editor view settings, persisted and copied on duplication.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

using Lanrovel.PlcDesigner.CamEditor.Contracts;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    #region Class TappetRef

    [TypeGuid("{E3302AB9-8F64-4ad1-B8D9-12DBFC57DD9E}")]
    [StorageVersion("3.9.0.0")]
    public class TappetRef : RefBase, ITappetRef, ITrackSetting, IHasAssociatedOnlineHelpTopic
    {
        #region Fields

        internal const string TypeName = "TappetRef";
        #endregion

        #region Constructors

        /// <summary>
        /// A new reference starts with time-based horizontal scaling off and a vertical scale of 1.
        /// Only the tappet track is visible.
        /// </summary>
        public TappetRef() : base()
        {
            this.TimeBasedHorizontalScaling = false;
            VerticalScaling = 1;
            MotionProfileTrackVisibility = false;
            DerivationTrackVisibility = false;
            TappetTrackVisibility = true;
            TableViewColumnVisibililty = 0xFFFFFF; //Start by showing all columns in the table view
        }

        #endregion

        #region Methods

        #region Public Methods
        /// <summary>
        /// Returns false for an invalid identifier. It returns true when detached or when no motion
        /// data container encloses the object. Otherwise it signals a clash by throwing instead of
        /// returning false.
        /// </summary>
        public override bool CheckName(string stName)
        {
            if (!Common.IsValidIdentifier(stName))
            {
                return false;
            }

            if (this.MetaObject == null)
            {
                return true;
            }
            IMetaObject motionDataContainer = this.MotionDataContainer;
            if (motionDataContainer == null)
            {
                return true;
            }

            // Finds every object in the project that carries the proposed name. ProjectHandle
            // equals MetaObject.ProjectHandle here, because detached objects returned earlier.
            Guid[] guids = Common.ObjectManager.GetAllObjects(this.ProjectHandle, stName);

            Guid containerId = motionDataContainer.ObjectGuid;
            foreach (Guid objectId in guids)
            {
                // Candidates are looked up with the same project handle as the search above.
                IMetaObject metaObject = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, objectId);
                if (metaObject != null && metaObject.Object != null)
                {
                    if (metaObject.Object is ICamRef || metaObject.Object is ITappetRef)
                    {
                        // A clash counts only when the other cam or tappet reference sits in the
                        // same motion data container; equal names in other containers pass. The
                        // exception carries a new GUID rather than this object's GUID.
                        if (Common.GetMotionDataContainer(metaObject.ProjectHandle, metaObject.ObjectGuid).ObjectGuid == containerId)
                        {
                            throw new ObjectNameNotUniqueException(this.ProjectHandle, Guid.NewGuid(), stName);
                        }
                    }
                }
            }
            return true;
        }

        public bool AcceptsTopLevel(int nProjectHandle)
        {
            return false;
        }

        /// <summary>
        /// Requires this object to be attached, because the reference identified by tappetRefId is
        /// opened for modification in this object's project. Nothing happens if the manager returns
        /// no object.
        /// </summary>
        public void UpdateMaxTappet(Guid objectId, int maxTappets, Guid tappetRefId)
        {
            IObjectManager objectManager = Common.ObjectManager;
            IMetaObject metaObject = objectManager.GetObjectToModify(this.MetaObject.ProjectHandle, tappetRefId);
            if (metaObject != null)
            {
                try
                {
                    ITappetRef tappetRef = metaObject.Object as ITappetRef;
                    if (tappetRef != null)
                    {
                        // Only a concrete TappetRef gets the flag and the new limit; any other
                        // ITappetRef is stored back unchanged.
                        TappetRef target = tappetRef as TappetRef;
                        if (target != null)
                        {
                            target.IsMaxLimitChanged = true;
                            target.TappetTrackMaxSegmentLimit = maxTappets;
                        }
                        // Stores the modified object back with true.
                        objectManager.SetObject(tappetRef.MetaObject, true, this);
                    }
                }
                finally
                {
                    // If the object is still open for modification, because it was not an
                    // ITappetRef or an exception was thrown, it is handed back with false so it is
                    // not left checked out.
                    if (metaObject.IsToModify)
                    {
                        Common.ObjectManager.SetObject(metaObject, false, this);
                    }
                }
            }
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return @"LanrovelCamEditor.chm::/LanrovelCamEditor_100080.html#wp1083080";
        }

        #endregion


        #region Internal Methods
        /// <summary>
        /// Provides the source code necessary for the language model representation.
        /// </summary>
        /// <returns>The source code for this object.</returns>
        ///
        internal override string GetDeclarationSourceCode()
        {
            // Before generating code, DefaultTrackfileName is refreshed from the track that
            // TappetTrackGuid names. It becomes empty when no GUID is set, when the object is
            // missing, or when the object is not an ITappetTrack. An InvalidObjectGuidException
            // clears both the name and the GUID, so generating code can change these properties.
            IObjectManager objectManager = Common.ObjectManager;
            try
            {
                IMetaObject metaObject = TappetTrackGuid != Guid.Empty ? objectManager.GetObjectToRead(this.MetaObject.ProjectHandle, TappetTrackGuid): null;
                if (metaObject != null)
                {
                    ITappetTrack tappetTrack = metaObject.Object as ITappetTrack;
                    DefaultTrackfileName = tappetTrack != null ? tappetTrack.Name : String.Empty;
                }
                else
                {
                    DefaultTrackfileName = String.Empty;
                }
            }
            catch (InvalidObjectGuidException)
            {
                DefaultTrackfileName = String.Empty;
                TappetTrackGuid = Guid.Empty;
            }

            // Formats integers as IEC text in decimal.
            IConverterToIEC converter = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
            StringBuilder builder = new StringBuilder();
            builder.Append("VAR_GLOBAL\r\n");
            // An ArraySize below 1 is clamped to 1 so the array is never empty. For example,
            // MaximumAmountOfTappets 0 gives ARRAY[1..1], and the same text is reused for
            // udiTappetDataCount.
            string arraySize = converter.GetInteger(ArraySize < 1 ? 1 : ArraySize, TypeClass.DINT);
            builder.Append("   ");
            builder.Append(MetaObject.Name);
            builder.Append("_Data :ARRAY[1..");
            builder.Append(arraySize);
            builder.Append("] OF L_MC2P_TappetDataObject;\r\n");
            builder.Append("   ");
            builder.Append(MetaObject.Name);
            // Example: Tap1 with 5 reloadable tappets and track Track1 gives Tap1
            // :L_MC2P_TappetRefFromFile := (sFileName := 'Track1.lct', itfTappetData :=
            // Tap1_Data[1], udiTappetDataCount := 10, xReloadable := TRUE);
            builder.Append(" :L_MC2P_TappetRefFromFile := (");
            if(!String.IsNullOrEmpty(DefaultTrackfileName))
            {
                builder.Append("sFileName := '");
                builder.Append(DefaultTrackfileName).Append(".lct").Append("', ");
            }
            else
            {
                // Without a track name, the file name is written as an empty literal.
                builder.Append("sFileName := '', ");
            }
            builder.Append("itfTappetData := ");
            builder.Append(MetaObject.Name);
            builder.Append("_Data[1], udiTappetDataCount := ");
            builder.Append(arraySize);
            builder.Append(", xReloadable := ").Append(IsReloadable ? "TRUE" : "FALSE");
            builder.Append(");\r\n");
            builder.Append("END_VAR\r\n");
            return builder.ToString();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Falls back to the primary project handle while detached.
        /// </summary>
        private int ProjectHandle
        {
            get
            {
                return this.MetaObject != null ? this.MetaObject.ProjectHandle : Common.GetPrimaryProjectHandle();
            }
        }
        /// <summary>
        /// Example: 5 tappets give 5 when not reloadable and 10 when reloadable.
        /// GetDeclarationSourceCode uses this value for both the array bound and
        /// udiTappetDataCount.
        /// </summary>
        private int ArraySize
        {
            get
            {
                int maximumAmountOfTappets = MaximumAmountOfTappets;

                if (!IsReloadable)
                {
                    return maximumAmountOfTappets;
                }

                return maximumAmountOfTappets * 2; //Array sized must be doubled in case we are using reloads
            }
        }
        #endregion
        #endregion

        #region Properties

        #region Public Properties

        /// <summary>
        /// Together with IsReloadable, this drives ArraySize and therefore the generated
        /// declaration.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("MaximumAmountOfTappets")]
        [StorageVersion("3.9.0.0")]
        public int MaximumAmountOfTappets { get; set; }

        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("IsReloadable")]
        [StorageVersion("3.9.0.0")]
        public bool IsReloadable { get; set; }

        /// <summary>
        /// Wraps the base DefaultTrackGuid, so it is persisted under that serialization name.
        /// </summary>
        public Guid TappetTrackGuid
        {
            get
            {
                return DefaultTrackGuid;
            }
            set
            {
                DefaultTrackGuid = value;
            }
        }

        /// <summary>
        /// UpdateMaxTappet sets this property and TappetTrackMaxSegmentLimit on a referenced
        /// TappetRef.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("IsMaxLimitChanged")]
        [StorageVersion("3.9.0.0")]
        public bool IsMaxLimitChanged { get; set; }

        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("TappetTrackMaxSegmentLimit")]
        [StorageVersion("3.9.0.0")]
        public int TappetTrackMaxSegmentLimit { get; set; }

        /// <summary>
        /// From here on the properties hold editor view state. GetDeclarationSourceCode does not
        /// read them.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("TimeBasedHorizontalScaling")]
        [StorageVersion("3.9.0.0")]
        public bool TimeBasedHorizontalScaling { get; set; }

        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("VerticalScaling")]
        [StorageVersion("3.9.0.0")]
        public int VerticalScaling { get; set; }

        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("MotionProfileTrackVisibility")]
        [StorageVersion("3.9.0.0")]
        public bool MotionProfileTrackVisibility { get; set; }

        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("DerivationTrackVisibility")]
        [StorageVersion("3.9.0.0")]
        public bool DerivationTrackVisibility { get; set; }

        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("TappetTrackVisibility")]
        [StorageVersion("3.9.0.0")]
        public bool TappetTrackVisibility { get; set; }

        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("ProfileVisibility")]
        [StorageVersion("3.9.0.0")]
        public int ProfileVisibility { get; set; }

        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("InnerSplitterDistance")]
        [StorageVersion("3.9.0.0")]
        public int InnerSplitterDistance { get; set; }

        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("OuterSplitterDistance")]
        [StorageVersion("3.9.0.0")]
        public int OuterSplitterDistance { get; set; }

        /// <summary>
        /// Persisted under the key TableViewColumnList rather than under the property name, so
        /// changing either name changes the stored format. The constructor sets it to 0xFFFFFF.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("TableViewColumnList")]
        [StorageVersion("3.9.0.0")]
        public int TableViewColumnVisibililty { get; set; }

        /// <summary>
        /// The X and Y scale ranges are floats that default to 0 because the constructor does not
        /// set them.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("XScaleActualRangeMin")]
        [StorageVersion("3.9.0.0")]
        public float XScaleActualRangeMin { get; set; }

        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("XScaleActualRangeMax")]
        [StorageVersion("3.9.0.0")]
        public float XScaleActualRangeMax { get; set; }

        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("YScaleActualRangeMin")]
        [StorageVersion("3.9.0.0")]
        public float YScaleActualRangeMin { get; set; }

        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("YScaleActualRangeMax")]
        [StorageVersion("3.9.0.0")]
        public float YScaleActualRangeMax { get; set; }

        #endregion
        #endregion
    }
    #endregion


}
