/*
 * Creates a library-manager dialog for test automation, publishes it in the process-wide
 * test-automation support slots on APEnvironment, runs a caller-supplied action against it, and
 * withdraws it again. Each method follows one order: construct inside a using block, assign the
 * dialog to its slots, invoke the action, mark its automation support as disposed, dispose it, and
 * clear the slots in finally. Since the slots are global and only one instance of this class
 * exists, calls of the same method must not be nested: the inner call's finally clears slots the
 * outer dialog still needs.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.TestAutomation
{
    /// <summary>
    /// Helper class to create all kinds of dialogs.
    /// </summary>
    internal class ModalDialogManager
    {
        #region Construction
        /// <summary>
        /// Singleton stuff.
        /// </summary>
        public static ModalDialogManager Instance { get; } = new ModalDialogManager();
    
        /// <summary>
        /// Singleton's private standard c'tor.
        /// </summary>
        private ModalDialogManager()
        {
        }
        #endregion

        /// <summary>
        /// Create managed library repository dialog.
        /// </summary>
        /// <param name="action">Action to do.</param>
        internal void CreateManagedLibraryRepositoryDialog(ManagedLibraryRepositoryDialogDelegate action)
        {
            // The finally clears the slots even when construction, the action or disposal throws.
            try
            {
                using (LibraryRepositoryDialog libManDlg = new LibraryRepositoryDialog())
                {
                    APEnvironment.LibraryManagerTestAutomationSupport.LibraryRepositoryProcessingLogicTestAutomationSupport = libManDlg;
                    APEnvironment.LibraryManagerTestAutomationSupport.LibraryRepositoryPresentationLayerTestAutomationSupport = libManDlg;
                    action(libManDlg);
                    // Set only when the action returns normally; if it throws, the dialog is
                    // disposed without this flag.
                    libManDlg.IsTestAutomationSupportDisposed = true;
                }
            }
            finally
            {
                // Runs after Dispose, so once the method returns no slot refers to the disposed
                // dialog.
                APEnvironment.LibraryManagerTestAutomationSupport.LibraryRepositoryProcessingLogicTestAutomationSupport = null;
                APEnvironment.LibraryManagerTestAutomationSupport.LibraryRepositoryPresentationLayerTestAutomationSupport = null;
            }
        }

        /// <summary>
        /// Create managed library details dialog.
        /// </summary>
        /// <param name="action">Action to do.</param>
        internal void CreateManagedManagedLibraryDetailsDialog(ManagedLibraryDetailsDialogDelegate action)
        {
            try
            {
                // Same life cycle as the repository dialog; the details dialog fills both details
                // slots.
                using (ManagedLibraryDetailsDialog libDetailsDlg = new ManagedLibraryDetailsDialog())
                {
                    APEnvironment.LibraryManagerTestAutomationSupport.LibraryDetailsPresentationLayerTestAutomationSupport = libDetailsDlg;
                    APEnvironment.LibraryManagerTestAutomationSupport.LibraryDetailsProcessingLogicTestAutomationSupport = libDetailsDlg;
                    action(libDetailsDlg);
                    libDetailsDlg.IsTestAutomationSupportDisposed = true;
                }
            }
            finally
            {
                APEnvironment.LibraryManagerTestAutomationSupport.LibraryDetailsPresentationLayerTestAutomationSupport = null;
                APEnvironment.LibraryManagerTestAutomationSupport.LibraryDetailsProcessingLogicTestAutomationSupport = null;
            }
        }

        /// <summary>
        /// Create managed library repository locations edit dialog.
        /// </summary>
        /// <param name="action">Action to do.</param>
        internal void CreateManagedEditRepositoryLocationsDialog(ManagedEditRepositoryLocationsDialogDelegate action)
        {
            try
            {
                using (EditRepositoryLocationsDialog editRepositoryLocationDlg = new EditRepositoryLocationsDialog())
                {
                    // One dialog object serves as both processing-logic and presentation-layer
                    // support.
                    APEnvironment.LibraryManagerTestAutomationSupport.LibraryRepositoryLocationsProcessingLogicTestAutomationSupport =
                        editRepositoryLocationDlg;
                    APEnvironment.LibraryManagerTestAutomationSupport.LibraryRepositoryLocationsPresentationLayerTestAutomationSupport =
                        editRepositoryLocationDlg;
                    action(editRepositoryLocationDlg);
                    editRepositoryLocationDlg.IsTestAutomationSupportDisposed = true;
                }
            }
            finally
            {
                APEnvironment.LibraryManagerTestAutomationSupport.LibraryRepositoryLocationsProcessingLogicTestAutomationSupport = null;
                APEnvironment.LibraryManagerTestAutomationSupport.LibraryRepositoryLocationsPresentationLayerTestAutomationSupport = null;
            }
        }

        /// <summary>
        /// Create managed library repository location edit dialog.
        /// </summary>
        /// <param name="existingRepositories">List of existing repositories.</param>
        /// <param name="action">Action to do.</param>
        internal void CreateManagedEditRepositoryLocationDialog(
            IEnumerable<IManagedLibraryRepository6> existingRepositories,
            IManagedLibraryRepository6 repository,
            ManagedEditRepositoryLocationDialogDelegate action)
        {
            try
            {
                // The dialog receives the existing repositories and the one to edit; only the
                // processing-logic slot is filled here, so only that one is cleared in finally.
                using (EditRepositoryLocationDialog editRepositoryLocationDlg = new EditRepositoryLocationDialog(existingRepositories, repository))
                {
                    APEnvironment.LibraryManagerTestAutomationSupport.LibraryRepositoryLocationProcessingLogicTestAutomationSupport = editRepositoryLocationDlg;
                    action(editRepositoryLocationDlg);
                    editRepositoryLocationDlg.IsTestAutomationSupportDisposed = true;
                }
            }
            finally
            {
                APEnvironment.LibraryManagerTestAutomationSupport.LibraryRepositoryLocationProcessingLogicTestAutomationSupport = null;
            }
        }
    }
}
