/*
 * Wraps a tree-table model of scanned devices for one TreeTableView: the constructor sets up the
 * name and type columns, and nodes are added either as roots or as children of an existing node.
 * Each insertion runs between the view's BeginUpdate and EndUpdate, and the finally block ends the
 * update even when node creation throws.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using device = PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
	class DeviceScanModel : AbstractTreeTableModel
	{
        private readonly TreeTableView _view;

        public DeviceScanModel(TreeTableView view)
		{
            _view = view;
            UnderlyingModel.AddColumn(strings.ColumnDeviceName, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            // The type column gets its own editor bound to this model, which picks per node
            // between a plain text box and a device-description chooser.
            UnderlyingModel.AddColumn(strings.ColumnDeviceType, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, new DevicesTreeTableViewEditor(this), true);
        }
        public void AddColumn(string stName, HorizontalAlignment alignment, ITreeTableViewRenderer renderer,
            ITreeTableViewEditor editor, bool bEditable)
        {
            UnderlyingModel.AddColumn(stName, alignment, renderer, editor, bEditable);
        }
		public DeviceScanNode AddRootNode(ScannedDevice item)
		{
            DeviceScanNode tNewNode = null;
            try
            {
                this._view.BeginUpdate();
                tNewNode = new DeviceScanNode(item, this, null);
                UnderlyingModel.AddRootNode(tNewNode);

            }
            finally
            {
                this._view.EndUpdate();
            }
			return tNewNode;
		}

		public DeviceScanNode AddChild(ScannedDevice item, DeviceScanNode parent)
		{
            DeviceScanNode tNewNode = null;
            try
            {
                this._view.BeginUpdate();
                // The node constructor appends itself to the parent's child list, so the GetIndex
                // call below finds it at the last position; parent must therefore be non-null
                // here.
                tNewNode = new DeviceScanNode(item, this, parent);
                RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(tNewNode), tNewNode));
            }
            finally
            {
                this._view.EndUpdate();
            }
            return tNewNode;
		}

		public void ClearRootNodes()
		{
			UnderlyingModel.ClearRootNodes();
		}

        public TreeTableView View
        {
            get { return _view; }
        }
	}

	
}
