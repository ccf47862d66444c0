using System;

// The test-automation surface of the library manager's dialogs: each dialog registers itself under the interfaces below
// while a test's action runs on it (ModalDialogManager). Declared by no part; written from the dialogs that implement
// them and the manager that registers them, with the members those callers use.

namespace PELTELOR.ElreVia.LibManEditor.TestAutomation.Repository
{
    public interface ILibraryRepositoryUserInteractions { }
    public interface ILibraryRepositoryProcessingLogicTestAutomationSupport { }
    public interface ILibraryRepositoryPresentationLayerTestAutomationSupport { }
}

namespace PELTELOR.ElreVia.LibManEditor.TestAutomation.RepositoryLocations
{
    public interface ILibraryRepositoryLocationsUserInteractions { }
    public interface ILibraryRepositoryLocationsProcessingLogicTestAutomationSupport { }
    public interface ILibraryRepositoryLocationsPresentationLayerTestAutomationSupport { }
}

namespace PELTELOR.ElreVia.LibManEditor.TestAutomation.RepositoryLocation
{
    public interface ILibraryRepositoryLocationUserInteractions { }
    public interface ILibraryRepositoryLocationProcessingLogicTestAutomationSupport { }
}

namespace PELTELOR.ElreVia.LibManEditor.TestAutomation.Details
{
    public interface ILibraryDetailsUserInteractions { }
    public interface ILibraryDetailsProcessingLogicTestAutomationSupport { }
    public interface ILibraryDetailsPresentationLayerTestAutomationSupport { }
}

namespace PELTELOR.ElreVia.LibManEditor.TestAutomation
{
    using PELTELOR.ElreVia.LibManEditor.TestAutomation.Details;
    using PELTELOR.ElreVia.LibManEditor.TestAutomation.Repository;
    using PELTELOR.ElreVia.LibManEditor.TestAutomation.RepositoryLocation;
    using PELTELOR.ElreVia.LibManEditor.TestAutomation.RepositoryLocations;

    /// <summary>The action a test runs on an open library repository dialog.</summary>
    public delegate void ManagedLibraryRepositoryDialogDelegate(LibraryRepositoryDialog dialog);

    /// <summary>The action a test runs on an open library details dialog.</summary>
    public delegate void ManagedLibraryDetailsDialogDelegate(ManagedLibraryDetailsDialog dialog);

    /// <summary>The action a test runs on an open repository locations dialog.</summary>
    public delegate void ManagedEditRepositoryLocationsDialogDelegate(EditRepositoryLocationsDialog dialog);

    /// <summary>The action a test runs on an open repository location dialog.</summary>
    public delegate void ManagedEditRepositoryLocationDialogDelegate(EditRepositoryLocationDialog dialog);

    /// <summary>
    /// Holds the library manager dialog that is open for a test, under its test-automation interfaces; null when
    /// none is open.
    /// </summary>
    public class LibraryManagerTestAutomationSupport
    {
        public ILibraryRepositoryProcessingLogicTestAutomationSupport LibraryRepositoryProcessingLogicTestAutomationSupport { get; set; }
        public ILibraryRepositoryPresentationLayerTestAutomationSupport LibraryRepositoryPresentationLayerTestAutomationSupport { get; set; }
        public ILibraryDetailsProcessingLogicTestAutomationSupport LibraryDetailsProcessingLogicTestAutomationSupport { get; set; }
        public ILibraryDetailsPresentationLayerTestAutomationSupport LibraryDetailsPresentationLayerTestAutomationSupport { get; set; }
        public ILibraryRepositoryLocationsProcessingLogicTestAutomationSupport LibraryRepositoryLocationsProcessingLogicTestAutomationSupport { get; set; }
        public ILibraryRepositoryLocationsPresentationLayerTestAutomationSupport LibraryRepositoryLocationsPresentationLayerTestAutomationSupport { get; set; }
        public ILibraryRepositoryLocationProcessingLogicTestAutomationSupport LibraryRepositoryLocationProcessingLogicTestAutomationSupport { get; set; }
    }
}
