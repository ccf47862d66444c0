// In no part: the package manager's main window, written from the commands and dialogs it opens
// (the import dialog, the installer form's result, the progress form) and the tray's start of
// PackageManager.exe.
namespace Lanrovel.PackageManager
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.PackageManager.Commands;
    using Lanrovel.PackageManager.Properties;

    /// <summary>
    /// Lists the installed packages and runs the package commands on them: import from a folder,
    /// export and delete the selected packages, install or download packages of the server.
    /// </summary>
    internal class MainForm : Form
    {
        /// <summary>
        /// Read while the form is constructed, so SystemManager must already be started; Program
        /// calls InitializeEnvironment before it creates the form.
        /// </summary>
        private readonly IModuleRepository moduleRepository = SystemManager.GetService<IModuleRepository>();

        public MainForm()
        {
            this.Text = "Package Manager";
            this.ClientSize = new Size(720, 480);
            this.StartPosition = FormStartPosition.CenterScreen;
            // HideSelection false keeps the selected rows highlighted while the tool strip has
            // focus, so the user can see what Export and Delete will act on.
            this.Packages = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, Name = "listViewPackages" };
            this.Packages.Columns.Add("Package", 320);
            this.Packages.Columns.Add("Version", 90);
            this.Packages.Columns.Add("Content", 280);
            var toolStrip = new ToolStrip();
            // Import and Export go through ChooseFolder, which calls them only when the folder
            // dialog ends with OK.
            toolStrip.Items.Add(new ToolStripButton("Import...", null, (s, e) => this.ChooseFolder(this.ImportPackages)) { Name = "buttonImport" });
            toolStrip.Items.Add(new ToolStripButton("Export...", null, (s, e) => this.ChooseFolder(this.ExportPackages)) { Name = "buttonExport" });
            toolStrip.Items.Add(new ToolStripButton("Delete", null, (s, e) => this.DeletePackages()) { Name = "buttonDelete" });
            toolStrip.Items.Add(new ToolStripButton("Install...", null, (s, e) => this.InstallPackages()) { Name = "buttonInstall" });
            this.Controls.Add(this.Packages);
            this.Controls.Add(toolStrip);
            // The list is first filled on Load, not in the constructor.
            this.Load += (s, e) => this.RefreshPackages();
        }

        internal ListView Packages { get; }

        /// <summary>
        /// Each row's Tag holds the manifest set in RefreshPackages. ToList copies the selection at
        /// the moment it is read, so a command keeps its packages even after the list is refilled.
        /// </summary>
        private IEnumerable<PackageManifest> SelectedPackages => this.Packages.SelectedItems.Cast<ListViewItem>().Select(i => (PackageManifest)i.Tag).ToList();

        internal void RefreshPackages()
        {
            // BeginUpdate and EndUpdate keep the list from redrawing while every row is cleared
            // and added again.
            this.Packages.BeginUpdate();
            this.Packages.Items.Clear();
            foreach (var manifest in this.moduleRepository.GetInstalledPackagesDictionary(false).PackageManifests)
            {
                // A missing version or content shows as an empty cell; the manifest goes into Tag
                // for SelectedPackages.
                var item = new ListViewItem(new[] { this.moduleRepository.GetDisplayName(manifest), manifest.Version?.ToString() ?? string.Empty, manifest.Content ?? string.Empty }) { Tag = manifest };
                this.Packages.Items.Add(item);
            }

            this.Packages.EndUpdate();
        }

        /// <summary>Reads the packages of the folder in the import dialog and imports the ones chosen there.</summary>
        internal void ImportPackages(DirectoryInfo folder)
        {
            using (var importForm = new PackageImportForm(folder, false))
            {
                // Nothing is imported when the dialog is cancelled or closes without a selection.
                if (importForm.ShowDialog(this) == DialogResult.OK && importForm.ImportSelection != null)
                {
                    this.Run(new ImportPackagesCommand(this.moduleRepository, importForm.ImportSelection));
                }
            }
        }

        internal void ExportPackages(DirectoryInfo folder)
        {
            // Where no IRepositoryView service is registered, the command receives null instead of
            // a loaded view.
            var command = new ExportPackagesCommand(this, this.moduleRepository, this.SelectedPackages, SystemManager.GetService<IRepositoryView>()?.LoadView(), false);
            // When PrepareExport refuses the folder, the path-too-long message is shown and the
            // command is never run.
            if (!command.PrepareExport(folder))
            {
                MessageBox.Show(this, Resources.FilePathTooLong, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            this.Run(command);
        }

        internal void DeletePackages()
        {
            this.Run(new DeletePackagesCommand(this.moduleRepository, this.SelectedPackages));
        }

        /// <summary>Installs the server's packages chosen in the installer form, or downloads them to a folder.</summary>
        internal void InstallPackages()
        {
            using (var installerForm = new PackageInstallerForm())
            {
                // Cancel, or OK without a result, leaves the packages as they are.
                if (installerForm.ShowDialog(this) != DialogResult.OK || installerForm.Result == null)
                {
                    return;
                }

                var result = installerForm.Result;
                // The cast gives both branches of the conditional the common type
                // IPackagesCommand. The target folder is passed only to the download command.
                this.Run(result.InstallPackages
                    ? (IPackagesCommand)new InstallPackagesCommand(this.moduleRepository, result.InstallSelection)
                    : new DownloadPackagesCommand(result.InstallSelection, result.TargetFolder));
            }
        }

        private void ChooseFolder(Action<DirectoryInfo> action)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    action(new DirectoryInfo(dialog.SelectedPath));
                }
            }
        }

        private void Run(IPackagesCommand command)
        {
            using (var progressForm = new ProgressForm(command, null))
            {
                progressForm.Start(this);
            }

            // Every command goes through here, so the list is read again after each one once its
            // progress form is disposed, and changes made by import, export, delete and install
            // show up.
            this.RefreshPackages();
        }
    }
}
