using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.EditorPages;
using PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// The editor of the local EtherNet/IP adapter (written from the page that names
    /// CIPAdapterEditorBase): the connection tags of the connections its model reads.
    /// </summary>
    public class CIPAdapterEditor : CIPAdapterEditorBase
    {
        private ConnectionTagEditorPage _tagPage;

        protected override IEditorPage[] CreatePages()
        {
            _tagPage = new ConnectionTagEditorPage();
            _tagPage.Register(this, new LocalAdapterModel());
            return new IEditorPage[] { _tagPage };
        }

        public override void Save(bool bCommit) => _tagPage?.Save(bCommit);
    }

    /// <summary>
    /// The editor of a module of the local adapter (written from its pages): the module's identity
    /// and, for a module of the current kind, the adapter assemblies its I/O data goes to.
    /// </summary>
    public class CIPLocalModuleEditor : CIPTargetEditorBase
    {
        private ModuleEditorPage _modulePage;
        private ModuleAssemblyEditorPage _assemblyPage;

        protected override IEditorPage[] CreatePages()
        {
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            // The module is plugged into the local adapter's connector.
            IConnector adapter = (connector as IIoProvider)?.Parent as IConnector;
            LocalAdapterModel adapterModel = new LocalAdapterModel();
            if (adapter != null && adapter.ModuleType == CIPConstants.ETHERNETIPADAPTER_TYPE)
                adapterModel.LoadData(adapter);
            _modulePage = new ModuleEditorPage();
            if (LocalAdapterHelper.IsLegacyModule(connector))
            {
                _modulePage.Register(this, new LegacyLocalModuleModel(adapterModel));
                _assemblyPage = null;
                return new IEditorPage[] { _modulePage };
            }
            var model = new LocalModuleModel(adapterModel);
            _modulePage.Register(this, model);
            _assemblyPage = new ModuleAssemblyEditorPage();
            _assemblyPage.Register(this, model);
            return new IEditorPage[] { _modulePage, _assemblyPage };
        }

        public override void Save(bool bCommit)
        {
            _modulePage?.Save(bCommit);
            _assemblyPage?.Save(bCommit);
        }
    }

    /// <summary>
    /// Creates the editors of the local adapter (module type 120, the parent connector) and of its
    /// modules (module type 102, the child connector).
    /// </summary>
    [TypeGuid("{9E5F3A27-1B4C-4D8E-B6A2-7C0D31E5F034}")]
    public class CIPLocalAdapterEditorFactory : IConnectorEditorFactory
    {
        public int GetMatch(IDeviceObject deviceObject, IConnector connector) =>
            IsAdapter(connector) || IsModule(connector) ? 100 : -1;

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter) =>
            IsAdapter(connector) ? new CIPAdapterEditor() : IsModule(connector) ? (IConnectorEditor)new CIPLocalModuleEditor() : null;

        private static bool IsAdapter(IConnector connector) =>
            connector != null && connector.ModuleType == CIPConstants.ETHERNETIPADAPTER_TYPE && connector.ConnectorRole == ConnectorRole.Parent;

        private static bool IsModule(IConnector connector) =>
            connector != null && connector.ModuleType == CIPConstants.ETHERNETIPMODUL_TYPE && connector.ConnectorRole == ConnectorRole.Child;
    }
}
