/*
 * Creates, saves, loads and queries license signatures, each holding the current machine and user
 * name plus a list of products with a build number and a state. Saving turns a LicenseSignature
 * into bytes with ToArray, signs those bytes with RSA over SHA-1 using the XML private key, and
 * writes the payload, the Base64 public key and the signature to a file. Loading reads the same
 * layout back, rebuilds the object with LicenseSignature.Parse, and verifies the payload against
 * the public key stored in that same file. The query methods cast to LicenseSignature and scan
 * ProductInfos in insertion order, so the first matching entry wins.
 */
namespace Lanrovel.Implementations.Licenses
{
    using System;
    using System.IO;
    using System.Linq;
    using Lanrovel.Engineering;
    using Lanrovel.Implementations.Licenses.Model;
    using Lanrovel.Model.Licenses;
    using Lanrovel.Services.Licenses;

    [Lifetime]
    internal class BinaryLicenseSignatures : ISignatureRegistry
    {
        /// <summary>
        /// The default constructor sets IsValid to true and takes the machine and user name from
        /// Environment, leaving the product list empty until Add is called.
        /// </summary>
        public ISignatureIdentity CreateSignature(string privateSignaturKey, string publicSignaturKey)
        {
            return new LicenseSignature { PrivateSignatureKey = privateSignaturKey, PublicSignatureKey = publicSignaturKey };
        }

        /// <summary>
        /// The new signature starts with one product entry. Both keys stay in memory only:
        /// SaveSignature needs the private key to sign, and it embeds only the public key in the
        /// file.
        /// </summary>
        public ISignatureIdentity CreateSignature(string name, int buildNumber, ProductState productState, string privateSignaturKey, string publicSignaturKey)
        {
            return new LicenseSignature(name, buildNumber, productState)
                   {
                       PrivateSignatureKey = privateSignaturKey,
                       PublicSignatureKey = publicSignaturKey
                   };
        }

        public void Add(ISignatureIdentity signature, string name, int buildNumber, ProductState productState)
        {
            var licenseSignature = signature as LicenseSignature;

            // Anything that is not a LicenseSignature, null included, is silently ignored here,
            // while the query methods below throw for the same input. Duplicate names are kept,
            // and lookups return the first one.
            if (licenseSignature == null)
            {
                return;
            }

            licenseSignature.AddProductInfo(name, buildNumber, productState);
        }

        public void SaveSignature(ISignatureIdentity signature, FileInfo signatureFile)
        {
            var licenseSignature = signature as LicenseSignature;
            if (licenseSignature == null)
            {
                throw new ArgumentException("Signature object is invalid.");
            }

            // FileMode.Create truncates an existing file, so saving replaces any earlier signature
            // at that path.
            var fileStream = new FileStream(signatureFile.FullName, FileMode.Create);
            var binaryWriter = new BinaryWriter(fileStream, System.Text.Encoding.Unicode);

            // serialize the license data
            byte[] licenseData = licenseSignature.ToArray();

            // create signature
            var rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
            // The key must be an RSA key in XML form that includes the private parameters, or
            // SignData cannot sign.
            rsa.FromXmlString(licenseSignature.PrivateSignatureKey);
            // The signature covers exactly the bytes produced by ToArray. Any change to the field
            // order in ToArray must be matched in LicenseSignature.Parse, or signatures saved
            // before the change will no longer parse.
            byte[] signatureData = rsa.SignData(licenseData, new System.Security.Cryptography.SHA1CryptoServiceProvider());
            var encoder = new System.Text.ASCIIEncoding();
            // The XML public key is converted to ASCII bytes and then to Base64. LoadSignature
            // reverses these steps in the opposite order.
            string publicSignatureKey = Convert.ToBase64String(encoder.GetBytes(licenseSignature.PublicSignatureKey));

            // write data to file
            binaryWriter.Write(licenseData.Length);
            // Layout: an Int32 length and the payload bytes, then the key string, then an Int32
            // length and the signature bytes. LoadSignature reads the fields in this exact order.
            binaryWriter.Write(licenseData);
            // Write(string) emits a 7-bit encoded length prefix and then the string in the
            // writer's Unicode encoding. This is why the reader in LoadSignature is created with
            // the same encoding.
            binaryWriter.Write(publicSignatureKey);
            binaryWriter.Write(signatureData.Length);
            binaryWriter.Write(signatureData);

            // finish
            binaryWriter.Close();
        }

