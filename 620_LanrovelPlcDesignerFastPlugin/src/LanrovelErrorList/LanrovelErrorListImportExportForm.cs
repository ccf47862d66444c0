/*
 * Dialog that collects an import file name, an export file name and one of four import/export
 * modes, restoring the last-used values from LanrovelErrorListOptionHelper when constructed. The
 * designer wires both text boxes and all four radio buttons to handlers that recompute whether OK
 * is enabled, so the button always tracks the current mode and file names. The "..." buttons fill
 * the text boxes through file dialogs, which raises the same TextChanged path. After the dialog
 * closes with OK, the three public properties hold the chosen values.
 */
using System;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
    public partial class LanrovelErrorListImportExportForm : Form
    {
        public string ImportFileName 
        {
            get => tbImportFileName.Text;
            set => tbImportFileName.Text = value;
        }

        public string ExportFileName 
        {
            get => tbExportFileName.Text; 
            set => tbExportFileName.Text = value;
        }

        internal ImportExportCommon.ImportExportTypes ImportExportType
        {
            // The radio buttons share one group box, so at most one is checked; if none is, Import
            // is reported.
            get
            {
                if (rbImport.Checked)
                {
                    return ImportExportCommon.ImportExportTypes.Import;
                }
                else if (rbImportReplacementFile.Checked)
                {
                    return ImportExportCommon.ImportExportTypes.ImportReplacementFile;
                }
                else if (rbExport.Checked)
                {
                    return ImportExportCommon.ImportExportTypes.Export;
                }
                else if (rbExportOnlyDifferences.Checked)
                {
                    return ImportExportCommon.ImportExportTypes.ExportOnlyDifferences;
                }
                else
                {
                    return ImportExportCommon.ImportExportTypes.Import;
                }
            }

            set
            {
                switch (value)
                {
                    case ImportExportCommon.ImportExportTypes.Import:
                        rbImport.Checked = true;
                        break;
                    case ImportExportCommon.ImportExportTypes.ImportReplacementFile:
                        rbImportReplacementFile.Checked = true;
                        break;
                    case ImportExportCommon.ImportExportTypes.Export:
                        rbExport.Checked = true;
                        break;
                    case ImportExportCommon.ImportExportTypes.ExportOnlyDifferences:
                        rbExportOnlyDifferences.Checked = true;
                        break;
                    // A stored value outside the four named members, such as an out-of-range
                    // integer cast at construction, falls back to Import.
                    default:
                        rbImport.Checked = true;
                        break;
                }
            }
        }

        public LanrovelErrorListImportExportForm()
        {
            // Must run first, because the properties below read and write the designer-created
            // controls.
            this.InitializeComponent();

            //Set text
            ImportExportType = (ImportExportCommon.ImportExportTypes)LanrovelErrorListOptionHelper.LastTextListImportExportType;
            ImportFileName = LanrovelErrorListOptionHelper.LastTextListImportFileName;
            ExportFileName = LanrovelErrorListOptionHelper.LastTextListExportFileName;
        }

        void OnTextBoxTextChanged(object sender, EventArgs e)
        {
            SetOKButtonEnabledState();
        }

        private void SetOKButtonEnabledState()
        {
            // Starts disabled, and each mode check below can only turn it on. Blank or
            // whitespace-only names count as empty: with Export selected and an export name of "
            // ", Trim gives length 0 and OK stays disabled.
            btOk.Enabled = false;

            //Import
            if (tbImportFileName.Text.Trim().Length > 0 && rbImport.Checked)
            {
                btOk.Enabled = true;
            }

            //Import replacement file
            if (tbImportFileName.Text.Trim().Length > 0 && rbImportReplacementFile.Checked)
            {
                btOk.Enabled = true;
            }

            //Export
            if (tbExportFileName.Text.Trim().Length > 0 && rbExport.Checked)
            {
                btOk.Enabled = true;
            }

            //Export only differences
            if (tbImportFileName.Text.Trim().Length > 0 && tbExportFileName.Text.Trim().Length > 0 && rbExportOnlyDifferences.Checked)
            {
                btOk.Enabled = true;
            }
        }

        private void _btChooseFile_Click(object sender, EventArgs e)
        {
            // CheckFileExists keeps its default here, so only an existing file can be picked;
            // cancelling leaves the text box unchanged.
            OpenFileDialog oOpenDialog = new OpenFileDialog();
            oOpenDialog.Filter = ResourceLanrovelErrorList.LanrovelErrorListFiles_Filter_Csv;
            oOpenDialog.Title = ResourceLanrovelErrorList.ChooseTextListFile_Name;
            if (oOpenDialog.ShowDialog(this) == DialogResult.OK)
            {
                tbImportFileName.Text = oOpenDialog.FileName;
            }
        }

        private void _tbExportFile_TextChanged(object sender, EventArgs e)
        {
            SetOKButtonEnabledState();
        }

        private void _btExportFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog oOpenDialog = new OpenFileDialog();

            // Lets the user type a new file name, since the export target may not exist yet.
            oOpenDialog.CheckFileExists = false;
            oOpenDialog.Filter = ResourceLanrovelErrorList.LanrovelErrorListFiles_Filter_Csv;
            oOpenDialog.Title = ResourceLanrovelErrorList.ChooseTextListFile_Name;
            if (oOpenDialog.ShowDialog(this) == DialogResult.OK)
            {
                tbExportFileName.Text = oOpenDialog.FileName;
            }
        }

        private void rbImport_CheckedChanged(object sender, EventArgs e)
        {
            SetOKButtonEnabledState();
        }

        private void rbExport_CheckedChanged(object sender, EventArgs e)
        {
            SetOKButtonEnabledState();
        }

        private void rbExportOnlyDifferences_CheckedChanged(object sender, EventArgs e)
        {
            SetOKButtonEnabledState();
        }

        private void rbImportReplacement_CheckedChanged(object sender, EventArgs e)
        {
            SetOKButtonEnabledState();
        }
    }
}
