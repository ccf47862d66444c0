/*
 * Shows a list of package signatures, each with an icon, a signer column and a tooltip, and works
 * out whether the set may be accepted. FillList first sorts the whole set into two flags, then
 * writes a StateDescription onto every PackageSignature and builds one list item per signature,
 * tagged with its Id. UpdateState turns the two flags and the checkbox into
 * ContainsInvalidPackages and sets whether the checkbox is visible; clicking the checkbox reruns
 * it and raises InvalidPackagesChanged. Double-clicking an item finds its signature again by Id in
 * the stored sequence and opens a details dialog with the description that FillList wrote.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI.Properties;

namespace PELTELOR.ElreVia.PackageManagementUI
{
  public partial class PackageSignaturesControl : UserControl
  {
    public PackageSignaturesControl()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Replaces the list's contents. The sequence is enumerated several times (two Any checks and
    /// the loop) and is kept for double-click lookups, so it has to yield the same signatures each
    /// time. Writing StateDescription onto them is how the tooltip and the details dialog get their
    /// text.
    /// </summary>
    public void FillList(IEnumerable<PackageSignature> packageSignatures)
    {
      this._packageSignatures = packageSignatures;

      // check before filling list, the state of the packageSignatures might change in course of preparing text/icon for display
      this._containsUnsignedOrSelfSigned = packageSignatures.Any(ps => ps.State == SignatureVerificationStates.Unsigned ||
        ((ps.State & SignatureVerificationStates.Signed) == SignatureVerificationStates.Signed && (ps.State & SignatureVerificationStates.SelfSigned) == SignatureVerificationStates.SelfSigned));
      // A blocker is any signature with an exception, one that is neither unsigned nor signed, or
      // one that is signed without being verified. A blocker keeps the list invalid whatever the
      // checkbox says.
      this._containsBlocker = packageSignatures.Any(ps => ps.Exception != null ||
        (ps.State != SignatureVerificationStates.Unsigned && (ps.State & SignatureVerificationStates.Signed) != SignatureVerificationStates.Signed) ||
        ((ps.State & SignatureVerificationStates.Signed) == SignatureVerificationStates.Signed && (ps.State & SignatureVerificationStates.Verified) != SignatureVerificationStates.Verified));
      // The flags are set before any item exists, so ContainsInvalidPackages and the checkbox are
      // already right when the caller reads them after FillList returns. No event is raised here,
      // so the caller has to query the property itself.
      this.UpdateState();

      List<ListViewItem> items = new List<ListViewItem>();
      foreach (PackageSignature packSign in packageSignatures)
      {
        string[] text;
        int imgIndex;
        bool isError = false;
        // State must equal Unsigned exactly, not just contain that bit; any other state without
        // the Signed bit falls through to the final error branch.
        if (packSign.State == SignatureVerificationStates.Unsigned)
        {
          text = new string[] { packSign.Name, Resources.SignSource_Unsigned };
          imgIndex = this.GetImageIndex(SignState.Warn);
          packSign.StateDescription = Resources.Sign_NoSignFound;
        }
        else if ((packSign.State & SignatureVerificationStates.Signed) == SignatureVerificationStates.Signed)
        {
          // For signed and verified signatures, a certificate that is not self-signed shows as
          // good with its organization, and a self-signed one shows as good or warned depending on
          // the Untrusted bit.
          if ((packSign.State & SignatureVerificationStates.Verified) == SignatureVerificationStates.Verified)
          {
            if ((packSign.State & SignatureVerificationStates.SelfSigned) != SignatureVerificationStates.SelfSigned)
            {
              // TryGetOrganization falls back to the unsigned label when there is no certificate
              // or no O= part, so a verified signature can still read as unsigned in the second
              // column.
              text = new string[] { packSign.Name, this.TryGetOrganization(packSign.Certificates) };
              imgIndex = this.GetImageIndex(SignState.Good);
              packSign.StateDescription = Resources.Sign_VerifiedSign;
            }
            else
            {
              // Both self-signed cases put the verified text and the trust note on two lines,
              // because AppendLine ends the first line.
              if ((packSign.State & SignatureVerificationStates.Untrusted) != SignatureVerificationStates.Untrusted)
              {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(Resources.Sign_VerifiedSign);
                sb.Append(Resources.Sign_TrustedSelfSignedCert);
                text = new string[] { packSign.Name, Resources.SignSource_SelfSigned };
                imgIndex = this.GetImageIndex(SignState.Good);
                packSign.StateDescription = sb.ToString();
              }
              else
              {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(Resources.Sign_VerifiedSign);
                sb.Append(Resources.Sign_UntrustedSelfSignedCert);
                text = new string[] { packSign.Name, Resources.SignSource_SelfSigned };
                imgIndex = this.GetImageIndex(SignState.Warn);
                packSign.StateDescription = sb.ToString();
              }
            }
          }
          else
          {
            // A signed but unverified signature gets red text and the bad icon; when an exception
            // is present, its message goes into the description.
            isError = true;
            // signature valid, but verification failed.
            text = new string[] { packSign.Name, Resources.SignSource_Unknown };
            imgIndex = this.GetImageIndex(SignState.Bad);
            if (packSign.Exception != null)
              packSign.StateDescription = string.Format(Resources.Sign_UnverifiedSignError0, packSign.Exception.Message);
            else
              packSign.StateDescription = Resources.Sign_UnverifiedSign;
          }
        }
        else
        {
          // This branch covers a state that is neither exactly Unsigned nor has the Signed bit.
          // The description uses the exception message if there is one, otherwise a generic
          // unknown-error text.
          isError = true;
          // signature not valid
          text = new string[] { packSign.Name, Resources.SignSource_Unknown };
          imgIndex = this.GetImageIndex(SignState.Bad);
          packSign.StateDescription = string.Format(Resources.Sign_UnexpectedErrorOccured0, (packSign.Exception != null ? packSign.Exception.Message : Resources.SignInfo_UnknownError));
        }
        // imgIndex selects an image from the SmallImageList built in OnLoad. The Id in Tag is what
        // the double-click handler uses to find the signature again.
        ListViewItem item = new ListViewItem(text, imgIndex);
        item.Tag = packSign.Id;
        item.ToolTipText = CreateTooltip(packSign);
        if (isError)
          item.ForeColor = Color.Red;
        items.Add(item);
      }
      // Items are built first and added with one AddRange between BeginUpdate and EndUpdate, so
      // the view redraws once; Clear drops any earlier fill.
      this._lvListOfPackage.BeginUpdate();
      this._lvListOfPackage.Items.Clear();
      this._lvListOfPackage.Items.AddRange(items.ToArray());
      this._lvListOfPackage.EndUpdate();
      // Sizes each column to its widest cell text once the items are in.
      this._lvListOfPackage.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
    }

    /// <summary>
    /// True when there is a blocker, or when unsigned or self-signed signatures exist and the
    /// checkbox is unchecked; only UpdateState recomputes it.
    /// </summary>
    public bool ContainsInvalidPackages { get; private set; }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // The order in which the three images are added fixes the indices that GetImageIndex
      // returns: 0 for warn, 1 for bad, 2 for good.
      var imgs = new ImageList();
      imgs.Images.Add(Resources.UnavailableLibrary);
      imgs.Images.Add(Resources.TamperedLibrary);
      imgs.Images.Add(Resources.SignedLibWithDeps);

      this._lvListOfPackage.SmallImageList = imgs;
      // The two columns match the two strings per item from FillList: the package name and the
      // signer source. A width of -1 sizes each column to its content.
      this._lvListOfPackage.Columns.AddRange(new ColumnHeader[] {
        new ColumnHeader { Text = Resources.PackageColon, TextAlign = HorizontalAlignment.Left, Width = -1 },
        new ColumnHeader { Text = Resources.SignSourceColon, TextAlign = HorizontalAlignment.Left, Width = -1 }
      });
    }

    /// <summary>
    /// Maps the state to an image position instead of casting it, because the enum values (Bad 0,
    /// Warn 1) differ from the image order (warn 0, bad 1). Any unknown value gets the bad icon.
    /// </summary>
    private int GetImageIndex(SignState state)
    {
      switch (state)
      {
        case SignState.Warn: return 0;
        case SignState.Bad: return 1;
        case SignState.Good: return 2;
        default: return 1;
      }
    }

    /// <summary>
    /// Reads the organization from the first certificate's subject only. For example, a subject
    /// decoded as "CN=Tools; O=Example; C=US" splits and trims into three parts; the first part
    /// starting with O= is "O=Example", and Substring(2) returns "Example".
    /// </summary>
    private string TryGetOrganization(X509Certificate2Collection certs)
    {
      if (certs == null || certs.Count == 0)
        return Resources.SignSource_Unsigned;
      string org = certs[0].SubjectName.Decode(X500DistinguishedNameFlags.UseSemicolons).Split(';').Select(p => p.Trim()).FirstOrDefault(e => e.StartsWith("O="));
      return org == null ? Resources.SignSource_Unsigned : org.Substring(2);
    }

    /// <summary>
    /// Builds the tooltip in this order: the description, one block per certificate with its
    /// subject and validity, then the timestamp. The timestamp certificate block appears only when
    /// a timestamp is set.
    /// </summary>
    private static string CreateTooltip(PackageSignature packSign)
    {
      StringBuilder toolTip = new StringBuilder();
      toolTip.AppendLine(packSign.StateDescription);
      if (packSign.Certificates != null && packSign.Certificates.Count > 0)
      {
        foreach (var cert in packSign.Certificates)
        {
          toolTip.AppendLine();
          toolTip.AppendLine(Resources.SignInfo_CertTitle);
          toolTip.AppendLine(string.Format(Resources.SignInfo_Subject0, cert.Subject));
          toolTip.AppendLine(string.Format(Resources.SignInfo_NotBefore0NotAfter1, cert.NotBefore, cert.NotAfter));
        }
      }
      if (packSign.TSATimeStamp != default(DateTime) && packSign.TSATimeStamp != DateTime.MinValue)
      {
        toolTip.AppendLine();
        toolTip.AppendLine(string.Format(Resources.SignInfo_Timestamp0, packSign.TSATimeStamp));

        if (packSign.TSACertificate != null)
        {
          toolTip.AppendLine();
          toolTip.AppendLine(Resources.SignInfo_TSACertTitle);
          toolTip.AppendLine(string.Format(Resources.SignInfo_Subject0, packSign.TSACertificate.Subject));
          toolTip.AppendLine(string.Format(Resources.SignInfo_NotBefore0NotAfter1, packSign.TSACertificate.NotBefore, packSign.TSACertificate.NotAfter));
        }
      }
      return toolTip.ToString();
    }

    /// <summary>
    /// Compares subjects byte for byte on their encoded form and returns true at the first
    /// certificate whose subject matches.
    /// </summary>
    private static bool ContainsSubject(X509Certificate2Collection certs, X500DistinguishedName subject)
    {
      foreach (var cert in certs)
      {
        if (cert.SubjectName.RawData.SequenceEqual(subject.RawData))
          return true;
      }
      return false;
    }

    /// <summary>
    /// A CheckBox toggles Checked before it raises Click, so UpdateState sees the new choice. The
    /// event then lets a host re-read ContainsInvalidPackages.
    /// </summary>
    private void _cbAllowUnsignedAndSelfSigned_Click(object sender, EventArgs e)
    {
      this.UpdateState();
      if (this.InvalidPackagesChanged != null)
        this.InvalidPackagesChanged(this, new EventArgs());
    }

    /// <summary>
    /// Example: one unsigned signature and no blocker gives an invalid set with the checkbox
    /// visible and unchecked; checking the box makes the set valid. With any blocker the set stays
    /// invalid and the checkbox is hidden.
    /// </summary>
    private void UpdateState()
    {
      this.ContainsInvalidPackages = this._containsBlocker ||
        (this._containsUnsignedOrSelfSigned && !this._cbAllowUnsignedAndSelfSigned.Checked);
      this._cbAllowUnsignedAndSelfSigned.Visible = !this._containsBlocker && this._containsUnsignedOrSelfSigned;
    }

    private void _lvListOfPackage_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      // GetItemAt returns null when the click misses every item, and then nothing opens.
      ListViewItem item = this._lvListOfPackage.GetItemAt(e.X, e.Y);
      if (item != null)
      {
        // Tag holds the Guid Id set in FillList. The signature is found again in the sequence
        // stored there, and its StateDescription is the text FillList wrote.
        Guid id = (Guid)item.Tag;
        PackageSignature signature = this._packageSignatures.FirstOrDefault(ps => ps.Id == id);
        StringBuilder message = new StringBuilder();
        message.AppendLine(signature.StateDescription);
        message.AppendLine();
        message.AppendLine(Common.CreateCertsAndTimeStamp(signature));
        PackageSignatureDetailsDialog sigDlg = new PackageSignatureDetailsDialog();
        sigDlg.Initialize(signature.Name, message.ToString());
        sigDlg.ShowDialog(this);
      }
    }

    public event EventHandler InvalidPackagesChanged;

    /// <summary>
    /// Set once per FillList and read by UpdateState; it is true for a signature that is exactly
    /// Unsigned or has both the Signed and SelfSigned bits.
    /// </summary>
    private bool _containsUnsignedOrSelfSigned = false;
    private bool _containsBlocker = false;
    /// <summary>
    /// Kept from the last FillList so that a double-click can resolve an item's Id; it is null
    /// before the first fill.
    /// </summary>
    private IEnumerable<PackageSignature> _packageSignatures = null;

    enum SignState
    {
      Bad = 0,
      Warn = 1,
      Good = 2,
    }
  }
}
