/*
 * Represents a library referenced directly by file path. The path serves as its name, its identity
 * and its load location, and its file name gives the default namespace. Loading is refused with
 * NotSupportedException on every call.
 */
namespace PELTELOR.ElreVia.LibManObject
{
  using System;
  using System.IO;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;

  [TypeGuid("{FF910511-81E3-46ee-95DB-83E79AADB1D0}")]
  [StorageVersion("3.3.0.0")]
  [Obsolete("UnmanagedLibManItem are no longer supported")]
  public class UnmanagedLibManItem : AbstractLibManItem, IUnmanagedLibManItem
  {
    [DefaultSerialization("Path"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.None)]
    private string _stPath;

    public UnmanagedLibManItem()
    {
    }

    /// <summary>
    /// For example, a path ending in "Foo.lib" gives the namespace made from "Foo" by
    /// Common.MakeValidIdentifier. A null path throws.
    /// </summary>
    public UnmanagedLibManItem(long nId, string stPath)
      : base(nId)
    {
      if (stPath == null)
      {
        throw new ArgumentNullException(nameof(stPath));
      }

      _stPath = stPath;
      _stNamespace = Common.MakeValidIdentifier(Path.GetFileNameWithoutExtension(stPath));
    }

    public override string GetPath(ILibraryResolutionContext ctx)
    {
      return _stPath;
    }

    string IUnmanagedLibManItem.Path
    {
      get { return _stPath; }
    }

    /// <summary>
    /// The name is the full path, and ToString gives only the file name without its extension.
    /// </summary>
    public override string Name => this.GetPath(null);

    public override Exception TryLoad(ILibraryResolutionContext ctx)
    {
      return new NotSupportedException("Unmanaged libraries are no longer supported");
    }

    /// <summary>
    /// Paths are compared ordinally and ignoring case. This matches GetHashCode, so paths that
    /// differ only in case count as the same item.
    /// </summary>
    public override bool Equals(object obj)
    {
      var that = obj as UnmanagedLibManItem;
      if (that == null)
      {
        return false;
      }

      return String.Compare(this.GetPath(null), that.GetPath(null), StringComparison.OrdinalIgnoreCase) == 0;
    }

    public override int GetHashCode()
    {
      return StringComparer.OrdinalIgnoreCase.GetHashCode(_stPath);
    }

    public override string ToString()
    {
      return Path.GetFileNameWithoutExtension(this._stPath);
    }

    /// <summary>
    /// Copies the base state and the path only; the namespace comes from whatever CloneFromBase
    /// copies.
    /// </summary>
    public override object Clone(ILibraryResolutionContext ctx)
    {
      var clone = new UnmanagedLibManItem();
      clone.CloneFromBase(this, ctx);
      clone._stPath = _stPath;
      return clone;
    }
  }
}
