/*
 * Shows an HTML5 visual element's identity fields and the state of its digital signature and
 * timestamp in a modal Windows Forms dialog. Callers construct it and must call Initialize before
 * the form loads, because OnLoad reads the references Initialize stores. OnLoad fills the text
 * boxes, then DisplayDigitalSignatureState verifies the element through VisualElemSigning and sets
 * the link labels' text, visibility and enabled state from the result. The link handlers run
 * verification again to fetch the signing or TSA certificate, either to display it or to ask the
 * security manager to trust a self-signed one.
 */
namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
  using System;
  using System.Windows.Forms;
  using System.Security.Cryptography.X509Certificates;
  using PELTELOR.ElreVia.Core.Security;

  public class Html5ControlDetailsDialog : Form
  {
    private IVisualElementIdentification _visualElementIdentification;
    /// <summary>
    /// Set from the same object as _visualElementIdentification. The as cast leaves that field null
    /// unless the element passed to Initialize also implements IVisualElementIdentification, which
    /// OnLoad and verification both require.
    /// </summary>
    private IHtml5VisualElementIdentification _html5VisualElement;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button _closeButton;
    private System.Windows.Forms.GroupBox _generalGroupBox;
    private System.Windows.Forms.GroupBox _signatureGroupBox;
    private System.Windows.Forms.LinkLabel _lblTrustTSACertificate;
    private System.Windows.Forms.TextBox _timestampTextBox;
    private System.Windows.Forms.Label _lblTimestamp;
    private System.Windows.Forms.LinkLabel _lblViewTSACertificate;
    private System.Windows.Forms.Label _lblTimestamped;
    private System.Windows.Forms.LinkLabel _lblTrustCertificate;
    private System.Windows.Forms.LinkLabel _lblViewSignature;
    private System.Windows.Forms.Label _lblDigitallySigned;
    private System.Windows.Forms.Label _categoryLabel;
    private System.Windows.Forms.Label _descriptionLabel;
    private System.Windows.Forms.Label _companyLabel;
    private System.Windows.Forms.Label _versionLabel;
    private System.Windows.Forms.Label _nameLabel;
    private System.Windows.Forms.TextBox _nameTextBox;
    private System.Windows.Forms.TextBox _versionTextBox;
    private System.Windows.Forms.TextBox _categoryTextBox;
    private System.Windows.Forms.TextBox _descriptionTextBox;
    private System.Windows.Forms.TextBox _companyTextBox;

    public Html5ControlDetailsDialog()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Must run before the form is shown. A null element throws here rather than failing later in
    /// OnLoad.
    /// </summary>
    public void Initialize(IHtml5VisualElementIdentification html5VisualElement)
    {
      if (html5VisualElement == null)
      {
        throw new ArgumentNullException("html5VisualElement");
      }

      this._html5VisualElement = html5VisualElement;
      this._visualElementIdentification = html5VisualElement as IVisualElementIdentification;
    }
    
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      
      // Name, Description and Category come from the general identification interface, while
      // Version and Company come from the HTML5 one.
      this._nameTextBox.Text = this._visualElementIdentification.Name;
      this._versionTextBox.Text = this._html5VisualElement.Version;
      this._companyTextBox.Text = this._html5VisualElement.Company;
      this._descriptionTextBox.Text = this._visualElementIdentification.Description;
      this._categoryTextBox.Text = this._visualElementIdentification.Category;

      this.DisplayDigitalSignatureState();
    }

    private void DisplayDigitalSignatureState()
    {
      // These defaults describe an unsigned element, so the error paths below leave the view link
      // disabled and the timestamp row hidden.
      bool html5ElementSigned = false;
      bool isTimestamped = false;
      string timestamp = string.Empty;
      string linkViewTimestampSignatureText = string.Empty;
      bool isHtml5SelfSignedCertificate = false;
      bool isTimestampSelfSignedCertificate = false;

      ISignatureInfo signingInfo;
      VerificationResult verificationResult = this.VerifyHtml5Control(this._visualElementIdentification, out signingInfo);

      switch (verificationResult)
      {
        case VerificationResult.Error:
        case VerificationResult.FileNotSigned:
        case VerificationResult.InvalidSignature:
        case VerificationResult.RevokedCertificate:
        case VerificationResult.UntrustedRootCertificate:
        case VerificationResult.InvalidCertificate:
          this.SetError(verificationResult);
          break;
        // Any other result, such as ExpiredCertificateButTimestampedSigningTime, is treated as
        // signed, and signingInfo is read without a null check.
        default:
          isTimestamped = signingInfo.IsTimeStamped;
          DateTime signingTime = signingInfo.SigningTime;
          signingTime = signingTime.ToLocalTime();
          // The signing time is converted to local time and formatted with the current culture's
          // default DateTime format.
          timestamp = signingTime.ToString();
          if (isTimestamped)
          {
            // GetTSACertificate runs a second, full verification just to obtain the TSA
            // certificate.
            isTimestampSelfSignedCertificate = ((ISecurityManager5)APEnvironment.SecurityMgr).IsUntrustedSelfSignedCertificate(this.GetTSACertificate());
            linkViewTimestampSignatureText = verificationResult == VerificationResult.ExpiredCertificateButTimestampedSigningTime ?
                Strings.LinkViewSignatureExpired : Strings.LinkViewSignature;
            // A self-signed TSA certificate overrides both texts. For example, an expired but
            // timestamped signature with a self-signed TSA shows LinkViewSignatureSelfSigned, not
            // LinkViewSignatureExpired.
            linkViewTimestampSignatureText = isTimestampSelfSignedCertificate ? Strings.LinkViewSignatureSelfSigned : linkViewTimestampSignatureText;
          }
          html5ElementSigned = true;
          isHtml5SelfSignedCertificate = ((ISecurityManager5)APEnvironment.SecurityMgr).IsUntrustedSelfSignedCertificate(this.GetCertificate());
          this._lblViewSignature.Text = isHtml5SelfSignedCertificate ? Strings.LinkViewSignatureSelfSigned : Strings.LinkViewSignature;
          break;
      }

      // The trust links appear only for untrusted self-signed certificates. In the error branch
      // both flags stay false, so both links stay hidden.
      this._lblTrustCertificate.Visible = isHtml5SelfSignedCertificate;
      this._lblTrustTSACertificate.Visible = isTimestampSelfSignedCertificate;
      this.SetLinks(html5ElementSigned);
      this._lblViewTSACertificate.Text = isTimestamped ? linkViewTimestampSignatureText : Strings.No;
      // Links[0] is the label's single default link. Disabling it together with NeverUnderline,
      // plus the designer's ControlText DisabledLinkColor, makes the label read as plain text.
      this._lblViewTSACertificate.Links[0].Enabled = isTimestamped;
      this._lblViewTSACertificate.LinkBehavior = isTimestamped ? LinkBehavior.AlwaysUnderline : LinkBehavior.NeverUnderline;
      this._lblTimestamp.Visible = isTimestamped;
      this._timestampTextBox.Visible = isTimestamped;
      this._timestampTextBox.Text = timestamp;
    }

    /// <summary>
    /// Maps a failed verification result to display text. Error becomes "No (Error)", while the
    /// four certificate and signature failures all become Invalid.
    /// </summary>
    private void SetError(VerificationResult result)
    {
      string messageToDisplay;

      switch (result)
      {
        case VerificationResult.Error:
          messageToDisplay = string.Format("{0} ({1})", Strings.No, Strings.Error);
          break;
        case VerificationResult.FileNotSigned:
          messageToDisplay = string.Format("{0}", Strings.No);
          break;
        case VerificationResult.InvalidCertificate:
        case VerificationResult.InvalidSignature:
        case VerificationResult.RevokedCertificate:
        case VerificationResult.UntrustedRootCertificate:
          messageToDisplay = string.Format("{0}", Strings.Invalid);
          break;
        default:
          messageToDisplay = string.Format("{0}", Strings.No);
          break;
      }

      this._lblViewSignature.Text = messageToDisplay;
      this._lblViewTSACertificate.Text = messageToDisplay;
    }

    /// <summary>
    /// Enables and underlines the signature link only when the element verified as signed.
    /// </summary>
    private void SetLinks(bool status)
    {
      if (status)
      {
        this._lblViewSignature.Links[0].Enabled = true;
        this._lblViewSignature.LinkBehavior = LinkBehavior.AlwaysUnderline;
      }
      else
      {
        this._lblViewSignature.Links[0].Enabled = false;
        this._lblViewSignature.LinkBehavior = LinkBehavior.NeverUnderline;
      }
    }

    /// <summary>
    /// signingInfo is assigned first because an out parameter must be set before returning. Any
    /// exception from verification is reported as VerificationResult.Error instead of propagating.
    /// </summary>
    private VerificationResult VerifyHtml5Control(IVisualElementIdentification elementIdentification, out ISignatureInfo signingInfo)
    {
      signingInfo = null;
      try
      {
        VisualElemSigning visualElemSigning = new VisualElemSigning();
        return visualElemSigning.VerifyHtml5Control(elementIdentification, out signingInfo);
      }
      catch (Exception)
      {
        return VerificationResult.Error;
      }
    }

    /// <summary>
    /// Each call creates a new VisualElemSigning and verifies again, ignoring the result. It
    /// returns null only when no signing info comes back.
    /// </summary>
    private X509Certificate2 GetCertificate()
    {
      ISignatureInfo signingInfo;
      this.VerifyHtml5Control(this._visualElementIdentification, out signingInfo);
      return signingInfo == null ? null : signingInfo.Certificate;
    }

    private X509Certificate2 GetTSACertificate()
    {
      ISignatureInfo signingInfo;
      this.VerifyHtml5Control(this._visualElementIdentification, out signingInfo);
      return signingInfo == null ? null : signingInfo.TSACertificate;
    }

    /// <summary>
    /// Opens the standard certificate viewer owned by the application frame window, and does
    /// nothing when no certificate is available.
    /// </summary>
    private void _lblViewSignature_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      X509Certificate2 certificate = this.GetCertificate();
      if (certificate != null)
      {
        X509Certificate2UI.DisplayCertificate(certificate, ((IWin32Window)APEnvironment.FrameForm).Handle);
      }
    }

    private void _lblViewTSACertificate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      X509Certificate2 certificate = this.GetTSACertificate();
      if (null != certificate)
      {
        X509Certificate2UI.DisplayCertificate(certificate, ((IWin32Window)APEnvironment.FrameForm).Handle);
      }
    }

    /// <summary>
    /// The label changes only if TrustCertificate returns true. The trust link is then hidden and
    /// the view text drops its self-signed wording.
    /// </summary>
    private void _lblTrustCertificate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      X509Certificate2 certificate = this.GetCertificate();
      if (null != certificate && ((ISecurityManager5)APEnvironment.SecurityMgr).TrustCertificate(certificate))
      {
        this._lblTrustCertificate.Visible = false;
        this._lblViewSignature.Text = Strings.LinkViewSignature;
      }
    }

    /// <summary>
    /// On success the TSA label is set to LinkViewSignature, even where it previously showed the
    /// expired-signature text.
    /// </summary>
    private void _lblTrustTSACertificate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      X509Certificate2 tsaCertificate = this.GetTSACertificate();
      if (null != tsaCertificate && ((ISecurityManager5)APEnvironment.SecurityMgr).TrustCertificate(tsaCertificate))
      {
        this._lblTrustTSACertificate.Visible = false;
        this._lblViewTSACertificate.Text = Strings.LinkViewSignature;
      }
    }

    /// <summary>
    /// components is disposed only when it is non-null, since InitializeComponent does not assign
    /// it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if(disposing && this.components != null)
      {
        this.components.Dispose();
      }
      
      base.Dispose (disposing);
    }

    /// <summary>
    /// Sizes, positions and texts come from the form's resources through ApplyResources. The close
    /// button is both AcceptButton and CancelButton with DialogResult OK, so Enter and Escape both
    /// close the dialog with OK.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Html5ControlDetailsDialog));
      this._closeButton = new System.Windows.Forms.Button();
      this._generalGroupBox = new System.Windows.Forms.GroupBox();
      this._versionTextBox = new System.Windows.Forms.TextBox();
      this._categoryTextBox = new System.Windows.Forms.TextBox();
      this._descriptionTextBox = new System.Windows.Forms.TextBox();
      this._companyTextBox = new System.Windows.Forms.TextBox();
      this._nameTextBox = new System.Windows.Forms.TextBox();
      this._categoryLabel = new System.Windows.Forms.Label();
      this._descriptionLabel = new System.Windows.Forms.Label();
      this._companyLabel = new System.Windows.Forms.Label();
      this._versionLabel = new System.Windows.Forms.Label();
      this._nameLabel = new System.Windows.Forms.Label();
      this._signatureGroupBox = new System.Windows.Forms.GroupBox();
      this._lblTrustTSACertificate = new System.Windows.Forms.LinkLabel();
      this._timestampTextBox = new System.Windows.Forms.TextBox();
      this._lblTimestamp = new System.Windows.Forms.Label();
      this._lblViewTSACertificate = new System.Windows.Forms.LinkLabel();
      this._lblTimestamped = new System.Windows.Forms.Label();
      this._lblTrustCertificate = new System.Windows.Forms.LinkLabel();
      this._lblViewSignature = new System.Windows.Forms.LinkLabel();
      this._lblDigitallySigned = new System.Windows.Forms.Label();
      this._generalGroupBox.SuspendLayout();
      this._signatureGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // _closeButton
      // 
      resources.ApplyResources(this._closeButton, "_closeButton");
      this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this._closeButton.Name = "_closeButton";
      this._closeButton.UseVisualStyleBackColor = true;
      // 
      // _generalGroupBox
      // 
      resources.ApplyResources(this._generalGroupBox, "_generalGroupBox");
      this._generalGroupBox.Controls.Add(this._versionTextBox);
      this._generalGroupBox.Controls.Add(this._categoryTextBox);
      this._generalGroupBox.Controls.Add(this._descriptionTextBox);
      this._generalGroupBox.Controls.Add(this._companyTextBox);
      this._generalGroupBox.Controls.Add(this._nameTextBox);
      this._generalGroupBox.Controls.Add(this._categoryLabel);
      this._generalGroupBox.Controls.Add(this._descriptionLabel);
      this._generalGroupBox.Controls.Add(this._companyLabel);
      this._generalGroupBox.Controls.Add(this._versionLabel);
      this._generalGroupBox.Controls.Add(this._nameLabel);
      this._generalGroupBox.Name = "_generalGroupBox";
      this._generalGroupBox.TabStop = false;
      // 
      // _versionTextBox
      // 
      resources.ApplyResources(this._versionTextBox, "_versionTextBox");
      this._versionTextBox.BackColor = System.Drawing.SystemColors.Control;
      this._versionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this._versionTextBox.Name = "_versionTextBox";
      // 
      // _categoryTextBox
      // 
      resources.ApplyResources(this._categoryTextBox, "_categoryTextBox");
      this._categoryTextBox.BackColor = System.Drawing.SystemColors.Control;
      this._categoryTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this._categoryTextBox.Name = "_categoryTextBox";
      // 
      // _descriptionTextBox
      // 
      resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
      this._descriptionTextBox.BackColor = System.Drawing.SystemColors.Control;
      this._descriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this._descriptionTextBox.Name = "_descriptionTextBox";
      // 
      // _companyTextBox
      // 
      resources.ApplyResources(this._companyTextBox, "_companyTextBox");
      this._companyTextBox.BackColor = System.Drawing.SystemColors.Control;
      this._companyTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this._companyTextBox.Name = "_companyTextBox";
      // 
      // _nameTextBox
      // 
      resources.ApplyResources(this._nameTextBox, "_nameTextBox");
      this._nameTextBox.BackColor = System.Drawing.SystemColors.Control;
      this._nameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this._nameTextBox.Name = "_nameTextBox";
      // 
      // _categoryLabel
      // 
      resources.ApplyResources(this._categoryLabel, "_categoryLabel");
      this._categoryLabel.Name = "_categoryLabel";
      // 
      // _descriptionLabel
      // 
      resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
      this._descriptionLabel.Name = "_descriptionLabel";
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
      // _nameLabel
      // 
      resources.ApplyResources(this._nameLabel, "_nameLabel");
      this._nameLabel.Name = "_nameLabel";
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
      // _lblTrustTSACertificate
      // 
      resources.ApplyResources(this._lblTrustTSACertificate, "_lblTrustTSACertificate");
      this._lblTrustTSACertificate.Name = "_lblTrustTSACertificate";
      this._lblTrustTSACertificate.TabStop = true;
      this._lblTrustTSACertificate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lblTrustTSACertificate_LinkClicked);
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
      // Html5ControlDetailsDialog
      // 
      this.AcceptButton = this._closeButton;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.CancelButton = this._closeButton;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this._signatureGroupBox);
      this.Controls.Add(this._generalGroupBox);
      this.Controls.Add(this._closeButton);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "Html5ControlDetailsDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.TopMost = false;
      this._generalGroupBox.ResumeLayout(false);
      this._generalGroupBox.PerformLayout();
      this._signatureGroupBox.ResumeLayout(false);
      this._signatureGroupBox.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
