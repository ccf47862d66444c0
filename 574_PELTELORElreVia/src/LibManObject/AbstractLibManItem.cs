using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.IO;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.PersistentData;
using System.Reflection;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.LibManObject
{
  /// <summary>
  /// This abstract class provides the basic implementation for a library manager object item except the members
  /// Name, GetPath, TryLoad and Clone.
  /// </summary>
  public abstract class AbstractLibManItem : GenericObject2, ILibManItem5, IExtendedLibManItemAttributes5, ILibManItemWithStaticId
  {
    /// <summary>
    /// Persisted id that never changes after construction. StaticId always returns it, and Id
    /// returns it while the compiler version is below 3.5.17.
    /// </summary>
    [DefaultSerialization("Id")]
    [StorageVersion("3.3.0.0")]
    [StorageDefaultValue(0L)]
    [DefaultDuplication(DuplicationMethod.Ignore)]
    protected long _nId;

    /// <summary>
    /// Not serialized. AfterDeserialize gives it a fresh value on every load, so Id differs between
    /// sessions from compiler 3.5.17 on, while the persisted id stays unchanged.
    /// </summary>
    [DefaultDuplication(DuplicationMethod.Ignore)]
    protected long _nId3517;

    /// <summary>
    /// Null only after deserializing a project that has no stored value. The public setter rejects
    /// null.
    /// </summary>
    [DefaultSerialization("Namespace")]
    [StorageVersion("3.3.0.0")]
    [StorageDefaultValue(null)]
    [DefaultDuplication(DuplicationMethod.Ignore)]
    protected string _stNamespace;

    [DefaultSerialization("SystemLibrary")]
    [StorageVersion("3.3.0.0")]
    [StorageDefaultValue(false)]
    [DefaultDuplication(DuplicationMethod.Ignore)]
    protected bool _bSystemLibrary;

    [DefaultSerialization("HideWhenReferencedAsDependency")]
    [StorageVersion("3.3.0.0")]
    [StorageDefaultValue(false)]
    [DefaultDuplication(DuplicationMethod.Ignore)]
    protected bool _bHideWhenReferencedAsDependency;

    [DefaultSerialization("PublishSymbolsInContainer")]
    [StorageVersion("3.3.0.0")]
    [StorageDefaultValue(false)]
    [DefaultDuplication(DuplicationMethod.Ignore)]
    protected bool _bPublishSymbolsInContainer;

    [DefaultSerialization("QualifiedOnly")]
    [StorageVersion("3.5.3.0")]
    [StorageDefaultValue(false)]
    [DefaultDuplication(DuplicationMethod.Ignore)]
    protected bool _bQualifiedOnly;

    [DefaultSerialization("LinkAllContent")]
    [StorageVersion("3.3.0.0")]
    [StorageDefaultValue(false)]
    [DefaultDuplication(DuplicationMethod.Ignore)]
    protected bool _bLinkAllContent;

    /// <summary>
    /// Returns the name of this item.
    /// </summary>
    /// <value>
    /// The name of this item. If the item cannot be resolved to a file name or specification, or if the resolution
    /// has no version, then the name is by convention equal to the file name corresponding to <see cref="Namespace"/>,
    /// i.e. Namespace + Common.LibraryFileExtension.
    /// </value>
    public abstract string Name { get; }


    /// <summary>
    /// If the library can be found on the current PC, the full path of the library file, if it cannot be found returns null.
    /// </summary>
    public abstract string GetPath(ILibraryResolutionContext ctx);

    /// <summary>
    /// Loads all needed information, especially the compile units of this library. This method never throws an exception.
    /// A derived class has to override it.
    /// </summary>
    public abstract Exception TryLoad(ILibraryResolutionContext ctx);

    /// <summary>
    /// Creates a copy of this item.
    /// </summary>
    public abstract object Clone(ILibraryResolutionContext ctx);

    /// <summary>
    /// This flag is used to define whether the library is optional.
    /// </summary>
    /// <remarks>
    /// The flag is ignored, if the devicetype is not a pure "soft motion" device (cf. CR107201). Otherwise, SoftMotion will not work.
    /// </remarks>
    [DefaultSerialization("Optional")]
    [StorageVersion("3.5.5.0")]
    [DefaultDuplication(DuplicationMethod.Ignore)]
    [StorageDefaultValue(false)]
    public bool Optional { get; set; }

    /// <summary>
    /// Provides access to the placeholder library parameters stored on this item. For serialization purposes only.
    /// </summary>
    [DefaultSerialization("Params")]
    [StorageVersion("3.4.0.0")]
    [DefaultDuplication(DuplicationMethod.Value)]
    public ParameterInfo[] ParametersToSerialize { get; set; }

    /// <summary>
    /// Is only implemented so that we can correctly deserialize legacy projects that are stored with a Dummy property.
    /// </summary>
    public override void SetSerializableValue(string stValueName, object value, IArchiveReporter reporter)
    {
      // Legacy archives still carry a "Dummy" value that has no member to go to. It is dropped
      // here rather than passed to the base class.
      if (stValueName == "Dummy") { return; }
      base.SetSerializableValue(stValueName, value, reporter);
    }

    /// <summary>
    /// Contains a project handle, if this library manager item belongs to a project's library manager object,
    /// otherwise <see cref="CustomNextProjectIntfConstants.HANDLE_INVALID"/>.
    /// </summary>
    protected int _nRootLibManProjectHandle = CustomNextProjectIntfConstants.HANDLE_INVALID;

    /// <summary>
    /// The guid of the library manager object that contains this item, if it belongs to a library manager object.
    /// <see cref="Guid.Empty"/> otherwise.
    /// </summary>
    protected Guid _rootLibManObjectGuid = Guid.Empty;

    /// <summary>
    /// Empty default constructor for deserialization perposes.
    /// </summary>
    public AbstractLibManItem() { }


    /// <summary>
    /// Initializes a new instance of <see cref="AbstractLibManItem" /> with a newly generated Id.
    /// </summary>
    /// <param name="nId">The item's id (<see cref="ILibManItem.Id" />).</param>
    public AbstractLibManItem(long nId)
    {
      // Both ids start equal, and they only diverge after a deserialization.
      _nId = nId;
      _nId3517 = nId;
    }

    /// <summary>
    /// Loads all needed information, especially the compile units of this library.
    /// </summary>
    /// <exception cref="CouldNotGetPathException">The library cannot be resolved on this system.</exception>
    /// <exception cref="CouldNotOpenResourceException">The necessary library file could not be read.</exception>
    /// <exception cref="ManagedLibraryNotInstalledException">The library is a placeholder library that is configured via library manager, but not installed.</exception>
    /// <exception cref="InvalidLibraryFormatException">The library file has an invalid format.</exception>
    /// <exception cref="IOException">Some problem reading the necessary library file.</exception>
    public void Load()
    {
      // The cast picks the context overload over the parameterless one.
      Load((ILibraryResolutionContext)null);
    }
    /// <summary>
    /// Loads all needed information, especially the compile units of this library.
    /// </summary>
    /// <param name="ctx">
    /// An <see cref="ILibraryResolutionContext"/> if the load is part of a compilation, otherwise <see langword="null"/>.
    /// </param>
    /// <exception cref="CouldNotGetPathException">The library cannot be resolved on this system.</exception>
    /// <exception cref="CouldNotOpenResourceException">The necessary library file could not be read.</exception>
    /// <exception cref="ManagedLibraryNotInstalledException">The library is a placeholder library that is configured via library manager, but not installed.</exception>
    /// <exception cref="InvalidLibraryFormatException">The library file has an invalid format.</exception>
    /// <exception cref="IOException">Some problem reading the necessary library file.</exception>
    public void Load(ILibraryResolutionContext ctx)
    {
      // Funnels every failure through the derived TryLoad so there is only one load path. The
      // exception is rethrown here, not wrapped.
      Exception e = TryLoad(ctx);
      if (e != null)
      {
        throw e;
      }
    }

    /// <summary>
    /// Loads all needed information, especially the compile units of this library. This method never throws an exception.
    /// </summary>
    /// <returns>If everything went fine: <see langword="null" />, otherwise the catched exception.</returns>
    public Exception TryLoad()
    {
      return TryLoad(null);
    }

    /// <summary>
    /// See <see ref="IGenericObject.AfterDeserialize" />.
    /// </summary>
    public override void AfterDeserialize()
    {
      base.AfterDeserialize();
      // Runs after the base restores the stored fields, so it overwrites any earlier value with a
      // per-session id. Clones copy this id, so a clone matches its source.
      this._nId3517 = Common.CreateItemId();
    }

    /// <summary>
    /// <see cref="ILibManItem.FileReference" />
    /// </summary>
    public IFileReference FileReference
    {
      get
      {
        // A null context means no resolution cache is used.
        string stFilename = GetPath(null);
        if (stFilename == null)
        {
          // An unresolvable library has no file reference, which is not an error.
          return null;
        }
        return APEnvironment.LibraryLoader.GetFileReference(stFilename);
      }
    }

    /// <summary>
    /// <see cref="ILibManItem.GetDependencies" />
    /// </summary>
    public ILibManItem[] GetDependencies()
    {
      return GetDependencies(null);
    }

    /// <summary>
    /// <see cref="ILibManItem2.GetDependencies(NamespaceResolutionContext)" />
    /// </summary>
    /// <exception cref="CouldNotGetPathException">The library cannot be resolved on this system.</exception>
    /// <exception cref="CouldNotOpenResourceException">The necessary library file could not be read.</exception>
    /// <exception cref="ManagedLibraryNotInstalledException">The library is a placeholder library that is configured via library manager, but not installed.</exception>
    /// <exception cref="InvalidLibraryFormatException">The library file has an invalid format.</exception>
    /// <exception cref="IOException">Some problem reading the necessary library file.</exception>
    public ILibManItem[] GetDependencies(ILibraryResolutionContext ctx)
    {
      string stPath = GetPath(ctx);
      if (stPath == null)
      {
        // An unresolvable library reports no dependencies instead of throwing.
        return Array.Empty<ILibManItem>();
      }
      // Passes the owning project handle, object guid and manager so dependencies resolve in the
      // scope of the owning library manager.
      return APEnvironment.LibraryLoader.LibraryDependencies.GetDependencies(ctx, stPath, _nRootLibManProjectHandle, _rootLibManObjectGuid, RootLibMan);
    }

    /// <summary>
    /// <see cref="ILibManItem.Id" />
    /// </summary>
    public long Id
    {
      get
      {
        // The compiler version of the active project picks which id is visible. Code that stores
        // Id across sessions therefore breaks from 3.5.17 on, and such code should use StaticId
        // instead.
        return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17) ? this._nId3517 : this._nId;
      }
    }

    /// <summary>
    /// <see cref="ILibManItemWithStaticId.StaticId" />
    /// </summary>
    public long StaticId
    {
      get { return _nId; }
    }

    /// <summary>
    /// <see cref="ILibManItem.Namespace" />
    /// </summary>
    public string Namespace
    {
      get { return _stNamespace; }
      set
      {
        // The namespace may never be set back to null once assigned.
        if (value == null) { throw new ArgumentNullException("value"); }
        // Raises Changed only on a real change, so assigning the same value fires no event.
        if (value != _stNamespace)
        {
          _stNamespace = value;
          OnChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Makes sure that file stream resources are closed.
    /// </summary>
    public void Release()
    {
    }

    /// <summary>
    /// <see cref="ILibManItem.SystemLibrary" />
    /// </summary>
    public bool SystemLibrary
    {
      get { return _bSystemLibrary; }
      set
      {
        // All flag setters follow the same rule and fire Changed only when the value actually
        // differs.
        if (value != _bSystemLibrary)
        {
          _bSystemLibrary = value;
          OnChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// <see cref="ILibManItem.LinkAllContent" />
    /// </summary>
    public bool LinkAllContent
    {
      get { return _bLinkAllContent; }
      set
      {
        if (value != _bLinkAllContent)
        {
          _bLinkAllContent = value;
          OnChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Called when the 'Changed' event gets fired.
    /// </summary>
    /// <param name="e">Contains the event data.</param>
    protected virtual void OnChanged(EventArgs e)
    {
      _ehChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Called when the 'ContentChanged' event gets fired.
    /// </summary>
    /// <param name="e">Contains the event data.</param>
    protected virtual void OnContentChanged(EventArgs e)
    {
      _ehContentChanged?.Invoke(this, e);
    }

    /// <summary>
    /// A weak delegate keeps subscribers collectable, and CombineUnique ignores a handler that is
    /// already added.
    /// </summary>
    WeakMulticastDelegate _ehChanged;
    /// <summary>
    /// <see cref="ILibManItem.Changed" />
    /// </summary>
    public event EventHandler Changed
    {
      add { _ehChanged = WeakMulticastDelegate.CombineUnique(_ehChanged, value); }
      remove { _ehChanged = WeakMulticastDelegate.Remove(_ehChanged, value); }
    }

    WeakMulticastDelegate _ehContentChanged;
    /// <summary>
    /// <see cref="ILibManItem.ContentChanged" />
    /// </summary>
    public event EventHandler ContentChanged
    {
      add { _ehContentChanged = WeakMulticastDelegate.CombineUnique(_ehContentChanged, value); }
      remove { _ehContentChanged = WeakMulticastDelegate.Remove(_ehContentChanged, value); }
    }

    /// <summary>
    /// This is used by <see cref="LibManCompiler"/> to pass a fake 'content changed' event that is
    /// always raised when this item is about to pass the content to the compiler.
    /// </summary>
    internal void RaiseContentChanged()
    {
      OnContentChanged(EventArgs.Empty);
    }

    /// <summary>
    /// <see cref="ILibManItem.HideWhenReferencedAsDependency"/>
    /// </summary>
    public bool HideWhenReferencedAsDependency
    {
      get { return _bHideWhenReferencedAsDependency; }
      set
      {
        if (value != _bHideWhenReferencedAsDependency)
        {
          _bHideWhenReferencedAsDependency = value;
          OnChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// <see cref="ILibManItem.PublishSymbolsInContainer"/>
    /// </summary>
    public bool PublishSymbolsInContainer
    {
      get { return _bPublishSymbolsInContainer; }
      set
      {
        if (value != _bPublishSymbolsInContainer)
        {
          _bPublishSymbolsInContainer = value;
          OnChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// <see cref="ILibManItem.QualifiedOnly"/>
    /// </summary>
    public bool QualifiedOnly
    {
      get { return _bQualifiedOnly; }
      set
      {
        if (value != _bQualifiedOnly)
        {
          _bQualifiedOnly = value;
          OnChanged(EventArgs.Empty);
        }
      }
    }

    protected LibManObject _rootLibManObject;

    /// <summary>
    /// Returns the library manager that contains this item, if this item lives in the pool otherwise
    /// <c>null</c>.
    /// </summary>
    public LibManObject RootLibMan
    {
      get { return _rootLibManObject; }
      set { _rootLibManObject = value; }
    }
    
    public int RootLibManProjectHandle
    {
      get { return _nRootLibManProjectHandle; }
      set
      {
        // An item can be bound to one project only. Rebinding to a different valid handle throws,
        // while setting HANDLE_INVALID first detaches it.
        if (_nRootLibManProjectHandle != CustomNextProjectIntfConstants.HANDLE_INVALID && value != CustomNextProjectIntfConstants.HANDLE_INVALID && value != _nRootLibManProjectHandle)
        {
          throw new InvalidOperationException("This item already belongs to another library manager object.");
        }
        _nRootLibManProjectHandle = value;
        // A new owner invalidates the cached pool state.
        this._inPool = null;
      }
    }

    public Guid RootLibManObjectGuid
    {
      get { return _rootLibManObjectGuid; }
      set
      {
        // Same ownership rule as the project handle, with Guid.Empty meaning detached.
        if (_rootLibManObjectGuid != Guid.Empty && value != Guid.Empty && value != _rootLibManObjectGuid)
        {
          throw new InvalidOperationException("This item already belongs to another library manager object.");
        }
        _rootLibManObjectGuid = value;
        this._inPool = null;
      }
    }

    /// <summary>
    /// Null means not yet determined. It is only cached once the owning object exists, so lookups
    /// retry until then.
    /// </summary>
    protected bool? _inPool = null;

    /// <summary>
    /// Returns true, when the library manager that contains this item is a library in the pool of a meta project, otherwise false.
    /// </summary>
    /// <returns>True, when the library manager that contains this item is a library in the pool of a meta project, otherwise false.</returns>
    /// <remarks>When we have parameterized libraries in the pool, the AbstractLibManItem itself is in the pool, not the LibManObject.</remarks>
    public bool InPool
    {
      get
      {
        if (_inPool == null)
        {
          // If the owner does not exist yet, nothing is cached and the result is false.
          if (APEnvironment.ObjectMgr.ExistsObject(this._nRootLibManProjectHandle, this._rootLibManObjectGuid))
          {
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(this._nRootLibManProjectHandle, this._rootLibManObjectGuid);
            // A LibMan object that lives in the pool has no parent. A LibMan object that part of a device has a device item as parent.
            _inPool = metaObjectStub.ParentObjectGuid == Guid.Empty;
          }
        }
        // An undetermined state reads as false.
        return _inPool != null && _inPool.Value;
      }
    }

    /// <summary>
    /// Holds one placeholder parameter value for serialization. Duplication is ignored on the
    /// fields, so cloning goes through the generic Clone.
    /// </summary>
    [StorageVersion("3.4.0.0")]
    [TypeGuid("{E38DB981-1FBE-4d68-B5B0-D55CA6086DAA}")]
    public class ParameterInfo : GenericObject2
    {
      /// <summary>
      /// Supplied for serialization.
      /// </summary>
      public ParameterInfo() { }

      public ParameterInfo(string stName, IExpression exp)
      {
        this._stName = stName;
        this._exp = exp;
      }

      [DefaultSerialization("Name")]
      [StorageVersion("3.4.0.0")]
      [DefaultDuplication(DuplicationMethod.Ignore)]
      internal string _stName;

      [DefaultSerialization("Exp")]
      [StorageVersion("3.4.0.0")]
      [DefaultDuplication(DuplicationMethod.Ignore)]
      internal IExpression _exp;
    }

    public Dictionary<string, IExpression> GetParameterValues()
    {
      // Without an owning library manager there are no parameter values, and callers get an empty
      // dictionary instead of null.
      if (RootLibMan == null) { return new Dictionary<string, IExpression>(); }
      // Parameters are looked up by Name, which differs per subclass. It is the library name for a
      // managed item and the full path for a converted one.
      return RootLibMan.GetParameterValues(Name);
    }

    public Dictionary<string, IExpression> GetParameterValues(ILibraryResolutionContext ctx)
    {
      // The context is ignored, and the values always come from the owning library manager.
      return GetParameterValues();
    }

    public virtual AbstractLibManItem CloneAndAssignRootObject(ILibraryResolutionContext ctx, int nRootLibManProjectHandle, Guid rootLibManObjectGuid, LibManObject rootLibMan)
    {
      // The ownership setters throw if the clone is already bound elsewhere. Clone implementations
      // copy no owner fields, so a fresh clone is unbound and these assignments succeed.
      AbstractLibManItem clonedItem = (AbstractLibManItem)Clone(ctx);
      // Each setter also resets the clone's cached pool state.
      clonedItem.RootLibManProjectHandle = nRootLibManProjectHandle;
      clonedItem.RootLibManObjectGuid = rootLibManObjectGuid;
      clonedItem.RootLibMan = rootLibMan;
      return clonedItem;
    }

    /// <summary>
    /// Clones some items of <see cref="AbstractLibManItem"/> from the given source.
    /// </summary>
    /// <param name="source">The clone source.</param>
    /// <param name="ctx">The library resolution context.</param>
    protected void CloneFromBase(AbstractLibManItem source, ILibraryResolutionContext ctx)
    {
      // Both ids are copied so the clone shows the same Id as its source. The owner handle, guid
      // and manager are not copied, which leaves the clone detached.
      _nId = source._nId;
      _nId3517 = source._nId3517;
      _stNamespace = source._stNamespace;
      _bSystemLibrary = source._bSystemLibrary;
      _bHideWhenReferencedAsDependency = source._bHideWhenReferencedAsDependency;
      _bPublishSymbolsInContainer = source._bPublishSymbolsInContainer;
      _bLinkAllContent = source._bLinkAllContent;
      _bQualifiedOnly = source._bQualifiedOnly;
      this.Optional = source.Optional;
      ParameterInfo[] p = source.ParametersToSerialize;
      // A null parameter array stays null, and an empty one becomes a new empty array.
      ParameterInfo[] c = p == null ? null : new ParameterInfo[p.Length];
      if (p != null && c != null)
      {
        for (int nI = 0; nI < p.Length; nI++)
        {
          // Each parameter is cloned, so editing the clone's parameters leaves the source
          // unaffected. A null element would throw here.
          c[nI] = p[nI].Clone() as ParameterInfo;
          c[nI]._stName = p[nI]._stName;
          c[nI]._exp = p[nI]._exp;
        }
      }
      this.ParametersToSerialize = c;
    }
  }
}
