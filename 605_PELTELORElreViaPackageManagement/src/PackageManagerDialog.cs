/*
 * Hosts a package manager control in a dialog and collects and filters package signature results.
 * PackageManagerDialog stores its constructor arguments and builds a PackageManagerControl inside
 * the designer's panel in OnLoad. PackageSignature loads each package file for inspection, asks
 * the package engine for the packages it references, and verifies the files that are package
 * files. CompareLists then keeps the signatures that still need attention: those signed but not
 * verified, those with no accepted entry, and those whose accepted entry the service's Compare
 * rejects. PackageSignatureDetailsDialog shows one package name and its details text, set through
 * Initialize.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Linq;
using System.IO;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagementUI
{
  [SuppressMessage("AP.Patterns", "Pat002", Justification = "/ No F1 help available")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_package_manager.htm")]
  public partial class PackageManagerDialog : Form
  {
    /// <summary>
    /// Bold variant of the form's font, built once in the parameterless constructor.
    /// </summary>
    private Font _boldFont;
    private PackageManagerControl _maintainControl;
    /// <summary>
    /// Left at the enum's default value when the parameterless constructor is used.
    /// </summary>
    InstallationMode _mode;
    private string _userEnvironmentVariableFile;
    /// <summary>
    /// Starts as true, so the store control is shown unless the three-argument constructor passes
    /// false; false also turns off automatic update search in OnLoad.
    /// </summary>
    private bool _storeConntrolVisiblity = true;

    #region Dialog Creator

    public PackageManagerDialog() : base()
    {
      InitializeComponent();   // Erzeugt damit die Controls, sonst wird die Erzeugungsreihenfolge verletzt
      // Built after InitializeComponent so it derives from the font the resources applied to the
      // form.
      _boldFont = new Font(this.Font, FontStyle.Bold);
    }

    /// <summary>
    /// Chaining to this() runs InitializeComponent first; _userEnvironmentVariableFile stays null
    /// with this overload.
    /// </summary>
    public PackageManagerDialog(InstallationMode mode) : this()
    {
      this._mode = mode;
    }

    public PackageManagerDialog(bool storeConntrolVisiblity, InstallationMode mode, string userEnvironmentVariableFile) : this()
    {
      this._storeConntrolVisiblity = storeConntrolVisiblity;
      this._mode = mode;
      this._userEnvironmentVariableFile = userEnvironmentVariableFile;
    }
    #endregion

    /// <summary>
    /// The control is built here rather than in a constructor because the chained constructors
    /// assign their fields only after this() returns; by load time _mode, the file and the
    /// visibility flag all hold their final values.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      this._maintainControl = new PackageManagerControl(_mode, _userEnvironmentVariableFile);
      _maintainControl.SetStoreControlVisibility(_storeConntrolVisiblity);
      // With the store hidden, the engine's automatic update search is switched off; the cast to
      // IPackageEngine3 throws if the engine does not implement it.
      if (_storeConntrolVisiblity == false)
      {
        ((IPackageEngine3)APEnvironment.PackageEngine).AutomaticUpdateSearch(false);
      }
      // Fill docking makes the control take the whole panel, whose size and placement come from
      // the resources.
      _maintainControl.Dock = DockStyle.Fill;
      _maintainControl.Visible = true;

      _panel.Controls.Add(this._maintainControl);

      this.Activate();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }
  }

  public class PackageSignature
  {
    public Guid Id { get; set; }
    public Version Version { get; set; }
    public string Name { get; set; }
    public SignatureVerificationStates State { get; set; }
    public Exception Exception { get; set; }

    public X509Certificate2Collection Certificates { get; set; }
    public DateTime TSATimeStamp { get; set; }
    public X509Certificate2 TSACertificate { get; set; }

    public string StateDescription { get; set; }

    #region Get Signature

    /// <summary>
    /// A failure while loading any file, or the same package Id appearing twice (Dictionary.Add
    /// throws), makes the whole result null, so callers must handle null.
    /// </summary>
    internal static IEnumerable<PackageSignature> GetAllPackageSignatures(IEnumerable<string> packageFiles)
    {
      try
      {
        List<IPackageInstallationContext> contexts = new List<IPackageInstallationContext>();
        Dictionary<Guid, IEnumerable<IPackageInstallationContext>> idToReferencedContexts = new Dictionary<Guid, IEnumerable<IPackageInstallationContext>>();
        foreach (string f in packageFiles)
        {
          IPackageInstallationContext context = GetContextForInspection(f);
          contexts.Add(context);
          // For an existing file, referenced packages are searched in its directory; any other
          // path is passed on unchanged.
          var pkgDirPath = LongPathFile.Exists(f) ? LongPath.GetDirectoryName(f) : f;
          IEnumerable<IPackageInstallationContext> referencedContexts = APEnvironment.PackageEngine.GetReferencedContextsForInstallation(context, pkgDirPath);
          idToReferencedContexts.Add(context.Package.Id, referencedContexts);
        }

        return GetAllPackageSignatures(contexts, packageFiles, idToReferencedContexts);
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Contexts and files are paired by position through Zip, so items beyond the shorter sequence
    /// are dropped, and ToDictionary throws on a duplicate Id. Referenced packages are then added
    /// once each, skipping any already present or already installed at that exact version.
    /// </summary>
    internal static IEnumerable<PackageSignature> GetAllPackageSignatures(IEnumerable<IPackageInstallationContext> contexts,
      IEnumerable<string> packageFiles, IDictionary<Guid, IEnumerable<IPackageInstallationContext>> idToReferencedContexts)
    {
      Dictionary<Guid, PackageSignature> packageSignatures =
        contexts.Zip(packageFiles, (ctx, pf) => new Tuple<IPackageInstallationContext, string>(ctx, pf))
        .Select(e => GetPackageSignature(e.Item1, e.Item2)).ToDictionary(e => e.Id);
      // find the signatures of all dependend packages
      foreach (IEnumerable<IPackageInstallationContext> referencedContexts in idToReferencedContexts.Values)
      {
        foreach (var referencedContext in referencedContexts)
        {
          if (!packageSignatures.ContainsKey(referencedContext.Package.Id) &&
            !APEnvironment.PackageEngine.IsPackageInstalled(referencedContext.Package.Id, referencedContext.Package.Version))
          {
            var c9 = referencedContext as IPackageInstallationContext9;
            // Nulls in PackagePath or FileName become empty strings, so the combined path is never
            // null.
            string refFile = LongPath.Combine(((IPackageInstallationContext6)c9).PackagePath ?? "", c9.FileName ?? "");
            // Only a file with the .package extension, in any letter case, is verified; any other
            // reference is recorded as Unsigned with no certificates.
            if (!string.IsNullOrEmpty(refFile) && Path.GetExtension(refFile).ToLowerInvariant() == ".package")
              packageSignatures.Add(referencedContext.Package.Id, GetPackageSignature(referencedContext, refFile));
            else
              packageSignatures.Add(referencedContext.Package.Id, new PackageSignature() { State = SignatureVerificationStates.Unsigned, Id = referencedContext.Package.Id, Version = referencedContext.Package.Version, Name = referencedContext.Package.Name.LocalizedString });
          }
        }
      }
      return packageSignatures.Values;
    }

    private static IPackageInstallationContext GetContextForInspection(string path)
    {
      // The stream is closed as soon as the context has been created.
      using (AuthFileStream packageStream = new AuthFileStream(path, FileMode.Open, FileAccess.Read))
      {
        IPackage package = ((IPackageEngine10)APEnvironment.PackageEngine).LoadCompressedPackageForInspection(packageStream);
        return APEnvironment.PackageEngine.CreateContext(package);
      }
    }

    /// <summary>
    /// Identity fields are set before verification, so a failure still yields a result naming the
    /// package. A path without the .package extension returns with State left at its default value;
    /// any exception sets Unsigned and is kept in Exception.
    /// </summary>
    internal static PackageSignature GetPackageSignature(IPackageInstallationContext context, string path)
    {
      var result = new PackageSignature() { Id = context.Package.Id, Version = context.Package.Version, Name = context.Package.Name.LocalizedString };

      try
      {
        if (Path.GetExtension(path).ToLowerInvariant() == ".package")
        {
          X509Certificate2 signCert;
          DateTime timestamp;
          X509Certificate2 timestampingCertificate;
          result.State = APEnvironment.PackageEngine.VerifyPackageFile(path, out signCert, out timestamp, out timestampingCertificate);

          // Build's result is not checked; whatever elements the chain holds are copied in order,
          // starting with the signing certificate, and Certificates is empty rather than null when
          // no signing certificate came back.
          if (result.State != SignatureVerificationStates.Unsigned)
          {
            X509Certificate2Collection certChain = new X509Certificate2Collection();
            if (signCert != null)
            {
              X509Chain chain = new X509Chain();
              chain.Build(signCert);
              foreach (X509ChainElement certElement in chain.ChainElements)
                certChain.Add(certElement.Certificate);
            }
            result.Certificates = certChain;
            result.TSATimeStamp = timestamp;
            result.TSACertificate = timestampingCertificate;
          }
        }
      }
      catch (Exception e)
      {
        result.State = SignatureVerificationStates.Unsigned;
        result.Exception = e;

        return result;
      }

      return result;
    }

    #endregion

    /// <summary>
    /// Merges the accepted arrays into one set, skipping null or empty arrays. The first entry wins
    /// when the same Id and Version appear more than once. No signatures gives null, and no
    /// accepted lists returns the input unchanged.
    /// </summary>
    internal static IEnumerable<PackageSignature> CompareLists(IEnumerable<PackageSignature> packageSignatures, IEnumerable<IAcceptedPackageSignature[]> allAcceptedPackageSignatures)
    {
      if (packageSignatures == null || !packageSignatures.Any())
        return null;
      if (allAcceptedPackageSignatures == null || !allAcceptedPackageSignatures.Any())
        return packageSignatures;
      Dictionary<string, IAcceptedPackageSignature> acceptedPackageSignatures = new Dictionary<string, IAcceptedPackageSignature>();
      foreach (IAcceptedPackageSignature[] acceptedSignatures in allAcceptedPackageSignatures)
      {
        if (acceptedSignatures == null || acceptedSignatures.Length == 0)
          continue;
        foreach (IAcceptedPackageSignature acceptedPackageSignature in acceptedSignatures)
        {
          // Keying on Id and Version together keeps the same package at two versions as separate
          // entries.
          string uniqueKey = string.Format("{0}, {1}", acceptedPackageSignature.Id, acceptedPackageSignature.Version);
          if (!acceptedPackageSignatures.ContainsKey(uniqueKey))
            acceptedPackageSignatures.Add(uniqueKey, acceptedPackageSignature);
        }
      }
      return CompareLists(packageSignatures, acceptedPackageSignatures.Values);
    }

    internal static IEnumerable<PackageSignature> CompareLists(IEnumerable<PackageSignature> packageSignatures, IEnumerable<IAcceptedPackageSignature> acceptedPackageSignatures)
    {
      if (packageSignatures == null || !packageSignatures.Any())
        return null;
      if (acceptedPackageSignatures == null || !acceptedPackageSignatures.Any())
        return packageSignatures;

      List<PackageSignature> result = new List<PackageSignature>();
      foreach (PackageSignature ps in packageSignatures)
      {
        // State is tested as flags: Signed set with Verified clear keeps the signature without
        // looking up any accepted entry.
        if ((ps.State & SignatureVerificationStates.Signed) != 0 && (ps.State & SignatureVerificationStates.Verified) == 0)
          result.Add(ps);
        else
        {
          // A match needs both the Id and the Version to be equal.
          IAcceptedPackageSignature acceptedPackageSignature = acceptedPackageSignatures == null ? null : acceptedPackageSignatures.FirstOrDefault(e => e.Id == ps.Id && e.Version == ps.Version);
          if (acceptedPackageSignature == null)
            result.Add(ps);
          else
          {
            // The first certificate is the signer, because GetPackageSignature copies the chain
            // starting with the signing certificate.
            X509Certificate2 signCert = ps.Certificates != null && ps.Certificates.Count > 0 ? ps.Certificates[0] : null;
            if (!APEnvironment.AcceptedPackageSignatureService.Compare(acceptedPackageSignature, ps.State, signCert, ps.TSATimeStamp, ps.TSACertificate))
              result.Add(ps);
          }
        }
      }
      return result;
    }
  }

  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_package_manager.htm")]
  public partial class PackageSignatureDetailsDialog : Form
  {
    public PackageSignatureDetailsDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Call this before showing the dialog. Select(0, 0) puts the caret at the start with nothing
    /// selected, so the read-only text is not shown fully highlighted when it gets focus.
    /// </summary>
    public void Initialize(string packageName, string details)
    {
      _lPackageName.Text = packageName;
      _tbDetails.Text = details;
      _tbDetails.Select(0, 0);
    }


    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

  }
}
