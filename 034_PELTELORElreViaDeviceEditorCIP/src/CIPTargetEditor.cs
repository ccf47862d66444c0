using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>The target editor's pages: the assemblies of the device's connections.</summary>
    public class CIPTargetEditor : CIPTargetEditorBase
    {
        private AssemblyEditorPage _assemblyPage;

        protected override IEditorPage[] CreatePages()
        {
            _assemblyPage = new AssemblyEditorPage { Editor = this, ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId };
            _assemblyPage.Reload();
            return new IEditorPage[] { _assemblyPage };
        }

        public override void Save(bool bCommit) => _assemblyPage?.Save(bCommit);
    }

    /// <summary>Creates the target editor for the connectors of EtherNet/IP adapters and DeviceNet targets.</summary>
    [TypeGuid("{7B1E5A43-2C7D-4E0B-9C1A-34D2A6F0C034}")]
    public class CIPTargetEditorFactory : IConnectorEditorFactory
    {
        private static bool IsTarget(IConnector connector) =>
            connector != null && (connector.ModuleType == CIPConstants.ETHERNETIPTARGET_TYPE || connector.ModuleType == CIPConstants.DEVICENETTARGET_TYPE);

        public int GetMatch(IDeviceObject deviceObject, IConnector connector) => IsTarget(connector) ? 100 : -1;

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter) =>
            IsTarget(connector) ? new CIPTargetEditor() : null;
    }
}
