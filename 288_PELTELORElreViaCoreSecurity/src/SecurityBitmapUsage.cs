/*
 * Picks which static image IX509UIService2.GetStaticBitmap returns.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>
    /// The members have no explicit values, so they number from zero in declaration order.
    /// Inserting or reordering members shifts the number of every member after it, which matters
    /// wherever these values are stored as numbers.
    /// </summary>
    public enum SecurityBitmapUsage
    {
        [ReleasedEnumMember]
        Certificate,

        [ReleasedEnumMember]
        CertificateWithPrivKey,

        [ReleasedEnumMember]
        CertificateUntrusted,

        [ReleasedEnumMember]
        CertificateStore,

        [ReleasedEnumMember]
        OpenCertificateStore,

        [ReleasedEnumMember]
        Add,

        [ReleasedEnumMember]
        Delete,

        [ReleasedEnumMember]
        DeleteDisabled,

        [ReleasedEnumMember]
        ArrowUp,

        [ReleasedEnumMember]
        EmptyBitmap,

        [ReleasedEnumMember]
        Save,

        [ReleasedEnumMember]
        Application,

        [ReleasedEnumMember]
        Device
    }
}
