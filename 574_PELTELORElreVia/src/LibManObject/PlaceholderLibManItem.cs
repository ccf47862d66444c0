/*
 * Represents a library reference that names a placeholder, not a concrete library, and resolves it
 * on demand through Common.ResolvePlaceholderLibrary using the default resolution, the resolver
 * GUID and the root project and object. Resolve caches the resolution string and the managed
 * library found for it. SetEffective raises a content-changed event when that library or the
 * not-required state actually changes. TryLoad resolves, finds a file path and loads the library,
 * reporting failures as returned exceptions. Change events are switched off while an instance is
 * being built by deserialization or cloning and are switched on afterwards.
 */
namespace PELTELOR.ElreVia.LibManObject
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;

  /// <summary>
  /// Equality and hashing use only the placeholder name, compared case-insensitively, so two items
  /// for the same placeholder collapse into one entry in hash-based collections.
  /// </summary>
  [TypeGuid("{4723EBE7-5BFC-43c6-BE6B-5097002EF6B4}")]
  [StorageVersion("3.3.0.0")]
  public class PlaceholderLibManItem : AbstractLibManItem, IPlaceholderLibManItem5
  {
    #region storage

    [DefaultSerialization("PlaceholderName"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.None)]
    private string _stPlaceholderName;

    #endregion storage

    /// <summary>
    /// These fields are not serialized; Resolve recomputes them. An empty resolution string is
    /// stored as null.
    /// </summary>
    private string _stDefaultResolution;
    private string _stEffectiveResolution;
    private string _stEffectiveResolutionWithPreservedAsterisk;
    private IManagedLibraryRepository _effectiveRepos;

    private readonly static string NOT_RESOLVED = Strings.NotResolved;
    private readonly static string NOT_REQUIRED = Strings.NotRequired;

    public string EffectiveResolutionId => _stEffectiveResolution;

    /// <summary>
    /// Defaults to PlaceholderResolution.TypeGuid; the setter maps Guid.Empty back to that value.
    /// </summary>
    [DefaultSerialization("ResolverGuid"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.None)]
    private Guid _resolverGuid = PlaceholderResolution.TypeGuid;

    private bool EnableChangedEvents { get; set; } = true;

    /// <summary>
    /// Used for deserialization and cloning; events stay off until AfterDeserialize, AfterClone or
    /// the Clone methods turn them back on.
    /// </summary>
    public PlaceholderLibManItem()
    {
      this.EnableChangedEvents = false;
    }

    public override void AfterDeserialize()
    {
      base.AfterDeserialize();
      this.EnableChangedEvents = true;
    }

    public override void AfterClone()
    {
      base.AfterClone();
      this.EnableChangedEvents = true;
    }

    public PlaceholderLibManItem(long nId, string stPlaceholderName, string stDefaultResolution)
      : base(nId)
    {
      if (stPlaceholderName == null) {
        throw new ArgumentNullException(nameof(stPlaceholderName));
      }
      if (stDefaultResolution == null) {
        throw new ArgumentNullException(nameof(stDefaultResolution));
      }

      _stPlaceholderName = stPlaceholderName;
      _stDefaultResolution = stDefaultResolution;
      if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0)) {
        _stNamespace = string.Empty;
      }
      else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0)) {
        this.Resolve(null);
        if (string.IsNullOrEmpty(_stNamespace)) {
          _stNamespace = Common.MakeValidIdentifier(stPlaceholderName);
        }
      }
      else {
        _stNamespace = Common.MakeValidIdentifier(stPlaceholderName);
        this.Resolve(null);
      }
    }

    [DefaultSerialization("DefaultResolution"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.None)]
    public string DefaultResolution
    {
      get => _stDefaultResolution;

      set => this.SetDefaultResolution(value, null);
    }

    /// <summary>
    /// Does nothing if the value is unchanged. Otherwise it stores the value, resolves again with
    /// the given context, and raises Changed only when events are enabled.
    /// </summary>
    private void SetDefaultResolution(string value, ILibraryResolutionContext ctx)
    {
      if (value == null)
        throw new ArgumentNullException(nameof(value));

      if (value != _stDefaultResolution)
      {
        _stDefaultResolution = value;

        Resolve(ctx);
        if (this.EnableChangedEvents)
        {
          this.OnChanged(EventArgs.Empty);
        }
      }
    }

    public IManagedLibrary EffectiveResolution { get; private set; }

    /// <summary>
    /// Raises ContentChanged only while events are enabled and only in these cases: a library
    /// appears where there was none, the library's DisplayName differs, the library goes away, or
    /// the not-required flag flips. The new values are stored in every case.
    /// </summary>
    private void SetEffective(IManagedLibrary effectiveResolution, IManagedLibraryRepository effectiveRepos, bool resolutionNotRequired)
    {
      var raiseContentChanged = false;
      if (this.EnableChangedEvents)
      {
        if (effectiveResolution != null)
        {
          var stEffectiveResolutionDisplayName = this.EffectiveResolution?.DisplayName;
          if (this.EffectiveResolution == null)
          {
            raiseContentChanged = true;
          }
          else if (stEffectiveResolutionDisplayName != effectiveResolution.DisplayName)
          {
            raiseContentChanged = true;
          }
        }
        else if (this.EffectiveResolution != null)
        {
          raiseContentChanged = true;
        }

        if (resolutionNotRequired != this.ResolutionNotRequired)
        {
          raiseContentChanged = true;
        }
      }
      this.EffectiveResolution = effectiveResolution;
      _effectiveRepos = effectiveRepos;
      this.ResolutionNotRequired = resolutionNotRequired;
      if (raiseContentChanged)
      {
        this.OnContentChanged(EventArgs.Empty);
      }
    }

    public string PlaceholderName => _stPlaceholderName;

    public override string Name => "#" + _stPlaceholderName;

    /// <summary>
    /// Returns a path only when both a library and its repository are known. A path cached in a
    /// concrete LibraryResolutionContext is used first. Otherwise the repository is asked if it
    /// supports lookup, or else the global library manager, and the result is stored in the
    /// context.
    /// </summary>
    public override string GetPath(ILibraryResolutionContext ctx)
    {
      if (this.EffectiveResolution != null && _effectiveRepos != null)
      {
        var context = ctx as LibraryResolutionContext;
        if (context != null && context.GetPath(this.EffectiveResolution, out var resolvedPath))
        {
          return resolvedPath;
        }
        if (_effectiveRepos is IManagedLibraryRepository2 x2)
        {
          resolvedPath = x2.GetFilePath(this.EffectiveResolution);
        }
        else
        {
          resolvedPath = APEnvironment.ManagedLibraryMgr.GetFilePath(this.EffectiveResolution);
        }
        context?.PutPath(this.EffectiveResolution, resolvedPath);

        return resolvedPath;
      }

      return null;
    }

    /// <summary>
    /// Returns an exception without throwing it, or null. Null comes back either when the
    /// placeholder is explicitly not required or when the result of TryLoadLibrary is null.
    /// </summary>
    public override Exception TryLoad(ILibraryResolutionContext ctx)
    {
      var stResolution = this.Resolve(ctx);
      if (stResolution == null)
      {
        // the placeholder was not resolved

        if (!this.ResolutionNotRequired)
        {
          // expected resolution
          return new PlaceholderLibraryNotResolvedException(_stPlaceholderName);
        }

        // the placeholder explicitely should not be resolved; do nothing
        return null;
      }

      // A resolution string can exist while FindLibrary found no library; that case is reported as
      // not installed.
      var stPath = this.EffectiveResolution != null
        ? this.GetPath(ctx)
        : null;
      if (stPath == null)
      {
        return new ManagedLibraryNotInstalledException(stResolution);
      }
      else
      {
        return APEnvironment.LibraryLoader.TryLoadLibrary(this.EffectiveResolution, stPath, null, false);
      }
    }

    private string Resolve(ILibraryResolutionContext ctx)
      => Resolve(ctx, out _);

    /// <summary>
    /// The resolver is called on every call, which refreshes the resolution info and the
    /// redirection flag. The library lookup runs again only when the string or the
    /// asterisk-preserving form changed, or no library is known yet, so an unresolved placeholder
    /// is looked up again each time.
    /// </summary>
    private string Resolve(ILibraryResolutionContext ctx, out string resultWithPreservedAsterisk)
    {
      resultWithPreservedAsterisk = null;
      string stResolution = Common.ResolvePlaceholderLibrary(ctx, _nRootLibManProjectHandle, _rootLibManObjectGuid, _stPlaceholderName, _stDefaultResolution, true, _resolverGuid, out _stResolutionInfo, out _bRedirectedResolution, out resultWithPreservedAsterisk);
      if (stResolution != _stEffectiveResolution
        || resultWithPreservedAsterisk != _stEffectiveResolutionWithPreservedAsterisk
        || this.EffectiveResolution == null)
      {
        if (!String.IsNullOrEmpty(stResolution))
        {
          var resultEffectiveResolution = ((IManagedLibraryManager8)APEnvironment.ManagedLibraryMgr).FindLibrary(ctx, stResolution, out var effectiveRepos);
          this.SetEffective(resultEffectiveResolution, effectiveRepos, false);
        }
        else
        {
          // Null means unresolved and an empty string means resolution is not required. For
          // example, "" gives SetEffective(null, null, true) and a stored null, so TryLoad then
          // returns null.
          this.SetEffective(null, null, stResolution == string.Empty);
        }
        _stEffectiveResolution = stResolution;
        _stEffectiveResolutionWithPreservedAsterisk = resultWithPreservedAsterisk;
        if (_stEffectiveResolution != null && _stEffectiveResolution.Length == 0)
        {
          _stEffectiveResolution = null;
        }
        if (_stEffectiveResolutionWithPreservedAsterisk != null && _stEffectiveResolutionWithPreservedAsterisk.Length == 0)
        {
          _stEffectiveResolutionWithPreservedAsterisk = null;
        }

        if (this.EffectiveResolution != null)
        {
          if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0))
          {
            if (string.IsNullOrEmpty(_stNamespace))
            {
              _stNamespace = Common.GetDefaultNamespace(this.EffectiveResolution);
            }
          }
          else
          {
            _stNamespace = Common.GetDefaultNamespace(this.EffectiveResolution);
          }
        }
      }

      // Fills an empty namespace even when the resolution is unchanged, which covers items built
      // by the constructor with an empty namespace.
      if (this.EffectiveResolution != null && string.IsNullOrEmpty(_stNamespace) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
      {
        _stNamespace = Common.GetDefaultNamespace(this.EffectiveResolution);
      }
      resultWithPreservedAsterisk = _stEffectiveResolutionWithPreservedAsterisk;
      return _stEffectiveResolution;
    }

    public override bool Equals(object obj)
    {
      var that = obj as PlaceholderLibManItem;
      if (that == null)
      {
        return false;
      }

      return String.Equals(_stPlaceholderName, that._stPlaceholderName, StringComparison.OrdinalIgnoreCase);
    }

    public override int GetHashCode()
    {
      return StringComparer.OrdinalIgnoreCase.GetHashCode(_stPlaceholderName);
    }

    /// <summary>
    /// Resolves first, so this can update state and raise events. The result has the form "name =
    /// resolution". GetLibraryDisplayName in LibManMissingLibraries parses the text after '=' to
    /// recognize resolvable placeholders.
    /// </summary>
    public override string ToString()
    {
      this.Resolve(null, out var stResolution);
      if (stResolution != null)
      {
        return String.Format("{0} = {1}", _stPlaceholderName, stResolution);
      }
      else if (this.ResolutionNotRequired)
      {
        return String.Format("{0} = {1}", _stPlaceholderName, NOT_REQUIRED);
      }
      else
      {
        return String.Format("{0} = {1}", _stPlaceholderName, NOT_RESOLVED);
      }
    }

    public Guid ResolverGuid
    {
      get => _resolverGuid;

      // Changing the value resolves again and raises Changed without checking EnableChangedEvents.
      set
      {
        if (value == Guid.Empty)
        {
          value = PlaceholderResolution.TypeGuid;
        }
        if (value != _resolverGuid)
        {
          _resolverGuid = value;
          Resolve(null);
          this.OnChanged(EventArgs.Empty);
        }
      }
    }

    public bool ResolutionNotRequired { get; private set; }

    private bool _bRedirectedResolution;

    public bool RedirectedResolution => _bRedirectedResolution;

    public string EffectiveResolutionIgnoreRedirection
    {
      get
      {
        // Calls the resolver with its flag set to false instead of true and discards all outputs,
        // so no cached state changes.
        return Common.ResolvePlaceholderLibrary(null, _nRootLibManProjectHandle, _rootLibManObjectGuid, _stPlaceholderName, _stDefaultResolution, false, _resolverGuid, out _, out _, out _);
      }
    }

    private string _stResolutionInfo;

    public string ResolutionInfo => _stResolutionInfo;

    /// <summary>
    /// The root fields are assigned before SetDefaultResolution so that resolution runs against the
    /// new root. Because the fresh instance starts with a null default, the call always resolves,
    /// and with events off it raises none.
    /// </summary>
    public override AbstractLibManItem CloneAndAssignRootObject(ILibraryResolutionContext ctx, int nRootLibManProjectHandle, Guid rootLibManObjectGuid, LibManObject rootLibMan)
    {
      var pi = new PlaceholderLibManItem();
      pi.CloneFromBase(this, ctx);
      pi._nRootLibManProjectHandle = nRootLibManProjectHandle;
      pi._rootLibManObjectGuid = rootLibManObjectGuid;
      pi._rootLibManObject = rootLibMan;
      pi._stPlaceholderName = _stPlaceholderName;
      pi._resolverGuid = _resolverGuid;
      pi.SetDefaultResolution(_stDefaultResolution, ctx);
      pi.EnableChangedEvents = true;
      return pi;
    }


    /// <summary>
    /// The root handle and GUID are not assigned here; they come from whatever CloneFromBase
    /// copies.
    /// </summary>
    public override object Clone(ILibraryResolutionContext ctx)
    {
      var pi = new PlaceholderLibManItem();
      pi.CloneFromBase(this, ctx);
      pi._stPlaceholderName = _stPlaceholderName;
      pi._resolverGuid = _resolverGuid;
      pi.SetDefaultResolution(_stDefaultResolution, ctx);
      pi.EnableChangedEvents = true;
      return pi;
    }

    /// <summary>
    /// Returns null unless the item is in the pool and the compiler version is at least 3.5.8.0.
    /// Otherwise it resolves the placeholder against each library manager object that has a parent,
    /// falling back to this item's own resolution, and keys the result by parent device. A later
    /// object under the same device overwrites an earlier one.
    /// </summary>
    public IDictionary<Guid, string> GetDeviceResolutions(ILibraryResolutionContext ctx)
    {
      if (this.InPool && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
      {
        var result = new Dictionary<Guid, string>();
        foreach (var deviceGuid in APEnvironment.ObjectMgr.GetAllObjects(this.RootLibManProjectHandle).Select(objectGuid => APEnvironment.ObjectMgr.GetMetaObjectStub(this.RootLibManProjectHandle, objectGuid))
          .Where(mos => typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
          .Where(mos => mos.ParentObjectGuid != Guid.Empty)
          .Select(mos => mos.ObjectGuid))
        {
          var resolution = Common.ResolvePlaceholderLibrary(ctx, this.RootLibManProjectHandle, deviceGuid, this.PlaceholderName, null, true, this.ResolverGuid, out _, out _, out _);

          var deviceStub = Common.GetParentDeviceObject(this.RootLibManProjectHandle, deviceGuid);
          if (resolution == null)
          {
            resolution = _stEffectiveResolution;
          }
          if (deviceStub != null)
          {
            result[deviceStub.ObjectGuid] = resolution;
          }
        }

        return result;
      }

      return null;
    }
  }
}
