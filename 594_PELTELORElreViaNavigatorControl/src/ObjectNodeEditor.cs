/*
 * Inline rename editor for navigator object nodes, built on the base text-box editor. BeginEdit
 * fills the text box with the original name rather than the displayed text and keeps the node data
 * in the control's Tag. AcceptEdit reads that Tag back and builds a new ObjectNodeData from it.
 */
using System;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.NavigatorControl
{
	class ObjectNodeEditor : TextBoxTreeTableViewEditor
	{
		/// <summary>
		/// A single shared instance serves every node.
		/// </summary>
		public static readonly ObjectNodeEditor Singleton = new ObjectNodeEditor();

		public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			INavigatorControlObjectNodeData data = node.CellValues[nColumnIndex] as INavigatorControlObjectNodeData;
			Control control = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
			control.Text = data.OrgName;
			control.Tag = data;
			return control;
		}

		public override object AcceptEdit(TreeTableViewNode node, Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			if (!(control.Tag is INavigatorControlObjectNodeData))
				throw new ArgumentException("Control does not have a valid tag.", "control");

			INavigatorControlObjectNodeData data = (INavigatorControlObjectNodeData)control.Tag;
			// The typed text fills both name arguments. Messages are carried over only when the
			// data also implements INavigatorControlObjectNodeData2; otherwise both are null.
			return new ObjectNodeData(data.ProjectHandle, data.ObjectGuid, data.Icon, null, data.DecoratingIcons, control.Text,
				control.Text, data.ForeColor, data.BackColor, data.FontStyle, data.Checkable, data.Checked, data.ActionButtonIcons,
				data.ActionButtonExecuteCallbacks, (data as INavigatorControlObjectNodeData2)?.AssociatedMessages, (data as INavigatorControlObjectNodeData2)?.ReferenceSubMessage);
		}
	}
}
