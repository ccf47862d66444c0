using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Resources;

namespace Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Security
{
    public class ConfigValidator : IConfigValidator
    {
        #region IConfigValidator Members

        public void CheckSignature(string file)
        {
            var xmlDocument = new XmlDocument { PreserveWhitespace = true };
            xmlDocument.Load(file);

            VerifyXml(xmlDocument);
        }

        private void VerifyXml(XmlDocument xmlDoc)
        {
            if (xmlDoc == null)
                throw new ArgumentException("xmlDoc");

            // Create a new SignedXml object and pass into it the XML document object.
            var signedXml = new SignedXml(xmlDoc);

            // Find the "Signature" element and create a new
            // XmlNodeList object.
            var nodeList = xmlDoc.GetElementsByTagName("Signature");

            if (nodeList.Count <= 0)
                throw new CryptographicException(TextData.ErrorVerificationNoSignature);

            if (nodeList.Count >= 2)
                throw new CryptographicException(TextData.ErrorVerificationTooManySignatures);

            // Load the first <signature> node.  
            signedXml.LoadXml((XmlElement)nodeList[0]!);

            // Check the signature.
            var result = signedXml.CheckSignature();
            if (!result)
                throw new CryptographicException(TextData.ErrorVerificationInvalidSignature);
        }

        #endregion
    }
}
