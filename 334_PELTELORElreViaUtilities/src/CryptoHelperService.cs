/*
 * Converts a PEM-encoded RSA public key into the RSAParameters that .NET RSA classes import,
 * reading the PEM with BouncyCastle.
 */
using System.IO;
using System.Security.Cryptography;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Crypto.Parameters;

namespace PELTELOR.ElreVia.Utilities
{
  public sealed class CryptoHelperService
  {
    public CryptoHelperService()
    { }

    public RSAParameters GetParamsForPublicKey(string publicKey)
    {
      PemReader pr = new PemReader(new StringReader(publicKey));
      // The cast throws if the PEM holds anything other than an RSA public key.
      RsaKeyParameters publicKeyObject = (RsaKeyParameters)pr.ReadObject();
      return DotNetUtilities.ToRSAParameters(publicKeyObject);
    }


  }
}
