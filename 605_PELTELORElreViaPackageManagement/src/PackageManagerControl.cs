/*
 * Lists installed packages in a tree table bound to a PackageModel and lets the user show details,
 * uninstall, install from a file and fetch store updates. Most actions end in RefillAndSelect,
 * which rebuilds the model from the sort index and the version checkbox, reselects a package or
 * version row and recomputes the button states. Installation runs in a fixed order: choose a file,
 * check signatures, load it on a worker thread while the UI thread pumps messages, verify it can
 * be installed, build a context, run the blacklist and reference checks, then the wizard and the
 * temporary-copy cleanup. _stCurrentPackageLocation and _currentPackage carry state between these
 * steps, and for network paths the location is redirected to a copy in the temp folder. The
 * selection helpers each read the single selected view node and map it back to its PackageNode or
 * PackageVersionNode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.Controls.Common;

namespace PELTELOR.ElreVia.PackageManagementUI
{
    public partial class PackageManagerControl : UserControl
    {
        /// <summary>
        /// Shared with _listView as its model; each Refill rebuilds it from the sort index and the
        /// version flag.
        /// </summary>
        private readonly PackageModel _model = new PackageModel();

        /// <summary>
        /// Becomes true only at the end of OnLoad; until then the sort and version handlers return
        /// at once, so setting SelectedIndex in the constructor does not trigger a refill.
        /// </summary>
        private bool _bLoaded = false;
        /// <summary>
        /// Path of the package chosen for installation; for a network path it may be switched to a
        /// copy in the temp folder, and it is set back to null after InstallPackage completes.
        /// </summary>
        private string _stCurrentPackageLocation;
        /// <summary>
        /// Filled by LoadAndExtractPackage on the worker thread; stays null if loading failed.
        /// </summary>
        private IPackage _currentPackage;
        /// <summary>
        /// Passed to the engine when the installation context is created; only the second
        /// constructor sets it.
        /// </summary>
        private InstallationMode _mode;
        /// <summary>
        /// Handed to CreateContext only when the engine implements IPackageEngine15; null with the
        /// parameterless constructor.
        /// </summary>
        private string _userEnvironmentVariableFile;

        public PackageManagerControl()
        {
            InitializeComponent();

            // The combo index must be set before any refill, because Refill and the selection
            // helpers read it.
            _listView.Model = _model;
            _sortByComboBox.SelectedIndex = 0;
            // CheckedChanged fires only when the value changes, so if the stored option is true
            // this also runs _autoUpdateCheckBoxChanged and turns on automatic searching in the
            // engine.
            _autoUpdateCheckBox.Checked = OptionHelper.AutoUpdateSearch;
        }

        public PackageManagerControl(InstallationMode mode, string userEnvironmentVariableFile) : this()
        {
            _mode = mode;
            _userEnvironmentVariableFile = userEnvironmentVariableFile;
        }

        /// <summary>
        /// Rebuilds the model, selects the given row and refreshes button states; Guid.Empty
        /// matches no row, so the call then only clears the selection. The pending label shows the
        /// delayed-installation count and is hidden at zero; with 3 pending it shows the formatted
        /// text for 3.
        /// </summary>
        internal void RefillAndSelect(Guid packageId, Version version)
        {
            _model.Refill(_sortByComboBox.SelectedIndex, _displayVersionsCheckbox.Checked);
            SelectNode(packageId, version);

            UpdateControlStates();

            int c = APEnvironment.DelayedPackageInstallationManager.PendingDelayedInstallations;
            this._lbPendingInstallations.Text = string.Format(Properties.Resources.PendingInstallations, c);
            this._lbPendingInstallations.Visible = c > 0;
        }

        /// <summary>
        /// Looks only at top-level children of the model's sentinel and stops at the first package
        /// with the given id. A matching version row is preferred; when none is found, for instance
        /// because versions are hidden or the version is null, the package row itself is selected.
        /// </summary>
        private void SelectNode(Guid packageId, Version version)
        {
            _listView.DeselectAll();

            for (int i = 0; i < _model.Sentinel.ChildCount; ++i)
            {

                if (_model.Sentinel.GetChild(i) is PackageNode packageNode && packageNode.PackageId == packageId)
                {
                    if (packageNode.HasChildren)
                    {
                        if (SelectChildNode(packageNode, version))
                        {
                            return;
                        }
                    }

                    // Fallback: the package row is selected when no version child matched.
                    if (_listView.GetViewNode(packageNode) is TreeTableViewNode node)
                    {
                        node.Selected = true;
                        node.Focus(0);
                        node.EnsureVisible(0);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Compares versions by value with the Version equality operator; returns false when no
        /// child matches or the child has no view node, so the caller falls back to the package
        /// row.
        /// </summary>
        private bool SelectChildNode(PackageNode packageNode, Version version)
        {
            for (int i = 0; i < packageNode.ChildCount; ++i)
            {
                if (packageNode.GetChild(i) is PackageVersionNode node && node.Version == version)
                {
                    if (_listView.GetViewNode(node) is TreeTableViewNode viewNode)
                    {
                        viewNode.Selected = true;
                        viewNode.Focus(0);
                        viewNode.EnsureVisible(0);
                        return true;
                    }
                }
            }

            return false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);

            // The license cache is cleared before the first fill; the refresh button does the
            // same.
            LicenseInfoCache.Instance().ResetCache();


            _model.Refill(_sortByComboBox.SelectedIndex, _displayVersionsCheckbox.Checked);

            UpdateControlStates();
            // Set last, so the handlers only react once the initial fill is done.
            _bLoaded = true;
        }

        /// <summary>
        /// Derives button states from the current single selection: remove is disabled when
        /// uninstalling the selected entry is prohibited, and update is enabled only for a package
        /// row that carries an update.
        /// </summary>
        private void UpdateControlStates()
        {
            Guid id = GetSelectedPackageId();

            bool bSelected = true;
            _detailsButton.Enabled = bSelected;
            _removeButton.Enabled = bSelected && !GetSelectedPackageUninstallProhibited();

            bool bUpdate = HasUpdate();
            _updateButton.Enabled = bUpdate;

            // Tree lines and expanders are shown when versions are displayed or the model has
            // child rows, so a flat list looks like a plain list.
            _listView.ShowLines = _displayVersionsCheckbox.Checked || _model.HasChildNodes;
            _listView.ShowPlusMinus = _displayVersionsCheckbox.Checked || _model.HasChildNodes;
            _listView.ShowRootLines = _displayVersionsCheckbox.Checked || _model.HasChildNodes;
        }

        /// <summary>
        /// Store controls appear only when requested, a store view factory exists and the installer
        /// service is either absent or not available; the ?. comparison with true treats a missing
        /// service as not available.
        /// </summary>
        public void SetStoreControlVisibility(bool visible)
        {
            bool visibleStoreControl = false;

            if (visible)
            {
                visibleStoreControl = APEnvironment.ExistsStoreViewFactory && APEnvironment.InstallerServiceOrNull?.IsInstallerAvailable != true;
            }
            else
            {
                visibleStoreControl = false;
            }

            this._autoUpdateCheckBox.Visible = _updateGroupBox.Visible = visibleStoreControl;
        }

        /// <summary>
        /// Returns Guid.Empty for no selection, several selected rows or an unknown node type; a
        /// version row yields the id of its parent package row.
        /// </summary>
        private Guid GetSelectedPackageId()
        {
            if (_listView.SelectedNodes.Count != 1)
            {
                return Guid.Empty;
            }

            TreeTableViewNode itemNode = _listView.SelectedNodes[0];
            ITreeTableNode treeTableNode = _listView.GetModelNode(itemNode);

            if (treeTableNode is PackageNode packageNode)
            {
                return packageNode.PackageId;
            }
            else if (treeTableNode is PackageVersionNode packageVersionNode)
            {
                return ((PackageNode)packageVersionNode.Parent).PackageId;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// True when the single selected package or version row is marked as delayed.
        /// </summary>
        private bool IsSelectedDelayed()
        {
            if (_listView.SelectedNodes.Count != 1)
            {
                return false;
            }

            TreeTableViewNode itemNode = _listView.SelectedNodes[0];
            ITreeTableNode treeTableNode = _listView.GetModelNode(itemNode);

            if (treeTableNode is PackageNode packageNode)
            {
                return packageNode.Delayed;
            }
            else if (treeTableNode is PackageVersionNode packageVersionNode)
            {
                return packageVersionNode.Delayed;
            }

            return false;
        }

        /// <summary>
        /// A delayed selection is always prohibited. For a package row the newest version is
        /// checked. When the engine supports IPackageEngine13 and the stored package file exists,
        /// the flag is read from that file's manifest; otherwise it comes from the installation
        /// context when it implements IPackageInstallationContext9, else false.
        /// </summary>
        private bool GetSelectedPackageUninstallProhibited()
        {
            Guid id = GetSelectedPackageId();
            Version v = GetSelectedVersion(true);

            if (IsSelectedDelayed())
            {
                return true;
            }

            // No id or no version means nothing to check, so removal is not prohibited.
            if (id == Guid.Empty || v == null)
            {
                return false;
            }

            bool result;
            if (APEnvironment.PackageEngine is IPackageEngine13 engine13 
                && engine13.GetPackageInstallationInfo(id, v) is IPackageInstallationInfo5 info5
                && AuthFile.Exists(info5.File))
            {
                using (AuthFileStream stream = AuthFile.OpenRead(info5.File))
                {
                    result = ((APEnvironment.PackageEngine as IPackageEngine13)?.LoadManifestFromCompressedPackage(stream, false)?.ProhibitUninstallation) ?? false;
                }
            }
            else
            {
                IPackageInstallationContext context;
                GetInstalledPackage(id, v, out context);
                if (context is IPackageInstallationContext9 context9)
                {
                    return (context9 as IPackageInstallationContext9)?.ProhibitUninstallation == true;
                }
                result = false;
            }

            return result;
        }


        /// <summary>
        /// Only a package row can report an update; version rows always return false.
        /// </summary>
        private bool HasUpdate()
        {
            if (_listView.SelectedNodes.Count != 1)
            {
                return false;
            }

            TreeTableViewNode itemNode = _listView.SelectedNodes[0];
            ITreeTableNode treeTableNode = _listView.GetModelNode(itemNode);

            bool result = (treeTableNode is PackageNode packageNode &&
                    packageNode.UpdateType != UpdateType.None);

            return result;
        }

        /// <summary>
        /// Empty string unless exactly one package row is selected; the update handler relies on
        /// this to skip the download.
        /// </summary>
        private string GetUpdateURL()
        {
            if (_listView.SelectedNodes.Count != 1)
            {
                return String.Empty;
            }

            TreeTableViewNode itemNode = _listView.SelectedNodes[0];
            ITreeTableNode treeTableNode = _listView.GetModelNode(itemNode);

            if (treeTableNode is PackageNode packageNode)
            {
                return packageNode.UpdateURL;
            }

            return String.Empty;
        }

        /// <summary>
        /// Same selection rule as GetUpdateURL; the text is passed to the progress dialog.
        /// </summary>
        private string GetUpdateInfo()
        {
            if (_listView.SelectedNodes.Count != 1)
            {
                return String.Empty;
            }

            TreeTableViewNode itemNode = _listView.SelectedNodes[0];
            ITreeTableNode treeTableNode = _listView.GetModelNode(itemNode);

            if (treeTableNode is PackageNode packageNode)
            {
                return packageNode.UpdateInfo;
            }

            return string.Empty;
        }

        /// <summary>
        /// The flag decides what a package row yields: its newest version, or null. The remove
        /// handler passes false so that null means remove all versions.
        /// </summary>
        private Version GetSelectedVersion(bool bReturnNewestVersionIfPackageIsSelected)
        {
            if (_listView.SelectedNodes.Count != 1)
            {
                return null;
            }

            TreeTableViewNode itemNode = _listView.SelectedNodes[0];
            ITreeTableNode treeTableNode = _listView.GetModelNode(itemNode);

            if (treeTableNode is PackageNode packageNode)
            {
                if (bReturnNewestVersionIfPackageIsSelected)
                {
                    return packageNode.NewestVersion;
                }

                return null;
            }
            else if (treeTableNode is PackageVersionNode packageVersionNode)
            {
                return packageVersionNode.Version;
            }

            return null;
        }

        private void _listView_SelectionChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _detailsButton_Click(object sender, EventArgs e)
        {
            // The finally block restores the cursor on every exit, including the early returns.
            try
            {
                Cursor = Cursors.WaitCursor;
                Guid packageId = GetSelectedPackageId();
                Version version = GetSelectedVersion(true);

                // Nothing is shown when no single row is selected or the version is not installed.
                if (packageId == Guid.Empty || version == null)
                {
                    return;
                }

                IPackageInstallationContext context = APEnvironment.PackageEngine.GetInstalledPackage(packageId, version);
                if (context == null)
                {
                    return;
                }

                DetailsDialog dlg = new DetailsDialog();
                dlg.Initialize(context);
                dlg.ShowDialog(this);
            }
            catch (Exception err)
            {
                APEnvironment.Engine.MessageService.Error(err.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Wraps the engine call so the worker-thread lambda in the remove handler can assign a
        /// captured local through an out parameter.
        /// </summary>
        private void GetInstalledPackage(Guid packageId, Version version, out IPackageInstallationContext context)
        {
            context = APEnvironment.PackageEngine.GetInstalledPackage(packageId, version);
        }

        /// <summary>
        /// Checks administrator rights first. A version row uninstalls that version; its context is
        /// loaded on a worker thread while the UI keeps pumping messages. A package row collects
        /// every installed version with the same id and passes all their contexts to one wizard.
        /// </summary>
        private void _removeButton_Click(object sender, EventArgs e)
        {
            if (Common.NeedsToBeAdministratorAPriori() && !Common.IsAdministrator())
            {
                APEnvironment.Engine.MessageService.Error(Properties.Resources.AdministrativeRightsRequired);
                return;
            }

            try
            {
                Guid packageId = GetSelectedPackageId();
                if (packageId == Guid.Empty)
                {
                    return;
                }

                Version version = GetSelectedVersion(false);

                if (version != null)
                {
                    IPackageInstallationContext context = null;
                    try
                    {
                        Thread cmdLineThread = new Thread(() => GetInstalledPackage(packageId, version, out context));    //cannot give out pointer and async func
                        cmdLineThread.Name = "Load installed Package";
                        cmdLineThread.Start();

                        // WaitMessage sleeps until a message arrives and DoEvents handles it, so
                        // the window stays responsive; the wait cursor is set again on each pass.
                        while (cmdLineThread.IsAlive)
                        {
                            User32.WaitMessage();
                            Application.DoEvents();
                            Cursor.Current = Cursors.WaitCursor;
                        }

                    }
                    finally
                    {
                        Cursor = Cursors.Default;
                    }

                    // Version no longer installed: no wizard and no refill.
                    if (context == null)
                    {
                        return;
                    }

                    UninstallationWizardDialog wizard = new UninstallationWizardDialog();
                    wizard.Initialize(new IPackageInstallationContext[] { context });
                    wizard.ShowDialog(this);
                }
                else
                {
                    // remove all versions
                    List<Version> versions = new List<Version>();
                    // Gathers the versions first, then loads a context for each; versions without
                    // a context are left out.
                    foreach (IPackageInstallationInfo info in APEnvironment.PackageEngine.GetInstalledPackages())
                    {
                        if (info.Id == packageId)
                        {
                            versions.Add(info.Version);
                        }
                    }

                    List<IPackageInstallationContext> contexts = new List<IPackageInstallationContext>();
                    try
                    {
                        Cursor = Cursors.WaitCursor;
                        foreach (Version ver in versions)
                        {
                            IPackageInstallationContext context =
                                APEnvironment.PackageEngine.GetInstalledPackage(packageId, ver);
                            if (context != null)
                            {
                                contexts.Add(context);
                            }
                        }
                    }
                    finally
                    {
                        Cursor = Cursors.Default;
                    }


                    UninstallationWizardDialog wizard = new UninstallationWizardDialog();
                    wizard.Initialize(contexts.ToArray());
                    wizard.ShowDialog(this);
                }

                // For a package row the version is null, so SelectNode falls back to selecting the
                // package row.
                RefillAndSelect(packageId, version);
            }
            catch (Exception err)
            {
                APEnvironment.Engine.MessageService.Error(err.Message);
            }
        }

        private void _displayVersionsCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bLoaded)
            {
                return;
            }

            // Runs before the refill so the tree line settings follow the new checkbox state.
            UpdateControlStates();

            // Selection is read before the refill so the same package and version can be selected
            // in the rebuilt tree.
            Guid selectedPackageId = GetSelectedPackageId();
            Version selectedVersion = GetSelectedVersion(true);
            RefillAndSelect(selectedPackageId, selectedVersion);
        }

        private void _sortByComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this._bLoaded)
            {
                return;
            }

            // Same sequence as the version checkbox: update states, remember the selection, then
            // refill.
            UpdateControlStates();

            Guid selectedPackageId = GetSelectedPackageId();
            Version selectedVersion = GetSelectedVersion(true);
            RefillAndSelect(selectedPackageId, selectedVersion);
        }

        /// <summary>
        /// Runs on a worker thread. The stream is opened on the originally chosen path before any
        /// copy is made, and a .package extension in any case means compressed. The final network
        /// flag is true only when the path was a network path and the location was switched to a
        /// temp copy, so cleanup deletes only such copies; a network file whose copy failed ends
        /// with false.
        /// </summary>
        private void LoadAndExtractPackage(out IPackage currentPackage, out bool bNetworkPath)
        {
            string stOriginalLocation = _stCurrentPackageLocation;
            bNetworkPath = Common.IsNetworkPath(_stCurrentPackageLocation);
            using (System.IO.Stream stream = AuthFile.OpenRead(_stCurrentPackageLocation))
            {
                if (string.Equals(System.IO.Path.GetExtension(_stCurrentPackageLocation), ".package",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    // package is compressed
                    currentPackage = LoadCompressedPackage(bNetworkPath, stream);
                }
                else
                {
                    // package is extracted
                    currentPackage = LoadExtractedPackage(bNetworkPath, stream);
                }
            }
            bNetworkPath = bNetworkPath && _stCurrentPackageLocation != stOriginalLocation;
        }

        /// <summary>
        /// A network file is copied to the temp folder under its own name, overwriting an older
        /// copy; copy errors are ignored and the location then stays unchanged. The package itself
        /// is read from the already open stream. Load errors are shown on the primary thread and
        /// return null.
        /// </summary>
        private IPackage LoadCompressedPackage(bool bNetworkPath, Stream stream)
        {
            if (bNetworkPath)
            {
                // network path -> copy file into user temporary folder

                try
                {
                    string stNewFile = LongPath.Combine(System.IO.Path.GetTempPath(),
                        System.IO.Path.GetFileName(_stCurrentPackageLocation));

                    AuthFile.Copy(_stCurrentPackageLocation, stNewFile, true);

                    if (AuthFile.Exists(stNewFile))
                    {
                        _stCurrentPackageLocation = stNewFile;
                    }
                }
                catch
                {
                }
            }

            IPackage p;
            try
            {
                p = APEnvironment.PackageEngine.LoadCompressedPackage(stream);
            }
            catch (Exception err)
            {
                p = null;
                // This runs on the worker thread, so the message is raised through
                // InvokeInPrimaryThread.
                APEnvironment.Engine.InvokeInPrimaryThread(new MethodInvoker(delegate
                {
                    APEnvironment.MessageService.Error(err.Message, "", null);
                }), null, true);
            }
            return p;
        }

        /// <summary>
        /// For an extracted package the chosen file lies inside the package directory. On a network
        /// path the whole directory is copied to a temporary folder with the same name, and the
        /// package directory stays empty if that copy fails. When the copy succeeds,
        /// _stCurrentPackageLocation is switched to the chosen file inside the copy.
        /// </summary>
        private IPackage LoadExtractedPackage(bool bNetworkPath, Stream stream)
        {
            IPackage p;
            string stPackageDir = string.Empty;

            if (bNetworkPath)
            {
                // network path -> copy package into user temporary folder
                try
                {
                    // FileInfo is used only for the last name segment of the directory path; for
                    // \\server\share\Pkg\file.xml the copy goes to the temp folder as Pkg.
                    FileInfo info = new FileInfo(System.IO.Path.GetDirectoryName(_stCurrentPackageLocation));
                    string stNew = LongPath.Combine(System.IO.Path.GetTempPath(), info.Name);

                    Common.CopyAll(new DirectoryInfo(System.IO.Path.GetDirectoryName(_stCurrentPackageLocation)), new DirectoryInfo(stNew));

                    if (System.IO.Directory.Exists(stNew))
                    {
                        stPackageDir = stNew;
                        _stCurrentPackageLocation = LongPath.Combine(stNew, System.IO.Path.GetFileName(_stCurrentPackageLocation));
                    }
                }
                catch
                {
                }
            }
            else
            {
                // Local path: the directory of the chosen file is the package directory, with no
                // copy.
                stPackageDir = System.IO.Path.GetDirectoryName(_stCurrentPackageLocation);
            }

            try
            {
                // If a network copy failed, stPackageDir is still empty when it reaches the
                // engine.
                p = APEnvironment.PackageEngine.LoadExtractedPackage(stream, stPackageDir);
            }
            catch (Exception err)
            {
                p = null;
                APEnvironment.Engine.InvokeInPrimaryThread(new MethodInvoker(delegate
                {
                    APEnvironment.MessageService.Error(err.Message, "", null);
                }), null, true);
            }

            return p;
        }
        /// <summary>
        /// Checks the new package against installed entries that implement
        /// IPackageInstallationInfo6. A conflict is another id using the same Id2 with a different
        /// version, or the same id at an equal or lower version under a different Id2. Example:
        /// installed A with Id2 x at 1.0; installing A with Id2 y at 2.0 matches the second rule
        /// and returns false.
        /// </summary>
        private bool CheckId2Uniqueness(Guid id, string id2, Version version)
        {
            IEnumerable<IPackageInstallationInfo6> infos2 = APEnvironment.PackageEngine.GetInstalledPackages().OfType<IPackageInstallationInfo6>();
            foreach (IPackageInstallationInfo6 info2 in infos2)
            {
                if (info2.Id.ToString().Equals(info2.Id2, StringComparison.InvariantCultureIgnoreCase))
                {
                    continue; /* if Id2 is set to Id, skip this entry, because it is intentionally done i.e. a rollback would fail */
                }

                Predicate<IPackageInstallationInfo6> sameId2 = pii => pii.Id2 == id2 && pii.Version != version && pii.Id != id;
                Predicate<IPackageInstallationInfo6> sameId = pii => pii.Id == id && pii.Version <= version && pii.Id2 != id2;

                if (sameId2(info2) || sameId(info2))
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Shows the file dialog, then runs signatures, loading, verification and installation in
        /// that order. A successful InstallPackage refills by itself and returns; a cancelled
        /// dialog, an install error or a load error reaches the final refill with no selection.
        /// </summary>
        private void _installButtonClick(object sender, EventArgs e)
        {
            bool bNetworkPath;
            try
            {
                // Key under which the file dialog's state is restored and stored between calls.
                Guid guid = new Guid("{53A0960E-24C7-40dc-9A62-00548DB0C8EA}");

                _cdOrDiskDialog.RestoreState(guid);
                _cdOrDiskDialog.Filter = "Package (*.package)|*.package|All Files (*.*)|*.*";
                if (_cdOrDiskDialog.ShowDialog(this) == DialogResult.OK)
                {
                    _cdOrDiskDialog.StoreState(guid);
                    _currentPackage = null;
                    _stCurrentPackageLocation = _cdOrDiskDialog.FileName;

                    PleaseWaitForm waitForm = new PleaseWaitForm();

                    waitForm.StartPosition = FormStartPosition.Manual;
                    Rectangle parent = RectangleToScreen(Bounds);
                    // Centres the wait form over the rectangle of the control's bounds in screen
                    // coordinates.
                    waitForm.Location = new Point(parent.Location.X + (parent.Width - waitForm.Width) / 2, parent.Location.Y + (parent.Height - waitForm.Height) / 2);

                    waitForm.Show(this);

                    // Check package signature in separate Thread
                    if (!CheckPackageSignatures(out IEnumerable<PackageSignature> packageSignatures))
                    {   // package installation was cancelled because of package signatures
                        waitForm.Close();
                        return;
                    }

                    bNetworkPath = false;
                    // The lambda writes straight into _currentPackage and the local flag; both are
                    // read only after the thread has ended.
                    Thread cmdLineThread = new Thread(() => LoadAndExtractPackage(out _currentPackage, out bNetworkPath));      //cannot give out pointer and async func
                    cmdLineThread.Name = "Load and extract Package";
                    cmdLineThread.Start();

                    while (cmdLineThread.IsAlive)
                    {
                        User32.WaitMessage();
                        Application.DoEvents();
                        Cursor.Current = Cursors.WaitCursor;
                    }

                    waitForm.Close();

                    Cursor.Current = Cursors.Default;

                    // A null package fails here without a further message, since the loader
                    // already reported the error.
                    if (!VerifyCanInstallCurrentPackage())
                    {
                        return;
                    }

                    Guid packageId = _currentPackage.Id;

                    try
                    {
                        InstallPackage(packageId, packageSignatures, bNetworkPath);
                        return;
                    }
                    catch (Exception err)
                    {
                        APEnvironment.Engine.MessageService.Error(err.Message);
                    }
                }
            }
            catch (Exception err)
            {
                string stMsg = string.Format(Properties.Resources.CannotLoadPackage, err.Message);
                APEnvironment.Engine.MessageService.Error(stMsg);
            }

            RefillAndSelect(Guid.Empty, null);
        }

        /// <summary>
        /// Builds the installation context, passing the environment variable file when the engine
        /// supports IPackageEngine15. A blacklisted single version lets the user continue by
        /// answering yes, while a block on all versions stops with a notice. After the wizard the
        /// list is refilled, the state fields are cleared and a temp copy is removed.
        /// </summary>
        private void InstallPackage(Guid packageId, IEnumerable<PackageSignature> packageSignatures, bool isNetworkPath)
        {
            IPackageInstallationContext context;
            if (APEnvironment.PackageEngine is IPackageEngine15 packageEngine15)
            {
                context = packageEngine15.CreateContext(_currentPackage, _mode, false, _stCurrentPackageLocation,
                    _userEnvironmentVariableFile);
            }
            else
            {
                context = APEnvironment.PackageEngine.CreateContext(_currentPackage, _mode, false,
                    _stCurrentPackageLocation);
            }


            Guid contextPackageId = context.Package.Id;
            if (APEnvironment.PackageEngine.PackageIsInBlacklist(contextPackageId, context.Package.Version, out bool bAllVersions))
            {
                if (!bAllVersions)
                {
                    if (APEnvironment.Engine.MessageService.Prompt(string.Format(Properties.Resources.ANewerVersionIsAvailable, context.Package.Name.LocalizedString),
                            PromptChoice.YesNo, PromptResult.No) == PromptResult.No)
                        return;
                }
                else
                {
                    APEnvironment.Engine.MessageService.Prompt(
                        string.Format(Properties.Resources.PackageHasBeenBlocked, context.Package.Name.LocalizedString,
                            context.Package.Version.ToString()), PromptChoice.OK, PromptResult.OK);
                    return;
                }
            }

            //Reference Dependencies
            if (context.Package is IPackage8 package && !APEnvironment.CreatePackageReferenceChecker().AssertInstalledReferenceConstraints(package, APEnvironment.PackageEngine, out Exception err))
            {
                APEnvironment.Engine.MessageService.Error(err.Message);
                return;
            }

            InstallationWizardDialog wizard = new InstallationWizardDialog();
            wizard.Initialize(context, _stCurrentPackageLocation, packageSignatures);
            wizard.ShowDialog(this);

            // Reads _currentPackage before it is cleared below.
            RefillAndSelect(packageId, _currentPackage.Version);

            _currentPackage = null;
            // Must run before the location is set to null, since cleanup reads it.
            CleanUpCurrentPackageLocation(isNetworkPath);
            _stCurrentPackageLocation = null;
        }

        /// <summary>
        /// Only for a temp copy: a .package file is deleted, an extracted package removes the
        /// directory holding the chosen file, and a location that is itself a directory is removed.
        /// Errors are ignored.
        /// </summary>
        private void CleanUpCurrentPackageLocation(bool isNetworkPath)
        {
            if (isNetworkPath)
            {
                // network -> delete package from user temporary folder
                try
                {
                    if (AuthFile.Exists(_stCurrentPackageLocation))
                    {
                        if (string.Equals(System.IO.Path.GetExtension(_stCurrentPackageLocation), ".package",
                            StringComparison.InvariantCultureIgnoreCase))
                        {
                            AuthFile.Delete(_stCurrentPackageLocation);
                        }
                        else
                        {
                            Directory.Delete(System.IO.Path.GetDirectoryName(_stCurrentPackageLocation), true);
                        }
                    }
                    else if (Directory.Exists(_stCurrentPackageLocation))
                    {
                        Directory.Delete(_stCurrentPackageLocation, true);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Checks in order: already installed under its Id or, when set, its Id2 at the same
        /// version; Id2 uniqueness; the install policy; administrator rights. Each failure shows
        /// its own message and returns false.
        /// </summary>
        private bool VerifyCanInstallCurrentPackage()
        {
            if (_currentPackage == null)
            {
                return false;
            }

            var packageId = _currentPackage.Id;
            var id2 = (_currentPackage as IPackage8)?.Id2;
            // && binds tighter than ||, so the Id2 lookup runs only when id2 is not null.
            if (APEnvironment.PackageEngine.GetInstalledPackage(packageId, _currentPackage.Version) != null || id2 != null && APEnvironment.PackageEngine.GetInstalledPackage(id2, _currentPackage.Version) != null)
            {
                APEnvironment.Engine.MessageService.Information(Properties.Resources.PackageAlreadyInstalled);
                return false;
            }

            if (!CheckId2Uniqueness(_currentPackage.Id, id2, _currentPackage.Version))
            {
                APEnvironment.Engine.MessageService.Information(Properties.Resources.PackageAlreadyInstalled2);
                return false;
            }

            Exception inner = null;
            // Blocks only when the policy returns false and supplies an exception; false with no
            // exception lets installation continue.
            if (!Common.CanInstallPackage(packageId, _currentPackage.Version, out inner) && inner != null)
            {
                APEnvironment.MessageService.Information(inner.Message, "PackageNotAllowedToInstall");
                return false;
            }

            if (Common.NeedsToBeAdministratorAPriori() && !Common.IsAdministrator())
            {
                APEnvironment.Engine.MessageService.Error(Properties.Resources.AdministrativeRightsRequired);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only compressed .package files are checked; others pass with null signatures. The lookup
        /// runs on a worker thread while messages are pumped. When signatures are found the user
        /// confirms them, and Cancel stops the installation.
        /// </summary>
        private bool CheckPackageSignatures(out IEnumerable<PackageSignature> packageSignatures)
        {
            packageSignatures = null;

            if (string.Equals(System.IO.Path.GetExtension(_stCurrentPackageLocation), ".package",
                StringComparison.InvariantCultureIgnoreCase))
            {
                // package is compressed
                IEnumerable<PackageSignature> localPackageSignatures = null;

                Thread cmdLineThread = new Thread(() => localPackageSignatures = PackageSignature.GetAllPackageSignatures(new[] { _stCurrentPackageLocation }));      //cannot give out pointer and async func
                cmdLineThread.Name = "Get Package Signatures";
                cmdLineThread.Start();

                while (cmdLineThread.IsAlive)
                {
                    User32.WaitMessage();
                    Application.DoEvents();
                    Cursor.Current = Cursors.WaitCursor;
                }

                packageSignatures = localPackageSignatures;
                // No signatures means no dialog, and installation continues.
                if (packageSignatures != null)
                {
                    PackageSignaturesDialog checks = new PackageSignaturesDialog(packageSignatures);
                    if (checks.ShowDialog(this) == DialogResult.Cancel)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void _closeButtonClick(object sender, EventArgs e)
        {
            // Disposes the top-level window that hosts this control.
            this.TopLevelControl.Dispose();
        }

        /// <summary>
        /// Downloads the update of the selected package row through a progress dialog owned by the
        /// main frame, then refills keeping the selection. A new update search runs only when the
        /// download was not cancelled.
        /// </summary>
        private void _updateButtonClick(object sender, EventArgs e)
        {
            string stUpdateInfo = GetUpdateInfo();
            if (!string.IsNullOrEmpty(GetUpdateURL()))
            {
                ProgressDialog progress = new ProgressDialog(new System.Uri(GetUpdateURL()), stUpdateInfo);
                progress.ShowDialog(APEnvironment.FrameForm);

                Guid selectedPackageId = GetSelectedPackageId();
                Version selectedVersion = GetSelectedVersion(true);
                RefillAndSelect(selectedPackageId, selectedVersion);

                if (!progress.Canceled)
                {
                    SearchForNewPackageUpdates();
                }
            }
        }

        /// <summary>
        /// switches the store polling on and off
        /// </summary>
        private void _autoUpdateCheckBoxChanged(object sender, EventArgs e)
        {
            // The choice is stored in the options and also sent to the engine right away.
            OptionHelper.AutoUpdateSearch = this._autoUpdateCheckBox.Checked;
            APEnvironment.PackageEngine.AutomaticUpdateSearch(this._autoUpdateCheckBox.Checked);
        }

        /// <summary>
        /// start search for updates from by user
        /// </summary>
        private void _updateSearchButtonClick(object sender, EventArgs e)
        {
            this.SearchForNewPackageUpdates();

            // The count comes from the model as rebuilt by SearchForNewPackageUpdates.
            if (this._model.NumberOfAvailableUpdates > 0)
            {
                APEnvironment.Engine.MessageService.Information(Properties.Resources.FoundUpdates);
            }
            else
            {
                APEnvironment.Engine.MessageService.Information(Properties.Resources.FoundNoUpdates);
            }
        }

        /// <summary>
        /// search for updates from a store
        /// </summary>

        private void SearchForNewPackageUpdates()
        {
            // Starts the engine's asynchronous search, polls IsCompleted every 100 ms on the
            // calling thread, then finishes it with EndSearchForNewPackageUpdates.
            IAsyncResult res = APEnvironment.PackageEngine.BeginSearchForNewPackageUpdates();

            this.Cursor = Cursors.WaitCursor;
            while (!res.IsCompleted)
            { //blocks gui
                Thread.Sleep(100);
            }
            APEnvironment.PackageEngine.EndSearchForNewPackageUpdates(res);
            this.Cursor = Cursors.Default;

            // Refills without reselecting, then recomputes button states from whatever selection
            // is left.
            this._model.Refill(this._sortByComboBox.SelectedIndex, this._displayVersionsCheckbox.Checked);

            UpdateControlStates();
        }

        private void _refreshButton_Click(object sender, EventArgs e)
        {

            this.Cursor = Cursors.WaitCursor;
            // Clears the license cache like OnLoad, then refills while keeping the current
            // selection.
            LicenseInfoCache.Instance().ResetCache();

            Guid selectedPackageId = GetSelectedPackageId();
            Version selectedVersion = GetSelectedVersion(true);

            this.RefillAndSelect(selectedPackageId, selectedVersion);

            this.Cursor = Cursors.Default;
        }
    }
}
