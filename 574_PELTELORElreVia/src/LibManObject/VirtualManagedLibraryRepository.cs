/*
 * Keeps managed libraries in memory, keyed by display name, with no files behind them. Installing
 * or uninstalling raises the repository's events at once. Inside a compound operation these events
 * are queued until the outermost operation ends and are then raised in the order they happened.
 * False is passed for notifying other processes, and the file-related members return empty values
 * or do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.StorageVersioning;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject {
  /// <summary>
  /// A virtual MR, no connection to files.
  /// Could be used by plc or NN-mode instead of the system MR
  /// Not persistent. independant from the normal mr
  /// </summary>
  [TypeGuid("{D5D6A169-F4EC-4068-B51C-B5C23D054FF7}")]
  [StorageVersion(FileIntro.c_stVersion_3_5_14_0)]
  public class VirtualManagedLibraryRepository : AbstractManagedLibraryRepository, IVirtualManagedLibraryRepository  {
    /// <summary>
    /// Nesting depth of BeginCompoundOperation calls; zero means events are raised immediately.
    /// </summary>
    private int _compoundOperationDepth;
    /// <summary>
    /// Installations and uninstallations recorded while the depth is above zero, in call order.
    /// </summary>
    private readonly LList<CompoundOperationItem> _compoundOperationItems = new LList<CompoundOperationItem>();
    private readonly LDictionary<string, VirtualManagedLibrary> _libraries = new LDictionary<string, VirtualManagedLibrary>();

    /// <summary>Initializes a new instance of the <see cref="VirtualManagedLibraryRepository"/> class.</summary>
    protected VirtualManagedLibraryRepository() {
    }
    
    /// <summary>Initializes a new instance of the <see cref="VirtualManagedLibraryRepository"/> class with the specified name.</summary>
    public VirtualManagedLibraryRepository(string name) {
      Name = name;
    }

    public override bool Editable {
      get { return false; }
    }

    public override string Name { get; set; }
    /// <summary>
    /// Value is not used because library browser is not initialized.
    /// </summary>
    public override bool OmitUpdateLibraryBrowserCache { get; set; }

    protected override bool NotifyOtherProcessesOfRepositoryChanges {
      get {
        return false;
      }
    }

    public override string RootFolder {
      get { return string.Empty; }
      set { }
    }

    public override void BeginCompoundOperation() {
      _compoundOperationDepth++;
    }

    public override bool IsInCompoundOperation {
      get { return _compoundOperationDepth > 0; }
    }

    public override void EndCompoundOperation() {
      // Clamped at zero, so an extra End call cannot make the depth negative. Example: Begin,
      // Begin, install A, uninstall B, End leaves depth 1 and raises nothing; the second End
      // raises Installed for A, then Uninstalled for B.
      _compoundOperationDepth = Math.Max(_compoundOperationDepth - 1, 0);

      if (_compoundOperationDepth == 0) {
        // The queue is copied and cleared before any event is raised. Handlers that change the
        // repository then raise their own events directly, and the flushed items are not raised
        // twice.
        CompoundOperationItem[] compoundOperationItems = _compoundOperationItems.ToArray();
        _compoundOperationItems.Clear();

        foreach (var compoundOperationHistoryItem in compoundOperationItems) {
          if (compoundOperationHistoryItem.Installation) {
            OnInstalled(new ManagedLibraryEventArgs(compoundOperationHistoryItem.ManagedLibrary, this));
          }
          else {
            OnUninstalled(new ManagedLibraryEventArgs(compoundOperationHistoryItem.ManagedLibrary, this));
          }
        }
      }
    }

    public override bool CheckAvailability(bool bThrowOnFailure)
    {
      // The flag is ignored; Enabled is always true, so this always reports the repository as
      // available.
      return Enabled;
    }

    public override ConsistencyCheckResult CheckConsistency()
    {
      return new ConsistencyCheckResult(EConsistencyResult.Consistent);
    }

    internal override void DeleteCache()
    {
    }

    public override Stream CreateLibraryProfileStream()
    {
      // Stream.Null returns no data on reading and discards writes, so profile data is neither
      // kept nor loaded.
      return Stream.Null;
    }

    public override Stream OpenLibraryProfileStream()
    {
      return Stream.Null;
    }

    public override void Destroy()
    {
    }

    public override string GetFilePath(IManagedLibrary managedLibrary)
    {
      // Only ManagedLibrary instances give a path here; other implementations, and a null
      // argument, give an empty string.
      ManagedLibrary asManagedLibrary = managedLibrary as ManagedLibrary;
      if (asManagedLibrary == null) {
        return string.Empty;
      }
      return asManagedLibrary.Path;
    }

    public override IManagedLibrary[] GetAllLibraries()
    {
      IManagedLibrary[] result = _libraries.Values.ToArray();
      return result;
    }

    public override IManagedLibrary GetLibrary(string stDisplayName)
    {
      VirtualManagedLibrary result;
      // A missing display name leaves result null, and that null is returned.
      _libraries.TryGetValue(stDisplayName, out result);
      return result;
    }

    public override int GetLibraryCount()
    {
      return _libraries.Values.Count;
    }

    public override void HandleInstalled(ReliableRepositoryEventArgs e)
    {
    }

    public override void HandleUninstalled(ReliableRepositoryEventArgs e)
    {
    }

    public virtual IManagedLibrary InstallLibrary(VirtualManagedLibrary managedLib) {
      // An existing library with the same display name is replaced without an Uninstalled event
      // for it.
      _libraries[managedLib.DisplayName] = managedLib;

      // If we are already in a compound operation, we'll let the outmost compound operation sends the installation (event).
      if (IsInCompoundOperation) {
        _compoundOperationItems.Add(new CompoundOperationItem(true, managedLib));
      } else {
        OnInstalled(new ManagedLibraryEventArgs(managedLib, this));
      }

      return managedLib;
    }

    public override void MoveLibraryIntoQuarantine(IManagedLibrary managedLibrary) {
      // Quarantining is just an uninstall here, with the same events.
      UninstallLibrary(managedLibrary);
    }

    public override void UninstallLibrary(IManagedLibrary library) {
      if (library == null) {
        throw new ArgumentNullException("library");
      }

      // Documentation is removed before the library leaves the dictionary. The event is raised or
      // queued even when the display name was not present.
      AbstractFileBasedManagedLibraryRepository.RemoveLibraryDocumentation(library);
      _libraries.Remove(library.DisplayName);

      if (IsInCompoundOperation) {
        _compoundOperationItems.Add(new CompoundOperationItem(false, library));
        return;
      }

      OnUninstalled(new ManagedLibraryEventArgs(library, this));
    }

    public override bool Enabled {
      get {
        return true;
      }
      set {
        throw new InvalidOperationException("This repository can not be disabled.");
      }
    }
  }
}
