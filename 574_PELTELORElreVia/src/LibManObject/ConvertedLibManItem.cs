using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.ProjectConversion;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.PersistentData;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Core.Components;
using System.ComponentModel;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.MessageService;
using System.Windows.Forms;
using System.Security.Permissions;

namespace PELTELOR.ElreVia.LibManObject
{
  /// <summary>
  ///This class is only supported for backward compatbility with projects before 3.3.0.2.
  ///Items of this class are not serialized any more.
  ///This class does not support placeholder libraries.
  ///</summary> 
  [TypeGuid("{2C77E159-3DAD-4af4-9F01-4BE543ACB298}")]
  [StorageVersion("3.3.0.0")]
  [Obsolete("ConvertedLibManItems are no longer supported")]
  public class ConvertedLibManItem : AbstractLibManItem, IConvertedLibManItem
  {
    /// <summary>
    /// Absolute library file path. The constructor never leaves it null, though deserialization
    /// can.
    /// </summary>
    [DefaultSerialization("Path")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.Ignore)]
    private string _stPath;

    [DefaultSerialization("Converter")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.Ignore)]
    private Guid _projectConverterFactoryGuid;

    /// <summary>
    /// A parameterless constructor that is needed for serialization.
    /// </summary>
    public ConvertedLibManItem() { }

    /// <summary>
    /// Initializes a new instance of <see cref="ConvertedLibManItem" />.
    /// </summary>
    /// <param name="nId">The item's id (<see cref="ILibManItem.Id" />).</param>
    /// <param name="stPath">The absolute path of the library file.</param>
    /// <param name="projectConverterFactoryGuid">The guid that was returned by <see cref="IProjectConverterInfo.GetFactoryGuid"/>.</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="stPath"/> is <c>null</c>.</exception>
    public ConvertedLibManItem(long nId, string stPath, Guid projectConverterFactoryGuid)
      : base(nId)
    {
      // The path backs Name, Equals and GetHashCode, so it must never be null.
      if (stPath == null)
      {
        throw new ArgumentNullException("stPath");
      }
      _stPath = stPath;
      _projectConverterFactoryGuid = projectConverterFactoryGuid;
      //Namespace wird derzeit nur dazu verwendet, um in den Editor-Dialogen mindestens
      //einen Namen für diese Bibliothek anzuzeigen. Daher genügt hier ein einfaches
      //Abschneiden des Dateinamens.
      _stNamespace = Common.MakeValidIdentifier(Path.GetFileNameWithoutExtension(stPath));
    }

    /// <summary>
    /// <see cref="IConvertedLibManItem.ProjectConverterFactoryGuid" />
    /// </summary>
    public Guid ProjectConverterFactoryGuid
    {
      get { return _projectConverterFactoryGuid; }
    }
    
    /// <summary>
    /// <see cref="AbstractLibManItem.GetPath" />
    /// </summary>
    public override string GetPath(ILibraryResolutionContext ctx)
    {
      // The stored path is returned unchanged, whether or not the file exists on this PC.
      return _stPath;
    }

    /// <summary>
    /// <see cref="IConvertedLibManItem.Path" />
    /// </summary>
    string IConvertedLibManItem.Path
    {
      get { return _stPath; }
    }

    /// <summary>
    /// <see cref="AbstractLibManItem.Name" />
    /// </summary>
    public override string Name
    {
      // Name is the full path rather than the namespace convention, so parameter lookups key on
      // the path.
      get { return GetPath(null); }
    }

    /// <summary>
    /// <see cref="AbstractLibManItem.TryLoad" />
    /// </summary>
    public override Exception TryLoad(ILibraryResolutionContext ctx)
    {
      // Throws instead of returning an exception, which breaks the base contract that TryLoad
      // never throws. Load and GetDependencies callers see a NotSupportedException.
      throw new NotSupportedException("Converted LibManItems are no longer supported");
    }

    /// <summary>
    /// <see cref="AbstractLibManItem.Equals" />
    /// </summary>
    public override bool Equals(object obj)
    {
      ConvertedLibManItem libraryString = obj as ConvertedLibManItem;
      if (libraryString == null)
      {
        return false;
      }
      // Paths are compared case-insensitively to match Windows file names. This agrees with
      // GetHashCode.
      return String.Compare(GetPath(null), libraryString.GetPath(null), StringComparison.OrdinalIgnoreCase) == 0;
    }

    /// <summary>
    /// <see cref="AbstractLibManItem.GetHashCode" />
    /// </summary>
    public override int GetHashCode()
    {
      return StringComparer.OrdinalIgnoreCase.GetHashCode(_stPath);
    }

    /// <summary>
    /// <see cref="AbstractLibManItem.ToString" />
    /// </summary>
    public override string ToString()
    {
      // Example: a path of C:\Libs\Util.lib gives Util.
      return System.IO.Path.GetFileNameWithoutExtension(_stPath);
    }

    /// <summary>
    /// See <see cref="AbstractLibManItem.Clone" />
    /// </summary>
    public override object Clone(ILibraryResolutionContext ctx)
    {
      // Uses the parameterless constructor so the null check and namespace derivation are skipped.
      // The namespace comes from CloneFromBase.
      ConvertedLibManItem clone = new ConvertedLibManItem();
      clone.CloneFromBase(this, ctx);
      clone._stPath = _stPath;
      clone._projectConverterFactoryGuid = _projectConverterFactoryGuid;
      return clone;
    }
  }
}
