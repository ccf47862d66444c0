using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.EditorPages;
using PELTELOR.ElreVia.DeviceEditorCIP.Scanner;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// The scanner editor's pages (written from the pages that name it): the scanner's address
    /// settings and, for an EtherNet/IP scanner, the network overview of its remote adapters and
    /// their connections.
    /// </summary>
    public class CIPScannerEditor : CIPScannerEditorBase
    {
        private ScannerEditorPage _scannerPage;
        private NetworkOverviewEditorPage _overviewPage;

        protected override IEditorPage[] CreatePages()
        {
            _scannerPage = new ScannerEditorPage { Editor = this, ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId };
            _scannerPage.Reload();
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            if (connector.ModuleType != CIPConstants.ETHERNETIPSCANNER_TYPE)
            {
                _overviewPage = null;
                return new IEditorPage[] { _scannerPage };
            }
            _overviewPage = new NetworkOverviewEditorPage { ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId };
            _overviewPage.Register(this, new NetworkOverviewModel(connector));
            return new IEditorPage[] { _scannerPage, _overviewPage };
        }

        public override void Save(bool bCommit)
        {
            _scannerPage?.Save(bCommit);
            _overviewPage?.Save(bCommit);
        }
    }

    /// <summary>Creates the scanner editor for the connectors of EtherNet/IP scanners and DeviceNet scanners.</summary>
    [TypeGuid("{4D2C8B61-7E3A-4F19-A0B5-92C6E1D7F034}")]
    public class CIPScannerEditorFactory : IConnectorEditorFactory
    {
        private static bool IsScanner(IConnector connector) =>
            connector != null && (connector.ModuleType == CIPConstants.ETHERNETIPSCANNER_TYPE || connector.ModuleType == CIPConstants.DEVICENETSCANNER_TYPE);

        public int GetMatch(IDeviceObject deviceObject, IConnector connector) => IsScanner(connector) ? 100 : -1;

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter) =>
            IsScanner(connector) ? new CIPScannerEditor() : null;
    }
}
