/*
 * A modal form showing one information model's identification, repository and documentation
 * status, with links to show, install or uninstall documentation and an editable alias. All logic
 * lives in a controller that this form creates and reports to. The controller pushes values in
 * through the Show and SetVisible methods, and user actions go back to it through the view
 * listener. After OK, the controller's final alias, documentation path and action are read back
 * out.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using ELREVIA.OpcUaInformationModelRepository.Resources;

namespace ELREVIA.OpcUaInformationModelRepository.DetailsDialog
{
	/// <summary>
	/// Shows the details of a selected information model.
	/// </summary>
	public partial class InformationModelDetailsDialog : Form, IInformationModelDetailsDialogModelListener
	{
		readonly IInformationModelDetailsDialogViewListener _informationModelDetailsDialogViewListener;
		/// <summary>
		/// Set only while ShowAlias writes the alias box, so the TextChanged handler does not
		/// report the controller's own value back to it as a user edit.
		/// </summary>
		bool _bFromController;

		/// <summary>
		/// Creates an instance of InformationModelDetailsDialog which is used at design-time.
		/// </summary>
		public InformationModelDetailsDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Chains to this() so that all controls exist before the controller's Initialize starts
		/// filling them.
		/// </summary>
		internal InformationModelDetailsDialog(IOpcUaInformationModel informationModel, IRepositorySource selectedRepository, IRepositoryDialogViewListener repositoryDialogViewListener)
			: this()
		{
			_informationModelDetailsDialogViewListener = new InformationModelDetailsDialogController(this, new APEnvironmentFacade());
			_informationModelDetailsDialogViewListener.Initialize(informationModel, selectedRepository, repositoryDialogViewListener);
		}

		/// <summary>
		/// All out values are set to null or None before the dialog opens and are replaced only on
		/// OK. Install and uninstall actions reach the repository while the dialog is open, so they
		/// have already happened even when the result is Cancel.
		/// </summary>
		internal static DialogResult ShowDialogAndStoreState(IWin32Window owner, InformationModelDetailsDialog dialog, out string stModifiedAlias, out EDocumentationAction ePerformedDocumentationAction, out string stDocumentationFilePath)
		{
			var guid = new System.Guid("{EE90E621-55AE-41E0-8186-01CA0AC4F4B0}");
			DialogHelper.RestoreStateWithPosition(dialog, guid);
			stModifiedAlias = null;
			stDocumentationFilePath = null;
			ePerformedDocumentationAction = EDocumentationAction.None;
			var dialogResult = dialog.ShowDialog(owner);
			if (DialogResult.OK == dialogResult)
			{
				stModifiedAlias = dialog._informationModelDetailsDialogViewListener.Alias;
				stDocumentationFilePath = dialog._informationModelDetailsDialogViewListener.DocumentationFilePath;
				ePerformedDocumentationAction = dialog._informationModelDetailsDialogViewListener.PerformedDocumentationAction;
			}

			// Runs for every result, so the position and state are saved under the same GUID used
			// to restore them.
			DialogHelper.StoreState(dialog, guid);
			return dialogResult;
		}
		
		void _lblShowDocumentation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			_informationModelDetailsDialogViewListener.ShowDocumentation();
		}

		/// <summary>
		/// Any position other than the three documentation links is ignored.
		/// </summary>
		public void SetVisible(EEditorPosition eEditorPosition, bool bVisible)
		{
			switch (eEditorPosition)
			{
				case EEditorPosition.ShowDocumentation:
					_lblShowDocumentation.Visible = bVisible;
					break;
				case EEditorPosition.InstallDocumentation:
					_lblInstallDocumentation.Visible = bVisible;
					break;
				case EEditorPosition.UninstallDocumentation:
					_lblUninstallDocumentation.Visible = bVisible;
					break;
			}
		}

		public void ShowModelUri(string stModelUri)
		{
			_modelUriTextBox.Text = stModelUri;
		}

		public void ShowPublisher(string stPublisher)
		{
			_publisherTextBox.Text = stPublisher;
		}

		public void ShowPublicationDate(string stPublicationDate)
		{
			_publicationDateTextBox.Text = stPublicationDate;
		}

		public void ShowAlias(string stAlias)
		{
			try
			{
				// The finally block clears the flag even if setting Text throws, so later user
				// edits are still reported.
				_bFromController = true;
				_aliasTextBox.Text = stAlias;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void ShowDocumentationAvailable(bool bDocumentationAvailable)
		{
			// Renders the flag with the localized Yes or No strings.
			_documentationAvailableTextBox.Text = bDocumentationAvailable ? Strings.Yes : Strings.No;
		}

		public void ShowRepository(string stRepository)
		{
			_repositoryTextBox.Text = stRepository;
		}
	}
}
