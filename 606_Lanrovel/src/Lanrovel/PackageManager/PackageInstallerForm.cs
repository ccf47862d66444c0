// In no part; written from its result (PackageInstallerFormResult) and the package manager's
// main window, its caller.
namespace Lanrovel.PackageManager
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;

    /// <summary>
    /// Lists the packages of the package server that are not installed. Install hands the
    /// checked ones on to be installed; Download hands them on to be downloaded into a folder.
    /// </summary>
    internal class PackageInstallerForm : Form
    {
        /// <summary>
        /// CheckOnClick toggles a package's check mark with a single click; Finish reads the
        /// checked items.
        /// </summary>
        private readonly CheckedListBox packages = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, Name = "checkedListBoxPackages" };

        /// <summary>
        /// Stays null until a dictionary download succeeds, and Finish hands nothing on while it is
        /// null.
        /// </summary>
        private PackageDictionary serverDictionary;

        public PackageInstallerForm()
        {
            this.Text = "Install packages";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(520, 360);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttonDownload = new Button { Text = "Download...", Name = "buttonDownload" };
            var buttonInstall = new Button { Text = "Install", Name = "buttonInstall" };
            // Install finishes with no target folder. Download first asks for a folder and leaves
            // the form open if that dialog is cancelled.
            buttonInstall.Click += (s, e) => this.Finish(true, null);
            buttonDownload.Click += (s, e) =>
            {
                using (var dialog = new FolderBrowserDialog())
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        this.Finish(false, new DirectoryInfo(dialog.SelectedPath));
                    }
                }
            };
            // With right-to-left flow the first control added sits rightmost, so the buttons read
            // Install, Download, Cancel from left to right.
            buttons.Controls.AddRange(new Control[] { buttonCancel, buttonDownload, buttonInstall });
            this.Controls.Add(this.packages);
            this.Controls.Add(buttons);
            // Escape presses Cancel, whose DialogResult closes the form without a Result.
            this.CancelButton = buttonCancel;
            // The package dictionary is requested only once the form loads; DictionaryDownloaded
            // fills the list when it arrives.
            this.Load += (s, e) => SystemManager.GetService<IDownloadManager>().DownloadPackageDictionaryAsync(this.DictionaryDownloaded);
        }

        public PackageInstallerFormResult Result { get; private set; }

        private void DictionaryDownloaded(PackageDictionary dictionary, Lanrovel.Engineering.PackageDictionaries.PackageGroups.PackageGroupInformation groups, bool success)
        {
            // The download may report on another thread, so the call is reposted to the form's
            // thread and handled there.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => this.DictionaryDownloaded(dictionary, groups, success)));
                return;
            }

            // The list is emptied first, so after a failed download it stays empty and the
            // dictionary is null.
            this.packages.Items.Clear();
            this.serverDictionary = success ? dictionary : null;
            if (this.serverDictionary == null)
            {
                return;
            }

            // Each package the repository reports as installable from the server dictionary is
            // added already checked.
            foreach (var manifest in SystemManager.GetService<IModuleRepository>().GetInstallablePackages(this.serverDictionary))
            {
                this.packages.Items.Add(new PackageItem(manifest), true);
            }
        }

        internal void Finish(bool installPackages, DirectoryInfo targetFolder)
        {
            var chosen = this.packages.CheckedItems.Cast<PackageItem>().Select(i => i.Manifest).ToList();
            // Without a dictionary or any checked package the call does nothing: the form stays
            // open and Result stays null.
            if (this.serverDictionary == null || chosen.Count == 0)
            {
                return;
            }

            this.Result = new PackageInstallerFormResult(new InstallSelection(this.serverDictionary, chosen), installPackages) { TargetFolder = targetFolder };
            // MainForm runs a command only when this DialogResult is OK and Result is non-null.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private class PackageItem
        {
            public PackageItem(PackageManifest manifest)
            {
                this.Manifest = manifest;
            }

            public PackageManifest Manifest { get; }

            public override string ToString()
            {
                // The list shows this text: the name, a space, then the version. A package named A
                // with version 1.0 appears as "A 1.0".
                return this.Manifest.PackageName.Text + " " + this.Manifest.Version;
            }
        }
    }
}
