/*
 * A modal Windows Forms dialog that collects two file paths: an import text-list file to read and
 * an export file to write. The constructor prefills both text boxes with the last-used names from
 * OptionHelper. The browse buttons and the property setters write into the text boxes. Each text
 * box's TextChanged handler then recomputes whether OK is enabled. OK and Cancel close the form
 * through the DialogResult values set in InitializeComponent, and callers then read ImportFileName
 * and ExportFileName.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Common;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Summary description for ExportTextDifferencesDialog.
    /// </summary>
    public class ExportTextDifferencesDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button _btExportFile;
		private System.Windows.Forms.TextBox _tbExportFile;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button _btChooseFile;
		private System.Windows.Forms.TextBox _tbChooseFile;
		private System.Windows.Forms.Label _label;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _okButton;
           
		public ExportTextDifferencesDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// init values. 
			ImportFileName = OptionHelper.LastTextListImportFileName;
			// These assignments go through the properties into the text boxes, so a changed value
			// raises TextChanged and the OK button state follows the prefilled paths.
			ExportFileName = OptionHelper.LastTextListExportFileName;
		}

        /// <summary>
        /// path und name of the import file the user has chosen
        /// </summary>
            public string ImportFileName
            {
                get 
                {
                    // Returns the text exactly as typed, untrimmed, even though
                    // SetOKButtonEnabledState ignores surrounding whitespace when deciding whether
                    // a path is present.
                    return _tbChooseFile.Text;
                }
                set
                {
                    _tbChooseFile.Text = value;
                }
            }
            /// <summary>
            /// path und name of the export file the user has chosen
            /// </summary>
            public string ExportFileName
            {
                get 
                {
                    return _tbExportFile.Text;
                }
                set
                {
                    _tbExportFile.Text = value;
                }
            }

        private void _tbChooseFile_TextChanged(object sender, System.EventArgs e)
        {
            SetOKButtonEnabledState();
        }

        private void _tbExportFile_TextChanged(object sender, System.EventArgs e)
        {
            SetOKButtonEnabledState();
        }
        /// <summary>
        /// set the enabled-state on the ok button
        /// </summary>
        private void SetOKButtonEnabledState()
        {
            bool newEnablePropertyValue = false;

            // Both boxes must hold non-whitespace text after trimming. For example, "  " in either
            // box keeps OK disabled, while " a.csv" in both enables it.
            if ((_tbChooseFile.Text.Trim().Length > 0)
                && (_tbExportFile.Text.Trim().Length > 0))
            {
                newEnablePropertyValue = true;
            }

            _okButton.Enabled = newEnablePropertyValue;
 
        }

        private void _btChooseFile_Click(object sender, System.EventArgs e)
        {
             OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Filter = Strings.TextListFiles_Filter_Csv;
            fileDlg.Title = Strings.ChooseTextListFile_Name;
            // The browse handlers for the import and export files use the same Guid, so both file
            // dialogs restore and store one shared state.
            Guid guidFileMonikerStateChooseAutomationInterfaceFile = new Guid("{093E623B-96CA-4dd5-A4FD-D10890E2144E}");
			FileDialogHelper.RestoreState(fileDlg, guidFileMonikerStateChooseAutomationInterfaceFile);

            if (fileDlg.ShowDialog(this) == DialogResult.OK)
            {
				// State is stored only when the user confirms, so cancelling the file dialog skips
				// StoreState and leaves the text box unchanged.
				FileDialogHelper.StoreState(fileDlg, guidFileMonikerStateChooseAutomationInterfaceFile);
                // Writing the text box raises TextChanged, which re-evaluates the OK button.
                _tbChooseFile.Text = fileDlg.FileName;
            }
            
        }

        private void _btExportFile_Click(object sender, System.EventArgs e)
        {
             SaveFileDialog fileDlg = new SaveFileDialog();
            // Allows the user to name a file that does not exist yet, since this is the output
            // target.
            fileDlg.CheckFileExists = false;
            fileDlg.Filter = Strings.TextListFiles_Filter_Csv;
            fileDlg.Title = Strings.ChooseTextListFile_Name;
			Guid guidFileMonikerStateChooseAutomationInterfaceFile = new Guid("{093E623B-96CA-4dd5-A4FD-D10890E2144E}");
			FileDialogHelper.RestoreState(fileDlg, guidFileMonikerStateChooseAutomationInterfaceFile);

            if (fileDlg.ShowDialog(this) == DialogResult.OK)
            {
				FileDialogHelper.StoreState(fileDlg, guidFileMonikerStateChooseAutomationInterfaceFile);
                _tbExportFile.Text = fileDlg.FileName;
            }
            
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer components are released only on an explicit Dispose, not on a finalizer
            // pass.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExportTextDifferencesDialog));
            this._btExportFile = new System.Windows.Forms.Button();
            this._tbExportFile = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._btChooseFile = new System.Windows.Forms.Button();
            this._tbChooseFile = new System.Windows.Forms.TextBox();
            this._label = new System.Windows.Forms.Label();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _btExportFile
            // 
            resources.ApplyResources(this._btExportFile, "_btExportFile");
            this._btExportFile.Name = "_btExportFile";
            this._btExportFile.UseVisualStyleBackColor = true;
            this._btExportFile.Click += new System.EventHandler(this._btExportFile_Click);
            // 
            // _tbExportFile
            // 
            resources.ApplyResources(this._tbExportFile, "_tbExportFile");
            this._tbExportFile.Name = "_tbExportFile";
            this._tbExportFile.TextChanged += new System.EventHandler(this._tbExportFile_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _btChooseFile
            // 
            resources.ApplyResources(this._btChooseFile, "_btChooseFile");
            this._btChooseFile.Name = "_btChooseFile";
            this._btChooseFile.UseVisualStyleBackColor = true;
            this._btChooseFile.Click += new System.EventHandler(this._btChooseFile_Click);
            // 
            // _tbChooseFile
            // 
            resources.ApplyResources(this._tbChooseFile, "_tbChooseFile");
            this._tbChooseFile.Name = "_tbChooseFile";
            this._tbChooseFile.TextChanged += new System.EventHandler(this._tbChooseFile_TextChanged);
            // 
            // _label
            // 
            resources.ApplyResources(this._label, "_label");
            this._label.Name = "_label";
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            // 
            // ExportTextDifferencesDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._btExportFile);
            this.Controls.Add(this._tbExportFile);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btChooseFile);
            this.Controls.Add(this._tbChooseFile);
            this.Controls.Add(this._label);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "ExportTextDifferencesDialog";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
