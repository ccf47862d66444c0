/*
 * Dialog that gathers what to extract from a project archive and where to put it. Initialize must
 * run before the dialog is shown: it seeds the controls from the saved options, builds the
 * check-box model for the archive items and picks default repository paths. Clicking Extract
 * validates or creates the target folder and then publishes the project path, the checked items
 * and the resolved additional-file paths through read-only properties. The Advanced dialog can
 * override the repository paths and the additional-file targets before that happens.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ProjectArchive.Properties;

namespace PELTELOR.ElreVia.ProjectArchive
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_extract_archive.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Project_Archive_Extract_Archive.htm")]
	public partial class ExtractProjectArchiveDialog2 : Form
	{
		/// <summary>
		/// Check-state model behind _itemsView; it is created in Initialize, and the mouse handler
		/// and the Extract click depend on it.
		/// </summary>
		private AbstractArchiveModel _archiveModel;
		private string _archiveFile;
        private string _projectName;
		/// <summary>
		/// Every additional file in the archive, passed to the Advanced dialog so the user can pick
		/// targets for them.
		/// </summary>
		private IEnumerable<string> _additionalFiles;

		public ExtractProjectArchiveDialog2()
		{
			InitializeComponent();
		}

		public void Initialize(string archiveFile, string projectName, IEnumerable<IProjectArchiveItem> items, IEnumerable<string> additionalFiles, string comment, bool showAdvancedSettings)
		{
			_archiveFile = archiveFile;
			_projectName = projectName;
			_additionalFiles = additionalFiles;

			_extractIntoArchiveFolderRadioButton.Checked = OptionsHelper.ExtractToArchiveFolder;
			_extractIntoSpecificFolderRadioButton.Checked = !OptionsHelper.ExtractToArchiveFolder;
			_extractIntoSpecificFolderTextBox.Text = OptionsHelper.ExtractProjectLocation;

			// With no archive file there is no folder to extract beside, so that option is
			// disabled and the specific-folder option is forced on.
			if (_archiveFile == null)
			{
				_extractIntoArchiveFolderRadioButton.Enabled = false;
                _extractIntoSpecificFolderRadioButton.Checked = true;
			}

			_archiveModel = new ExtractArchiveModel(items);
			_itemsView.Model = _archiveModel;

			// A blank or whitespace-only comment shows an italic placeholder. Otherwise the
			// regular font is restored.
			if (string.IsNullOrWhiteSpace(comment))
			{
				_commentTextBox.Font = new Font(this.Font, FontStyle.Italic);
				_commentTextBox.Text = Resources.NoCommentSpecified;
			}
			else
			{
				_commentTextBox.Font = this.Font;
				_commentTextBox.Text = comment;
			}

			// The first configured device source and the first library repository become the
			// defaults. Each stays null when none exists.
			if (APEnvironment.DeviceRepository.Sources != null && APEnvironment.DeviceRepository.Sources.Count > 0)
			{
				DeviceRepositoryPath = APEnvironment.DeviceRepository.Sources[0].LocationUrl;
			}
			else
			{
				DeviceRepositoryPath = null;
			}

			if (APEnvironment.ManagedLibraryMgr.GetAllRepositories().Length > 0)
			{
				LibraryRepositoryPath = APEnvironment.ManagedLibraryMgr.GetAllRepositories()[0].RootFolder;
			}
			else
			{
				LibraryRepositoryPath = null;
			}

			_advancedButton.Visible = showAdvancedSettings;

			// Starts empty. Only the Advanced dialog fills it, mapping file name to a folder or
			// the "$PROJECT$" marker.
			AdditionalFilesToExtract = new Dictionary<string, string>();
		}

		public string ProjectFilePathToExtract { get; private set; }

		public IEnumerable<IProjectArchiveItem> ItemsToExtract { get; private set; }

		public string DeviceRepositoryPath { get; private set; }

		public string LibraryRepositoryPath { get; private set; }

		public IDictionary<string, string> AdditionalFilesToExtract { get; private set; }
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			UpdateControlStates();
		}

		/// <summary>
		/// The folder text box and Browse button are usable only while the specific-folder option
		/// is checked.
		/// </summary>
		private void UpdateControlStates()
		{
			_extractIntoSpecificFolderTextBox.Enabled = _extractIntoSpecificFolderRadioButton.Checked;
			_extractIntoSpecificFolderBrowseButton.Enabled = _extractIntoSpecificFolderRadioButton.Checked;
		}

		private void OnExtractIntoArchiveFolderRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void OnExtractIntoSpecificFolderRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void OnItemsViewMouseDown(object sender, MouseEventArgs e)
		{
			TreeTableViewNode node = _itemsView.GetNodeAt(e.X, e.Y);
			// A left click inside the first 20 pixels of column 0 toggles the item's check. For
			// example, with the cell starting at X=40, clicks at X=40 to 59 hit; X=60 does not,
			// because Rectangle.Contains excludes the right edge.
			if (node != null && e.Button == MouseButtons.Left)
			{
				Rectangle bounds = node.GetBounds(0, CellBoundsPortion.TextAndImage);
				Rectangle barBounds = new Rectangle(bounds.X, bounds.Y, 20, bounds.Height);
				if (barBounds.Contains(e.X, e.Y))
				{
					try
					{
						// Batches the repaint. The finally block resumes drawing even if a check
						// call throws.
						_itemsView.BeginUpdate();

						ITreeTableNode modelNode = _itemsView.GetModelNode(node);
						bool checkState = !_archiveModel.IsChecked(modelNode);

						// When the toggle is accepted and the clicked row is selected, the same
						// state is applied to every selected row, so a multi-selection switches
						// together.
						if (_archiveModel.SetCheck(modelNode, checkState, true))
						{
							if (node.Selected)
							{
								foreach (TreeTableViewNode selectedNode in _itemsView.SelectedNodes)
								{
									ITreeTableNode selectedModelNode = _itemsView.GetModelNode(selectedNode);
									_archiveModel.SetCheck(selectedModelNode, checkState, true);
								}
							}
						}
					}
					finally
					{
						_itemsView.EndUpdate();
					}
				}
			}
		}

		private void OnExtractButtonClick(object sender, EventArgs e)
		{
			// Cleared first so that a failed validation in PrepareExtract leaves it null. The
			// additional-file mapping below is then skipped, and the dialog stays open because
			// DialogResult is None.
			ProjectFilePathToExtract = null;

			PrepareExtract();

			ItemsToExtract = _archiveModel.GetCheckedItems();

			if (ProjectFilePathToExtract != null)
			{
				// The dictionary is rebuilt rather than edited while being enumerated. Each value
				// turns from a folder or marker into a full file path. For example, with folder
				// C:\Work and project Demo.project, the key a.txt with "$PROJECT$" becomes
				// C:\Work\a.txt, and with D:\Out it becomes D:\Out\a.txt.
				var additionalFilesToExtract = AdditionalFilesToExtract;
				AdditionalFilesToExtract = new Dictionary<string, string>();
				foreach (var kvp in additionalFilesToExtract)
				{
					string stFileName = kvp.Key;
					if (kvp.Value == "$PROJECT$")
					{
						AdditionalFilesToExtract[kvp.Key] = Path.Combine(Path.GetDirectoryName(ProjectFilePathToExtract), stFileName);
					}
					else
					{
						AdditionalFilesToExtract[kvp.Key] = Path.Combine(kvp.Value, stFileName);
					}
				}
			}
		}

		/// <summary>
		/// Sets ProjectFilePathToExtract as the target folder joined with the project name, and
		/// saves the folder choice to the options only on success. With no project name it returns
		/// at once. The path then stays null, and the additional-file targets are kept as the
		/// Advanced dialog left them.
		/// </summary>
		private void PrepareExtract()
		{
		    if (_projectName == null)
		    {
		        return;
		    }

			if (_extractIntoArchiveFolderRadioButton.Checked)
			{
				string archiveFileDirectory = Path.GetDirectoryName(_archiveFile);
				ProjectFilePathToExtract = Path.Combine(archiveFileDirectory, _projectName);
				OptionsHelper.ExtractToArchiveFolder = true;
			}
			else
			{
				// Empty text or text with invalid path characters is rejected. Setting
				// DialogResult to None cancels the OK close that the Extract button would
				// otherwise trigger.
				if (string.IsNullOrWhiteSpace(_extractIntoSpecificFolderTextBox.Text)
					|| _extractIntoSpecificFolderTextBox.Text.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
				{
					APEnvironment.Engine.MessageService.Error(Resources.LocationRequired);
					_extractIntoSpecificFolderTextBox.Focus();
					DialogResult = DialogResult.None;
					return;
				}

				if (!Directory.Exists(_extractIntoSpecificFolderTextBox.Text))
				{
					string stMessage = string.Format(Resources.PromptCreateFolder, _extractIntoSpecificFolderTextBox.Text);
					// A missing folder is created only after the user says Yes, which is the
					// default answer. A creation failure shows the exception message and keeps the
					// dialog open, and so does answering No.
					if (APEnvironment.Engine.MessageService.Prompt(stMessage, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes)
					{
						try
						{
							Directory.CreateDirectory(_extractIntoSpecificFolderTextBox.Text);
						}
						catch (Exception ex)
						{
							APEnvironment.Engine.MessageService.Error(ex.Message);
							_extractIntoSpecificFolderTextBox.Focus();
							DialogResult = DialogResult.None;
							return;
						}
					}
					else
					{
						_extractIntoSpecificFolderTextBox.Focus();
						DialogResult = DialogResult.None;
						return;
					}
				}
				ProjectFilePathToExtract = Path.Combine(_extractIntoSpecificFolderTextBox.Text, _projectName);
				OptionsHelper.ExtractToArchiveFolder = false;
				OptionsHelper.ExtractProjectLocation = _extractIntoSpecificFolderTextBox.Text;
			}
		}

		private void OnExtractIntoSpecificFolderBrowseButtonClick(object sender, EventArgs e)
		{
			// Starts browsing from the folder currently typed.
			_locationBrowserDialog.SelectedPath = _extractIntoSpecificFolderTextBox.Text;
			if (_locationBrowserDialog.ShowDialog(this) == DialogResult.OK)
			{
				_extractIntoSpecificFolderTextBox.Text = _locationBrowserDialog.SelectedPath;
			}
		}

		private void OnAdvancedButtonClick(object sender, EventArgs e)
		{
			ExtractProjectArchiveAdvancedDialog dialog = new ExtractProjectArchiveAdvancedDialog();

			dialog.Initialize(DeviceRepositoryPath, LibraryRepositoryPath, _additionalFiles, AdditionalFilesToExtract);
			// Only OK replaces the repository paths and additional-file targets. Cancel keeps the
			// earlier values.
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				DeviceRepositoryPath = dialog.SelectedDeviceRepositoryPath;
				LibraryRepositoryPath = dialog.SelectedLibraryRepositoryPath;
				AdditionalFilesToExtract = dialog.AdditionalFilesToExtract;
			}
		}
	}
}
