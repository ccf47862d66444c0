using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.Contracts;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Security.Cryptography.X509Certificates;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagement;
using System.Xml.Schema;
using System.Security.Principal;

namespace PELTELOR.ElreVia.PackageManagement
{
  // Another version of IProfileSelectionList and IPackage4 to IPackage9: the package management (394) implements the copies in
  // _3S.ElreVia.PackageManagement (IProfileSelectionList.cs, IPackage4.cs ...), which are built instead.
#if PACKAGE_INTERFACES_V3
  #region ProfileSelectionList

  #region interface IProfileSelectionList

  /// <summary>
  /// Provides a list of target profiles and languages that can be chosen for installation
  /// </summary>
  [ReleasedInterface]
  public interface IProfileSelectionList
  {
    /// <summary>
    /// Context IProfileSelection containing all combinations of target profile selections (e.g. ELREVIA v2.4) and language codes
    /// </summary>
    IProfileSelection[] Values
    {
      get;
    }
  }

  #endregion


  #endregion

  #region IPackage4

  /// <summary>
  /// Specifies the type of a package. 
  /// </summary>
  [ReleasedInterface]
  public interface IPackage4 : IPackage3
  {
    #region Properties
    
    #region Obsolete

    /// <summary>
    /// Get the value indicating whether the package is running as server or client side device package.
    /// It is used to determine if only client or server device packages can be selected for installation.
    /// </summary>
    [Obsolete("No longer used due to network capability!")]
    ServerClientMode ClientServerDevicePackageMode { set; get; }

    /// <summary>
    /// Get the flag, which states if the package has to be user certified on every computer or only one time
    /// </summary>
    [Obsolete()]
    bool UseOperatingModes { set; get; }
    #endregion
 
    #region Package Group
    /// <summary>
    /// All packages of COMPANY FOO ENGINEERING must have the same group value, that they can be installed simultaneously. 
    /// COMPANY FOO has to give the unique group value.
    /// <remarks>
    ///   A simple trick to create a group ID is to use the <see href="http://www.wikipedia.org/wiki/Reverse_domain_name">reverse domain name</see> of the company: For COMPANY FOO,
    ///   which e.g. owns the domain name <c>foo-engineering.com</c> or <c>foo-engineering.net</c>,  would use
    ///   <code>COM.FOO-ENGINEERING.PACKAGES</code>
    /// </remarks>
    /// </summary>
    string PackageGroup { get; set; }
    #endregion

    #endregion
  }

  #endregion

  #region IPackage5

  /// <summary>
  /// Specifies the use of extended print info. 
  /// </summary>
  [ReleasedInterface]
  public interface IPackage5 : IPackage4
  {
    #region Properties

    /// <summary>
    /// true, if printing shall use culture of the package's extended print info
    /// </summary>
    bool UseCultureOfExtendedPrintInfo { get; }

    /// <summary>
    /// Gets the defined options of the export assistant page.
    /// </summary>
    /// <returns>A list of strings which contain the options. Provide IDs in order to get translatable options.</returns>
    List<string> GetExportPackageProperties();

    /// <summary>
    /// Gets the value of export assistant property at a given position.
    /// </summary>
    /// <param name="nIndex">Index of the export assistant property to get value for.</param>
    /// <returns>Returns true if property is enabled else returns false if the property is disabled</returns>
    bool GetExportPackagePropertiesValueAt(int nIndex);

    /// <summary>
    /// Returns whether the package exports allow running modes are ElreVia-specific or specific to each package. True means per-package running modes.
    /// </summary>
    bool UsePackageSpecificAccessModes { get; }
    #endregion

    #region Package Restrictions
    /// <summary>
    /// Returns whether the package is disabled
    /// </summary>
    bool AllowInstallationByUsers { get; }

    /// <summary>
    /// Returns whether the package is automatically installed with ElreVia
    /// </summary>
    bool AutomaticPackageInstallation { get; }

    /// <summary>
    /// Returns whether the package can select for installation by different users
    /// </summary>
    bool AllowInstallationForDifferentUsers { get; }

    /// <summary>
    /// Returns whether the package is visible in Launcher. It is only possible to install or uninstall it using the command line.
    /// </summary>
    bool VisibleInLauncher { get; }
    #endregion

    /// <summary>
    /// Gets the extended print info. May be null.
    /// </summary>
    IExtendedPrintInfo PrintInfo { get; }

    /// <summary>
    /// Gets pre-install actions of the package.
    /// </summary>
    IPreInstallAction[] PreInstallActions { get; }

    /// <summary>
    /// Is true if this package disallows automatic update by a newer version (see <see cref="OverwriteOption.OverwriteByLatestVersion"/>).
    /// </summary>
    bool DisallowUpdateByNewerVersion { get; }

