/*
 * Builds the editor pages for a CIP target connector. The target page and the connection page are
 * always created, and the assembly page is added only when the device type is EtherNet/IP. Each
 * page gets this editor, the frame and the connector id, and is reloaded before the array is
 * returned. Save passes the commit flag to every page that exists. The factory offers this editor,
 * with a match score of 100, for EtherNet/IP target and DeviceNet target connectors, and scores -1
 * for any other connector.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// The target editor's pages: the target's address and identity check, its connections with their
    /// configuration parameters, and (EtherNet/IP) the assemblies of its connections.
    /// </summary>
    public class CIPTargetEditor : CIPTargetEditorBase
    {
        private TargetEditorPage _targetPage;
        private ConnectionEditorPage _connectionPage;
        private AssemblyEditorPage _assemblyPage;

        protected override IEditorPage[] CreatePages()
        {
            _targetPage = new TargetEditorPage { Editor = this, ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId };
            _targetPage.Reload();
            _connectionPage = new ConnectionEditorPage { Editor = this, ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId };
            _connectionPage.Reload();
            // For a non-EtherNet/IP device the field is set back to null, so a later Save skips
            // any assembly page left from an earlier CreatePages call.
            if (Device.DeviceType != CipEditorType.ETHERNETIP)
            {
                _assemblyPage = null;
                return new IEditorPage[] { _targetPage, _connectionPage };
            }
            _assemblyPage = new AssemblyEditorPage { Editor = this, ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId };
            _assemblyPage.Reload();
            return new IEditorPage[] { _targetPage, _connectionPage, _assemblyPage };
        }

        /// <summary>
        /// Pages are saved in the order target, connection, assembly. The null checks make Save
        /// harmless before CreatePages has run.
        /// </summary>
        public override void Save(bool bCommit)
        {
            _targetPage?.Save(bCommit);
            _connectionPage?.Save(bCommit);
            _assemblyPage?.Save(bCommit);
        }
    }

    /// <summary>Creates the target editor for the connectors of EtherNet/IP adapters and DeviceNet targets.</summary>
    [TypeGuid("{7B1E5A43-2C7D-4E0B-9C1A-34D2A6F0C034}")]
    public class CIPTargetEditorFactory : IConnectorEditorFactory
    {
        private static bool IsTarget(IConnector connector) =>
            connector != null && (connector.ModuleType == CIPConstants.ETHERNETIPTARGET_TYPE || connector.ModuleType == CIPConstants.DEVICENETTARGET_TYPE);

        /// <summary>
        /// A score of 100 for a scanner or target connector and -1 for anything else, so the frame
        /// never picks this factory for other connectors.
        /// </summary>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector) => IsTarget(connector) ? 100 : -1;

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter) =>
            IsTarget(connector) ? new CIPTargetEditor() : null;
    }
}
