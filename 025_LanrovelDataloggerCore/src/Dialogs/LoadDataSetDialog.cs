/*
 * Runs a modal dialog that loads a saved configuration file into the online dataset of the given
 * DataSets collection. The constructor reads project support from the engineer service, sets the
 * PC label and, with project support, checks the project's file list. The user fills txtFileName
 * through the file-select button or by typing; leaving the box clears names of files that do not
 * exist, and Open is enabled whenever the box is non-empty. Open runs LoadFromFile, which refuses
 * while measuring, makes the online dataset active, validates, lets the user confirm soft
 * warnings, and loads and refreshes. OnOpenClick then reports missing code parameters and
 * trigger-source problems and closes the dialog with OK.
 */
namespace Lanrovel.Datalogger.Core.Dialogs
{
	using System;
	using System.Windows.Forms;
	using Lanrovel.Engineering.DataLogger.Contracts.Services;
	using Lanrovel.Engineering.DataLogger.Contracts.Session;
	using System.IO;
	using Lanrovel.Datalogger.Core.Controls;
	using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
	using System.Collections.ObjectModel;
	using System.Text;
	using System.Globalization;
	using Lanrovel.Datalogger.Core;
	using Lanrovel.Engineering;

	/// <summary>
	/// Represents a dialog class for load dataset.
	/// </summary>
	public partial class LoadDataSetDialog : Form
	{
		#region Fields

		/// <summary>
		/// Represents the invalid trigger source.
		/// </summary>
		private string invalidTriggerSource = string.Empty;

		/// <summary>
		/// Represents the DataSets collection.
		/// </summary>
		private DataSets dataSetCollection;

		/// <summary>
		/// Represents the session object.
		/// </summary>
		private ISession session;

		/// <summary>
		/// Represents that whether project is supported or not.
		/// </summary>
		private bool projectSupported;

