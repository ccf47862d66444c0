namespace PELTELOR.ElreVia.PackageManagementUI
{
    partial class InstallationWizardDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallationWizardDialog));
            System.Windows.Forms.Label label1;
            System.Windows.Forms.Label label2;
            System.Windows.Forms.Label label7;
            System.Windows.Forms.Label _installationFinishedLabel;
            System.Windows.Forms.GroupBox groupBox1;
            System.Windows.Forms.Label label4;
            this._componentDescriptionLabel = new System.Windows.Forms.Label();
            this._customizedSetupDescriptionLabel = new System.Windows.Forms.Label();
            this._licenseAgreementPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._cbShowDetails = new System.Windows.Forms.CheckBox();
            this._licenseAgreementWebBrowser = new System.Windows.Forms.WebBrowser();
            this._acceptLicenseAgreementCheckBox = new System.Windows.Forms.CheckBox();
            this._setupTypePage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._customizedSetupRadioButton = new System.Windows.Forms.RadioButton();
            this._typicalSetupRadioButton = new System.Windows.Forms.RadioButton();
            this._completeSetupRadioButton = new System.Windows.Forms.RadioButton();
            this._componentSelectionPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._componentSelectionContainer = new System.Windows.Forms.SplitContainer();
            this._componentTreeView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._targetProfileSelectionPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._targetProfileList = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._directoriesPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._directoryDescriptionLabel = new System.Windows.Forms.Label();
            this._directoryList = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._progressPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._itemProgressBar = new System.Windows.Forms.ProgressBar();
            this._currentItemLabel = new System.Windows.Forms.Label();
            this._currentComponentLabel = new System.Windows.Forms.Label();
            this._componentProgressBar = new System.Windows.Forms.ProgressBar();
            this._setupCancelledPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._setupCompletedPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._readMeRichTextBox = new System.Windows.Forms.RichTextBox();
            this._restartLabel = new System.Windows.Forms.Label();
            this._startInstallationTimer = new System.Windows.Forms.Timer(this.components);
            this._setupSummaryPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._summaryTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.label3 = new System.Windows.Forms.Label();
            this._setupDelayedPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._referencedPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this.label6 = new System.Windows.Forms.Label();
            this.referencedPackagesListView = new System.Windows.Forms.ListView();
            this._packageSignaturesPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._packageSignaturesControl = new PackageSignaturesControl();
            this._releaseNotesPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._webBrowserReleaseNotes = new WebBrowserWithNavigationControl();
            this._fossLicensePage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this.webBrowserLicenses = new WebBrowserWithNavigationControl();
            this._teaserPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
            this._webBrowserTeaser = new WebBrowserWithNavigationControl();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            _installationFinishedLabel = new System.Windows.Forms.Label();
            groupBox1 = new System.Windows.Forms.GroupBox();
            label4 = new System.Windows.Forms.Label();
            groupBox1.SuspendLayout();
            this._licenseAgreementPage.SuspendLayout();
            this._setupTypePage.SuspendLayout();
            this._componentSelectionPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._componentSelectionContainer)).BeginInit();
            this._componentSelectionContainer.Panel1.SuspendLayout();
            this._componentSelectionContainer.Panel2.SuspendLayout();
            this._componentSelectionContainer.SuspendLayout();
            this._targetProfileSelectionPage.SuspendLayout();
            this._directoriesPage.SuspendLayout();
            this._progressPage.SuspendLayout();
            this._setupCancelledPage.SuspendLayout();
            this._setupCompletedPage.SuspendLayout();
            this._setupSummaryPage.SuspendLayout();
            this._setupDelayedPage.SuspendLayout();
            this._referencedPage.SuspendLayout();
            this._packageSignaturesPage.SuspendLayout();
            this._releaseNotesPage.SuspendLayout();
            this._fossLicensePage.SuspendLayout();
            this._teaserPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardControl
            // 
            this.wizardControl.Picture = global::PELTELOR.ElreVia.PackageManagementUI.Properties.Resources.Bmp_Maintain;
            this.wizardControl.SelectedIndex = 13;
            resources.ApplyResources(this.wizardControl, "wizardControl");
            this.wizardControl.WizardPages.AddRange(new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage[] {
            this._licenseAgreementPage,
            this._setupTypePage,
            this._componentSelectionPage,
            this._targetProfileSelectionPage,
            this._directoriesPage,
            this._packageSignaturesPage,
            this._progressPage,
            this._setupSummaryPage,
            this._setupCancelledPage,
            this._setupCompletedPage,
            this._setupDelayedPage,
            this._referencedPage,
            this._releaseNotesPage,
            this._fossLicensePage,
            this._teaserPage});
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // _installationFinishedLabel
            // 
            resources.ApplyResources(_installationFinishedLabel, "_installationFinishedLabel");
            _installationFinishedLabel.Name = "_installationFinishedLabel";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(this._componentDescriptionLabel);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // _componentDescriptionLabel
            // 
            resources.ApplyResources(this._componentDescriptionLabel, "_componentDescriptionLabel");
            this._componentDescriptionLabel.Name = "_componentDescriptionLabel";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // _customizedSetupDescriptionLabel
            // 
            resources.ApplyResources(this._customizedSetupDescriptionLabel, "_customizedSetupDescriptionLabel");
            this._customizedSetupDescriptionLabel.Name = "_customizedSetupDescriptionLabel";
            // 
            // _licenseAgreementPage
            // 
            resources.ApplyResources(this._licenseAgreementPage, "_licenseAgreementPage");
            this._licenseAgreementPage.Controls.Add(this._cbShowDetails);
            this._licenseAgreementPage.Controls.Add(this._licenseAgreementWebBrowser);
            this._licenseAgreementPage.Controls.Add(this._acceptLicenseAgreementCheckBox);
            this._licenseAgreementPage.FullPage = false;
            this._licenseAgreementPage.Name = "_licenseAgreementPage";
            this._licenseAgreementPage.Selected = false;
            // 
            // _cbShowDetails
            // 
            resources.ApplyResources(this._cbShowDetails, "_cbShowDetails");
            this._cbShowDetails.Name = "_cbShowDetails";
            this._cbShowDetails.UseVisualStyleBackColor = true;
            // 
            // _licenseAgreementWebBrowser
            // 
            this._licenseAgreementWebBrowser.AllowWebBrowserDrop = false;
            resources.ApplyResources(this._licenseAgreementWebBrowser, "_licenseAgreementWebBrowser");
            this._licenseAgreementWebBrowser.IsWebBrowserContextMenuEnabled = false;
            this._licenseAgreementWebBrowser.Name = "_licenseAgreementWebBrowser";
            this._licenseAgreementWebBrowser.ScriptErrorsSuppressed = true;
            this._licenseAgreementWebBrowser.Url = new System.Uri("", System.UriKind.Relative);
            this._licenseAgreementWebBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // _acceptLicenseAgreementCheckBox
            // 
            resources.ApplyResources(this._acceptLicenseAgreementCheckBox, "_acceptLicenseAgreementCheckBox");
            this._acceptLicenseAgreementCheckBox.Name = "_acceptLicenseAgreementCheckBox";
            this._acceptLicenseAgreementCheckBox.UseVisualStyleBackColor = true;
            this._acceptLicenseAgreementCheckBox.CheckedChanged += new System.EventHandler(this._acceptLicenseAgreementCheckBox_CheckedChanged);
            // 
            // _setupTypePage
            // 
            resources.ApplyResources(this._setupTypePage, "_setupTypePage");
            this._setupTypePage.Controls.Add(this._customizedSetupDescriptionLabel);
            this._setupTypePage.Controls.Add(this._customizedSetupRadioButton);
            this._setupTypePage.Controls.Add(label2);
            this._setupTypePage.Controls.Add(this._typicalSetupRadioButton);
            this._setupTypePage.Controls.Add(label1);
            this._setupTypePage.Controls.Add(this._completeSetupRadioButton);
            this._setupTypePage.FullPage = false;
            this._setupTypePage.Name = "_setupTypePage";
            this._setupTypePage.Selected = false;
            // 
            // _customizedSetupRadioButton
            // 
            resources.ApplyResources(this._customizedSetupRadioButton, "_customizedSetupRadioButton");
            this._customizedSetupRadioButton.Name = "_customizedSetupRadioButton";
            this._customizedSetupRadioButton.UseVisualStyleBackColor = true;
            this._customizedSetupRadioButton.CheckedChanged += new System.EventHandler(this._customizedSetupRadioButton_CheckedChanged);
            // 
            // _typicalSetupRadioButton
            // 
            resources.ApplyResources(this._typicalSetupRadioButton, "_typicalSetupRadioButton");
            this._typicalSetupRadioButton.Name = "_typicalSetupRadioButton";
            this._typicalSetupRadioButton.UseVisualStyleBackColor = true;
            this._typicalSetupRadioButton.CheckedChanged += new System.EventHandler(this._typicalSetupRadioButton_CheckedChanged);
            // 
            // _completeSetupRadioButton
            // 
            resources.ApplyResources(this._completeSetupRadioButton, "_completeSetupRadioButton");
            this._completeSetupRadioButton.Checked = true;
            this._completeSetupRadioButton.Name = "_completeSetupRadioButton";
            this._completeSetupRadioButton.TabStop = true;
            this._completeSetupRadioButton.UseVisualStyleBackColor = true;
            this._completeSetupRadioButton.CheckedChanged += new System.EventHandler(this._completeSetupRadioButton_CheckedChanged);
            // 
            // _componentSelectionPage
            // 
            resources.ApplyResources(this._componentSelectionPage, "_componentSelectionPage");
            this._componentSelectionPage.Controls.Add(this._componentSelectionContainer);
            this._componentSelectionPage.FullPage = false;
            this._componentSelectionPage.Name = "_componentSelectionPage";
            this._componentSelectionPage.Selected = false;
            // 
            // _componentSelectionContainer
            // 
            resources.ApplyResources(this._componentSelectionContainer, "_componentSelectionContainer");
            this._componentSelectionContainer.Name = "_componentSelectionContainer";
            this._componentSelectionContainer.Panel1.Controls.Add(this._componentTreeView);
            this._componentSelectionContainer.Panel2.Controls.Add(groupBox1);
            // 
            // _componentTreeView
            // 
            this._componentTreeView.AllowColumnReorder = false;
            this._componentTreeView.AutoRestoreSelection = false;
            this._componentTreeView.BackColor = System.Drawing.SystemColors.Window;
            this._componentTreeView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._componentTreeView, "_componentTreeView");
            this._componentTreeView.DoNotShrinkColumnsAutomatically = false;
            this._componentTreeView.ForceFocusOnClick = false;
            this._componentTreeView.GridLines = false;
            this._componentTreeView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._componentTreeView.HideSelection = false;
            this._componentTreeView.ImmediateEdit = false;
            this._componentTreeView.Indent = 20;
            this._componentTreeView.KeepColumnWidthsAdjusted = true;
            this._componentTreeView.Model = null;
            this._componentTreeView.MultiSelect = false;
            this._componentTreeView.Name = "_componentTreeView";
            this._componentTreeView.NoSearchStrings = false;
            this._componentTreeView.OnlyWhenFocused = false;
            this._componentTreeView.OpenEditOnDblClk = false;
            this._componentTreeView.ReadOnly = false;
            this._componentTreeView.Scrollable = true;
            this._componentTreeView.ShowLines = true;
            this._componentTreeView.ShowPlusMinus = true;
            this._componentTreeView.ShowRootLines = true;
            this._componentTreeView.ToggleOnDblClk = false;
            this._componentTreeView.SelectionChanged += new System.EventHandler(this._componentTreeView_SelectionChanged);
            this._componentTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this._componentTreeView_MouseDown);
            // 
            // _targetProfileSelectionPage
            // 
            resources.ApplyResources(this._targetProfileSelectionPage, "_targetProfileSelectionPage");
            this._targetProfileSelectionPage.Controls.Add(this._targetProfileList);
            this._targetProfileSelectionPage.FullPage = false;
            this._targetProfileSelectionPage.Name = "_targetProfileSelectionPage";
            this._targetProfileSelectionPage.Selected = false;
            // 
            // _targetProfileList
            // 
            this._targetProfileList.AllowColumnReorder = false;
            resources.ApplyResources(this._targetProfileList, "_targetProfileList");
            this._targetProfileList.AutoRestoreSelection = false;
            this._targetProfileList.BackColor = System.Drawing.SystemColors.Window;
            this._targetProfileList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._targetProfileList.DoNotShrinkColumnsAutomatically = false;
            this._targetProfileList.ForceFocusOnClick = false;
            this._targetProfileList.GridLines = false;
            this._targetProfileList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._targetProfileList.HideSelection = false;
            this._targetProfileList.ImmediateEdit = false;
            this._targetProfileList.Indent = 20;
            this._targetProfileList.KeepColumnWidthsAdjusted = true;
            this._targetProfileList.Model = null;
            this._targetProfileList.MultiSelect = false;
            this._targetProfileList.Name = "_targetProfileList";
            this._targetProfileList.NoSearchStrings = false;
            this._targetProfileList.OnlyWhenFocused = false;
            this._targetProfileList.OpenEditOnDblClk = false;
            this._targetProfileList.ReadOnly = false;
            this._targetProfileList.Scrollable = true;
            this._targetProfileList.ShowLines = false;
            this._targetProfileList.ShowPlusMinus = false;
            this._targetProfileList.ShowRootLines = false;
            this._targetProfileList.ToggleOnDblClk = false;
            this._targetProfileList.MouseDown += new System.Windows.Forms.MouseEventHandler(this._targetProfileList_MouseDown);
            // 
            // _directoriesPage
            // 
            resources.ApplyResources(this._directoriesPage, "_directoriesPage");
            this._directoriesPage.Controls.Add(this._directoryDescriptionLabel);
            this._directoriesPage.Controls.Add(this._directoryList);
            this._directoriesPage.FullPage = false;
            this._directoriesPage.Name = "_directoriesPage";
            this._directoriesPage.Selected = false;
            // 
            // _directoryDescriptionLabel
            // 
            resources.ApplyResources(this._directoryDescriptionLabel, "_directoryDescriptionLabel");
            this._directoryDescriptionLabel.BackColor = System.Drawing.SystemColors.Info;
            this._directoryDescriptionLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._directoryDescriptionLabel.Name = "_directoryDescriptionLabel";
            // 
            // _directoryList
            // 
            this._directoryList.AllowColumnReorder = false;
            resources.ApplyResources(this._directoryList, "_directoryList");
            this._directoryList.AutoRestoreSelection = false;
            this._directoryList.BackColor = System.Drawing.SystemColors.Window;
            this._directoryList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._directoryList.DoNotShrinkColumnsAutomatically = false;
            this._directoryList.ForceFocusOnClick = false;
            this._directoryList.GridLines = true;
            this._directoryList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._directoryList.HideSelection = false;
            this._directoryList.ImmediateEdit = false;
            this._directoryList.Indent = 20;
            this._directoryList.KeepColumnWidthsAdjusted = true;
            this._directoryList.Model = null;
            this._directoryList.MultiSelect = false;
            this._directoryList.Name = "_directoryList";
            this._directoryList.NoSearchStrings = false;
            this._directoryList.OnlyWhenFocused = false;
            this._directoryList.OpenEditOnDblClk = true;
            this._directoryList.ReadOnly = false;
            this._directoryList.Scrollable = true;
            this._directoryList.ShowLines = false;
            this._directoryList.ShowPlusMinus = false;
            this._directoryList.ShowRootLines = false;
            this._directoryList.ToggleOnDblClk = false;
            this._directoryList.SelectionChanged += new System.EventHandler(this._directoryList_SelectionChanged);
            // 
            // _progressPage
            // 
            resources.ApplyResources(this._progressPage, "_progressPage");
            this._progressPage.Controls.Add(this._itemProgressBar);
            this._progressPage.Controls.Add(this._currentItemLabel);
            this._progressPage.Controls.Add(this._currentComponentLabel);
            this._progressPage.Controls.Add(this._componentProgressBar);
            this._progressPage.FullPage = false;
            this._progressPage.Name = "_progressPage";
            this._progressPage.Selected = false;
            // 
            // _itemProgressBar
            // 
            resources.ApplyResources(this._itemProgressBar, "_itemProgressBar");
            this._itemProgressBar.Name = "_itemProgressBar";
            // 
            // _currentItemLabel
            // 
            resources.ApplyResources(this._currentItemLabel, "_currentItemLabel");
            this._currentItemLabel.Name = "_currentItemLabel";
            // 
            // _currentComponentLabel
            // 
            resources.ApplyResources(this._currentComponentLabel, "_currentComponentLabel");
            this._currentComponentLabel.Name = "_currentComponentLabel";
            // 
            // _componentProgressBar
            // 
            resources.ApplyResources(this._componentProgressBar, "_componentProgressBar");
            this._componentProgressBar.Name = "_componentProgressBar";
            // 
            // _setupCancelledPage
            // 
            resources.ApplyResources(this._setupCancelledPage, "_setupCancelledPage");
            this._setupCancelledPage.Controls.Add(label7);
            this._setupCancelledPage.FullPage = false;
            this._setupCancelledPage.Name = "_setupCancelledPage";
            this._setupCancelledPage.Selected = false;
            // 
            // _setupCompletedPage
            // 
            resources.ApplyResources(this._setupCompletedPage, "_setupCompletedPage");
            this._setupCompletedPage.Controls.Add(this._readMeRichTextBox);
            this._setupCompletedPage.Controls.Add(this._restartLabel);
            this._setupCompletedPage.Controls.Add(_installationFinishedLabel);
            this._setupCompletedPage.FullPage = false;
            this._setupCompletedPage.Name = "_setupCompletedPage";
            this._setupCompletedPage.Selected = false;
            // 
            // _readMeRichTextBox
            // 
            resources.ApplyResources(this._readMeRichTextBox, "_readMeRichTextBox");
            this._readMeRichTextBox.BackColor = System.Drawing.SystemColors.Window;
            this._readMeRichTextBox.Name = "_readMeRichTextBox";
            this._readMeRichTextBox.ReadOnly = true;
            // 
            // _restartLabel
            // 
            resources.ApplyResources(this._restartLabel, "_restartLabel");
            this._restartLabel.Name = "_restartLabel";
            // 
            // _startInstallationTimer
            // 
            this._startInstallationTimer.Interval = 500;
            this._startInstallationTimer.Tick += new System.EventHandler(this._startInstallationTimer_Tick);
            // 
            // _setupSummaryPage
            // 
            resources.ApplyResources(this._setupSummaryPage, "_setupSummaryPage");
            this._setupSummaryPage.Controls.Add(this._summaryTreeTableView);
            this._setupSummaryPage.Controls.Add(this.label3);
            this._setupSummaryPage.FullPage = false;
            this._setupSummaryPage.Name = "_setupSummaryPage";
            this._setupSummaryPage.Selected = false;
            // 
            // _summaryTreeTableView
            // 
            this._summaryTreeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._summaryTreeTableView, "_summaryTreeTableView");
            this._summaryTreeTableView.AutoRestoreSelection = false;
            this._summaryTreeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._summaryTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._summaryTreeTableView.DoNotShrinkColumnsAutomatically = false;
            this._summaryTreeTableView.ForceFocusOnClick = false;
            this._summaryTreeTableView.GridLines = false;
            this._summaryTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._summaryTreeTableView.HideSelection = false;
            this._summaryTreeTableView.ImmediateEdit = false;
            this._summaryTreeTableView.Indent = 20;
            this._summaryTreeTableView.KeepColumnWidthsAdjusted = true;
            this._summaryTreeTableView.Model = null;
            this._summaryTreeTableView.MultiSelect = true;
            this._summaryTreeTableView.Name = "_summaryTreeTableView";
            this._summaryTreeTableView.NoSearchStrings = false;
            this._summaryTreeTableView.OnlyWhenFocused = false;
            this._summaryTreeTableView.OpenEditOnDblClk = false;
            this._summaryTreeTableView.ReadOnly = false;
            this._summaryTreeTableView.Scrollable = true;
            this._summaryTreeTableView.ShowLines = true;
            this._summaryTreeTableView.ShowPlusMinus = true;
            this._summaryTreeTableView.ShowRootLines = true;
            this._summaryTreeTableView.ToggleOnDblClk = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _setupDelayedPage
            // 
            resources.ApplyResources(this._setupDelayedPage, "_setupDelayedPage");
            this._setupDelayedPage.Controls.Add(label4);
            this._setupDelayedPage.FullPage = false;
            this._setupDelayedPage.Name = "_setupDelayedPage";
            this._setupDelayedPage.Selected = false;
            // 
            // _referencedPage
            // 
            resources.ApplyResources(this._referencedPage, "_referencedPage");
            this._referencedPage.Controls.Add(this.label6);
            this._referencedPage.Controls.Add(this.referencedPackagesListView);
            this._referencedPage.FullPage = false;
            this._referencedPage.Name = "_referencedPage";
            this._referencedPage.Selected = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // referencedPackagesListView
            // 
            resources.ApplyResources(this.referencedPackagesListView, "referencedPackagesListView");
            this.referencedPackagesListView.HideSelection = false;
            this.referencedPackagesListView.Name = "referencedPackagesListView";
            this.referencedPackagesListView.UseCompatibleStateImageBehavior = false;
            this.referencedPackagesListView.View = System.Windows.Forms.View.List;
            // 
            // _packageSignaturesPage
            // 
            resources.ApplyResources(this._packageSignaturesPage, "_packageSignaturesPage");
            this._packageSignaturesPage.Controls.Add(this._packageSignaturesControl);
            this._packageSignaturesPage.FullPage = false;
            this._packageSignaturesPage.Name = "_packageSignaturesPage";
            this._packageSignaturesPage.Selected = false;
            // 
            // _packageSignaturesControl
            // 
            resources.ApplyResources(this._packageSignaturesControl, "_packageSignaturesControl");
            this._packageSignaturesControl.Name = "_packageSignaturesControl";
            this._packageSignaturesControl.InvalidPackagesChanged += new System.EventHandler(this._packageSignaturesControl_InvalidPackagesChanged);
            // 
            // _releaseNotesPage
            // 
            resources.ApplyResources(this._releaseNotesPage, "_releaseNotesPage");
            this._releaseNotesPage.Controls.Add(this._webBrowserReleaseNotes);
            this._releaseNotesPage.FullPage = false;
            this._releaseNotesPage.Name = "_releaseNotesPage";
            this._releaseNotesPage.Selected = false;
            // 
            // _webBrowserReleaseNotes
            // 
            resources.ApplyResources(this._webBrowserReleaseNotes, "_webBrowserReleaseNotes");
            this._webBrowserReleaseNotes.Name = "_webBrowserReleaseNotes";
            // 
            // _fossLicensePage
            // 
            resources.ApplyResources(this._fossLicensePage, "_fossLicensePage");
            this._fossLicensePage.Controls.Add(this.webBrowserLicenses);
            this._fossLicensePage.FullPage = false;
            this._fossLicensePage.Name = "_fossLicensePage";
            // 
            // webBrowserLicenses
            // 
            resources.ApplyResources(this.webBrowserLicenses, "webBrowserLicenses");
            this.webBrowserLicenses.Name = "webBrowserLicenses";
            // 
            // _teaserPage
            // 
            resources.ApplyResources(this._teaserPage, "_teaserPage");
            this._teaserPage.Controls.Add(this._webBrowserTeaser);
            this._teaserPage.FullPage = false;
            this._teaserPage.Name = "_teaserPage";
            this._teaserPage.Selected = false;
            // 
            // _webBrowserTeaser
            // 
            resources.ApplyResources(this._webBrowserTeaser, "_webBrowserTeaser");
            this._webBrowserTeaser.Name = "_webBrowserTeaser";
            // 
            // InstallationWizardDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InstallationWizardDialog";
            this.ShowInTaskbar = false;
            groupBox1.ResumeLayout(false);
            this._licenseAgreementPage.ResumeLayout(false);
            this._licenseAgreementPage.PerformLayout();
            this._setupTypePage.ResumeLayout(false);
            this._setupTypePage.PerformLayout();
            this._componentSelectionPage.ResumeLayout(false);
            this._componentSelectionContainer.Panel1.ResumeLayout(false);
            this._componentSelectionContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._componentSelectionContainer)).EndInit();
            this._componentSelectionContainer.ResumeLayout(false);
            this._targetProfileSelectionPage.ResumeLayout(false);
            this._directoriesPage.ResumeLayout(false);
            this._progressPage.ResumeLayout(false);
            this._setupCancelledPage.ResumeLayout(false);
            this._setupCompletedPage.ResumeLayout(false);
            this._setupSummaryPage.ResumeLayout(false);
            this._setupSummaryPage.PerformLayout();
            this._setupDelayedPage.ResumeLayout(false);
            this._referencedPage.ResumeLayout(false);
            this._referencedPage.PerformLayout();
            this._packageSignaturesPage.ResumeLayout(false);
            this._releaseNotesPage.ResumeLayout(false);
            this._fossLicensePage.ResumeLayout(false);
            this._teaserPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _licenseAgreementPage;
        private System.Windows.Forms.CheckBox _acceptLicenseAgreementCheckBox;
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _setupTypePage;
        private System.Windows.Forms.RadioButton _completeSetupRadioButton;
        private System.Windows.Forms.RadioButton _customizedSetupRadioButton;
        private System.Windows.Forms.RadioButton _typicalSetupRadioButton;
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _componentSelectionPage;
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _targetProfileSelectionPage;
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _directoriesPage;
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _progressPage;
        private System.Windows.Forms.ProgressBar _itemProgressBar;
        private System.Windows.Forms.Label _currentItemLabel;
        private System.Windows.Forms.Label _currentComponentLabel;
        private System.Windows.Forms.ProgressBar _componentProgressBar;
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _setupCancelledPage;
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _setupCompletedPage;
        private System.Windows.Forms.Label _restartLabel;
        private System.Windows.Forms.RichTextBox _readMeRichTextBox;
        private System.Windows.Forms.WebBrowser _licenseAgreementWebBrowser;
        private System.Windows.Forms.Timer _startInstallationTimer;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _componentTreeView;
        private System.Windows.Forms.Label _componentDescriptionLabel;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _targetProfileList;
        private System.Windows.Forms.Label _directoryDescriptionLabel;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _directoryList;
        private System.Windows.Forms.Label _customizedSetupDescriptionLabel;
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _setupSummaryPage;
        private System.Windows.Forms.Label label3;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _summaryTreeTableView;
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _setupDelayedPage;
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _referencedPage;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ListView referencedPackagesListView;
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _packageSignaturesPage;
        private PackageSignaturesControl _packageSignaturesControl;
        private System.Windows.Forms.CheckBox _cbShowDetails;
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _releaseNotesPage;
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _fossLicensePage;
        private System.Windows.Forms.SplitContainer _componentSelectionContainer;
        private WebBrowserWithNavigationControl webBrowserLicenses;
        private WebBrowserWithNavigationControl _webBrowserReleaseNotes;
        private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _teaserPage;
        private WebBrowserWithNavigationControl _webBrowserTeaser;
    }
}
