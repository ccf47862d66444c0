/*
 * Gives access to the filter settings and to a details dialog. CreateDetailsDialog builds a
 * listener, and ShowDetailsDialog takes that listener, shows it under an owner window and hands
 * back the alias, the documentation action and the file path.
 */
using System.Windows.Forms;

using ELREVIA.OpcUaInformationModelRepository.DetailsDialog;

namespace ELREVIA.OpcUaInformationModelRepository
{
    public interface IAPEnvironmentFacade
    {
        bool ShowAllVersions { get; set; }
        string PublisherFilter { get; set; }

        IInformationModelDetailsDialogModelListener CreateDetailsDialog(IOpcUaInformationModel informationModel,
            IRepositorySource selectedRepository,
            IRepositoryDialogViewListener repositoryDialogViewListener);

        /// <summary>
        /// C# requires every out value to be assigned on normal return, so callers receive all
        /// three whatever DialogResult comes back.
        /// </summary>
        DialogResult ShowDetailsDialog(IWin32Window owner, IInformationModelDetailsDialogModelListener detailsDialog,
            out string stModifiedAlias,
            out EDocumentationAction ePerformedDocumentationAction,
            out string stDocumentationFilePath);

        void ShowDocumentation(string stTempFilePath);
    }
}
