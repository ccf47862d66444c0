/*
 * Routes each cell edit in the device-type column to a per-node editor: every call looks up the
 * model node behind the view node and forwards BeginEdit, AcceptEdit or OneClickEdit to the chosen
 * editor. Nodes that are not a DeviceScanNode get no editor, so BeginEdit and AcceptEdit return
 * null and OneClickEdit returns false.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceScan
{
	class DevicesTreeTableViewEditor : ITreeTableViewEditor
	{
		public DevicesTreeTableViewEditor(DeviceScanModel model)
		{
			// Only checks the argument; the model is not kept.
			if (model == null)
				throw new ArgumentNullException("model");
			
		}

		#region ITreeTableViewEditor Members

		public Control BeginEdit(
			TreeTableViewNode node, int nColumnIndex, char cImmediate,
			ref Boolean bEditComplete)
		{
			ITreeTableViewEditor pEditor = GetEditor(node);
			if (pEditor == null)
				return null;
			return pEditor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			ITreeTableViewEditor pEditor = GetEditor(node);
			if (pEditor == null)
				return null;
			return pEditor.AcceptEdit(node, control);
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			ITreeTableViewEditor pEditor = GetEditor(node);
			if (pEditor == null)
				return false;
			return pEditor.OneClickEdit(node, nColumnIndex);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// returns the editor used for the node
		/// </summary>
		/// <param name="viewNode">node to edit</param>
		/// <returns>the editor used for the node</returns>
		private ITreeTableViewEditor GetEditor(TreeTableViewNode viewNode)
		{
			if (viewNode == null)
				throw new ArgumentNullException("viewNode");
			TreeTableView pView = viewNode.View;
			if (pView == null)
				throw new ArgumentException("This node is not associated with a view.");
			DeviceScanNode pModelNode = pView.GetModelNode(viewNode) as DeviceScanNode;
			if (pModelNode == null)
				return null;
			// A node with at least one device description and a nonzero device type gets the
			// node's description chooser; for example, DevDescCount 3 with iDeviceType 0 still
			// falls back to the shared text box.
			if (pModelNode.ItemData.DevDescCount > 0 && pModelNode.ItemData.iDeviceType != 0)
			{
				return pModelNode.GetDevicesEditor();//gets a DevicesEditor that handles more than one DeviceTypes
			}
			else
				return TextBoxTreeTableViewEditor.TextBox;
		}

		#endregion
	}
}
