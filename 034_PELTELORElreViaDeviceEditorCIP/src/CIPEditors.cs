using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// The connector editor of a CIP target (an EtherNet/IP adapter or a DeviceNet target): it holds
    /// the CIP device read from the connector and its pages (written from the pages that call it).
    /// </summary>
    public class CIPTargetEditorBase : IConnectorEditor
    {
        private AssemblyEditorPage _assemblyPage;

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        /// <summary>The CIP device of the edited connector, read again on each Reload.</summary>
        public CIPDeviceBase Device { get; private set; }

        public HideParameterDelegate GetParameterFilter() => null;

        public bool HideGenericEditor => false;

        public IEditorPage[] Pages => new IEditorPage[] { _assemblyPage };

        /// <summary>Builds the device of the connector, then the pages, each reloaded from the connector.</summary>
        public void Reload()
        {
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            Device = connector.ModuleType == CIPConstants.DEVICENETTARGET_TYPE
                ? (CIPDeviceBase)new DeviceNetDevice(connector)
                : new EthernetIPDevice(connector);
            _assemblyPage = new AssemblyEditorPage { Editor = this, ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId };
            _assemblyPage.Reload();
        }

        public void Save(bool bCommit)
        {
            _assemblyPage?.Save(bCommit);
        }
    }

    /// <summary>Creates the target editor for the connectors of EtherNet/IP adapters and DeviceNet targets.</summary>
    [TypeGuid("{7B1E5A43-2C7D-4E0B-9C1A-34D2A6F0C034}")]
    public class CIPTargetEditorFactory : IConnectorEditorFactory
    {
        private static bool IsTarget(IConnector connector) =>
            connector != null && (connector.ModuleType == CIPConstants.ETHERNETIPTARGET_TYPE || connector.ModuleType == CIPConstants.DEVICENETTARGET_TYPE);

        public int GetMatch(IDeviceObject deviceObject, IConnector connector) => IsTarget(connector) ? 100 : -1;

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter) =>
            IsTarget(connector) ? new CIPTargetEditorBase() : null;
    }
}
