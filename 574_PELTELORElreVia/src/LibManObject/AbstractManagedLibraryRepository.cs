using System.IO;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject {
	/// <summary>
	/// Abstract base class for a Repository of ManagedLibraries
	/// </summary>
	public abstract class AbstractManagedLibraryRepository : GenericObject2, IManagedLibraryRepository6 {
    //Weak events will not work across application domains! Use only within a plug-in domain!
    WeakMulticastDelegate _ehInstalled;
    WeakMulticastDelegate _ehUninstalled;

    ///<inheritdoc cref="IManagedLibraryRepository.Enabled"/>
    public abstract bool Enabled { get; set; }

    public abstract string RootFolder { get; set; }

    public abstract string Name { get; set; }

    ///<summary>Indicates wheter this is a read/write or read/only repository</summary>
    public abstract bool Editable { get; }

    ///<inheritdoc cref="IManagedLibraryRepository.CheckConsistency"/>
    public abstract ConsistencyCheckResult CheckConsistency();

    /// <summary>Deletes the cache for this repository.</summary>
    internal abstract void DeleteCache();

    ///<inheritdoc cref="IManagedLibraryRepository.GetLibraryCount"/>
    public abstract int GetLibraryCount();

    ///<inheritdoc cref="IManagedLibraryRepository.GetLibrary"/>
    public abstract IManagedLibrary GetLibrary(string stDisplayName);

    ///<inheritdoc cref="IManagedLibraryRepository.GetAllLibraries"/>
    public abstract IManagedLibrary[] GetAllLibraries();

    ///<inheritdoc cref="IManagedLibraryRepository.UninstallLibrary"/>
    public abstract void UninstallLibrary(IManagedLibrary library);

    ///<inheritdoc cref="IManagedLibraryRepository.Destroy"/>
    public abstract void Destroy();

    ///<inheritdoc cref="IManagedLibraryRepository.CheckAvailability"/>
    public abstract bool CheckAvailability(bool bThrowOnFailure);

    ///<inheritdoc cref="IManagedLibraryRepository.CreateLibraryProfileStream"/>
    public abstract Stream CreateLibraryProfileStream();

    ///<inheritdoc cref="IManagedLibraryRepository.OpenLibraryProfileStream"/>
    public abstract Stream OpenLibraryProfileStream();

    ///<inheritdoc cref="IManagedLibraryRepository.MoveLibraryIntoQuarantine"/>
    public abstract void MoveLibraryIntoQuarantine(IManagedLibrary managedLibrary);

    ///<inheritdoc cref="IManagedLibraryRepository.HandleInstalled"/>
    public abstract void HandleInstalled(ReliableRepositoryEventArgs e);

    ///<inheritdoc cref="IManagedLibraryRepository.HandleUninstalled"/>
    public abstract void HandleUninstalled(ReliableRepositoryEventArgs e);

    ///<inheritdoc cref="IManagedLibraryRepository.BeginCompoundOperation"/>
    public abstract void BeginCompoundOperation();

    ///<inheritdoc cref="IManagedLibraryRepository.EndCompoundOperation"/>
    public abstract void EndCompoundOperation();

    ///<inheritdoc cref="IManagedLibraryRepository.IsInCompoundOperation"/>
    public abstract bool IsInCompoundOperation { get; }

    ///<inheritdoc cref="IManagedLibraryRepository.OmitUpdateLibraryBrowserCache"/>
    public abstract bool OmitUpdateLibraryBrowserCache { get; set; }

    /// <summary>Gets the file path of the specified library.</summary>
    /// <param name="managedLibrary">A managed library</param>
    /// <returns>The file path of the library or an empty string if the information is not available.</returns>
    public abstract string GetFilePath(IManagedLibrary managedLibrary);

    ///<inheritdoc/>
    public override string ToString()
    {
      // Name may be null for a virtual repository built with the protected constructor.
      return Name;
    }

    /// <summary>
    /// Runs local weak subscribers first, then raises the cross-process event; a subscriber that
    /// throws stops the cross-process notification.
    /// </summary>
    protected virtual void OnInstalled(ManagedLibraryEventArgs e)
    {
      if (_ehInstalled != null)
        _ehInstalled.Invoke(new object[] { this, e });
      // GetFilePath goes through the global library manager, not this repository; a null result
      // becomes an empty string so the raise call never receives null.
      string filePath = ((IManagedLibraryManager) APEnvironment.ManagedLibraryMgr).GetFilePath(e.Library) ?? string.Empty;
      // The final flag lets a subclass stop other processes from hearing about this change while
      // local subscribers are still notified.
      Common.InterprocessReliableRepositoryEvents.RaiseInstalled(filePath, e.Library.DisplayName, NotifyOtherProcessesOfRepositoryChanges);
    }

    /// <summary>
    /// Indicates by whether the library installation will be signaled to other co-existing processes.
    /// True by default; overridden to `false` by `VirtualManagedLibraryRepository` and thereby all deriving classes.
    /// </summary>
    protected virtual bool NotifyOtherProcessesOfRepositoryChanges { get; } = true;

    /// <summary>
    /// Mirrors OnInstalled in the same order: local weak subscribers, then the cross-process
    /// uninstall event.
    /// </summary>
    protected virtual void OnUninstalled(ManagedLibraryEventArgs e)
    {
      if (_ehUninstalled != null)
        _ehUninstalled.Invoke(new object[] { this, e });
      // Resolved through the global manager just as for installs, so the path may be empty once
      // the library is gone.
      string filePath = ((IManagedLibraryManager) APEnvironment.ManagedLibraryMgr).GetFilePath(e.Library) ?? string.Empty;
      Common.InterprocessReliableRepositoryEvents.RaiseUninstalled(filePath, e.Library.DisplayName, NotifyOtherProcessesOfRepositoryChanges);
    }

    ///<inheritdoc cref="IManagedLibraryRepository.Installed"/>
    public event ManagedLibraryEventHandler Installed {
      add {
        // CombineUnique keeps a handler from being added twice, so subscribing repeatedly still
        // gives one call per event.
        _ehInstalled = WeakMulticastDelegate.CombineUnique(_ehInstalled, value);
      }
      remove {
        // Removing a handler that was never added leaves the list as it was.
        _ehInstalled = WeakMulticastDelegate.Remove(_ehInstalled, value);}
    }

    ///<inheritdoc cref="IManagedLibraryRepository.Uninstalled"/>
    public event ManagedLibraryEventHandler Uninstalled {
      add {
        // Same uniqueness rule as Installed: duplicate subscriptions collapse to one.
        _ehUninstalled = WeakMulticastDelegate.CombineUnique(_ehUninstalled, value);
      }
      remove {
        _ehUninstalled = WeakMulticastDelegate.Remove(_ehUninstalled, value);}
    }
	}
}
