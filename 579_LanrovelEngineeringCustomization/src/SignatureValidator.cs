/*
 * Verifies an RSA signature on an XML customization document. CheckSignature hashes the root's
 * serialized content with SHA-256, reads the Base64 Signature attribute from that root, and checks
 * it against the embedded public key. It throws CustomizationException when the attribute is
 * missing or verification fails.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Lanrovel.Engineering.Customization.Contracts.Services;

namespace Lanrovel.Engineering.Customization
{
    internal class SignatureValidator
    {
        private readonly XElement documentRoot;

        /// <summary>
        /// Public key in the XML format that FromXmlString reads; it can only verify.
        /// </summary>
        private const string PublicSignKey =
            "<RSAKeyValue><Modulus>uokcKkZIq7jPPqSou4yniEo4Lg+/3xoa7cm17KMDuW1qQdrYIkE09DxHlvYeCrsRn02lP8CL7a4ceCN0hRXexuWP0V6Tu0rOmq9YViEU3A4qZ5WERrJaD6TPzNSa/QGEByw284quHr8ovQRlY03DBRY8ZD+83GV3GnvExeHRKbk=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public SignatureValidator(XElement documentRoot)
        {
            this.documentRoot = documentRoot;
        }

        public void CheckSignature()
        {
            var hashValue = CalculateHashValue(documentRoot)
                            ?? throw new CustomizationException(
                                "Unexpected error: cannot calculate hash value of the customization file");

            // A value that is not Base64 makes FromBase64String throw FormatException, not
            // CustomizationException.
            var signature = Convert.FromBase64String(Signature);

            var rsaProvider = new RSACryptoServiceProvider();
            rsaProvider.FromXmlString(PublicSignKey);

            // VerifyData hashes its input with SHA-256 again, so the signature must cover the
            // digest of the inner XML.
            if (!rsaProvider.VerifyData(hashValue, SHA256.Create(), signature))
            {
                throw new CustomizationException("Invalid document: signature incorrect");
            }
        }

        private byte[] CalculateHashValue(XElement element)
        {
            var str = GetInnerXml(element);

            using (var sha = SHA256.Create())
            {
                sha.Initialize();
                sha.ComputeHash(Encoding.UTF8.GetBytes(str));
                return sha.Hash;
            }
        }

        private string GetInnerXml(XElement element)
        {
            // Inner XML leaves out the root's own attributes, so the Signature attribute is not
            // part of the signed content.
            var r = element.CreateReader();
            r.MoveToContent();
            return r.ReadInnerXml();
        }

        private string Signature
        {
            get
            {
                var signature = documentRoot.Attribute("Signature")?.Value;

                if (signature == null)
                {
                    throw new CustomizationException("Invalid document: Signature not defined.");
                }
                return signature;
            }
        }
    }
}
