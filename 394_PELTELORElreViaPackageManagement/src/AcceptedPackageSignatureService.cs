/*
 * Builds accepted-signature snapshots from a verification state and certificates, stores arrays of
 * them as XML, and checks a fresh verification result against a stored snapshot. Create reduces
 * the state flags to three booleans and each certificate to its raw bytes. Compare reads those
 * same fields back, so the two methods must keep the same field meanings. Before serializing, any
 * foreign implementation is turned into the concrete class, so XmlSerializer only ever handles one
 * type.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
  /// <summary>
  /// Creates, serializes and compares accepted package signatures.
  /// </summary>
  [TypeGuid("{BF8B1FDE-8F98-446C-A899-506B7148FE5A}")]
  public class AcceptedPackageSignatureService : IAcceptedPackageSignatureService2, IAcceptedPackageSignatureService
  {
    public IAcceptedPackageSignature Create(Guid packageId, Version packageVersion, SignatureVerificationStates state, X509Certificate2 certificate)
    {
      // For callers without a time stamp, this passes DateTime.MinValue and a null TSA certificate
      // to the full overload.
      return Create(packageId, packageVersion, state, certificate, DateTime.MinValue, null);
    }

    public IAcceptedPackageSignature Create(Guid packageId, Version packageVersion, SignatureVerificationStates state, X509Certificate2 certificate, DateTime tsaTimeStamp, X509Certificate2 tsaCertificate)
    {
      // An empty Guid counts as a missing ID and is reported as ArgumentNullException, the same as
      // a null version.
      if (packageId == Guid.Empty)
        throw new ArgumentNullException("packageId");
      if (packageVersion == null)
        throw new ArgumentNullException("packageVersion");

      // Each flag is tested bitwise, so a state of Signed | Expired | Untrusted stores Expired =
      // true, SelfSigned = false and Untrusted = true. A null certificate stores null raw data.
      return new AcceptedPackageSignature
      {
        Id = packageId,
        Version = packageVersion,

        Expired = (state & SignatureVerificationStates.Expired) != 0,
        SelfSigned = (state & SignatureVerificationStates.SelfSigned) != 0,
        Untrusted = (state & SignatureVerificationStates.Untrusted) != 0,

        Certificate = certificate?.RawData,
        TSATimestamp = tsaTimeStamp,
        TSACertificate = tsaCertificate?.RawData,
      };
    }

    public IAcceptedPackageSignature[] DeserializeArray(Stream stream)
    {
      if (stream == null)
        throw new ArgumentNullException("stream");

      IAcceptedPackageSignature[] result;
      // Any failure, such as malformed XML or a different root element, gives null instead of an
      // exception, so callers must check for null.
      try
      {
        var serializer = new XmlSerializer(typeof(AcceptedPackageSignature[]));
        result = serializer.Deserialize(stream) as AcceptedPackageSignature[];
      }
      catch
      {
        result = null;
      }
      return result;
    }

    public void SerializeArray(IAcceptedPackageSignature[] array, Stream stream)
    {
      if (array == null)
        throw new ArgumentNullException("array");
      if (stream == null)
        throw new ArgumentNullException("stream");

      // Convert returns concrete instances unchanged and copies any other implementation field by
      // field.
      AcceptedPackageSignature[] signatures = array.Select(iaps => AcceptedPackageSignature.Convert(iaps)).ToArray();
      var serializer = new XmlSerializer(typeof(AcceptedPackageSignature[]));
      serializer.Serialize(stream, signatures);
    }

    public bool Compare(IAcceptedPackageSignature acceptedPackageSignature, SignatureVerificationStates state, X509Certificate2 certificate, DateTime tsaTimeStamp, X509Certificate2 tsaCertificate)
    {
      // Whether the snapshot holds certificate bytes decides the whole check: a signed snapshot
      // follows the detailed path, and an unsigned one takes the final return.
      if (SignatureHelper.HasRawData(acceptedPackageSignature.GetCertificate()))
      {
        if (state == SignatureVerificationStates.Unsigned)
          return false;
        if ((state & SignatureVerificationStates.Signed) == 0)
          return false;
        // The XOR reports a mismatch when exactly one side has the flag. For example, a stored
        // Expired = false against a state that includes Expired gives false ^ true = true, so the
        // method returns false.
        if (acceptedPackageSignature.Expired ^ ((state & SignatureVerificationStates.Expired) != 0))
          return false;
        if (acceptedPackageSignature.SelfSigned ^ ((state & SignatureVerificationStates.SelfSigned) != 0))
          return false;
        if (acceptedPackageSignature.Untrusted ^ ((state & SignatureVerificationStates.Untrusted) != 0))
          return false;
        if (!Compare(acceptedPackageSignature.GetCertificate(), certificate))
          return false;

        // The time stamp must be present on both sides or on neither; only when both have one are
        // the exact value and the TSA certificate bytes compared.
        bool hasTsaTimeStamp = SignatureHelper.HasTsaTimeStamp(acceptedPackageSignature.TSATimestamp);
        if (hasTsaTimeStamp ^ SignatureHelper.HasTsaTimeStamp(tsaTimeStamp))
          return false;
        if (hasTsaTimeStamp)
        {
          if (!acceptedPackageSignature.TSATimestamp.Equals(tsaTimeStamp))
            return false;
          if (!Compare(acceptedPackageSignature.GetTSACertificate(), tsaCertificate))
            return false;
        }
        return true;
      }
      // A snapshot without a certificate matches only a state that is exactly Unsigned.
      return state == SignatureVerificationStates.Unsigned;
    }

    private static bool Compare(byte[] apsCertRawData, X509Certificate2 psCertificate)
    {
      bool hasRawData = SignatureHelper.HasRawData(apsCertRawData);
      // Certificate bytes on one side only is a mismatch, while absence on both sides counts as
      // equal.
      if (hasRawData ^ (psCertificate != null))
        return false;
      // Certificates are compared byte for byte on their raw encoded data.
      if (hasRawData && !apsCertRawData.SequenceEqual(psCertificate.RawData))
        return false;
      return true;
    }
  }
}
