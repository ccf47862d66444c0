/*
 * Drives the diagnostics window: on Start it collects a new report on a BackgroundWorker, and on
 * Load or from a command-line path it opens a saved report, then shows one tab per section. The
 * report, the sections manager and the progress manager come from a MEF container built over the
 * sections assembly, and they are shared by all handlers. Every action that changes the report
 * state ends with UpdateFormTitle, so the caption shows the report's file name or "New". Tab pages
 * are filled lazily: a section's control is created only when its tab is first selected.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.EASYPCDiagnostics.Properties;
using Lanrovel.EASYPCDiagnostics.Report;
using Lanrovel.EASYPCDiagnostics.Sections;
using Lanrovel.Engineering.GuiSupport.Contracts.Services;
using Lanrovel.SignatureVerification;
using Lanrovel.Engineering;

namespace Lanrovel.EASYPCDiagnostics
{
    public partial class EasyPCDiagnosticsMainForm : Form
    {
        /// <summary>
        /// Supplies the sections whose data is retrieved or loaded and whose controls fill the tab
        /// pages.
        /// </summary>
        private readonly SectionsManager sectionsManager;
        /// <summary>
        /// The single report object; its HasReport and ReportFile drive the Save button and the
        /// title suffix.
        /// </summary>
        private readonly DiagnosticsReport diagnosticsReport;
        /// <summary>
        /// Set to InProgress on Start and to Completed when the worker ends; it is written to the
        /// log at the end of each run.
        /// </summary>
        private OperationStatus startOperation;
        private readonly ProgressManager progressManager;
        /// <summary>
        /// Folder last used in a save or load dialog, so the next dialog opens there; it starts as
        /// the user's Documents folder.
        /// </summary>
        private string lastFilePath;
        private string currentUser;
        private string currentCompany;
        /// <summary>
        /// Base caption, built once by UpdateFormTitle and reused on every later call.
        /// </summary>
        private string productTitle;
        /// <summary>
        /// Full path of a report passed on the command line; empty means none, and MainForm_Shown
        /// then does nothing.
        /// </summary>
        private readonly string commandLineReportName = string.Empty;
        /// <summary>
        /// Fallback folder for the save dialog when lastFilePath no longer exists.
        /// </summary>
        private readonly string defaultReportPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

        [ExcludeFromCodeCoverage]
        public EasyPCDiagnosticsMainForm(string reportName)
        {
            commandLineReportName = reportName;

            // The container scans only the assembly that holds SectionsManager, so every export
            // requested here must live in that assembly.
            CompositionContainer container = new CompositionContainer(new AssemblyCatalog(typeof(SectionsManager).Assembly));
            sectionsManager = container.GetExportedValue<SectionsManager>();
            diagnosticsReport = container.GetExportedValue<DiagnosticsReport>();
            // Diagnostics report and sectionsmanager must be created before this point because other parts will use this object in Componentinittialization
            InitializeComponent();
            // Must follow InitializeComponent, because progressControl is only created there and
            // Initialize subscribes it to this manager's ProgressChanged event.
            progressManager = container.GetExportedValue<ProgressManager>();
            progressControl.Initialize(progressManager);
            lastFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        }

        [ExcludeFromCodeCoverage]
        private void ReadCurrentUserAndCompany()
        {
            currentCompany = "";
            currentUser = "";
            using (WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent())
            {
                if (windowsIdentity != null) currentUser = windowsIdentity.Name;
                currentUser = currentUser.Split('\\').Last();
            }
        }

        [ExcludeFromCodeCoverage]
        private void btnStart_Click(object sender, EventArgs e)
        {
            // Clears any open report before collecting, so a failed run leaves no report and Save
            // stays disabled.
            diagnosticsReport.CloseReport(); // if an error occurs opening a report, no report is open
            UpdateFormTitle();
            progressControl.Visible = true;
            tabControlSections.Visible = false;
            startOperation = OperationStatus.InProgress;
            
            btnStart.Enabled = false;
            btnLoad.Enabled = false;
            btnSave.Enabled = false;
            // While the worker runs, btnClose acts as Cancel; btnClose_Click checks IsBusy to
            // decide between cancelling and closing.
            btnClose.Text = Resources.Cancel;
            backgroundWorkerRetrieveData.RunWorkerAsync();
        }

        [ExcludeFromCodeCoverage]
        private void backgroundWorkerRetrieveData_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; the worker and its event args are passed on so section
            // retrieval can report progress and take note of cancellation.
            diagnosticsReport.CreateReport();
            sectionsManager.RetrieveData(backgroundWorkerRetrieveData, e);
        }

        [ExcludeFromCodeCoverage]
        private void backgroundWorkerRetrieveData_ProgressChanged( object sender, ProgressChangedEventArgs e ) { }

        [ExcludeFromCodeCoverage]
        private void backgroundWorkerRetrieveData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // BackgroundWorker raises this on the UI thread, so the buttons and tabs can be
            // changed here directly.
            startOperation = OperationStatus.Completed;

            if (e.Cancelled)
            {
                // On cancel or error the progress message is replaced and the report closed, so
                // HasReport is false below and the progress panel stays visible with that message.
                progressManager.Reset(Resources.OperationCancelledByUser);
                diagnosticsReport.CloseReport();
            }
            else if (e.Error != null )
            {
                progressManager.Reset(Resources.OperationCancelledDueToError);
                diagnosticsReport.CloseReport();
            }

            btnStart.Enabled = true;
            btnLoad.Enabled = true;
            // Undoes the disable done by btnClose_Click while a cancel was pending.
            btnClose.Enabled = true;
            btnClose.Text = Resources.Close;
            UpdateFormTitle();

            if (diagnosticsReport.HasReport)
            {
                btnSave.Enabled = true;
                progressControl.Visible = false;
                tabControlSections.Visible = true;
                UpdateTabpages();
            }
            else
            {
                // if we've no report, then we should disable Save button
                btnSave.Enabled = false;
            }
              EasyPCDiagnosticsLogger.Log("End of the Report Operation Status:" + startOperation + DateTime.Now.ToLocalTime(), EasyPCDiagnosticsLogType.Information);
        }

        [ExcludeFromCodeCoverage]
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (lastFilePath != null && Directory.Exists(lastFilePath))
                {
                    saveFileDialog.InitialDirectory = lastFilePath;
                }
                else
                {
                    saveFileDialog.InitialDirectory = defaultReportPath;
                }
                
                // Suggests a name such as "RPT _user1.zip" when the company is empty.
                string fileName = string.Format(CultureInfo.InvariantCulture,"RPT {0}_{1}.zip", currentCompany, currentUser);
                saveFileDialog.FileName = fileName;
                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        string selectedFileName = saveFileDialog.FileName;
                        if (selectedFileName != null)
                        {
                            // Remembers the chosen folder so the next save or load dialog starts
                            // there.
                            if (lastFilePath != Path.GetDirectoryName(selectedFileName))
                            {
                                lastFilePath = Path.GetDirectoryName(selectedFileName);
                            }

                            diagnosticsReport.Save(new FileInfo(saveFileDialog.FileName));
                        }
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                        UpdateFormTitle();
                    }
                    // Reached only when the dialog returns OK and Save did not throw; any
                    // exception is just logged, with no message box.
                    MessageBox.Show(Resources.SaveReportSucccessfulMessage, Resources.SaveReportTitle);
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        [ExcludeFromCodeCoverage]
        private void btnLoad_Click(object sender, EventArgs e)
        {
            try
            {
                // The current report is closed before the dialog opens, so cancelling the dialog
                // or a failed load leaves no report shown.
                diagnosticsReport.CloseReport();
                UpdateFormTitle();
                openFileDialog.InitialDirectory = lastFilePath;
                
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    if (lastFilePath != Path.GetDirectoryName(openFileDialog.FileName))
                    {
                        lastFilePath = Path.GetDirectoryName(openFileDialog.FileName);
                        openFileDialog.InitialDirectory = lastFilePath;
                    }

                    if (!diagnosticsReport.Load(new FileInfo(openFileDialog.FileName)))
                    {
                        // A false return, unlike a thrown exception, also hides the tabs and the
                        // progress panel.
                        MessageBox.Show(this, Resources.ReportLoadFailed, Resources.Error);
                        btnSave.Enabled = false;
                        progressControl.Visible = false;
                        tabControlSections.Visible = false;
                    }
                    else
                    {
                        // Each section reads its part from the loaded report before the tabs are
                        // built.
                        foreach (var section in sectionsManager.Sections)
                        {
                            section.LoadSectionData();
                        }

                        tabControlSections.Visible = true;
                        // A loaded report already lives in a file, so Save stays disabled.
                        btnSave.Enabled = false;
                        UpdateTabpages();
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(this, Resources.ReportLoadFailed, Resources.Error);
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
            finally
            {
               UpdateFormTitle();
            }
        }

        [ExcludeFromCodeCoverage]
        private void UpdateTabpages()
        {
            // Pages are rebuilt from scratch in section Index order each time a report is shown.
            tabControlSections.TabPages.Clear();
            foreach (SectionBase section in sectionsManager.Sections.OrderBy(section => section.Index))
        {
                if (diagnosticsReport.IsSectionAvailable(section.ReportSectionName))
                {
                    // The section is kept in Tag and the page is left without controls;
                    // tabControlSections_Selected creates the real control on first selection.
                    TabPage tabPage = new TabPage(section.DisplayName) { Tag = section };
                    tabControlSections.TabPages.Add(tabPage);
                }
                else
                {
                    TabPage tabPage = new TabPage(section.DisplayName);
                    tabControlSections.TabPages.Add(tabPage);
                    // An unavailable section gets a placeholder; since the page then has a
                    // control, tabControlSections_Selected never adds a section control to it.
                    tabPage.Controls.Add(new EmptySectionControl() { Dock = DockStyle.Fill });
                }
            }

            if (tabControlSections.TabPages.Count > 0)
            {
                // Called directly for the first page, because rebuilding the pages selects page 0
                // without a selection change, and its content would otherwise stay empty.
                tabControlSections_Selected(tabControlSections, new TabControlEventArgs(tabControlSections.TabPages[0], 0, TabControlAction.Selected));
            }
        }

        [ExcludeFromCodeCoverage]
        private void tabControlSections_Selected(object sender, TabControlEventArgs e)
        {
            TabPage tabPage = e.TabPage;
            try
            {
                // Only an empty page is filled, so reselecting a tab never adds its section
                // control a second time.
                if (tabPage != null && tabPage.Controls.Count == 0)
                {
                    SectionBase sectionBase = tabPage.Tag as SectionBase;
                    if (sectionBase != null)
                    {
                        Control sectionControl = sectionBase.SectionControl;
                        sectionControl.Dock = DockStyle.Fill;
                        tabPage.Controls.Add(sectionControl);
                    }
                }
            }
            catch (Exception exception)
            {
                // A section control that fails to build is logged, and its tab stays blank.
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        [ExcludeFromCodeCoverage]
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Must run before any save, since the suggested file name uses currentUser and
            // currentCompany.
            ReadCurrentUserAndCompany();

            startOperation = OperationStatus.NotStarted;
            UpdateFormTitle();
        }

        [ExcludeFromCodeCoverage]
        private void btnClose_Click(object sender, EventArgs e)
        {
            // While collecting, the first click asks the worker to stop and keeps the form open;
            // the completed handler later enables this button again as Close.
            if (backgroundWorkerRetrieveData != null && backgroundWorkerRetrieveData.IsBusy)
            {
                if (backgroundWorkerRetrieveData.WorkerSupportsCancellation)
                {
                    backgroundWorkerRetrieveData.CancelAsync();   
                    progressManager.Reset(Resources.CancelInProgress);
                    btnClose.Enabled = false;
                    return; // dont close the form
                }
            }

            try
            {
                // Temporary files are removed before closing; a failure is logged and does not
                // stop the close.
                EasyPCDiagnosticUtility.ClearFolder(new DirectoryInfo(EasyPCDiagnosticUtility.EasyPCDiagnosticTempFolder.FullName));
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }

            // close the form
            Close();
        }

        [ExcludeFromCodeCoverage]
        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Runs after the form is visible, so the failure message has the main window as owner.
            if (!string.IsNullOrEmpty(commandLineReportName))
            {
                bool loaded;
                try
                {
                    // Load can return false or throw; both cases lead to the same message and
                    // leave the tabs hidden.
                    loaded = diagnosticsReport.Load(new FileInfo(commandLineReportName));
                }
                catch (Exception exception)
                {
                    EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                    loaded = false;
                }
                if (!loaded)
                {
                    MessageBox.Show(this, Resources.ReportLoadFailed, Resources.ReportLoadFailedTitle);
                    return;
                }
                foreach (var section in sectionsManager.Sections)
                {
                    section.LoadSectionData();
                }
                tabControlSections.Visible = true;
                  
                UpdateTabpages();
                UpdateFormTitle();
                btnSave.Enabled = false;
            }
        }

        [ExcludeFromCodeCoverage]
        private void UpdateFormTitle()
        {
            // The base title needs the product signature state and the GUI support service, so it
            // is built only on first use and cached.
            if (productTitle == null)
            {
                Version version = GetType().Assembly.GetName().Version;
                FileInfo executableFile = new FileInfo(Application.ExecutablePath);
                ProductState productState = new ProductSignatureV2(executableFile.Directory).GetProductState("EASY PC Diagnostics", version.Revision);
                IGuiSupport guiSupport = SystemManager.GetService<IGuiSupport>();

                string title = Resources.FormTitle;
                // A non-empty title from the OEM settings replaces the resource title.
                if (OEMSettings.HasOEMSettings && !string.IsNullOrEmpty(OEMSettings.PCDiagnosticToolTitle))
                {
                    title = OEMSettings.PCDiagnosticToolTitle;
                }
                productTitle = guiSupport.GetApplicationTitle(title, version, productState);
            }

            var formTitle = new StringBuilder(productTitle);
            // Suffix rule: a report with a file shows " - " and the file name, a collected unsaved
            // report shows " - New", and with no report the base title stands alone.
            if (diagnosticsReport.HasReport)
            {
                if (diagnosticsReport.ReportFile != null)
                {
                    formTitle.AppendFormat(CultureInfo.InvariantCulture, " - {0}", diagnosticsReport.ReportFile.Name);
                }
                else
                {
                    formTitle.AppendFormat(CultureInfo.InvariantCulture, " - {0}", Resources.New);
                }
            }
            Text = formTitle.ToString();
        }

        private void EasyPCDiagnosticsMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing the form always closes the report; the null check covers a constructor that
            // failed before the report was created.
            diagnosticsReport?.CloseReport();
        }


    }
}
