/*
 * Lets the user pick packages to import from a folder or a zipped bundle. Load starts a background
 * scan through the module repository. The completion callback moves to the UI thread, fills the
 * tree and the statistics label, and clears the prepareImport flag. That flag decides whether
 * Cancel aborts the scan or closes the form. On Install, the checked packages and every internal
 * package are collected into ImportSelection, which the caller reads after the dialog closes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.GuiToolbox;
using Lanrovel.PackageManager.Commands;
using Lanrovel.PackageManager.Properties;

namespace Lanrovel.PackageManager
{
    using Engineering;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.IO;
    using System.Collections.Generic;

    internal class PackageImportForm : Form
    {
        /// <summary>
        /// Packages the package manager reports as internal, keyed by package. The map is refilled
        /// on each successful scan, and every entry is added to the selection on Install whether or
        /// not it was checked in the tree.
        /// </summary>
        private readonly Dictionary<LPK, IImportFileSupplement> internalPackages = new Dictionary<LPK, IImportFileSupplement>();
        /// <summary>
        /// Set only by the folder constructor; when it is non-null, the scan uses the folder
        /// instead of the zip file.
        /// </summary>
        private readonly DirectoryInfo importDirectory;
        /// <summary>
        /// Set only by the zip constructor, together with packagesZipFileInfo, and passed to the
        /// repository for the zip scan.
        /// </summary>
        private readonly DirectoryInfo temporaryDirectory;
        private readonly FileInfo packagesZipFileInfo;
        /// <summary>
        /// Starts from the constructor argument; the search button forces it to true before
        /// rescanning.
        /// </summary>
        private bool includeSubFolders;
        private IModuleRepository moduleRepository;
        /// <summary>
        /// True from the start of a scan until the finally block of the completion callback; Cancel
        /// reads it to choose between aborting and closing.
        /// </summary>
        private bool prepareImport;
        /// <summary>
        /// Latest non-canceled scan result; the Install, Details and copy-hash handlers all read
        /// it.
        /// </summary>
        private IPrepareImportResult prepareResult;
        private readonly ITracing tracing;
        private IPackageManager packageManager;

        private IContainer components;
        private Label label2;
        private Button buttonInstall;
        private Button buttonCancel;
        private Label label1;
        private TreeViewPackageImport treeViewPackageImport;
        private FileSystemLabel labelImportDirectory;
        private StatusStrip statusStrip;
        private ToolStripLabelledProgressBar toolStripLabelledProgressBar;
        private TextBox textBoxNoPackages;
        private Button buttonDetails;
        private Label labelStatistics;
        private Button buttonSearch;
        private Button buttonCopyHashValues;

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageImportForm"/> class.
        /// </summary>
        public PackageImportForm()
        {
            InitializeComponent();
            // Tracing is acquired after InitializeComponent, so designer code must not use it.
            this.tracing = SystemManager.GetTracing(this);
        }

        public PackageImportForm(DirectoryInfo importDirectory, bool includeSubFolders) : this()
        {
            this.includeSubFolders = includeSubFolders;
            this.importDirectory = importDirectory;
        }

        public IPackageManager PackageManager
        {
            // Resolved from SystemManager on first access and cached for the form's lifetime.
            get { return this.packageManager ?? (this.packageManager = SystemManager.GetService<IPackageManager>()); }
        }

        public PackageImportForm(FileInfo packagesZipFileInfo, DirectoryInfo temporaryDirectory) : this()
        {
            this.temporaryDirectory = temporaryDirectory;
            this.packagesZipFileInfo = packagesZipFileInfo;
        }

        /// <summary>
        /// Stays null unless Install is clicked.
        /// </summary>
        public ImportSelection ImportSelection { get; private set; }

        /// <summary>
        /// Subscribed in Load and removed in Dispose; a package that fails to open aborts the
        /// running preparation.
        /// </summary>
        public void packageManager_OpenPackageFailed(object sender, PackageErrorEventArgs e)
        {
            this.tracing.Debug("Closing import form");
            this.ModuleRepository.CancelPrepareImport();
            this.tracing.LeaveMethod();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the handler added in Load so the package manager no longer calls into a
                // disposed form; this resolves the service if it was never touched.
                this.PackageManager.OpenPackageFailed -= new EventHandler<PackageErrorEventArgs>(this.packageManager_OpenPackageFailed);

                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Not necessary to create a custom type with NONE add value")]
        public ReadOnlyCollection<LPK> SelectedPackages
        {
            // Reflects the tree's currently checked packages, not a snapshot taken at Install.
            get { return this.treeViewPackageImport.SelectedPackages; }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Object is disposed in derived forms which is not detected by CA.")]
        private void PackageImportForm_Load(object sender, EventArgs e)
        {
            // The search button only widens a folder scan to subfolders, so it is hidden for a zip
            // source or when no source was given.
            if (this.importDirectory != null)
            {
                this.labelImportDirectory.FileSystemInfo = importDirectory;
            }
            else
            {
                this.buttonSearch.Visible = false;
                if (this.packagesZipFileInfo != null)
                {
                    this.labelImportDirectory.FileSystemInfo = this.packagesZipFileInfo;
                }
                else
                {
                    this.labelImportDirectory.Text = string.Empty;
                }
            }

            // The scan starts before the failure handler is attached; a failure raised in between
            // is not seen by this form.
            StartSearchPackageFiles();

            this.PackageManager.OpenPackageFailed += new EventHandler<PackageErrorEventArgs>(this.packageManager_OpenPackageFailed);
        }

        private void StartSearchPackageFiles()
        {
            this.toolStripLabelledProgressBar.Start();
            this.prepareImport = true;
            // A folder source takes priority; otherwise the zip file and temporary directory are
            // used.
            if (this.importDirectory != null)
            {
                // The callback may arrive on a worker thread;
                // ModuleRepositoryOnPrepareImportCompleted handles the switch to the UI thread.
                this.ModuleRepository.StartPrepareImport(this.importDirectory, this.includeSubFolders, this.ModuleRepositoryOnPrepareImportCompleted);
                return;
            }
            this.ModuleRepository.StartPrepareImport(this.packagesZipFileInfo, this.temporaryDirectory, this.ModuleRepositoryOnPrepareImportCompleted);
        }

        private void ModuleRepositoryOnPrepareImportCompleted(IPrepareImportResult prepareImportResult)
        {
            this.tracing.EnterMethod(prepareImportResult);

            // The form was closed before the scan finished, so the result is dropped.
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                this.tracing.Debug("Invoke required");

                // It can happen, that the user closed the dialog, but the handle is not yet destroyed. While trying to invoke the functionprepareImportResult calls now, Form.Invoke waits forever on a disconnected handle.
                // Details see here: http://stackoverflow.com/questions/7166757/controlinvoke-fails-when-control-is-disposing
                if (IsHandleCreated)
                {
                    this.tracing.Debug("Invoking ModuleRepositoryOnPrepareImportCompleted");
                    // The re-entered call runs on the UI thread, where InvokeRequired is false, so
                    // it falls through to the processing below.
                    Invoke(new MethodInvoker(() => this.ModuleRepositoryOnPrepareImportCompleted(prepareImportResult)));
                }

                this.tracing.LeaveMethod();
                return;
            }

            // A Cancel click during a scan only requests cancellation; the form closes here, with
            // DialogResult.Cancel, once a null or canceled result arrives.
            if (prepareImportResult == null || prepareImportResult.Canceled)
            {
                this.tracing.Debug("Closing import form");

                DialogResult = DialogResult.Cancel;
                Close();
                this.tracing.LeaveMethod();
                return;
            }

            // Stored before the try so the ProcessedFiles check below and the later button
            // handlers can see it, even for a failed result.
            this.prepareResult = prepareImportResult;
            try
            {
                if (prepareImportResult.Success)
                {
                    // The search button can rerun the scan, so stale internal packages from the
                    // previous run are removed first.
                    this.internalPackages.Clear();
                    if (prepareImportResult.InstallablePackages != null)
                    {
                        var publicPackages = new List<IImportFileSupplement>();
                        foreach (var importFileSupplement in prepareImportResult.InstallablePackages)
                        {
                            var packageManifest = importFileSupplement.Package.PackageManifest;
                            // Internal packages are kept out of the tree, except those whose
                            // manifest Content is "EngineeringToolsEnvironment". Such a package
                            // ends up both in internalPackages and in the visible list.
                            if (this.PackageManager.IsInternalPackage(packageManifest))
                            {
                                this.internalPackages.Add(importFileSupplement.Package, importFileSupplement);
                                if (packageManifest.Content.Equals("EngineeringToolsEnvironment")) //is XBP package
                                {
                                    publicPackages.Add(importFileSupplement);
                                }
                            }
                            else
                            {
                                publicPackages.Add(importFileSupplement);
                            }
                        }
                        if (publicPackages.Any())
                        {
                            // The view file, when present, is applied to the tree before the
                            // packages are set.
                            if (this.prepareResult.PackageDictionaryViewFile != null && this.prepareResult.PackageDictionaryViewFile.Exists)
                            {
                                treeViewPackageImport.ImportView(this.prepareResult.PackageDictionaryViewFile);
                            }
                            treeViewPackageImport.SetPackages(publicPackages);
                            // Every visible package starts checked.
                            treeViewPackageImport.CheckAll(true);
                        }
                        else
                        {
                            // The search button hides this message again before it rescans.
                            this.textBoxNoPackages.Visible = true;
                        }

                        // Statistics are shown only when the result carries an
                        // installable-packages list.
                        this.EvaluateStatistics(this.prepareResult);
                        if (this.prepareResult.AccessDeniedForSomeFoldersorFiles)
                        {
                            MessageBox.Show(Resources.AccessIsDeniedForSomeFilesorFolders, Resources.WarningText, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                        }
                    }
                }
                else
                {
                    // A failed scan shows the repository's message in place of the statistics.
                    this.labelStatistics.Text = prepareImportResult.Message;
                    this.labelStatistics.Visible = true;
                }
            }
            finally
            {
                // In a finally block so the progress bar stops and Cancel returns to closing mode,
                // even if filling the tree or the statistics throws.
                this.toolStripLabelledProgressBar.Stop();
                this.prepareImport = false;
            }

            // Runs after both success and failure; Details becomes usable only when at least one
            // file was processed.
            if (this.prepareResult.ProcessedFiles.Count > 0)
            {
                this.buttonDetails.Enabled = true;
            }
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Builds three lines for processed files, installable packages and skipped files. For
        /// example, processed counts A→3 and B→1 sum to 4. That gives the plural text formatted
        /// with 4, followed by " (3 A, 1 B)".
        /// </summary>
        private void EvaluateStatistics(IPrepareImportResult prepareImportResult)
        {
            var builder = new StringBuilder();
            var foundFilesSum = 0;
            foreach (var entry in prepareImportResult.NumberOfProcessedFiles)
            {
                foundFilesSum += entry.Value;
            }

            // Exactly one file uses the singular text, which takes no count; zero uses the plural
            // text with 0 and no breakdown.
            if (foundFilesSum == 1)
            {
                builder.Append(Resources.PackageImportFoundFile);
            }
            else
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, Resources.PackageImportFoundFiles, foundFilesSum);
            }

            if (foundFilesSum > 0)
            {
                var extendedInfoBuilder = new StringBuilder();
                foreach (var entry in prepareImportResult.NumberOfProcessedFiles)
                {
                    // The first entry opens the parenthesis and each later entry is preceded by a
                    // comma.
                    extendedInfoBuilder.Append(extendedInfoBuilder.Length == 0 ? " (" : ", ");
                    extendedInfoBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0} {1}", entry.Value, entry.Key);
                }
                extendedInfoBuilder.Append(")");
                builder.Append(extendedInfoBuilder);
            }

            builder.AppendLine();
            // The installable count follows the same singular or plural rule but has no per-type
            // breakdown.
            if (prepareImportResult.NumberOfInstallablePackages == 1)
            {
                builder.Append(Resources.PackageImportInstallablePackage);
            }
            else
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, Resources.PackageImportInstallablePackages, prepareImportResult.NumberOfInstallablePackages);
            }

            builder.AppendLine();
            // Skipped files repeat the processed-files pattern: a sum, singular or plural text,
            // then a breakdown by key when the sum is positive.
            var skippedFilesSum = 0;
            foreach (var entry in prepareImportResult.NumberOfSkippedFiles)
            {
                skippedFilesSum += entry.Value;
            }

            if (skippedFilesSum == 1)
            {
                builder.Append(Resources.PackageImportSkippedFile);
            }
            else
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, Resources.PackageImportSkippedFiles, skippedFilesSum);
            }

            if (skippedFilesSum > 0)
            {
                var extendedInfoBuilder = new StringBuilder();
                foreach (var entry in prepareImportResult.NumberOfSkippedFiles)
                {
                    extendedInfoBuilder.Append(extendedInfoBuilder.Length == 0 ? " (" : ", ");
                    extendedInfoBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0} {1}", entry.Value, entry.Key);
                }
                extendedInfoBuilder.Append(")");
                builder.Append(extendedInfoBuilder);
            }
            this.labelStatistics.Text = builder.ToString();
            this.labelStatistics.Visible = true;
        }

        private void treeViewPackageImport_SelectedPackagesChanged(object sender, EventArgs e)
        {
            // Install and copy-hash are usable only while at least one package is checked.
            this.buttonInstall.Enabled = this.buttonCopyHashValues.Enabled = this.treeViewPackageImport.SelectedPackages.Count > 0;
        }

        private void buttonInstall_Click(object sender, EventArgs e)
        {
            // Checked packages come first, each with the file name from the tree's supplement, or
            // null when the tree has none for that manifest. Every internal package is then
            // appended.
            var importSelection = new ImportSelection();
            foreach (var package in SelectedPackages)
            {
                var fileSupplement = this.treeViewPackageImport.GetFileSupplement(package.PackageManifest);
                importSelection.Add(package, fileSupplement?.PackageFileName);
            }
            foreach (var internalPackage in internalPackages)
            {
                importSelection.Add(internalPackage.Key, internalPackage.Value?.PackageFileName);
            }
            
            // Carries the scan's view file into the selection along with the packages.
            importSelection.PackageDictionaryViewFile = this.prepareResult.PackageDictionaryViewFile;
            this.ImportSelection = importSelection;

            // buttonInstall has DialogResult.OK set in InitializeComponent, so the form closes
            // with OK.
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // The button is disabled so a second click cannot repeat the request, and the wait
            // cursor stays until the form closes.
            this.UseWaitCursor = true;
            this.buttonCancel.Enabled = false;
            this.toolStripLabelledProgressBar.Text = Resources.Cancelling;
            this.tracing.EnterMethod();
            // During a scan only cancellation is requested; the form then closes in the completion
            // callback when the canceled result arrives.
            if (this.prepareImport)
            {
                this.tracing.Debug("Cancelling import");
                this.ModuleRepository.CancelPrepareImport();
            }
            else
            {
                this.tracing.Debug("Closing import form");
                DialogResult = DialogResult.Cancel;
                Close();
            }
            this.tracing.LeaveMethod();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Object is disposed.")]
        private void buttonDetails_Click(object sender, EventArgs e)
        {
            // importDirectory is null for a zip source and is passed on as is.
            using (var importDetailsForm = new PackageImportDetailsForm(this.prepareResult.ProcessedFiles, importDirectory))
            {
                importDetailsForm.ShowDialog(this);
            }
        }

        private IModuleRepository ModuleRepository
        {
            // Resolved from SystemManager on first access and cached; the scan, the cancel path
            // and the failure handler share this instance.
            get { return this.moduleRepository ?? (this.moduleRepository = SystemManager.GetService<IModuleRepository>()); }
        }

        private void buttonSearch_Click(object sender, EventArgs e)
        {
            // A rescan always includes subfolders. The button is disabled afterwards and nothing
            // here re-enables it.
            this.includeSubFolders = true;
            this.textBoxNoPackages.Visible = false;
            StartSearchPackageFiles();
            this.buttonSearch.Enabled = false;
        }

        private void buttonCopyHashValues_Click(object sender, EventArgs e)
        {
            // The command receives the whole scan result and the currently checked packages, and
            // ProgressForm runs it with this form as owner.
            var copyHashValuesCommand = new CopyHashValuesCommand(this.prepareResult, treeViewPackageImport.SelectedPackages);
            var progressForm = new ProgressForm(copyHashValuesCommand, null);
            progressForm.Start(this);
        }

        /// <summary>
        /// Designer layout: resources supply texts and positions, and the event handlers are wired
        /// here. ControlBox is false, so the title bar has no close box, and the form closes
        /// through Install, Cancel or the completion callback.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(PackageImportForm));
            this.label2 = new Label();
            this.buttonInstall = new Button();
            this.buttonCancel = new Button();
            this.label1 = new Label();
            this.statusStrip = new StatusStrip();
            this.toolStripLabelledProgressBar = new ToolStripLabelledProgressBar();
            this.textBoxNoPackages = new TextBox();
            this.buttonDetails = new Button();
            this.labelStatistics = new Label();
            this.labelImportDirectory = new FileSystemLabel();
            this.treeViewPackageImport = new TreeViewPackageImport();
            this.buttonSearch = new Button();
            this.buttonCopyHashValues = new Button();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // buttonInstall
            // 
            resources.ApplyResources(this.buttonInstall, "buttonInstall");
            this.buttonInstall.DialogResult = DialogResult.OK;
            this.buttonInstall.Name = "buttonInstall";
            this.buttonInstall.UseVisualStyleBackColor = true;
            this.buttonInstall.Click += new EventHandler(this.buttonInstall_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new ToolStripItem[] { this.toolStripLabelledProgressBar });
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            // 
            // toolStripLabelledProgressBar
            // 
            this.toolStripLabelledProgressBar.Name = "toolStripLabelledProgressBar";
            resources.ApplyResources(this.toolStripLabelledProgressBar, "toolStripLabelledProgressBar");
            this.toolStripLabelledProgressBar.Style = ProgressBarStyle.Continuous;
            // 
            // textBoxNoPackages
            // 
            resources.ApplyResources(this.textBoxNoPackages, "textBoxNoPackages");
            this.textBoxNoPackages.Name = "textBoxNoPackages";
            this.textBoxNoPackages.ReadOnly = true;
            // 
            // buttonDetails
            // 
            resources.ApplyResources(this.buttonDetails, "buttonDetails");
            this.buttonDetails.Name = "buttonDetails";
            this.buttonDetails.UseVisualStyleBackColor = true;
            this.buttonDetails.Click += new EventHandler(this.buttonDetails_Click);
            // 
            // labelStatistics
            // 
            resources.ApplyResources(this.labelStatistics, "labelStatistics");
            this.labelStatistics.Name = "labelStatistics";
            // 
            // labelImportDirectory
            // 
            resources.ApplyResources(this.labelImportDirectory, "labelImportDirectory");
            this.labelImportDirectory.FileSystemInfo = null;
            this.labelImportDirectory.Name = "labelImportDirectory";
            // 
            // treeViewPackageImport
            // 
            resources.ApplyResources(this.treeViewPackageImport, "treeViewPackageImport");
            this.treeViewPackageImport.Name = "treeViewPackageImport";
            this.treeViewPackageImport.PackageDictionary = null;
            this.treeViewPackageImport.ShowNodeToolTips = true;
            this.treeViewPackageImport.Sorted = true;
            this.treeViewPackageImport.SelectedPackagesChanged += new EventHandler<EventArgs>(this.treeViewPackageImport_SelectedPackagesChanged);
            // 
            // buttonSearch
            // 
            resources.ApplyResources(this.buttonSearch, "buttonSearch");
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Click += new EventHandler(this.buttonSearch_Click);
            // 
            // buttonCopyHashValues
            // 
            resources.ApplyResources(this.buttonCopyHashValues, "buttonCopyHashValues");
            this.buttonCopyHashValues.Name = "buttonCopyHashValues";
            this.buttonCopyHashValues.UseVisualStyleBackColor = true;
            this.buttonCopyHashValues.Click += new EventHandler(this.buttonCopyHashValues_Click);
            // 
            // PackageImportForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ControlBox = false;
            this.Controls.Add(this.buttonCopyHashValues);
            this.Controls.Add(this.buttonSearch);
            this.Controls.Add(this.labelStatistics);
            this.Controls.Add(this.buttonDetails);
            this.Controls.Add(this.textBoxNoPackages);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.labelImportDirectory);
            this.Controls.Add(this.treeViewPackageImport);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonInstall);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.label1);
            this.Name = "PackageImportForm";
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.PackageImportForm_Load);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
