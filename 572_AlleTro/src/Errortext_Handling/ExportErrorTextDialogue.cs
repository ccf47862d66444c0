using System;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using System.IO;
using AlleTro.Properties;

namespace AlleTro.Errortext_Handling
{
    public partial class ExportErrorTextDialogue : Form
    {
        #region Constructor

        /// <summary>
        /// Creates a new export error text dialog.
        /// </summary>
        public ExportErrorTextDialogue()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the selected export path.
        /// </summary>
        public string FilePath
        {
            get
            {
                string filePath;
                if (_rbProjectfile.Checked)
                {
                    filePath = APEnvironment.Engine.Projects.PrimaryProject.Path;
                    var fileInfo = new FileInfo(filePath);
                    // The project path names a file, so its containing folder is returned:
                    // "C:\Proj\a.project" gives "C:\Proj".
                    filePath = fileInfo.Directory.FullName;
                }
                else
                {
                    filePath = _tbPath.Text;
                }
                return filePath;
            }
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Event handler for button 'OnButtonFilePathClick'.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Parameter with event data. Can be null.</param>
        private void OnButtonFilePathClick(object sender, EventArgs e)
        {
            var folderBrowserDialog = new FolderBrowserDialog();

            // Setting the text raises OnPathChanged, which validates the chosen folder. On cancel
            // the text stays unchanged.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                _tbPath.Text = folderBrowserDialog.SelectedPath;
        }

        /// <summary>
        /// Event handler for event 'OnPathChanged'.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Parameter with event data. Can be null.</param>
        private void OnPathChanged(object sender, EventArgs e)
        {
            ValidatingControl(_tbPath);
        }

        /// <summary>
        /// validates the textbox control
        /// </summary>
        /// <param name="pathTextBox">textbox </param>
        private void ValidatingControl(TextBox pathTextBox)
        {
            // With the project-folder option chosen, the typed path is ignored and export is
            // allowed.
            if (_rbFilePath.Checked)
            {
                // A picked folder must be non-empty, absolute and existing. For example, "C:\Temp"
                // passes only if it exists, and "Temp" always fails because it is relative.
                if ((string.IsNullOrEmpty(pathTextBox.Text)) || 
                    (!Path.IsPathRooted(pathTextBox.Text)) || 
                    (!Directory.Exists(pathTextBox.Text)))
                {
                    _errorProviderPath.SetError(pathTextBox, Resources.Error_InvalidExportPath);
                    _buttonExtract.Enabled = false;
                    return;
                }
            }

            _errorProviderPath.SetError(pathTextBox, "");
            _buttonExtract.Enabled = true;
        }


        /// <summary>
        /// Event handler for event 'CheckedChanged'.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Parameter with event data. Can be null.</param>
        private void OnFilePathCheckedChanged(object sender, EventArgs e)
        {
            if (_rbFilePath.Checked)
            {
                _tbPath.Enabled = true;
                _buttonFilePath.Enabled = true;
                _buttonExtract.Enabled = false;
            }
            else
            {
                _tbPath.Enabled = false;
                _buttonFilePath.Enabled = false;
                _buttonExtract.Enabled = true;
            }

            // Runs last so the validation result overrides the export button state set above, and
            // switching to the project folder clears any error icon left on the path box.
            ValidatingControl(_tbPath);
        }

        #endregion
    }
}
