using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// The dongle encryption of a download: the firm and product code of the licence the code is encrypted for, the
    /// key id the dongle used and the session id it encrypted the session key with, the session key as the dongle
    /// encrypted it (sent to the device), and the plain session key with its initialisation vector (used to
    /// encrypt the code).
    /// </summary>
    internal class EncryptionInfo
    {
        public EncryptionInfo(uint uiFirmCode, uint uiProductCode, uint uiUsedKeyId, uint uiSessionId, byte[] encryptedKey, byte[] key, byte[] initVector)
        {
            _FirmCode = uiFirmCode;
            _ProductCode = uiProductCode;
            _EncryptionCode = uiUsedKeyId;
            _CRC = uiSessionId;
            _EncryptedKey = encryptedKey;
            _Key = key;
            _InitVector = initVector;
        }

        internal readonly uint _FirmCode;
        internal readonly uint _ProductCode;
        internal readonly uint _EncryptionCode;
        internal readonly uint _CRC;
        internal readonly byte[] _EncryptedKey;
        internal readonly byte[] _Key;
        internal readonly byte[] _InitVector;
    }

    /// <summary>
    /// The X.509 encryption and signing of a download. The service carries, as its first tag, the session key
    /// enveloped for the device certificates the application names and, where the download is signed, room for the
    /// signature. Once the service is complete, everything after that tag is encrypted with the session key (AES in
    /// counter mode, so the service keeps its size) and the signature over the encrypted bytes is written into the
    /// room kept for it.
    /// </summary>
    public class X509EncryptionInfo
    {
        private readonly byte[] _sessionKey = new byte[32];
        private readonly byte[] _nonce = new byte[16];
        private readonly byte[] _envelopedKey;
        private IComplexNodeWriter _encryptionTag;

        public X509EncryptionInfo(IOnlineApplicationObject9 app, string stApplicationName)
        {
            ApplicationName = stApplicationName;
            IX509CertificateProvider2 provider = (APEnvironment.SecurityMgr as ISecurityManager2)?.X509CertificateProvider as IX509CertificateProvider2;
            if (provider == null)
                throw new OnlineManagerException(Strings.X509OpAborted_MissingFeatureSupport);
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(_sessionKey);
                rng.GetBytes(_nonce);
            }
            if (app.EncryptedDownloadWithX509Certificates)
            {
                X509Certificate2Collection certs = provider.CollectCertificates(X509UseCase.EncryptIecDownloadCode, app.EncryptedDownloadX509Thumbprints);
                if (certs == null || certs.Count == 0)
                    throw new OnlineManagerException(Strings.X509Help_CheckEncryptionSettings);
                EnvelopedCms envelope = new EnvelopedCms(new ContentInfo(_sessionKey.Concat(_nonce).ToArray()));
                envelope.Encrypt(new CmsRecipientCollection(SubjectIdentifierType.IssuerAndSerialNumber, certs));
                _envelopedKey = envelope.Encode();
            }
            if (app.SignDownloadWithX509Certificate)
            {
                CertForSigning = provider.GetCertForUserName(X509UseCase.SignIecDownloadCode, Environment.UserName);
                if (CertForSigning == null || !CertForSigning.HasPrivateKey)
                    throw new OnlineManagerException(Strings.X509Help_SelectDifferentSignatureCert);
            }
        }

        public string ApplicationName { get; }

        /// <summary>The certificate the download is signed with; null where it is not signed.</summary>
        public X509Certificate2 CertForSigning { get; }

        /// <summary>Set once the download's last service is built.</summary>
        public bool DownloadFinished { get; set; }

        private int SignatureLength => CertForSigning == null ? 0 : CertForSigning.GetRSAPublicKey().KeySize / 8;

        /// <summary>Adds the tag with the enveloped session key and the room for the signature; it must be the service's first tag.</summary>
        public void AddEncryptionTags(ITaggedServiceWriter service)
        {
            _encryptionTag = service.AddComplexTag((int)DownloadTags.X509EncryptionInfo);
            if (_envelopedKey != null)
                _encryptionTag.AddDataTag((int)DownloadTags.X509EncryptionData, ContentAlignment.Align40).Write(_envelopedKey);
            if (CertForSigning != null)
                _encryptionTag.AddDataTag((int)DownloadTags.X509EncryptionSignature, ContentAlignment.Align40).Write(new byte[SignatureLength]);
        }

        /// <summary>Encrypts the written service after its header and the encryption tag, and writes the signature into its room.</summary>
        public void EncryptAndUpdateTags(byte[] service, int nHeaderSize)
        {
            int nStart = nHeaderSize + (_encryptionTag?.Size ?? 0);
            if (_envelopedKey != null)
                EncryptCounterMode(service, nStart);
            if (CertForSigning != null)
            {
                byte[] signature;
                using (RSA rsa = CertForSigning.GetRSAPrivateKey())
                    signature = rsa.SignData(service, nStart, service.Length - nStart, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                Array.Copy(signature, 0, service, nStart - SignatureLength, SignatureLength);
            }
        }

        private void EncryptCounterMode(byte[] data, int nStart)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                aes.Key = _sessionKey;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] counter = (byte[])_nonce.Clone();
                    byte[] keyStream = new byte[16];
                    for (int i = nStart; i < data.Length; i += 16)
                    {
                        encryptor.TransformBlock(counter, 0, 16, keyStream, 0);
                        for (int j = 0; j < 16 && i + j < data.Length; j++)
                            data[i + j] ^= keyStream[j];
                        for (int k = 15; k >= 0 && ++counter[k] == 0; k--)
                        {
                        }
                    }
                }
            }
        }
    }
}
