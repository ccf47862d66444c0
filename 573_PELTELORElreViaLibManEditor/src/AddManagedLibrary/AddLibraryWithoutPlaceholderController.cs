/*
 * Drives the add-library dialog as its controller. It keeps two library browsers: one picks
 * libraries with a fixed version, and the other picks a default library that sits behind a
 * placeholder name. It also tracks which of the two is active. The dialog forwards user events
 * through the view-listener methods, and the controller answers by enabling, showing or filling
 * controls through the model listener passed to its constructor. Initialize must run before any
 * browser-related method, because it sets both browser fields. Placeholder names are collected
 * once, on demand, from device target settings and library profile entries, and ApplyChanges turns
 * the active browser's selection into the strings the dialog returns.
 */
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManEditor.BrowserControl;
using PELTELOR.ElreVia.LibManEditor.TestAutomation;
using PELTELOR.ElreVia.LibManObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
    /// <summary>
    /// Controller responsible for the functionality of the AddLibraryWithoutPlaceholderDialog.
    /// </summary>
    internal class AddLibraryWithoutPlaceholderController : AbstractAddLibraryController, IAddLibraryWithoutPlaceholderViewListener
    {
        #region constants
        /// <summary>
        /// The view that receives enable, visibility and content changes; the dialog passes itself
        /// here when it creates this controller.
        /// </summary>
        private readonly IAddLibraryWithoutPlaceholderModelListener _modelListener;
        /// <summary>
        /// Each browser gets its own persistency key in Initialize: the first key goes to the
        /// fixed-version browser, the second to the default-version browser.
        /// </summary>
        private static readonly Guid GUID_PERSISTENCYKEY = new Guid("{D29042DC-59ED-4894-9AE6-4AEEA9A11397}");
        private static readonly Guid GUID_PERSISTENCYKEY2 = new Guid("{B03F0533-0867-4b3c-BAB1-49EE7BEE05BC}");
        #endregion
        #region ctor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="modelListener">The instance capable of changing the view's state.</param>
        internal AddLibraryWithoutPlaceholderController(IAddLibraryWithoutPlaceholderModelListener modelListener)
        {
            _modelListener = modelListener;
        }
        #endregion
        #region private member fields
        private ILibraryBrowserControl _libraryBrowser;
        private ILibraryBrowserControl _defaultLibraryBrowser;
        /// <summary>
        /// Text last typed into the placeholder combo box. It starts empty, and on the placeholder
        /// tab it must pass IsValidPlaceholderName before OK is enabled.
        /// </summary>
        private string _stPlaceholderName;
        /// <summary>
        /// Records which tab is active. It decides which browser ActiveLibraryBrowser returns and
        /// which selection UpdateControlStates and ApplyChanges read; any value other than
        /// LibrarySelectionFixedVersion means the default-version browser.
        /// </summary>
        private EEditorPosition _eCurrActiveLibrarySelection;
        /// <summary>
        /// Set in the finally block of DeterminePlaceholders, so collection runs at most once per
        /// controller, even when it throws.
        /// </summary>
        private bool _bPlaceholdersCollected;
        #endregion
        #region private member methods
        /// <summary>
        /// A callback function for the LibraryBrowser that decides which libraries are presented to the user.
        /// </summary>
        /// <param name="library">The current library.</param>
        /// <param name="libraryManager">The library manager this library belongs to.</param>
        /// <param name="bExpertMode">no effect</param>
        /// <returns></returns>
        private bool LibraryBrowserFilterCallback(IManagedLibrary library, IManagedLibraryManager libraryManager, bool bExpertMode)
        {
            if (library == null)
            {
                return false;
            }
            if (libraryManager == null) // can't determine whether this library should be shown -> add it
            {
                return true;
            }

            // Libraries or managers lacking the extended interfaces cannot be checked further, so
            // they are shown rather than hidden.
            IManagedLibrary2 lib2 = library as IManagedLibrary2;
            if (lib2 == null)
            {
                return true;
            }

            IManagedLibraryManager2 libMgr2 = libraryManager as IManagedLibraryManager2;
            if (libMgr2 == null)
            {
                return true;
            }

            // A library is shown only if both the device-specific check and the filter-provider
            // check accept it; bExpertMode is passed straight through to the second.
            return DeviceSpecificFilter(lib2, libMgr2) && FilterProviderFilter(lib2, bExpertMode);
        }
        #endregion
        #region IAddLibraryWithoutPlaceholderViewListener
        /// <summary>
        /// See <see cref="IAddLibraryWithoutPlaceholderViewListener.Initialize"/>.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="libraryBrowser"></param>
        /// <param name="defaultLibraryBrowser"></param>
        public void Initialize(int nProjectHandle, Guid objectGuid,
            ILibraryBrowserControl libraryBrowser, ILibraryBrowserControl defaultLibraryBrowser)
        {
            _libraryBrowser = libraryBrowser;
            _defaultLibraryBrowser = defaultLibraryBrowser;
            // Starts in fixed-version mode with an empty placeholder name, matching the tab
            // control's initial selection of its first tab, the library tab.
            _eCurrActiveLibrarySelection = EEditorPosition.LibrarySelectionFixedVersion;
            _stPlaceholderName = string.Empty;

            // Runs before either browser is initialized with the filter and blacklist callbacks
            // below.
            CreateLibraryFilterAndDetermineBlacklistedLibraries(nProjectHandle, objectGuid);

            // Both browsers share the same filter and blacklist callbacks and differ only in their
            // persistency key.
            _libraryBrowser.Initialize(true, true, GUID_PERSISTENCYKEY, LibraryBrowserFilterCallback,
                LibraryBrowserBlacklistCallback);

            _defaultLibraryBrowser.Initialize(true, true, GUID_PERSISTENCYKEY2, LibraryBrowserFilterCallback,
                LibraryBrowserBlacklistCallback);

            _modelListener.SetVisible(EEditorPosition.LibraryRepository, true);
        }

        /// <summary>
        /// See <see cref="IAddLibraryWithoutPlaceholderViewListener.DeterminePlaceholders"/>.
        /// </summary>
        public void DeterminePlaceholders()
        {
            // Guard needed because the dialog calls this on every drop-down of the placeholder
            // combo box.
            if (_bPlaceholdersCollected)
            {
                return;
            }

            try
            {
                // When no filter is created, CanDeterminePlaceholdersOfDevice falls back to its
                // own top-level, catalogue and type checks.
                IDeviceCatalogueFilter filter = APEnvironment.TryCreatePLCFilter();
                Utilities.LHashSet<string> placeholderNames = new Utilities.LHashSet<string>();
                foreach (IDeviceDescription deviceDescription in APEnvironment.DeviceRepository.GetAllDevices())
                {
                    DeterminePlaceholdersOfDevice(deviceDescription, filter, placeholderNames);
                }

                // Profile entries add their placeholder names too; entries with a null or empty
                // name are skipped.
                foreach (ILibraryProfileEntry profileEntry in Common.LibraryProfileMgr.GetEntries())
                {
                    if (!string.IsNullOrEmpty(profileEntry.PlaceholderName))
                    {
                        placeholderNames.Add(profileEntry.PlaceholderName);
                    }
                }

                // Names are shown only when both loops finish. After an exception nothing is
                // shown, yet the finally block still marks collection as done, so a later
                // drop-down does not retry.
                _modelListener.ShowPlaceholderNames(placeholderNames);
            }
            catch
            {
            }
            finally
            {
                _bPlaceholdersCollected = true;
            }
        }

        /// <summary>
        /// See <see cref="IAddLibraryWithoutPlaceholderViewListener.PlaceholderNameChanged"/>.
        /// </summary>
        /// <param name="stPlaceholderName"></param>
        public void PlaceholderNameChanged(string stPlaceholderName)
        {
            // The name is stored first so that UpdateControlStates validates the new text, not the
            // previous one.
            _stPlaceholderName = stPlaceholderName;
            UpdateControlStates();
        }

        /// <summary>
        /// See <see cref="IAddLibraryWithoutPlaceholderViewListener.SearchTextChanged"/>.
        /// </summary>
        /// <param name="stSearchText"></param>
        public void SearchTextChanged(string stSearchText)
        {
            // query for all displayed libraries
            ActiveLibraryBrowser.GetDisplayedLibraries(out IManagedLibrary[] libs, out _);

            // filter doublettes
            Utilities.LHashSet<string> lProcessed = new Utilities.LHashSet<string>();
            // Uses the display names of the libraries the active browser currently lists.
            foreach (IManagedLibrary lib in libs)
            {
                lProcessed.Add(lib.DisplayName);
            }

            // copy to array for filter method
            string[] processed = new string[lProcessed.Count];
            // The browser takes the distinct names as an array, together with the search text.
            lProcessed.CopyTo(processed);

            // apply filter methods
            ActiveLibraryBrowser.SetFulltextSearchString(stSearchText, processed);
        }

        /// <summary>
        /// See <see cref="IAddLibraryWithoutPlaceholderViewListener.OpenLibraryRepositoryDialog"/>.
        /// </summary>
        public void OpenLibraryRepositoryDialog()
        {
            // After the repository dialog closes, whatever its result, both browsers are
            // initialized again with the same keys and callbacks as in Initialize.
            ModalDialogManager.Instance.CreateManagedLibraryRepositoryDialog(
                dialog =>
                {
                    dialog.ShowDialog(APEnvironment.FrameForm);

                    _libraryBrowser.Initialize(true, true, GUID_PERSISTENCYKEY, LibraryBrowserFilterCallback,
                        LibraryBrowserBlacklistCallback);

                    _defaultLibraryBrowser.Initialize(true, true, GUID_PERSISTENCYKEY2, LibraryBrowserFilterCallback,
                        LibraryBrowserBlacklistCallback);
                }
            );
        }

        /// <summary>
        /// See <see cref="IAddLibraryWithoutPlaceholderViewListener.ShowDetails"/>.
        /// </summary>
        public void ShowDetails()
        {
            string[] displayNames = ActiveLibraryBrowser.SelectedDisplayNames;
            // Details are shown only when exactly one name is selected; a null, empty or multiple
            // selection does nothing.
            if (displayNames != null && displayNames.Length == 1)
            {
                // The display name is looked up in the managed library manager, and the details
                // dialog opens only if both the library and its repository are found.
                IManagedLibrary library = (APEnvironment.ManagedLibraryMgr as IManagedLibraryManager).FindLibrary(displayNames[0], out IManagedLibraryRepository repo);
                if (library != null && repo != null)
                {
                    ModalDialogManager.Instance.CreateManagedManagedLibraryDetailsDialog(
                        dialog =>
                        {
                            dialog.Initialize(library, repo, Guid.Empty);

                            dialog.ShowDialog(APEnvironment.FrameForm);
                        }
                    );
                }
            }
        }

        /// <summary>
        /// See <see cref="IAddLibraryWithoutPlaceholderViewListener.ActiveLibrarySelectionChanged"/>.
        /// </summary>
        /// <param name="eCurrActiveLibrarySelection"></param>
        public void ActiveLibrarySelectionChanged(EEditorPosition eCurrActiveLibrarySelection)
        {
            _eCurrActiveLibrarySelection = eCurrActiveLibrarySelection;
            // Resets the search box through the model listener; the dialog suppresses its own
            // TextChanged handler meanwhile, so SearchTextChanged is not re-entered. Both
            // browsers' searches are cleared, not only the newly active one.
            _modelListener.ShowSearchText(string.Empty);
            _libraryBrowser.SetFulltextSearchString(string.Empty, null);
            _defaultLibraryBrowser.SetFulltextSearchString(string.Empty, null);
            UpdateControlStates();
        }

        /// <summary>
        /// See <see cref="IAddLibraryWithoutPlaceholderViewListener.LibraryBrowserSelectionChanged"/>.
        /// </summary>
        public void LibraryBrowserSelectionChanged()
        {
            UpdateControlStates();
        }

        /// <summary>
        /// See <see cref="IAddLibraryWithoutPlaceholderViewListener.ApplyChanges"/>.
        /// </summary>
        /// <param name="selectedLibraries"></param>
        /// <returns></returns>
        public bool ApplyChanges(out string[] selectedLibraries)
        {
            // Recomputes button states and returns their validity, but the out selection is filled
            // in even when it is invalid.
            bool bOk = UpdateControlStates();
            if (EEditorPosition.LibrarySelectionFixedVersion == _eCurrActiveLibrarySelection)
            {
                selectedLibraries = _libraryBrowser.SelectedDisplayNames;
            }
            else
            {
                // On the placeholder tab only the first selected default library is used, or an
                // empty string when nothing is selected.
                string value = _defaultLibraryBrowser.SelectedDisplayNames.Any()
                    ? _defaultLibraryBrowser.SelectedDisplayNames[0]
                    : string.Empty;
                // Example: placeholder "Foo" with default library "Bar" gives the single string
                // "#Foo#Bar"; with no library selected it gives "#Foo#".
                selectedLibraries = new string[] { "#" + _stPlaceholderName + "#" + value };
            }
            return bOk;
        }

        /// <summary>
        /// See <see cref="IAddLibraryWithoutPlaceholderViewListener.DiscardChanges"/>.
        /// </summary>
        public void DiscardChanges()
        {
            // Only the browser of the active tab is cancelled.
            ActiveLibraryBrowser.Cancel();
        }
        #endregion
        #region private methods
        /// <summary>
        /// Determines whether the device description is a device for which we can determine
        /// the known placeholders. (Some device descriptions, i.e. modules, can not be considered
        /// as a target which might have library placeholders.]
        /// </summary>
        /// <param name="deviceDescription">The device description to check.</param>
        /// <param name="filter">An optional device filter to restrict the checked devices.</param>
        /// <returns>True if the device is suitable for placeholder collection; false otherwise.</returns>
        private bool CanDeterminePlaceholdersOfDevice(IDeviceDescription deviceDescription, IDeviceCatalogueFilter filter)
        {
            // Without a filter, a device qualifies only if it is allowed at top level, not hidden
            // in the catalogue and has identification type 4096. With a filter, the filter's Match
            // alone decides.
            if (filter == null)
            {
                if (!deviceDescription.AllowTopLevel)
                {
                    return false;
                }
                if (deviceDescription.HideInCatalogue)
                {
                    return false;
                }
                if (deviceDescription.DeviceIdentification.Type != 4096)
                {
                    return false;
                }
            }
            else if (!filter.Match(deviceDescription))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the actually referenced placeholders of the device to the list of <paramref name="placeholderNames"/>.
        /// </summary>
        /// <param name="deviceDescription">The device description to use for determination of the placeholders.</param>
        /// <param name="filter">An optional device filter.</param>
        /// <param name="placeholderNames">Takes all the referenced placeholder names.</param>
        private void DeterminePlaceholdersOfDevice(IDeviceDescription deviceDescription, IDeviceCatalogueFilter filter, Utilities.LHashSet<string> placeholderNames)
        {
            // Exceptions for one device are caught here, so the scan in DeterminePlaceholders
            // continues with the next device.
            try
            {
                if (!CanDeterminePlaceholdersOfDevice(deviceDescription, filter))
                {
                    return;
                }

                // Null-conditional chain: if the settings, the "library-management" section or its
                // "placeholder-libraries" subsection yields null, the device contributes nothing.
                var deviceTargetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceDescription.DeviceIdentification);
                var librarySection = deviceTargetSettings?.Sections?["library-management"];
                var libraryPlaceholdersSubSection = librarySection?.SubSections?["placeholder-libraries"];
                if (libraryPlaceholdersSubSection?.Settings != null)
                {
                    foreach (ITargetSetting targetSetting in libraryPlaceholdersSubSection.Settings)
                    {
                        // Each setting's name in that subsection is taken as a placeholder name,
                        // and empty names are skipped.
                        string stPlaceholder = targetSetting.Name;
                        if (!string.IsNullOrEmpty(stPlaceholder))
                        {
                            placeholderNames.Add(stPlaceholder);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adapts the available buttons of the AddLibraryDialog to the specified parameters.
        /// </summary>
        private bool UpdateControlStates()
        {
            // OK needs at least one selected library, plus a valid placeholder name on the
            // placeholder tab; Details needs exactly one. Example: two libraries selected on the
            // fixed tab enable OK and disable Details.
            bool bAnySelection, bSingleSelection;
            if (EEditorPosition.LibrarySelectionFixedVersion == _eCurrActiveLibrarySelection)
            {
                bAnySelection = _libraryBrowser.SelectedDisplayNames.Length != 0;
                bSingleSelection = _libraryBrowser.SelectedDisplayNames.Length == 1;
            }
            else
            {
                bAnySelection = _defaultLibraryBrowser.SelectedDisplayNames.Length != 0 &&
                                IsValidPlaceholderName(_stPlaceholderName);
                bSingleSelection = _defaultLibraryBrowser.SelectedDisplayNames.Length == 1;
            }

            _modelListener.SetEnabled(EEditorPosition.Ok, bAnySelection);
            _modelListener.SetEnabled(EEditorPosition.ShowDetails, bSingleSelection);

            // This result becomes the return value of ApplyChanges, which the dialog's
            // double-click handler uses to decide whether to close.
            return bAnySelection;
        }

        private static bool IsValidPlaceholderName(string name)
        {
            // A valid name is not blank after trimming and contains no "#", the separator that
            // ApplyChanges uses. Example: "  " and "A#B" are rejected, and "Lib" is accepted.
            return name.Trim().Length > 0 && name.IndexOf('#') < 0;
        }

        private ILibraryBrowserControl ActiveLibraryBrowser
        {
            get
            {
                // Any selection value other than the fixed-version one maps to the default-version
                // browser.
                if (EEditorPosition.LibrarySelectionFixedVersion != _eCurrActiveLibrarySelection)
                {
                    return _defaultLibraryBrowser;
                }
                return _libraryBrowser;
            }
        }
        #endregion
    }
}
