/*
 * Shows the choices for opening a project that the running installation cannot fully serve:
 * switching to another installation, installing or updating the missing add-ons, or creating a new
 * installation. Initialize fills the add-on list and the installation combo box from an
 * InspectionPromptContext and decides which options are enabled. The Load handler then preselects
 * one option. The OK handler runs the checked action through InstallerAPI.InstallerService, and
 * that action ends the process. A temp file listing missing plugins may be written by Initialize;
 * it is deleted when the form closes.
 */
using ELREVIA.InstallerIntegration.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Msg.Win32;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.InstallerIntegration
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_elrevia_modularization.htm")]
    public class OpenProjectDialog : Form
    {
        /// <summary>
        /// Set only by Initialize and read later by UpdateStates and the action methods, so
        /// Initialize must run before the form loads or those reads hit null.
        /// </summary>
        private InspectionPromptContext _context;
        /// <summary>
        /// Temp file path, set only when the context reports missing plugins; it stays null
        /// otherwise, which OnFormClosed checks before deleting.
        /// </summary>
        private string _missingPluginsFile;
        private IContainer components;
        private Button _btnCancel;
        private Button _bnOK;
        private Label _lbHeader;
        private RadioButton _rbUseOtherInstallation;
        private RadioButton _rbDownloadNewInstallation;
        private RadioButton _rbContinue;
        private Label _lbSuitableInstallations;
        private Panel _addOnPanel;
        private Panel _selectionPanel;
        private Label _lbContinue;
        private Label _lbDownloadNewInstallation;
        private Label _lbSupplementInstallation;
        private RadioButton _rbInstallOrUpdateAddon;
        private ComboBox _cbOtherInstallations;
        private ListView _lvAddOn;
        private ColumnHeader _chAddOn;
        private ColumnHeader _chAction;
        private ErrorProvider _errorProviderInstallAddOns;
        private ErrorProvider _errorProviderDownload;
        /// <summary>
        /// Filled in name order by Initialize and handed as a whole to InstallAddOns when that
        /// option is confirmed.
        /// </summary>
        private IList<IAddOnInformation> _necessaryAddons = new List<IAddOnInformation>();

        public OpenProjectDialog()
        {
            InitializeComponent();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            // The path is kept even when writing the file failed in Initialize, so the Exists
            // check guards the delete.
            if (!string.IsNullOrEmpty(_missingPluginsFile) && AuthFile.Exists(_missingPluginsFile))
            {
                AuthFile.Delete(_missingPluginsFile);
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null context. Later steps override earlier Enabled
        /// settings, so their order matters.
        /// </summary>
        public void Initialize(InspectionPromptContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            _context = context;

            bool hasMissingAddOn = false;

            // Sorting by Name gives the list rows and the add-on list passed to the installer the
            // same alphabetical order.
            foreach (IAddOnInformation addOn in context.MissingAddOns.OrderBy(p => p.Name))
            {
                _necessaryAddons.Add(addOn);
                _lvAddOn.Items.Add(new ListViewItem(new[]
                {
                    addOn.ToString(),
                    addOn.Action
                }));

                hasMissingAddOn = true;
            }

            // With any missing add-on the header explains that; otherwise it says the installation
            // is too old, formatted with the profile name.
            _lbHeader.Text = hasMissingAddOn
                ? Strings.Header_Missing_AddOn
                : string.Format(Strings.Header_Installation_Too_Old_2, context.ProfileName);

            _rbInstallOrUpdateAddon.Enabled = hasMissingAddOn;

            // Stays disabled when the context has no candidates, and becomes enabled as soon as
            // one is added.
            _rbUseOtherInstallation.Enabled = false;
            foreach (IInstallation otherInstallation in context.InstallationCandidates)
            {
                _cbOtherInstallations.Items.Add(new InstallationItem(otherInstallation));
                _rbUseOtherInstallation.Enabled = true;
            }

            _rbDownloadNewInstallation.Enabled = _context.CanCreateInstallation;

            // An add-on counts only if it implements IAddOnInformation2 with ActionType Update or
            // Downgrade; one such add-on is enough to disable the install option even when others
            // only need installing.
            if (_context.MissingAddOns.Any(addOn => (addOn is IAddOnInformation2 addOn2 && addOn2.ActionType == AddOnAction.Update)
                                                   || (addOn is IAddOnInformation2 otherAddOn && otherAddOn.ActionType == AddOnAction.Downgrade)))
            {
                // In case there is a single profile that has to be updated, we need to create
                // a new installation
                _rbInstallOrUpdateAddon.Enabled = false;
            }

            // The count is 0 when MissingPlugins is null. Example: three missing plugins disable
            // both options and put error icons beside them, with messages formatted with 3.
            int count = _context.MissingPlugins?.Count() ?? 0;
            if (count > 0 && _context.MissingPlugins != null)
            {
                // Runs after the earlier enable steps, so missing plugins always win over them.
                _rbDownloadNewInstallation.Enabled = _rbInstallOrUpdateAddon.Enabled = false;
                _errorProviderDownload.SetError(_rbDownloadNewInstallation,
                    string.Format(Strings.NewInstallationNotSupported, count));
                _errorProviderInstallAddOns.SetError(_rbInstallOrUpdateAddon,
                    string.Format(Strings.InstallingAddOnsNotSupported, count));

                _missingPluginsFile = ((IEngine8)APEnvironment.Engine).TemporaryFileService
                    .GetTempFile("ProjectInspection", "missing.plugins");
                // Writes one plugin per line using each plugin's ToString.
                try
                {
                    var missingPluginsAsStrings = _context.MissingPlugins.Select(p => p.ToString()).ToList();
                    AuthFile.WriteAllLines(_missingPluginsFile, missingPluginsAsStrings);
                }
                catch
                {
                    // ignore all exceptions here and just don't provide the additional information
                }
            }
        }

        /// <summary>
        /// Preselects the first other installation when there is one. Without candidates, the
        /// new-installation option is preselected only when no add-ons are missing and it is
        /// enabled; otherwise no option is checked.
        /// </summary>
        private void UpdateStates()
        {
            // Any missing add-on blocks the automatic choice of a new installation below, leaving
            // the user to pick.
            bool projectHasRequirements = _context.MissingAddOns.Any();

            if (_cbOtherInstallations.Items.Count > 0)
            {
                // In case there are other installations we make these the default selection.
                _rbUseOtherInstallation.Enabled = true;
                // Selecting the first entry ensures that confirming this option finds an
                // InstallationItem in SelectedItem.
                _cbOtherInstallations.SelectedIndex = 0;
                _rbUseOtherInstallation.Checked = true;
            }
            else
            {
                _rbUseOtherInstallation.Enabled = false;
                _cbOtherInstallations.Enabled = false;

                if (!projectHasRequirements && _rbDownloadNewInstallation.Enabled)
                {
                    _rbDownloadNewInstallation.Checked = true;
                }
            }

            // Columns are sized here as well as on Resize, because the panel has its final width
            // only once the form loads.
            AdjustListViewcolumns();
        }

        private void OpenProjectDialog_Load(object sender, EventArgs e)
        {
            UpdateStates();
        }

        private void OpenProjectDialog_Resize(object sender, EventArgs e)
        {
            AdjustListViewcolumns();
        }

        /// <summary>
        /// Splits the parent panel's width evenly over the two columns. Example: a width of 402
        /// gives (402 − 2) / 2 − 1 = 199 per column.
        /// </summary>
        private void AdjustListViewcolumns()
        {
            int width = (_lvAddOn.Parent.Width - 2) / _lvAddOn.Columns.Count - 1;
            foreach (ColumnHeader columnHeader in _lvAddOn.Columns)
            {
                columnHeader.Width = width;
            }
        }

        private void bnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Set before the action runs, so a thrown exception still leaves the result as OK
                // when Close runs.
                DialogResult = DialogResult.OK;

                // Only the first checked option in this order runs. With none of these checked,
                // for example _rbContinue, no action runs and the dialog just closes.
                if (_rbUseOtherInstallation.Checked)
                {
                    // When nothing is selected in the combo box, no installation is started.
                    if (_cbOtherInstallations.SelectedItem is InstallationItem installationItem)
                    {
                        LaunchSelectedInstallation(installationItem.Installation);
                    }
                }
                else if (_rbInstallOrUpdateAddon.Checked)
                {
                    InstallAddOns(_necessaryAddons);
                }
                else if (_rbDownloadNewInstallation.Checked)
                {
                    CreateNewInstallation();
                }
            }
            catch (Exception ex)
            {
                // Note: we cannot throw here as otherwise the message gets just lost on the .NET
                // level due to the event handler situation. So better log it and inform the user...
                APEnvironment.MessageService.Error(ex.Message, "InstallerIntegrationOKClick");
            }

            // Reached only when no action ran or the action threw, since each action method ends
            // the process with Environment.Exit.
            Close();
        }

        /// <summary>
        /// Passes the context's regular start-arguments callback along with the add-ons, then
        /// terminates the process with exit code 0.
        /// </summary>
        private void InstallAddOns(IList<IAddOnInformation> necessaryAddons)
        {
            InstallerAPI.InstallerService.InternalInstallAddOns(necessaryAddons,
                _context.CreateRegularStartArgsCallback());
            Environment.Exit(0);
        }

        /// <summary>
        /// Builds a fixed installation from all of the context's requirements, its profile name and
        /// its installation name, then exits the process.
        /// </summary>
        private void CreateNewInstallation()
        {
            InstallerAPI.InstallerService.CreateFixedInstallation(_context.All, _context.ProfileName,
                _context.CreateRegularStartArgsCallback(), _context.InstallationName, null);
            Environment.Exit(0);
        }

        /// <summary>
        /// Starts the chosen installation with arguments from the context's callback, then exits
        /// this process.
        /// </summary>
        private void LaunchSelectedInstallation(IInstallation selectedInstallation)
        {
            InstallerAPI.InstallerService.Start(_context.CreateInstallationStartArgsCallback(selectedInstallation));
            Environment.Exit(0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(OpenProjectDialog));
            _btnCancel = new Button();
            _bnOK = new Button();
            _lbHeader = new Label();
            _rbUseOtherInstallation = new RadioButton();
            _rbDownloadNewInstallation = new RadioButton();
            _rbContinue = new RadioButton();
            _lbSuitableInstallations = new Label();
            _addOnPanel = new Panel();
            _lvAddOn = new ListView();
            _chAddOn = new ColumnHeader();
            _chAction = new ColumnHeader();
            _selectionPanel = new Panel();
            _lbContinue = new Label();
            _lbDownloadNewInstallation = new Label();
            _lbSupplementInstallation = new Label();
            _rbInstallOrUpdateAddon = new RadioButton();
            _cbOtherInstallations = new ComboBox();
            _errorProviderInstallAddOns = new ErrorProvider(components);
            _errorProviderDownload = new ErrorProvider(components);
            _addOnPanel.SuspendLayout();
            _selectionPanel.SuspendLayout();
            ((ISupportInitialize)_errorProviderInstallAddOns).BeginInit();
            ((ISupportInitialize)_errorProviderDownload).BeginInit();
            SuspendLayout();
            // 
            // _btnCancel
            // 
            resources.ApplyResources(_btnCancel, "_btnCancel");
            _btnCancel.DialogResult = DialogResult.Cancel;
            _btnCancel.Name = "_btnCancel";
            _btnCancel.UseVisualStyleBackColor = true;
            // 
            // _bnOK
            // 
            resources.ApplyResources(_bnOK, "_bnOK");
            _bnOK.Name = "_bnOK";
            _bnOK.UseVisualStyleBackColor = true;
            _bnOK.Click += bnOK_Click;
            // 
            // _lbHeader
            // 
            resources.ApplyResources(_lbHeader, "_lbHeader");
            _lbHeader.Name = "_lbHeader";
            // 
            // _rbUseOtherInstallation
            // 
            resources.ApplyResources(_rbUseOtherInstallation, "_rbUseOtherInstallation");
            _rbUseOtherInstallation.Name = "_rbUseOtherInstallation";
            _rbUseOtherInstallation.TabStop = true;
            _rbUseOtherInstallation.UseVisualStyleBackColor = true;
            // 
            // _rbDownloadNewInstallation
            // 
            resources.ApplyResources(_rbDownloadNewInstallation, "_rbDownloadNewInstallation");
            _rbDownloadNewInstallation.Name = "_rbDownloadNewInstallation";
            _rbDownloadNewInstallation.TabStop = true;
            _rbDownloadNewInstallation.UseVisualStyleBackColor = true;
            // 
            // _rbContinue
            // 
            resources.ApplyResources(_rbContinue, "_rbContinue");
            _rbContinue.Name = "_rbContinue";
            _rbContinue.TabStop = true;
            _rbContinue.UseVisualStyleBackColor = true;
            // 
            // _lbSuitableInstallations
            // 
            resources.ApplyResources(_lbSuitableInstallations, "_lbSuitableInstallations");
            _lbSuitableInstallations.ForeColor = SystemColors.ControlDarkDark;
            _lbSuitableInstallations.Name = "_lbSuitableInstallations";
            // 
            // _addOnPanel
            // 
            resources.ApplyResources(_addOnPanel, "_addOnPanel");
            _addOnPanel.Controls.Add(_lvAddOn);
            _addOnPanel.Name = "_addOnPanel";
            // 
            // _lvAddOn
            // 
            resources.ApplyResources(_lvAddOn, "_lvAddOn");
            _lvAddOn.Columns.AddRange(new[] { _chAddOn, _chAction });
            _lvAddOn.HideSelection = false;
            _lvAddOn.Name = "_lvAddOn";
            _lvAddOn.UseCompatibleStateImageBehavior = false;
            _lvAddOn.View = View.Details;
            // 
            // _chAddOn
            // 
            resources.ApplyResources(_chAddOn, "_chAddOn");
            // 
            // _chAction
            // 
            resources.ApplyResources(_chAction, "_chAction");
            // 
            // _selectionPanel
            // 
            resources.ApplyResources(_selectionPanel, "_selectionPanel");
            _selectionPanel.Controls.Add(_lbContinue);
            _selectionPanel.Controls.Add(_lbDownloadNewInstallation);
            _selectionPanel.Controls.Add(_lbSupplementInstallation);
            _selectionPanel.Controls.Add(_rbInstallOrUpdateAddon);
            _selectionPanel.Controls.Add(_cbOtherInstallations);
            _selectionPanel.Controls.Add(_rbUseOtherInstallation);
            _selectionPanel.Controls.Add(_rbDownloadNewInstallation);
            _selectionPanel.Controls.Add(_lbSuitableInstallations);
            _selectionPanel.Controls.Add(_rbContinue);
            _selectionPanel.Name = "_selectionPanel";
            // 
            // _lbContinue
            // 
            resources.ApplyResources(_lbContinue, "_lbContinue");
            _lbContinue.ForeColor = SystemColors.ControlDarkDark;
            _lbContinue.Name = "_lbContinue";
            // 
            // _lbDownloadNewInstallation
            // 
            resources.ApplyResources(_lbDownloadNewInstallation, "_lbDownloadNewInstallation");
            _lbDownloadNewInstallation.ForeColor = SystemColors.ControlDarkDark;
            _lbDownloadNewInstallation.Name = "_lbDownloadNewInstallation";
            // 
            // _lbSupplementInstallation
            // 
            resources.ApplyResources(_lbSupplementInstallation, "_lbSupplementInstallation");
            _lbSupplementInstallation.ForeColor = SystemColors.ControlDarkDark;
            _lbSupplementInstallation.Name = "_lbSupplementInstallation";
            // 
            // _rbInstallOrUpdateAddon
            // 
            resources.ApplyResources(_rbInstallOrUpdateAddon, "_rbInstallOrUpdateAddon");
            _rbInstallOrUpdateAddon.Name = "_rbInstallOrUpdateAddon";
            _rbInstallOrUpdateAddon.TabStop = true;
            _rbInstallOrUpdateAddon.UseVisualStyleBackColor = true;
            // 
            // _cbOtherInstallations
            // 
            resources.ApplyResources(_cbOtherInstallations, "_cbOtherInstallations");
            _cbOtherInstallations.FormattingEnabled = true;
            _cbOtherInstallations.Name = "_cbOtherInstallations";
            // 
            // _errorProviderInstallAddOns
            // 
            _errorProviderInstallAddOns.ContainerControl = this;
            // 
            // _errorProviderDownload
            // 
            _errorProviderDownload.ContainerControl = this;
            // 
            // OpenProjectDialog
            // 
            AcceptButton = _bnOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _btnCancel;
            Controls.Add(_selectionPanel);
            Controls.Add(_addOnPanel);
            Controls.Add(_lbHeader);
            Controls.Add(_bnOK);
            Controls.Add(_btnCancel);
            Name = "OpenProjectDialog";
            ShowIcon = false;
            Load += OpenProjectDialog_Load;
            Resize += OpenProjectDialog_Resize;
            _addOnPanel.ResumeLayout(false);
            _selectionPanel.ResumeLayout(false);
            _selectionPanel.PerformLayout();
            ((ISupportInitialize)_errorProviderInstallAddOns).EndInit();
            ((ISupportInitialize)_errorProviderDownload).EndInit();
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// The combo box shows each item's ToString, for example "Name (Profile)", and the OK handler
    /// reads the installation back from the selected item.
    /// </summary>
    internal class InstallationItem
    {
        internal readonly IInstallation Installation;

        internal InstallationItem(IInstallation installation)
        {
            Installation = installation;
        }

        public override string ToString()
        {
            return Installation.Name + " (" + Installation.Profile + ")";
        }
    }
}
