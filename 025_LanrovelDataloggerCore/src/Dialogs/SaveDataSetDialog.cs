namespace Lanrovel.Datalogger.Core.Dialogs
{
	using System;
	using System.Globalization;
	using System.Windows.Forms;
	using Lanrovel.Engineering.DataLogger.Contracts;
	using Lanrovel.Engineering.DataLogger.Contracts.Services;
	using Lanrovel.Engineering.DataLogger.Contracts.Session;

	/// <summary>
	/// Represents the class for save dataset dialog.
	/// </summary>
	public partial class SaveDataSetDialog : Form
	{
		#region Field

		/// <summary>
		/// Represents the session object.
		/// </summary>
		private ISession session;

		/// <summary>
		/// Represents the DataSets collection.
		/// </summary>
		private DataSets dataSetCollection;

		/// <summary>
		/// Represents whether project is supported or not.
		/// </summary>
		private bool projectSupported;

		#endregion Field

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveDataSetDialog" /> class.
		/// </summary>
		/// <param name="session">The session object.</param>
		/// <param name="dataSetCollection">The data set collection.</param>
		public SaveDataSetDialog(ISession session, DataSets dataSetCollection)
		{
			this.InitializeComponent();
			this.session = session;
			this.projectSupported = this.session.GetSystemService<IEngineerService>().IsProjectFeatureSupported;

			// Project mode shows the project panel and hides the comment box. Otherwise the
			// reverse applies, each with its own section caption.
			this.UpdateProjectOption(this.projectSupported);

			// A null collection leaves the field unset. Export then fails inside its try block and
			// shows the save error.
			if (dataSetCollection == null)
			{
				return;
			}

			this.dataSetCollection = dataSetCollection;
		}

		#endregion Constructor

		#region Method

		/// <summary>
		/// The on export method.
		/// </summary>
		/// <param name="sender">The sender parameter.</param>
		/// <param name="e">The e parameter.</param>
		private void OnExportClick(object sender, EventArgs e)
		{
			try
			{
				string fileExtension = this.session.GetSystemService<IDeviceOperations>().DataLoggerFileExtension;
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = Strings.TrendConfiguration + " (*." + fileExtension + ")|*." + fileExtension + "|" + Strings.AllFiles + " (*.*)|*.*";
				saveFileDialog.DefaultExt = fileExtension;
				// Month and day are not zero-padded, so the 7th of March gives a name ending in
				// _3_7. AddExtension with DefaultExt appends the device extension when the user
				// omits one.
				saveFileDialog.FileName = string.Format(CultureInfo.InstalledUICulture, "{0}_{1}_{2}_{3}", Strings.Trend, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
				saveFileDialog.AddExtension = true;
				DialogResult result = saveFileDialog.ShowDialog(this.session.GetSystemService<IEngineerService>().ParentForm);

				if (result != DialogResult.OK)
				{
					return;
				}

				if (result == DialogResult.OK)
				{
					// Comment and slot key are written to the active set before the path check and
					// the save, so they stay set even when the save throws.
					this.dataSetCollection.ActiveDataSet.Comment = this.txtComments.Text;
					this.dataSetCollection.ActiveDataSet.DataSetProperties.SlotKey = saveFileDialog.FileName;
					string path = saveFileDialog.FileName;
					if (string.IsNullOrEmpty(path))
					{
						return;
					}

					this.dataSetCollection.SaveDataSetToFile(this.session, this.dataSetCollection.ActiveDataSet, path, true);
					// Set only after SaveDataSetToFile returns without an exception.
					this.DialogResult = DialogResult.OK;
				}
			}
			catch (Exception exception)
			{
				MessageBox.Show(this.session.GetSystemService<IEngineerService>().ParentForm, Strings.UnableToSaveDataSet + Environment.NewLine + exception.Message, Strings.Trend, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// The button ok click method.
		/// </summary>
		/// <param name="sender">The sender parameter.</param>
		/// <param name="e">The e parameter.</param>
		private void OnButtonOKClick(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The update project option method.
		/// </summary>
		/// <param name="isProjectSupported">The isProjectSupported parameter.</param>
		private void UpdateProjectOption(bool isProjectSupported)
		{
			if (isProjectSupported)
			{
				this.panelProject.Visible = true;
				this.txtComments.Visible = false;
				this.lblSection.Text = Strings.SaveDialogSectionNameProject;
			}
			else
			{
				this.panelProject.Visible = false;
				this.txtComments.Visible = true;
				this.lblSection.Text = Strings.SaveDialogSectionName;
			}
		}
		#endregion Methods
	}
}
