using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors.MappingOverview
{
    /// <summary>
    /// The axis mapping page of a motion drive's connector: the connector's mapping parameters (ids 8011, 8021, …
    /// 8991, those that exist), each with the object it maps. Written from its caller (no part holds it); laid out
    /// in code. Filled while the page is in a connector editor frame.
    /// </summary>
    internal class MotionAxisMappingOverviewEditor : UserControl, IEditorPage
    {
        private readonly IConnector _connector;
        private readonly ListView _lvMapping = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true };

        public MotionAxisMappingOverviewEditor(IConnectorEditor editor, IConnector connector)
        {
            _connector = connector;
            _lvMapping.Columns.Add(Resources.AxisMapping_Object, 240);
            _lvMapping.Columns.Add(Resources.AxisMapping_ObjectNbr, 120);
            Controls.Add(_lvMapping);
        }

        public string PageName => Resources.TabNameMotionAxisMapping;

        public Icon Icon => Resources.Link;

        public Control Control => this;

        /// <summary>Lists the connector's mapping parameters and their objects.</summary>
        internal void ConnectorEditorFrameAssigned()
        {
            _lvMapping.Items.Clear();
            for (int i = 8010; i < 9000; i += 10)
            {
                IParameter parameter = _connector.HostParameterSet.GetParameter(i + 1);
                if (parameter != null)
                {
                    _lvMapping.Items.Add(new ListViewItem(new[] { parameter.VisibleName, parameter.Value }));
                }
            }
        }

        internal void ConnectorEditorFrameReleased()
        {
            _lvMapping.Items.Clear();
        }
    }
}
