/*
 * Defines the repository dialog's two-way contract. IRepositoryDialogViewListener receives
 * lifecycle calls, repository, publisher and version-filter changes, selection changes, and
 * install, uninstall, documentation and details requests. IRepositoryDialogModelListener receives
 * the busy state, enable flags keyed by this namespace's EEditorPosition, the repository and
 * publisher lists, the table model and the selection. It also returns a bool from the uninstall
 * warning.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace ELREVIA.OpcUaInformationModelRepository
{
    public enum EEditorPosition
    {
        Undefined,
        Install,
        Uninstall,
        ShowDocumentation,
        Details
    }

    public interface IRepositoryDialogViewListener
    {
        void Initialize();
        void PresentationLayerCreated();
        void PresentationLayeDestroyed();
        void RepositoryChanged(IRepositorySource repository);
        /// <summary>
        /// Methods that take an IWin32Window receive the window to parent any further dialogs they
        /// open.
        /// </summary>
        void EditRepositoryLocations(IWin32Window owner);
        void InstallOpcUaInformationModel(IWin32Window owner);
        void UninstallOpcUaInformationModel();
        void OpcUaInformationModelsSelected(IEnumerable<IOpcUaInformationModelIdentification> informationModels);
        void PublisherChanged(string stPublisher);
        void ShowAllVersionsChanged (bool bShowAllVersions);
        /// <summary>
        /// The parameterless overload gets no model, so its implementation must act on state it
        /// already holds; the other overload names its model directly.
        /// </summary>
        void ShowDocumentation();
        void ShowDocumentation(IOpcUaInformationModel informationModel);
        void ShowDetails(IWin32Window owner);
    }

    internal interface IRepositoryDialogModelListener
    {
        void StartLengthyOperation();
        void EndLengthyOperation();
        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
        void ShowRepositories(IEnumerable<IRepositorySource> repositories);
        void ShowRepository(IRepositorySource repository);
        void ShowPublishers(IEnumerable<string> publishers);
        void ShowPublisher(string publisher);
        void ShowTableModel(InformationModelTableModel model);
        void ShowAllVersions(bool bShowAllVersions);
        void SetSelectedInformationModels(IEnumerable<IOpcUaInformationModelIdentification> informationModels);
        bool ShowUninstallWarning(IEnumerable<IOpcUaInformationModelIdentification> selectedInformationModels, IEnumerable<UninstallProblemDescription> problems);
    }
}
