/*
 * Supplies the connector editor for the OPC UA server connector. GetMatch scores connectors by
 * module type, and Create initializes the LES system and then returns an editor with a single
 * settings and diagnostic page.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors.OpcUaServer
{
    [TypeGuid("{2F3ACEE9-193B-4E3F-8A64-96F41FDB98E2}")]
    public class OpcUaServerEditorFactory : IConnectorEditorFactory
    {
        private const int OpcUaServerConnectorModuleType = 33501;

        /// <summary>
        /// Returns 100 for connectors of module type 33501 and -1 for every other connector.
        /// </summary>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ModuleType == OpcUaServerConnectorModuleType)
            {
                return 100;
            }

            return -1;
        }

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            // Runs on every Create call, before the editor and its page are built.
            LES_Adapter.Instance.InitLesSystem();

            return new OpcUaSettingDiagnosticEditor(connector, paramFilter);
        }

        /// <summary>
        /// Holds the parameter filter and one page that receives this editor. HideGenericEditor is
        /// true, so only that page is offered. Reload and Save return at once, so nothing is loaded
        /// or committed through this editor.
        /// </summary>
        public class OpcUaSettingDiagnosticEditor : IConnectorEditor
        {
            private readonly HideParameterDelegate paramFilter;
            private readonly IEditorPage[] pages;

            public OpcUaSettingDiagnosticEditor(IConnector connector, HideParameterDelegate paramFilter)
            {
                this.paramFilter = paramFilter;
                pages = new IEditorPage[]
                {
                    new OpcUaSettingDiagnosticCtrl(this)
                };                
            }
            public IConnectorEditorFrame ConnectorEditorFrame { get; set; }
            public int ConnectorId { get; set; }

            public HideParameterDelegate GetParameterFilter()
            {
                return paramFilter;
            }

            public bool HideGenericEditor => true;

            public IEditorPage[] Pages => this.pages;

            public void Reload()
            {
                return;
            }

            public void Save(bool bCommit)
            {
                return;
            }
        }
    }
}
