using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// The connector editor of a CIP target (an EtherNet/IP adapter): it holds
    /// the CIP device read from the connector and the pages the editor of the device kind adds
    /// (written from the pages that call it).
    /// </summary>
    public abstract class CIPTargetEditorBase : IConnectorEditor
    {
        private IEditorPage[] _pages = new IEditorPage[0];

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        /// <summary>The CIP device of the edited connector, read again on each Reload.</summary>
        public CIPDeviceBase Device { get; private set; }

        public HideParameterDelegate GetParameterFilter() => null;

        public bool HideGenericEditor => false;

        public IEditorPage[] Pages => _pages;

        /// <summary>Builds the device of the connector, then the pages, each reloaded from the connector.</summary>
        public void Reload()
        {
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            Device = connector.ModuleType == CIPConstants.DEVICENETTARGET_TYPE
                ? (CIPDeviceBase)new DeviceNet.DeviceNetDevice(connector)
                : new EthernetIPDevice(connector);
            _pages = CreatePages();
        }

        public abstract void Save(bool bCommit);

        /// <summary>Creates and reloads the pages of this editor.</summary>
        protected abstract IEditorPage[] CreatePages();
    }

    /// <summary>
    /// The connector editor of an EtherNet/IP scanner (written from its pages): the pages of the
    /// scanner's settings and of the network overview of its remote adapters.
    /// </summary>
    public abstract class CIPScannerEditorBase : CIPTargetEditorBase
    {
    }

    /// <summary>
    /// The connector editor of the local EtherNet/IP adapter (written from its pages): the pages of
    /// the adapter's identity, connections and their tags.
    /// </summary>
    public abstract class CIPAdapterEditorBase : CIPTargetEditorBase
    {
    }
}