    IDependency[] Dependencies { get; }
  }

  #endregion

  #region IPackage6

  /// <summary>
  /// Specifies whether a package can be installed and/or shared per user or just per machine.
  /// </summary>
  [ReleasedInterface]
  public interface IPackage6 : IPackage5
  {
    /// <summary>
    /// Gets the value indicating whether the package is allowed to be installed for all users, i.e. per machine.
    /// </summary>
    bool AllowMachineInstallation { get; }

    /// <summary>
    /// Gets the value indicating whether the package is allowed to be installed for just the current user.
    /// </summary>
    bool AllowUserInstallation { get; }
  }

  #endregion

  #region IPackage7
  /// <summary>
  /// Extends <see cref="IPackage6"/> by <see cref="IPackage7.UserPackageAssistantOptions"/> property
  /// </summary>
  [ReleasedInterface]
  public interface IPackage7 : IPackage6
  {
    /// <summary>
    /// Gets and sets the UserPackageAssistantOptions object that provides class-based access to the QueryUserPackageAssistantOptionsCAT category defined by the installer
    /// </summary>
    UserPackageAssistantOptions UserPackageAssistantOptions { get; }
  }

  #endregion
 
  #region interface IPackage8

  /// <summary>
  /// Overrides the IPackage.OriginURL property.
  /// </summary>
  [ReleasedInterface]
  public interface IPackage8 : IPackage7
  {
    /// <summary>
    /// Get URL where package can be downloaded.
    /// This property is read-only because the URL is emitted with each export operation
    /// So it cannot be edited anymore because it should be identical to that URL.
    /// </summary>
    new string OriginURL { get; }
  }

  #endregion

  #region IPackage9

  /// <summary>
  /// Specifies tags, the language flag and the required language model version.
  /// </summary>
  [ReleasedInterface]
  public interface IPackage9 : IPackage8
  {
    #region Properties

    /// <summary>
    /// Get the list of tags.
    /// </summary>
		[Obsolete("Needs replacement by more flexible properties")]
    string[] Tags {get;}

		/// <summary>
		/// Returns whether the package is a language and therefore language packs and translations can be offered for that language for this package.
		/// </summary>
		bool IsLanguage { get; }

    /// <summary>
    /// Returns the Language Model version required by this package.
    /// </summary>
    string LanguageModelVersion { get; }
    #endregion
  }

  #endregion
#endif

  #region IComponent4

  /// <summary>
  /// Specifies an Component  that can be selected or deselected for installation in the Components Dialog.
  /// </summary>
  [ReleasedInterface]
  public interface IComponent4 : IComponent3
  {
    // The package management (394), the one implementation, was written against the version of IComponent4 without these members.
#if PACKAGE_INTERFACES_V3
    /// <summary>
    /// Gets whether the component can only be installed per user or per machine or both.
    /// </summary>
    ComponentInstallationMode InstallationMode { get; }

    /// <summary>
    /// Gets whether the component is installable for user-mode PCS IDE and/or machine-mode PCS IDE
    /// </summary>
    ComponentElreViaIDEMode ElreViaIDEMode { get; }

    /// <summary>
    /// Gets whether the component is selected by default in the Select Components Dialog.
    /// </summary>
    bool SelectedByDefaultOnGUI { get; }

    /// <summary>
    /// Gets whether the component is visible during the Component selection.
    /// </summary>
    bool Visible { get; }
#endif
  }

  #endregion

  #region Interface IAcceptedPackageSignature

  /// <summary>
  /// Part of the framework needed to determine whether a user chose to accept untrusted/expired signatures on the first installation of a package with a 
  /// specific Id and version and then installed the package again. The new installation will be checked against the installation context returned by <see cref="IAcceptedPackageSignatureService"/>
  /// The interface is used as a placeholder for platform specific implementation of individual signatures (certificates)
  /// </summary>
  [ReleasedInterface]
  public interface IAcceptedPackageSignature
  {
		/// <summary>
    /// Returns the Id for this <see cref="IAcceptedPackageSignature"/>
    /// </summary>
    Guid Id { get; }

		/// <summary>
    /// Returns the <see cref="Version"/> for this <see cref="IAcceptedPackageSignature"/>
    /// </summary>
    Version Version { get; }

    /// <summary>
    /// Returns whether this signature has expired
    /// </summary>
    bool Expired { get; }

    /// <summary>
    /// Returns whether the signer of the package is a self signed certificate.
    /// </summary>
    bool SelfSigned { get; }

    /// <summary>
    /// Returns whether the signature is untrusted.
    /// </summary>
    bool Untrusted { get; }

