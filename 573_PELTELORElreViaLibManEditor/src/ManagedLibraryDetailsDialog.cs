/*
 * Read-only dialog that shows a managed library's general data, its digital signature and
 * timestamp state, and its contents tree. Initialize must run before the form loads. It stores the
 * library and repository and gives the contents control a provider that lazily loads a temporary
 * library item; that item is released when the window handle is destroyed. OnLoad fills the text
 * boxes and the license and signature state, then refills the navigator with the object to select.
 * Link handlers view or trust the signing and timestamp certificates, and the public getters let
 * test automation read the shown title, version and company.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LibManEditor.TestAutomation.Details;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.EngineWin;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    [AssociatedOnlineHelpTopic("core.LibManObject.Installation.chm::/library_repository.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_library_repository.htm")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)",
        Justification = "Will be fixed with FENVAVEL-91759")]
    public class ManagedLibraryDetailsDialog
        : Form, ILibraryDetailsProcessingLogicTestAutomationSupport, ILibraryDetailsUserInteractions,
          ILibraryDetailsPresentationLayerTestAutomationSupport
    {
        /// <summary>
        /// Set by Initialize. OnLoad, the certificate helpers and the More button all read these
        /// fields, so they are null until Initialize has run.
        /// </summary>
        private IManagedLibrary _managedLibrary;
        private IManagedLibraryRepository _repository;
        /// <summary>
        /// Created on the first provider call and released in OnHandleDestroyed. Null means the
        /// item is not loaded yet or has already been released.
        /// </summary>
        private SynthesizedLibManItem _libManItem;
        /// <summary>
        /// Passed to RefillNavigator on load to choose the object that is selected first in the
        /// contents tree.
        /// </summary>
        private Guid _objectGuidToSelect;

        /// <summary>
        /// Do not use this constructor directly. Use <see cref="IApplicationEnvironmentLibraryManagerTestAutomationSupport.CreateManagedManagedLibraryDetailsDialog"/>
        /// method of <see cref="APEnvironment.LibraryManagerTestAutomationSupport"/> instead
        /// </summary>
        [Obsolete(
            "Do not use this constructor directly. Use APEnvironment.LibraryManagerTestAutomationSupport.CreateManagedManagedLibraryDetailsDialog instead")]
        public ManagedLibraryDetailsDialog()
        {
            InitializeComponent();
        }

        public void Initialize(IManagedLibrary managedLibrary, IManagedLibraryRepository repository,
            Guid objectGuidToSelect)
        {
            if (managedLibrary == null) throw new ArgumentNullException("managedLibrary");
            if (repository == null) throw new ArgumentNullException("repository");

            _managedLibrary = managedLibrary;
            _repository = repository;

            // The contents control receives the provider delegate rather than an item, so the
            // temporary library is only loaded when that control asks for it.
            _contentsControl.Initialize(false, LibManItemProvider, null);
            _objectGuidToSelect = objectGuidToSelect;
        }

        private ILibManItem LibManItemProvider()
        {
            // Creates and loads the item once. Later calls return the same loaded item until the
            // handle is destroyed.
            if (_libManItem == null)
            {
                _libManItem = new SynthesizedLibManItem(_managedLibrary, _repository);
                _libManItem.Load();

                // When libraries are still queued after the load, the primary project's load is
                // finished and the queued precompile contexts are processed before the item is
                // handed out.
                if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
                {
                    APEnvironment.ObjectMgr.FinishLoadProject(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                    APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);
                }
            }

            return _libManItem;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <inheritdoc />
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _titleTextBox.Text = _managedLibrary.Title;
            _versionTextBox.Text = _managedLibrary.Version.ToString();
            _companyTextBox.Text = _managedLibrary.Company;
            // ProjectInfo may be null. In that case, or when the Description value is missing or
            // is not a string, the description box is left empty.
            IProjectInfoObject projInfo = _managedLibrary.ProjectInfo;
            if (projInfo != null)
                _descriptionTextBox.Text = projInfo.GetValue("Description") as string ??
                                           string.Empty;
            else
                _descriptionTextBox.Text = string.Empty;

            _repositoryTextBox.Text = _repository.Name + @" (" + _repository.RootFolder + @")";
            // License info is only available through the IManagedLibrary5 extension; a library
            // object without it shows No.
            var managedLibrary5 = _managedLibrary as IManagedLibrary5;
            ILibraryLicenseInfo licenseInfo = managedLibrary5 != null ? managedLibrary5.RequiredLicenseInfo : null;
            if (licenseInfo != null)
                _licenseRequiredTextBox.Text = string.Format(Strings.YesLicenseRequired2, licenseInfo.DetailsText);
            else
                _licenseRequiredTextBox.Text = Strings.No;
            DisplayDigitalSignatureState();

            _contentsControl.RefillNavigator(_objectGuidToSelect);
        }

        /// <summary>
        /// Sets the signature and timestamp controls from the optional IManagedLibrary6
        /// (verification) and IManagedLibrary7 (timestamp) extensions. If verification is
        /// unsupported, No is shown. If verification fails, the failure text is shown with an error
        /// icon. A verified library that has a certificate enables the view link; one without a
        /// certificate gets its public key token appended instead. The TSA link, the timestamp box
        /// and its caption are set at the end from timestampSupported alone, so a library without
        /// IManagedLibrary7 shows No and hides the timestamp.
        /// </summary>
        private void DisplayDigitalSignatureState()
        {
            bool isCertViewable = false;
            bool timestampSupported = false;
            string editorText = string.Empty;
            string certificateText = string.Empty;
            var verifiedLibrary = _managedLibrary as IManagedLibrary6;
            var timestampedLibrary = _managedLibrary as IManagedLibrary7;

            if (verifiedLibrary != null)
            {
                // Both flags hold whether a certificate is an untrusted self-signed one, and they
                // decide whether the matching Trust link is shown.
                bool isCertTrustable = false;
                bool isTsaCertTrustable = false;
                if (verifiedLibrary.SupportsVerification)
                {
                    if (verifiedLibrary.IsVerified())
                    {
                        if (timestampedLibrary != null)
                        {
                            timestampSupported = timestampedLibrary.SupportsTimestamping;
                            // The timestamp text is captured even when timestamping is
                            // unsupported, but the box only becomes visible when
                            // timestampSupported is true.
                            editorText = timestampedLibrary.Timestamp.ToString();

                            if (timestampSupported)
                            {
                                bool isTSAexpired = Common.IsTSACertificateExpired(timestampedLibrary);
                                isTsaCertTrustable = Common.IsUntrustedSelfSignedTSACertificate(timestampedLibrary);

                                // An untrusted self-signed TSA certificate takes precedence over
                                // an expired one when the link text is chosen.
                                if (isTsaCertTrustable)
                                    certificateText = Strings.LinkViewSignatureSelfSigned;
                                else
                                    certificateText = isTSAexpired ? Strings.LinkViewSignatureExpired : Strings.LinkViewSignature;
                            }
                        }

                        // Clears any verification error icon set earlier.
                        _signatureError.SetError(_lblViewSignature, string.Empty);
                        if (verifiedLibrary.Certificate != null)
                        {
                            isCertTrustable = APEnvironment.SecurityMgr.IsUntrustedSelfSignedCertificate(verifiedLibrary.Certificate);
                            if (isCertTrustable)
                                _lblViewSignature.Text = Strings.LinkViewSignatureSelfSigned;
                            else
                                _lblViewSignature.Text = Strings.LinkViewSignature;
                            isCertViewable = true;
                        }
                        else
                        {
                            // Without a certificate the view link stays disabled, and the public
                            // key token is appended to the label's current text.
                            _lblViewSignature.Text += Strings.PublicKeyToken + ": " + verifiedLibrary.PublicKeyToken();
                        }
                    }
                    else
                    {
                        _lblViewSignature.Text = Strings.SignatureVerificationFailed;
                        _signatureError.SetError(_lblViewSignature, Strings.SignatureVerificationFailed);
                    }
                }
                else
                {
                    _lblViewSignature.Text = Strings.No;
                    _lblViewTSACertificate.Text = Strings.No;
                }

                _lblTrustCertificate.Visible = isCertTrustable;
                _lblTrustTSACertificate.Visible = isTsaCertTrustable;
            }

            // Disabled links are drawn in ControlText (set in InitializeComponent), so a signature
            // that cannot be viewed reads as plain text.
            if (isCertViewable)
            {
                _lblViewSignature.Links[0].Enabled = true;
                _lblViewSignature.LinkBehavior = LinkBehavior.AlwaysUnderline;
            }
            else
            {
                _lblViewSignature.Links[0].Enabled = false;
                _lblViewSignature.LinkBehavior = LinkBehavior.NeverUnderline;
            }

            // This replaces any TSA text set above. When timestamping is unsupported, No is shown
            // and the link is disabled.
            _lblViewTSACertificate.Text = timestampSupported ? certificateText : Strings.No;
            _lblViewTSACertificate.Links[0].Enabled = timestampSupported;
            _lblViewTSACertificate.LinkBehavior = timestampSupported ? LinkBehavior.AlwaysUnderline : LinkBehavior.NeverUnderline;
            _lblTimestamp.Visible = timestampSupported;
            _timestampTextBox.Visible = timestampSupported;
            _timestampTextBox.Text = editorText;
        }

        /// <inheritdoc />
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            // Unloads the temporary library. Clearing the field means a later provider call would
            // create and load a new item.
            if (_libManItem != null)
            {
                _libManItem.Release();
                _libManItem = null;
            }
        }

        #region Windows Form Designer Code

        /// <summary>
        /// Control text, positions and sizes come from the resource file through ApplyResources.
        /// The close button is both the accept and the cancel button, so Enter and Escape both
        /// close the dialog with OK.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManagedLibraryDetailsDialog));
            this._generalGroupBox = new System.Windows.Forms.GroupBox();
            this._repositoryTextBox = new System.Windows.Forms.TextBox();
            this._repositoryLabel = new System.Windows.Forms.Label();
            this._licenseRequiredLabel = new System.Windows.Forms.Label();
            this._descriptionLabel = new System.Windows.Forms.Label();
            this._descriptionTextBox = new System.Windows.Forms.TextBox();
            this._moreButton = new System.Windows.Forms.Button();
            this._licenseRequiredTextBox = new System.Windows.Forms.TextBox();
            this._companyTextBox = new System.Windows.Forms.TextBox();
            this._versionTextBox = new System.Windows.Forms.TextBox();
            this._titleTextBox = new System.Windows.Forms.TextBox();
            this._companyLabel = new System.Windows.Forms.Label();
            this._versionLabel = new System.Windows.Forms.Label();
            this._titleLabel = new System.Windows.Forms.Label();
            this._lblViewTSACertificate = new System.Windows.Forms.LinkLabel();
            this._lblTimestamped = new System.Windows.Forms.Label();
            this._lblTrustCertificate = new System.Windows.Forms.LinkLabel();
            this._lblViewSignature = new System.Windows.Forms.LinkLabel();
            this._lblDigitallySigned = new System.Windows.Forms.Label();
            this._closeButton = new System.Windows.Forms.Button();
            this._contentsGroupBox = new System.Windows.Forms.GroupBox();
            this._contentsControl = new PELTELOR.ElreVia.LibManEditor.LibraryContentsControl();
            this._signatureError = new System.Windows.Forms.ErrorProvider(this.components);
            this._signatureGroupBox = new System.Windows.Forms.GroupBox();
            this._timestampTextBox = new System.Windows.Forms.TextBox();
            this._lblTimestamp = new System.Windows.Forms.Label();
            this._lblTrustTSACertificate = new System.Windows.Forms.LinkLabel();
            this._generalGroupBox.SuspendLayout();
            this._contentsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._signatureError)).BeginInit();
            this._signatureGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _generalGroupBox
            // 
            resources.ApplyResources(this._generalGroupBox, "_generalGroupBox");
            this._generalGroupBox.Controls.Add(this._repositoryTextBox);
            this._generalGroupBox.Controls.Add(this._repositoryLabel);
            this._generalGroupBox.Controls.Add(this._licenseRequiredLabel);
            this._generalGroupBox.Controls.Add(this._descriptionLabel);
            this._generalGroupBox.Controls.Add(this._descriptionTextBox);
            this._generalGroupBox.Controls.Add(this._moreButton);
            this._generalGroupBox.Controls.Add(this._licenseRequiredTextBox);
            this._generalGroupBox.Controls.Add(this._companyTextBox);
            this._generalGroupBox.Controls.Add(this._versionTextBox);
            this._generalGroupBox.Controls.Add(this._titleTextBox);
            this._generalGroupBox.Controls.Add(this._companyLabel);
            this._generalGroupBox.Controls.Add(this._versionLabel);
            this._generalGroupBox.Controls.Add(this._titleLabel);
            this._generalGroupBox.Name = "_generalGroupBox";
            this._generalGroupBox.TabStop = false;
            // 
            // _repositoryTextBox
            // 
            resources.ApplyResources(this._repositoryTextBox, "_repositoryTextBox");
            this._repositoryTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._repositoryTextBox.Name = "_repositoryTextBox";
            this._repositoryTextBox.ReadOnly = true;
            // 
            // _repositoryLabel
            // 
            resources.ApplyResources(this._repositoryLabel, "_repositoryLabel");
            this._repositoryLabel.Name = "_repositoryLabel";
            // 
            // _licenseRequiredLabel
            // 
            resources.ApplyResources(this._licenseRequiredLabel, "_licenseRequiredLabel");
            this._licenseRequiredLabel.Name = "_licenseRequiredLabel";
            // 
            // _descriptionLabel
            // 
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.Name = "_descriptionLabel";
            // 
            // _descriptionTextBox
            // 
            resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
            this._descriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._descriptionTextBox.Name = "_descriptionTextBox";
            this._descriptionTextBox.ReadOnly = true;
            // 
            // _moreButton
            // 
            resources.ApplyResources(this._moreButton, "_moreButton");
            this._moreButton.Name = "_moreButton";
            this._moreButton.UseVisualStyleBackColor = true;
            this._moreButton.Click += new System.EventHandler(this._moreButton_Click);
            // 
            // _licenseRequiredTextBox
            // 
            resources.ApplyResources(this._licenseRequiredTextBox, "_licenseRequiredTextBox");
            this._licenseRequiredTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._licenseRequiredTextBox.Name = "_licenseRequiredTextBox";
            this._licenseRequiredTextBox.ReadOnly = true;
            // 
            // _companyTextBox
            // 
            resources.ApplyResources(this._companyTextBox, "_companyTextBox");
            this._companyTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._companyTextBox.Name = "_companyTextBox";
            this._companyTextBox.ReadOnly = true;
            // 
            // _versionTextBox
            // 
            resources.ApplyResources(this._versionTextBox, "_versionTextBox");
            this._versionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._versionTextBox.Name = "_versionTextBox";
            this._versionTextBox.ReadOnly = true;
            // 
            // _titleTextBox
            // 
            resources.ApplyResources(this._titleTextBox, "_titleTextBox");
            this._titleTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._titleTextBox.Name = "_titleTextBox";
            this._titleTextBox.ReadOnly = true;
            // 
            // _companyLabel
            // 
            resources.ApplyResources(this._companyLabel, "_companyLabel");
            this._companyLabel.Name = "_companyLabel";
            // 
            // _versionLabel
            // 
            resources.ApplyResources(this._versionLabel, "_versionLabel");
            this._versionLabel.Name = "_versionLabel";
            // 
            // _titleLabel
            // 
            resources.ApplyResources(this._titleLabel, "_titleLabel");
            this._titleLabel.Name = "_titleLabel";
            // 
            // _lblViewTSACertificate
            // 
            resources.ApplyResources(this._lblViewTSACertificate, "_lblViewTSACertificate");
            this._lblViewTSACertificate.DisabledLinkColor = System.Drawing.SystemColors.ControlText;
            this._lblViewTSACertificate.Name = "_lblViewTSACertificate";
            this._lblViewTSACertificate.VisitedLinkColor = System.Drawing.Color.Blue;
            this._lblViewTSACertificate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lblViewTSACertificate_LinkClicked);
            // 
            // _lblTimestamped
            // 
            resources.ApplyResources(this._lblTimestamped, "_lblTimestamped");
            this._lblTimestamped.Name = "_lblTimestamped";
            // 
            // _lblTrustCertificate
            // 
            resources.ApplyResources(this._lblTrustCertificate, "_lblTrustCertificate");
            this._lblTrustCertificate.Name = "_lblTrustCertificate";
            this._lblTrustCertificate.TabStop = true;
            this._lblTrustCertificate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lblTrustCertificate_LinkClicked);
            // 
            // _lblViewSignature
            // 
            resources.ApplyResources(this._lblViewSignature, "_lblViewSignature");
            this._lblViewSignature.DisabledLinkColor = System.Drawing.SystemColors.ControlText;
            this._lblViewSignature.Name = "_lblViewSignature";
            this._lblViewSignature.VisitedLinkColor = System.Drawing.Color.Blue;
            this._lblViewSignature.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lblViewSignature_LinkClicked);
            // 
            // _lblDigitallySigned
            // 
            resources.ApplyResources(this._lblDigitallySigned, "_lblDigitallySigned");
            this._lblDigitallySigned.Name = "_lblDigitallySigned";
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeButton.Name = "_closeButton";
            // 
            // _contentsGroupBox
            // 
            resources.ApplyResources(this._contentsGroupBox, "_contentsGroupBox");
            this._contentsGroupBox.Controls.Add(this._contentsControl);
            this._contentsGroupBox.Name = "_contentsGroupBox";
            this._contentsGroupBox.TabStop = false;
            // 
            // _contentsControl
            // 
            resources.ApplyResources(this._contentsControl, "_contentsControl");
            this._contentsControl.Name = "_contentsControl";
            // 
            // _signatureError
            // 
            this._signatureError.ContainerControl = this;
            // 
            // _signatureGroupBox
            // 
            resources.ApplyResources(this._signatureGroupBox, "_signatureGroupBox");
            this._signatureGroupBox.Controls.Add(this._lblTrustTSACertificate);
            this._signatureGroupBox.Controls.Add(this._timestampTextBox);
            this._signatureGroupBox.Controls.Add(this._lblTimestamp);
            this._signatureGroupBox.Controls.Add(this._lblViewTSACertificate);
            this._signatureGroupBox.Controls.Add(this._lblTimestamped);
            this._signatureGroupBox.Controls.Add(this._lblTrustCertificate);
            this._signatureGroupBox.Controls.Add(this._lblViewSignature);
            this._signatureGroupBox.Controls.Add(this._lblDigitallySigned);
            this._signatureGroupBox.Name = "_signatureGroupBox";
            this._signatureGroupBox.TabStop = false;
            // 
            // _timestampTextBox
            // 
            resources.ApplyResources(this._timestampTextBox, "_timestampTextBox");
            this._timestampTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._timestampTextBox.Name = "_timestampTextBox";
            this._timestampTextBox.ReadOnly = true;
            // 
            // _lblTimestamp
            // 
            resources.ApplyResources(this._lblTimestamp, "_lblTimestamp");
            this._lblTimestamp.Name = "_lblTimestamp";
            // 
            // _lblTrustTSACertificate
            // 
            resources.ApplyResources(this._lblTrustTSACertificate, "_lblTrustTSACertificate");
            this._lblTrustTSACertificate.Name = "_lblTrustTSACertificate";
            this._lblTrustTSACertificate.TabStop = true;
            this._lblTrustTSACertificate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lblTrustTSACertificate_LinkClicked);
            // 
            // ManagedLibraryDetailsDialog
            // 
            this.AcceptButton = this._closeButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._signatureGroupBox);
            this.Controls.Add(this._contentsGroupBox);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._generalGroupBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ManagedLibraryDetailsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._generalGroupBox.ResumeLayout(false);
            this._generalGroupBox.PerformLayout();
            this._contentsGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._signatureError)).EndInit();
            this._signatureGroupBox.ResumeLayout(false);
            this._signatureGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        private GroupBox _generalGroupBox;
        private Label _titleLabel;
        private Label _versionLabel;
        private Label _companyLabel;
        private TextBox _versionTextBox;
        private TextBox _companyTextBox;
        private Button _closeButton;
        private TextBox _titleTextBox;
        private GroupBox _contentsGroupBox;
        private LibraryContentsControl _contentsControl;
        private Button _moreButton;
        private TextBox _licenseRequiredTextBox;
        private Label _licenseRequiredLabel;
        private Label _descriptionLabel;
        private TextBox _descriptionTextBox;
        private TextBox _repositoryTextBox;
        private Label _repositoryLabel;

        #endregion

        /// <summary>
        /// Opens the extended details for the same library and repository as a modal child of this
        /// dialog.
        /// </summary>
        private void _moreButton_Click(object sender, EventArgs e)
        {
            ManagedLibraryMoreDetailsDialog dlg = new ManagedLibraryMoreDetailsDialog();
            dlg.Initialize(_repository, _managedLibrary);
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Returns the signing certificate only when the library implements IManagedLibrary6 and
        /// passes IsVerified; otherwise it returns null, and the view and trust handlers then do
        /// nothing.
        /// </summary>
        private X509Certificate2 GetCertificate()
        {
            X509Certificate2 cert = null;
            IManagedLibrary6 verifiedLibrary = _managedLibrary as IManagedLibrary6;
            if (verifiedLibrary != null)
            {
                if (verifiedLibrary.IsVerified())
                    cert = verifiedLibrary.Certificate;
            }

            return cert;
        }

        /// <summary>
        /// Follows the same pattern for the timestamp authority certificate through
        /// IManagedLibrary7, checked with that interface's own IsVerified call.
        /// </summary>
        private X509Certificate2 GetTSACertificate()
        {
            X509Certificate2 cert = null;
            IManagedLibrary7 timestampedLibrary = _managedLibrary as IManagedLibrary7;
            if (timestampedLibrary != null)
            {
                if (timestampedLibrary.IsVerified())
                    cert = timestampedLibrary.TSACertificate;
            }

            return cert;
        }

        private void _lblViewSignature_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            X509Certificate2 cert = GetCertificate();
            if (cert != null)
                X509Certificate2UI.DisplayCertificate(cert);
        }

        private void _lblViewTSACertificate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var cert = GetTSACertificate();
            if (cert != null)
                X509Certificate2UI.DisplayCertificate(cert);
        }

        /// <summary>
        /// The trust link is hidden and the view label loses its self-signed wording only when the
        /// security manager reports success; if it refuses, nothing changes.
        /// </summary>
        private void _lblTrustCertificate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            X509Certificate2 cert = GetCertificate();
            if (cert != null)
            {
                if (APEnvironment.SecurityMgr.TrustCertificate(cert))
                {
                    _lblTrustCertificate.Visible = false;
                    _lblViewSignature.Text = Strings.LinkViewSignature;
                }
            }
        }

        private void _lblTrustTSACertificate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var cert = GetTSACertificate();
            if (cert != null)
            {
                if (APEnvironment.SecurityMgr.TrustCertificate(cert))
                {
                    _lblTrustTSACertificate.Visible = false;
                    _lblViewTSACertificate.Text = Strings.LinkViewSignature;
                }
            }
        }

        /// <summary>
        /// Each test automation entry point checks the disposed flag first and then closes the form
        /// or reads a displayed text box, so the values returned are the ones OnLoad wrote.
        /// </summary>
        public void CloseDialog()
        {
            CheckForDisposed();
            Close();
        }

        public string GetTitle()
        {
            CheckForDisposed();
            return _titleTextBox.Text;
        }

        public string GetVersion()
        {
            CheckForDisposed();
            return _versionTextBox.Text;
        }

        public string GetCompany()
        {
            CheckForDisposed();
            return _companyTextBox.Text;
        }

        /// <summary>
        /// Throws LibManAutotestException once IsTestAutomationSupportDisposed is true; nothing in
        /// this class sets that flag.
        /// </summary>
        private void CheckForDisposed()
        {
            if (IsTestAutomationSupportDisposed)
                throw new LibManAutotestException("ILibraryDetailsPresentationLayerTestAutomationSupport has been already disposed");
        }

        internal bool IsTestAutomationSupportDisposed { get; set; }

        private IContainer components;
        private GroupBox _signatureGroupBox;
        private LinkLabel _lblViewTSACertificate;
        private Label _lblTimestamped;
        private LinkLabel _lblTrustCertificate;
        private LinkLabel _lblViewSignature;
        private Label _lblDigitallySigned;
        private ErrorProvider _signatureError;
        private TextBox _timestampTextBox;
        private Label _lblTimestamp;
        private LinkLabel _lblTrustTSACertificate;
    }
}