		#endregion Fields

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="LoadDataSetDialog" /> class.
		/// </summary>
		/// <param name="session">The session object.</param>
		/// <param name="dataSetCollection">The dataset Collection.</param>
		public LoadDataSetDialog(ISession session, DataSets dataSetCollection)
		{
			// Must run first: UpdateProjectOption, UpdateListView and UpdateComment all use
			// designer-created controls.
			this.InitializeComponent();
			this.session = session;
			// Cached once here; RetrieveConfigurationFilePath asks the service again instead of
			// using this field.
			this.projectSupported = this.session.GetSystemService<IEngineerService>().IsProjectFeatureSupported;

			this.UpdateProjectOption(this.projectSupported);

			// With a null collection the field stays null, so IsOnlineDatasetMeasuring throws
			// later; OnOpenClick catches that and shows it through ShowErrorMessage.
			if (dataSetCollection == null)
			{
				return;
			}

			this.dataSetCollection = dataSetCollection;
			if (this.projectSupported)
			{
				this.UpdateListView();
			}

			// Does nothing while the file name box is empty, because SelectedName is then null.
			this.UpdateComment();
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Gets a value indicating whether online dataset is measuring or not.
		/// </summary> 
		private bool IsOnlineDatasetMeasuring
		{
			get
			{
				return this.dataSetCollection.OnlineDataSet.IsMeasuring;
			}
		}

		/// <summary>
		/// Gets the selected name.
		/// </summary>
		public string SelectedName
		{
			get
			{
				// Empty text yields null rather than an empty string, so callers such as
				// UpdateComment test for null.
				if (!string.IsNullOrEmpty(this.txtFileName.Text) & !string.IsNullOrEmpty(this.txtFileName.Text))
				{
					return this.txtFileName.Text;
				}

				return null;
			}
		}

		#endregion Properties

		#region Private Methods

		/// <summary>
		/// The update list view method.
		/// </summary>
		private void UpdateListView()
		{
			// Set to true as soon as the project reports at least one file; an empty list leaves
			// it false and disables Open.
			bool validItemPresent = false;
			var files = this.session.GetSystemService<IEngineerService>().GetDataLoggerFileNamesFromProject;
			foreach (DataLoggerFileInfo item in files)
			{
				ListViewItem lstViewItem = new ListViewItem(item.FileName);
				lstViewItem.SubItems.Add(item.FileDate.ToString());
				validItemPresent = true;
			}

			if (!validItemPresent)
			{
				this.btnOpen.Enabled = false;
			}
		}

		/// <summary>
		/// Loads the data from file.
		/// </summary>
		/// <returns>Represents the error information.</returns>
		private ErrorInfo LoadFromFile()
		{
			ErrorInfo errorInfo = ErrorInfo.NoError;
			// Cleared at the start of each load so a trigger-source message from an earlier
			// attempt does not carry over.
			this.invalidTriggerSource = string.Empty;
			string fileName = this.SelectedName;

			if (this.IsOnlineDatasetMeasuring)
			{
				errorInfo.ErrorCode = (int)ErrorInfo.ErrorType.Measuring;
				errorInfo.ErrorMessage = Strings.CouldNotOpenSetCauseMeasuringActive;
				return errorInfo;
			}

			OnlineDataSet onlineDataSet = this.dataSetCollection.OnlineDataSet;

			if (onlineDataSet == null)
			{
				errorInfo.ErrorCode = (int)ErrorInfo.ErrorType.InvalidDataloggerDataSet;
				errorInfo.ErrorMessage = Strings.InvalidDataSet;
				return errorInfo;
			}

			// Set before validation, so the online dataset stays active even when validation
			// returns early below.
			this.dataSetCollection.ActiveDataSet = onlineDataSet;
			errorInfo = this.session.GetSystemService<IConfigurationService>().ValidateConfiguration(this.SelectedName);

			// These two codes are soft warnings: the user chooses Yes/No, and Yes or an empty
			// message falls through to the load; No returns the validation result unchanged.
			if (errorInfo.ErrorCode == (int)ErrorInfo.ErrorType.InaccurateConfigurationFileVersionHistoryMismatch || errorInfo.ErrorCode == (int)ErrorInfo.ErrorType.InaccurateConfigurationFileIncompatibleDevice)
			{
				if (!string.IsNullOrEmpty(errorInfo.ErrorMessage))
				{
					if (MessageBox.Show(this, errorInfo.ErrorMessage, Strings.Warnung, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
					{
						return errorInfo;
					}
				}
			}
			else if (errorInfo.ErrorCode != (int)ErrorInfo.ErrorType.NoError)
			{
				// Any other non-NoError code is shown and stops the load.
				MessageBox.Show(this, errorInfo.ErrorMessage, Strings.Warnung, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return errorInfo;
			}

			// Replaces the validation result, so an accepted soft warning is not passed back to
			// OnOpenClick.
			errorInfo = this.dataSetCollection.CreateOnlineDataSetFromFile(this.session, fileName);
			// The wait cursor covers only the refresh, not the file load above.
			Cursor.Current = Cursors.WaitCursor;
			this.dataSetCollection.ActiveDataSet.Refresh();
			Cursor.Current = Cursors.Default;
			return errorInfo;
		}

		/// <summary>
		/// The update comment method.
		/// </summary>
		private void UpdateComment()
		{
			if (this.SelectedName == null)
			{
				return;
			}

			string fileName = string.Empty;
			try
			{
				fileName = this.SelectedName;
				// An empty comment shows the NoComment text; any exception from the service blanks
				// the box instead.
				this.txtComment.Text = this.session.GetSystemService<IConfigurationService>().GetComment(fileName);

				if (string.IsNullOrEmpty(this.txtComment.Text))
				{
					this.txtComment.Text = Strings.NoComment;
				}
			}
			catch
			{
				this.txtComment.Text = string.Empty;
			}
		}

		/// <summary>
		/// The update button open method.
		/// </summary>
		private void UpdateButtonOpen()
		{
			bool buttonOpenStatus = false;
			// Open is enabled exactly when the file name box is non-empty; whether the file exists
			// is checked in OnTxtFileNameLeave.
			if (!string.IsNullOrEmpty(this.txtFileName.Text) | !string.IsNullOrEmpty(this.txtFileName.Text))
			{
				buttonOpenStatus = true;
			}

			this.btnOpen.Enabled = buttonOpenStatus;
		}

		/// <summary>
		/// The on open method.
		/// </summary>
		/// <param name="sender">The sender parameter.</param>
		/// <param name="e">The e parameter.</param>
		private void OnOpenClick(object sender, EventArgs e)
		{
			// Saved so the finally block restores it on every exit path, including the early
			// return while measuring.
			Cursor oldCursor = this.Cursor;

			this.Cursor = Cursors.WaitCursor;
			System.Collections.ObjectModel.ReadOnlyCollection<XmlVariable> missingCodeParameters = null;
			string errorMessages = string.Empty;
			ErrorInfo errorInfo = ErrorInfo.NoError;
			try
			{
				// Checked here as well so the user gets an information box with the Trend caption
				// before LoadFromFile runs.
				if (this.IsOnlineDatasetMeasuring)
				{
					MessageBox.Show(this, Strings.CouldNotOpenSetCauseMeasuringActive, Strings.Trend, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}

				errorInfo = this.LoadFromFile();

				// A null Details stays null and skips the list; a Details of another type throws
				// InvalidCastException, which the catch below reports.
				missingCodeParameters = (System.Collections.ObjectModel.ReadOnlyCollection<XmlVariable>)errorInfo.Details;
				if (errorInfo.ErrorCode == (int)ErrorInfo.ErrorType.InvalidTriggerSource)
				{
					this.invalidTriggerSource = errorInfo.ErrorMessage;
				}

				if (missingCodeParameters != null && missingCodeParameters.Count > 0)
				{
					StringBuilder paramCollection = new StringBuilder();
					foreach (XmlVariable item in missingCodeParameters)
					{
						// Example: channel 3, name "Temp", code 12, subcode 0 gives the line
						// "3:Temp (Code:12, SubCode:0)".
						paramCollection.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}:{1} (Code:{2}, SubCode:{3})", item.ChannelNumber, item.Name, item.Code, item.SubCode));
					}

					errorMessages = string.Format(CultureSettings.RegionalSettings, Strings.WarningMissingCodeParameters, paramCollection.ToString());
				}

				if (!string.IsNullOrEmpty(this.invalidTriggerSource))
				{
					// When no parameters are missing, errorMessages was empty, so the combined
					// text starts with a line break.
					errorMessages = errorMessages + Environment.NewLine + Strings.InvalidTriggerSource;
				}

				if (!string.IsNullOrEmpty(errorMessages))
				{
					MessageBox.Show(this, errorMessages, Strings.Warnung, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}

				// Reached for any ErrorInfo from LoadFromFile, including one the user declined at
				// the Yes/No prompt; setting it closes the modal dialog.
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception exception)
			{
				this.ShowErrorMessage(Strings.DataSetLoad, exception);
			}
			finally
			{
				this.Cursor = oldCursor;
			}
		}

		/// <summary>
		/// Loads from project.
		/// </summary>
		/// <returns>Represents the error information.</returns>
		private ErrorInfo LoadFromProject()
		{
			// Follows the same steps as LoadFromFile, but validates the path resolved through the
			// project and loads by the selected name through the static DataSets method.
			ErrorInfo errorInfo = ErrorInfo.NoError;
			if (this.IsOnlineDatasetMeasuring)
			{
				errorInfo.ErrorCode = (int)ErrorInfo.ErrorType.Measuring;
				errorInfo.ErrorMessage = Strings.CouldNotOpenSetCauseMeasuringActive;
				return errorInfo;
			}

			OnlineDataSet onlineDataSet = this.dataSetCollection.OnlineDataSet;
			if (onlineDataSet == null)
			{
				errorInfo.ErrorCode = (int)ErrorInfo.ErrorType.InvalidDataloggerDataSet;
				errorInfo.ErrorMessage = Strings.InvalidDataSet;
				return errorInfo;
			}

			this.dataSetCollection.ActiveDataSet = onlineDataSet;

			// Returns an empty string when the project feature is off, and validation then
			// receives that empty path.
			string fileName = this.RetrieveConfigurationFilePath(this.SelectedName);

			errorInfo = this.session.GetSystemService<IConfigurationService>().ValidateConfiguration(fileName);
			if (errorInfo.ErrorCode == (int)ErrorInfo.ErrorType.InaccurateConfigurationFileVersionHistoryMismatch || errorInfo.ErrorCode == (int)ErrorInfo.ErrorType.InaccurateConfigurationFileIncompatibleDevice)
			{
				if (!string.IsNullOrEmpty(errorInfo.ErrorMessage))
				{
					if (MessageBox.Show(this, errorInfo.ErrorMessage, Strings.Warnung, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
					{
						return errorInfo;
					}
				}
			}
			else if (errorInfo.ErrorCode != (int)ErrorInfo.ErrorType.NoError)
			{
				MessageBox.Show(this, errorInfo.ErrorMessage, Strings.Warnung, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return errorInfo;
			}

			// Receives the selected name rather than the resolved path, and the online dataset
			// captured above.
			errorInfo = DataSets.CreateOnlineDataSetFromProject(this.session, onlineDataSet, this.SelectedName);
			Cursor.Current = Cursors.WaitCursor;
			this.dataSetCollection.ActiveDataSet.Refresh();
			Cursor.Current = Cursors.Default;
			return errorInfo;
		}

		/// <summary>
		/// Retrieve configuration file path.
		/// </summary>
		/// <param name="fileName">The file name to validate.</param>
		/// <returns>The validated file path.</returns>
		private string RetrieveConfigurationFilePath(string fileName)
		{
			if (this.session.GetSystemService<IEngineerService>().IsProjectFeatureSupported)
			{
				var path = this.session.GetSystemService<IEngineerService>().GetDataLoggerFileFromProject(fileName);
				return path;
			}

			return string.Empty;
		}

		/// <summary>
		/// The fileName change method.
		/// </summary>
		/// <param name="sender">The sender parameter.</param>
		/// <param name="e">The e parameter.</param>
		private void OnTxtFileNameLeave(object sender, EventArgs e)
		{
			try
			{
				// An empty box needs no existence check; only the Open state is refreshed.
				if (string.IsNullOrEmpty(this.txtFileName.Text))
				{
					this.UpdateButtonOpen();
					return;
				}

				// The FileInfo constructor throws for malformed paths, and the catch treats that
				// like a missing file by clearing the box.
				FileInfo fileInfo = new FileInfo(this.txtFileName.Text);

				if (!fileInfo.Exists)
				{
					// An existing file leaves the text and the Open state untouched; the comment
					// is not reloaded on leave.
					this.txtFileName.Clear();
					this.UpdateButtonOpen();
				}
			}
			catch
			{
				this.txtFileName.Clear();
				this.UpdateButtonOpen();
				return;
			}
		}

		/// <summary>
		/// The on file select method.
		/// </summary>
		/// <param name="sender">The sender parameter.</param>
		/// <param name="e">The e parameter.</param>
		private void OnButtonFileSelectClick(object sender, EventArgs e)
		{
			try
			{
				//// Open file dialog
				OpenDialogComment openFileDialog = new OpenDialogComment();
				// Example: extension "abc" gives the filter "trend configuration (*.abc)|*.abc|all
				// files (*.*)|*.*".
				string fileExtension = this.session.GetSystemService<IDeviceOperations>().DataLoggerFileExtension;
				openFileDialog.Filter = "trend configuration (*." + fileExtension + ")|*." + fileExtension + "|all files (*.*)|*.*";
				// The picker is owned by the engineer service's parent form, not by this dialog.
				if (openFileDialog.ShowDialog(this.session.GetSystemService<IEngineerService>().ParentForm) == DialogResult.OK)
				{
					FileInfo fileInfo = new FileInfo(openFileDialog.FileName);
					if (fileInfo.Exists)
					{
						// Only an existing file is accepted, and its comment is loaded right away.
						this.txtFileName.Text = openFileDialog.FileName;
						this.UpdateComment();
					}
				}

				// Runs even when the picker is cancelled, keeping Open in step with whatever text
				// the box still holds.
				this.UpdateButtonOpen();
			}
			catch (Exception exp)
			{
				this.ShowErrorMessage(Strings.UnableToSelectFile, exp);
			}
		}

		#endregion Private Methods

		/// <summary>
		/// The on error message method.
		/// </summary>
		/// <param name="errorMessage">The errormessage parameter.</param>
		/// <param name="exp">The exp parameter.</param>
		private void ShowErrorMessage(string errorMessage, Exception exp)
		{
			// Shown over the parent form, with the exception message on a second line below the
			// caller's text.
			MessageBox.Show(this.session.GetSystemService<IEngineerService>().ParentForm, errorMessage + Environment.NewLine + exp.Message, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		/// <summary>
		/// The update project option method.
		/// </summary>
		/// <param name="isProjectSupported">The isProjectSupported parameter.</param>
		private void UpdateProjectOption(bool isProjectSupported)
		{
			// The PC label is visible only when the project feature is unsupported.
			if (isProjectSupported)
			{
				this.labelPC.Visible = false;
			}
			else
			{
				this.labelPC.Visible = true;
			}
		}
	}
}
