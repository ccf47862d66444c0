/*
 * Collects a device folder name and two parameter file paths, and on commit turns them into lookup
 * tables and an active output folder. Initialize prefills the folder name, and the Continue button
 * runs Upload. Upload reads both files into tables keyed by the index/subindex address value, and
 * only after that creates the folder and makes it active. So a file that fails to read leaves the
 * active folder unchanged, and SafetyView's commit wrapper keeps the dialog open.
 */
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.SafetyValidation.Views
{
    /// <summary>
    /// Takes the device's folder name and its parameter files: the safety configuration to validate (.epc) and,
    /// where there is one, that of the last validation. Their values, by parameter address, make the tool's safety
    /// parameter storages.
    /// </summary>
    internal sealed class ParameterUploadView : SafetyView, IParameterUploadView
    {
        private readonly TextBox _folderName = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox _epcFile = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox _binFile = new TextBox { Dock = DockStyle.Top };

        internal ParameterUploadView(IToolBase toolBase) : base(toolBase, Resources.ParameterUploadTitle)
        {
            // Docked controls added later sit nearer the top, so the rows are added bottom-up. On
            // screen the folder name comes first, then the parameter file, then the
            // last-validation file.
            AddCommitButton(Resources.Continue, Upload);
            AddDismissButton(Resources.Cancel);
            AddFileRow(Resources.LastValidationParameterFile, _binFile);
            AddFileRow(Resources.ParameterFile, _epcFile);
            Controls.Add(_folderName);
            Controls.Add(new Label { Text = Resources.DeviceFolderName, Dock = DockStyle.Top });
        }

        public Hashtable OverallEpcFileHashTable { get; private set; }

        public Hashtable BinFileHashTable { get; private set; }

        public bool IsDeviceFolderNameChanged { get; private set; }

        internal string DeviceFolderName { get => _folderName.Text; set => _folderName.Text = value; }

        internal string EpcFileName { get => _epcFile.Text; set => _epcFile.Text = value; }

        internal string BinFileName { get => _binFile.Text; set => _binFile.Text = value; }

        public override void Initialize()
        {
            string active = Validation.ActiveDeviceSafetyValidationOutputFolderPath;
            // Without an active folder the device's system name is used, which is empty when the
            // context is not an IDevice; otherwise the last path segment of the active folder is
            // used.
            DeviceFolderName = active == null ? (ToolBase.ContextObject as global::Lanrovel.Model.Device.IDevice)?.SystemName : Path.GetFileName(active);
        }

        /// <summary>Reads the files and makes the device's folder the active one.</summary>
        internal void Upload()
        {
            OverallEpcFileHashTable = ReadValues(EpcFileName);
            // An empty last-validation path gives an empty table instead of a read error.
            BinFileHashTable = string.IsNullOrEmpty(BinFileName) ? new Hashtable() : ReadValues(BinFileName);

            string folder = Path.Combine(Validation.SafetyValidationOutputFolderPath, DeviceFolderName);
            // This is compared before the assignment below, so it is true only when this upload
            // switches to another folder.
            IsDeviceFolderNameChanged = folder != Validation.ActiveDeviceSafetyValidationOutputFolderPath;
            Directory.CreateDirectory(folder);
            Validation.ActiveDeviceSafetyValidationOutputFolderPath = folder;
        }

        private Hashtable ReadValues(string fileName)
        {
            var values = new Hashtable();
            foreach (EpcFile parameter in EpcFile.Read(File.ReadAllBytes(fileName)))
            {
                // A repeated index and subindex overwrites the earlier value in the table.
                values[ToolBase.ModelFactory.CreateAddress<IIndexAddress>(parameter.Index, parameter.SubIndex).Value] = parameter.NumericValue;
            }
            return values;
        }

        private void AddFileRow(string caption, TextBox fileName)
        {
            var browse = new Button { Text = "...", Dock = DockStyle.Right, Width = 32 };
            browse.Click += (sender, e) =>
            {
                using (var dialog = new OpenFileDialog { Filter = "EPC (*.epc)|*.epc|*.*|*.*" })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        fileName.Text = dialog.FileName;
                    }
                }
            };
            var row = new Panel { Dock = DockStyle.Top, Height = fileName.Height };
            row.Controls.Add(fileName);
            fileName.Dock = DockStyle.Fill;
            // Added after the text box, the button is docked first at the right edge, and the box
            // fills the rest of the row.
            row.Controls.Add(browse);
            Controls.Add(row);
            Controls.Add(new Label { Text = caption, Dock = DockStyle.Top });
        }
    }
}
