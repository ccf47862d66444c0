/*
 * Holds the dialogs and the writer for parameter set transfers. DownloadParameterSetOptionsForm
 * picks axis A or B for an import, and UploadParameterSetOptionsForm picks a write mode for an
 * export. Both forms get their OK/Cancel row and fixed size from AddButtons.
 * SaveParameterSetProvider writes the values of upload transfers into parameter files, asking for
 * a file or folder when the caller passes none. Write picks the format from the file extension and
 * leaves the writing to the engineering system's parameter file manager.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.LESAdapter.Plugin;

namespace Lanrovel.Engineering.Gui.DataTransfer
{
    /// <summary>
    /// Asks for the axis a parameter file of another device type is imported into.
    /// </summary>
    internal class DownloadParameterSetOptionsForm : Form
    {
        /// <summary>
        /// The label is docked at the top with height 40, so the radio buttons below it start at 45
        /// and 70.
        /// </summary>
        private readonly Label labelInfo = new Label { Dock = DockStyle.Top, Height = 40 };
        /// <summary>
        /// Axis A starts checked, and both radios share one container, which keeps them mutually
        /// exclusive.
        /// </summary>
        private readonly RadioButton radioAxisA = new RadioButton { Text = "Axis A", Checked = true, Top = 45, Left = 10 };
        private readonly RadioButton radioAxisB = new RadioButton { Text = "Axis B", Top = 70, Left = 10 };

        public DownloadParameterSetOptionsForm()
        {
            Text = "Parameter set import";
            AddButtons(this, 100);
            Controls.AddRange(new Control[] { radioAxisA, radioAxisB, labelInfo });
        }

        public string InfoText
        {
            get { return labelInfo.Text; }
            set { labelInfo.Text = value; }
        }

        public ParameterAxis SelectedAxis
        {
            // Only axis B is tested, so any state without B checked reports axis A.
            get { return radioAxisB.Checked ? ParameterAxis.AxisB : ParameterAxis.AxisA; }
        }

        /// <summary>
        /// Shared by both forms. It places the buttons at the given top, binds Enter to OK and Esc
        /// to Cancel, and sets the client size to 300 by top plus 35. That gives a height of 135
        /// for the import form and 80 for the export form.
        /// </summary>
        internal static void AddButtons(Form form, int top)
        {
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Top = top, Left = 10 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Top = top, Left = 100 };
            form.Controls.AddRange(new Control[] { ok, cancel });
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.ClientSize = new System.Drawing.Size(300, top + 35);
        }
    }

    /// <summary>
    /// Asks which parameters of the devices an exported parameter set holds.
    /// </summary>
    internal class UploadParameterSetOptionsForm : Form
    {
        private readonly ComboBox comboWriteMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Top = 10, Left = 10, Width = 270 };

        /// <summary>
        /// The device list is not used, and the choices are the same for any devices.
        /// </summary>
        public UploadParameterSetOptionsForm(Lanrovel.Engineering.ReadOnlyCollection<IDevice> devices)
        {
            Text = "Parameter set export";
            comboWriteMode.Items.AddRange(new object[] { ParameterSetWriteMode.AllSettings, ParameterSetWriteMode.ChangedSettings, ParameterSetWriteMode.ActiveSettings });
            // The first mode is preselected, and DropDownList blocks typed text, so SelectedItem
            // always holds one of the three boxed enum values.
            comboWriteMode.SelectedIndex = 0;
            Controls.Add(comboWriteMode);
            DownloadParameterSetOptionsForm.AddButtons(this, 45);
        }

        public ParameterSetWriteMode ParameterSetWriteMode
        {
            // The cast works because the items are the enum values themselves.
            get { return (ParameterSetWriteMode)comboWriteMode.SelectedItem; }
        }

        /// <summary>The active axis of each device.</summary>
        public ParameterAxis Axis
        {
            // Always All, whatever the devices, since the form offers no axis choice.
            get { return ParameterAxis.All; }
        }
    }

    /// <summary>
    /// Writes the parameter values of upload transfers into parameter files the user chooses; the
    /// file's extension picks the format (gdc where none fits).
    /// </summary>
    internal class SaveParameterSetProvider
    {
        public void SaveParameterFile(ITransfer transfer, ParameterSetWriteMode writeMode, ParameterAxis axis, IWin32Window owner, string fileName)
        {
            // A null file name opens a save dialog, and cancelling it writes nothing.
            if (fileName == null)
            {
                // DefaultExt adds ".gdc" to a name typed without an extension.
                using (var dialog = new SaveFileDialog { Filter = "Parameter sets (*.gdc)|*.gdc|Text (*.txt)|*.txt|CSV (*.csv)|*.csv|XML (*.xml)|*.xml", DefaultExt = "gdc" })
                {
                    if (dialog.ShowDialog(owner) != DialogResult.OK)
                        return;
                    fileName = dialog.FileName;
                }
            }
            Write(transfer, writeMode, axis, new FileInfo(fileName));
        }

        public void SaveParameterFiles(System.Collections.Generic.IEnumerable<ITransfer> transfers, ParameterSetWriteMode writeMode, ParameterAxis axis, IWin32Window owner, string folder)
        {
            if (folder == null)
            {
                using (var dialog = new FolderBrowserDialog())
                {
                    if (dialog.ShowDialog(owner) != DialogResult.OK)
                        return;
                    folder = dialog.SelectedPath;
                }
            }
            // Files are numbered from 1 in transfer order, so three transfers give
            // ParameterSet1.gdc to ParameterSet3.gdc. A transfer that Write skips still uses up
            // its number. Every name ends in .gdc, so Write always falls to its default format
            // here.
            int number = 0;
            foreach (ITransfer transfer in transfers)
                Write(transfer, writeMode, axis, new FileInfo(Path.Combine(folder, String.Format("ParameterSet{0}.gdc", ++number))));
        }

        internal static void Write(ITransfer transfer, ParameterSetWriteMode writeMode, ParameterAxis axis, FileInfo file)
        {
            var upload = transfer as IParameterSetUploadTransfer;
            // Transfers that are not parameter set uploads are skipped without notice.
            if (upload == null)
                return;
            IParameterFileManager fileManager = APEnvironment.EngineeringSystemProvider.ParameterFileManager;
            ParameterSetFileFormat format;
            // Lowercasing lets ".CSV" select CSV as well. Any other extension, including ".gdc" or
            // none at all, selects the default format.
            switch (file.Extension.ToLowerInvariant())
            {
                case ".txt": format = ParameterSetFileFormat.Txt; break;
                case ".csv": format = ParameterSetFileFormat.Csv; break;
                case ".xml": format = ParameterSetFileFormat.Xml; break;
                default: format = ParameterSetFileFormat.Default; break;
            }
            // The axis is passed as the integer value of the enum.
            fileManager.WriteParameterFile(fileManager.GetParameterSetWriter(format), file, transfer.Device, (int)axis, writeMode, upload.ParameterValues);
        }
    }
}
