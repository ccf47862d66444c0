/*
 * Wraps a precomputed tag total for download-time license checks. It reports the product code
 * shared with OpcUaTagsLicensedSoftwareMetricProvider and a fixed conversion factor of 1.
 */
using PELTELOR.ElreVia.Core.Online.OnlineManager;

namespace ELREVIA.CommunicationManager.Infrastructure.LicensedSoftwareMetrics
{
    internal sealed class OpcUaTagsLicensedSoftwareMetricCheckableDuringDownload : ILicensedSoftwareMetricCheckableDuringDownload
    {
        public OpcUaTagsLicensedSoftwareMetricCheckableDuringDownload(long value)
        {
            Value = value;
        }

        public int ProductCode => OpcUaTagsLicensedSoftwareMetricCheckableDuringDownloadProvider.c_WibuProductCode;

        public long Value { get; }
        public uint ConversionFactor => 1;
    }
}
