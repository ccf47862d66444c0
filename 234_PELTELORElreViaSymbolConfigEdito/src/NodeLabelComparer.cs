/*
 * Orders tree nodes by their column-0 labels, comparing ordinally and ignoring case. Both
 * arguments must be ITreeTableNode instances whose column 0 yields IconLabelTreeTableViewCellData,
 * or the casts throw.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	class NodeLabelComparer : IComparer
	{
		internal static readonly IComparer SINGLETON = new NodeLabelComparer();
		#region IComparer Members

		public int Compare(object x, object y)
		{
			IconLabelTreeTableViewCellData pou = (IconLabelTreeTableViewCellData)((ITreeTableNode)x).GetValue(0);
			IconLabelTreeTableViewCellData myPou = (IconLabelTreeTableViewCellData)((ITreeTableNode)y).GetValue(0);
			return String.Compare(pou.Label.ToString(), myPou.Label.ToString(), StringComparison.OrdinalIgnoreCase);
		}

		#endregion
	}
}
