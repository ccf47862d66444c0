/*
 * Sorts tree table nodes alphabetically by the label of their first column, ignoring case, and
 * offers one shared instance in SINGLETON.
 */
using System;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	internal class NodeLabelComparer : IComparer
	{
		public NodeLabelComparer()
		{
		}

		#region IComparer Members

		public int Compare(object x, object y)
		{
			PELTELOR.ElreVia.Controls.Controls.IconLabelTreeTableViewCellData lData1 = 
				(PELTELOR.ElreVia.Controls.Controls.IconLabelTreeTableViewCellData)
				((PELTELOR.ElreVia.Controls.Controls.ITreeTableNode)x).GetValue(0);

			PELTELOR.ElreVia.Controls.Controls.IconLabelTreeTableViewCellData lData2 = 
				(PELTELOR.ElreVia.Controls.Controls.IconLabelTreeTableViewCellData)
				((PELTELOR.ElreVia.Controls.Controls.ITreeTableNode)y).GetValue(0);

			// Both arguments must be an ITreeTableNode whose column 0 returns
			// IconLabelTreeTableViewCellData, as GroupPermissionsNode does, or the casts throw;
			// for example, "beta" sorts before "Gamma".
			return string.Compare(lData1.Label.ToString(), lData2.Label.ToString(), StringComparison.OrdinalIgnoreCase);
		}

		#endregion

		internal static readonly IComparer SINGLETON = new NodeLabelComparer();
	}
}
