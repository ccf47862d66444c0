/*
 * Defines the contracts for a details dialog about one information model. The dialog shows the
 * model's URI, publisher, publication date, alias, documentation availability and repository, and
 * toggles parts of itself by EEditorPosition. The view-listener side takes alias edits and show,
 * install and uninstall documentation actions, and exposes the resulting alias, the documentation
 * action taken and a file path.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using ELREVIA.OpcUaInformationModelRepository.AssignDocumentationDialog;

namespace ELREVIA.OpcUaInformationModelRepository.DetailsDialog
{
    public enum EDocumentationAction
    {
        None,
        InstallDocumentation,
        UninstallDocumentation
    }

    /// <summary>
    /// This declaration wins over the same-named enum imported by the using directive above,
    /// because names in the enclosing namespace take precedence over using directives. SetVisible
    /// below therefore takes this enum.
    /// </summary>
    public enum EEditorPosition
    {
        Undefined,
        ShowDocumentation,
        InstallDocumentation,
        UninstallDocumentation
    }

    public interface IAPEnvironmentFacade
    {
        IEnumerable<string> GetDocumentationFilesToInstall(IWin32Window owner);
    }

    public interface IInformationModelDetailsDialogModelListener
    {
        void SetVisible(EEditorPosition eEditorPosition, bool bVisible);
        void ShowModelUri(string stModelUri);
        void ShowPublisher(string stPublisher);
        void ShowPublicationDate(string stPublicationDate);
        void ShowAlias(string stAlias);
        void ShowDocumentationAvailable(bool bDocumentationAvailable);
        void ShowRepository(string stRepository);
    }

    internal interface IInformationModelDetailsDialogViewListener
    {
        void Initialize(IOpcUaInformationModel informationModel, IRepositorySource selectedRepository, IRepositoryDialogViewListener repositoryDialogViewListener);

        void AliasChanged(string stAlias);

        void ShowDocumentation();
        void InstallDocumentation(IWin32Window owner);
        void UninstallDocumentation();

        string Alias { get; }
        EDocumentationAction PerformedDocumentationAction { get; }
        string DocumentationFilePath { get; }
    }
}
