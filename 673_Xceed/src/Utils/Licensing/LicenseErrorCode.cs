namespace Xceed.Utils.Licensing
{
    /// <summary>
    /// Every value is above int.MaxValue, so the enum must be uint. The codes run in sequence from
    /// 0x80043000 through 0x8004300A, and the high bit marks each one as a failure, as an HRESULT
    /// does. A new code should take the next unused value after 0x8004300A so existing numbers keep
    /// their meaning.
    /// </summary>
    internal enum LicenseErrorCode : uint
    {
        /// <summary>
        /// Provided Product Code is not in the Product Map.
        /// </summary>
        InvalidProductCode = 0x80043000,
        /// <summary>
        /// Provided Origin Code is not in the Origin Map.
        /// </summary>
        InvalidOriginCode = 0x80043001,
        /// <summary>
        /// Provided key type is not supported for use with this DLL version.
        /// </summary>
        InvalidVersion = 0x80043002,
        /// <summary>
        /// Buffer supplied to License.Verify is too small to contain all outputs.
        /// </summary>
        BufferTooSmall = 0x80043003,
        /// <summary>
        /// Used when a valid product code, version and origin code is read from the registry and the
        /// key type is or is greater than a test key. Not to be confused with InvalidProductCode.
        /// </summary>
        UnsupportedKey = 0x80043004,
        /// <summary>
        /// Provided Key length is not typical for key type.
        /// </summary>
        InvalidKeyLength = 0x80043005,
        /// <summary>
        /// Checksum Failed
        /// </summary>
        ChecksumFailed = 0x80043006,
        /// <summary>
        /// Product Codes do not match.
        /// </summary>
        ProductMismatch = 0x80043007,
        /// <summary>
        /// Versions do not match.
        /// </summary>
        VersionMismatch = 0x80043008,
        /// <summary>
        /// Error Occurred Writing to Registry
        /// </summary>
        WriteRegistry = 0x80043009,
        /// <summary>
        /// Error Occurred Reading from Registry.
        /// </summary>
        ReadRegistry = 0x8004300A,
    }

}
