namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
  using System;
  using System.IO;
  using System.Linq;
  using Lanrovel.Motion.Contracts.EditorFacade;
  using Lanrovel.PlcDesigner.CamEditor.Contracts;
  using DataModel = Lanrovel.PlcDesigner.CamEditor.Contracts.DataModel;
  using PointDistribution = Lanrovel.PlcDesigner.CamEditor.Contracts.PointDistribution;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core.OnlineHelp;
  using PELTELOR.ElreVia.Online;
  using PELTELOR.ElreVia.DeviceObject;

  /// <summary>
  /// Track object for the storage of CAM track data.
  /// </summary>
  [TypeGuid("{644CEF52-DAC0-4BBD-BECC-9DA1E8EDEC1C}")]
  [StorageVersion("3.9.0.0")]
  public class CamTrack : GenericObject2, ICamTrack2, ICamTrack, ITrackFile, ITrackSetting, IHasAssociatedOnlineHelpTopic
  {
    /// <summary>
    /// The namespace GUID used for IDs (NamespaceGuid : {226E10D3-7C99-438E-92BC-4954AA164994}).
    /// </summary>
    internal static readonly Guid NamespaceGuid = new Guid("{226E10D3-7C99-438E-92BC-4954AA164994}");

    /// <summary>
    /// The track type name (when adding new instances).
    /// </summary>
    internal const string TypeName = "CamTrack";

    private static readonly IUniqueIdGenerator _uniqueIdGenerator = new LocalUniqueIdGenerator();

    private byte[] _fileContent;
    private double xMinRange;
    private double xMaxRange;
    private double yMinRange;
    private double yMaxRange;
    private int _amountOfPoints;

    /// <summary>
    /// Initializes a new instance of the <see cref="CamTrack"/> class.
    /// </summary>
    public CamTrack()
    {
      // These are the defaults for a new track before any file is loaded. Initialize later
      // overwrites only those values that the track file provides.
      this.TimeBasedHorizontalScaling = false;
      this.VerticalScaling = 1;
      this.MotionProfileTrackVisibility = true;
      this.DerivationTrackVisibility = true;
      this.TappetTrackVisibility = false;
      this.ProfileVisibility = 7;
      this.OuterSplitterDistance = -1;
      this.InnerSplitterDistance = -1;
      // All 24 low bits are set, so every table column starts visible.
      this.TableViewColumnVisibililty = 0xFFFFFF;

      // No content until Initialize receives a non-empty file, so Checksum returns 0 and
      // GetFileData throws until then.
      this._fileContent = null;
      this.XMinRange = 0.0;
      this.XMaxRange = 360.0;
      this.XUnit = "°";
      this.YMinRange = 0.0;
      this.YMaxRange = 360.0;
      this.YUnit = "mm";
      this.DataModel = DataModel.SegmentBased;
      // MaxSegments starts at 20. Initialize only ever raises it, based on the segment count in
      // the file.
      this.MaxSegments = 20;
      this.ReferenceVelocity = 360.0;
      this.MasterXPositionVariableName = string.Empty;
    }

    #region ObjectManager related members

    /// <summary>
    /// Checks if the given name is valid for this object.
    /// </summary>
    /// <param name="stName">The name to be checked.</param>
    /// <returns>result of the test</returns>
    /// <exception cref="ObjectNameNotUniqueException">if the name is already in use</exception>
    public bool CheckName(string stName)
    {
      // An invalid file name is rejected by returning false. A duplicate name is reported by
      // throwing instead, so callers have to handle both outcomes.
      if (!Common.IsValidFilename(stName))
      {
        return false;
      }

      if (MetaObject == null)
      {
        // no IMetaObject available, so we can skip the uniqueness test
        return true;
      }

      // The uniqueness rule is per parent device: a cam track may share its name with cam tracks
      // under other devices, but not with one under the same device.
      IObject parentDeviceObject = Common.GetParentDeviceObject(this.ProjectHandle, this.ParentGuid);

      Guid[] existingObjects = Common.ObjectManager.GetAllObjects(this.ProjectHandle, stName);
      foreach (Guid existingObject in existingObjects)
      {
        IMetaObject existingObjectMeta = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, existingObject);
        // Only objects that are cam tracks are counted as duplicates. Other object types with the
        // same name are ignored.
        if ((null != existingObjectMeta) && (null != existingObjectMeta.Object)
            && (existingObjectMeta.Object is ICamTrack)
            && (Common.GetParentDeviceObject(existingObjectMeta.ProjectHandle, existingObjectMeta.ObjectGuid).MetaObject.ObjectGuid
                == parentDeviceObject.MetaObject.ObjectGuid))
        {
          // found duplicate name
          throw new ObjectNameNotUniqueException(this.ProjectHandle, Guid.NewGuid(), stName);
        }
      }

      return true;
    }

    /// <summary>
    /// Called when the object was renamed.
    /// </summary>
    public void HandleRenamed()
    {
    }

    /// <summary>
    /// Performs additional initialization after the object has been deserialized from file.
    /// </summary>
    public override void AfterDeserialize()
    {
      base.AfterDeserialize();

      // The ranges, units and counts are filled from the file again after loading. If the stored
      // file cannot be read, the values deserialized from the project are kept instead.
      this.InitializeFromFileContent();
    }

    #endregion

    #region ICamTrack Members

    #region ITrackContent Members

    /// <summary>
    /// Gets the position text.
    /// </summary>
    /// <param name="nPosition">The position.</param>
    /// <returns>
    /// The position as string
    /// </returns>
    public string GetPositionText(long nPosition)
    {
      return string.Empty;
    }

    /// <summary>
    /// Gets the content.
    /// </summary>
    /// <param name="nPosition">The position.</param>
    /// <param name="nLength">Length of the block.</param>
    /// <param name="bWord">Word display workflow.</param>
    /// <returns>
    /// The content as string
    /// </returns>
    public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
    {
      return string.Empty;
    }

    #endregion

    /// <summary>
    /// Returns whether the receiver accepts the given object as its parent.
    /// </summary>
    /// <param name="parentObject">The parent object.</param>
    /// <returns>
    /// whether the receiver accepts the given object as its parent
    /// </returns>
    public bool AcceptsParentObject(IObject parentObject)
    {
      // Cam tracks can only be placed inside a cam track folder. They cannot be top-level objects
      // and cannot have children.
      return parentObject is ICamTrackFolder;
    }

    /// <summary>
    /// Returns whether the receiver accepts the given object as child.
    /// </summary>
    /// <param name="childObjectType">The kind of object to be checked.</param>
    /// <returns>whether the receiver accepts the given type as child</returns>
    public bool AcceptsChildObject(Type childObjectType)
    {
      return false;
    }

    /// <summary>
    /// Checks the passed relationships for consistency.
    /// </summary>
    /// <param name="parentObject">New parent object.</param>
    /// <param name="childObjects">Changed childs.</param>
    /// <returns>The maximum severity encountered, whereas info creates a return value of 0, a warning creates a value greater than 0, an error creates a
    ///   value smaller than 0.</returns>
    public int CheckRelationships(IObject parentObject, IObject[] childObjects)
    {
      return 0;
    }

    /// <summary>
    /// Gets or sets the meta object.
    /// </summary>
    /// <value>The meta object.</value>
    public IMetaObject MetaObject { get; set; }

    /// <summary>
    /// Get a namespace identical with the object type.
    /// </summary>
    public Guid Namespace
    {
      get
      {
        return NamespaceGuid;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the object can be renamed.
    /// </summary>
    /// <value>If <c>true</c> the object can be renamed; otherwise, it cannot be renamed.</value>
    public bool CanRename
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Gets the embedded objects this object exposes.
    /// </summary>
    /// <value>An array of objects, one per embedded object; may be <c>null</c> if there are no embedded objects.</value>
    public IEmbeddedObject[] EmbeddedObjects
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// Gets an <see cref="IUniqueIdGenerator"/> instance for this object type, or <c>null</c>
    ///   if the IDs of this object type are not unique.
    /// </summary>
    /// <value>The unique id generator.</value>
    public IUniqueIdGenerator UniqueIdGenerator
    {
      get
      {
        return _uniqueIdGenerator;
      }
    }

    /// <summary>
    /// Returns whether the receiver accepted as top level object in the Object Organizer.
    /// </summary>
    /// <param name="nProjectHandle">The Project Handle.</param>
    public bool AcceptsTopLevel(int nProjectHandle)
    {
      return false;
    }

    #endregion

    #region ITrackFile

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name
    {
      get
      {
        if (this.MetaObject == null)
        {
          return string.Empty;
        }

        return this.MetaObject.Name;
      }

      set
      {
        if (this.MetaObject != null)
        {
          // Renaming goes through the object manager rather than setting a field here, so the new
          // name is read back from MetaObject.
          Common.ObjectManager.RenameObject(this.MetaObject.ProjectHandle, this.MetaObject.ObjectGuid, value);
        }
      }
    }

    /// <summary>
    /// Gets the name of the file.
    /// </summary>
    /// <value>
    /// The name of the file.
    /// </value>
    public string FileName
    {
      get
      {
        // A missing meta object or an empty name gives a placeholder file name. Surrounding
        // whitespace is trimmed from the name before the extension is added.
        if (this.MetaObject == null || string.IsNullOrEmpty(this.MetaObject.Name))
        {
          return "UNDEFINED.lcp";
        }
        else
        {
          return this.MetaObject.Name.Trim() + ".lcp";
        }
      }
    }

    /// <summary>
    /// Gets the file data
    /// </summary>
    public MemoryStream GetFileData
    {
      // A new stream is created on each access and wraps the stored array without copying it. If
      // no content has been set, the MemoryStream constructor throws on the null array.
      get { return new MemoryStream(this._fileContent); }
    }

    /// <summary>
    /// Gets the date when the file data was last changed.
    /// </summary>
    /// <value>
    /// The data last changed.
    /// </value>
    public DateTime DataLastChanged
    {
      get { return ConvertTimeCodeToDateTime(this.TimeCode); }
    }

    /// <summary>
    /// Converts the time stamp to the <see cref="DateTime"/> format
    /// </summary>
    /// <param name="timeCode">The timeCode to be converterd</param>
    /// <returns>The DateTime value for the timecode</returns>
    private static DateTime ConvertTimeCodeToDateTime(int timeCode)
    {
      // timestamp is based at 1970-01-01 00:00:00 UTC
      DateTime epoch = new DateTime(1970, 1, 1);
      // The int is reinterpreted as unsigned before conversion, so negative stored values stand
      // for seconds beyond int.MaxValue and not for dates before 1970. For example, -1 becomes
      // 4294967295 seconds.
      double seconds = Convert.ToDouble((uint)timeCode);
      // The epoch has DateTimeKind.Unspecified, and ToLocalTime treats an unspecified value as
      // UTC, so the result is the UTC time code shown in local time.
      return epoch.AddSeconds(seconds).ToLocalTime();
    }

    /// <summary>
    /// Gets or sets the time code.
    /// </summary>
    /// <value>
    /// The time code.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("TimeCode")]
    [StorageVersion("3.9.0.0")]
    public int TimeCode { get; set; }

    /// <summary>
    /// Gets the checksum as int value
    /// </summary>
    public int Checksum
    {
      get
      {
        if (this._fileContent == null)
        {
          return 0;
        }

        if (this._fileContent.Length < 4)
        {
          return 0;
        }

        // The checksum is the last four bytes of the file content, read in the machine's byte
        // order, which is little-endian on the .NET Framework targets. Content shorter than four
        // bytes, or no content at all, yields 0.
        return (int)BitConverter.ToUInt32(this._fileContent, this._fileContent.Length - 4);
      }
    }

    /// <summary>
    /// Gets or sets the file content.
    /// </summary>
    /// <value>
    /// The file content.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("FileContent")]
    [StorageVersion("3.9.0.0")]
    public byte[] FileContent
    {
      get
      {
        return this._fileContent;
      }

      set
      {
        this._fileContent = value;
      }
    }

    /// <summary>
    /// Gets or sets the X min range.
    /// </summary>
    /// <value>
    /// The X min range.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("XMinRange")]
    [StorageVersion("3.9.0.0")]
    public double XMinRange
    {
      get
      {
        return this.xMinRange;
      }

      set
      {
        this.xMinRange = value;
      }
    }

    /// <summary>
    /// Gets or sets the X max range.
    /// </summary>
    /// <value>
    /// The X max range.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("XMaxRange")]
    [StorageVersion("3.9.0.0")]
    public double XMaxRange
    {
      get
      {
        return this.xMaxRange;
      }

      set
      {
        this.xMaxRange = value;
      }
    }

    /// <summary>
    /// Gets or sets the X unit.
    /// </summary>
    /// <value>
    /// The X unit.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("XUnit")]
    [StorageVersion("3.9.0.0")]
    public string XUnit { get; set; }

    /// <summary>
    /// Gets or sets the Y min range.
    /// </summary>
    /// <value>
    /// The Y min range.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("YMinRange")]
    [StorageVersion("3.9.0.0")]
    public double YMinRange
    {
      get
      {
        return this.yMinRange;
      }

      set
      {
        this.yMinRange = value;
      }
    }

    /// <summary>
    /// Gets or sets the Y max range.
    /// </summary>
    /// <value>
    /// The Y max range.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("YMaxRange")]
    [StorageVersion("3.9.0.0")]
    public double YMaxRange
    {
      get
      {
        return this.yMaxRange;
      }

      set
      {
        this.yMaxRange = value;
      }
    }

    /// <summary>
    /// Gets or sets the Y unit.
    /// </summary>
    /// <value>
    /// The Y unit.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("YUnit")]
    [StorageVersion("3.9.0.0")]
    public string YUnit { get; set; }

    /// <summary>
    /// Gets or sets the data model.
    /// </summary>
    /// <value>
    /// The data model.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("DataModel")]
    [StorageVersion("3.9.0.0")]
    public DataModel DataModel { get; set; }

    /// <summary>
    /// Gets or sets the max segments.
    /// </summary>
    /// <value>
    /// The max sgemnets.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("MaxSegments")]
    [StorageVersion("3.9.0.0")]
    public int MaxSegments { get; set; }

    /// <summary>
    /// Gets or sets the amount of points.
    /// </summary>
    /// <value>
    /// The amount of points.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("AmountOfPoints")]
    [StorageVersion("3.9.0.0")]
    public int AmountOfPoints
    {
      get
      {
        return this._amountOfPoints;
      }

      set
      {
        this._amountOfPoints = value;
      }
    }

    /// <summary>
    /// Gets or sets the point distribution.
    /// </summary>
    /// <value>
    /// The point distribution.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("PointDistribution")]
    [StorageVersion("3.9.0.0")]
    public PointDistribution PointDistribution { get; set; }

    /// <summary>
    /// Gets or sets the reference velocity.
    /// </summary>
    /// <value>
    /// The reference velocity.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("ReferenceVelocity")]
    [StorageVersion("3.9.0.0")]
    public double ReferenceVelocity { get; set; }

    /// <summary>
    /// Gets or sets the name of the master X position variable.
    /// </summary>
    /// <value>
    /// The name of the master X position variable.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("MasterXPositionVariableName")]
    [StorageVersion("3.9.0.0")]
    public string MasterXPositionVariableName { get; set; }

    /// <summary>
    /// Initializes the track object from file content.
    /// Important to call this after the Filecontent is deserialized successfully
    /// </summary>
    public void InitializeFromFileContent()
    {
      this.Initialize(this._fileContent);
    }

    /// <summary>
    /// Gets or sets the actual segment count.
    /// </summary>
    /// <value>
    /// The actual segment count.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("ActualAddedSegmentCount")]
    [StorageVersion("3.9.0.0")]
    public int ActualAddedSegmentCount { get; set; }
    #endregion ITrackFile

    #region Internal

    internal void Initialize(string name, byte[] fileContent)
    {
      // A blank or whitespace-only name is replaced by a unique name derived from TypeName.
      // Setting Name only takes effect once MetaObject exists, because the setter renames through
      // the object manager.
      if (!string.IsNullOrWhiteSpace(name))
      {
        this.Name = name;
      }
      else
      {
        this.Name = Common.FindUniqueObjectName(this.ProjectHandle, TypeName);
      }

      this.Initialize(fileContent);
    }

    /// <summary>
    /// Reads the raw track file and copies its ranges, units, counts and time code into the
    /// serialized properties. A null or empty array returns before _fileContent is touched, so the
    /// previous content stays. Any other array is stored first, so even a file the checker cannot
    /// read is kept and exported unchanged; the derived properties are only updated when the read
    /// succeeds and curve content exists.
    /// </summary>
    private void Initialize(byte[] fileContent)
    {
      if (fileContent == null)
      {
        return;
      }

      if (fileContent.Length == 0)
      {
        return;
      }

      this._fileContent = fileContent;
      var checker = CamEditorFacadeFactory.CreateNewTrackFileChecker();
      checker.Read(fileContent);

      if (checker.ReadError)
      {
        return;
      }

      if (!checker.IsCurveContentAvailable)
      {
        return;
      }

      this.XMinRange = (double)checker.Xmin;
      this.XMaxRange = (double)checker.Xmax;
      this.XUnit = checker.XUnit;
      this.ReferenceVelocity = checker.ReferenceVelocity;
      // A point distribution of 0 maps to XEquidistant; every other value maps to
      // SegmentReferenced.
      if (checker.PointDistribution == 0)
      {
        this.PointDistribution = PointDistribution.XEquidistant;
      }
      else
      {
        this.PointDistribution = PointDistribution.SegmentReferenced;
      }

      this.YMinRange = (double)checker.Ymin;
      this.YMaxRange = (double)checker.Ymax;
      this.YUnit = checker.YUnit;
      // The checker's segment count is reduced by one before it is stored. With 21 segments in the
      // file and MaxSegments at 20, MaxSegments becomes 20 and ActualAddedSegmentCount becomes 20.
      // A count of 0 or 1 always gives ActualAddedSegmentCount 1.
      if (checker.SegmentCount > 1)
      {
        // MaxSegments is only raised here, never lowered, so a larger value from the constructor
        // or from deserialization is kept.
        if (checker.SegmentCount > this.MaxSegments)
        {
          this.MaxSegments = (int)checker.SegmentCount - 1;
        }

        this.ActualAddedSegmentCount = (int)checker.SegmentCount - 1;
      }
      else
      {
        if (checker.SegmentCount > this.MaxSegments)
        {
          this.MaxSegments = 1;
        }

        this.ActualAddedSegmentCount = 1;
      }

      // AmountOfPoints only grows. A file with fewer points than the stored value leaves the
      // stored value unchanged.
      if ((int)checker.PointsCount > this.AmountOfPoints)
      {
        this.AmountOfPoints = (int)checker.PointsCount;
      }

      if (checker.IsSegmentBased)
      {
        this.DataModel = DataModel.SegmentBased;
      }
      else
      {
        this.DataModel = DataModel.PointBased;
      }

      // The checker's time code is cast to int. DataLastChanged casts it back to uint, so values
      // above int.MaxValue are restored without loss.
      this.TimeCode = (int)checker.TimeCode;
    }

    internal Guid ParentGuid
    {
      get
      {
        if (this.MetaObject != null)
        {
          return this.MetaObject.ParentObjectGuid;
        }
        else
        {
          // Guid.Empty is returned when the object is not yet attached to a parent.
          return Guid.Empty;
        }
      }
    }

    public int ProjectHandle
    {
      get
      {
        if (this.MetaObject != null)
        {
          return this.MetaObject.ProjectHandle;
        }
        else
        {
          // Before the object is attached to a meta object, the primary project handle is used.
          // CheckName and Initialize rely on this to resolve names at that stage.
          return Common.GetPrimaryProjectHandle();
        }
      }
    }

    #endregion

    #region ITrackSetting

    /// <summary>
    /// Gets or sets the time based horizontal scaling.
    /// </summary>
    /// <value>
    /// The time based horizontal scaling.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("TimeBasedHorizontalScaling")]
    [StorageVersion("3.9.0.0")]
    public bool TimeBasedHorizontalScaling { get; set; }

    /// <summary>
    /// Gets or sets the vertical scaling.
    /// </summary>
    /// <value>
    /// The vertical scaling.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("VerticalScaling")]
    [StorageVersion("3.9.0.0")]
    public int VerticalScaling { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [motion profile track visibility].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [motion profile track visibility]; otherwise, <c>false</c>.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("MotionProfileTrackVisibility")]
    [StorageVersion("3.9.0.0")]
    public bool MotionProfileTrackVisibility { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [derivation track visibility].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [derivation track visibility]; otherwise, <c>false</c>.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("DerivationTrackVisibility")]
    [StorageVersion("3.9.0.0")]
    public bool DerivationTrackVisibility { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [tappet track visibility].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [tappet track visibility]; otherwise, <c>false</c>.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("TappetTrackVisibility")]
    [StorageVersion("3.9.0.0")]
    public bool TappetTrackVisibility { get; set; }

    /// <summary>
    /// Gets or sets the profile visibility.
    /// </summary>
    /// <value>
    /// The profile visibility.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("ProfileVisibility")]
    [StorageVersion("3.9.0.0")]
    public int ProfileVisibility { get; set; }

    /// <summary>
    /// Gets or sets the inner splitter distance.
    /// </summary>
    /// <value>
    /// The inner splitter distance.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("InnerSplitterDistance")]
    [StorageVersion("3.9.0.0")]
    public int InnerSplitterDistance { get; set; }

    /// <summary>
    /// Gets or sets the outer splitter distance.
    /// </summary>
    /// <value>
    /// The outer splitter distance.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("OuterSplitterDistance")]
    [StorageVersion("3.9.0.0")]
    public int OuterSplitterDistance { get; set; }

    /// <summary>
    /// Gets or sets the table view column visibility flags.
    /// </summary>
    /// <value>
    /// The table view column list.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("TableViewColumnList")]
    [StorageVersion("3.9.0.0")]
    public int TableViewColumnVisibililty { get; set; }

    /// <summary>
    /// Gets or sets the X scale actual range minimum.
    /// </summary>
    /// <value>
    /// The X scale actual range minimum.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("XScaleActualRangeMin")]
    [StorageVersion("3.9.0.0")]
    public float XScaleActualRangeMin { get; set; }

    /// <summary>
    /// Gets or sets the X scale actual range maximum.
    /// </summary>
    /// <value>
    /// The X scale actual range maximum.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("XScaleActualRangeMax")]
    [StorageVersion("3.9.0.0")]
    public float XScaleActualRangeMax { get; set; }

    /// <summary>
    /// Gets or sets the Y scale actual range minimum.
    /// </summary>
    /// <value>
    /// The Y scale actual range minimum.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("YScaleActualRangeMin")]
    [StorageVersion("3.9.0.0")]
    public float YScaleActualRangeMin { get; set; }

    /// <summary>
    /// Gets or sets the Y scale actual range maximum.
    /// </summary>
    /// <value>
    /// The Y scale actual range maximum.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("YScaleActualRangeMax")]
    [StorageVersion("3.9.0.0")]
    public float YScaleActualRangeMax { get; set; }

    #endregion ITrackSetting

    /// <summary>
    /// Gets the GUID that specifies the object type.
    /// </summary>
    /// <value>The type GUID.</value>
    public static Guid TypeGuid
    {
      get
      {
        // The TypeGuid attribute on this class is read by reflection, so this value stays the same
        // as the attribute.
        return ((TypeGuidAttribute)typeof(CamTrack).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
      }
    }

    /// <summary>
    /// Gets context-sensitive online help using a unique system identifier for the object.
    /// </summary>
    /// <returns>Context help keyword string.</returns>
    public string GetOnlineHelpKeyword()
    {
      return null;
    }

    /// <summary>
    /// Gets context-sensitive Url for online help.
    /// </summary>
    /// <returns>Url as string.</returns>
    public string GetOnlineHelpUrl()
    {
      return "LanrovelCamEditor.chm::/LanrovelCamEditor_100110.html#wp1090881";
    }

    /// <summary>
    /// Gets or sets the required amount of points.
    /// </summary>
    /// <value>
    /// The required amount of points.
    /// </value>
    [DefaultDuplication(DuplicationMethod.CopyReference)]
    [DefaultSerialization("RequiredAmountOfPoints")]
    [StorageVersion("3.14.0.0")]
    public int RequiredAmountOfPoints { get; set; }
  }
}
