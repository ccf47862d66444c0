/*
 * Signs and verifies license signatures whose payload is text, the Unicode bytes of the
 * signature's ToString. The file uses the same layout as the binary store: payload length and
 * bytes, a Base64 public key string, then signature length and bytes. Loading decodes the text,
 * parses six colon-separated fields into a LicenseSignature2, and verifies the raw bytes. A failed
 * check keeps the parsed data but forces the state to InternalTest. GetProductState loads
 * <name>.sign from the directory of the executing assembly and returns the stored state only when
 * both name and build number match.
 */
namespace Lanrovel.Implementations.Licenses
{
    using System;
    using System.IO;
    using Lanrovel.Engineering;
    using Lanrovel.Implementations.Licenses.Model;
    using Lanrovel.Model.Licenses;
    using Lanrovel.Services.Licenses;

    [Lifetime]
    internal class TextLicenseSignatures : ISignatureService
    {
        #region ISignatureService Member

        /// <summary>
        /// Creates the signature.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="buildNumber">The build number.</param>
        /// <param name="productState">State of the product.</param>
        /// <param name="privateSignaturKey">The private signatur key.</param>
        /// <param name="publicSignaturKey">The public signatur key.</param>
        /// <returns>The new signature instance.</returns>
        public ILicenseSignature CreateSignature(string name, int buildNumber, ProductState productState, string privateSignaturKey, string publicSignaturKey)
        {
            // The keys are kept on the object; SaveSignature uses the private one to sign and
            // embeds the public one in the file.
            LicenseSignature2 signatureFile = new LicenseSignature2(name, buildNumber, productState);
            signatureFile.PrivateSignatureKey = privateSignaturKey;
            signatureFile.PublicSignatureKey = publicSignaturKey;
            return signatureFile;
        }

        /// <summary>
        /// Saves the signature.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="signatureFile">The signature file.</param>
        public void SaveSignature(ILicenseSignature signature, FileInfo signatureFile)
        {
            // A null signature, or any type other than LicenseSignature2, throws
            // ArgumentException.
            var licenseSignatureFile= signature as LicenseSignature2;
            if (licenseSignatureFile == null)
            {
                throw new ArgumentException("Signature object is invalid.");
            }

            var encoder = new System.Text.UnicodeEncoding();
            // The signed payload is the UTF-16 form of ToString. Parse must find exactly six
            // colon-separated fields in that text, so ToString and Parse have to stay in step.
            byte[] licenseData = encoder.GetBytes(signature.ToString());

            // create signature
            var rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
            rsa.FromXmlString(licenseSignatureFile.PrivateSignatureKey);
            // The signature covers the encoded bytes, not the string, so LoadSignature verifies
            // against the bytes it read.
            byte[] signatureData = rsa.SignData(licenseData, new System.Security.Cryptography.SHA1CryptoServiceProvider());
            var key = new System.Text.ASCIIEncoding();
            // The XML public key is converted to ASCII bytes and then to Base64, and LoadSignature
            // decodes it in the opposite order.
            string publicSignatureKey = Convert.ToBase64String(key.GetBytes(licenseSignatureFile.PublicSignatureKey));

            // write data to file
            var fileStream = new FileStream(signatureFile.FullName, FileMode.Create);
            var binaryWriter = new BinaryWriter(fileStream, System.Text.Encoding.Unicode);
            binaryWriter.Write(licenseData.Length);
            binaryWriter.Write(licenseData);
            // Write(string) adds a length prefix, which ReadString in LoadSignature relies on to
            // read the key back.
            binaryWriter.Write(publicSignatureKey);
            binaryWriter.Write(signatureData.Length);
            binaryWriter.Write(signatureData);

            binaryWriter.Close();
        }

