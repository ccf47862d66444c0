/*
 * Computes the total OPC UA tag count of one application when a download is checked, and wraps it
 * in OpcUaTagsLicensedSoftwareMetricCheckableDuringDownload. It reads the project afresh on every
 * call and keeps no state.
 */
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online.OnlineManager;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.CommunicationManager.Infrastructure.LicensedSoftwareMetrics
{
    [TypeGuid("ffffffff-d69c-471d-a232-469291904dbf")]
    public class OpcUaTagsLicensedSoftwareMetricCheckableDuringDownloadProvider : ILicensedSoftwareMetricCheckableDuringDownloadProvider
    {
        internal const int c_WibuProductCode = 12292;

        public ILicensedSoftwareMetricCheckableDuringDownload GetMetricForApplication(int iProjectHandle, System.Guid gdApp)
        {
            var mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdApp);
            // Takes every project object of the tag provider type and keeps those for which
            // HasParent places them below the application. It then reads each one and sums its
            // TagCount, cast to int. When there are no such objects the sum is 0.
            return new OpcUaTagsLicensedSoftwareMetricCheckableDuringDownload(APEnvironment.ObjectMgrUtilities
                .GetAllMetaObjectStubs(iProjectHandle, typeof(IOpcUaTagLicensedSoftwareMetricsProvider))
                .Where(mos => APEnvironment.ObjectMgrUtilities.HasParent(mos, mosApp))
                .Select(mos => APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, mos.ObjectGuid).Object)
                .OfType<IOpcUaTagLicensedSoftwareMetricsProvider>().Select(
                    upsoaTagLsm => (int)upsoaTagLsm.TagCount).Sum());
        }

        /// <summary>
        /// Nothing is prepared here, because GetMetricForApplication queries the object manager on
        /// each call.
        /// </summary>
        public void Initialize(bool firstCall)
        {
        }
    }
}
