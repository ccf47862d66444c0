using System;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.PackageManagement
{
  /// <summary>
  /// A snapshot of a package signature when the package was accepted by the user.
  /// </summary>
  [Serializable]
  public class AcceptedPackageSignature : IAcceptedPackageSignature
  {
    /// <summary>
    /// Gets or sets the package ID.
    /// </summary>
    public Guid Id { get; set; }
    /// <summary>
    /// Gets or sets the version of the accepted package.
    /// </summary>
    [XmlIgnore]
    public Version Version
    {
      // Throws when _Version is null or malformed, so a deserialized record without a Version
      // element fails only when this property is read.
      get { return Version.Parse(_Version); }
      set { _Version = value.ToString(); }
    }
    /// <summary>
    /// Helper field for correct XML serialization of <see cref="Version"/>.
    /// </summary>
    [XmlElement("Version")]
    public string _Version { get; set; }

    #region snapshot signature verification result
    /// <summary>
    /// Gets or sets whether a certificate was expired.
    /// </summary>
    public bool Expired { get; set; }
    /// <summary>
    /// Gets or sets whether a certificate is self-signed.
    /// </summary>
    public bool SelfSigned { get; set; }
    /// <summary>
    /// Gets or sets whether a certificate is untrusted.
    /// </summary>
    public bool Untrusted { get; set; }
    #endregion

    #region snapshot certificates
    /// <summary>
    /// Gets or sets the raw data of the signing certificate.
    /// </summary>
    public byte[] Certificate { get; set; }
    /// <summary>
    /// Gets or sets the timestamp of the TSA.
    /// </summary>
    public DateTime TSATimestamp { get; set; }
    /// <summary>
    /// Gets or sets the certificate of the TSA.
    /// </summary>
    public byte[] TSACertificate { get; set; }
    #endregion

    /// <summary>
    /// Explicit implementations keep the raw byte arrays off the public surface of the interface;
    /// the same array instance is returned, not a copy.
    /// </summary>
    byte[] IAcceptedPackageSignature.GetCertificate()
    {
      return Certificate;
    }

    byte[] IAcceptedPackageSignature.GetTSACertificate()
    {
      return TSACertificate;
    }

    /// <summary>
    /// Returns the same instance when it is already the concrete type, so callers may share it;
    /// other implementations are copied field by field so XmlSerializer sees only this type.
    /// </summary>
    internal static AcceptedPackageSignature Convert(IAcceptedPackageSignature aps)
    {
      var real = aps as AcceptedPackageSignature;
      if (real != null)
        return real;

      return new AcceptedPackageSignature
      {
        Id = aps.Id,
        Version = aps.Version,

        Expired = aps.Expired,
        SelfSigned = aps.SelfSigned,
        Untrusted = aps.Untrusted,

        Certificate = aps.GetCertificate(),
        TSATimestamp = aps.TSATimestamp,
        TSACertificate = aps.GetTSACertificate(),
      };
    }
  }
}