    /// <summary>
    /// Gets the binary form of the leaf certifcate
    /// </summary>
    /// <returns>The raw package signer leaf certificate, or a zero-length bye array if no raw package signer certificate</returns>
    byte[] GetCertificate();
    /// <summary>
    /// Gets the timestamp as verified by the CA's TSA 
    /// </summary>
    /// <remarks>
    /// Can be <see cref="DateTime.MinValue"/> if no timestamp is present, even if the signature is timestamped.
    /// </remarks>
    DateTime TSATimestamp { get; }

    /// <summary>
    /// Gets the leaf certifcate used by the CA's TSA 
    /// </summary>
    /// <returns>The raw X.509 certificate of the certificate authority's time stamp authority, or a zero-length byte array if no timestamp is present</returns>
    byte[] GetTSACertificate();
  }
  #endregion

  #region Interface IAcceptedPackageSignatureService

  /// <summary>
  /// Service to create a <see cref="IAcceptedPackageSignature"/> instance
  /// </summary>
  [ReleasedInterface]
  public interface IAcceptedPackageSignatureService
  {
    /// <summary>
    /// Creates a new IAcceptedPackageSignature instance
    /// </summary>
    /// <param name="packageId">Id of the package</param>
    /// <param name="packageVersion">Version of the package</param>
    /// <param name="state">Verification state as returned by <see cref="PackageVerificationFactory"/></param>
    /// <param name="certificate">The certificate as returned by <see cref="PackageVerificationFactory"/></param>
    /// <returns>A valid IAcceptedPackageSignature instance</returns>
    IAcceptedPackageSignature Create(Guid packageId, Version packageVersion, SignatureVerificationStates state, X509Certificate2 certificate);

    /// <summary>
    /// Creates a new IAcceptedPackageSignature instance
    /// </summary>
    /// <param name="packageId">Id of the package</param>
    /// <param name="packageVersion">Version of the package</param>
    /// <param name="state">Verification state as returned by <see cref="PackageVerificationFactory"/></param>
    /// <param name="certificate">The certificate as returned by <see cref="PackageVerificationFactory"/></param>
    /// <param name="tsaTimeStamp">The timestamp of the authority's time stamp authority</param>
    /// <param name="tsaCertificate">The certificate of the authority's time stamp authority</param>
    /// <returns>A valid IAcceptedPackageSignature instance</returns>
    IAcceptedPackageSignature Create(Guid packageId, Version packageVersion, SignatureVerificationStates state, X509Certificate2 certificate, DateTime tsaTimeStamp, X509Certificate2 tsaCertificate);

    /// <summary>
    /// Deserializes an array of platform-specific <see cref="IAcceptedPackageSignature"/> instances by stream
    /// </summary>
    /// <param name="stream">stream to deserialize signatures from</param>
    /// <returns>Array of <see cref="IAcceptedPackageSignature"/> instances.</returns>
    IAcceptedPackageSignature[] DeserializeArray(Stream stream);

    /// <summary>
    /// Comparison function for use when comparing a stored <see cref="IAcceptedPackageSignature"/> object with a newly instantiated one.
    /// The user can suppress a verification warning only if the signature somehow changed, i.e. was revoked, expired or became untrusted
    /// </summary>
    /// <param name="acceptedPackageSignature">the instance to compare with</param>
    /// <param name="state">as returned by <see cref="PackageVerificationFactory"/></param>
    /// <param name="certificate">as returned by <see cref="PackageVerificationFactory"/></param>
    /// <param name="tsaTimeStamp">as returned by <see cref="PackageVerificationFactory"/></param>
    /// <param name="tsaCertificate">as returned by <see cref="PackageVerificationFactory"/></param>
    /// <returns>True if the higher security violation occurred, indicating that package installation should fail</returns>
    bool Compare(IAcceptedPackageSignature acceptedPackageSignature, SignatureVerificationStates state, X509Certificate2 certificate, DateTime tsaTimeStamp, X509Certificate2 tsaCertificate);
  }
  #endregion

  #region Interface IAcceptedPackageSignatureService2

  /// <summary>
  /// Extends the <see cref="IAcceptedPackageSignatureService"/> interface with serialization capabilities
  /// </summary>
  [ReleasedInterface]
  public interface IAcceptedPackageSignatureService2 : IAcceptedPackageSignatureService
  {
    /// <summary>
    /// Serializes an array of <see cref="IAcceptedPackageSignature"/> to a stream
    /// </summary>
    /// <param name="array">The instances to serialize</param>
    /// <param name="stream">The stream to write into</param>
    void SerializeArray(IAcceptedPackageSignature[] array, Stream stream);
  }
  #endregion
}
