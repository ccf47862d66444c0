/*
 * Signs an HTML5 visual element and later verifies that signature, which is stored in a
 * ".signature" file under the element's root path. SignHtml5Control looks up a publish-release
 * certificate by thumbprint and checks that it can sign. It hashes the element identity through
 * SigningUtilities and passes the bytes to VisualElemSigner, which builds a detached CMS/PKCS#7
 * signature with a signed signing-time attribute and, when a timestamping URL is given, an RFC
 * 3161 token fetched over HTTP. VerifyHtml5Control reads the same file, recomputes the same
 * element hash and delegates to VisualElemVerifier. Signer and verifier must derive the element
 * hash and the timestamp digest in the same way, or verification fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{9EA1B435-D694-4337-AB03-84B2DC8CD4E3}")]
    public class VisualElemSigning : IVisualElementSigning
    {
        /// <summary>
        /// Throws before any file is written if the element is not HTML5, the thumbprint is blank,
        /// the certificate is missing or cannot sign, or the root path is blank. A null or blank
        /// timestamping URL is allowed and only means no timestamp token is added.
        /// </summary>
        public void SignHtml5Control(IVisualElementIdentification elementId, string stThumbprint, string stTimestampingServerURL)
        {
            X509UseCase useCase;

            // A null elementId also fails this test, because "is" yields false for null, so both
            // cases surface as ArgumentNullException.
            if (!(elementId is IHtml5VisualElementIdentification))
                throw new ArgumentNullException("elementId", Strings.VisuElemSigning_InvalidElement);
            if (string.IsNullOrWhiteSpace(stThumbprint))
                throw new ArgumentNullException("stThumbprint", Strings.VisuElemSigning_InvalidThumbprint);

            // The same use case selects the certificate here and is passed on to the signer, which
            // uses it for the signing time and for error reporting.
            useCase = X509UseCase.Ucs_PublishRelease;
            X509Certificate2 cert = APEnvironment.SecurityMgr.X509CertificateProvider.GetCertForThumbprint(useCase, stThumbprint);

            if (cert == null)
                throw new CertNotFoundException(stThumbprint);
            else if (!SigningUtilities.IsValidSigningCertificate(cert))
                throw new CertNoSigningSupportException(SigningUtilities.GetDisplayName(cert));


            IHtml5VisualElementIdentification hvei = elementId as IHtml5VisualElementIdentification;
            if (string.IsNullOrWhiteSpace(hvei.ElementRootPath))
                throw new ArgumentException(Strings.EmptyElementPath, "elementId");

            // The path is mapped through AuthFile.GetSignatureFileName both here and in
            // VerifyHtml5Control, so writer and reader resolve the same file.
            string stSignatureFileName = System.IO.Path.Combine(hvei.ElementRootPath, ".signature");

            //signing creates a Asn1 encoded hash of [name, serialnumber, version, timestamp]
            byte[] bytesToSign = SigningUtilities.GetEncodedElementHash(hvei);

            // creates actual pkcs7 signature
            VisualElemSigner signer = new VisualElemSigner();
            // Used only in failure messages, for example "Gauge (Vendor)" for an element named
            // Gauge from company Vendor.
            string stSource = string.Format("{0} ({1})", elementId.Name, hvei.Company);

            // Any failure inside signing arrives here as X509UsageException, so no signature file
            // is written in that case.
            byte[] bytes = signer.SignBytesPkcs7WithTsaTimeStamp(useCase,
                                                                 cert,
                                                                 bytesToSign,
                                                                 stTimestampingServerURL,
                                                                 stSource);

            Debug.Assert(bytes != null);
            // Replaces any existing signature file for the element.
            File.WriteAllBytes(AuthFile.GetSignatureFileName(stSignatureFileName), bytes);
        }

        /// <summary>
        /// Returns NotSigned when no signature bytes can be read. Argument problems throw as in
        /// signing, and any exception from hashing or verifying becomes VerifyFailed.
        /// </summary>
        public VerificationResult VerifyHtml5Control(IVisualElementIdentification elementId, out ISignatureInfo signingInfo)
        {
            signingInfo = null;
            VerificationResult eResult;

            if (!(elementId is IHtml5VisualElementIdentification))
                throw new ArgumentNullException("elementId", Strings.VisuElemSigning_InvalidElement);

            IHtml5VisualElementIdentification hvei = elementId as IHtml5VisualElementIdentification;
            if (string.IsNullOrWhiteSpace(hvei.ElementRootPath))
                throw new ArgumentException(Strings.EmptyElementPath, "elementId");

            string stSignature = System.IO.Path.Combine(hvei.ElementRootPath, ".signature");
            var bytes = AuthFile.ReadAllSignatureBytes(AuthFile.GetSignatureFileName(stSignature), out var _);
            if (bytes == null)
                return VerificationResult.NotSigned;

            try
            {
                byte[] bytesToVerify = SigningUtilities.GetEncodedElementHash(hvei);
                VisualElemVerifier verifier = new VisualElemVerifier();
                eResult = verifier.VerifySignedBytesPkcs7WithTsaTimeStamp(bytesToVerify, bytes);
                // Reached only when the verifier returns normally; after an exception signingInfo
                // stays null.
                signingInfo = verifier.SignInfo;
            }
            catch (Exception)
            {
                eResult = VerificationResult.VerifyFailed;
            }

            return eResult;
        }
    }

    /// <summary>
    /// Stateless helper that produces the encoded CMS signature for SignHtml5Control.
    /// </summary>
    internal class VisualElemSigner
    {
        internal byte[] SignBytesPkcs7WithTsaTimeStamp(X509UseCase useCase, X509Certificate2 certWithPrivateKey, byte[] bytesToSign, string stTimestampingServerURL, string stSource)
        {
            byte[] signature;

            try
            {
                System.Security.Cryptography.Pkcs.ContentInfo contentInfo = new System.Security.Cryptography.Pkcs.ContentInfo(bytesToSign);
                // Detached mode keeps the content out of the encoded message, so the verifier must
                // supply the same content bytes, as GetSigningCertificate does.
                SignedCms signedCms = new SignedCms(contentInfo, true);

                CmsSigner cmsSigner = new CmsSigner(certWithPrivateKey);
                cmsSigner.IncludeOption = X509IncludeOption.WholeChain; // for chain building, allows verification without installing the certificate on the verifying pc/device

                // The provider's digest choice is used unless it is SHA-1, which is replaced by
                // SHA-256 just below.
                cmsSigner.DigestAlgorithm = APEnvironment.SecurityMgr.X509CertificateProvider.DigestAlgorithm;

                // check if sha1 chosen (which is the default used by CMSSigner class, but it is insecure and also adds bad Asn-encoding (Type.Null instead of zero-length array))
                if (cmsSigner.DigestAlgorithm.Value.Equals(new Oid(TspAlgorithms.Sha1).Value))
                {
                    //replace by equal algorithm correctly encoded
                    cmsSigner.DigestAlgorithm = new Oid(TspAlgorithms.Sha256);

                }

                // The provider's time goes in as a signed attribute, so it is covered by the
                // signature; the verifier reads it back and checks it against certificate
                // validity.
                DateTime dtTimeStamp = APEnvironment.SecurityMgr.X509CertificateProvider.GetUtcTimeStamp(useCase);
                cmsSigner.SignedAttributes.Add(new Pkcs9SigningTime(dtTimeStamp));

                if (!string.IsNullOrWhiteSpace(stTimestampingServerURL))               // add timestamping if a valid TS server is available//
                {
                    //create digest of the timestamp unauthenticated attribute
                    byte[] tokenDigest = SigningUtilities.CreateTimestampDigest(bytesToSign, cmsSigner.Certificate.Thumbprint);
                    // The token covers the content plus the certificate thumbprint, hashed again
                    // with SHA-256 inside GetTimeStampTokenFromTsa; the verifier repeats both
                    // steps and compares the result with the token's message imprint.
                    byte[] timeStampToken = GetTimeStampTokenFromTsa(tokenDigest, stTimestampingServerURL);
                    // Stored under the signature-timestamp-token OID, which is the OID
                    // GetTimeStampToken looks for; as an unsigned attribute it does not change the
                    // signed data.
                    AsnEncodedData timeStampTokenAttributeData = new AsnEncodedData(PkcsObjectIdentifiers.IdAASignatureTimeStampToken.Id, timeStampToken);

                    cmsSigner.UnsignedAttributes.Add(timeStampTokenAttributeData);
                }

                // Requires the certificate's private key; a missing key or an unreachable
                // timestamp server ends in the catch below.
                signedCms.ComputeSignature(cmsSigner);

                signature = signedCms.Encode();

            }
            catch (Exception exception)
            {
                string stMessage = string.Format(Strings.CreatingSignatureFailedException, stSource) + " " + exception.Message;
                X509InvalidSignatureEventArgs args = new X509InvalidSignatureEventArgs(useCase, stSource, stMessage);
                // The warning event is raised before throwing, so SecurityMgr subscribers are
                // notified; callers still always get X509UsageException.
                APEnvironment.SecurityMgr.RaiseX509InvalidSignatureWarning(this, args);
                throw new X509UsageException(useCase, stMessage);
            }
            return signature;
        }

        /// <summary>
        /// Performs an RFC 3161 request over HTTP POST and returns the token encoded as CMS
        /// SignedData; network, response and validation errors throw to the caller.
        /// </summary>
        private byte[] GetTimeStampTokenFromTsa(byte[] digest, string stTimestampingServerURL)
        {
            // The TSA requires the payload,which the data gets hashed with, to be SHA256 
            byte[] requestPayload = SigningUtilities.ComputeSha256HashFromBytes(digest);

            // prepare request tsa request
            TimeStampRequestGenerator tsaRequestGenerator = new TimeStampRequestGenerator();
            // Asks the TSA to embed its certificate so the token can be checked at once below and
            // later by the verifier without a local copy.
            tsaRequestGenerator.SetCertReq(true);          // request full chain
            BigInteger nonce = SigningUtilities.CreateNonce();      // calculate random nonce for anti-play protection
            // The SHA-256 hash becomes the message imprint, and the nonce lets Validate match the
            // response to this request.
            TimeStampRequest rtReqInfos = tsaRequestGenerator.Generate(TspAlgorithms.Sha256, requestPayload, nonce);

            // send request
            byte[] bytesRequest = rtReqInfos.GetEncoded();
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(stTimestampingServerURL);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/timestamp-query";
            // The length must equal the bytes written below, since the body is sent in one write.
            httpWebRequest.ContentLength = bytesRequest.Length;
            Stream requestStream = httpWebRequest.GetRequestStream();
            requestStream.Write(bytesRequest, 0, bytesRequest.Length);
            requestStream.Close();

            // recieve response
            BufferedStream responseStream = new BufferedStream(((HttpWebResponse)httpWebRequest.GetResponse()).GetResponseStream());
            // Parses the full DER response from the buffered network stream before the stream is
            // closed.
            TimeStampResponse tsResponse = new TimeStampResponse(responseStream);
            responseStream.Close();

            // validate request + response
            tsResponse.Validate(rtReqInfos);
            // Validate above throws when the response does not match this request, so the token
            // read here belongs to it.
            TimeStampToken timeStampToken = tsResponse.TimeStampToken;

            // find tsa cert and validate the token with it
            List<Org.BouncyCastle.X509.X509Certificate> tsCerts = timeStampToken.GetCertificates().EnumerateMatches(timeStampToken.SignerID).Cast<Org.BouncyCastle.X509.X509Certificate>().ToList();
            // The first certificate matching the token's signer ID checks the token signature;
            // with no match, indexing throws and signing fails.
            timeStampToken.Validate(tsCerts[0]);

            return tsResponse.TimeStampToken.ToCmsSignedData().GetEncoded();
        }
    }
}
