/*
 * Table model for network settings rows. It defines four text columns, and Refill replaces all
 * rows with the given nodes. Refill also sets each node's back-reference, which the node's
 * SetValue needs for raising change events.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.Safety.NetVar
{
	public class SafetyNVLNetworkTableModel : AbstractTreeTableModel
	{
		public SafetyNVLNetworkTableModel()
		{
			UnderlyingModel.AddColumn(StringsSafety.NVLNetworkTableHeaderListIdentifiers, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor(), false);
			// Second column has an empty header.
			UnderlyingModel.AddColumn("", HorizontalAlignment.Left, new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor(), false);
			UnderlyingModel.AddColumn(StringsSafety.NVLNetworkTableHeaderNetworkAddress, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor(), true);
			UnderlyingModel.AddColumn(StringsSafety.NVLNetworkTableHeaderPort, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor(), true);
		}

		public void Refill(SafetyNVLNetworkTableNode[] nvlList)
		{
			UnderlyingModel.ClearRootNodes();
			for(int i=0;i<nvlList.Length;i++)
			{
				UnderlyingModel.AddRootNode(nvlList[i]);
				// Without this assignment, the node's SetValue would fail when it calls
				// _model.RaiseChanged.
				nvlList[i].Model = this;
			}
		}
	}
}
