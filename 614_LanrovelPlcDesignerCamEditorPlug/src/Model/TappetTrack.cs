using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.PlcDesigner.CamEditor.Contracts;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    /// <summary>
    /// Project object that holds one tappet track file together with its axis range, unit, tappet
    /// count and view settings.
    /// </summary>
    [TypeGuid("{8D6D963A-9B8B-42AD-A758-40ED7D6739F6}")]
    [StorageVersion("3.9.0.0")]
    public class TappetTrack : GenericObject2, ITappetTrack, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// The GUID of the namespace for all CAM Editor-related objects.
        /// </summary>
        internal static readonly Guid NamespaceGuid = new Guid("{B21644F0-C1BF-441B-8617-E01F42947CAB}");


        internal const string TypeName = "TappetTrack";

        /// <summary>
        /// Shared by all instances because it is static.
        /// </summary>
        private static readonly IUniqueIdGenerator _uniqueIdGenerator = new LocalUniqueIdGenerator();
        private byte[]         _fileContent;
        private double         xMinRange;
        private double         xMaxRange;

        /// <summary>
        /// Initializes a new instance of the TappetTrack class.
        /// </summary>
        public TappetTrack()
        {
            TimeBasedHorizontalScaling = false;
            VerticalScaling = 1;
            MotionProfileTrackVisibility = false;
            DerivationTrackVisibility = false;
            TappetTrackVisibility = true;
            // 16777215 is 0xFFFFFF, so the lowest 24 bits are set.
            TableViewColumnVisibililty = 16777215;
            _fileContent = null;
            XMinRange = 0.0;
            // A new track covers 0 to 360 in degrees until Initialize reads other values from file
            // content.
            XMaxRange = 360.0;
            XUnit = "°";
            MaxTappets = 8;
            ReferenceVelocity = 360.0;
        }

        #region ITappetTrack Members

        /// <summary>
        /// Returns wether the given string is allowed for this type of object
        /// </summary>
        /// <param name="stName">is the string, that is the name of the object</param>
        /// <returns>true if allowed, otherwise false</returns>
        public bool CheckName(string stName)
        {
            // A name must first be a valid file name, because FileName is built from it.
            if (Common.IsValidFilename(stName) == false)
            {
                return false;
            }

            // if no MetaObject exists do not throw an exception
            if (MetaObject == null)
            {
                // An object not yet in the project has no device to compare against, so only the
                // file name rule applies.
                return true;
            }

            // It is not allowed to add a new RefFile with the same name in the same DeviceObject
            IObject parent = Common.GetParentDeviceObject(ProjectHandle, ParentGuid);

            // All objects with this name are found; only tappet tracks under the same device
            // object count as a clash.
            Guid[] guidsFound = Common.ObjectManager.GetAllObjects(ProjectHandle, stName);
            foreach (Guid guid in guidsFound)
            {
                IMetaObject iMetaObject = Common.ObjectManager.GetObjectToRead(ProjectHandle, guid);
                if (iMetaObject != null && iMetaObject.Object != null && iMetaObject.Object is ITappetTrack)
                {
                    Guid otherParent = Common.GetParentDeviceObject(iMetaObject.ProjectHandle, iMetaObject.ObjectGuid).MetaObject.ObjectGuid;
                    Guid objParent = parent.MetaObject.ObjectGuid;
                    if (otherParent == objParent)
                    {
                        // A clash is reported by exception, not by returning false.
                        throw new ObjectNameNotUniqueException(ProjectHandle, Guid.NewGuid(), stName);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Is called after the object or a parent object was renamed.
        /// </summary>
        public void HandleRenamed()
        {
        }

        /// <summary>
        /// Returns the name of the specific position. Needed for the implementation of IHasPositions.
        /// </summary>
        /// <param name="nPosition">The position.</param>
        /// <returns>Is the name of the position.</returns>
        public string GetPositionText(long nPosition)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns the content as a string. Needed for the implementation of IHasPositions.
        /// </summary>
        /// <param name="nPosition">The position.</param>
        /// <param name="nLength">Length.</param>
        /// <param name="bWord">Word.</param>
        /// <returns>A string representing the content.</returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return string.Empty;
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            // TappetTrackFolder kann als ParentObject
            return parentObject is ITappetTrackFolder;
        }

        /// <summary>
        /// Returns whether the given IObject can be added to this type of object
        /// </summary>
        /// <param name="childObjectType">The child object type.</param>
        /// <returns>
        ///  <c>true</c> if the IObject is allowed as a parent, otherwise <c>false</c>.
        /// </returns>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        /// <summary>
        /// Returns all relationships of this type of object. Needed for the implementation of IHasRelationships.
        /// </summary>
        /// <param name="parentObject">parent object</param>
        /// <param name="childObjects">child objects</param>
        /// <returns>Always 0.</returns>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return 0;
        }

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace { get { return NamespaceGuid; } }

        public bool CanRename { get { return true; } }

        public IEmbeddedObject[] EmbeddedObjects { get { return null; } }

        public IUniqueIdGenerator UniqueIdGenerator { get { return _uniqueIdGenerator; } }

        public bool AcceptsTopLevel(int nProjectHandle)
        {
            return false;
        }

        IView ITappetTrack.CamInstance { get; set; }

        #endregion

        #region ITrackFile Members

        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("TimeCode"), StorageVersion("3.9.0.0")]
        public int TimeCode { get; set; }

        /// <summary>
        /// Gets the file name of the track file without the path.
        /// </summary>
        public string FileName
        {
            get
            {
                // The fallback uses the ".lcp" extension while a named track uses ".lct".
                if (MetaObject == null || string.IsNullOrEmpty(MetaObject.Name))
                {
                    return "UNDEFINED.lcp";
                }

                // Surrounding spaces are trimmed, so " Cam1 " gives "Cam1.lct".
                return MetaObject.Name.Trim() + ".lct";
            }
        }

        public string Name
        {
            get
            {
                if (MetaObject == null)
                    return string.Empty;

                return MetaObject.Name;
            }
            set
            {
                // Renames through the object manager; with no MetaObject the value is dropped.
                if (MetaObject != null)
                    Common.ObjectManager.RenameObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid, value);
            }
        }
        /// <summary>
        /// The checksum is the last four bytes of the file content read as a little-endian Int32;
        /// content shorter than four bytes gives 0.
        /// </summary>
        public int Checksum
        {
            get
            {
                if (_fileContent == null) return 0;
                if (_fileContent.Length < 4) return 0;

                // For 100 bytes of content this reads bytes 96 to 99.
                return BitConverter.ToInt32(_fileContent, _fileContent.Length - 4);
            }

        }

        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("FileContent"), StorageVersion("3.9.0.0")]
        public byte[] FileContent { get { return _fileContent; } set { _fileContent = value; } }

        /// <summary>
        /// Gets a stream containing the file data.
        /// </summary>
        public MemoryStream GetFileData { get { return new MemoryStream(_fileContent); } }
        public DateTime DataLastChanged
        {
            get { return ConvertTimeCodeToDateTime(TimeCode); }
        }
        /// <summary>
        /// The time code counts seconds since 1970-01-01 and is cast to uint first, so negative
        /// stored values map to times after 2038 instead of before 1970.
        /// </summary>
        private static DateTime ConvertTimeCodeToDateTime(int timeCode)
        {
            var epoch = new DateTime(1970, 1, 1);
            double seconds = Convert.ToDouble((uint)timeCode);
            // The epoch is treated as UTC and converted to local time for display.
            return epoch.AddSeconds(seconds).ToLocalTime();
        }
        /// <summary>
        /// Initializes the track from the content (only after
        /// FileContent has been set).
        /// </summary>
        public void InitializeFromFileContent()
        {
            // Does nothing when FileContent is null or empty.
            Initialize(FileContent);
        }

        internal void Initialize(string name, byte[] fileContent)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                // An empty or blank name is replaced by a unique name based on "TappetTrack".
                Name = Common.FindUniqueObjectName(ProjectHandle, TypeName);
            }
            else
            {
                Name = name;
            }

            // The name is set before the content is read, so a rename happens even when the
            // content is later ignored.
            Initialize(fileContent);
        }

        private void Initialize(byte[] fileContent)
        {
            // Null or empty content leaves both the stored content and all properties unchanged.
            if (fileContent == null)
            {
                return;
            }

            if (fileContent.Length == 0)
            {
                return;
            }

            // The content is stored before it is checked, so unreadable content is still kept
            // while the range, unit and counts keep their previous values.
            _fileContent = fileContent;

            // Find necessary properties from track file content
            ITrackFileChecker checker = CamEditorFacadeFactory.CreateNewTrackFileChecker();
            checker.Read(fileContent);
            if (checker.ReadError)
            {
                return;
            }

            // Files without tappet data keep the default range and counts.
            if (checker.IsTappetContentAvailable == false)
                return;

            XMinRange = checker.Xmin;
            XMaxRange = checker.Xmax;
            XUnit = checker.XUnit;
            ReferenceVelocity = checker.ReferenceVelocity;
            TimeCode = (int)checker.TimeCode;
            // MaxTappets only grows to fit the file, never shrinks; with the default 8, a file
            // with 12 tappets sets it to 12 and one with 3 leaves it at 8.
            if ((long)checker.TappetCount > MaxTappets)
            {
                MaxTappets = (int)checker.TappetCount;
            }
            // Records the count actually present in the file, which may be below MaxTappets.
            ActualAddedTappetCount = (int)checker.TappetCount;
        }

        #endregion

        #region ITappetTrack interface members

        /// <summary>
        /// Gets or sets XMinRange
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("XMinRange"), StorageVersion("3.9.0.0")]
        public double XMinRange
        {
            get { return xMinRange; }
            set { xMinRange = value; }
        }

        /// <summary>
        /// Gets or sets XMaxRange
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("XMaxRange"), StorageVersion("3.9.0.0")]
        public double XMaxRange
        {
            get { return xMaxRange; }
            set { xMaxRange = value; }
        }

        /// <summary>
        /// Gets or sets XUnit
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("XUnit"), StorageVersion("3.9.0.0")]
        public string XUnit { get; set; }

        /// <summary>
        /// Gets or sets the name of the controller variable for the master x position
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("MasterXPositionVariableName"), StorageVersion("3.9.0.0")]
        public string MasterXPositionVariableName { get; set; }

        // Parameter for Tapettrack in Rtos and FastApplication

        /// <summary>
        /// Gets or sets MaxTappets
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("MaxTappets"), StorageVersion("3.9.0.0")]
        public int MaxTappets { get; set; }

        /// <summary>
        /// Gets or sets ActualAddedTappetCount
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("ActualAddedTappetCount"), StorageVersion("3.9.0.0")]
        public int ActualAddedTappetCount { get; set; }

        /// <summary>
        /// Gets or sets ReferenceVelocity
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("ReferenceVelocity"), StorageVersion("3.9.0.0")]
        public double ReferenceVelocity { get; set; }

        public Guid ParentGuid
        {
            get { return MetaObject == null ? Guid.Empty : MetaObject.ParentObjectGuid; }
        }

        private int ProjectHandle
        {
            // Without a MetaObject the primary project is used, so name checks before insertion
            // look there.
            get { return MetaObject == null ? Common.GetPrimaryProjectHandle() : MetaObject.ProjectHandle; }
        }
        #endregion

        /// <summary>
        /// Gets or sets the value of TimeBasedHorizontalScaling.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("TimeBasedHorizontalScaling"), StorageVersion("3.9.0.0")]
        public bool TimeBasedHorizontalScaling { get; set; }

        /// <summary>
        /// Gets or sets the value of VerticalScaling.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("VerticalScaling"), StorageVersion("3.9.0.0")]
        public int VerticalScaling { get; set; }

        /// <summary>
        /// Gets or sets the value of MotionProfileTrackVisibility.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("MotionProfileTrackVisibility"), StorageVersion("3.9.0.0")]
        public bool MotionProfileTrackVisibility { get; set; }

        /// <summary>
        /// Gets or sets the value of DerivationTrackVisibility.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("DerivationTrackVisibility"), StorageVersion("3.9.0.0")]
        public bool DerivationTrackVisibility { get; set; }

        /// <summary>
        /// Gets or sets the value of TappetTrackVisibility.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("TappetTrackVisibility"), StorageVersion("3.9.0.0")]
        public bool TappetTrackVisibility { get; set; }

        /// <summary>
        /// Gets or sets the value of ProfileVisibility.
        /// </summary>
        public int ProfileVisibility
        {
            // This view setting is not kept for tappet tracks; reading or writing it always
            // throws.
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets or sets the value of InnerSplitterDistance.
        /// </summary>
        public int InnerSplitterDistance
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets or sets the value of OuterSplitterDistance.
        /// </summary>
        public int OuterSplitterDistance
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets or sets the table view visibility
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("TableViewColumnList"), StorageVersion("3.9.0.0")]
        public int TableViewColumnVisibililty { get; set; }

        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("XScaleActualRangeMin"), StorageVersion("3.9.0.0")]
        public float XScaleActualRangeMin { get; set; }

        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("XScaleActualRangeMax"), StorageVersion("3.9.0.0")]
        public float XScaleActualRangeMax { get; set; }

        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("YScaleActualRangeMin"), StorageVersion("3.9.0.0")]
        public float YScaleActualRangeMin { get; set; }

        [DefaultDuplication(DuplicationMethod.Copy), DefaultSerialization("YScaleActualRangeMax"), StorageVersion("3.9.0.0")]
        public float YScaleActualRangeMax { get; set; }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            // Help opens a fixed topic in the cam editor help file, while the keyword lookup
            // returns null.
            return "LanrovelCamEditor.chm::/LanrovelCamEditor_100130a.html#wp1086114";
        }
    }
}
