/*
 * Re-signs an offline packages XML file with an RSA private key and stores the signature in the
 * root element's Signature attribute. The data to sign comes from the IOfflinePackages service for
 * the same file, is encoded as UTF-16 and signed with SHA-1. The file is only rewritten when the
 * new signature differs from the stored one.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Lanrovel.Commands.PackageManagement.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;

namespace Lanrovel.Commands.PackageManagement {
    /// <summary>
    /// Updates the signature of the offline package list.
    /// </summary>
    public class UpdateOfflinePackagesSignatureCommand : Command {
        /// <summary>
        /// RSA key in the XML form read by FromXmlString; it must include the private parameters
        /// for SignData to succeed.
        /// </summary>
        private readonly string privateSignKey;
        private const int UpdateFailedError = 2600;
        private const int InvalidFileError = 2601;

        #region Properties

        /// <summary>
        /// Gets or sets the offline packages file.
        /// </summary>
        /// <value>
        /// The offline packages file.
        /// </value>
        public FileInfo OfflinePackagesFile { get; set; }

        #endregion

        public UpdateOfflinePackagesSignatureCommand(FileInfo offlinePackagesFile, string privateSignKey) {
            this.privateSignKey = privateSignKey;
            this.OfflinePackagesFile = offlinePackagesFile;
        }

        public override string DisplayName {
            get { return Resources.UpdateOfflinePackagesSignature; }
        }

        public override ExecuteResult Execute() {
            XmlDocument doc = new XmlDocument();
            // Loading happens outside the try, so an unreadable or malformed file throws to the
            // caller instead of returning an error result.
            doc.Load(this.OfflinePackagesFile.FullName);
            if (doc.DocumentElement != null) {
                try {
                    // GetAttribute returns an empty string when the attribute is missing, so a
                    // first signing always counts as a change.
                    string oldSign = doc.DocumentElement.GetAttribute("Signature");
                    var repository = SystemManager.GetService<IOfflinePackages>();
                    string contentToSign = repository.GetSignatureData(this.OfflinePackagesFile);

                    UnicodeEncoding ByteConverter = new UnicodeEncoding();
                    byte[] dataToSign = ByteConverter.GetBytes(contentToSign);
                    
                    RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider();
                    rsaProvider.FromXmlString(this.privateSignKey);
                    SHA1CryptoServiceProvider sha1Provider = new SHA1CryptoServiceProvider();

                    // sign
                    string newSign = Convert.ToBase64String(rsaProvider.SignData(dataToSign, sha1Provider));
                    // RSA PKCS#1 v1.5 signatures are deterministic, so unchanged content and key
                    // reproduce the stored signature and the save is skipped.
                    if (newSign != oldSign)
                    {
                        doc.DocumentElement.SetAttribute("Signature", newSign);
                        doc.Save(this.OfflinePackagesFile.FullName);

                        return new ExecuteResult(newSign);
                    }
                    else
                    {
                        Logger.WriteVerbose("Document unchanged. Signature is not updated.");
                        return new ExecuteResult();
                    }
                }
                catch (Exception e)
                {
                    // The exception text becomes the error object, formatted into the resource
                    // message for this error number.
                    return new ExecuteResult(UpdateFailedError, e.ToString());
                }
            }
            return new ExecuteResult(InvalidFileError);
        }
    }
}
