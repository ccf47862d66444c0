using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.RepositoryElementsResolver;

namespace PELTELOR.ElreVia.VisualObject
{
  /// <summary>
  /// Information object to save visu specific meta data.
  /// </summary>
  [TypeGuid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}")]
  [StorageVersionAttribute("3.3.0.0")]
  public class VisualProperty : GenericObject2, IVisualProperty6
  {
    #region static part
    /// <summary>
    /// Returns Guid of class VisualProperty
    /// </summary>
    public static Guid Guid
    {
      get
      {
        // Reads the TypeGuid attribute on this class; removing that attribute makes index 0 throw.
        return ((TypeGuidAttribute)(typeof(VisualProperty).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;
      }
    }
    #endregion
    #region data
    /// <summary>
    /// The serialization names and storage versions below define the stored format; renaming a key
    /// loses older saved values.
    /// </summary>
    [DefaultSerializationAttribute("IsStartVisu")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.CopyByValue)]
    bool _bStartVisu;
    [DefaultSerializationAttribute("VisuSizeMode")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.CopyByValue)]
    VisualVisuSizeMode _dwVisuSizeMode;
    /// <summary>
    /// Defaults to 1024 by 768 when a stored object carries no size.
    /// </summary>
    [DefaultSerializationAttribute("SizeX")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.CopyByValue)]
    private int _iSizeX = DefaultWidth;
    [DefaultSerializationAttribute("SizeY")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.CopyByValue)]
    private int _iSizeY = DefaultHeight;
    /// <summary>
    /// Not serialized directly; it is persisted through the integer VisuUsageType property.
    /// </summary>
    VisualUsageType _dwUsageType;
    [DefaultSerializationAttribute("Internal")]
    [StorageVersion("3.5.4.0")]
    [StorageDefaultValue(false)]
    [DefaultDuplication(DuplicationMethod.CloneByValue)]
    bool _bInternal;
    /// <summary>
    /// Only meaningful when DialogIsOpaqueIsSet is true; both default to false for objects stored
    /// before this version.
    /// </summary>
    [DefaultSerializationAttribute("DialogIsOpaque")]
    [StorageVersion("3.5.11.0")]
    [StorageDefaultValue(false)]
    [DefaultDuplication(DuplicationMethod.CloneByValue)]
    bool _bDialogIsOpaque;
    [DefaultSerializationAttribute("DialogIsOpaqueIsSet")]
    [StorageVersion("3.5.11.0")]
    [StorageDefaultValue(false)]
    [DefaultDuplication(DuplicationMethod.CloneByValue)]
    bool _bDialogIsOpaqueIsSet;
    [DefaultSerializationAttribute("UseParentSizeProperties")]
    [StorageVersion("4.4.0.0")]
    [StorageDefaultValue(false)]
    [DefaultDuplication(DuplicationMethod.CloneByValue)]
    bool _bUseParentSizeProperties;
    /// <summary>
    /// Values stored before this version come back null through StorageDefaultValue.
    /// </summary>
    [DefaultSerializationAttribute("ToolboxCategory")]
    [StorageVersion("4.7.0.0")]
    [StorageDefaultValue(null)]
    [DefaultDuplication(DuplicationMethod.CloneByValue)]
    string _stToolboxCategory;
    [DefaultSerializationAttribute("ToolboxImageId")]
    [StorageVersion("4.7.0.0")]
    [StorageDefaultValue(null)]
    [DefaultDuplication(DuplicationMethod.CloneByValue)]
    string _stToolboxImageId;
    [DefaultSerializationAttribute("IsCustomCategory")]
    [StorageVersion("4.7.0.0")]
    [StorageDefaultValue(false)]
    [DefaultDuplication(DuplicationMethod.CloneByValue)]
    bool _bIsCustomCategory;
    #endregion

    #region Properties

    /// <summary>
    /// The width the visualization should have.
    /// </summary>
    internal int Width
    {
      // Write-only so the width can be set alone; callers read it back through Size.
      set
      {
        _iSizeX = value;
      }
    }

    /// <summary>
    /// The height the visualization should have.
    /// </summary>
    internal int Height
    {
      set
      {
        _iSizeY = value;
      }
    }

    /// <summary>
    /// The VisuSizeMode.
    /// </summary>
    public VisualVisuSizeMode VisuSizeMode
    {
      get { return _dwVisuSizeMode; }
      set { _dwVisuSizeMode = value; }
    }

    /// <summary>
    /// Determines whether visualization is used as dialog or as embedded.
    /// </summary>
    public VisualUsageType UsageType
    {
      get { return _dwUsageType; }
      set { _dwUsageType = value; }
    }

    /// <summary>
    /// View name for usage type setting
    /// </summary>
    [DefaultSerializationAttribute("VisuUsageType")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.CloneByValue)]
    public int VisuUsageType
    {
      // Casts without range checking, so any stored integer becomes an enum value, even one with
      // no named member.
      get { return (int)_dwUsageType; }
      set { _dwUsageType = (VisualUsageType)value; }
    }

    /// <summary>
    /// Returns a value which is used by default as the width of a visualization.
    /// </summary>
    public static int DefaultWidth
    {
      get { return 1024; }
    }

    /// <summary>
    /// Returns a value which is used by default as the height of a visualization.
    /// </summary>
    public static int DefaultHeight
    {
      get { return 768; }
    }

    /// <summary>
    /// The size the visualization should have.
    /// </summary>
    public Size Size
    {
      get { return new Size(_iSizeX, _iSizeY); }
      set
      {
        _iSizeX = value.Width;
        _iSizeY = value.Height;
      }
    }

    /// <summary>
    /// Indicates whether this visualization is the start visualization.
    /// </summary>
    public bool IsStartVisu
    {
      get { return _bStartVisu; }
      set { _bStartVisu = value; }
    }

    /// <summary>
    /// Indicates whether this object is used as internal visualization.
    /// </summary>
    public bool Internal
    {
      get { return _bInternal; }
      set { _bInternal = value; }
    }
    /// <summary>
    /// Determines whether visualization dialog background is opaque.
    /// </summary>
    public bool DialogIsOpaque
    {
      get { return _bDialogIsOpaque; }
      set { _bDialogIsOpaque = value; }
    }

    /// <summary>
    /// Determines whether DialogIsOpaque has been customized for visualization dialog.
    /// </summary>
    public bool DialogIsOpaqueIsSet
    {
      get { return _bDialogIsOpaqueIsSet; }
      set { _bDialogIsOpaqueIsSet = value; }
    }

    /// <summary>
    /// Specifies whether this visualization should use the size properties of the whole project or its own.
    /// </summary>
    public bool UseParentSizeProperties
    {
      get { return _bUseParentSizeProperties; }
      set { _bUseParentSizeProperties = value; }
    }

    /// <summary>
    /// The category in which the current visualization should appear in the visualization browser.
    /// </summary>
    public string ToolboxCategory
    {
      get
      {
        // A category picked from the list is stored in a form that is turned into localized text
        // on read; a custom category is returned exactly as entered.
        if (!_bIsCustomCategory)
        {
          return Utilities.FindLocalizedCategory(_stToolboxCategory);
        }

        return _stToolboxCategory;
      }
      set { _stToolboxCategory = value; }
    }

    /// <summary>
    /// The id of the image used for the visualization in the visualization browser and toolbox.
    /// </summary>
    public string ToolboxImageId
    {
      get { return _stToolboxImageId; }
      set { _stToolboxImageId = value; }
    }

    /// <summary>
    /// Flag indicating if the <see cref="ToolboxCategory"/> entered is custom or selected from the list.
    /// </summary>
    public bool IsCustomCategory
    {
      get { return _bIsCustomCategory; }
      set { _bIsCustomCategory = value; }
    }
    #endregion
  }
}
