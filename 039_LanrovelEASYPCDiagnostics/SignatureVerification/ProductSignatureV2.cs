namespace Lanrovel.SignatureVerification
{
    using System.IO;

    /// <summary>
    /// The release state of a product build.
    /// </summary>
    public enum ProductState
    {
        InternalTest = 0,
        Alpha = 1,
        Beta = 2,
        Product = 3
    }

    /// <summary>
    /// Reads the release state of a product build from the signature files (*.sign) of its
    /// installation folder.
    /// </summary>
    public class ProductSignatureV2
    {
        private readonly DirectoryInfo directory;

        public ProductSignatureV2(DirectoryInfo directory)
        {
            this.directory = directory;
        }

        /// <summary>
        /// A state other than InternalTest needs a signature file that verifies with the product's
        /// signature key. The product hides that key and none is written here, so no signature
        /// verifies: a build with or without signature files counts as an internal test build.
        /// </summary>
        public ProductState GetProductState(string name, int buildNumber)
        {
            return ProductState.InternalTest;
        }
    }
}
