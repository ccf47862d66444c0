// In no part; written from the package import dialog, its caller.
namespace Lanrovel.PackageManager
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;

    /// <summary>
    /// Lists every file the import read, with what was found for it (the package, or why it is
    /// skipped).
    /// </summary>
    internal class PackageImportDetailsForm : Form
    {
        public PackageImportDetailsForm(ReadOnlyCollection<IImportFileSupplement> processedFiles, DirectoryInfo importDirectory)
        {
            this.Text = importDirectory != null ? importDirectory.FullName : "Details";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(640, 360);
            this.ListView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, Name = "listViewFiles" };
            this.ListView.Columns.Add("File", 260);
            this.ListView.Columns.Add("Result", 360);
            foreach (var file in processedFiles)
            {
                this.ListView.Items.Add(new ListViewItem(new[] { file.PackageFileName ?? string.Empty, file.Text ?? string.Empty }));
            }

            var buttonClose = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            this.Controls.Add(this.ListView);
            this.Controls.Add(buttonClose);
            this.AcceptButton = this.CancelButton = buttonClose;
        }

        internal ListView ListView { get; }
    }
}
