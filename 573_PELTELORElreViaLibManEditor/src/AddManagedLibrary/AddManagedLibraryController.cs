using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl;
using PELTELOR.ElreVia.LibManEditor.TestAutomation;
using PELTELOR.ElreVia.LibManObject;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
    /// <summary>
    /// Controller responsible for the functionality of the dialog for adding managed libraries.
    /// </summary>
    internal class AddManagedLibraryController : AbstractAddLibraryController, IAddManagedLibraryViewListener
    {
        #region constants
        private readonly IAddManagedLibraryModelListener _modelListener;
        #endregion
        #region ctor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="modelListener">The instance capable of changing the view's state.</param>
        internal AddManagedLibraryController(IAddManagedLibraryModelListener modelListener)
        {
            _modelListener = modelListener;
        }
        #endregion
        #region private member fields
        private IAddManagedLibraryBrowserControl _libraryBrowser;
        #endregion
        #region IAddManagedLibraryViewListener

        /// <summary>
        /// See <see cref="IAddManagedLibraryViewListener.Initialize"/>.
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="libraryBrowser"></param>
        public void Initialize(int projectHandle, Guid objectGuid,
            IAddManagedLibraryBrowserControl libraryBrowser)
        {
            _libraryBrowser = libraryBrowser;

            _libraryBrowser.Initialize(LibraryBrowserFilterCallback, LibraryBrowserBlacklistCallback);

            CreateLibraryFilterAndDetermineBlacklistedLibraries(projectHandle, objectGuid);
        }

        /// <summary>
        /// See <see cref="IAddManagedLibraryViewListener.LibraryBrowserSelectionChanged"/>.
        /// </summary>
        public void LibraryBrowserSelectionChanged()
        {
            // Only whether anything is selected matters here; the selected libraries themselves
            // are not read.
            var hasSelection = _libraryBrowser.GetSelection(out var libraries);
            _modelListener.SetEnabled(EEditorPosition.Ok, hasSelection);
        }

        /// <summary>
        /// See <see cref="IAddManagedLibraryViewListener.DiscardChanges"/>.
        /// </summary>
        public void DiscardChanges()
        {
            _libraryBrowser.Cancel();
        }

        /// <summary>
        /// See <see cref="IAddManagedLibraryViewListener.GetSelectionInfo"/> for further information.
        /// </summary>
        /// <returns></returns>
        public IReadOnlyList<LibrarySelectionInfo> GetSelectionInfo()
        {
            _libraryBrowser.GetSelection(out var selection);
            var result = new List<LibrarySelectionInfo>();
            foreach (var selected in selection)
            {
                // Selections whose library can't be found are left out, so the result may be
                // shorter than the selection. Only the library is checked; the repository is
                // passed on as returned.
                var library = (APEnvironment.ManagedLibraryMgr as IManagedLibraryManager).FindLibrary(selected.LibraryDisplayName, out var repo);
                if (library != null)
                {
                    result.Add(new LibrarySelectionInfo(selected.LibraryDisplayName, library, repo));
                }
            }
            return result;
        }

        #endregion
        #region private member methods
        /// <summary>
        /// A callback function for the LibraryBrowser that decides which libraries are presented to the user.
        /// </summary>
        /// <param name="library">The current library.</param>
        /// <returns></returns>
        private bool LibraryBrowserFilterCallback(IManagedLibrary library)
        {
            if (library == null)
            {
                return false;
            }
            
            // Libraries without the extended interface can't be checked and are shown.
            if (!(library is IManagedLibrary2 lib2)) // can't determine whether this library should be shown -> add it
            {
                return true;
            }

            // Unlike the placeholder dialog, expert mode is always on here. The global library
            // manager is used for the device check.
            return DeviceSpecificFilter(lib2, APEnvironment.ManagedLibraryMgr) && FilterProviderFilter(lib2, true);
        }
        #endregion
    }

    /// <summary>
    /// Result structure of the AddLibrariesDialog. Holds the libraries and repositories selected by the user.
    /// </summary>
    public readonly struct LibrarySelectionInfo
    {
        /// <summary>
        /// No error checking performed.
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="library"></param>
        /// <param name="repo"></param>
        internal LibrarySelectionInfo(string displayName, IManagedLibrary library, IManagedLibraryRepository repo)
        {
            // No validation: any member may be null. A default-constructed value has all members
            // null, and ToString then returns null.
            LibraryDisplayName = displayName;
            Library = library;
            Repo = repo;
        }
        /// <summary>
        /// The selected library name.
        /// </summary>
        internal string LibraryDisplayName { get; }
        /// <summary>
        /// The library itself.
        /// </summary>
        internal IManagedLibrary Library { get; }
        /// <summary>
        /// The repository the library is stored in.
        /// </summary>
        internal IManagedLibraryRepository Repo { get; }

        /// <summary>
        /// Returns the LibraryDisplayName.
        /// </summary>
        public override string ToString() => LibraryDisplayName;
    }
}
