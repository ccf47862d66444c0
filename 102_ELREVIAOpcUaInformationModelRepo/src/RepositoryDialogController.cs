/*
 * Drives the repository dialog: it receives view events through IRepositoryDialogViewListener and
 * pushes results back through IRepositoryDialogModelListener. It keeps the selected repository,
 * the publisher filter, the show-all-versions flag and the selected models. After each change it
 * refills the table model and re-evaluates which buttons are enabled. The publisher filter and
 * show-all-versions flag are read from the environment facade and written back to it. Initialize
 * attaches the table model to events, PresentationLayerCreated fills locations, publishers and the
 * table, and PresentationLayeDestroyed detaches it and deletes the temp files created for
 * documentation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ELREVIA.OpcUaInformationModelRepository
{
    using ELREVIA.OpcUaInformationModelRepository.DetailsDialog;
    using ELREVIA.OpcUaInformationModelRepository.Resources;
    using System.IO;
    using PELTELOR.ElreVia.Controls.Common;
    using PELTELOR.ElreVia.Utilities;

    internal sealed class RepositoryDialogController : IRepositoryDialogViewListener
    {
        #region Members

        /// <summary>
        /// Receives every update meant for the view: lists, selection, enabled states.
        /// </summary>
        private readonly IRepositoryDialogModelListener _repositoryDialogModelListener;
        private readonly IAPEnvironmentFacade _apEnvironmentFacade;

        /// <summary>
        /// Null until RefillLocations picks one. It may hold the AllRepository sentinel, which
        /// means no single repository.
        /// </summary>
        private IRepositorySource _selectedRepository;
        private readonly InformationModelTableModel _tableModel;
        /// <summary>
        /// Set to true in Initialize, then replaced by the facade's value in
        /// PresentationLayerCreated.
        /// </summary>
        private bool _bShowAllVersions;

        /// <summary>
        /// Publisher names gathered once when the view is created, followed by the all-publishers
        /// entry.
        /// </summary>
        private readonly List<string> _lstPublishers;
        /// <summary>
        /// Null means no filter; the view shows Strings.AllPublishers in that case.
        /// </summary>
        private string _stPublisherFilter;

        /// <summary>
        /// Latest selection reported by the view; null before the first selection.
        /// </summary>
        private IEnumerable<IOpcUaInformationModelIdentification> _selectedInformationModels;

        /// <summary>
        /// Temp paths created by ShowDocumentation, deleted in PresentationLayeDestroyed.
        /// </summary>
        private readonly List<string> _lstTempFiles;

        #endregion Members

        #region Construction

        /// <summary>
        /// The table model is bound to APEnvironment.Repository, not to the facade.
        /// </summary>
        internal RepositoryDialogController(IRepositoryDialogModelListener repositoryDialogModelListener, IAPEnvironmentFacade apEnvironmentFacade)
        {
            _repositoryDialogModelListener = repositoryDialogModelListener;
            _apEnvironmentFacade = apEnvironmentFacade;
            _tableModel = new InformationModelTableModel(APEnvironment.Repository);

            _lstPublishers = new List<string>();

            _lstTempFiles = new List<string>();
        }

        #endregion Construction

        #region Helper

        /// <summary>
        /// Null or empty is shown as the localized all-publishers text.
        /// </summary>
        private string PublisherFilterToPresentationLayer(string stPublisherFilter)
        {
            if (!string.IsNullOrEmpty(stPublisherFilter))
                return stPublisherFilter;

            return Strings.AllPublishers;
        }

        /// <summary>
        /// Reverse of the method above: the all-publishers text maps back to null (no filter), and
        /// any other name passes through unchanged.
        /// </summary>
        private string PublisherFilterFromPresentationLayer(string stPublisherFilter)
        {
            if (Strings.AllPublishers == stPublisherFilter)
                return null;

            return stPublisherFilter;
        }

        /// <summary>
        /// The AllRepository sentinel is appended after the configured sources. The first selection
        /// is therefore the first configured source, or the sentinel when there are none. An
        /// existing selection is kept as is.
        /// </summary>
        private void RefillLocations()
        {
            List<IRepositorySource> locations = new List<IRepositorySource>();

            IRepositorySourceCollection repos = APEnvironment.Repository.Sources;
            if (repos != null)
            {
                locations.AddRange((IEnumerable<IRepositorySource>)repos);
            }

            locations.Add(AllRepository.Instance);

            _repositoryDialogModelListener.ShowRepositories(locations);
            if (null == _selectedRepository)
            {
                _selectedRepository = locations.FirstOrDefault();
            }
            _repositoryDialogModelListener.ShowRepository(_selectedRepository);
            UpdateControlStates();
        }

        /// <summary>
        /// Returns true if exactly one repository is selected; false otherwise.
        /// </summary>
        private bool ExactlyOneRepositorySelected
        {
            get { return null != _selectedRepository && !(_selectedRepository is AllRepository); }
        }

        /// <summary>
        /// Null when the sentinel is selected. RefillTableModel passes that null on to the table
        /// model.
        /// </summary>
        private IRepositorySource SelectedRepository
        {
            get
            {
                if (!ExactlyOneRepositorySelected)
                    return null;
                return _selectedRepository;
            }
        }

        /// <summary>
        /// Only the first identification is resolved. The repository lookup's result is checked for
        /// null by every caller.
        /// </summary>
        private IOpcUaInformationModel GetFirstSelectedInformationModel()
        {
            if (_selectedInformationModels == null)
                return null;

            IOpcUaInformationModelIdentification ident = _selectedInformationModels.First();

            return APEnvironment.Repository.FindInformationModel(ident);
        }

        /// <summary>
        /// Install needs one real repository, and Uninstall also needs at least one model.
        /// ShowDocumentation needs exactly one model that has documentation, and Details needs
        /// exactly one model plus one real repository. Example: with AllRepository and one
        /// documented model selected, only ShowDocumentation is enabled.
        /// </summary>
        private void UpdateControlStates()
        {
            _repositoryDialogModelListener.SetEnabled(EEditorPosition.Install, ExactlyOneRepositorySelected);

            bool bAnySelectedInformationModels = (null != _selectedInformationModels) && _selectedInformationModels.Any();
            _repositoryDialogModelListener.SetEnabled(EEditorPosition.Uninstall, ExactlyOneRepositorySelected && bAnySelectedInformationModels);

            bool bExactlyOneSelectedInformationModel = (bAnySelectedInformationModels && (1 == _selectedInformationModels.Count()));
            bool bShowDocumentation = false;
            if (bAnySelectedInformationModels)
            {
                IOpcUaInformationModel selectedInformationModel = GetFirstSelectedInformationModel();
                bShowDocumentation = ((null != selectedInformationModel) && selectedInformationModel.HasDocumentation && bExactlyOneSelectedInformationModel);
            }
            _repositoryDialogModelListener.SetEnabled(EEditorPosition.ShowDocumentation, bShowDocumentation);

            _repositoryDialogModelListener.SetEnabled(EEditorPosition.Details, bExactlyOneSelectedInformationModel && ExactlyOneRepositorySelected);
        }

        /// <summary>
        /// The table is refilled before it is shown, and button states are re-evaluated afterwards
        /// because the filter or repository may have changed.
        /// </summary>
        private void RefillTableModel()
        {
            _tableModel.Refill(SelectedRepository, _stPublisherFilter, _bShowAllVersions);
            _repositoryDialogModelListener.ShowTableModel(_tableModel);
            UpdateControlStates();
        }

        #endregion Helper

        #region IRepositoryDialogViewListener members

        public void Initialize()
        {
            _tableModel.AttachToEvents();
            _bShowAllVersions = true;
        }

        /// <summary>
        /// Locations are filled first so SelectedRepository is set before publishers are collected.
        /// A separate table model is refilled without a publisher filter only to gather the names,
        /// leaving the displayed table untouched. The displayed table is refilled last, with the
        /// restored filter.
        /// </summary>
        public void PresentationLayerCreated()
        {
            RefillLocations();
            _bShowAllVersions = _apEnvironmentFacade.ShowAllVersions;
            _repositoryDialogModelListener.ShowAllVersions(_bShowAllVersions);

            _stPublisherFilter = _apEnvironmentFacade.PublisherFilter;

            InformationModelTableModel tableModel = new InformationModelTableModel(APEnvironment.Repository);
            IEnumerable<string> publishers = tableModel.Refill(SelectedRepository, null, _bShowAllVersions);
            _lstPublishers.AddRange(publishers);
            _lstPublishers.Add(Strings.AllPublishers);
            _repositoryDialogModelListener.ShowPublishers(_lstPublishers);

            _repositoryDialogModelListener.ShowPublisher(PublisherFilterToPresentationLayer(_stPublisherFilter));

            RefillTableModel();
        }

        /// <summary>
        /// Each temp file is deleted separately, and failures are swallowed so that one locked file
        /// does not stop the others from being removed.
        /// </summary>
        public void PresentationLayeDestroyed()
        {
            _tableModel?.DetachFromEvents();

            foreach (string fileName in _lstTempFiles)
            {
                try
                {
                    if (AuthFile.Exists(fileName))
                        AuthFile.Delete(fileName);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The table is refilled for the new repository before the selection is echoed back to the
        /// view.
        /// </summary>
        public void RepositoryChanged(IRepositorySource repository)
        {
            _selectedRepository = repository;
            RefillTableModel();
            _repositoryDialogModelListener.ShowRepository(repository);
        }

        /// <summary>
        /// The selection is captured before the dialog because repository locations may change.
        /// When the sentinel was selected, the captured value is null and only RefillLocations
        /// updates the view.
        /// </summary>
        public void EditRepositoryLocations(IWin32Window owner)
        {
            IRepositorySource selectedRepository = SelectedRepository;
            EditRepositoryLocationsDialog dlgClientConfiguration = new EditRepositoryLocationsDialog();
            Guid dlgClientConfigurationGuid = new Guid("{B027B227-E400-4A8B-A53D-64558CA09935}");
            DialogHelper.RestoreStateWithPosition(dlgClientConfiguration, dlgClientConfigurationGuid);
            dlgClientConfiguration.ShowDialog(owner);
            DialogHelper.StoreState(dlgClientConfiguration, dlgClientConfigurationGuid);
            RefillLocations();
            if (null != selectedRepository)
            {
                _repositoryDialogModelListener.ShowRepository(selectedRepository);
            }
        }

        /// <summary>
        /// Only a real repository can receive models. When at least one install succeeded, the new
        /// models become the view's selection.
        /// </summary>
        public void InstallOpcUaInformationModel(IWin32Window owner)
        {
            if (ExactlyOneRepositorySelected)
            {
                if (InstallationHelper.InstallOpcUaInformationModelsFromFiles(owner, _selectedRepository, out IEnumerable<IOpcUaInformationModelIdentification> installedModelIdents, out IEnumerable<IRepositorySource> installedRepos))
                {
                    _repositoryDialogModelListener.SetSelectedInformationModels(installedModelIdents);
                }
            }
        }

        public void UninstallOpcUaInformationModel()
        {
            // Passes the current selection and repository state on; UninstallationHandler decides
            // what to do with them.
            UninstallationHandler.UninstallOpcUaInformationModel(_repositoryDialogModelListener, _selectedInformationModels, ExactlyOneRepositorySelected, _selectedRepository);
        }

        public void OpcUaInformationModelsSelected(IEnumerable<IOpcUaInformationModelIdentification> informationModels)
        {
            _selectedInformationModels = informationModels;
            UpdateControlStates();
        }

        /// <summary>
        /// The filter is persisted through the facade (null for all publishers) before the table is
        /// refilled.
        /// </summary>
        public void PublisherChanged(string stPublisher)
        {
            _stPublisherFilter = PublisherFilterFromPresentationLayer(stPublisher);
            _apEnvironmentFacade.PublisherFilter = _stPublisherFilter;
            RefillTableModel();
        }

        /// <summary>
        /// The flag is persisted through the facade, then the table is refilled.
        /// </summary>
        public void ShowAllVersionsChanged(bool bShowAllVersions)
        {
            _bShowAllVersions = bShowAllVersions;
            _apEnvironmentFacade.ShowAllVersions = _bShowAllVersions;
            RefillTableModel();
        }

        public void ShowDocumentation()
        {
            IOpcUaInformationModel selectedInformationModel = GetFirstSelectedInformationModel();
            ShowDocumentation(selectedInformationModel);
        }

        /// <summary>
        /// GetTempFileName creates an empty file, which is registered for deletion right away. The
        /// PDF is written to that name plus ".pdf" and registered only after it was written. Any
        /// exception is reported to the user, and the documentation stream is closed in every case
        /// once it was obtained.
        /// </summary>
        public void ShowDocumentation(IOpcUaInformationModel informationModel)
        {
            if ((null != informationModel) && informationModel.HasDocumentation)
            {
                try
                {
                    string stTempFileName = Path.GetTempFileName();

                    _lstTempFiles.Add(stTempFileName);

                    string stPDFFilePath = stTempFileName + @".pdf";

                    // Get PDF as stream from repository and copy it to a temp file
                    Stream documentation = informationModel.GetDocumentation();
                    if (null != documentation)
                    {
                        try
                        {
                            using (AuthFileStream stfDocumentation = new AuthFileStream(stPDFFilePath, FileMode.Create, FileAccess.Write))
                            {
                                Utilities.CopyStream(documentation, stfDocumentation);
                            }
                            _lstTempFiles.Add(stPDFFilePath);

                            _apEnvironmentFacade.ShowDocumentation(stPDFFilePath);
                        }
                        finally
                        {
                            documentation.Close();
                        }
                    }
                }
                catch (Exception exception)
                {
                    // In case of any exception, no documentation can be shown,
                    // but the error message shall be given to the user.
                    APEnvironment.MessageService.Error(exception.Message, string.Empty);
                }
            }
        }

        /// <summary>
        /// Opens the details dialog for the first selected model. On OK the edited alias is
        /// applied, and any documentation action is recorded even when the dialog was not
        /// confirmed.
        /// </summary>
        public void ShowDetails(IWin32Window owner)
        {
            IOpcUaInformationModel informationModel = GetFirstSelectedInformationModel();

            if (null != informationModel)
            {
                IInformationModelDetailsDialogModelListener informationModelDetailsDialogModelListener = _apEnvironmentFacade.CreateDetailsDialog(informationModel, _selectedRepository, this);
                DialogResult ret = _apEnvironmentFacade.ShowDetailsDialog(owner, informationModelDetailsDialogModelListener, out string editedAlias, out EDocumentationAction documentaionAction, out string documentationFilePath);
                // The Details button is enabled only when one real repository is selected, so
                // _selectedRepository is not the AllRepository sentinel here.
                RepositorySource repositorySource = (RepositorySource)_selectedRepository;

                if (DialogResult.OK == ret)
                {
                    // Every model in this repository with the same model URI, so an alias applies
                    // to all versions. The query is deferred and runs again in each loop below.
                    IEnumerable<IOpcUaInformationModelIdentification> modelIdents = from ident in APEnvironment.Repository.GetAllInformationModels(_selectedRepository)
                                                                                    where ident.ModelUri.Equals(informationModel.Identification.ModelUri)
                                                                                    select ident;
                    // A non-empty edited alias is set on all versions. An empty one removes an
                    // existing alias. When both are empty nothing changes. Example: alias "A" with
                    // empty edit → all versions get null and their URI alias is uninstalled.
                    if (!string.IsNullOrEmpty(editedAlias))
                    {
                        informationModel.Identification.Alias = editedAlias;
                        foreach (IOpcUaInformationModelIdentification modelIdent in modelIdents)
                        {
                            modelIdent.Alias = editedAlias;
                            APEnvironment.Repository.InstallOpcUaInformationModelUriAlias(_selectedRepository, modelIdent);
                            repositorySource.UpdateTOCFileEntry(modelIdent);
                        }
                    }
                    else if (!string.IsNullOrEmpty(informationModel.Identification.Alias))
                    {
                        informationModel.Identification.Alias = null;
                        foreach (IOpcUaInformationModelIdentification modelIdent in modelIdents)
                        {
                            modelIdent.Alias = null;
                            APEnvironment.Repository.UninstallOpcUaInformationModelUriAlias(_selectedRepository, modelIdent);
                            repositorySource.UpdateTOCFileEntry(modelIdent);
                        }
                    }

                    // Lets the table model refresh rows showing this model's alias.
                    this._tableModel.AliasChanged(informationModel.Identification);
                }

                // The TOC flag becomes true only when a documentation path was returned, and the
                // path is stored on the model.
                if (EDocumentationAction.None != documentaionAction)
                {
                    repositorySource.UpdateTOCFileEntryDocumentationFilePath(informationModel.Identification, !string.IsNullOrEmpty(documentationFilePath));
                    ((OpcUaInformationModel)informationModel).DocumentationFilePath = documentationFilePath;
                }

                // The documentation state may have changed, so the ShowDocumentation button is
                // re-evaluated.
                UpdateControlStates();
            }
        }

        #endregion IRepositoryDialogViewListener members
    }
}
