namespace Lanrovel.Services.Licenses
{
    using System.IO;

    using Engineering;

    using Lanrovel.Model.Licenses;

    /// <summary>
    /// Specifies the service for software product information.
    /// </summary>
    [ServiceInterface]
    internal interface ISignatureRegistry
    {
        /// <summary>
        /// Creates the signature.
        /// </summary>
        /// <param name="privateSignatureKey">The private signature key.</param>
        /// <param name="publicSignatureKey">The public signature key.</param>
        ISignatureIdentity CreateSignature(string privateSignatureKey, string publicSignatureKey);

        /// <summary>
        /// Creates the signature.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="buildNumber">The build number.</param>
        /// <param name="productState">State of the license.</param>
        /// <param name="privateSignatureKey">The private signature key.</param>
        /// <param name="publicSignatureKey">The public signature key.</param>
        ISignatureIdentity CreateSignature(string name, int buildNumber, ProductState productState, string privateSignatureKey, string publicSignatureKey);

        /// <summary>
        /// Adds a product to the specified signature.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="name">The name.</param>
        /// <param name="buildNumber">The build number.</param>
        /// <param name="productState">State of the product.</param>
        void Add(ISignatureIdentity signature, string name, int buildNumber, ProductState productState);

        /// <summary>
        /// Saves the signature.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="signatureFile">The signature file.</param>
        void SaveSignature(ISignatureIdentity signature, FileInfo signatureFile);

        /// <summary>
        /// Loads the signature from the specified file.
        /// </summary>
        /// <param name="signatureFile">The signature file.</param>
        ISignatureIdentity LoadSignature(FileInfo signatureFile);

        /// <summary>
        /// Loads the first signature file in the specified directory.
        /// </summary>
        /// <param name="directory">The directory.</param>
        ISignatureIdentity LoadSignature(DirectoryInfo directory);

        /// <summary>
        /// Gets the state of the product.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="name">The name.</param>
        /// <param name="buildNumber">The build number.</param>
        ProductState GetProductState(ISignatureIdentity signature, string name, int buildNumber);

        /// <summary>
        /// Determines whether the signature has the specified product.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="name">The name.</param>
        bool HasProduct(ISignatureIdentity signature, string name);

        /// <summary>
        /// Gets the build number.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="name">The name.</param>
        int GetBuildNumber(ISignatureIdentity signature, string name);

        /// <summary>
        /// Gets the state of the product.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="name">The name.</param>
        ProductState GetProductState(ISignatureIdentity signature, string name);
    }
}
