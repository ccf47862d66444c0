/*
 * Gets an RFC 3161 timestamp for a hash from one TSA URL. It sends the request with an HTTP POST,
 * checks that the response matches the request, and then checks every signer of the returned token
 * against a certificate embedded in that token. It hands back both the response and the TSA
 * signing certificate it found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Utilities.Collections;

namespace PELTELOR.ElreVia.Utilities.SignedZipArchive
{
    sealed class RFC3161TimestampProvider
    {
        private Uri _address;

        internal RFC3161TimestampProvider(String stProviderURL)
        {
            _address = new Uri(stProviderURL);
        }

        internal TimeStampResponse GetTimestampForHash(byte[] byHash, String stDigestMethod, out X509Certificate certificate)
        {
            certificate = null;
            // The digest name, for example "SHA256", is turned into an algorithm instance, and
            // that instance's type name is mapped to the OID the request needs.
            String oid = CryptoConfig.MapNameToOID(CryptoConfig.CreateFromName(stDigestMethod).GetType().ToString());
            TimeStampRequestGenerator generator = new TimeStampRequestGenerator();
            // Asks the TSA to embed its signing certificate in the token, because
            // ValidateTimestamp looks up each signer's certificate only among the token's own
            // certificates.
            generator.SetCertReq(true);
            TimeStampRequest tsr = generator.Generate(oid, byHash);
            var rgbRequest = tsr.GetEncoded();

            // Create the POST web request
            WebRequest req = System.Net.WebRequest.Create(_address);
            req.ContentType = @"application/timestamp-query";
            req.Method = "POST";
            req.ContentLength = rgbRequest.Length;

            // get the request stream.
            WebResponse wrsp = null;
            // Only a WebException is wrapped, with the URL and its message added; any other
            // failure while sending or receiving propagates unchanged.
            try
            {
                using (Stream stream = req.GetRequestStream())
                {
                    // Write the timestamp request
                    stream.Write(rgbRequest, 0, rgbRequest.Length);
                }

                // Get the response.
                wrsp = req.GetResponse();

            }
            catch (WebException ex)
            {
                throw new ApplicationException(Strings.UnableToRetrieveTimestamp + " " + _address?.ToString() + "\r\n" + ex.Message);
            }

            TimeStampResponse ltsr;
            using (wrsp)
            {
                // The content type is compared exactly as a string, and any other value is
                // rejected before the body is parsed.
                if (wrsp.ContentType != "application/timestamp-reply")
                {
                    throw new ApplicationException(Strings.InvalidTsaContentType + wrsp.ContentType);
                }
                ltsr = new TimeStampResponse(wrsp.GetResponseStream());
            }
            // BouncyCastle throws here if the response does not match the request or reports a
            // failure status, so ValidateTimestamp only sees matching responses.
            ltsr.Validate(tsr);

            if (!ValidateTimestamp(tsr, ltsr, out certificate))
            {
                throw new ApplicationException(Strings.TimestampValidationError);
            }
            return ltsr;
        }

        /// <summary>
        /// Every signer needs exactly one matching token certificate that is valid at the
        /// generation time and verifies the signature. The first failure clears certificate and
        /// stops the loop. With several signers the last certificate wins. With no signers the
        /// result is true and certificate stays null.
        /// </summary>
        private Boolean ValidateTimestamp(TimeStampRequest tsq, TimeStampResponse tsr, out X509Certificate certificate)
        {
            // Note: this implementation only handles valid timestamps, for invalid timestamp the method responds false, but no information about
            // the reason why validation failed is provided
            certificate = null;
            Boolean bStatus = true;
            TimeStampToken tst = tsr.TimeStampToken;
            DateTime dtTsTimestamp = GetLocalTime(tst);
            IEnumerable<SignerInformation> vSigners = tst.ToCmsSignedData().GetSignerInfos().GetSigners();
            IStore<X509Certificate> tokenCertificates = tst.GetCertificates();
            foreach (SignerInformation signer in vSigners)
            {
                // select the timestamp tokens signing certificate
                var matchingCertificates = tokenCertificates.EnumerateMatches(signer.SignerID).ToList();
                if (bStatus)
                    bStatus = 1 == matchingCertificates.Count;
                if (bStatus)
                {
                    certificate = matchingCertificates[0];
                    bStatus = matchingCertificates[0].IsValid(dtTsTimestamp);
                }
                if (bStatus)
                {
                    bStatus = signer.Verify(matchingCertificates[0]);
                }

                if (!bStatus)
                {
                    certificate = null;
                    break;
                }
            }
            return bStatus;
        }

        /// <summary>
        /// GenTime is converted to local time, and ValidateTimestamp checks certificate validity
        /// against this value.
        /// </summary>
        internal static DateTime GetLocalTime(TimeStampToken timeStampToken) => timeStampToken.TimeStampInfo.GenTime.ToLocalTime();
    }
}
