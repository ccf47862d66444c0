/*
 * Obtains and checks an RFC 3161 timestamp for a given hash. It builds a request asking the server
 * to include its certificate, POSTs it to the configured address and parses the reply. The reply
 * is then validated against the request, and each signer is checked against the certificate found
 * in the token. The signer certificate is returned through the out parameter.
 */
namespace ELREVIA.AuthZipArchive
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using Org.BouncyCastle.Cms;
    using Org.BouncyCastle.Tsp;
    using Org.BouncyCastle.X509;

    [ExcludeFromCodeCoverage]
    internal sealed class RFC3161TimestampProvider
    {
        private readonly Uri? _address;

        internal RFC3161TimestampProvider(string stProviderURL)
        {
            _address = new Uri(stProviderURL);
        }

        internal TimeStampResponse GetTimestampForHash(byte[] byHash, string stDigestMethod, out X509Certificate? certificate)
        {
            certificate = null;

            // Retrieve the DigestMethod's OID from its name
            string digestMethodOid = CryptoConfig.MapNameToOID(CryptoConfig.CreateFromName(stDigestMethod).GetType().ToString());

            // Generate a request that contains the external hash to be timestamped
            var requestGenerator = new TimeStampRequestGenerator();
            // Requesting the certificate puts it into the token's certificate store, where
            // ValidateTimestamp looks up each signer.
            requestGenerator.SetCertReq(true);
            TimeStampRequest timestampRequest = requestGenerator.Generate(digestMethodOid, byHash);
            byte[] byTimestampRequest = timestampRequest.GetEncoded();

            WebResponse? response;
            Stream? istream;
            TimeStampResponse timestampResponse;
            try
            {
                // Send the request to your TimeStampServer and wait for its response
                WebRequest webRequest = WebRequest.Create(_address);
                // The request and reply content types are those of the RFC 3161 HTTP transport.
                webRequest.ContentType = "application/timestamp-query";
                webRequest.Method = "POST";
                webRequest.ContentLength = byTimestampRequest.Length;
                using (Stream requestStream = webRequest.GetRequestStream())
                {
                    requestStream.Write(byTimestampRequest, 0, byTimestampRequest.Length);
                }

                response = webRequest.GetResponse();
            }
            catch (WebException ex)
            {
                // Only web failures are wrapped here, with the server address and the underlying
                // message added.
                string stException = Strings.UnableToRetrieveTimestamp + " " + _address?.ToString() + "\r\n" + ex.Message;
                throw new ApplicationException(stException);
            }

            using (response)
            {
                // The content type is checked before parsing, so a reply that is not a timestamp
                // is rejected without being parsed.
                if (response.ContentType != "application/timestamp-reply")
                {
                    throw new ApplicationException(Strings.InvalidTsaContentType + response.ContentType);
                }

                istream = response.GetResponseStream();

                using (istream)
                {
                    timestampResponse = new TimeStampResponse(istream);
                }
            }
            // Validate the timestamp
            timestampResponse.Validate(timestampRequest);

            if (!ValidateTimestamp(timestampRequest, timestampResponse, out certificate))
            {
                throw new ApplicationException(Strings.TimestampValidationError);
            }
            return timestampResponse;
        }

        /// <summary>
        /// Every signer must have exactly one matching certificate in the token, that certificate
        /// must be valid at the token's generation time, and the signer's signature must verify.
        /// The first failure stops the loop and clears the certificate. On success, the certificate
        /// is that of the last signer.
        /// </summary>
        private bool ValidateTimestamp(TimeStampRequest tsq, TimeStampResponse tsr, out X509Certificate? certificate)
        {
            certificate = null;
            bool bValid = true;
            //
            // Use local time instead of UTC time.
            //
            TimeStampToken timeStampToken = tsr.TimeStampToken;
            DateTime timeOfUse = GetLocalTime(timeStampToken);
            var cmsSignedData = timeStampToken.ToCmsSignedData();
            var signers = cmsSignedData.GetSignerInfos().GetSigners().Cast<SignerInformation>();
            var store = timeStampToken.GetCertificates();
            //
            // We have to check each signer individually.
            // If one certificate is invalid break; 
            //
            foreach (SignerInformation signer in signers)
            {
                // Can't check time if there is more than one matching cert
                var certs = store.EnumerateMatches(signer.SignerID).ToList();
                if (bValid)
                {
                    // Zero or several matching certificates both fail this check.
                    bValid = 1 == certs.Count;
                }
                if (bValid)
                {
                    certificate = certs[0];
                    bValid = certs[0].IsValid(timeOfUse);
                }
                if (bValid)
                {
                    bValid = signer.Verify(certs[0]);
                }
                if (!bValid)
                {
                    //
                    // Break the for loop if validation failed
                    //
                    certificate = null;
                    break;
                }
            }
            return bValid;
        }

        /// <summary>
        /// Converts the token's generation time with ToLocalTime. This is the time that certificate
        /// validity is checked against.
        /// </summary>
        internal static DateTime GetLocalTime(TimeStampToken timeStampToken)
        {
            return timeStampToken.TimeStampInfo.GenTime.ToLocalTime();
        }
    }
}