        /// <summary>
        /// Outcomes: a missing file throws FileNotFoundException. A read error, a bad key or a
        /// parse error returns null. A failed verification returns an empty signature whose IsValid
        /// is false.
        /// </summary>
        public ISignatureIdentity LoadSignature(FileInfo signatureFile)
        {
            // exists file?
            if (!signatureFile.Exists)
            {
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
                // The finally block still closes the reader before this null is returned.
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
                var encoder = new System.Text.ASCIIEncoding();
                string publicSignatureKeyString = encoder.GetString(publicSignatureKeyData);
                // Parsing happens before verification. A stored version other than 2 throws
                // InvalidDataException, and the catch below turns that into null.
                LicenseSignature licenseSignature = LicenseSignature.Parse(licenseData);
                var rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
                rsa.FromXmlString(publicSignatureKeyString);
                if (!rsa.VerifyData(licenseData, new System.Security.Cryptography.SHA1CryptoServiceProvider(), signatureData))
                {
                    // The replacement has no product entries, so GetProductState returns
                    // InternalTest for it, HasProduct returns false and GetBuildNumber returns 0.
                    // Its machine and user names come from the current environment, not from the
                    // file.
                    licenseSignature = new LicenseSignature { IsValid = false };
                }

                return licenseSignature;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Only the first *.sign file returned by GetFiles is loaded, and GetFiles does not
        /// guarantee any order. Null is returned when no such file exists.
        /// </summary>
        public ISignatureIdentity LoadSignature(DirectoryInfo directory)
        {
            if (directory == null)
            {
                throw new ArgumentNullException("directory");
            }

            if (!directory.Exists)
            {
                throw new DirectoryNotFoundException(directory.Name);
            }

            FileInfo signatureFile = directory.GetFiles("*.sign").FirstOrDefault();
            if (signatureFile != null && signatureFile.Exists)
            {
                return this.LoadSignature(signatureFile);
            }

            return null;
        }

        /// <summary>
        /// A null signature yields InternalTest instead of an exception. Name (compared ordinally)
        /// and build number must both match. For example, with entries ("A",5,X) and ("A",6,Y), the
        /// query ("A",6) returns Y and ("A",7) falls through to InternalTest.
        /// </summary>
        public ProductState GetProductState(ISignatureIdentity signature, string name, int buildNumber)
        {
            if (signature == null)
            {
                return ProductState.InternalTest;
            }

            var licenseSignature = signature as LicenseSignature;
            if (licenseSignature == null)
            {
                throw new ArgumentException("Signature object is invalid.");
            }

            // search for product
            foreach (ProductInfo productInfo in licenseSignature.ProductInfos)
            {
                if (productInfo.Name == name && productInfo.BuildNumber == buildNumber)
                {
                    return productInfo.State;
                }
            }

            // product not found
            return ProductState.InternalTest;
        }

        /// <summary>
        /// Matches on the name only. A null signature, or one of another type, throws
        /// ArgumentException.
        /// </summary>
        public bool HasProduct(ISignatureIdentity signature, string name)
        {
            var licenseSignature = signature as LicenseSignature;
            if (licenseSignature == null)
            {
                throw new ArgumentException("Signature object is invalid.");
            }

            foreach (ProductInfo productInfo in licenseSignature.ProductInfos)
            {
                if (productInfo.Name == name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the build number of the first entry with that name. It returns 0 when there is
        /// no such entry, so a product stored with build 0 looks the same as a missing one.
        /// </summary>
        public int GetBuildNumber(ISignatureIdentity signature, string name)
        {
            var licenseSignature = signature as LicenseSignature;
            if (licenseSignature == null)
            {
                throw new ArgumentException("Signature object is invalid.");
            }

            foreach (ProductInfo productInfo in licenseSignature.ProductInfos)
            {
                if (productInfo.Name == name)
                {
                    return productInfo.BuildNumber;
                }
            }

            return 0;
        }

        /// <summary>
        /// Ignores build numbers and returns the state of the first entry with the name. Unlike the
        /// three-argument overload, a null signature throws here.
        /// </summary>
        public ProductState GetProductState(ISignatureIdentity signature, string name)
        {
            var licenseSignature = signature as LicenseSignature;
            if (licenseSignature == null)
            {
                throw new ArgumentException("Signature object is invalid.");
            }

            foreach (ProductInfo productInfo in licenseSignature.ProductInfos)
            {
                if (productInfo.Name == name)
                {
                    return productInfo.State;
                }
            }

            return ProductState.InternalTest;
        }
    }
}
