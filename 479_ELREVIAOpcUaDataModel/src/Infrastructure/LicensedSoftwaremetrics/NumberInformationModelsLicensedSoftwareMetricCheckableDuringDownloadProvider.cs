/*
 * Reports, for one application, how many OPC UA data model objects in the project sit below it, as
 * a licence metric checked at download. GetMetricForApplication takes every stub of
 * IOpcUaDataModelObject type and counts those whose ancestry includes the application stub. It
 * wraps that count in a private result carrying the shared product code and a conversion factor of
 * 1.
 */
using System.Linq;
using ELREVIA.OpcUaDataModel;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online.OnlineManager;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace ELREVIA.OpcUaDataModel.Infrastructure.LicensedSoftwaremetrics
{
    [TypeGuid("2D1CBA4E-8143-4043-8DD3-12C98E763B6E")]
    public class NumberInformationModelsLicensedSoftwareMetricCheckableDuringDownloadProvider : ILicensedSoftwareMetricCheckableDuringDownloadProvider
    {
        /// <summary>
        /// Also returned by NumberInformationModelsLicensedSoftwareMetricProvider.ProductCode, so
        /// both metrics report against the same product code.
        /// </summary>
        internal const int c_WibuProductCode = 12298;

        public ILicensedSoftwareMetricCheckableDuringDownload GetMetricForApplication(int iProjectHandle, System.Guid gdApp)
        {
            var mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdApp);
		
            var dataModelObjects = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(iProjectHandle, typeof(IOpcUaDataModelObject));
            // HasParent is reached through a cast to IObjectManagerUtilities2, so the utilities
            // object must implement that interface.
            return new NumberInformationModelsLicensedSoftwareMetricCheckableDuringDownload(dataModelObjects.Count(mos => ((IObjectManagerUtilities2)APEnvironment.ObjectMgrUtilities).HasParent(mos, mosApp)));
        }

        public void Initialize( bool firstCall )
        { }

        private sealed class NumberInformationModelsLicensedSoftwareMetricCheckableDuringDownload : ILicensedSoftwareMetricCheckableDuringDownload
        {
            public NumberInformationModelsLicensedSoftwareMetricCheckableDuringDownload(long value)
            {
                Value = value;
            }

            public int ProductCode => c_WibuProductCode;
            public long Value { get; }
            public uint ConversionFactor => 1;
        }
    }
}