        /// <summary>
        /// Loads the signature.
        /// </summary>
        /// <param name="signatureFile">The signature file.</param>
        /// <returns>The loaded signature object. If the file could not be read or parsed null will be returned.</returns>
        public ILicenseSignature LoadSignature(FileInfo signatureFile)
        {
            // exists file?
            if (!signatureFile.Exists)
            {
                // A missing file throws, while every other failure below returns null.
                throw new FileNotFoundException("Signature file not found", signatureFile.Name);
            }

            // read the content of the signature file
            BinaryReader binaryReader = null;
            string publicSignatureKey;
            byte[] licenseData;
            byte[] signatureData;
            try
            {
                var fileStream = signatureFile.OpenRead();
                binaryReader = new BinaryReader(fileStream, System.Text.Encoding.Unicode);

                int licenseDataLength = binaryReader.ReadInt32();
                licenseData = new byte[licenseDataLength];
                binaryReader.Read(licenseData, 0, licenseDataLength);

                publicSignatureKey = binaryReader.ReadString();

                int signatureDataLength = binaryReader.ReadInt32();
                signatureData = new byte[signatureDataLength];
                binaryReader.Read(signatureData, 0, signatureDataLength);
            }
            catch
            {
                // Any read failure, such as a truncated file, returns null after the finally block
                // closes the reader.
                return null;
            }
            finally
            {
                if (binaryReader != null)
                {
                    binaryReader.Close();
                }
            }

            // verify license data
            try
            {
                byte[] publicSignatureKeyData = Convert.FromBase64String(publicSignatureKey);
                var key = new System.Text.ASCIIEncoding();
                string publicSignatureKeyString = key.GetString(publicSignatureKeyData);
                var encoder = new System.Text.UnicodeEncoding();
                // The UTF-16 decoding matches the UnicodeEncoding used in SaveSignature.
                string licenseDataString = encoder.GetString(licenseData);
                // Parse returns null for malformed text. If verification then fails, setting State
                // on that null throws and the catch returns null. If verification succeeds, the
                // null itself is returned.
                var licenseSignatureFile = Parse(licenseDataString);
                var rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
                rsa.FromXmlString(publicSignatureKeyString);
                if(!rsa.VerifyData(licenseData, new System.Security.Cryptography.SHA1CryptoServiceProvider(), signatureData))
                {
                    // Unlike the binary store, the parsed name and build number are kept here, so
                    // GetProductState still compares them but only ever sees InternalTest.
                    licenseSignatureFile.State = ProductState.InternalTest;
                    licenseSignatureFile.IsValid = false;
                }
                return licenseSignatureFile;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the state of license product.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="buildNumber">The build number.</param>
        /// <returns>The state of product under specified circumstance.</returns>
        public ProductState GetProductState(string name, int buildNumber)
        {
            // For a name of "Foo", the file looked for is Foo.sign in the folder of the executing
            // assembly. LocalPath turns the CodeBase URI into a file system path.
            string signatureFileName = name + ".sign";
            string codeBase = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            string fileDirectory = Path.GetDirectoryName(codeBase);
            if (fileDirectory == null)
            {
                return ProductState.InternalTest;
            }

            FileInfo signatureFile = new FileInfo(Path.Combine(fileDirectory, signatureFileName));
            if (!signatureFile.Exists)
            {
                return ProductState.InternalTest;
            }

            ILicenseSignature licenseSignature = this.LoadSignature(signatureFile);
            // The name is compared ordinally, so a difference in case already gives InternalTest.
            if (licenseSignature == null || string.CompareOrdinal(name, licenseSignature.Name) != 0)
            {
                return ProductState.InternalTest;
            }

            // containing build number?
            if (buildNumber != licenseSignature.BuildNumber)
            {
                // A signature for another build yields InternalTest even when the name matches.
                return ProductState.InternalTest;
            }

            return licenseSignature.State;
        }


        /// <summary>
        /// Parses the specified text.
        /// </summary>
        /// <param name="value">The text.</param>
        /// <returns>Returns a signature file instance or null.</returns>
        private static LicenseSignature2 Parse(string value)
        {
            // Splitting on ':' means a colon inside any field changes the count and makes the text
            // invalid. Exactly six parts are required, and the part at index 0 is not read.
            string[] parts = value.Split(':');
            if (parts.Length != 6)
            {
                return null;
            }

            // parse name:buildnumber:productstate:machinename:username
            string name = parts[1];
            int buildNumber;
            // TryParse here uses the current culture.
            if (!int.TryParse(parts[2], out buildNumber))
            {
                return null;
            }

            ProductState productState;
            try
            {
                // Enum.Parse accepts either a member name or a numeric string, and a numeric
                // string parses even when it is not a defined member. A failure makes the whole
                // text invalid.
                productState = (ProductState)Enum.Parse(typeof(ProductState), parts[3]);
            }
            catch
            {
                return null;
            }

            string machineName = parts[4];
            string userName = parts[5];
            return new LicenseSignature2(name, buildNumber, productState, machineName, userName);
        }
        #endregion
    }
}
