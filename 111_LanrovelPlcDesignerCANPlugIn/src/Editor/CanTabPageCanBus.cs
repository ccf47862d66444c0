using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.CAN.PlugIn.Properties;

namespace Lanrovel.PLCDesigner3.EtherCATPlugIn.CAN
{
    /// <summary>
    /// The CAN bus page of a CAN connector's editor: it shows the bus interface of the edited connector.
    /// </summary>
    public class CanTabPageCanBus : UserControl, IEditorPage
    {
        private readonly IConnectorEditor _editor;
        private readonly Label _interfaceLabel = new Label { Dock = DockStyle.Top, AutoSize = true };

        public CanTabPageCanBus(IConnectorEditor editor, IConnector connector)
        {
            _editor = editor;
            Controls.Add(_interfaceLabel);
            ShowConnector(connector);
        }

        public string PageName => Resources.CanBusPageName;

        public Icon Icon => null;

        public Control Control => this;

        /// <summary>
        /// Once the editor has its frame, the page shows the connector as the frame hands it out.
        /// </summary>
        public void ConnectorEditorFrameAssigned()
        {
            ShowConnector(_editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false));
        }

        private void ShowConnector(IConnector connector)
        {
            _interfaceLabel.Text = connector == null ? string.Empty : string.Format(Resources.CanBusInterface, connector.Interface);
        }
    }
}
