namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System;
  using System.Security.Cryptography.X509Certificates;

  /// <summary>
  /// Event args for the CertificateValidating event.
  /// </summary>
  public class CertificateArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CertificateArgs"/> class.
    /// </summary>
    /// <param name="certificate">The certificate to work with.</param>
    public CertificateArgs(X509Certificate2 certificate)
    {
      // The certificate is stored as given, with no null check. IsTrusted starts false, so a
      // certificate is untrusted unless a handler sets the flag.
      this.Certificate = certificate;
    }

    /// <summary>
    /// Gets the certificate which validation has to take place.
    /// </summary>
    public X509Certificate2 Certificate { get; }
    /// <summary>
    /// Gets or sets a flag, if the certificate should be trusted.
    /// </summary>
    public bool IsTrusted { get; set; }
  }
}
