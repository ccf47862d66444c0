using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.LibManObject
{
  /// <summary>
  /// Items of this class reference libraries that are managed by the <see cref="IManagedLibraryManager"/> interface.
  /// </summary>
  [TypeGuid("{51A11660-6C0D-4598-8C08-419C5845EA1F}")]
  [StorageVersion("3.3.0.0")]
  public class ManagedLibManItem : AbstractLibManItem, IManagedLibManItem2
  {
    /// <summary>
    /// Information for serialization. see GetPlaceholderInfo()
    /// </summary>
    [DefaultSerialization("Name")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.Ignore)]
    private string _stName;

    /// <summary>
    /// The effective version for this item. Note that the resolution may not be available.
    /// Also note that the new and streamlined library versioning creates placeholders for every resolution.
    /// This field will be null if no resolution is available, otherwise it will contain the version of the resolution.
    /// </summary>
    private string _stEffectiveResolution;

    /// <summary>
    /// The library info description used to generate <see cref="FileReference"/>.
    /// </summary>
    private IManagedLibrary _effectiveResolution;

    /// <summary>
    /// Repository the current resolution came from. It is null together with the resolution, and
    /// GetPath needs both.
    /// </summary>
    private IManagedLibraryRepository _effectiveRepos;

    /// <summary>
    /// Indicates whether the library is installed.
    /// </summary>
    private bool _bNotInstalled;

    /// <summary>
    /// A parameterless constructor that is needed for serialization.
    /// </summary>
    public ManagedLibManItem() { }

    /// <summary>
    /// Initializes a new instance of <see cref="ManagedLibManItem" />.
    /// </summary>
    /// <param name="nId">The item's id (<see cref="ILibManItem.Id" />).</param>
    /// <param name="stName">
    /// The name of the library. The library will get the first resolution that is found by <see cref="IManagedLibraryManager.ResolveAliases"/>,
    /// or no resolution if none is found.
    /// </param>
    public ManagedLibManItem(long nId, string stName)
      : base(nId)
    {
      // The name drives resolution, equality and hashing, so it may not be null.
      if (stName == null)
      {
        throw new ArgumentNullException("stName");
      }
      _stName = stName;
      _stNamespace = Common.MakeValidIdentifier(stName);
      // After deserialization we must always update the effective resolution, but only the
      // saved version is available. That's also why we don't call Resolve in GetPlaceHolderInfo.
      Resolve(null);
      // But when we have actual info about the library, we can find out the correct default namespace.
      // If there is no info we stick to the automatic one.
      if (_effectiveResolution != null)
      {
        // Replaces the identifier derived from the name with the library's declared default
        // namespace.
        _stNamespace = Common.GetDefaultNamespace(_effectiveResolution);
      }
    }

    /// <summary>
    /// <see cref="AbstractLibManItem.Name" />
    /// </summary>
    public override string Name
    {
      get { return _stName; }
    }

    /// <summary>
    /// <see cref="AbstractLibManItem.GetPath" />
    /// </summary>
    public override string GetPath(ILibraryResolutionContext ctx)
    {
      // An unresolved library, or one without a repository, yields null, which callers treat as
      // not found.
      if (_effectiveResolution != null && _effectiveRepos != null)
      {
        LibraryResolutionContext ctxLocal = ctx as LibraryResolutionContext;
        string path;
        // A path cached in the compilation context wins, so repeated lookups during one compile do
        // not hit the repository again.
        if (ctxLocal != null && ctxLocal.GetPath(_effectiveResolution, out path))
        {
          return path;
        }
        // A repository with its own file lookup is asked directly, and the global manager is the
        // fallback.
        if (_effectiveRepos is IManagedLibraryRepository2 repo2)
        {
          path = repo2.GetFilePath(_effectiveResolution);
        }
        else
        {
          path = APEnvironment.ManagedLibraryMgr.GetFilePath(_effectiveResolution);
        }
        if (ctxLocal != null)
        {
          // A null path is cached as well.
          ctxLocal.PutPath(_effectiveResolution, path);
        }
        return path;
      }
      return null;
    }

    /// <summary>
    /// <see cref="AbstractLibManItem.TryLoad" />
    /// </summary>
    public override Exception TryLoad(ILibraryResolutionContext ctx)
    {
      IManagedLibrary oldResolution = this._effectiveResolution;
      bool wasNotInstalled = this._bNotInstalled;
      // Earlier state is captured before Resolve changes it, so the finally block can detect a
      // change.
      string effectiveResolutionString = Resolve(ctx);
      try
      {
        if (effectiveResolutionString == null)
        {
          // not found, return file either configured or best guess.
          this._bNotInstalled = true;
          // No resolution at all means a placeholder failure. A resolution without a file means
          // the library is not installed.
          return new PlaceholderLibraryNotResolvedException(_stName);
        }
        else
        {
          string stPath = GetPath(ctx);
          if (_effectiveResolution == null || stPath == null)
          {
            this._bNotInstalled = true;
            return new ManagedLibraryNotInstalledException(effectiveResolutionString);
          }
          // A load error is returned as is and leaves _bNotInstalled unchanged.
          Exception x = APEnvironment.LibraryLoader.TryLoadLibrary(this._effectiveResolution, stPath, null, false);
          if (x != null)
          {
            return x;
          }
          // Previously this load failed. We have an updated library info and can hopefully load it now.
          if (this._bNotInstalled)
          {
            try
            {
              // Cleared before the update, and restored if the update fails, so the item keeps
              // being reported as not installed.
              this._bNotInstalled = false;
              ((IEngine3)APEnvironment.Engine).UpdateLanguageModel(this._nRootLibManProjectHandle, this._rootLibManObjectGuid);
            }
            catch
            {
              this._bNotInstalled = true;
            }
          }
          return null;
        }
      }
      finally
      {
        // ContentChanged fires when the resolved library's display name changes or the installed
        // state flips, whichever way the method returns.
        if (_effectiveResolution != null && oldResolution != null && _effectiveResolution.DisplayName != oldResolution.DisplayName)
        {
          this.OnContentChanged(EventArgs.Empty);
        }
        else if (this._bNotInstalled != wasNotInstalled)
        {
          this.OnContentChanged(EventArgs.Empty);
        }
      }
    }

    private string Resolve(ILibraryResolutionContext ctx)
    {
      string stEffectiveResolution;
      string oldIdSpec;
      bool isPlaceholderResolution;
      string originalSpec;
      stEffectiveResolution = Common.ResolvePlaceholderLibrary(ctx, this._nRootLibManProjectHandle, this._rootLibManObjectGuid, this._stName, this._stName, false, MappingResolution.TypeGuid, out oldIdSpec, out isPlaceholderResolution, out originalSpec);
      // The lookup is redone when the spec changed, when nothing is cached, or when the spec has a
      // wildcard, because a wildcard can match a newly installed version.
      if (stEffectiveResolution != this._stEffectiveResolution || this._effectiveResolution == null || stEffectiveResolution != null && stEffectiveResolution.Contains("*"))
      {
        // If there are wildcards somewhere don't use cached objects; they will return wrong file names if another version has become installed in the meantime.
        if (!String.IsNullOrEmpty(stEffectiveResolution))
        {

          // Can return null even for a non-empty spec, which GetPath and TryLoad then treat as not
          // installed.
          this._effectiveResolution = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, stEffectiveResolution, out this._effectiveRepos);
        }
        else
        {
          this._effectiveResolution = null;
          this._effectiveRepos = null;
        }
        this._stEffectiveResolution = stEffectiveResolution;
      }
      return this._stEffectiveResolution;
    }

    /// <summary>
    /// <see cref="AbstractLibManItem.Equals" />
    /// </summary>
    public override bool Equals(object obj)
    {
      ManagedLibManItem managedLibrary = obj as ManagedLibManItem;
      if (managedLibrary == null)
      {
        return false;
      }
      // Identity is the library name, compared case-insensitively. The resolved version is
      // ignored, and this agrees with GetHashCode.
      return string.Equals(_stName, managedLibrary._stName, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// <see cref="AbstractLibManItem.GetHashCode" />
    /// </summary>
    public override int GetHashCode()
    {
      return StringComparer.OrdinalIgnoreCase.GetHashCode(_stName);
    }

    /// <summary>
    /// <see cref="AbstractLibManItem.ToString" />
    /// </summary>
    public override string ToString()
    {
      // Null until a resolution was found.
      return _stEffectiveResolution;
    }

    /// <summary>
    /// <see cref="IManagedLibraryItem.ManagedLibrary" />
    /// <remarks>If the library cannot be resolved, or the resolution is incomplete, this property will return
    /// <c>null</c> and you will have to call <see cref="AbstractLibManItem.GetPath" /> to get information about
    /// the library.</remarks>
    /// </summary>
    public IManagedLibrary ManagedLibrary
    {
      get { return GetManagedLibrary(null); }
    }

    /// <summary>
    /// <see cref="IManagedLibraryItem.ManagedLibrary" />
    /// <remarks>If the library cannot be resolved, or the resolution is incomplete, this property will return
    /// <c>null</c> and you will have to call <see cref="AbstractLibManItem.GetPath" /> to get information about
    /// the library.</remarks>
    /// </summary>
    public IManagedLibrary GetManagedLibrary(ILibraryResolutionContext ctx)
    {
      // Resolves again on each access, so the result follows changes in installed versions.
      Resolve(ctx);
      return _effectiveResolution;
    }

    public override object Clone(ILibraryResolutionContext ctx)
    {
      // Uses the parameterless constructor so it does not resolve during cloning. The clone leaves
      // the resolution unset and resolves on first use.
      ManagedLibManItem c = new ManagedLibManItem();
      c.CloneFromBase(this, ctx);
      c._stName = this._stName;
      return c;
    }
  }
}
