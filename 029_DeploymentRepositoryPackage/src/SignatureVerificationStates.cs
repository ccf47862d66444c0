namespace Deployment.Repository.Package
{
    /// <summary>
    /// Flags representing the package signature verification state
    /// </summary>
    [System.Flags]
    public enum SignatureVerificationStates
    {
        /// <summary>
        /// Package is not signed and not checked
        /// </summary>
        Unsigned = 0,

        /// <summary>
        /// Package is signed
        /// </summary>
        Signed = 1,

        /// <summary>
        /// Package is signed and checked
        /// </summary>
        Verified = 2,

        /// <summary>
        /// Package signature is valid, but the signing certificate has been expired
        /// </summary>
        Expired = 4,

        /// <summary>
        /// Package certificate of the package is self-signed
        /// </summary>
        SelfSigned = 8,

        /// <summary>
        /// Package certificate of the package is untrusted by the system
        /// </summary>
        Untrusted = 16
    }
}
