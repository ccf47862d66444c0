using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Properties;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
    /// <summary>
    /// The parameter page of a slice (or slice container) connector: the connector's host
    /// parameters with their id, name and value, read from the editor frame.
    /// </summary>
    public abstract class IoSliceParameterPage : UserControl, IEditorPage, IMyEditorPage
    {
        private readonly IConnectorEditor _editor;
        private readonly ListView _listView = new ListView();

        protected IoSliceParameterPage(IConnectorEditor editor)
        {
            _editor = editor;
            _listView.Dock = DockStyle.Fill;
            _listView.View = View.Details;
            _listView.FullRowSelect = true;
            _listView.Columns.Add("Id", 80);
            _listView.Columns.Add("Name", 240);
            _listView.Columns.Add("Value", 160);
            Controls.Add(_listView);
        }

        public abstract string PageName { get; }

        public Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void ConnectorEditorFrameAssigned()
        {
            Reload();
        }

        public void ConnectorEditorFrameReleased()
        {
            _listView.Items.Clear();
        }

        public void Reload()
        {
            _listView.Items.Clear();
            if (_editor.ConnectorEditorFrame == null)
                return;

            IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);
            if (connector == null || connector.HostParameterSet == null)
                return;

            foreach (IParameter parameter in connector.HostParameterSet)
            {
                _listView.Items.Add(new ListViewItem(new string[] { parameter.Id.ToString(), parameter.VisibleName, parameter.Value }));
            }
        }

        /// <summary>The page shows the values only; there is nothing of its own to store.</summary>
        public void Save(bool bCommit)
        {
        }
    }

    /// <summary>The parameter page of one slice.</summary>
    public class IoSliceParameterEditor : IoSliceParameterPage
    {
        public IoSliceParameterEditor(IConnectorEditor editor) : base(editor)
        {
        }

        public override string PageName
        {
            get { return Resources.TabName; }
        }
    }

    /// <summary>The parameter page of the slice container.</summary>
    public class IoSliceContainerEditor : IoSliceParameterPage
    {
        public IoSliceContainerEditor(IConnectorEditor editor) : base(editor)
        {
        }

        public override string PageName
        {
            get { return Resources.TabNameSLiceContainer; }
        }
    }
}
