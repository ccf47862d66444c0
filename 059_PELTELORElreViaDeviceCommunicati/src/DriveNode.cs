/*
 * Shows a logical drive as a read-only row whose name cell is the full drive string with its icon,
 * while size and date stay blank. The host model lists these rows when no folder is selected, and
 * its comparer orders them through CompareTo.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class DriveNode : AbstractFSONode
	{
		public DriveNode(string stPath) : base(stPath)
		{ }

		public override object GetValue(Int32 nColumnIndex)
		{
			Object result = String.Empty;

			switch (nColumnIndex)
			{
				case COLIDX_NAME:
					result = new IconLabelTreeTableViewCellData(GetImage(), this.Name);
					break;
				case COLIDX_SIZE:
				case COLIDX_CHANGEDATE:
					result = String.Empty;
					break;
			}
			return result;
		}

		public override bool IsEditable(Int32 nColumnIndex)
		{
			return false;
		}

		public override void SetValue(Int32 nColumnIndex, object value)
		{
			throw new InvalidOperationException(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.NodeIsReadOnly);
		}

		internal Int32 CompareTo(DriveNode otherNode, FileInfoColumn sortColumn)
		{
			if (otherNode == null)
				throw new ArgumentNullException("otherNode");

			switch (sortColumn)
			{
				case FileInfoColumn.COLIDX_NAME:
					// Compares full drive names without regard to case; the other columns return
					// 0.
					return String.Compare(Name, otherNode.Name, true);
				case FileInfoColumn.COLIDX_SIZE:
				case FileInfoColumn.COLIDX_CHANGEDATE:
					break;
			}
			return 0;
		}

	}
}
