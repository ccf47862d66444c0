/*
 * Drives the details dialog as its view listener. Initialize copies the model's identification
 * into the view and decides which documentation links are visible. User actions then update the
 * Alias, DocumentationFilePath and PerformedDocumentationAction properties, which the dialog reads
 * after OK. Installing and uninstalling call the repository at once, and AssignDocumentation keeps
 * the model, the property and the view in step.
 */
using System.IO;
using System.Windows.Forms;

namespace ELREVIA.OpcUaInformationModelRepository.DetailsDialog
{
	internal sealed class InformationModelDetailsDialogController : IInformationModelDetailsDialogViewListener
	{
		private readonly IInformationModelDetailsDialogModelListener _informationModelDetailsDialogModelListener;
		private readonly IAPEnvironmentFacade _apEnvironmentFacade;
		private IRepositoryDialogViewListener _repositoryDialogViewListener;
		private IOpcUaInformationModel _informationModel;
		private IRepositorySource _selectedRepository;
		
		internal InformationModelDetailsDialogController(IInformationModelDetailsDialogModelListener informationModelDetailsDialogModelListener, IAPEnvironmentFacade apEnvironmentFacade)
		{
			_informationModelDetailsDialogModelListener = informationModelDetailsDialogModelListener;
			_apEnvironmentFacade = apEnvironmentFacade;
		}

		/// <summary>
		/// Exactly one state is offered. When documentation is available (true), install is hidden
		/// and show and uninstall are visible; when it is not (false), only install is visible.
		/// </summary>
		private void SetVisibility(bool bDocumentationAvailable)
		{
			_informationModelDetailsDialogModelListener.SetVisible(EEditorPosition.InstallDocumentation, !bDocumentationAvailable);
			_informationModelDetailsDialogModelListener.SetVisible(EEditorPosition.ShowDocumentation, bDocumentationAvailable);
			_informationModelDetailsDialogModelListener.SetVisible(EEditorPosition.UninstallDocumentation, bDocumentationAvailable);
		}

		/// <summary>
		/// Requires the model to be an OpcUaInformationModel, since the cast throws otherwise. A
		/// null or empty path (as passed by UninstallDocumentation) counts as no documentation,
		/// which switches the view back to offering install.
		/// </summary>
		private void AssignDocumentation(string stDocumentationFilePath)
		{
			((OpcUaInformationModel) _informationModel).DocumentationFilePath = stDocumentationFilePath;
			DocumentationFilePath = stDocumentationFilePath;
			var bDocumentationAvailable = !string.IsNullOrEmpty(stDocumentationFilePath);
			_informationModelDetailsDialogModelListener.ShowDocumentationAvailable(bDocumentationAvailable);
			SetVisibility(bDocumentationAvailable);
		}

		public void Initialize(IOpcUaInformationModel informationModel, IRepositorySource selectedRepository, IRepositoryDialogViewListener repositoryDialogViewListener)
		{
			_informationModel = informationModel;
			_selectedRepository = selectedRepository;
			_repositoryDialogViewListener = repositoryDialogViewListener;
			var informationModelIdentification = informationModel.Identification;
			_informationModelDetailsDialogModelListener.ShowModelUri(informationModelIdentification.ModelUri);
			_informationModelDetailsDialogModelListener.ShowPublisher(informationModelIdentification.Publisher);
			_informationModelDetailsDialogModelListener.ShowPublicationDate(DisplayNameHelper.VersionFromPublicationDate(informationModelIdentification.PublicationDate));
			// Alias is set directly because ShowAlias suppresses the text box's change
			// notification, so AliasChanged will not fire for this initial value.
			Alias = informationModelIdentification.Alias;
			_informationModelDetailsDialogModelListener.ShowAlias(informationModelIdentification.Alias);
			DocumentationFilePath = ((OpcUaInformationModel) _informationModel).DocumentationFilePath;
			PerformedDocumentationAction = EDocumentationAction.None;
			// Initial availability comes from HasDocumentation, whereas later changes derive it
			// from whether the file path is empty.
			bool bDocumentationAvailable = informationModel.HasDocumentation;
			_informationModelDetailsDialogModelListener.ShowDocumentationAvailable(bDocumentationAvailable);
			// For example, a repository named Main with root folder D:\Models is shown as "Main
			// (D:\Models)".
			var stRepositoryPath = selectedRepository.Name + " (" + selectedRepository.RootFolder + ")";
			_informationModelDetailsDialogModelListener.ShowRepository(stRepositoryPath);
			SetVisibility(bDocumentationAvailable);
		}

		public void AliasChanged(string stAlias)
		{
			Alias = stAlias;
		}

		public void ShowDocumentation()
		{
			_repositoryDialogViewListener.ShowDocumentation(_informationModel);
		}

		public void InstallDocumentation(IWin32Window owner)
		{
			// The loop runs at most once because the facade's dialog allows one file, and not at
			// all on Cancel, leaving every state unchanged. If the repository install throws,
			// AssignDocumentation and the action update are skipped.
			foreach (var documentationFilePath in _apEnvironmentFacade.GetDocumentationFilesToInstall(owner))
			{
				APEnvironment.Repository.InstallOpcUaInformationModelDocumentation(_selectedRepository, _informationModel.Identification, new FileInfo(documentationFilePath));
				AssignDocumentation(documentationFilePath);
				PerformedDocumentationAction = EDocumentationAction.InstallDocumentation;
			}
		}
		
		public void UninstallDocumentation()
		{
			APEnvironment.Repository.UninstallOpcUaInformationModelDocumentation(_selectedRepository, _informationModel.Identification);
			// The action recorded last wins, so installing and then uninstalling within one dialog
			// session reports UninstallDocumentation.
			AssignDocumentation(null);
			PerformedDocumentationAction = EDocumentationAction.UninstallDocumentation;
		}
		
		/// <summary>
		/// Read by the dialog after OK. Alias follows each user edit through AliasChanged.
		/// </summary>
		public string Alias { get; private set; }
		public EDocumentationAction PerformedDocumentationAction { get; private set; }
		public string DocumentationFilePath { get; private set; }
	}
}
