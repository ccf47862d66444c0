/*
 * Hosts the repository browser and forwards each user action to a controller. It also exposes
 * methods the controller calls to fill the location list, set button states, show publishers and
 * models, and ask for uninstall confirmation. Initialize must run before the control loads, since
 * OnLoad hands the controller to the browser and reports that the view exists. A flag set during
 * controller-driven updates of the location box keeps those updates from being sent back as user
 * selections.
 */
namespace ELREVIA.OpcUaInformationModelRepository
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core;

	using ELREVIA.OpcUaInformationModelRepository.Resources;

	public class RepositoryControl : UserControl, IRepositoryDialogModelListener
	{
		/// <summary>
		/// Controller created by Initialize; it is null until then, and every button handler calls
		/// into it.
		/// </summary>
		private IRepositoryDialogViewListener _repositoryDialogViewListener;
		/// <summary>
		/// True while ShowRepositories or ShowRepository change the combo box, so
		/// SelectedIndexChanged does not report those changes back to the controller.
		/// </summary>
		private bool _bFromController;

		#region Designer created code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		private Label _locationPathLabel;
		private Label _divider;
		private Label _locationLabel;
		private ComboBox _cbLocation;
		private Button _editLocationsButton;
		private GroupBox groupBox1;
		private Button _btnInstall;
		private Button _btnUninstall;
		private InformationModelBrowserControl _informationModelBrowserControl;
		private Button _btnDocumentation;
		private Label _divider2;
		private Button _btnDetails;

		public RepositoryControl()
		{
			this.InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Skipped in the designer, so design time does not touch the repository or the
			// controller.
			if (!this.DesignMode)
			{
				// The wait cursor is restored in finally even when initialization throws.
				try
				{
					this.Cursor = Cursors.WaitCursor;
					_informationModelBrowserControl.Initialize(_repositoryDialogViewListener, APEnvironment.Repository);
					_repositoryDialogViewListener.PresentationLayerCreated();
				}
				finally
				{
					this.Cursor = Cursors.Default;
				}
			}
		}

		internal void Initialize()
		{
			// Wires the controller to this control as its view and asks it to initialize; this
			// must happen before OnLoad uses the controller.
			_repositoryDialogViewListener = new RepositoryDialogController(this, new APEnvironmentFacade());
			_repositoryDialogViewListener.Initialize();
		}

		private void _cbLocation_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
			{
				_repositoryDialogViewListener.RepositoryChanged(_cbLocation.SelectedItem as IRepositorySource);
			}            
		}

		private void OnEditLocationsButtonClick(object sender, EventArgs e)
		{
			_repositoryDialogViewListener.EditRepositoryLocations(this);
		}

		private void _btnUninstall_Click(object sender, EventArgs e)
		{
			_repositoryDialogViewListener.UninstallOpcUaInformationModel();
		}

		private void _btnInstall_Click(object sender, EventArgs e)
		{
			_repositoryDialogViewListener.InstallOpcUaInformationModel(this);
		}

		private void _btnDocumentation_Click(object sender, EventArgs e)
		{
			_repositoryDialogViewListener.ShowDocumentation();
		}

		private void _btnDetails_Click(object sender, EventArgs e)
		{
			_repositoryDialogViewListener.ShowDetails(this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RepositoryControl));
			this._locationPathLabel = new Label();
			this._divider = new Label();
			this._locationLabel = new Label();
			this._cbLocation = new ComboBox();
			this._editLocationsButton = new Button();
			this.groupBox1 = new GroupBox();
			this._informationModelBrowserControl = new InformationModelBrowserControl();
			this._btnInstall = new Button();
			this._btnUninstall = new Button();
			this._btnDocumentation = new Button();
			this._divider2 = new Label();
			this._btnDetails = new Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _locationPathLabel
			// 
			resources.ApplyResources(this._locationPathLabel, "_locationPathLabel");
			this._locationPathLabel.AutoEllipsis = true;
			this._locationPathLabel.Name = "_locationPathLabel";
			// 
			// _divider
			// 
			resources.ApplyResources(this._divider, "_divider");
			this._divider.BorderStyle = BorderStyle.Fixed3D;
			this._divider.Name = "_divider";
			// 
			// _locationLabel
			// 
			resources.ApplyResources(this._locationLabel, "_locationLabel");
			this._locationLabel.Name = "_locationLabel";
			// 
			// _cbLocation
			// 
			resources.ApplyResources(this._cbLocation, "_cbLocation");
			this._cbLocation.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cbLocation.Name = "_cbLocation";
			this._cbLocation.SelectedIndexChanged += new EventHandler(this._cbLocation_SelectedIndexChanged);
			// 
			// _editLocationsButton
			// 
			resources.ApplyResources(this._editLocationsButton, "_editLocationsButton");
			this._editLocationsButton.Name = "_editLocationsButton";
			this._editLocationsButton.Click += new EventHandler(this.OnEditLocationsButtonClick);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this._informationModelBrowserControl);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _informationModelBrowserControl
			// 
			resources.ApplyResources(this._informationModelBrowserControl, "_informationModelBrowserControl");
			this._informationModelBrowserControl.Name = "_informationModelBrowserControl";
			// 
			// _btnInstall
			// 
			resources.ApplyResources(this._btnInstall, "_btnInstall");
			this._btnInstall.Name = "_btnInstall";
			this._btnInstall.UseVisualStyleBackColor = true;
			this._btnInstall.Click += new EventHandler(this._btnInstall_Click);
			// 
			// _btnUninstall
			// 
			resources.ApplyResources(this._btnUninstall, "_btnUninstall");
			this._btnUninstall.Name = "_btnUninstall";
			this._btnUninstall.UseVisualStyleBackColor = true;
			this._btnUninstall.Click += new EventHandler(this._btnUninstall_Click);
			// 
			// _btnDocumentation
			// 
			resources.ApplyResources(this._btnDocumentation, "_btnDocumentation");
			this._btnDocumentation.Name = "_btnDocumentation";
			this._btnDocumentation.UseVisualStyleBackColor = true;
			this._btnDocumentation.Click += new EventHandler(this._btnDocumentation_Click);
			// 
			// _divider2
			// 
			resources.ApplyResources(this._divider2, "_divider2");
			this._divider2.BorderStyle = BorderStyle.Fixed3D;
			this._divider2.Name = "_divider2";
			// 
			// _btnDetails
			// 
			resources.ApplyResources(this._btnDetails, "_btnDetails");
			this._btnDetails.Name = "_btnDetails";
			this._btnDetails.UseVisualStyleBackColor = true;
			this._btnDetails.Click += new EventHandler(this._btnDetails_Click);
			// 
			// RepositoryControl
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Controls.Add(this._btnDetails);
			this.Controls.Add(this._divider2);
			this.Controls.Add(this._btnDocumentation);
			this.Controls.Add(this._btnUninstall);
			this.Controls.Add(this._btnInstall);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this._locationPathLabel);
			this.Controls.Add(this._divider);
			this.Controls.Add(this._locationLabel);
			this.Controls.Add(this._cbLocation);
			this.Controls.Add(this._editLocationsButton);
			resources.ApplyResources(this, "$this");
			this.Name = "RepositoryControl";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
        #endregion

		
        public void StartLengthyOperation()
		{
			this.Cursor = Cursors.WaitCursor;
		}

		public void EndLengthyOperation()
		{
			this.Cursor = Cursors.Default;
		}

		public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
		{
			switch (eEditorPosition)
			{
				case EEditorPosition.Install:
					_btnInstall.Enabled = bEnable;
					break;

				case EEditorPosition.Uninstall:
					_btnUninstall.Enabled = bEnable;
					break;

				case EEditorPosition.ShowDocumentation:
					_btnDocumentation.Enabled = bEnable;
					break;

				case EEditorPosition.Details:
					_btnDetails.Enabled = bEnable;
					break;

				// Other positions are ignored.
				default:
					return;
			}
		}

		public void ShowRepositories(IEnumerable<IRepositorySource> repositories)
		{
			try
			{
				// Set before clearing, since clearing and refilling the list can raise
				// SelectedIndexChanged.
				_bFromController = true;
				_cbLocation.BeginUpdate();
                _cbLocation.Items.Clear();

				foreach (IRepositorySource repository in repositories)
				{
					_cbLocation.Items.Add(repository);
				}
			}
			finally
			{
				_cbLocation.EndUpdate();
				_bFromController = false;
			}
		}

		public void ShowRepository(IRepositorySource repository)
		{
			try
			{
				_bFromController = true;
				// When no repository is given, the first list entry is selected.
				if (repository == null && 0 < _cbLocation.Items.Count)
				{
					repository = _cbLocation.Items[0] as IRepositorySource;
				}
				if (repository != null)
				{
					_cbLocation.SelectedItem = repository;

					// For AllRepository the path label is cleared; any other source shows its
					// normalized root folder.
					if (repository is AllRepository)
					{
						_locationPathLabel.Text = string.Empty;
					}
					else
					{
						_locationPathLabel.Text = Utilities.NormalizePath(repository.RootFolder, false) + ")";
					}
				}
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void ShowPublishers(IEnumerable<string> publishers)
		{
			_informationModelBrowserControl.ShowPublishers(publishers);
		}

		public void ShowPublisher(string publisher)
		{
			_informationModelBrowserControl.ShowPublisher(publisher);
		}

		public void ShowTableModel(InformationModelTableModel model)
		{
			_informationModelBrowserControl.ShowTableModel(model);
		}

		public void ShowAllVersions(bool bShowAllVersions)
		{
			_informationModelBrowserControl.ShowAllVersions(bShowAllVersions);
		}

		public void SetSelectedInformationModels(IEnumerable<IOpcUaInformationModelIdentification> informationModels)
		{
			_informationModelBrowserControl.SetSelectedInformationModels(informationModels);
		}

		public bool ShowUninstallWarning(IEnumerable<IOpcUaInformationModelIdentification> selectedInformationModels, IEnumerable<UninstallProblemDescription> problems)
		{
			// Problem descriptions take precedence: if any exist, the itemized box decides, with
			// Yes meaning go ahead. Otherwise a plain Yes/No prompt is worded for one model or for
			// several.
			IEnumerable<string> itemsOfWarning = problems.Select(upd => upd.Description);

			if (itemsOfWarning.Any())
			{
				var itemizedMessageBox = new ItemizingMessageBox(itemsOfWarning);
				itemizedMessageBox.Size = new Size(930, 303);

				return DialogResult.Yes == itemizedMessageBox.ShowDialog();
			}

			var msg = 1 == selectedInformationModels.Count() ? Strings.DeleteInformationModelPrompt : Strings.DeleteInformationModelsPrompt;
			return PromptResult.Yes == APEnvironment.MessageService.Prompt(msg, PromptChoice.YesNo, PromptResult.Yes, "DeleteConfirm");
		}
	}
}
